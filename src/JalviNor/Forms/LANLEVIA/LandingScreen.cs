/*
 * Provides the application's main menu screen, which lists two heartbeat actions in a WsListView.
 * Sending a heartbeat restarts the heartbeat watcher. Both actions open a notification showing the
 * stored last heartbeat and its response, and the notification reloads those values whenever it
 * asks to refresh. ReloadUI rebuilds the list items and localized texts. Closing the form only
 * hides it until UnconditionalClose has been called.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Forms.Functionality;
using Properties = DorvoTia.Properties;

namespace JalviNor.Forms.LANLEVIA
{
	/// <summary>
	/// Summary description for LandingScreen.
	/// </summary>
	public class LandingScreen : WsForm
	{
		private WsListView _ListView;
		#region MenuItems
		private System.Windows.Forms.MenuItem _MenuItemBack;
		private System.Windows.Forms.MenuItem _MenuItemOptions;
		private System.Windows.Forms.MenuItem _MenuItemSelect;
		private System.Windows.Forms.MenuItem _MenuItemAbout;
		#endregion
		private System.Windows.Forms.ImageList _ImageList;

		/// <summary>
		/// Constructor, setup designer specified layout
		/// </summary>
		public LandingScreen()
		{
			InitializeComponent();
			
			// On screens of 480 px or more, icons are enlarged to 100 px. Assigning ImageList
			// again is what makes the list recompute its row height and text column for the new
			// size.
			bool isVGA = (Height >= 480 || Width >= 480);
			if (isVGA) 
				_ImageList.ImageSize = new Size(100, 100);
			
			
			_ListView.ImageList = _ImageList;

			ReloadUI();
		}
		#region ReloadUI
		/// <summary>
		/// Reloads all UI Controls with localized text from resorces (Required in an multi language application)
		/// </summary>
		public override void ReloadUI ()
		{
			base.ReloadUI ();

			// The items are rebuilt from scratch so their titles pick up the current language. The
			// first WsListItem argument, 3 or 4, is the icon index into _ImageList.
			_ListView.Items.Clear();
			WsListItem item = new WsListItem(3, Properties.values.Resources.LandingScreen_SendHeartbeat, "", false); 
			item.Click += new EventHandler(SendHeartbeat_Click); 
			_ListView.Items.Add(item); 
			item = new WsListItem(4, Properties.values.Resources.LandingScreen_ViewLastHeartbeat, "", false);
			item.Click += new EventHandler(ViewLastHeartbeat_Click); 
			_ListView.Items.Add(item);

			_ListView.Background = Properties.values.Resources.backgroundl;
			_ListView.SelectionBackground = Utility.GetSelectionBackground();

			_MenuItemBack.Text = Properties.values.Resources.Back;
			_MenuItemOptions.Text = Properties.values.Resources.Options;
			_MenuItemAbout.Text = Properties.values.Resources.LandingScreen_About;
			_MenuItemSelect.Text = Properties.values.Resources.Select;

			this.Text = Properties.values.Resources.AppTitle;
			Refresh();
		}
		#endregion
		#region _list_click
		private void ViewLastHeartbeat_Click(object sender, EventArgs e) 
		{
			// The text shows the stored LASTHB and LASTHBRESPONSE values. The notification can
			// request a refresh through DoRefresh.
			NotificationForm nf = new NotificationForm(string.Format(Properties.values.Resources.LandingScreen_ViewLastHeartbeatText, Framework.Store.GetS("LASTHB"), Framework.Store.GetS("LASTHBRESPONSE")),
				Properties.values.Resources.AppTitle,
				NotificationForm.NotificationType.Info);
			nf.DoRefresh += new EventHandler(nfhb_DoRefresh); 
			nf.Show();
			nf.BringToFront();
			// The form is brought to the foreground by looking up its window by its title.
			Utils.Win32.SetForegroundWindow(Utils.Win32.FindWindow(null, nf.Text));
		}

		private void SendHeartbeat_Click(object sender, EventArgs e) 
		{
			// Stopping and then starting the watcher restarts it.
			Watchers.HeartbeatWatcher.Stop();
			Watchers.HeartbeatWatcher.Start();
			NotificationForm nf = new NotificationForm(string.Format(Properties.values.Resources.LandingScreen_ViewLastHeartbeatText, Framework.Store.GetS("LASTHB"), Framework.Store.GetS("LASTHBRESPONSE")),
				Properties.values.Resources.AppTitle,
				NotificationForm.NotificationType.Info);
			nf.DoRefresh += new EventHandler(nfhb_DoRefresh); 
			nf.Show();
			nf.BringToFront();
			Utils.Win32.SetForegroundWindow(Utils.Win32.FindWindow(null, nf.Text));
		}

		/// <summary>
		/// Re-reads the stored heartbeat values into the notification that raised the event. Any
		/// exception, including a sender that is not a NotificationForm, is ignored.
		/// </summary>
		private void nfhb_DoRefresh(object sender, EventArgs e)
		{
			try 
			{
				NotificationForm nf = (NotificationForm) sender;
				nf.NotificationText = string.Format(Properties.values.Resources.LandingScreen_ViewLastHeartbeatText, Framework.Store.GetS("LASTHB"), Framework.Store.GetS("LASTHBRESPONSE"));

			} // try
			catch (Exception){} 
				
		}
		#endregion
		#region CleanUp

		protected override void Dispose( bool disposing )
		{
			_ListView.Dispose();
			base.Dispose( disposing );
		}

		#endregion
	#region Designer generated code
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LandingScreen));
			this.MainMenu = new System.Windows.Forms.MainMenu();
			this._MenuItemBack = new System.Windows.Forms.MenuItem();
			this._MenuItemOptions = new System.Windows.Forms.MenuItem();
			this._MenuItemSelect = new System.Windows.Forms.MenuItem();
			this._MenuItemAbout = new System.Windows.Forms.MenuItem();
			this._ImageList = new System.Windows.Forms.ImageList();
			this._ListView = new JalviNor.Forms.Functionality.WsListView();
			this.SuspendLayout();

			this.MainMenu.MenuItems.Add( this._MenuItemBack);
			this.MainMenu.MenuItems.Add( this._MenuItemOptions);
			this._MenuItemBack.Text = Properties.values.Resources.Back;
			this._MenuItemBack.Click += new System.EventHandler(this._MenuItemBack_Click);
			// 
			// _MenuItemOptions
			this._MenuItemOptions.MenuItems.Add( this._MenuItemSelect);
			this._MenuItemOptions.MenuItems.Add( this._MenuItemAbout);
			this._MenuItemOptions.Text = Properties.values.Resources.Options;
			// 
			// _MenuItemSelect
			this._MenuItemSelect.Text = Properties.values.Resources.Select;
			this._MenuItemSelect.Click += new System.EventHandler(this._MenuItemSelect_Click);
			// 
			// _MenuItemAbout
			this._MenuItemAbout.Text = Properties.values.Resources.LandingScreen_About;
			this._MenuItemAbout.Click += new System.EventHandler(this._MenuItemAbout_Click);
			// 
			// _ImageList
			this._ImageList.ImageSize = new System.Drawing.Size(44, 44);
			this._ImageList.Images.Clear();
			this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
			// 
			// _ListView
			this._ListView.BackColor = System.Drawing.Color.White;
			this._ListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold);
			this._ListView.FontDescription = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Bold);
			this._ListView.ForeColor = System.Drawing.Color.Black;
			this._ListView.ImageList = this._ImageList;
			this._ListView.Location = new System.Drawing.Point(0, 0);
			this._ListView.MaskColor = System.Drawing.Color.FromArgb(((System.Byte)(184)), ((System.Byte)(0)), ((System.Byte)(0)));
			this._ListView.Name = "_ListView";
			this._ListView.SelectedColor = System.Drawing.Color.Black;
			this._ListView.SelectedIndex = 0;
			this._ListView.ShowChecked = false;
			this._ListView.Size = new System.Drawing.Size(176, 155);
			this._ListView.TabIndex = 0;
			this._ListView.Text = "wsListView1";
			this._ListView.ItemActivated += new System.EventHandler(this._ListView_ItemActivated);
			// 
			// LandingScreen
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add( this._ListView);
			this.ForeColor = System.Drawing.Color.Black;
			this.Menu = this.MainMenu;
			this.Name = Properties.values.Resources.LandingScreen_Title;
			this.Text = Properties.values.Resources.AppTitle;
			this.Resize += new EventHandler(LandingScreen_Resize);
			this.Load += new System.EventHandler(this.LandingScreen_Load);
			this.Closing += new CancelEventHandler(LandingScreen_Closing);
			this.ResumeLayout (false);
		}

		#endregion

		/// <summary>
		/// Keeps the list filling the entire form.
		/// </summary>
		private void LandingScreen_Resize(object sender, EventArgs e)
		{
			this._ListView.Width = this.Width;
			this._ListView.Height = this.Height;
			this._ListView.Left = 0;
			this._ListView.Top = 0;
		}

		private void _ListView_ItemActivated(object sender, EventArgs e)
		{
		}

		public override void Refresh()
		{
			base.Refresh ();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus (e);
			// Input focus is passed to the list so Return and the arrow keys reach it.
			_ListView.Focus();
			Refresh();
		}

		private void _MenuItemSelect_Click(object sender, EventArgs e)
		{
			_ListView.ItemSelect();
		}
		private void LandingScreen_Load(object sender, System.EventArgs e)
		{
			// The failed-restart counter is reset to zero whenever this screen loads.
			Framework.Store.Set("FAILED_RESTARTS", 0);
		}

		/// <summary>
		/// Set only by UnconditionalClose. While it is false, closing the form hides it instead.
		/// </summary>
		private bool finalClose = false;
		/// <summary>
		/// Closes the form unconditionally.
		/// </summary>
		public override void UnconditionalClose()
		{
			finalClose = true;
			base.UnconditionalClose ();
		}
		private void LandingScreen_Closing(object sender, CancelEventArgs e)
		{
			Framework.Logger.Log("LandingScreen ", "LandingScreen_Closing  finalClose " + finalClose);
			if(!finalClose) 
			{
				Hide();
				// Cancelling keeps the form alive, so Back and other close requests only hide it.
				e.Cancel = true;
			}
		}

		private void _MenuItemBack_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void _MenuItemAbout_Click(object sender, EventArgs e)
		{
			AboutScreen aboutScreen = new AboutScreen();
			aboutScreen.Show();
			aboutScreen.BringToFront();
			Utils.Win32.SetForegroundWindow(Utils.Win32.FindWindow(null, aboutScreen.Text));
		}

		
	}
}
