using System.IO;
using System.Net;
using System.Threading;
using JalviNor.Framework;
using JalviNor.Server;
using JalviNor.Utils.Cryptography;

namespace JalviNor.Tests
{
    /// <summary>
    /// Serves the server stand-in's backup, restore and update requests on BACKUPURL's host for the tests,
    /// keeping its data beside the test device.
    /// </summary>
    public static class BackupServer
    {
        static HttpListener listener;

        public static string Folder
        {
            get { return BackupRequests.Folder; }
        }

        public static void Start()
        {
            if (listener != null)
                return;
            BackupRequests.Folder = Phone.Device + "-server";
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8631/");
            listener.Start();
            new Thread(() => { while (true) Serve(listener.GetContext()); }) { IsBackground = true }.Start();
        }

        static void Serve(HttpListenerContext context)
        {
            byte[] answer;
            if (context.Request.Url.AbsolutePath.StartsWith("/updates/"))
                answer = BackupRequests.Update(context.Request.Url.AbsolutePath);
            else
            {
                string prefix = Store.GetS("WS_MSG_PREFIX"), keyId = Store.GetS("KEYID");
                string key = Store.GetS("ENCKEY") != "" ? Store.GetS("ENCKEY") : Store.GetS("BASEENCKEY");
                string text = AESEncryption.Base64DecodeAndCBCDecrypt(context.Request.QueryString["text"].Substring(prefix.Length + keyId.Length), key);
                MemoryStream data = new MemoryStream();
                context.Request.InputStream.CopyTo(data);
                answer = BackupRequests.Answer(keyId, text.Substring(3), data.ToArray());
            }
            if (answer == null)
                context.Response.StatusCode = 404;
            else
            {
                context.Response.ContentType = "application/octet-stream";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
            }
            context.Response.Close();
        }
    }
}
