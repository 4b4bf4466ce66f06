using System;
using System.Drawing;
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
    }
}
