using System;
using System.Windows.Forms;
using JalviNor.Forms;
using JalviNor.Framework.WindowCommands;
using JalviNor.Utils;

namespace JalviNor.Framework
{
    /// <summary>
    /// The phone's lock: while LOCKED the lock screen stays shown
    /// </summary>
    public class PhoneLock
    {
        private const string Tag = "PhoneLock ";

        private static LockScreen _LockScreen;

        /// <summary>
        /// Shows the lock screen, or brings the shown one above the screens shown since
        /// </summary>
        public static void Lock()
        {
            Logger.Log(Tag, "Lock");
            Store.Set("LOCKED", true);
            if (_LockScreen != null && !_LockScreen.IsDisposed)
            {
                _LockScreen.BringToFront();
                return;
            }
            LockScreen screen = _LockScreen = new LockScreen();
            screen.StartPosition = FormStartPosition.Manual;
            // its own loop (alarm, timer1 that brings it back) runs within the program's; closing the screen ends it
            screen.Closed += delegate { Win32.PostThreadMessage(Win32.GetCurrentThread(), Win32.WM_CLOSE, 0, 0); };
            IntPtr handle = screen.Handle;
            screen.BeginInvoke(new MethodInvoker(delegate { screen.Show(true); }));
        }

        /// <summary>
        /// Brings the shown lock screen above a screen shown after it: its HWND_TOPMOST holds it there only under a window manager
        /// </summary>
        public static void KeepOnTop()
        {
            if (_LockScreen != null && !_LockScreen.IsDisposed && Store.GetB("LOCKED"))
                _LockScreen.BringToFront();
        }

        public static void Unlock()
        {
            Unlock(false);
        }

        /// <summary>
        /// Ends the lock and closes the lock screens shown
        /// </summary>
        public static void Unlock(bool tempPIN)
        {
            Logger.Log(Tag, "Unlock, temp PIN ", tempPIN);
            Store.Set("LOCKED", false);
            for (int i = Application.OpenForms.Count - 1; i >= 0; i--)
                if (Application.OpenForms[i] is LockScreen)
                    Application.OpenForms[i].Close();
            if (tempPIN)
                CommandProcessor.Execute(WindowCommand.WM_TEMP_PIN_USED);
        }
    }
}
