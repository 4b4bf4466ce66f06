using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// Sends the phone's data of the kinds asked for to the server: the watchers' copies of contacts,
    /// appointments, SMS and call logs, and the photo and video files (those given, else all the watchers know).
    /// Each item goes over HTTP as "backup -t kind -n name" (the name URL-encoded) with its bytes; the server answers 1 when it keeps it.
    /// </summary>
    [CommandKey("backup")]
    public class Backup : DataCommand
    {
        private const string Tag = "Backup ";

        /// <summary>
        /// The kinds of data a backup and a restore take, in their order
        /// </summary>
        internal static readonly DataTypes[] Kinds = { DataTypes.Contacts, DataTypes.Calendar, DataTypes.Sms,
            DataTypes.CallLogs, DataTypes.Photos, DataTypes.Videos };

        /// <summary>
        /// The photo or video files to send; null: all
        /// </summary>
        public string[] Files;

        public WaitScreen waitScreen;

        public Backup()
        {
            _Direction = CommandDirection.None;
        }

        public override bool IsThreaded
        {
            get { return true; }
        }

        public override int RunLevel
        {
            get { return 1; }
        }

        #region Helpers shared with Restore
        /// <summary>
        /// Whether the command takes the kind
        /// </summary>
        internal bool Takes(DataTypes kind)
        {
            switch (kind)
            {
                case DataTypes.Contacts: return Contacts;
                case DataTypes.Calendar: return Calendar;
                case DataTypes.Sms: return SMS;
                case DataTypes.CallLogs: return CallLogs;
                case DataTypes.Photos: return Photos;
                default: return Videos;
            }
        }

        /// <summary>
        /// The watchers' folder of the kind, under SelroLorBackup
        /// </summary>
        internal static string Folder(DataTypes kind)
        {
            switch (kind)
            {
                case DataTypes.Contacts: return "Contact";
                case DataTypes.Calendar: return "Appointment";
                case DataTypes.Sms: return "SMS";
                case DataTypes.CallLogs: return "CallLogs";
                case DataTypes.Photos: return "Photo";
                default: return "Video";
            }
        }

        /// <summary>
        /// Sends a request to the server with its data and gives back the answer
        /// </summary>
        internal static byte[] Request(string text, byte[] data)
        {
            HttpWebRequest http = (HttpWebRequest)WebRequest.Create(Messaging.GetURL(text));
            http.Method = "POST";
            http.ContentLength = data.Length;
            using (Stream s = http.GetRequestStream())
                s.Write(data, 0, data.Length);
            using (HttpWebResponse response = (HttpWebResponse)http.GetResponse())
            using (MemoryStream answer = new MemoryStream())
            {
                response.GetResponseStream().CopyTo(answer);
                return answer.ToArray();
            }
        }

        #endregion

        /// <summary>
        /// The items of a kind as the server keeps them: name -> file. Copies are named by their path in the
        /// watchers' folder, photos and videos by their path in the device.
        /// </summary>
        private string[][] Items(DataTypes kind)
        {
            string folder = FileSystem.SelroLorBackup + Folder(kind);
            string[] files = Directory.Exists(folder) ? Utility.GetFilesRecursive(folder) : new string[0];
            if (kind == DataTypes.Photos || kind == DataTypes.Videos)
            {
                folder = FileSystem.Device;
                if (Files != null)
                    files = Files;
                else
                    for (int i = 0; i < files.Length; i++)
                    {
                        // a watcher's copy of a photo or video tells where the file is
                        string meta = File.ReadAllText(files[i]);
                        files[i] = Path.Combine(Regex.Match(meta, "<Path>(.*)</Path>").Groups[1].Value,
                            Regex.Match(meta, "<Name>(.*)</Name>").Groups[1].Value);
                    }
            }
            string[][] items = new string[files.Length][];
            for (int i = 0; i < files.Length; i++)
            {
                string name = files[i].StartsWith(folder) ? files[i].Substring(folder.Length) : Path.GetFileName(files[i]);
                items[i] = new string[] { name.Replace('\\', '/').TrimStart('/'), files[i] };
            }
            return items;
        }

        internal delegate string[][] ItemsOf(DataTypes kind);
        internal delegate bool Move(DataTypes kind, string[] item);

        /// <summary>
        /// Moves the items (name, file) of each kind taken, showing its progress when local, and ends with the
        /// notice of the operation; true when each move succeeded
        /// </summary>
        internal bool Transfer(Operation op, ItemsOf itemsOf, Move move)
        {
            ProgressInfo pi = new ProgressInfo();
            pi.Operation = op;
            pi.OverallTotal = Kinds.Length;
            bool succeeded = true;
            try
            {
                foreach (DataTypes kind in Kinds)
                {
                    if (Takes(kind))
                    {
                        string[][] items = itemsOf(kind);
                        pi.Type = kind;
                        pi.CurrentTotal = items.Length;
                        for (int i = 0; i < items.Length; i++)
                        {
                            pi.CurrentCount = i + 1;
                            pi.FileName = Path.GetFileName(items[i][1]);
                            if (_Direction == CommandDirection.None)
                                Progress.Update(pi);
                            succeeded &= move(kind, items[i]);
                        }
                    }
                    pi.OverallCount++;
                }
            }
            catch (Exception ex)
            {
                succeeded = false;
                Logger.LogException(ex);
            }
            Logger.Log(Tag, op + " done ", succeeded);
            if (waitScreen != null)
                waitScreen.Stop();
            if (_Direction == CommandDirection.None)
            {
                Progress.Close();
                CommandProcessor.Execute(WindowCommand.WM_COMPLETE, succeeded ? 1 : 0, (int)op);
            }
            return succeeded;
        }

        /// <summary>
        /// Sends an item; the watcher's copy of a photo or video the server took moves to the uploaded ones
        /// (Uploaded/Photo, Uploaded/Video), which the new ones' count leaves
        /// </summary>
        private bool Send(DataTypes kind, string[] item)
        {
            byte[] answer = Request("backup -t " + Folder(kind) + " -n " + HttpUtility.UrlEncode(item[0]), File.ReadAllBytes(item[1]));
            bool taken = answer.Length == 1 && answer[0] == '1';
            string copy = taken && (kind == DataTypes.Photos || kind == DataTypes.Videos)
                ? Utility.FindFileRecursive(FileSystem.SelroLorBackup + Folder(kind), SHA.GetSHA1Hash(item[1].ToLower()) + "_0") : "";
            if (copy != "")
            {
                string uploaded = FileSystem.SelroLor + "Uploaded\\" + Folder(kind);
                Directory.CreateDirectory(uploaded);
                File.Copy(copy, Path.Combine(uploaded, Path.GetFileName(copy)), true);
                File.Delete(copy);
                Utility.DecrementCount(kind);
                Utility.DecrementSize(kind, new FileInfo(item[1]).Length);
            }
            return taken;
        }

        public override void ExecuteImplementation()
        {
            _IsExecutionSuccessful = Transfer(Operation.Backup, Items, Send);
        }
    }
}
