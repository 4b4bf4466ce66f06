using System;
using System.IO;
using System.Threading;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// Indexes the phone's data for backups: counts the watchers' copies of contacts, appointments, SMS and
    /// call logs and their sizes (CONTACTCOUNT, CONTACTSIZE, SMSCOUNT, ...), then the media (MediaIndex);
    /// from then on the watchers keep the counts (SCAN_DATA off). Tells the user when it is done.
    /// </summary>
    public class Index
    {
        private const string Tag = "Index ";

        public static bool IsIndexing = false;

        /// <summary>
        /// The wait screen the index stops when it is done
        /// </summary>
        public WaitScreen ws;

        public void Start()
        {
            IsIndexing = true;
            new Thread(Run).Start();
        }

        /// <summary>
        /// Counts the files of a watchers' folder and their sizes
        /// </summary>
        internal static void Count(DataTypes kind, long[] sizes)
        {
            string folder = FileSystem.SelroLorBackup + Backup.Folder(kind);
            string[] files = Directory.Exists(folder) ? Utility.GetFilesRecursive(folder) : new string[0];
            long size = 0;
            for (int i = 0; i < files.Length; i++)
                size += sizes != null ? sizes[i] : new FileInfo(files[i]).Length;
            Logger.Log(Tag, kind + " ", files.Length);
            Utility.SetCount(kind, files.Length, size);
        }

        private void Run()
        {
            try
            {
                Count(DataTypes.Contacts, null);
                Count(DataTypes.Calendar, null);
                Count(DataTypes.Sms, null);
                Count(DataTypes.CallLogs, null);
                new MediaIndex().Run();
                Store.Set("SCAN_DATA", false);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            IsIndexing = false;
            if (ws != null)
                ws.Stop();
            CommandProcessor.Execute(WindowCommand.WM_INDEXCOMPLETE);
        }
    }
}
