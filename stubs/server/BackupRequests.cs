// Stand-in for the back-end server's backup, restore and update-file requests (the phone's Backup, Restore and
// DownloadUpdate). What a phone backs up is kept under Folder/backup/<KEYID>/<kind>/<name> and handed back on
// restore; the update files the server offers are those put in Folder/updates/.
using System.IO;
using System.Linq;
using System.Text;

namespace JalviNor.Server
{
    public static class BackupRequests
    {
        public static string Folder = Path.Combine(Path.GetTempPath(), "jalvinor-server");

        static string Arg(string[] words, string key)
        {
            int i = System.Array.IndexOf(words, "-" + key);
            return i >= 0 && i + 1 < words.Length ? words[i + 1] : "";
        }

        /// <summary>
        /// The answer to a phone's opened command text and the data it posted; null when the text is no backup
        /// or restore. "backup -t kind -n name" (the name URL-encoded) keeps the data (answer 1); "restore -t kind" lists the names kept,
        /// one a line; "restore -t kind -n name" gives the data kept.
        /// </summary>
        public static byte[] Answer(string keyId, string text, byte[] data)
        {
            string[] words = text.Split(' ');
            string kind = Path.Combine(Folder, "backup", keyId, Arg(words, "t"));
            string name = System.Uri.UnescapeDataString(Arg(words, "n"));
            if (words[0] == "backup")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(kind, name)));
                File.WriteAllBytes(Path.Combine(kind, name), data);
                return Encoding.ASCII.GetBytes("1");
            }
            if (words[0] != "restore")
                return null;
            if (name != "")
                return File.ReadAllBytes(Path.Combine(kind, name));
            string[] kept = Directory.Exists(kind) ? Directory.GetFiles(kind, "*", SearchOption.AllDirectories) : new string[0];
            return Encoding.UTF8.GetBytes(string.Join("\n", kept.Select(f => f.Substring(kind.Length + 1))));
        }

        /// <summary>
        /// The update file of that name the server offers; null if none
        /// </summary>
        public static byte[] Update(string file)
        {
            string path = Path.Combine(Folder, "updates", Path.GetFileName(file));
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }
    }
}
