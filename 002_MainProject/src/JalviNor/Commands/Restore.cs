using System;
using System.IO;
using System.Text;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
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
        private const string Tag = "Restore ";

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

        private void Put(DataTypes kind, string name)
        {
            if (kind == DataTypes.Contacts && !File.Exists(FileSystem.SelroLorBackup + "Contact/" + name))
            {
                string vCard = Encoding.UTF8.GetString(Backup.Request("restore -t Contact -n " + name, new byte[0]));
                Contact contact = Contact.CreateContact();
                VCard.SetContact(contact, vCard);
                contact.Dispose();
            }
            else if ((kind == DataTypes.Photos || kind == DataTypes.Videos) && !File.Exists(Path.Combine(FileSystem.Device, name)))
            {
                string file = Path.Combine(FileSystem.Device, name);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, Backup.Request("restore -t " + Backup.Folder(kind) + " -n " + name, new byte[0]));
            }
        }

        public override void ExecuteImplementation()
        {
            Backup kinds = new Backup { Contacts = Contacts, Calendar = Calendar, SMS = SMS, CallLogs = CallLogs, Photos = Photos, Videos = Videos };
            ProgressInfo pi = new ProgressInfo();
            pi.Operation = Operation.Restore;
            pi.OverallTotal = Backup.Kinds.Length;
            bool succeeded = true;
            try
            {
                foreach (DataTypes kind in Backup.Kinds)
                {
                    if (kinds.Takes(kind))
                    {
                        string[] names = Encoding.UTF8.GetString(Backup.Request("restore -t " + Backup.Folder(kind), new byte[0]))
                            .Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        pi.Type = kind;
                        pi.CurrentTotal = names.Length;
                        for (int i = 0; i < names.Length; i++)
                        {
                            pi.CurrentCount = i + 1;
                            pi.FileName = Path.GetFileName(names[i]);
                            if (_Direction == CommandDirection.None)
                                Progress.Update(pi);
                            Put(kind, names[i]);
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
            Logger.Log(Tag, "done ", succeeded);
            _IsExecutionSuccessful = succeeded;
            Backup.Complete(waitScreen, _Direction, succeeded, Operation.Restore);
        }
    }
}
