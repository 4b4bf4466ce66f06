/*
 * Shows a settings list whose entries each open a separate settings screen through their own Click
 * handler. The PIN entry is always present, Autobackup appears when any of four data-backup
 * features is enabled, and Media upload appears when photo or video upload is enabled. Back and
 * Select menu items are created in the constructor; Select hands the highlighted entry to the
 * list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.Forms;
using JalviNor.Framework;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Utils;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.SelroLor_Main
{
    /// <summary>
    /// Summary description for MainSettingsScreen.
    /// </summary>
    public class MainSettingsScreen : WsListForm
    {
       /// <summary>
       /// Three images loaded in InitializeComponent, matching the first constructor arguments 0, 1
       /// and 2 of the entries.
       /// </summary>
       private ImageList _ImageList;
        
        public MainSettingsScreen()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            _ListView.ImageList = this._ImageList;

           // Always added, so the list is never empty and always starts with the PIN entry.
           WsListItem item = new WsListItem(0,Resources.MainSettingsScreen_PIN,"",false,false);
            item.Click += new EventHandler(SecuritySettings_Click);
            _ListView.Items.Add(item);
            // Shown if any one of calendar, call log, contact or SMS backup is enabled.
            if (FeatureManager.IsEnabled(Feature.EBackup_Calendar) || FeatureManager.IsEnabled(Feature.EBackup_CallLogs) || FeatureManager.IsEnabled(Feature.EBackup_Contacts) || FeatureManager.IsEnabled(Feature.EBackup_Sms))
            {
                item = new WsListItem(1, Resources.MainSettingsScreen_Autobackup, "", false);
                item.Click += new EventHandler(Autobackupsettings_Click);
                _ListView.Items.Add(item);
            }
            // Uses the same enabled test as the Settings entry on the media upload screen.
            if (FeatureManager.IsEnabled(Feature.EBackup_Photos) || FeatureManager.IsEnabled(Feature.EBackup_Videos))
            {
                item = new WsListItem(2, Resources.MainSettingsScreen_MediaUpload, "", false);
                item.Click += new EventHandler(MediaUploadSettings_Click);
                _ListView.Items.Add(item);
            }

            
            // Menu items are local to the constructor; afterwards they are reachable only through
            // _MainMenu.
            MenuItem _MenuItemBack = new MenuItem();
            _MenuItemBack.Text = Resources.Back;
            _MenuItemBack.Click += new EventHandler(_Back_Click);
            _MainMenu.MenuItems.Add(_MenuItemBack);

            MenuItem _MenuItemSelect = new MenuItem();
            _MenuItemSelect.Text = Resources.Select;
            _MenuItemSelect.Click += new EventHandler(_Select_Click);
            _MainMenu.MenuItems.Add(_MenuItemSelect);

            // Replaces the placeholder caption set in InitializeComponent.
            Text = string.Format(Resources.MainSettingsScreen_Title, Resources.AppTitle);
        }



        private void _Select_Click(object sender, EventArgs e)
        {
            // Leaves it to the list to act on the currently highlighted entry.
            _ListView.ItemSelect();
        }


        private void _Back_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void MediaUploadSettings_Click(object sender, EventArgs e)
        {
            // A new screen is created on every tap; BringToFront and SetForegroundWindow, found by
            // caption, make it the active window.
            MediaUploadSettingsScreen mediaUploadSettingsScreen = new MediaUploadSettingsScreen();
            mediaUploadSettingsScreen.Show();
            mediaUploadSettingsScreen.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, mediaUploadSettingsScreen.Text));
        }

        private void Autobackupsettings_Click(object sender, EventArgs e)
        {
            BackupSettingsScreen backupSettingsScreen = new BackupSettingsScreen();
            backupSettingsScreen.Show();
            backupSettingsScreen.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, backupSettingsScreen.Text));
        }

        private void SecuritySettings_Click(object sender, EventArgs e)
        {
            SecuritySettingsScreen securitySettingsScreen = new SecuritySettingsScreen();
            securitySettingsScreen.Show();
            securitySettingsScreen.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, securitySettingsScreen.Text));
            
        }
        
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
             // Adds nothing of its own; the list and other resources are left to the base form.
             base.Dispose( disposing );    
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
             System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainSettingsScreen));
             this._ImageList = new System.Windows.Forms.ImageList();
             this.SuspendLayout();
             // 
             // _ImageList
             // 
             this._ImageList.Images.Clear();
             this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
             this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
             this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
             // 
             // MainSettingsScreen
             // 
             this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
             this.BackColor = System.Drawing.Color.White;
             this.ClientSize = new System.Drawing.Size(240, 294);
             this.ForeColor = System.Drawing.Color.Black;
             this.Name = "MainSettingsScreen";
             this.Text = "MainSettingsScreen";
             this.ResumeLayout(false);

        }
        #endregion

      
    }
}
