using System;
using System.Globalization;
using System.Runtime.InteropServices;
using JalviNor.Utils.POOM;

namespace JalviNor.Utils.SMS
{
    /// <summary>
    /// An SMS of the phone's message store (wscore.dll)
    /// </summary>
    class SMSMessage
    {
        [DllImport("wscore.dll")]
        private static extern IntPtr SmsOpen(byte[] entryId, int cb);

        [DllImport("wscore.dll")]
        private static extern void CloseItem(IntPtr pItem);

        public string From = "";
        public string To = "";
        public string Body = "";
        public DateTime Time;
        public FolderType Folder = FolderType.Invalid;

        public SMSMessage()
        {
        }

        /// <summary>
        /// A message to put into the phone's store (CreateUnread)
        /// </summary>
        public SMSMessage(string from, string fromName, string to, string toName, string body, FolderType folder, string subject)
        {
            From = from;
            To = to;
            Body = body;
            Folder = folder;
            Time = DateTime.Now;
        }

        /// <summary>
        /// Puts the message into its folder of the phone's store, unread, at its Time: a data file of the device
        /// </summary>
        public void CreateUnread()
        {
            string dir = System.IO.Path.Combine(FileSystem.Device, "sms");
            System.IO.Directory.CreateDirectory(dir);
            System.IO.File.WriteAllText(System.IO.Path.Combine(dir, "in" + DateTime.Now.Ticks + ".txt"), "Folder: " + Folder + "\nFrom: " + From
                + "\nTo: " + To + "\nTime: " + Time.ToString("yyyy-MM-dd HH:mm:ss") + "\n\n" + Body);
        }

        /// <summary>
        /// The message of that entry id; its Folder is Invalid when it is gone
        /// </summary>
        public static SMSMessage Get(ref byte[] entryId)
        {
            IntPtr item = SmsOpen(entryId, entryId.Length);
            if (item == IntPtr.Zero)
                return null;

            SMSMessage msg = new SMSMessage();
            msg.From = POOMApp.GetProperty(item, "From");
            msg.To = POOMApp.GetProperty(item, "To");
            msg.Body = POOMApp.GetProperty(item, "Body");
            DateTime.TryParse(POOMApp.GetProperty(item, "Time"), CultureInfo.InvariantCulture, DateTimeStyles.None, out msg.Time);
            string folder = POOMApp.GetProperty(item, "Folder");
            if (folder.Length > 0 && Enum.IsDefined(typeof(FolderType), folder))
                msg.Folder = (FolderType)Enum.Parse(typeof(FolderType), folder);
            CloseItem(item);
            return msg;
        }
    }
}
