using System;
using System.Runtime.InteropServices;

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
    }
}
