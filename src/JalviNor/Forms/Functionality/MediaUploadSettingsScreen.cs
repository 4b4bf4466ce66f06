using System;
using System.Windows.Forms;
using JalviNor.Forms.Common;
using JalviNor.Framework;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.Functionality
{
    /// <summary>
    /// The automatic media upload settings: when to upload, which media, and whether to ask for each new photo
    /// </summary>
    public class MediaUploadSettingsScreen : WsListForm
    {
        private const string Tag = "MediaUploadSettingsScreen ";

        /// <summary>
        /// The flags of AUTOBACKUP_MEDIA_FLAGS this screen sets; the others stay
        /// </summary>
        private const int ScreenFlags = (int)(DataTypes.Photos | DataTypes.Videos | DataTypes.Prompt);

        #region Fields
        private WsListItem _ItemAuto;
        private WsListItem _ItemPhotos;
        private WsListItem _ItemVideos;
        private WsListItem _ItemPrompt;
        #endregion

        #region Constructor
        public MediaUploadSettingsScreen()
        {
            AutobackupSettings auto = (AutobackupSettings)Store.GetI("AUTOBACKUP_MEDIA_SETTINGS");
            int flags = Store.GetI("AUTOBACKUP_MEDIA_FLAGS");

            _ItemAuto = AddItem(Resources.MediaUploadSettingsScreen_AutoUpload, Resources.BackupSettingsScreen_AutoBackupOptions, (int)auto);
            if (FeatureManager.IsEnabled(Feature.EBackup_Photos))
                _ItemPhotos = AddItem(Resources.MediaUploadScreen_Photos, Resources.MediaUploadSettingsScreen_OnOff, OnOffIndex(flags, DataTypes.Photos));
            if (FeatureManager.IsEnabled(Feature.EBackup_Videos))
                _ItemVideos = AddItem(Resources.MediaUploadScreen_Videos, Resources.MediaUploadSettingsScreen_OnOff, OnOffIndex(flags, DataTypes.Videos));
            _ItemPrompt = AddItem(Resources.MediaUploadSettingsScreen_Prompt, Resources.MediaUploadSettingsScreen_OnOff, OnOffIndex(flags, DataTypes.Prompt));
            _ListView.ItemValueChanged += new EventHandler(_ListView_ItemValueChanged);

            AddBackSelectMenu();

            Text = string.Format(Resources.MediaUploadSettingsScreen_Title, Resources.AppTitle);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds an item whose values are separated by '|', the one at index chosen
        /// </summary>
        private WsListItem AddItem(string title, string values, int index)
        {
            WsListItem item = new WsListItem(_ListView.Items.Count, title, values, false, true);
            item.currentIndex = index;
            _ListView.Items.Add(item);
            return item;
        }

        /// <summary>
        /// Index of On (0) or Off (1) for the flag
        /// </summary>
        private static int OnOffIndex(int flags, DataTypes flag)
        {
            return (flags & (int)flag) == (int)flag ? 0 : 1;
        }

        private static int FlagOf(WsListItem item, DataTypes flag, int old)
        {
            if (item == null)
                return old & (int)flag;
            return item.currentIndex == 0 ? (int)flag : 0;
        }

        /// <summary>
        /// Keeps the chosen values
        /// </summary>
        private void _ListView_ItemValueChanged(object sender, EventArgs e)
        {
            int old = Store.GetI("AUTOBACKUP_MEDIA_FLAGS");
            int flags = (old & ~ScreenFlags) | FlagOf(_ItemPhotos, DataTypes.Photos, old)
                | FlagOf(_ItemVideos, DataTypes.Videos, old) | FlagOf(_ItemPrompt, DataTypes.Prompt, old);
            Logger.Log(Tag, "settings " + _ItemAuto.currentIndex, " flags " + flags);
            Store.Set("AUTOBACKUP_MEDIA_SETTINGS", _ItemAuto.currentIndex);
            Store.Set("AUTOBACKUP_MEDIA_FLAGS", flags);
        }
        #endregion
    }
}
