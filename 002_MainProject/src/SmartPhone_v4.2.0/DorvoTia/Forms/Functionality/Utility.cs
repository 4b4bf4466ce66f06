using System;
using System.Drawing;
using System.IO;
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
        /// The device's activation state, NotActivated until an activation sets it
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
    }
}
