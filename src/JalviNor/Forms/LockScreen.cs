using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.WindowsMobile;
using Microsoft.WindowsMobile.Telephony;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using Properties = DorvoTia.Properties;

namespace JalviNor.Forms
{
	/// <summary>
	/// Summary description for LockScreen.
	/// </summary>
	public class LockScreen : System.Windows.Forms.Form
	{
		string _MessageBoxString = ""; 
		
		public bool _TempPINUsed = false;
		public bool _LocallyUnlocked = false;

		private System.Windows.Forms.PictureBox _PictureboxWsLogo;
		private System.Windows.Forms.PictureBox _PictureBoxTcLogo;
    
		[DllImport("coredll", SetLastError = true)]
		private static extern bool PostMessage(IntPtr hWnd, int message, int wParam, int lParam);

		[DllImport("coredll", SetLastError = true)]
		private static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label _LabelMessage;
	
		private System.Windows.Forms.Panel _Panel;
		private System.Windows.Forms.TextBox _TextboxPIN;
		private System.Windows.Forms.Label _LabelLock;
		private System.Windows.Forms.PictureBox _PictureBoxLockIcon;
		private System.Windows.Forms.Label _LabelForgot;

		private const int WM_LBUTTONDOWN = 0x201;
		private const int WM_LBUTTONUP = 0x202;

		private const int IDOK     = 1;
		private const int IDCANCEL = 2;
		private const int IDABORT  = 3;
		private const int IDRETRY  = 4;
		private const int IDIGNORE = 5;
		private const int IDYES    = 6;
		private const int IDNO     = 7;

		private JalviNor.Utils.SoundPlayer _Player;
		
		#region Constructor and Destructor

		public LockScreen()
		{
			IntPtr handle = Win32.FindWindow(null, Properties.values.Resources.AppTitle + "LockScreen");
			PostMessage(handle, 3025, 4, 0);
			
			InitializeComponent();
			// Mono's labels take their own taps, the phone's go to the form: a tap on "Forgot PIN" goes on to the form's MouseUp
			_LabelForgot.MouseUp += delegate(object sender, MouseEventArgs e) { LockScreen_MouseUp(sender, new MouseEventArgs(e.Button, e.Clicks, _LabelForgot.Left + e.X, _LabelForgot.Top + e.Y, e.Delta)); };

			Text = Properties.values.Resources.AppTitle + "LockScreen";			
			_LabelForgot.Text = Properties.values.Resources.LockScreen_ForgotPIN;
			_LabelLock.Text = Properties.values.Resources.LockScreen_DeviceLocked;
			
			if (this.Height >= 480 || !(this.Width < 480))
			{
				//resize ws to add width
				_LabelLock.Height += 20;
				_TextboxPIN.Top = _LabelLock.Bottom + 10;
				_LabelForgot.Height += 15;

				_LabelLock.Width += 80;
				_TextboxPIN.Width += 50;
				_TextboxPIN.Height += 15;

				_Panel.Height = _LabelLock.Height + _TextboxPIN.Height + 25;
				_Panel.Width += 100;

				_PictureBoxLockIcon.Top = (_Panel.Height / 2) - (_PictureBoxLockIcon.Height / 2) + 14;

				int shift = 5;

				_PictureBoxLockIcon.Left -= shift;
				_LabelLock.Left -= shift;
				_TextboxPIN.Left -= shift;

				_LabelMessage.Top += 15;
			}

			if (!Store.GetB("BUILD_PROMPT_PIN_ON_STARTUP"))
			{
				_LabelForgot.Text = Properties.values.Resources.LockScreen_CallHelpdesk;

				if (!Store.GetB("IS_DEBUG"))
				{
					_TextboxPIN.Visible = false;
				}
			}			
		}

		protected override void Dispose(bool disposing)
		{			
			bool highRes = (Height >= 480 || Width > 480);
			
			if (_PictureboxWsLogo.Image != null && JalviNor.Forms.Functionality.Utility.IsLogoDisposable(highRes))
			{
				_PictureboxWsLogo.Image.Dispose();
			}
			
			base.Dispose( disposing );
		}
		
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LockScreen));
			this._PictureboxWsLogo = new System.Windows.Forms.PictureBox();
			this._PictureBoxTcLogo = new System.Windows.Forms.PictureBox();
			this._LabelMessage = new System.Windows.Forms.Label();
			this.timer1 = new System.Windows.Forms.Timer();
			this._Panel = new System.Windows.Forms.Panel();
			this._TextboxPIN = new System.Windows.Forms.TextBox();
			this._LabelLock = new System.Windows.Forms.Label();
			this._PictureBoxLockIcon = new System.Windows.Forms.PictureBox();
			this._LabelForgot = new System.Windows.Forms.Label();
			this._Panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _PictureboxWsLogo
			// 
			this._PictureboxWsLogo.Location = new System.Drawing.Point(21, 13);
			this._PictureboxWsLogo.Name = "_PictureboxWsLogo";
			this._PictureboxWsLogo.Size = new System.Drawing.Size(200, 24);
			this._PictureboxWsLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			// 
			// _PictureBoxTcLogo
			// 
			this._PictureBoxTcLogo.Location = new System.Drawing.Point(123, 270);
			this._PictureBoxTcLogo.Name = "_PictureBoxTcLogo";
			this._PictureBoxTcLogo.Size = new System.Drawing.Size(114, 35);
			this._PictureBoxTcLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			// 
			// _LabelMessage
			// 
			this._LabelMessage.BackColor = System.Drawing.Color.White;
			this._LabelMessage.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular);
			this._LabelMessage.ForeColor = System.Drawing.Color.Black;
			this._LabelMessage.Location = new System.Drawing.Point(18, 143);
			this._LabelMessage.Name = "_LabelMessage";
			this._LabelMessage.Size = new System.Drawing.Size(210, 106);
			this._LabelMessage.Text = "Google";
			// 
			// timer1
			// 
			this.timer1.Interval = 15000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// _Panel
			// 
			this._Panel.BackColor = System.Drawing.Color.White;
			this._Panel.Controls.Add(this._TextboxPIN);
			this._Panel.Controls.Add(this._LabelLock);
			this._Panel.Controls.Add(this._PictureBoxLockIcon);
			this._Panel.Location = new System.Drawing.Point(3, 43);
			this._Panel.Name = "_Panel";
			this._Panel.Size = new System.Drawing.Size(234, 83);
			// 
			// _TextboxPIN
			// 
			this._TextboxPIN.AcceptsReturn = true;
			this._TextboxPIN.BackColor = System.Drawing.Color.White;
			this._TextboxPIN.ForeColor = System.Drawing.Color.Black;
			this._TextboxPIN.Location = new System.Drawing.Point(75, 34);
			this._TextboxPIN.MaxLength = 6;
			this._TextboxPIN.Name = "_TextboxPIN";
			this._TextboxPIN.Size = new System.Drawing.Size(134, 21);
			this._TextboxPIN.TabIndex = 0;
			this._TextboxPIN.Text = "-- PIN --";
			this._TextboxPIN.TextChanged += new System.EventHandler(this._TextboxPIN_TextChanged);
			this._TextboxPIN.GotFocus += new System.EventHandler(this._TextboxPIN_GotFocus);
			this._TextboxPIN.KeyDown += new System.Windows.Forms.KeyEventHandler(this._TextboxPIN_KeyDown);
			this._TextboxPIN.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this._TextboxPIN_KeyPress);
			this._TextboxPIN.LostFocus += new System.EventHandler(this._TextboxPIN_LostFocus);
			// 
			// _LabelLock
			// 
			this._LabelLock.BackColor = System.Drawing.Color.White;
			this._LabelLock.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
			this._LabelLock.ForeColor = System.Drawing.Color.Maroon;
			this._LabelLock.Location = new System.Drawing.Point(75, 11);
			this._LabelLock.Name = "_LabelLock";
			this._LabelLock.Size = new System.Drawing.Size(156, 20);
			this._LabelLock.Text = "Device Locked";
			// 
			// _PictureBoxLockIcon
			// 
			this._PictureBoxLockIcon.Image = ((System.Drawing.Image)(resources.GetObject("_PictureBoxLockIcon.Image")));
			this._PictureBoxLockIcon.Location = new System.Drawing.Point(19, 11);
			this._PictureBoxLockIcon.Name = "_PictureBoxLockIcon";
			this._PictureBoxLockIcon.Size = new System.Drawing.Size(50, 60);
			this._PictureBoxLockIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			// 
			// _LabelForgot
			// 
			this._LabelForgot.ForeColor = System.Drawing.Color.Black;
			this._LabelForgot.Location = new System.Drawing.Point(3, 300);
			this._LabelForgot.Name = "_LabelForgot";
			this._LabelForgot.Size = new System.Drawing.Size(158, 20);
			this._LabelForgot.Text = "Forgot PIN";
			// 
			// LockScreen
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.ControlBox = false;
			this.Controls.Add(this._LabelForgot);
			this.Controls.Add(this._Panel);
			this.Controls.Add(this._PictureboxWsLogo);
			this.Controls.Add(this._PictureBoxTcLogo);
			this.Controls.Add(this._LabelMessage);
			this.ForeColor = System.Drawing.Color.Black;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Location = new System.Drawing.Point(0, 0);
			this.MinimizeBox = false;
			this.Name = "LockScreen";
			this.Text = "LockScreen";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.LockScreen_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LockScreen_MouseUp);
			this.Closed += new System.EventHandler(this.LockScreen_Closed);
			this.Click += new System.EventHandler(this.LockScreen_Click);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.LockScreen_KeyPress);
			this.Resize += new System.EventHandler(this.LockScreen_Resize);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.LockScreen_KeyDown);
			this._Panel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region LockMessage
		public string LockMessage
		{
			set
			{
				this.Invoke(new System.Threading.ThreadStart(delegate
				{
					Logger.Log(this.GetType().Name + " ", value);
					_LabelMessage.Text = value;
				}));
			}
		}
		#endregion

		#region LockScreen_Load
		private System.Drawing.Image _GetImage(string strName)
		{
			System.Reflection.Assembly assy = System.Reflection.Assembly.GetExecutingAssembly(); 
			return new System.Drawing.Bitmap(assy.GetManifestResourceStream(strName));
		}

		public enum ENUM_SCREEN_SIZE {
			SCREEN_SIZE_SMALL     = 0,
			SCREEN_SIZE_MIDDLE    = 1,
			SCREEN_SIZE_LARGE     = 2,
			SCREEN_SIZE_VERY_LARGE = 3
		};
		/// <summary>
		/// This Method determines the display size and returns either
		/// SMALL, MIDDLE, LARGE, VERY LARGE
		/// </summary>
		private ENUM_SCREEN_SIZE UtilGetScreenSize(Rectangle scrRect)
		{
			ENUM_SCREEN_SIZE Size = ENUM_SCREEN_SIZE.SCREEN_SIZE_SMALL;   // for QVGA and PPC 2003
			int   Width  = scrRect.Width;
			int   Height = scrRect.Height;
			int nSmaller = (Width > Height )? Height : Width;
			if (nSmaller >= 480)  Size = ENUM_SCREEN_SIZE.SCREEN_SIZE_VERY_LARGE;  
			else if (nSmaller >= 320) Size = ENUM_SCREEN_SIZE.SCREEN_SIZE_LARGE;
			else if (nSmaller >= 240) Size = ENUM_SCREEN_SIZE.SCREEN_SIZE_MIDDLE;
			else Size = ENUM_SCREEN_SIZE.SCREEN_SIZE_SMALL;

			return Size;
		}
		
		#endregion

		private void LockScreen_Load(object sender, System.EventArgs e)
		{
			System.Drawing.Image utilImage = JalviNor.Forms.Functionality.Utility.GetProductLogo(this.Width, this.Height);

			// set picture name
			_PictureboxWsLogo.Width = utilImage.Width;
			_PictureboxWsLogo.Height = utilImage.Height;
			_PictureboxWsLogo.Image = utilImage;

			// Set Tc Logo
			Rectangle scrRect = new Rectangle(0, 0, this.Width, this.Height);
			ENUM_SCREEN_SIZE eSize = UtilGetScreenSize(scrRect);

			System.Drawing.Image loadImage;

			// first, LARGE는 wslogobig.png, MIDDLE은 wslogomid.png, SMALL은 wslogosmall.png
			if(eSize == ENUM_SCREEN_SIZE.SCREEN_SIZE_SMALL) {
				loadImage = Properties.values.Resources.wslogosmall;
			}
			else if(eSize == ENUM_SCREEN_SIZE.SCREEN_SIZE_MIDDLE) {
				loadImage = Properties.values.Resources.wslogomid;
			}
			else {
				loadImage = Properties.values.Resources.wslogobig;
			}
	
			System.Drawing.Imaging.ImageAttributes attr;
			attr = new System.Drawing.Imaging.ImageAttributes();
			System.Drawing.Color clrFrom = Color.FromArgb(0xffffff);
			attr.SetColorKey(clrFrom, clrFrom);

			_PictureBoxTcLogo.Width = loadImage.Width;
			_PictureBoxTcLogo.Height = loadImage.Height;
			_PictureBoxTcLogo.Image = loadImage;
			_PictureBoxTcLogo.Visible = false;

			LockScreen_Resize(null,null);
			JalviNor.Forms.Functionality.Utility.SetInputMode(_TextboxPIN, JalviNor.Forms.Functionality.Utility.InputMode.Numbers);
		}

		#region LockScreen_Resize
		private void LockScreen_Resize(object sender, System.EventArgs e)
		{
			if (this.Width <= 200 || !(this.Height > 200))
			{
				// put _Panel and _PictureBoxLockIcon
				_Panel.Width = this.Width;

				_PictureBoxLockIcon.Left = 2;
				_TextboxPIN.Left = _PictureBoxLockIcon.Right + 5;
				_TextboxPIN.Width = this.Width - _TextboxPIN.Left - 10;
				_LabelLock.Left = _PictureBoxLockIcon.Right + 5;
				_LabelForgot.Width = this.Width - _PictureBoxTcLogo.Width - _LabelForgot.Left;
			}

			// put _PictureboxWsLogo and _PictureBoxTcLogo
			_PictureboxWsLogo.Top = this.Top + 15;
			_PictureboxWsLogo.Left = (this.Width - _PictureboxWsLogo.Width) / 2;

			_PictureBoxTcLogo.Left = this.Width - _PictureBoxTcLogo.Width;
			_PictureBoxTcLogo.Top = this.Height - _PictureBoxTcLogo.Height;

			_PictureBoxLockIcon.Height = _PictureBoxLockIcon.Image.Height;
			_PictureBoxLockIcon.Width = _PictureBoxLockIcon.Image.Width;

			_Panel.Top = _PictureboxWsLogo.Top + _PictureboxWsLogo.Height;
			_Panel.Left = (this.Width / 2) - (_Panel.Width / 2);
        
			_LabelMessage.Top = _Panel.Bottom + 5;
			_LabelMessage.Height = _PictureBoxTcLogo.Top - _LabelMessage.Top;
			_LabelMessage.Width = this.Width - 20;
			_LabelMessage.Left = this.Left + 10;

			_LabelForgot.Top = this.Height - _LabelForgot.Height - 10;
			_LabelForgot.Left = 10;
		}
		#endregion

		#region LockScreen_Click & LockScreen_LostFocused
		private void LockScreen_Click(object sender, System.EventArgs e)
		{
			this.Focus();
		}
		#endregion

		#region LockScreen_KeyPress
		private void LockScreen_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (!(Char.IsDigit(e.KeyChar))) 
			{
				e.Handled = true;
			}
		}
		#endregion

		#region _TextboxPIN_GotFocus
		private void _TextboxPIN_GotFocus(object sender, System.EventArgs e)
		{
			_TextboxPIN.Text = "";
			_TextboxPIN.PasswordChar = '*';			
			_TextboxPIN.Enabled = true;
			JalviNor.Utils.Win32.SipShowIM(JalviNor.Utils.Win32.SIPF_ON);
		}
		#endregion

		#region _TextboxPIN_LostFocus
		private void _TextboxPIN_LostFocus(object sender, System.EventArgs e)
		{
			_TextboxPIN.PasswordChar = '\0';
			JalviNor.Utils.Win32.SipShowIM(JalviNor.Utils.Win32.SIPF_OFF);
		}
		#endregion

		#region _TextboxPIN_TextChanged
		private void _TextboxPIN_TextChanged(object sender, System.EventArgs e)
		{
			if(_TextboxPIN.Text == Properties.values.Resources.LockScreen_PINBox || _TextboxPIN.Text == Properties.values.Resources.LockScreen_EmergencyDialNow) 
			{
				return;
			}
			
			// if 6 or more characters input, check this pin.
			if(_TextboxPIN.Text.Length > 5) 
			{
				string pin = _TextboxPIN.Text;

				string pinHash = JalviNor.Utils.SHA.GetSHA1Hash(_TextboxPIN.Text);
				if (pinHash == JalviNor.Framework.Store.GetS("UNLOCKPASSWORD") || Main1.IsValidTempPIN(pin)) 
				{
					if (Main1.IsValidTempPIN(pin)) 
					{
						JalviNor.Framework.PhoneLock.Unlock(true);
					}
					else 
					{
						JalviNor.Framework.PhoneLock.Unlock(false);
					}

					// then unlock device at this time
					Unlock unlock = new Unlock();
					unlock.Start();

					if (Main1.IsValidTempPIN(pin)) 
					{
						_TempPINUsed = true;
					}

					_LocallyUnlocked = true;			
				}
				else 
				{
					if (_TextboxPIN.Text != Properties.values.Resources.LockScreen_PINBox)
					{
						// show msg box
						_MessageBoxString = Properties.values.Resources.AppTitle;
						MessageBox.Show(Properties.values.Resources.LockScreen_WrongPIN, Properties.values.Resources.AppTitle, 
							MessageBoxButtons.OK, MessageBoxIcon.Hand, 
							MessageBoxDefaultButton.Button1); 
					
						_MessageBoxString = "";
						this.Focus();
					}
				}
			}
		}
		#endregion
	
		#region CloseDialog
		public void CloseDialog()
		{
			if (_MessageBoxString != "")
			{ 
				IntPtr hWnd = Win32.FindWindow(null, _MessageBoxString );
				if (hWnd != IntPtr.Zero)
				{
					PostMessage(hWnd , Win32.WM_CLOSE, 0, 0);
				}
			}
			else
			{
				Logger.Log(this.GetType().Name + " ", "no message box");
			}
		}
		#endregion

		#region Show
		public void Show(bool useCustomPump)
		{
			Win32.EnableTaskBar(false);			
			Win32.StartKeyPressWatcher();
			Win32.CloseActiveSync();
			base.Show();

			if (useCustomPump)
			{
				Win32.MSG msg = new Win32.MSG();
				
				IntPtr hWnd = Win32.FindWindow(null, this.Text);

				Logger.Log(this.GetType().Name + " ", "Windows Name " + this.Text);

				if (Store.GetB("LOCKALARM"))
				{
					// 경보음 출력
					string soundFile = FileSystem.SelroLor + "scream.wav";
					if (!System.IO.File.Exists(soundFile))
					{
						System.IO.FileStream fs = System.IO.File.Open(soundFile, System.IO.FileMode.OpenOrCreate);
						System.Reflection.Assembly assy = System.Reflection.Assembly.GetExecutingAssembly();

						System.IO.Stream st = assy.GetManifestResourceStream("DorvoTia.scream.wav");

						byte[] buff = new byte[1024];

						long div = st.Length/buff.Length;
						int  mod = (int)(st.Length % buff.Length);

						for (long loop=0; loop<div; loop++)
						{
							st.Read(buff, 0, buff.Length);
							fs.Write(buff, 0, buff.Length);
						}
                
						st.Read(buff, 0, mod);
						fs.Write(buff, 0, mod);
                    
						fs.Close();
						st.Close();
					}

					if (_Player == null)
					{
						_Player = new JalviNor.Utils.SoundPlayer();
						_Player.SoundLocation = soundFile;
						_Player.PlayLooping();
					}
				}
				
				timer1.Enabled = true;
				
				Logger.Log(this.GetType().Name + " ", "Enter Loop");

				while (true)
				{
					if (Win32.GetMessage(out msg, IntPtr.Zero, 0, 0))
					{
						if (msg.message == Win32.WM_CLOSE && msg.hwnd == hWnd)
						{
							// handle required actions on window target
							Logger.Log(this.GetType().Name + " ", "Close Window");
							this.Close();
							break;
						}

						Win32.TranslateMessage(ref msg);
						Win32.DispatchMessage(ref msg);
					}
				}
				
				Logger.Log(this.GetType().Name + " ", "Exit Loop");
			}

			if (_Player != null)
			{
				_Player.Stop();
			}
			
			timer1.Enabled = false;
			Win32.StopKeyPressWatcher();
			Win32.EnableTaskBar(true);
		}
		#endregion 

		#region timer1_Tick
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// 이곳에서 항상 LockScreen을 Top Window로 해줌
			if (_MessageBoxString == "")
			{
				base.Show();
				BringToFront();
				JalviNor.Utils.Win32.SetForegroundWindow( JalviNor.Utils.Win32.FindWindow(null, Text));
				JalviNor.Utils.Win32.SetWindowPos( JalviNor.Utils.Win32.FindWindow(null, Text), -1 /*HWND_TOPMOST*/, 0, 0, 0, 0, 0x0001|0x0002|0x0200);
			}
			JalviNor.Utils.Win32.CloseActiveSync();
		}
		#endregion

		#region LockScreen_KeyDown
		private void LockScreen_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				_ProcessForgotPIN();
			}
		}
		#endregion

		#region _ProcessForgotPIN
		private void _ProcessForgotPIN()
		{
			Logger.Log("EXEC: _ProcessForgotPIN()");

			if(!Store.GetB("BUILD_PROMPT_PIN_ON_STARTUP"))
			{
				Logger.Log("EXEC: Call support number");
				
				Microsoft.WindowsMobile.Telephony.Phone phone = new Microsoft.WindowsMobile.Telephony.Phone();
				phone.Talk(Store.GetS("HELPDESK_NUMBER"), false);
				
				this.timer1_Tick(null, null);

				return;
			}

			if (_MessageBoxString != "")
			{
				Logger.Log("EXEC: Already showing messagebox. Skip");
				
				return;
			}

			if (Utils.Phone.IsSIMNotReady(true, Properties.values.Resources.MissingSIM_ForgotPin_Msg))
			{
				return;
			}
			
			DialogResult result = MessageBox.Show(Properties.values.Resources.LockScreen_ForgotPin_SMS_Confirmationmation, Properties.values.Resources.AppTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
			if (result == DialogResult.No)
			{
				return;
			}
						
			// Get spam prevention timer
			int minutesExpiry = Main1.GetMinutesToTempPINExpiry();

			Logger.Log("EXEC: Minutes to temp PIN expiry - ", minutesExpiry);

			if (minutesExpiry > 0)
			{
				Logger.Log("EXEC: Prevent Temp PIN spamming");

				_MessageBoxString = Properties.values.Resources.AppTitle;
				MessageBox.Show(string.Format(Properties.values.Resources.TempPINSpam, minutesExpiry), Properties.values.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1); 
			
				_MessageBoxString = "";

				return;
			}
			
			// Send a temporary PIN by SMS to every buddy
			string[] phoneNumbers = Forms.Functionality.Utility.GetBuddyList();
			
			if (phoneNumbers.Length == 0)
			{
				Logger.Log("EXEC: No buddies set");

				_MessageBoxString = Properties.values.Resources.AppTitle;
				MessageBox.Show(string.Format(Properties.values.Resources.LockScreen_NoBuddy, Properties.values.Resources.AppTitle)
					, Properties.values.Resources.AppTitle, 
					MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1); 
	
				_MessageBoxString = "";
				
				return;
			}

			string confirmationMsg = "";
			string pin = Main1.GenTempPIN();

			foreach(string phoneNum in phoneNumbers)
			{
				Logger.Log("EXEC: Send to buddy - ", phoneNum);
				
				SMSPacket smsPacket = new SMSPacket();
				smsPacket.SendToNumber = phoneNum;
				smsPacket.IsPlainText = true; 

				confirmationMsg += phoneNum.Substring(0, phoneNum.Length) + ", ";
				
				smsPacket.Message = String.Format(Properties.values.Resources.ForgotPIN_Message, Properties.values.Resources.AppTitle, pin); 
				smsPacket.Type = ChannelType.SMS;
				
				Messaging.SendSMS(smsPacket);
			}

			confirmationMsg = confirmationMsg.Substring(0, confirmationMsg.Length - 2);
			
			Logger.Log("EXEC: Show Forgot PIN prompt");

			_MessageBoxString = Properties.values.Resources.AppTitle;
			MessageBox.Show(string.Format(Properties.values.Resources.LockScreen_ForgotPIN_Prompt, Properties.values.Resources.AppTitle, confirmationMsg), 
				Properties.values.Resources.AppTitle, 
				MessageBoxButtons.OK, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1); 
	
			_MessageBoxString = "";
						
			Logger.Log("EXEC: Exit method");
		}
		#endregion
		
		private void LockScreen_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (e.X >= _LabelForgot.Left && e.X <= _LabelForgot.Right && e.Y > _LabelForgot.Top)
			{
				_ProcessForgotPIN();
			}
		}

		private void LockScreen_Closed(object sender, System.EventArgs e)
		{
		}

		private void _TextboxPIN_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void _TextboxPIN_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (!(Char.IsNumber(e.KeyChar) || Char.IsControl(e.KeyChar))) 
			{
				e.Handled = true;
			}
		}
	}
}
