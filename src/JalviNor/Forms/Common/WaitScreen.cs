using System;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Forms.Functionality;
using JalviNor.Framework;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.Common
{
    /// <summary>
    /// Asks the user to wait: the prompt and a moving row of dots. It ends with Stop(), or in
    /// TimeOut mode when the time-out passes (IsTimedOut); then it closes and raises HasResult.
    /// </summary>
    public class WaitScreen : WsForm
    {
        private const string Tag = "WaitScreen ";

        /// <summary>
        /// How long a wait in TimeOut mode lasts at most
        /// </summary>
        private const int TimeOutSeconds = 120;
        private const int TickMilliseconds = 500;
        private const int DotCount = 5;

        public enum WaitMode
        {
            /// <summary>
            /// Waits until Stop()
            /// </summary>
            None,
            /// <summary>
            /// Waits until Stop() or the time-out
            /// </summary>
            TimeOut
        }

        #region Fields
        private WaitMode _Mode;
        private bool _IsTimedOut = false;
        private bool _Stopped = false;
        private int _Ticks = 0;
        private Label _LabelPrompt;
        private Label _LabelDots;
        private Timer _Timer;
        #endregion

        #region Events
        /// <summary>
        /// The wait ended (Stop() or the time-out); IsTimedOut tells which
        /// </summary>
        public event EventHandler HasResult;
        #endregion

        #region Constructors
        /// <summary>
        /// A wait that times out
        /// </summary>
        public WaitScreen()
            : this(WaitMode.TimeOut)
        {
        }

        public WaitScreen(WaitMode mode)
        {
            _Mode = mode;
            InitializeComponent();
            Text = Resources.AppTitle;
            Prompt = Resources.Backup_WaitMsg;
        }

        private void InitializeComponent()
        {
            _LabelPrompt = new Label();
            _LabelPrompt.Name = "_LabelPrompt";
            _LabelPrompt.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);
            _LabelPrompt.TextAlign = ContentAlignment.BottomCenter;

            _LabelDots = new Label();
            _LabelDots.Name = "_LabelDots";
            _LabelDots.Font = new Font("Microsoft Sans Serif", 14F, FontStyle.Bold);
            _LabelDots.ForeColor = Color.RoyalBlue;
            _LabelDots.TextAlign = ContentAlignment.TopCenter;

            _Timer = new Timer();
            _Timer.Interval = TickMilliseconds;
            _Timer.Tick += new EventHandler(_Timer_Tick);

            SuspendLayout();
            BackColor = Color.White;
            Controls.Add(_LabelPrompt);
            Controls.Add(_LabelDots);
            Name = "WaitScreen";
            ResumeLayout(false);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The text asking the user to wait
        /// </summary>
        public string Prompt
        {
            get { return _LabelPrompt.Text; }
            set { _LabelPrompt.Text = value; }
        }

        /// <summary>
        /// The wait ended because the time-out passed
        /// </summary>
        public bool IsTimedOut
        {
            get { return _IsTimedOut; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Ends the wait: closes the screen and raises HasResult. Any thread may call it.
        /// </summary>
        public void Stop()
        {
            if (_Stopped || IsDisposed)
                return;
            if (IsHandleCreated && InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Stop));
                return;
            }
            Logger.Log(Tag, "Stop");
            _Stopped = true;
            _Timer.Enabled = false;
            if (IsHandleCreated)
                Close();
            else
                Dispose();
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            _Ticks++;
            _LabelDots.Text = new string('.', _Ticks % DotCount + 1);
            if (_Mode == WaitMode.TimeOut && _Ticks * TickMilliseconds >= TimeOutSeconds * 1000)
            {
                Logger.Log(Tag, "timed out");
                _IsTimedOut = true;
                Stop();
            }
        }
        #endregion

        #region Overrides
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            _LabelDots.Text = ".";
            _Timer.Enabled = true;
        }

        protected override void OnResize(EventArgs e)
        {
            if (_LabelPrompt != null)
            {
                int width = Math.Max(0, ClientSize.Width - 20);
                int middle = ClientSize.Height / 2;
                _LabelPrompt.Bounds = new Rectangle(10, 10, width, Math.Max(0, middle - 10));
                _LabelDots.Bounds = new Rectangle(10, middle + 5, width, 30);
            }
            base.OnResize(e);
        }

        /// <summary>
        /// The user cannot close the wait: only Stop(), the time-out or CloseAll end it
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            if (!_Stopped && !ClosingUnconditionally)
                e.Cancel = true;
            base.OnClosing(e);
        }

        /// <summary>
        /// Raises HasResult, unless the screen was closed unconditionally (CloseAll)
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            bool ended = !ClosingUnconditionally;
            _Stopped = true;
            _Timer.Enabled = false;
            base.OnClosed(e);
            if (!ended)
                return;
            EventHandler handler = HasResult;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _Timer.Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }
}
