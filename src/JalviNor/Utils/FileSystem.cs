using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using JalviNor.Framework;
using JalviNor.Forms.Functionality;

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

        #region Wipe: the memory card ("Storage Card")
        /// <summary>
        /// Deletes everything on the memory card; progress, when not zero, is a ProgressInfo pointer kept up to date
        /// </summary>
        public static void FormatDisk(IntPtr progress)
        {
            string card = Path.Combine(Device, "Storage Card");
            if (!Directory.Exists(card))
                return;
            DeleteFiles(Directory.GetFiles(card, "*", SearchOption.AllDirectories), DataTypes.MemoryCard, progress);
            foreach (string folder in Directory.GetDirectories(card))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// Deletes the files, showing each step on the progress screen when progress points to a ProgressInfo,
        /// which then holds the last step
        /// </summary>
        internal static void DeleteFiles(string[] files, DataTypes type, IntPtr progress)
        {
            ProgressInfo pi = progress != IntPtr.Zero ? ProgressInfo.FromPtr(progress) : null;
            for (int i = 0; i < files.Length; i++)
            {
                File.Delete(files[i]);
                if (pi == null)
                    continue;
                pi.Type = type;
                pi.CurrentCount = i + 1;
                pi.CurrentTotal = files.Length;
                pi.FileName = Path.GetFileName(files[i]);
                Progress.Update(pi);
            }
            if (pi == null)
                return;
            IntPtr copy = pi.ToIntPtr();
            byte[] bytes = new byte[6 * 4 + IntPtr.Size];
            Marshal.Copy(copy, bytes, 0, bytes.Length);
            Marshal.Copy(bytes, 0, progress, bytes.Length);
            Marshal2.FreeHLocal(copy);
        }
        #endregion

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
