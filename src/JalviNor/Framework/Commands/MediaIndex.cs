using System.IO;
using System.Text.RegularExpressions;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using JalviNor.Watchers;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// Indexes the photos and videos: makes the file watcher's copy of each one of the device outside its program
    /// files and Windows folders that has none, new or uploaded, then counts the new ones and the size of the
    /// files their copies name (PHOTOSCOUNT, PHOTOSSIZE, VIDEOSCOUNT, VIDEOSSIZE)
    /// </summary>
    public class MediaIndex
    {
        public static bool IsIndexing = false;

        private const string Photo = "\\.(jpe?g|bmp|gif|png|tiff?|ico)$";
        private const string Video = "\\.(3gp|asf|asx|qt|rm|swf|wmv|raw|svg|avi|mpe?g|dat|mov|mp4)$";

        internal void Run()
        {
            IsIndexing = true;
            Store.Set("SCAN_MEDIA", true); // the file watcher stands still and prompts for no photo the index finds
            try
            {
                string programs = FileSystem.SHGetSpecialFolderPath((int)FileSystem.SpecialFolders.CSIDL_PROGRAM_FILES),
                    windows = FileSystem.SHGetSpecialFolderPath((int)FileSystem.SpecialFolders.CSIDL_WINDOWS);
                foreach (string file in Directory.GetFiles(FileSystem.Device, "*", SearchOption.AllDirectories))
                {
                    if (file.StartsWith(programs) || file.StartsWith(windows) || !Regex.IsMatch(file, Photo + "|" + Video, RegexOptions.IgnoreCase))
                        continue;
                    DataTypes kind = Regex.IsMatch(file, Photo, RegexOptions.IgnoreCase) ? DataTypes.Photos : DataTypes.Videos;
                    string id = SHA.GetSHA1Hash(file.ToLower()), folder = FileSystem.SelroLorBackup + Backup.Folder(kind) + "\\";
                    if (Utility.FindFileRecursive(folder, id + "_0") == ""
                        && Utility.FindFileRecursive(FileSystem.SelroLor + "Uploaded\\" + Backup.Folder(kind), id + "_0") == "")
                        FileWatcher.WriteMetaData(file, folder, id);
                }
                foreach (DataTypes kind in new DataTypes[] { DataTypes.Photos, DataTypes.Videos })
                {
                    string folder = FileSystem.SelroLorBackup + Backup.Folder(kind);
                    string[] files = Directory.Exists(folder) ? Utility.GetFilesRecursive(folder) : new string[0];
                    long[] sizes = new long[files.Length];
                    for (int i = 0; i < files.Length; i++)
                        sizes[i] = long.Parse(Regex.Match(File.ReadAllText(files[i]), "<Size>(\\d+)</Size>").Groups[1].Value);
                    Index.Count(kind, sizes);
                }
            }
            finally
            {
                Store.Set("SCAN_MEDIA", false);
                IsIndexing = false;
            }
        }
    }
}
