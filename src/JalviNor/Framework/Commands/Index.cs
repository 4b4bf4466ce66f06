using System;
using System.IO;
using System.Text;
using System.Threading;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils;
using JalviNor.Utils.POOM;
using JalviNor.Utils.SMS;
using JalviNor.Watchers;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// Indexes the phone's data for backups: makes the watchers' copy of each contact, appointment, SMS and call
    /// log entry the phone holds and counts them and their sizes (CONTACTCOUNT, CONTACTSIZE, SMSCOUNT, ...), then
    /// the media (MediaIndex);
    /// from then on the watchers keep the counts (SCAN_DATA off). Tells the user when it is done.
    /// </summary>
    public class Index
    {
        private const string Tag = "Index ";

        public static bool IsIndexing = false;

        /// <summary>
        /// The wait screen the index stops when it is done
        /// </summary>
        public WaitScreen waitScreen;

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

        /// <summary>
        /// Makes anew the watchers' copies of a kind (the watchers stand still while SCAN_DATA is on), one for each
        /// item of the phone's store (one data file an item), named by its id as the watchers name it, then counts them
        /// </summary>
        private static void Copy(DataTypes kind, string store, Converter<string, string> copyOf)
        {
            string folder = FileSystem.SelroLorBackup + Backup.Folder(kind) + "\\";
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            foreach (string file in MessageSystem.Files(store))
            {
                string id = Path.GetFileNameWithoutExtension(file), text = copyOf(id);
                if (text != null)
                    File.WriteAllText(Path.Combine(Utility.GetSubFolderNameForWatcher(folder),
                        kind == DataTypes.Sms ? BitConverter.ToString(Encoding.UTF8.GetBytes(id)) : id), text, Encoding.UTF8);
            }
            Count(kind, null);
        }

        private void Run()
        {
            try
            {
                Copy(DataTypes.Contacts, "contacts", delegate(string id)
                {
                    using (Contact contact = Contact.GetContactById(int.Parse(id)))
                        return VCard.GetVCard(contact);
                });
                Copy(DataTypes.Calendar, "appointments", delegate(string id)
                {
                    using (Calendar appointment = Calendar.GetAppointmentById(int.Parse(id)))
                        return vCalendar.GetVCal(appointment);
                });
                Copy(DataTypes.Sms, "sms", delegate(string id)
                {
                    byte[] entryId = Encoding.UTF8.GetBytes(id);
                    SMSMessage sms = SMSMessage.Get(ref entryId);
                    return sms != null && sms.Folder != FolderType.Invalid ? VSms.GetSMS(ref sms) : null;
                });
                Copy(DataTypes.CallLogs, "calllog", delegate(string id)
                {
                    return File.ReadAllText(Path.Combine(Path.Combine(FileSystem.Device, "calllog"), id + ".txt"));
                });
                new MediaIndex().Run();
                Store.Set("SCAN_DATA", false);
                // the SMS watcher ends at a notice that comes while SCAN_DATA is on: it starts again
                SMSWatcher.Stop();
                SMSWatcher.Start();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
            IsIndexing = false;
            if (waitScreen != null)
                waitScreen.Stop();
            CommandProcessor.Execute(WindowCommand.WM_INDEXCOMPLETE);
        }
    }
}
