/*
 * Shows a waiting screen while activation runs, and keeps it up until activation ends or the wait
 * runs out. A user's attempt to close it only hides it. Only paths that first set finalClose can
 * really close it: the timer finding the device activated, the user answering the retry question,
 * or UnconditionalClose. One tick of the four-minute timer settles the outcome: it either closes
 * the form or shows the retry question. Resize and Paint keep the text panel centred and draw the
 * logo in the space above it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace JalviNor.Framework.Activation.SyncNoPin
{
    public class ActivatingScreen : JalviNor.Forms.Functionality.WsForm
    {
        private MenuItem _MenuItemHide;
        private Timer timer1;
        private Panel _Panel;
        private Label _LabelStatus;
        private Label _Label;
        private MainMenu mainMenu1;
       
        /// <summary>
        /// Set to true on both timer outcomes (activated, and timed out).
        /// </summary>
        public bool Cancelled;
        
        private object _Sync = new object();
        /// <summary>
        /// While false, Closing cancels the close and hides the form instead. It is set to true
        /// just before each intended close.
        /// </summary>
        private bool finalClose =false;

        /// <summary>
        /// Becomes true only when the timer fires before the store reports the device activated.
        /// </summary>
        private bool _TimerExpired = false;

        public ActivatingScreen()
        {
            InitializeComponent();
            
            // Set all the strings

            _Label.Text = DorvoTia.Properties.values.Resources.ActivatingScreen_Prompt;
            this.Closing += new System.ComponentModel.CancelEventHandler(ActivatingScreen_Closing);
            this.Text=string.Format(DorvoTia.Properties.values.Resources.ActivatingScreen_Title,
                DorvoTia.Properties.values.Resources.AppTitle);
            _MenuItemHide.Text = DorvoTia.Properties.values.Resources.ActivatingScreen_MenuHide;
            // Grows the layout on large screens. For example, the 234x127 panel becomes 434x282,
            // and the status label moves to 5 px below the taller prompt label.
            if (this.Height >= 480 || this.Width >= 480)
            {
                
                _Panel.Width += 200;
                _Label.Width += 200;
                _LabelStatus.Width += 200;
                _Label.Height += 50;
                _LabelStatus.Height += 100;
                _LabelStatus.Top=_Label.Bottom+5;
                _Panel.Height += 155;
            }
            
            // The wait cursor stays until the first timer tick resets it.
            Cursor.Current = Cursors.WaitCursor;
            // Just in case, it's hidden by another window
            Cursor.Show();

            // The interval is 240000 ms, so the first tick comes after four minutes.
            timer1.Enabled = true;
        }

        void ActivatingScreen_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (finalClose == false)
            {
                // do not allow to close, hide it
                mnuHide_Click(null, null);
                e.Cancel = true;
            }
            else
            {
                // Stops the timer so no tick can run against a closed form.
                timer1.Enabled = false;
            }
        }

        public bool TimerExpired
        {
            get
            {
                return _TimerExpired;
            }
        }


        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {

            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this._MenuItemHide = new System.Windows.Forms.MenuItem();
            this.timer1 = new System.Windows.Forms.Timer();
            this._Panel = new System.Windows.Forms.Panel();
            this._LabelStatus = new System.Windows.Forms.Label();
            this._Label = new System.Windows.Forms.Label();
            this._Panel.SuspendLayout();
            this.SuspendLayout();
            // mainMenu1
            this.mainMenu1.MenuItems.Add(this._MenuItemHide);
            // _MenuItemHide
            this._MenuItemHide.Text = "Hide";
            this._MenuItemHide.Click+=new EventHandler(mnuHide_Click);
            // timer1
            this.timer1.Interval = 240000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // _Panel
            this._Panel.Controls.Add(this._LabelStatus);
            this._Panel.Controls.Add(this._Label);
            this._Panel.Location = new System.Drawing.Point(3, 68);
            this._Panel.Name = "_Panel";
            this._Panel.Size = new System.Drawing.Size(234, 127);
            // _LabelStatus
            this._LabelStatus.BackColor = System.Drawing.Color.White;
            this._LabelStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular);
            this._LabelStatus.ForeColor = System.Drawing.Color.Red;
            this._LabelStatus.Location = new System.Drawing.Point(3, 81);
            this._LabelStatus.Name = "_LabelStatus";
            this._LabelStatus.Size = new System.Drawing.Size(228, 44);
            // _Label
            this._Label.BackColor = System.Drawing.Color.White;
            this._Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular);
            this._Label.ForeColor = System.Drawing.Color.Black;
            this._Label.Location = new System.Drawing.Point(3, 3);
            this._Label.Name = "_Label";
            this._Label.Size = new System.Drawing.Size(229, 81);
            this._Label.Text = global::DorvoTia.Properties.values.Resources.ActivatingScreen_Prompt;
            // ActivatingScreen
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this._Panel);
            this.ForeColor = System.Drawing.Color.Black;
            this.Menu = this.mainMenu1;
            this.Name = "ActivatingScreen";
            this.Text = "SelroLor - Activation";
            this.Paint += new System.Windows.Forms.PaintEventHandler(ActivatingScreen_Paint);
            this.Closed += new EventHandler(ActivatingScreen_Closed);
            this.Resize += new System.EventHandler(ActivatingScreen_Resize);
            this._Panel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        void ActivatingScreen_Closed(object sender, EventArgs e)
        {
            timer1.Enabled = false;
        }
        // Window should not timeout. If we cannt connect after 4 minutes, display notification
        // to try again. 
        private void timer1_Tick(object sender, EventArgs e)
        {
            lock (_Sync)
            {
                Cursor.Current = Cursors.Default;

                // If activation finished, finalClose lets Close get through Closing, which also
                // stops the timer. Any exception from Close is ignored.
                if (Store.GetB("ACTIVATED") == true)
                {
                    // We're activated. win
                    try
                    {
                        Cancelled = true;
                        finalClose = true;
                        this.Close();
                    }
                    catch(Exception){}
                    return;
                }
                // The timer is disabled before the notification is shown, so only one retry
                // question appears.
                timer1.Enabled = false;
                _TimerExpired = true;
                this.Cancelled = true;

                

                JalviNor.Forms.Functionality.NotificationForm nf =
                            new JalviNor.Forms.Functionality.NotificationForm(
                                DorvoTia.Properties.values.Resources.ActivatingScreen_ServerNotResponding,
                                 DorvoTia.Properties.values.Resources.AppTitle,
                                JalviNor.Forms.Functionality.NotificationForm.NotificationType.Question);
                nf.HasResult += new EventHandler(nf_HasResult);
                nf.Show();
                nf.BringToFront();
                // Finds the notification by its window title and brings it to the foreground.
                JalviNor.Utils.Win32.SetForegroundWindow(JalviNor.Utils.Win32.FindWindow(null, nf.Text));
            }
        }

        void nf_HasResult(object sender, EventArgs e)
        {
            JalviNor.Forms.Functionality.NotificationForm nf =
                            (JalviNor.Forms.Functionality.NotificationForm)sender;
            // Yes restarts activation. Either answer then closes this screen for real.
            if (nf.DialogResult == DialogResult.Yes)
            {
                ActivationBase.StartActivation();
            }

            finalClose = true;
            this.Close();
        }

        private void mnuHide_Click(object sender, EventArgs e)
        {
            // Hides the form and brings the window found by that class name to the front.
            this.Hide();
            JalviNor.Utils.Win32.SetForegroundWindow(
                JalviNor.Utils.Win32.FindWindow("DesktopExplorerWindow", null));
        }

        private void ActivatingScreen_Resize(object sender, EventArgs e)
        {
            // Short windows bottom-align the panel, and others centre it. For example, with height
            // 320 and panel height 127, Top = 160 - 63 = 97.
            if (this.Height < 260)
            {
                _Panel.Top = this.Height - _Panel.Height;
            }
            else
            {
                _Panel.Top = this.Height / 2 - _Panel.Height / 2;
            }
            _Panel.Left = (this.Width / 2) - (_Panel.Width / 2);
        }

        private void ActivatingScreen_Paint(object sender, PaintEventArgs e)
        {
            bool highRes = false; 
            // highRes only decides whether the logo image is disposed after drawing.
            if (this.Height >= 480 || this.Width > 480)
            {
                highRes = true;    
            }
            Image img = JalviNor.Forms.Functionality.Utility.GetProductLogo(this.Width,this.Height);
            Graphics g = e.Graphics;
            // Centres the logo vertically in the band above the panel. For example, with panel Top
            // 97 and an image 40 high, y = 48 - 20 = 28.
            int y = _Panel.Top / 2 - img.Height / 2;
            int x = this.Width / 2 - img.Width / 2;

            g.DrawImage(img,x,y);
            // dispose, the logo was created for this form only
            if (JalviNor.Forms.Functionality.Utility.IsLogoDisposable(highRes)) // Is a Disposable Image
            {
                img.Dispose();
            }
        }

        public override void UnconditionalClose()
        {
            // Setting finalClose first keeps Closing from cancelling this close.
            finalClose = true;
            base.UnconditionalClose();
        }
    }
}
