using System;
using System.IO;
using System.Runtime.InteropServices;
using JalviNor.Framework;

namespace JalviNor.Utils.SMS
{
    /// <summary>
    /// The phone's message stores (wscore.dll)
    /// </summary>
    public class MessageSystem
    {
        /// <summary>
        /// The SMS message store
        /// </summary>
        public const string SMS = "SMS";

        /// <summary>
        /// Sends the store's notices to the calling thread: 0x8102 a message created or moved, 0x8103 one deleted;
        /// wParam = the size of its entry id, lParam = the entry id, to free with SmsChangeNotifyFree
        /// </summary>
        [DllImport("wscore.dll")]
        public static extern bool SmsChangeNotifyRegister(string store, int eventMask);

        [DllImport("wscore.dll")]
        public static extern bool SmsChangeNotifyDeRegister(string store);

        [DllImport("wscore.dll")]
        public static extern void SmsChangeNotifyFree(IntPtr entryId);

        #region Wipe: the device's SMS (sms/), call log (calllog/) and e-mail (email/<account>/) files
        internal static string[] Files(string kind)
        {
            string folder = Path.Combine(FileSystem.Device, kind);
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : new string[0];
        }

        public static int CallLogCount()
        {
            return Files("calllog").Length;
        }

        /// <summary>
        /// Deletes the call log: all of it (1) or its first entry (0); false when there was none
        /// </summary>
        public static bool WipeCallLogs(int all)
        {
            string[] files = Files("calllog");
            for (int i = 0; i < files.Length && (all == 1 || i == 0); i++)
                File.Delete(files[i]);
            return files.Length > 0;
        }

        /// <summary>
        /// Deletes every SMS; progress, when not zero, is a ProgressInfo pointer kept up to date
        /// </summary>
        public static void WipeSMS(IntPtr progress)
        {
            FileSystem.DeleteFiles(Files("sms"), DataTypes.Sms, progress);
        }

        public static void WipeEmail(IntPtr progress)
        {
            FileSystem.DeleteFiles(Files("email"), DataTypes.Email, progress);
        }
        #endregion
    }
}
