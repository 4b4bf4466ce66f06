using System;
using System.IO;
using System.Windows.Forms;
using JalviNor.Framework;

namespace JalviNor.Utils
{
    /// <summary>
    /// The phone's identity and SIM. The device keeps them in its files imei.txt and imsi.txt (no imsi: no SIM),
    /// and its maker's name in oem.txt.
    /// </summary>
    public class Phone
    {
        private const string Tag = "Phone ";

        private static string Read(string name)
        {
            string path = Path.Combine(FileSystem.Device, name);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : "";
        }

        public static string Imei
        {
            get { return Read("imei.txt"); }
        }

        public static string Imsi
        {
            get { return Read("imsi.txt"); }
        }

        /// <summary>
        /// True on the device emulator, which has no phone number
        /// </summary>
        public static bool IsEmulator()
        {
            return Read("oem.txt").IndexOf("Emulator") >= 0;
        }

        /// <summary>
        /// Puts the phone back as it left the factory: only its identity, SIM and the OS's own state stay
        /// </summary>
        public static void HardResetPhone()
        {
            Logger.Log(Tag, "HardResetPhone");
            foreach (string folder in Directory.GetDirectories(FileSystem.Device))
                if (Path.GetFileName(folder) != ".coredll")
                    Directory.Delete(folder, true);
            foreach (string file in Directory.GetFiles(FileSystem.Device))
                if (Path.GetFileName(file) != "imei.txt" && Path.GetFileName(file) != "imsi.txt")
                    File.Delete(file);
        }

        /// <summary>
        /// True when there is no usable SIM; tells the user so when asked to
        /// </summary>
        public static bool IsSIMNotReady(bool showMessage, string message)
        {
            bool notReady = Imsi == "";
            Logger.Log(Tag, "IsSIMNotReady ", notReady);
            if (notReady && showMessage)
                MessageBox.Show(message, DorvoTia.Properties.values.Resources.AppTitle);
            return notReady;
        }
    }
}
