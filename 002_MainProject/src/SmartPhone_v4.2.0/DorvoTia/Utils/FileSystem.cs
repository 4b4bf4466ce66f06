using System;
using System.IO;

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
    }
}
