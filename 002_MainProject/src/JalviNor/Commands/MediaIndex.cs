using System.IO;
using System.Text.RegularExpressions;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// Indexes the photos and videos the watchers know: their count and the size of the files their copies
    /// name (PHOTOSCOUNT, PHOTOSSIZE, VIDEOSCOUNT, VIDEOSSIZE)
    /// </summary>
    public class MediaIndex
    {
        public static bool IsIndexing = false;

        internal void Run()
        {
            IsIndexing = true;
            try
            {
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
                IsIndexing = false;
            }
        }
    }
}
