using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Framework;

namespace JalviNor.Forms.Functionality
{
    /// <summary>
    /// Base of all screens. Keeps the screens that are shown, the last shown on top:
    /// a screen joins when it is shown and leaves when it is closed (a hidden screen stays).
    /// </summary>
    public class WsForm : Form
    {
        private const string Tag = "WsForm ";

        /// <summary>
        /// The phone's screen
        /// </summary>
        private static readonly Size ScreenSize = new Size(240, 320);

        #region Shown screens
        private static ArrayList _Shown = new ArrayList();
        private static object _Sync = new object();

        /// <summary>
        /// The shown screens, the last shown at the end
        /// </summary>
        internal static WsForm[] ShownForms
        {
            get
            {
                lock (_Sync)
                {
                    return (WsForm[])_Shown.ToArray(typeof(WsForm));
                }
            }
        }

        private static WsForm LastShown
        {
            get
            {
                WsForm[] forms = ShownForms;
                return forms.Length > 0 ? forms[forms.Length - 1] : null;
            }
        }

        private static void MoveToTop(WsForm form)
        {
            lock (_Sync)
            {
                _Shown.Remove(form);
                _Shown.Add(form);
            }
        }

        private static void LeaveShown(WsForm form)
        {
            lock (_Sync)
            {
                _Shown.Remove(form);
            }
        }

        /// <summary>
        /// Runs the action on the thread that owns the form
        /// </summary>
        internal static void OnFormThread(Control form, MethodInvoker action)
        {
            if (form.IsDisposed)
                return;
            if (form.InvokeRequired)
                form.Invoke(action);
            else
                action();
        }
        #endregion

        #region Static Methods
        /// <summary>
        /// Closes every shown screen, hidden ones too, the last shown first
        /// </summary>
        public static void CloseAll()
        {
            WsForm[] forms = ShownForms;
            Logger.Log(Tag, "CloseAll ", forms.Length);
            for (int i = forms.Length - 1; i >= 0; i--)
            {
                WsForm form = forms[i];
                try
                {
                    OnFormThread(form, delegate { form.UnconditionalClose(); });
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Reloads the items of the last shown screen
        /// </summary>
        public static void RefreshLastShown()
        {
            WsForm form = LastShown;
            if (form == null)
                return;
            Logger.Log(Tag, "RefreshLastShown ", form.GetType().Name);
            try
            {
                OnFormThread(form, delegate { form.ItemRefresh(); });
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Whether a screen of the type is shown (or hidden but not closed)
        /// </summary>
        public static bool HasType(Type type)
        {
            foreach (WsForm form in ShownForms)
            {
                if (type.IsInstanceOfType(form))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Brings the last shown screen to the front again
        /// </summary>
        public static void ShowLastScreen()
        {
            WsForm form = LastShown;
            if (form == null)
                return;
            Logger.Log(Tag, "ShowLastScreen ", form.GetType().Name);
            try
            {
                OnFormThread(form, delegate
                {
                    form.Show();
                    form.BringToFront();
                    form.Activate();
                    JalviNor.Utils.Notification.KeepOnTop();
                });
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
        #endregion

        #region Fields
        private System.Windows.Forms.MainMenu _MainMenu;
        private bool _ClosingUnconditionally = false;
        #endregion

        #region Constructor
        public WsForm()
        {
            StartPosition = FormStartPosition.Manual;
            Location = new Point(0, 0);
            Size = ScreenSize;
            MaximizeBox = false;
            BackColor = Color.White;
            ForeColor = Color.Black;
        }
        #endregion

        #region Properties
        /// <summary>
        /// The screen's soft key menu; the screen shows it once it is assigned to Menu too
        /// </summary>
        public System.Windows.Forms.MainMenu MainMenu
        {
            get { return _MainMenu; }
            set { _MainMenu = value; }
        }

        /// <summary>
        /// True while UnconditionalClose closes the screen
        /// </summary>
        protected bool ClosingUnconditionally
        {
            get { return _ClosingUnconditionally; }
        }
        #endregion

        #region Virtual Methods
        /// <summary>
        /// Reloads the screen's items (counts, states); the screens that show such override it
        /// </summary>
        public virtual void ItemRefresh()
        {
        }

        /// <summary>
        /// Reloads the screen's texts from the resources; the screens override it
        /// </summary>
        public virtual void ReloadUI()
        {
        }

        /// <summary>
        /// Closes the screen, also when it would only hide on Close
        /// </summary>
        public virtual void UnconditionalClose()
        {
            Logger.Log(Tag, "UnconditionalClose ", GetType().Name);
            _ClosingUnconditionally = true;
            try
            {
                Close();
            }
            finally
            {
                _ClosingUnconditionally = false;
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The screen fills the phone's screen
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Bounds = new Rectangle(new Point(0, 0), ScreenSize);
            // the menu takes its room from the client area only now, without a Resize: lay out again
            OnResize(EventArgs.Empty);
            base.OnLoad(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible && !IsDisposed)
                MoveToTop(this);
            base.OnVisibleChanged(e);
            if (Visible)
                JalviNor.Utils.Notification.KeepOnTop();
            // once the caller has brought this screen up (Show, BringToFront), the lock screen goes back above it
            if (Visible && Store.GetB("LOCKED"))
                BeginInvoke(new MethodInvoker(PhoneLock.KeepOnTop));
        }

        protected override void OnClosed(EventArgs e)
        {
            LeaveShown(this);
            base.OnClosed(e);
        }

        protected override void Dispose(bool disposing)
        {
            LeaveShown(this);
            base.Dispose(disposing);
        }
        #endregion
    }
}
