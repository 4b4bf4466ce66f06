using System;
using System.Runtime.InteropServices;
using JalviNor.Framework;

namespace JalviNor.Framework.LocalRequests
{
    /// <summary>
    /// The requests the program hands to the phone's service (the driver)
    /// </summary>
    public enum LocalRequestCode { Wipe = 1, InstallUpdate = 2 }
}

namespace JalviNor.Utils
{
    /// <summary>
    /// Hands a local request to the phone's service: a message to its window "WSService"
    /// </summary>
    public class Shell
    {
        private const string Tag = "Shell ";
        private const int WM_APP = 0x8000;

        [DllImport("coredll.dll")]
        private static extern bool PostMessage(IntPtr hWnd, int message, int wParam, int lParam);

        public static void CallDriver(JalviNor.Framework.LocalRequests.LocalRequestCode code)
        {
            Logger.Log(Tag, "CallDriver ", code.ToString());
            PostMessage(Win32.FindWindow(null, "WSService"), WM_APP + (int)code, 0, 0);
        }
    }
}
