// Stand-in for the product's back-end server, on this machine (the address in the program's config.txt).
// It opens what the phone sends (prefix + KEYID + AES/base64(sequence + command text)), writes each command
// text to received.txt of its folder (JALVINOR_SERVER, else /tmp/jalvinor-server), and answers with the
// commands its handlers compute, sealed the same way. It shares the program's settings (config.txt inside
// JalviNor1.exe beside it). As the server's SMS gateway it takes what the phone (JALVINOR_DEVICE) sends to
// SERVER_NUMBER (the device's sms/out*.txt) as a request and sends the answer back to the phone as an SMS.
// `server.exe sms "<text>" [seal]` instead delivers an SMS to the running phone as the phone does: registry
// HKLM\SOFTWARE\selrolor\SMS, then WM_SMS_RECEIVED;
// `server.exe post <hex>` posts that window command to the running phone, as the phone's own parts do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

static partial class Server
{
    static readonly Dictionary<string, string> Config = new Dictionary<string, string>();
    static readonly string Folder = Environment.GetEnvironmentVariable("JALVINOR_SERVER") ?? "/tmp/jalvinor-server";
    static readonly string Device = Environment.GetEnvironmentVariable("JALVINOR_DEVICE") ?? "/tmp/jalvinor-device";

    /// <summary>What the server answers to a command, by its first word; null: nothing.</summary>
    static readonly Dictionary<string, Func<string, string>> Handlers = new Dictionary<string, Func<string, string>>
    {
        { "hb", text => Pushed("hb") },
        { "clu", text => UpdateOffer() },
    };

    /// <summary>What the web site left for the phone in push-&lt;kind&gt;.txt (e.g. new heartbeat settings), once.</summary>
    static string Pushed(string kind)
    {
        string file = Path.Combine(Folder, "push-" + kind + ".txt");
        if (!File.Exists(file))
            return null;
        string text = File.ReadAllText(file).Trim();
        File.Delete(file);
        return text;
    }

    static int Main(string[] args)
    {
        Assembly program = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JalviNor1.exe"));
        using (StreamReader sr = new StreamReader(program.GetManifestResourceStream("DorvoTia.Framework.config.txt")))
            for (string line; (line = sr.ReadLine()) != null;)
                if (line.Trim() != "")
                    Config[line.Split(';')[0].Trim().ToUpper()] = line.Split(';')[2].Trim();
        Directory.CreateDirectory(Folder);
        if (args.Length > 0 && args[0] == "sms")
            return Sms(args[1], args.Length > 2 && args[2] == "seal");
        if (args.Length > 0 && args[0] == "post")
            return PostMessage(FindWindow(null, "SelroLorCommand"), Convert.ToInt32(args[1], 16), 0, 0) ? 0 : 1;

        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(new Uri(Config["BACKUPURL"]).GetLeftPart(UriPartial.Authority) + "/");
        listener.Start();
        new Thread(Gateway) { IsBackground = true }.Start();
        Console.WriteLine("server: listening on " + Config["BACKUPURL"]);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            string answer = "";
            byte[] data = null;
            try
            {
                data = BackupData(context);
                if (data == null)
                    answer = Answer(context.Request.QueryString["text"] ?? "");
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("server: " + e.Message);
            }
            byte[] body = data ?? Encoding.UTF8.GetBytes(answer);
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    /// <summary>Opens a request, records its commands and seals what the handlers answer.</summary>
    static string Answer(string message)
    {
        string prefix = Config["WS_MSG_PREFIX"];
        string keyId = message.Substring(prefix.Length, 4);
        string key = Key(keyId);
        string plain = Decrypt(message.Substring(prefix.Length + 4), key);
        string seq = plain.Substring(0, 3), text = plain.Substring(3);
        File.AppendAllText(Path.Combine(Folder, "received.txt"), keyId + " " + text + "\n");

        Func<string, string> handler;
        string answer = Handlers.TryGetValue(text.Split(' ')[0], out handler) ? handler(text) : null;
        if (!string.IsNullOrEmpty(answer) && text.Contains(" -mg 1"))
            return prefix + "000" + answer;  // the silent migration's reply travels unsealed
        return string.IsNullOrEmpty(answer) ? "" : prefix + Encrypt(seq + answer, key);
    }

    /// <summary>
    /// The key of a KEYID (null: the phone's, the KEYID last handed out): the base key before activation, else
    /// the last one handed out (keys.txt).
    /// </summary>
    static string Key(string keyId)
    {
        string keys = Path.Combine(Folder, "keys.txt"), key = Config["BASEENCKEY"];
        if (File.Exists(keys))
            foreach (string line in File.ReadAllLines(keys))
                if (keyId == null || line.StartsWith(keyId + " "))
                    key = line.Substring(5);
        return key;
    }

    static Rijndael Cipher(string key)
    {
        byte[] bytes = new byte[key.Length / 2];
        for (int i = 0; i < bytes.Length; i++)
            bytes[i] = Convert.ToByte(key.Substring(2 * i, 2), 16);
        Rijndael aes = Rijndael.Create();
        aes.Key = bytes;
        aes.IV = new byte[16];
        return aes;
    }

    static string Encrypt(string plain, string key)
    {
        byte[] data = Encoding.UTF8.GetBytes(plain);
        return Convert.ToBase64String(Cipher(key).CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
    }

    static string Decrypt(string cipher, string key)
    {
        byte[] data = Convert.FromBase64String(cipher);
        return Encoding.UTF8.GetString(Cipher(key).CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
    }

    [DllImport("coredll.dll")]
    static extern IntPtr FindWindow(string cls, string title);

    [DllImport("coredll.dll")]
    static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

    /// <summary>Delivers an SMS from the server's number, sealed with the phone's key when asked.</summary>
    static int Sms(string text, bool seal)
    {
        Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Device, "registry"));
        Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\selrolor\\SMS");
        key.SetValue("Address", Config["SERVER_NUMBER"]);
        key.SetValue("Body", seal ? Config["WS_MSG_PREFIX"] + Encrypt("000" + text, Key(null)) : text);
        key.Flush();
        key.Close();
        return PostMessage(FindWindow(null, "SelroLorCommand"), 0x8141, 0, 0) ? 0 : 1;
    }

    /// <summary>
    /// The SMS gateway: each SMS that the phone sends to SERVER_NUMBER after the server started goes to the
    /// server as an HTTP request would, and what it answers goes back to the phone as an SMS.
    /// </summary>
    static void Gateway()
    {
        string outbox = Path.Combine(Device, "sms");
        Func<string[]> sent = () => Directory.Exists(outbox) ? Directory.GetFiles(outbox, "out*.txt") : new string[0];
        HashSet<string> seen = new HashSet<string>(sent());
        while (true)
        {
            Thread.Sleep(500);
            foreach (string file in sent())
            {
                try
                {
                    if (seen.Contains(file))
                        continue;
                    string[] sms = File.ReadAllText(file).Split(new[] { "\n\n" }, 2, StringSplitOptions.None);
                    if (sms.Length < 2)
                        continue; // still being written
                    seen.Add(file);
                    string answer = !sms[0].Contains("To: " + Config["SERVER_NUMBER"] + "\n") ? ""
                        : new WebClient().DownloadString(Config["BACKUPURL"] + "?text=" + Uri.EscapeDataString(sms[1]));
                    if (answer != "")
                        Sms(answer, false);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("server: " + e.Message);
                }
            }
        }
    }
}
