using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using JalviNor.Framework;
using JalviNor.Utils;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.Functionality
{
    /// <summary>
    /// Helpers shared by the screens and commands
    /// </summary>
    public class Utility
    {
        private const string Tag = "Utility ";

        #region State
        /// <summary>
        /// The device's activation state, NotActivated until an activation sets it; ACTIVATED (the ActivatingScreens
        /// read it) holds while it is Activated
        /// </summary>
        public static DeviceState GetState()
        {
            int state = Store.GetI("DEVICESTATE");
            if (state == int.MinValue)
                return DeviceState.NotActivated;
            return (DeviceState)state;
        }

        public static void SetState(DeviceState state)
        {
            Logger.Log(Tag, "SetState ", state);
            Store.Set("DEVICESTATE", state);
            Store.Set("ACTIVATED", state == DeviceState.Activated);
        }

        /// <summary>
        /// Marks the SIM in the phone as the owner's: IsSafeSIM holds for it from now on.
        /// False when there is no SIM to mark.
        /// </summary>
        public static bool MarkSafeSIM()
        {
            string imsi = Phone.Imsi;
            Logger.Log(Tag, "MarkSafeSIM ", imsi);
            if (imsi == "")
                return false;
            Store.Set("SAFEIMSI", imsi);
            return true;
        }

        public static bool IsSafeSIM()
        {
            string imsi = Phone.Imsi;
            return imsi != "" && imsi == Store.GetS("SAFEIMSI");
        }

        /// <summary>
        /// Tells the uninstaller whether the program is tidying up for it
        /// </summary>
        public static void SetUninstallState(bool uninstalling)
        {
            Logger.Log(Tag, "SetUninstallState ", uninstalling);
            RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\selrolor");
            key.SetValue("Uninstalling", uninstalling ? 1 : 0);
            key.Close();
        }

        public static string GetAppVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// The server's address, as the backup URL names it: scheme, host and port
        /// </summary>
        public static string GetBaseURL()
        {
            Uri url = new Uri(Store.GetS("BACKUPURL"));
            return url.GetLeftPart(UriPartial.Authority) + "/";
        }

        /// <summary>
        /// The server's address as the user types it: host and port
        /// </summary>
        public static string GetShortBaseURL()
        {
            return new Uri(Store.GetS("BACKUPURL")).Authority;
        }

        /// <summary>
        /// The server's number for SMS
        /// </summary>
        public static string GetServerNumber(MessageMode mode)
        {
            return Store.GetS("SERVER_NUMBER");
        }
        #endregion

        #region Input
        public enum InputMode
        {
            Text,
            Numbers
        }

        /// <summary>
        /// Keys type letters or digits into the box. The phone's keypad switches its mode;
        /// a full keyboard types both, so there is nothing to switch.
        /// </summary>
        public static void SetInputMode(Control control, InputMode mode)
        {
            Logger.Log(Tag, "SetInputMode ", mode);
        }

        /// <summary>
        /// Tells the user where the product's help is
        /// </summary>
        public static void ShowHelp()
        {
            NotificationForm nf = new NotificationForm(string.Format(Resources.Help_Text, Resources.AppTitle, GetShortBaseURL()),
                Resources.Help, NotificationForm.NotificationType.Info);
            nf.Show();
            nf.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
        }
        #endregion

        #region Operator
        /// <summary>
        /// True on the ValdeNixes operator's build, whose subscription page is per country
        /// </summary>
        public static bool isValdeNixes()
        {
            return Store.GetB("IS_VALDENIXES");
        }

        /// <summary>
        /// Takes the server's message prefix (WS_MSG_PREFIX) for the SMS it intercepts: the SMS receiver
        /// reads it for each message, so there is nothing to register again
        /// </summary>
        public static void SetSMSPrefix()
        {
            Logger.Log(Tag, "SetSMSPrefix ", Store.GetS("WS_MSG_PREFIX"));
        }

        /// <summary>
        /// True on the Welneria operator's build, which sends its users to the subscription page
        /// </summary>
        public static bool isWELNERIABuild()
        {
            return Store.GetB("IS_WELNERIA");
        }

        /// <summary>
        /// The SIM's mobile country code: the first three digits of the IMSI
        /// </summary>
        public static string getMCC()
        {
            return Phone.Imsi.Substring(0, 3);
        }
        #endregion

        #region Images
        public static Image GetProductLogo(int width, int height)
        {
            if (width >= 480 || height >= 480)
                return Resources.wslogobig;
            return Resources.wslogomid;
        }

        /// <summary>
        /// The logos are made anew for each caller, so each may dispose its own
        /// </summary>
        public static bool IsLogoDisposable(bool highRes)
        {
            return true;
        }

        /// <summary>
        /// No selection image: lists draw the system highlight
        /// </summary>
        public static Image GetSelectionBackground()
        {
            return null;
        }
        #endregion

        #region Watched data: counts, sizes and backup folders
        private const int FilesPerWatcherFolder = 100;
        private static object _CountSync = new object();

        /// <summary>
        /// The settings that keep the count and size of a data type: CONTACTCOUNT, SMSSIZE, ...
        /// </summary>
        private static string CountKey(DataTypes type)
        {
            return type == DataTypes.Contacts ? "CONTACT" : type.ToString().ToUpper();
        }

        private static void AddCount(DataTypes type, int count, long size)
        {
            lock (_CountSync)
            {
                string key = CountKey(type);
                Store.Set(key + "COUNT", Store.GetI(key + "COUNT") + count);
                Store.Set(key + "SIZE", Store.GetL(key + "SIZE") + size);
            }
        }

        /// <summary>
        /// Sets the count and size of a data type (an index)
        /// </summary>
        public static void SetCount(DataTypes type, int count, long size)
        {
            lock (_CountSync)
            {
                Store.Set(CountKey(type) + "COUNT", count);
                Store.Set(CountKey(type) + "SIZE", size);
            }
        }

        public static void IncrementCount(DataTypes type)
        {
            AddCount(type, 1, 0);
        }

        public static void DecrementCount(DataTypes type)
        {
            AddCount(type, -1, 0);
        }

        public static void IncrementSize(DataTypes type, long size)
        {
            AddCount(type, 0, size);
        }

        public static void DecrementSize(DataTypes type, long size)
        {
            AddCount(type, 0, -size);
        }

        /// <summary>
        /// The file of that name under path or its sub folders; "" if there is none
        /// </summary>
        public static string FindFileRecursive(string path, string name)
        {
            if (!Directory.Exists(path))
                return "";
            string[] found = Directory.GetFiles(path, name, SearchOption.AllDirectories);
            return found.Length > 0 ? found[0] : "";
        }

        /// <summary>
        /// The files under path and its sub folders
        /// </summary>
        public static string[] GetFilesRecursive(string path)
        {
            return Directory.GetFiles(path, "*", SearchOption.AllDirectories);
        }

        /// <summary>
        /// The sub folder of path ("0", "1", ...) where a watcher puts its next file: the first one not yet full
        /// </summary>
        public static string GetSubFolderNameForWatcher(string path)
        {
            int i = 0;
            while (Directory.Exists(Path.Combine(path, i.ToString()))
                && Directory.GetFiles(Path.Combine(path, i.ToString())).Length >= FilesPerWatcherFolder)
                i++;
            string folder = Path.Combine(path, i.ToString());
            Directory.CreateDirectory(folder);
            return folder;
        }
        #endregion

        #region Buddies
        /// <summary>
        /// The buddies' numbers, stored comma separated in BUDLIST
        /// </summary>
        public static string[] GetBuddyList()
        {
            string budlist = Store.GetS("BUDLIST");
            if (budlist == null || budlist.Trim() == "")
                return new string[0];
            return budlist.Split(',');
        }

        public static bool BuddyExists(string number)
        {
            return Array.IndexOf(GetBuddyList(), number.Trim()) >= 0;
        }
        #endregion

        #region Operations
        /// <summary>
        /// A backup, restore or index is running: the screens start no other
        /// </summary>
        public static bool IsOperationInProgress()
        {
            foreach (Form form in Application.OpenForms)
                if (form is JalviNor.Forms.Common.ProgressScreen && form.Visible)
                    return true;
            return JalviNor.Framework.Commands.Index.IsIndexing || JalviNor.Framework.Commands.MediaIndex.IsIndexing;
        }
        #endregion
    }
}
