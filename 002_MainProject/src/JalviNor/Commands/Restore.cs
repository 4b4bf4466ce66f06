using System;
using System.IO;
using System.Text;
using JalviNor.Forms.Common;
using JalviNor.Utils;
using JalviNor.Utils.POOM;

namespace JalviNor.Framework.Commands
{
    /// <summary>
    /// Brings back from the server what a backup sent of the kinds asked for: "restore -t kind" lists the names
    /// the server keeps (one a line), "restore -t kind -n name" gives an item. A contact whose copy the phone no
    /// longer has is made anew; a photo or video the phone no longer has is written back where it was.
    /// Appointments, SMS and call logs are listed only: the phone's stores offer no call to make them.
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
            string name = item[0];
            if (kind == DataTypes.Contacts && !File.Exists(FileSystem.SelroLorBackup + "Contact/" + name))
            {
                string vCard = Encoding.UTF8.GetString(Backup.Request("restore -t Contact -n " + HttpUtility.UrlEncode(name), new byte[0]));
                Contact contact = Contact.CreateContact();
                VCard.SetContact(contact, vCard);
                contact.Dispose();
            }
            else if ((kind == DataTypes.Photos || kind == DataTypes.Videos) && !File.Exists(Path.Combine(FileSystem.Device, name)))
            {
                string file = Path.Combine(FileSystem.Device, name);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, Backup.Request("restore -t " + Backup.Folder(kind) + " -n " + HttpUtility.UrlEncode(name), new byte[0]));
            }
            return true;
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
