// The server stand-in's backup, restore and update-file requests (the phone's Backup, Restore and
// DownloadUpdate). What a phone backs up is kept under <folder>/backup/<KEYID>/<kind>/<name> and handed back
// on restore; the update files the server offers are those put in <folder>/updates/ (the update check, clu, is
// answered with the file there, named SelroLor-<version>.cab).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

static partial class Server
{
    static string Arg(string[] words, string key)
    {
        int i = Array.IndexOf(words, "-" + key);
        return i >= 0 && i + 1 < words.Length ? words[i + 1] : "";
    }

    /// <summary>
    /// The update check's answer: the last file in updates/ (by name) as "clu -ver version -sz size -sev 2 (recommended)
    /// -url address", its '-' sent as '~' as the phone expects; "clu" alone when none is there
    /// </summary>
    static string UpdateOffer()
    {
        string updates = Path.Combine(Folder, "updates");
        string file = Directory.Exists(updates) ? Directory.GetFiles(updates).OrderBy(f => f).LastOrDefault() : null;
        if (file == null)
            return "clu";
        string name = Path.GetFileNameWithoutExtension(file);
        string url = new Uri(Config["BACKUPURL"]).GetLeftPart(UriPartial.Authority) + "/updates/" + Path.GetFileName(file);
        return "clu -ver " + name.Substring(name.LastIndexOf('-') + 1) + " -sz " + (new FileInfo(file).Length + 1023) / 1024
            + "KB -sev 2 -url " + url.Replace("-", "~");
    }

    /// <summary>
    /// The data answering a request for an update file, a backup or a restore; null for other requests.
    /// "backup -t kind -n name" (the name URL-encoded) keeps the posted data (answer 1); "restore -t kind"
    /// lists the names kept, one a line; "restore -t kind -n name" gives the data kept.
    /// </summary>
    static byte[] BackupData(HttpListenerContext context)
    {
        if (context.Request.Url.AbsolutePath.StartsWith("/updates/"))
        {
            string file = Path.Combine(Folder, "updates", Path.GetFileName(context.Request.Url.AbsolutePath));
            context.Response.ContentType = "application/octet-stream";
            context.Response.StatusCode = File.Exists(file) ? 200 : 404;
            return File.Exists(file) ? File.ReadAllBytes(file) : new byte[0];
        }
        string message = context.Request.QueryString["text"] ?? "", prefix = Config["WS_MSG_PREFIX"];
        string keyId = message.Substring(prefix.Length, 4);
        string text = Decrypt(message.Substring(prefix.Length + 4), Key(keyId)).Substring(3);
        string[] words = text.Split(' ');
        if (words[0] != "backup" && words[0] != "restore")
            return null;
        File.AppendAllText(Path.Combine(Folder, "received.txt"), keyId + " " + text + "\n");
        string kind = Path.Combine(Folder, "backup", keyId, Arg(words, "t"));
        string name = Uri.UnescapeDataString(Arg(words, "n"));
        if (words[0] == "backup")
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(kind, name)));
            using (FileStream f = File.Create(Path.Combine(kind, name)))
                context.Request.InputStream.CopyTo(f);
            return Encoding.ASCII.GetBytes("1");
        }
        if (name != "")
            return File.ReadAllBytes(Path.Combine(kind, name));
        string[] kept = Directory.Exists(kind) ? Directory.GetFiles(kind, "*", SearchOption.AllDirectories) : new string[0];
        return Encoding.UTF8.GetBytes(string.Join("\n", kept.Select(f => f.Substring(kind.Length + 1))));
    }
}
