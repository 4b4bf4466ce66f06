/*
 * Shows a waiting screen while activation is in progress, and decides what happens if it takes too
 * long. A user close or the Hide menu only hides the form; it really closes only after
 * `finalClose` is set. The timer fires once, after four minutes. If the stored ACTIVATED flag is
 * set by then, the form closes. Otherwise it marks itself expired and asks through a question
 * notification whether to try again. If the answer is Yes, activation restarts; either way the
 * form then closes. Callers read `TimerExpired` to decide whether to re-show this instance or
 * replace it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Forms.Functionality;
using DorvoTia.Properties.values;
using JalviNor.Utils;

namespace JalviNor.Framework.Activation.SyncTelco
{
	public class ActivatingScreen : WsForm
	{
        MenuItem _MenuItemHide;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Panel _Panel;
		private System.Windows.Forms.Label _LabelStatus;
		private System.Windows.Forms.Label _Label;
		private System.Windows.Forms.MainMenu mainMenu1;
		public bool Cancelled = false;
        /// <summary>
        /// While false, the Closing handler turns every close into a hide. The timer tick,
        /// `nf_HasResult` and `UnconditionalClose` set it first when they need a real close.
        /// </summary>
        bool finalClose = false;
        /// <summary>
        /// Set only when the timer fires without activation, and never cleared. An instance that
        /// has timed out therefore stays marked as expired.
        /// </summary>
        bool _TimerExpired = false;
		private object _Sync = new Object();

		public ActivatingScreen()
		{
			InitializeComponent();
			this._Label.Text = Resources.ActivatingScreen_Prompt;
            this.Closing += new System.ComponentModel.CancelEventHandler(ActivatingScreen_Closing);
            this.Text = string.Format(Resources.ActivatingScreen_Title, Resources.AppTitle);
            this._MenuItemHide.Text = Resources.ActivatingScreen_MenuHide;
            #region Render properly on qvga devices
            // A height or width of 480 or more counts as a larger screen. The panel and both
            // labels then grow: the panel from 234 to 434 wide and from 127 to 282 high. The
            // status label is moved to sit 5 pixels below the enlarged prompt label.
            bool notQvga = this.Height >= 480 || this.Width >= 480;
            if (notQvga)
            {
                _Panel.Width += 200;
                _Label.Width += 200;
                _LabelStatus.Width += 200;

                _Label.Height += 50;
                _LabelStatus.Height += 100;
                _LabelStatus.Top = _Label.Bottom + 5;
                _Panel.Height += 155;
            }
            #endregion
            // The wait cursor stays until the first timer tick sets it back to the default.
            Cursor.Current = Cursors.WaitCursor;
            Cursor.Show();
            // The interval is set to 240000 ms, which is four minutes. Both branches of the tick
            // end the timer's run: one closes the form, whose Closing handler disables the timer,
            // and the other disables it directly.
            timer1.Enabled = true;
		}

        void ActivatingScreen_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!finalClose)
            {
                // A user close is turned into a hide, so the form keeps running and its timer
                // keeps counting.
                mnuHide_Click(null, null);
                e.Cancel = true;
            }
            else
            {
                this.timer1.Enabled = false;
            }
        }

        public bool TimerExpired
        {
            get { return _TimerExpired; }
        }

		#region Windows Form Designer generated code
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}
		private void InitializeComponent()
		{
			this.mainMenu1 = new System.Windows.Forms.MainMenu();
			this._MenuItemHide = new System.Windows.Forms.MenuItem();
			this.timer1 = new System.Windows.Forms.Timer();
			this._Panel = new System.Windows.Forms.Panel();
			this._LabelStatus = new System.Windows.Forms.Label();
			this._Label = new System.Windows.Forms.Label();
			this._Panel.SuspendLayout();
            this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this._MenuItemHide);
            
			// 
			// _MenuItemHide
			// 
			this._MenuItemHide.Text = "Hide";
			this._MenuItemHide.Click += new System.EventHandler(this.mnuHide_Click);
			// 
			// timer1
			// 
			this.timer1.Interval = 240000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// _Panel
			// 
			this._Panel.BackColor = System.Drawing.Color.White;
			this._Panel.Controls.Add(this._LabelStatus);
			this._Panel.Controls.Add(this._Label);
			this._Panel.Location = new System.Drawing.Point(3, 68);
			this._Panel.Name = "_Panel";
			this._Panel.Size = new System.Drawing.Size(234, 127);
			// 
			// _LabelStatus
			// 
			this._LabelStatus.BackColor = System.Drawing.Color.White;
			this._LabelStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular);
			this._LabelStatus.ForeColor = System.Drawing.Color.Red;
			this._LabelStatus.Location = new System.Drawing.Point(3, 81);
			this._LabelStatus.Name = "_LabelStatus";
			this._LabelStatus.Size = new System.Drawing.Size(228, 44);
			// 
			// _Label
			// 
			this._Label.BackColor = System.Drawing.Color.White;
			this._Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular);
			this._Label.ForeColor = System.Drawing.Color.Black;
			this._Label.Location = new System.Drawing.Point(3, 3);
			this._Label.Name = "_Label";
			this._Label.Size = new System.Drawing.Size(229, 81);
			this._Label.Text = Resources.ActivatingScreen_Prompt;
			// 
			// ActivatingScreen
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this._Panel);
			this.ForeColor = System.Drawing.Color.Black;
			this.Menu = this.mainMenu1;
			this.Name = "ActivatingScreen";
			this.Text = "SelroLor - Activation";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ActivatingScreen_Paint);
			this.Closed += new System.EventHandler(this.ActivatingScreen_Closed);
			this.Resize += new System.EventHandler(this.ActivatingScreen_Resize);
			this._Panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
		private void ActivatingScreen_Closed(object sender, System.EventArgs e)
		{
            timer1.Enabled = false;
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
            NotificationForm nf;
            // Locks this instance's `_Sync`, so only one tick body runs at a time on this form.
            lock (_Sync)
            {
                Cursor.Current = Cursors.Default;
                // If activation completed before the timeout, the form closes for real. Any
                // exception from `Close` is swallowed.
                if( Store.GetB("ACTIVATED") )
                {
                    try
                    {
                        this.Cancelled = true;
                        this.finalClose = true;
                        this.Close();
                    }
                    catch(Exception)
                    {
                    }
                }
                else
                {
                    this.timer1.Enabled = false;
                    // The expired flag tells `SyncActivationTelco2.StartActivationExec` to discard
                    // this screen rather than bring it back.
                    _TimerExpired = true;
                    this.Cancelled = true;
                    nf = new NotificationForm(Resources.ActivatingScreen_ServerNotResponding, Resources.AppTitle, NotificationForm.NotificationType.Question);
                    nf.HasResult += new EventHandler(nf_HasResult);
                    nf.Show();
                    nf.BringToFront(); Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
                }
            }
		}

		private void nf_HasResult(object sender, EventArgs e)
		{
			NotificationForm nf1 = (NotificationForm)sender;
			// Yes starts a fresh activation before this form closes for real. Any other answer
			// just closes it.
			if( nf1.DialogResult == DialogResult.Yes )
			{
                ActivationBase.StartActivation();
            }
            this.finalClose = true;
            this.Close();
		}

		private void mnuHide_Click(object sender, System.EventArgs e)
		{
            this.Hide();
            Win32.SetForegroundWindow(Win32.FindWindow("DesktopExplorerWindow", null));
		}
        private void ActivatingScreen_Resize(object sender, System.EventArgs e) {
            // On short windows the panel sits at the bottom. Otherwise it is centred. For example,
            // with Height 268 and a panel height of 127, Top = 134 − 63 = 71.
            if( Height < 260 )
                _Panel.Top = Height - _Panel.Height;
            else
                _Panel.Top = Height/2 - _Panel.Height/2;
            _Panel.Left = Width/2 - _Panel.Width/2;
        }

        private void ActivatingScreen_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            bool notQvga = this.Height >= 480 || this.Width > 480;

            Image logo = Utility.GetProductLogo(this.Width, this.Height);
            Graphics graph = e.Graphics;
            // The logo is centred horizontally, and vertically within the space above the panel.
            int logoTop = _Panel.Top/2 - (logo.Height/2);
            int logoLeft = this.Width/2 - (logo.Width/2);
            graph.DrawImage(logo, logoLeft, logoTop);

            // The logo is disposed only when `Utility.IsLogoDisposable` says so for this screen
            // size.
            if (Utility.IsLogoDisposable(notQvga))
                logo.Dispose();
        }
        
        public override void UnconditionalClose()
        {
            // `finalClose` must be set before the base close runs, or the Closing handler would
            // cancel it and hide the form instead.
            this.finalClose = true;
            base.UnconditionalClose();
        }
	}
}
