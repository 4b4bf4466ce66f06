using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Framework;
using JalviNor.Utils;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.Functionality
{
    /// <summary>
    /// A notice to the user. A question is answered Yes or No, any other notice with OK;
    /// DialogResult holds the answer when HasResult is raised (as the notice closes).
    /// </summary>
    public class NotificationForm : WsForm
    {
        private const string Tag = "NotificationForm ";

        public enum NotificationType
        {
            Info,
            Error,
            Question,
            Warning
        }

        #region Fields
        private NotificationType _Type;
        private bool _GoHome;
        private DialogResult _Answer = DialogResult.None;
        private Label _LabelText;
        private MenuItem _MenuItemYes;
        private MenuItem _MenuItemNo;
        #endregion

        #region Events
        /// <summary>
        /// The notice was answered and closed: DialogResult holds the answer
        /// </summary>
        public event EventHandler HasResult;

        /// <summary>
        /// The notice is asked to refresh its text (WsForm.RefreshLastShown)
        /// </summary>
        public event EventHandler DoRefresh;
        #endregion

        #region Constructors
        public NotificationForm(string text, string caption, NotificationType type)
            : this(text, caption, type, false)
        {
        }

        /// <param name="goHome">once answered, the phone's home screen comes to the front:
        /// the program has nothing more to show (a failed activation)</param>
        public NotificationForm(string text, string caption, NotificationType type, bool goHome)
        {
            _Type = type;
            _GoHome = goHome;
            InitializeComponent();
            Text = caption;
            NotificationText = text;
            Logger.Log(Tag, type, " " + text);
        }

        private void InitializeComponent()
        {
            MainMenu = new System.Windows.Forms.MainMenu();
            _MenuItemYes = new MenuItem();
            _MenuItemYes.Text = IsQuestion ? Resources.Yes : Resources.OK;
            _MenuItemYes.Click += new EventHandler(_MenuItemYes_Click);
            MainMenu.MenuItems.Add(_MenuItemYes);
            if (IsQuestion)
            {
                _MenuItemNo = new MenuItem();
                _MenuItemNo.Text = Resources.No;
                _MenuItemNo.Click += new EventHandler(_MenuItemNo_Click);
                MainMenu.MenuItems.Add(_MenuItemNo);
            }

            _LabelText = new Label();
            _LabelText.Name = "_LabelText";
            _LabelText.BackColor = Color.White;
            _LabelText.ForeColor = Color.Black;
            _LabelText.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);
            _LabelText.TextAlign = ContentAlignment.TopCenter;

            SuspendLayout();
            BackColor = Color.White;
            Controls.Add(_LabelText);
            Menu = MainMenu;
            KeyPreview = true;
            Name = "NotificationForm";
            ResumeLayout(false);
        }
        #endregion

        #region Properties
        public string NotificationText
        {
            get { return _LabelText.Text; }
            set { _LabelText.Text = value; }
        }

        /// <summary>
        /// Text of the Yes soft key (of the OK key for a notice that is no question)
        /// </summary>
        public string YesText
        {
            get { return _MenuItemYes.Text; }
            set { _MenuItemYes.Text = value; }
        }

        /// <summary>
        /// Text of the No soft key of a question
        /// </summary>
        public string NoText
        {
            get { return _MenuItemNo == null ? "" : _MenuItemNo.Text; }
            set
            {
                if (_MenuItemNo != null)
                    _MenuItemNo.Text = value;
            }
        }

        private bool IsQuestion
        {
            get { return _Type == NotificationType.Question; }
        }
        #endregion

        #region Methods
        private void Answer(DialogResult answer)
        {
            Logger.Log(Tag, "Answer ", answer);
            _Answer = answer;
            Close();
        }

        private void _MenuItemYes_Click(object sender, EventArgs e)
        {
            Answer(IsQuestion ? DialogResult.Yes : DialogResult.OK);
        }

        private void _MenuItemNo_Click(object sender, EventArgs e)
        {
            Answer(DialogResult.No);
        }

        private Color SymbolColor
        {
            get
            {
                switch (_Type)
                {
                    case NotificationType.Error:
                        return Color.Firebrick;
                    case NotificationType.Warning:
                        return Color.DarkOrange;
                    case NotificationType.Question:
                        return Color.SeaGreen;
                    default:
                        return Color.RoyalBlue;
                }
            }
        }

        private string Symbol
        {
            get
            {
                switch (_Type)
                {
                    case NotificationType.Error:
                        return "x";
                    case NotificationType.Warning:
                        return "!";
                    case NotificationType.Question:
                        return "?";
                    default:
                        return "i";
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Asks the owner of the notice for its current text
        /// </summary>
        public override void ItemRefresh()
        {
            base.ItemRefresh();
            EventHandler handler = DoRefresh;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override void OnResize(EventArgs e)
        {
            if (_LabelText != null)
                _LabelText.Bounds = new Rectangle(8, 50, Math.Max(0, ClientSize.Width - 16), Math.Max(0, ClientSize.Height - 58));
            base.OnResize(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle circle = new Rectangle(ClientSize.Width / 2 - 16, 10, 32, 32);
            using (SolidBrush brush = new SolidBrush(SymbolColor))
                e.Graphics.FillEllipse(brush, circle);
            using (Font font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold))
            {
                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                e.Graphics.DrawString(Symbol, font, Brushes.White, circle, format);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    e.Handled = true;
                    Answer(IsQuestion ? DialogResult.Yes : DialogResult.OK);
                    return;
                case Keys.Escape:
                    e.Handled = true;
                    Answer(IsQuestion ? DialogResult.No : DialogResult.OK);
                    return;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// A notice closed without an answer counts as No (a question) or OK
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (_Answer == DialogResult.None)
                _Answer = IsQuestion ? DialogResult.No : DialogResult.OK;
            DialogResult = _Answer;
            base.OnClosing(e);
        }

        /// <summary>
        /// Raises HasResult, unless the notice was closed unconditionally (CloseAll)
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            bool answered = !ClosingUnconditionally;
            base.OnClosed(e);
            if (!answered)
                return;
            if (_GoHome)
                Win32.SetForegroundWindow(Win32.FindWindow("DesktopExplorerWindow", null));
            EventHandler handler = HasResult;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        #endregion
    }
}
