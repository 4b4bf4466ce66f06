using System.Globalization;
using System.Text;

namespace JalviNor.Utils.SMS
{
    /// <summary>
    /// An SMS as vMessage (vMsg 1.1) text, as the backup keeps it
    /// </summary>
    class VSms
    {
        public static string GetSMS(ref SMSMessage msg)
        {
            bool received = msg.Folder == FolderType.Inbox || msg.Folder == FolderType.SIM;
            StringBuilder sb = new StringBuilder("BEGIN:VMSG\r\nVERSION:1.1\r\n");
            sb.Append("X-IRMC-BOX:" + msg.Folder.ToString().ToUpper() + "\r\n");
            sb.Append("BEGIN:VCARD\r\nVERSION:2.1\r\nTEL:" + (received ? msg.From : msg.To) + "\r\nEND:VCARD\r\n");
            sb.Append("BEGIN:VENV\r\nBEGIN:VBODY\r\n");
            sb.Append("Date:" + msg.Time.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture) + "\r\n");
            sb.Append(msg.Body + "\r\n");
            sb.Append("END:VBODY\r\nEND:VENV\r\nEND:VMSG\r\n");
            return sb.ToString();
        }
    }
}
