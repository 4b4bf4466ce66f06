using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace JalviNor.Utils
{
    /// <summary>
    /// Folders of the device. On this machine the device is a folder: JALVINOR_DEVICE, else /tmp/jalvinor-device.
    /// </summary>
    public class FileSystem
    {
        public static string Device
        {
            get { return Environment.GetEnvironmentVariable("JALVINOR_DEVICE") ?? "/tmp/jalvinor-device"; }
        }

        /// <summary>
        /// The program's own folder, ends with a separator
        /// </summary>
        public static string SelroLor
        {
            get { return Path.Combine(Device, "Program Files", "SelroLor") + "\\"; }
        }

        /// <summary>
        /// Where the watchers keep their copies of the phone's data, ends with a separator
        /// </summary>
        public static string SelroLorBackup
        {
            get { return SelroLor + "Backup\\"; }
        }

        #region Shell: special folders and file change notices
        public enum SpecialFolders
        {
            CSIDL_WINDOWS = 0x24,
            CSIDL_PROGRAM_FILES = 0x26
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct SHCHANGENOTIFYENTRY
        {
            public int dwEventMask;
            public IntPtr pszWatchDir;
            public int fRecursive;
        }

        /// <summary>
        /// What WM_FILECHANGEINFO's lParam points to: the reference count, then FILECHANGEINFO
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct FILECHANGENOTIFY
        {
            public int dwRefCount;
            public int cbSize;
            public int wEventId;
            public int uFlags;
            public int dwItem1;
            public int dwItem2;
            public int dwAttributes;
            public int ftModifiedLow;
            public int ftModifiedHigh;
            public int nFileSize;
        }

        [DllImport("coredll.dll")]
        public static extern bool SHChangeNotifyRegister(IntPtr hwnd, ref SHCHANGENOTIFYENTRY pshcne);

        [DllImport("coredll.dll")]
        public static extern bool SHChangeNotifyDeregister(IntPtr hwnd);

        [DllImport("coredll.dll")]
        public static extern bool SHChangeNotifyFree(IntPtr pfcn);

        [DllImport("coredll.dll", EntryPoint = "SHGetSpecialFolderPath")]
        private static extern bool _SHGetSpecialFolderPath(IntPtr hwndOwner, StringBuilder lpszPath, int nFolder, bool fCreate);

        public static string SHGetSpecialFolderPath(int folder)
        {
            StringBuilder path = new StringBuilder(260);
            _SHGetSpecialFolderPath(IntPtr.Zero, path, folder, false);
            return path.ToString();
        }
        #endregion
    }
}
