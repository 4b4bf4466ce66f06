/*
 * Builds a list screen with up to three entries (photos, videos and settings) and opens the
 * matching screen when an entry is activated. Which entries appear, and which icons they use,
 * depends on each feature being enabled or only marketed. The photo summary reads its count and
 * size straight from Store. The video summary first recounts those values by scanning files,
 * unless the static videocount already matches the stored count. The constructor and ItemRefresh
 * build the same entries, and activation tells them apart only by comparing title and description
 * strings with resource texts.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using JalviNor.Framework.WindowCommands;
using JalviNor.Forms.Common;
using JalviNor.Utils;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.Functionality
{
    /// <summary>
    /// Screen for Media uploading feature
    /// </summary>
    public partial class MediaUploadScreen : WsListForm
    {
        #region Component Designer generated code
        /// <summary>
        /// Images loaded in InitializeComponent; the icon values 3 and 4 given to marketing-only
        /// entries index into this list.
        /// </summary>
        private ImageList _ImageList;

        private MenuItem _MenuItemBack;
        private MenuItem _MenuItemOptions;
        private MenuItem _MenuItemOpen;
        private MenuItem _MenuItemHelp;
        #endregion
        /// <summary>
        /// Static, so one value is shared by every instance of this screen for the life of the
        /// process; ProcessVideoFileSize compares it with the stored VIDEOSCOUNT to decide whether
        /// to rescan.
        /// </summary>
        private static int videocount = 0;

        /// <summary>
        /// Supplies the file paths that ProcessVideoFileSize measures, taken from PhotoScreen's
        /// "Video" name list.
        /// </summary>
        private string[] GetNewVideoNames()
        {
            return PhotoScreen.GetNewNames("Video");
        }
        /// <summary>
        /// Get the string showing summary information of Photos to be displayed in the main screen
        /// </summary>
        private string GetPhotosDetailsString()
        {
            //if the feature is enabled, get the Photos count & size
            if (FeatureManager.IsEnabled(Feature.EBackup_Photos))
            {
                // Count and size are only read here; unlike videos, nothing on this screen
                // recomputes them.
                int count = Store.GetI("PHOTOSCOUNT");
                float size = Store.GetL("PHOTOSSIZE");
                
                    // Divides the stored size by 1024 before formatting with two decimals, e.g. a
                    // stored 1536 becomes 1.5 and is shown as "1.50".
                    size=size / 1024;
                    return string.Format(Resources.MediaUploadScreen_DescriptionFormat, count, size.ToString("0.00"));
                
            }
            //if the feature is disabled and marketing is enabled, display premium feature, otherwise dont display detaiuls
            if (FeatureManager.IsMarketingEnabled(Feature.EBackup_Photos))
            {
                // Marketing-only entries show this text, and _ListView_ItemActivated checks for
                // exactly this text to route the tap to the premium command.
                return Resources.Common_PremiumFeature;
            }
            // Neither enabled nor marketed: the item is not added to the list anyway, so this text
            // is never shown.
            return "";
        }
        /// <summary>
        /// Rewrites VIDEOSSIZE and VIDEOSCOUNT only when videocount differs from the stored count.
        /// Both keys are zeroed before the scan, so an exception part way through leaves zeros
        /// rather than stale totals.
        /// </summary>
        private void ProcessVideoFileSize()
        {
            string[] videos = null;
            int count=0;
            long size=0;
            int indexcount = Store.GetI("VIDEOSCOUNT");
            if (videocount != indexcount)
            {
                videos = GetNewVideoNames();
                Store.Set("VIDEOSSIZE", (long)0);
                Store.Set("VIDEOSCOUNT", 0);
                foreach (string video in videos)
                {
                    FileInfo f= new FileInfo(video);
                    // Paths whose file no longer exists add nothing to the count or to the size.
                    if (f.Exists)
                    {
                        count++;
                        // FileInfo.Length is in bytes, so VIDEOSSIZE holds bytes, and
                        // GetVideosDetailsString's division by 1024 turns it into kilobytes.
                        size += f.Length;
                    }
                }
                Store.Set("VIDEOSSIZE", size);
                Store.Set("VIDEOSCOUNT", count);
                // Now equals the stored VIDEOSCOUNT, so later calls skip the scan until something
                // else changes that stored count.
                videocount=count;
                Logger.Log("MediaUploadScreen ", "Total video count " + videocount+"size "+size);
            }
            else
                Logger.Log("MediaUploadScreen ", "not porcessing as no new video added");
           
        }


        /// <summary>
        /// Get the string showing summary information of videos to be displayed in the main screen
        /// </summary>
        private string GetVideosDetailsString()
        {
            // Runs before the feature check, so the scan and Store updates happen even when video
            // backup is disabled.
            ProcessVideoFileSize();

            //if the feature is enabled, get the Videos count & size
            if (FeatureManager.IsEnabled(Feature.EBackup_Videos))
            {
                int count = Store.GetI("VIDEOSCOUNT");
                float size = Store.GetL("VIDEOSSIZE");
                Logger.Log("GetVideosDetailsString ",size);
                // e.g. 3 MiB of video (3145728 bytes) becomes 3072 and is shown as "3072.00".
                size = size  / 1024;
                Logger.Log("GetVideosDetailsString### ", size);
                return string.Format(Resources.MediaUploadScreen_DescriptionFormat, count, size.ToString("0.00"));
            }
            //if the feature is disabled and marketing is enabled, display premium feature, otherwise dont display detaiuls
            if (FeatureManager.IsMarketingEnabled(Feature.EBackup_Videos))
            {
                return Resources.Common_PremiumFeature;
            }
            return "";
        }

        /// <summary>
        /// Primary constructor.
        /// </summary>
        public MediaUploadScreen()
        {
            // Required for Windows Form Designer support

            InitializeComponent();
            _ListView.ImageList = this._ImageList;

            // Items are built eagerly even if they won't be added; building itemVideos here is
            // what triggers the video scan.
            WsListItem itemPhotos = new WsListItem(0, Resources.MediaUploadScreen_Photos, GetPhotosDetailsString(), false);
            WsListItem itemVideos = new WsListItem(1, Resources.MediaUploadScreen_Videos, GetVideosDetailsString(), false);
            WsListItem itemSettings = new WsListItem(2, Resources.MediaUploadScreen_Settings,"", false);
            
            // Photos and videos appear when enabled or merely marketed, but Settings appears only
            // when at least one feature is actually enabled.
            if (FeatureManager.IsEnabled(Feature.EBackup_Photos) || FeatureManager.IsMarketingEnabled(Feature.EBackup_Photos))
            {
                _ListView.Items.Add(itemPhotos);
            }
            if (FeatureManager.IsEnabled(Feature.EBackup_Videos) || FeatureManager.IsMarketingEnabled(Feature.EBackup_Videos))
            {
                _ListView.Items.Add(itemVideos);
            }
            if (FeatureManager.IsEnabled(Feature.EBackup_Photos) || FeatureManager.IsEnabled(Feature.EBackup_Videos))
            {
                _ListView.Items.Add(itemSettings);
            }


            // Marketing-only entries get the alternate icons 3 and 4 instead of their normal ones.
            if (!FeatureManager.IsEnabled(Feature.EBackup_Photos) && FeatureManager.IsMarketingEnabled(Feature.EBackup_Photos))
            {
                itemPhotos.icon = 3;
            }

            if (!FeatureManager.IsEnabled(Feature.EBackup_Videos) && FeatureManager.IsMarketingEnabled(Feature.EBackup_Videos))
            {
                itemVideos.icon = 4;
            }
           _MenuItemBack.Text = Resources.Back;
            _MenuItemHelp.Text = Resources.Help;
            _MenuItemOpen.Text = Resources.MediaUploadScreen_Open;
            _MenuItemOptions.Text = Resources.Options;
            Text = string.Format(Resources.MediaUploadScreen_Title, Resources.AppTitle);
            
            //by default when applicationn is opened, first item should be selected
            _ListView.SelectedIndex = 0;
            _ListView.ItemActivated += new EventHandler(_ListView_ItemActivated);

            // Only Back and Options go on the main menu; Open and Help are reached as sub-items of
            // Options, as wired in InitializeComponent.
            _MainMenu.MenuItems.Add(_MenuItemBack);
            _MainMenu.MenuItems.Add(_MenuItemOptions);
        }

        protected override void Dispose(bool disposing)
        {
            // The list is disposed before the base form cleans up.
            _ListView.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MediaUploadScreen));
            this._MenuItemBack = new System.Windows.Forms.MenuItem();
            this._MenuItemOptions = new System.Windows.Forms.MenuItem();
            this._MenuItemOpen = new System.Windows.Forms.MenuItem();
            this._MenuItemHelp = new System.Windows.Forms.MenuItem();
            this._ImageList = new System.Windows.Forms.ImageList();
            this.SuspendLayout();
            // 
            // _MenuItemBack
            // 
            this._MenuItemBack.Text = DorvoTia.Properties.values.Resources.Back;
            this._MenuItemBack.Click += new System.EventHandler(this._MenuItem_Back_Click);
            // 
            // _MenuItemOptions
            // 
            this._MenuItemOptions.MenuItems.Add(this._MenuItemOpen);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemHelp);
            this._MenuItemOptions.Text = DorvoTia.Properties.values.Resources.Options;
            // 
            // _MenuItemOpen
            // 
            this._MenuItemOpen.Text = DorvoTia.Properties.values.Resources.MediaUploadScreen_Open;
            this._MenuItemOpen.Click += new System.EventHandler(this._MenuItemOpen_Click);
            // 
            // _MenuItemHelp
            // 
            this._MenuItemHelp.Text = DorvoTia.Properties.values.Resources.Help;
            this._MenuItemHelp.Click += new System.EventHandler(this._MenuItemHelp_Click);
            // 
            // _ImageList
            // 
            this._ImageList.ImageSize = new System.Drawing.Size(44,44);
            this._ImageList.Images.Clear();
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));

            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
            // 
            // MediaUploadScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = string.Format(DorvoTia.Properties.values.Resources.MediaUploadScreen_Title, DorvoTia.Properties.values.Resources.AppTitle);
            this.Text = string.Format(DorvoTia.Properties.values.Resources.MediaUploadScreen_Title, DorvoTia.Properties.values.Resources.AppTitle);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// handles click event of back menu item
        /// </summary>
        private void _MenuItem_Back_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// handles click eent of the Help menu item
        /// </summary>
        private void _MenuItemHelp_Click(object sender, EventArgs e)
        {
            Utility.ShowHelp();
        }

        /// <summary>
        /// handles item activation event of this list
        /// </summary>
        private void _ListView_ItemActivated(object sender, EventArgs e)
        {
            try
            {
                Logger.Log("EXEC: _ListView_ItemActivated - Getting selected item");
                WsListItem item = _ListView.SelectedItem;
                // The premium check comes first, so a marketed entry never reaches the indexing
                // warning or opens a screen.
                if (item.description == Resources.Common_PremiumFeature)
                {
                    Logger.Log("EXEC: _ListView_ItemActivated - Premium item");
                    item.isChecked = false;
                    CommandProcessor.Execute(WindowCommand.WM_PREMIUM_FEATURE);
                    return;
                }
                // While media indexing runs, no screen is opened; a warning notification is shown
                // instead.
                if (MediaIndex.IsIndexing)
                {
                    Logger.Log("EXEC: _ListView_ItemActivated - Is indexing");
                    NotificationForm n = new NotificationForm(Resources.Main_UploadScreenIndexing, Resources.AppTitle, NotificationForm.NotificationType.Warning);
                    n.Show();
                    n.BringToFront();
                    // The window is found by its caption, so this relies on the notification's
                    // Text being unique among top-level windows.
                    Win32.SetForegroundWindow(Win32.FindWindow(null, n.Text));
                    return;
                }
                // The title checks are separate ifs; because the three resource titles differ, at
                // most one branch runs.
                if (item.title == Resources.MediaUploadScreen_Photos)
                {
                    Logger.Log("EXEC: _ListView_ItemActivated - create and show Photo mode");
                    PhotoScreen photoScreen = new PhotoScreen(PhotoScreen.Mode.Photos);
                    photoScreen.Show();
                    
                    // Refresh and selection run after Show, once the new screen exists on screen.
                    photoScreen.ImageRefresh();
                    photoScreen.TestSelection();
                    Win32.SetForegroundWindow(Win32.FindWindow(null, photoScreen.Text));
                }
                if (item.title == Resources.MediaUploadScreen_Videos)
                {
                    Logger.Log("EXEC: _ListView_ItemActivated - create and show Video mode");
                    PhotoScreen photoScreen = new PhotoScreen(PhotoScreen.Mode.Videos);
                    photoScreen.Show();
                    
                    photoScreen.ImageRefresh();
                    photoScreen.TestSelection();
                    Win32.SetForegroundWindow(Win32.FindWindow(null, photoScreen.Text));
                }

                if (item.title == Resources.MediaUploadScreen_Settings)
                {
                    MediaUploadSettingsScreen mediaUploadSettingsScreen = new MediaUploadSettingsScreen();
                    mediaUploadSettingsScreen.Show();
                    Win32.SetForegroundWindow(Win32.FindWindow(null, mediaUploadSettingsScreen.Text));
                }
                
            }
            catch (Exception ex)
            {
                // Any exception from building or showing a screen is logged and swallowed, leaving
                // this screen open.
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// handles click event of the open item
        /// </summary>
        private void _MenuItemOpen_Click(object sender, EventArgs e)
        {
            // Reuses the activation path; the handler ignores sender and args, so passing null is
            // harmless.
            _ListView_ItemActivated(null, null);
        }


        /// <summary>
        /// Refresh items shown in this lsit
        /// </summary>
        public override void ItemRefresh()
        {
            // Base refresh runs first, then the list is cleared and rebuilt with fresh summaries.
            // This re-runs the video scan check and does not restore the previous selection.
            base.ItemRefresh();
            _ListView.Items.Clear();
            WsListItem itemPhotos = new WsListItem(0, Resources.MediaUploadScreen_Photos, GetPhotosDetailsString(), false);
            WsListItem itemVideos = new WsListItem(1, Resources.MediaUploadScreen_Videos, GetVideosDetailsString(), false);
            WsListItem itemSettings = new WsListItem(2, Resources.MediaUploadScreen_Settings, "", false);
            // Icons are set before adding here, unlike the constructor, but entries end up in the
            // same order with the same icons.
            if (!FeatureManager.IsEnabled(Feature.EBackup_Photos) && FeatureManager.IsMarketingEnabled(Feature.EBackup_Photos))
                itemPhotos.icon = 3;
            if (!FeatureManager.IsEnabled(Feature.EBackup_Videos) && FeatureManager.IsMarketingEnabled(Feature.EBackup_Videos))
                itemVideos.icon = 4;

            if (FeatureManager.IsEnabled(Feature.EBackup_Photos) || FeatureManager.IsMarketingEnabled(Feature.EBackup_Photos))
            {
                _ListView.Items.Add(itemPhotos);
            }
            if (FeatureManager.IsEnabled(Feature.EBackup_Videos) || FeatureManager.IsMarketingEnabled(Feature.EBackup_Videos))
            {
                _ListView.Items.Add(itemVideos);
            }
            if (FeatureManager.IsEnabled(Feature.EBackup_Photos) || FeatureManager.IsEnabled(Feature.EBackup_Videos))
            {
                _ListView.Items.Add(itemSettings);
            }
           
       


            // Repaints the list so the rebuilt items and their new summary text are shown.
            _ListView.Refresh();
        }

    }
}
