using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using JalviNor.Utils.POOM;
using JalviNor.Utils.SMS;
using Appointment = Microsoft.WindowsMobile.PocketOutlook.Appointment;
using OutlookSession = Microsoft.WindowsMobile.PocketOutlook.OutlookSession;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// Brings back from the server what a backup sent of the kinds asked for: "restore -t kind" lists the names
    /// the server keeps (one a line), "restore -t kind -n name" gives an item. A contact, appointment or SMS that
    /// no watcher's copy on the phone matches is made anew; a photo or video the phone no longer has is written back
    /// where it was. Call logs are listed only: the phone's call log offers no call to make an entry.
    /// </summary>
    [CommandKey("restore")]
    public class Restore : DataCommand
    {
        public string[] Files;

        public WaitScreen waitScreen;

        public Restore()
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

        private bool Put(DataTypes kind, string[] item)
        {
            string name = item[0], request = "restore -t " + Backup.Folder(kind) + " -n " + HttpUtility.UrlEncode(name);
            if (kind == DataTypes.Photos || kind == DataTypes.Videos)
            {
                string file = Path.Combine(FileSystem.Device, name);
                if (!File.Exists(file))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllBytes(file, Backup.Request(request, new byte[0]));
                }
                return true;
            }
            if (kind == DataTypes.CallLogs)
                return true;
            string text = Encoding.UTF8.GetString(Backup.Request(request, new byte[0]));
            // an item the phone holds has a watcher's copy of the same text
            string folder = FileSystem.SelroLorBackup + Backup.Folder(kind);
            if (Directory.Exists(folder) && Array.Exists(Utility.GetFilesRecursive(folder), delegate(string copy) { return Encoding.UTF8.GetString(File.ReadAllBytes(copy)) == text; }))
                return true;
            if (kind == DataTypes.Contacts)
            {
                Contact contact = Contact.CreateContact();
                VCard.SetContact(contact, text);
                contact.Dispose();
            }
            else if (kind == DataTypes.Calendar)
            {
                Appointment appointment = new Appointment { Subject = Value(text, "SUMMARY"), Location = Value(text, "LOCATION"), Body = Value(text, "DESCRIPTION"),
                    Start = DateTime.ParseExact(Value(text, "DTSTART"), TimeFormat, null), End = DateTime.ParseExact(Value(text, "DTEND"), TimeFormat, null) };
                using (OutlookSession session = new OutlookSession())
                    session.Appointments.Items.Add(appointment);
            }
            else
            {
                FolderType box = (FolderType)Enum.Parse(typeof(FolderType), Value(text, "X-IRMC-BOX"), true);
                bool received = box == FolderType.Inbox || box == FolderType.SIM;
                Match body = Regex.Match(text, "^Date:(.*?)\r\n(.*)\r\nEND:VBODY", RegexOptions.Multiline | RegexOptions.Singleline);
                SMSMessage sms = new SMSMessage(received ? Value(text, "TEL") : "", "", received ? "" : Value(text, "TEL"), "", body.Groups[2].Value, box, "");
                sms.Time = DateTime.ParseExact(body.Groups[1].Value, "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                sms.CreateUnread();
            }
            return true;
        }

        private const string TimeFormat = "yyyyMMdd'T'HHmmss";

        /// <summary>
        /// The value of a "NAME:value" line of vCalendar or vMessage text, its line breaks written back
        /// </summary>
        private static string Value(string text, string name)
        {
            return Regex.Match(text, "^" + name + ":(.*?)\r?$", RegexOptions.Multiline).Groups[1].Value.Replace("\\n", "\n");
        }

        private string[][] Names(DataTypes kind)
        {
            string[] names = Encoding.UTF8.GetString(Backup.Request("restore -t " + Backup.Folder(kind), new byte[0]))
                .Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string[][] items = new string[names.Length][];
            for (int i = 0; i < names.Length; i++)
                items[i] = new string[] { names[i], names[i] };
            return items;
        }

        public override void ExecuteImplementation()
        {
            Backup kinds = new Backup { Contacts = Contacts, Calendar = Calendar, SMS = SMS, CallLogs = CallLogs,
                Photos = Photos, Videos = Videos, waitScreen = waitScreen, Direction = _Direction };
            _IsExecutionSuccessful = kinds.Transfer(Operation.Restore, Names, Put);
        }
    }
}
