using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Forms.Functionality;
using JalviNor.Framework;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.Common
{
    /// <summary>
    /// Asks the user for a line of text. Closing it (OK, Done, Close) raises OnValidating;
    /// a handler that sets ErrorText keeps it open and shows the error, one that puts other text
    /// in the box (a refused number reset) keeps it open for the user to try again. Back closes it as
    /// cancelled (IsCancelled), UnconditionalClose without raising OnValidating.
    /// </summary>
    public class TextInputForm : WsForm
    {
        private const string Tag = "TextInputForm ";

        #region Fields
        private Label _LabelPrompt;
        private TextBox _InputTextbox;
        private Label _LabelError;
        private bool _IsCancelled = false;
        #endregion

        #region Events
        /// <summary>
        /// The form is closing: check InputText (unless IsCancelled) and set ErrorText to keep it open
        /// </summary>
        public new event EventHandler OnValidating;
        #endregion

        #region Constructors
        /// <summary>
        /// Soft keys OK and Back
        /// </summary>
        public TextInputForm(string caption, string prompt)
        {
            MenuItem ok = new MenuItem();
            ok.Text = Resources.OK;
            ok.Click += new EventHandler(_MenuItemOK_Click);
            MenuItem back = new MenuItem();
            back.Text = Resources.Back;
            back.Click += new EventHandler(_MenuItemBack_Click);
            InitializeComponent(caption, prompt, ok, back);
        }

        /// <summary>
        /// The caller's soft keys: they call OK(), Done() or Back() themselves
        /// </summary>
        public TextInputForm(string caption, string prompt, MenuItem left, MenuItem right)
        {
            InitializeComponent(caption, prompt, left, right);
        }

        private void InitializeComponent(string caption, string prompt, MenuItem left, MenuItem right)
        {
            MainMenu = new System.Windows.Forms.MainMenu();
            if (left != null)
                MainMenu.MenuItems.Add(left);
            if (right != null)
                MainMenu.MenuItems.Add(right);

            _LabelPrompt = new Label();
            _LabelPrompt.Name = "_LabelPrompt";
            _LabelPrompt.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);
            _LabelPrompt.Text = prompt;

            _InputTextbox = new TextBox();
            _InputTextbox.Name = "_InputTextbox";
            _InputTextbox.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);

            _LabelError = new Label();
            _LabelError.Name = "_LabelError";
            _LabelError.Font = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular);
            _LabelError.ForeColor = Color.Red;

            SuspendLayout();
            BackColor = Color.White;
            Controls.Add(_LabelPrompt);
            Controls.Add(_InputTextbox);
            Controls.Add(_LabelError);
            Menu = MainMenu;
            Name = "TextInputForm";
            Text = caption;
            ResumeLayout(false);
        }
        #endregion

        #region Properties
        public TextBox InputTextbox
        {
            get { return _InputTextbox; }
        }

        public string InputText
        {
            get { return _InputTextbox.Text; }
            set { _InputTextbox.Text = value; }
        }

        /// <summary>
        /// The error shown under the text box; not empty keeps the form open
        /// </summary>
        public string ErrorText
        {
            get { return _LabelError.Text; }
            set { _LabelError.Text = value == null ? "" : value; }
        }

        /// <summary>
        /// The user went Back instead of confirming the text
        /// </summary>
        public bool IsCancelled
        {
            get { return _IsCancelled; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Confirms the text: closes the form if OnValidating leaves ErrorText empty
        /// </summary>
        public void OK()
        {
            Finish(false);
        }

        /// <summary>
        /// Same as OK()
        /// </summary>
        public void Done()
        {
            Finish(false);
        }

        /// <summary>
        /// Closes the form as cancelled
        /// </summary>
        public void Back()
        {
            Finish(true);
        }

        private void Finish(bool cancelled)
        {
            if (IsDisposed)
                return;
            Logger.Log(Tag, "Finish cancelled ", cancelled);
            _IsCancelled = cancelled;
            Close();
        }

        private void _MenuItemOK_Click(object sender, EventArgs e)
        {
            OK();
        }

        private void _MenuItemBack_Click(object sender, EventArgs e)
        {
            Back();
        }
        #endregion

        #region Overrides
        protected override void OnResize(EventArgs e)
        {
            if (_LabelPrompt != null)
            {
                int width = Math.Max(0, ClientSize.Width - 10);
                _LabelPrompt.Bounds = new Rectangle(5, 5, width, 80);
                _InputTextbox.Bounds = new Rectangle(5, _LabelPrompt.Bottom + 5, width, _InputTextbox.PreferredHeight);
                _LabelError.Bounds = new Rectangle(5, _InputTextbox.Bottom + 5, width, 60);
            }
            base.OnResize(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            _InputTextbox.Focus();
        }

        /// <summary>
        /// Raises OnValidating; an error or a text reset keeps the form open (not when cancelled or closed unconditionally)
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (!ClosingUnconditionally)
            {
                ErrorText = "";
                string text = InputText;
                EventHandler handler = OnValidating;
                if (handler != null)
                    handler(this, EventArgs.Empty);
                if (!_IsCancelled && (ErrorText != "" || InputText != text))
                {
                    Logger.Log(Tag, "stays open: ", ErrorText);
                    e.Cancel = true;
                }
            }
            base.OnClosing(e);
        }
        #endregion
    }
}
