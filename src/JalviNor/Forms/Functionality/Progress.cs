using System;
using System.Threading;
using System.Windows.Forms;
using JalviNor.Forms.Common;
using JalviNor.Framework;
using JalviNor.Framework.WindowCommands;

namespace JalviNor.Forms.Functionality
{
    /// <summary>
    /// The one progress screen of the program. Called off the UI thread (a threaded command),
    /// each call goes to the UI thread as its window command (WM_PROGRESSSHOW, _UPDATE, _CLOSE),
    /// so that the calls keep their order.
    /// </summary>
    public static class Progress
    {
        private const string Tag = "Progress ";

        private static ProgressScreen _Screen;

        /// <summary>
        /// Shows the progress screen
        /// </summary>
        public static void Show()
        {
            if (!IsUIThread)
            {
                CommandProcessor.Execute(WindowCommand.WM_PROGRESSSHOW);
                return;
            }
            Logger.Log(Tag, "Show");
            ProgressScreen screen = GetScreen();
            screen.Show();
            screen.BringToFront();
            screen.Activate();
        }

        /// <summary>
        /// Shows the state of the operation, showing the screen if it is not
        /// </summary>
        public static void Update(ProgressInfo info)
        {
            if (!IsUIThread)
            {
                CommandProcessor.Execute(WindowCommand.WM_PROGRESSUPDATE, 0, info.ToIntPtr().ToInt32());
                return;
            }
            ProgressScreen screen = GetScreen();
            screen.SetProgress(info);
            if (!screen.Visible)
            {
                screen.Show();
                screen.BringToFront();
            }
        }

        /// <summary>
        /// Closes the progress screen
        /// </summary>
        public static void Close()
        {
            if (!IsUIThread)
            {
                CommandProcessor.Execute(WindowCommand.WM_PROGRESSCLOSE);
                return;
            }
            Logger.Log(Tag, "Close");
            ProgressScreen screen = _Screen;
            _Screen = null;
            if (screen != null && !screen.IsDisposed)
                screen.UnconditionalClose();
        }

        /// <summary>
        /// Closes the screens shown after the progress screen, which stays
        /// </summary>
        public static void CloseUntil()
        {
            WsForm[] forms = WsForm.ShownForms;
            for (int i = forms.Length - 1; i >= 0; i--)
            {
                WsForm form = forms[i];
                if (form is ProgressScreen)
                    break;
                Logger.Log(Tag, "CloseUntil closes ", form.GetType().Name);
                WsForm.OnFormThread(form, delegate { form.UnconditionalClose(); });
            }
        }

        private static ProgressScreen GetScreen()
        {
            if (_Screen == null || _Screen.IsDisposed)
                _Screen = new ProgressScreen();
            return _Screen;
        }

        /// <summary>
        /// Whether this thread runs the program's windows
        /// </summary>
        private static bool IsUIThread
        {
            get { return SynchronizationContext.Current is WindowsFormsSynchronizationContext; }
        }
    }
}
