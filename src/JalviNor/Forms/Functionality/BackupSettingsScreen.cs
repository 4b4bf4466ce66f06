/*
 * Presents the automatic-backup settings as a list of option rows. Row 0 chooses On, Off or Wi-Fi
 * only, and while backup is on there is also one row per feature-enabled data type that decides
 * whether that type is included. ConstructSettings rebuilds the rows from the stored
 * "AUTOBACKUP_DATA_SETTINGS" value and the "AUTOBACKUP_DATA_FLAGS" bitmask. The Select menu cycles
 * the highlighted row's choice, and _ListView_ItemValueChanged then writes the choices back to the
 * store, rebuilding the rows when row 0 changed. Turning backup on can ask whether to index; a Yes
 * answer starts an Index run behind a wait screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Forms.Common;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using JalviNor.Utils;
using values = DorvoTia.Properties.values;
using DorvoTia.Utils;

namespace JalviNor.Forms.Functionality
{
    public class BackupSettingsScreen : WsListForm
    {
        /// <summary>
        /// Seven 44x44 icons loaded from the form's resources; the constructor assigns them to the
        /// list view.
        /// </summary>
        private ImageList _ImageList;
        private MenuItem _MenuItemBack;
        private MenuItem _MenuItemOptions;
        private MenuItem _MenuItemSelect;
        /// <summary>
        /// Explanatory text shown above the list; its height is re-measured from the text on every
        /// resize.
        /// </summary>
        private Label lblInfo;
        private MenuItem _MenuItemHelp;

        #region Event Handlers

        /// <summary>
        /// Builds the menus, icon list and label and wires the handlers. The Options menu holds
        /// Select and Help, but Back and Options only reach the soft-key bar in the constructor.
        /// The label's placeholder text is replaced by the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof (BackupSettingsScreen));
            _MenuItemBack = new MenuItem();
            _MenuItemOptions = new MenuItem();
            _MenuItemSelect = new MenuItem();
            _MenuItemHelp = new MenuItem();
            _ImageList = new ImageList();
            lblInfo = new Label();
            SuspendLayout();
            // 
            // _MenuItemBack
            // 
            _MenuItemBack.Text = values.Resources.Back;
            _MenuItemBack.Click += _MenuItemBack_Click;
            // 
            // _MenuItemOptions
            // 
            _MenuItemOptions.MenuItems.Add(_MenuItemSelect);
            _MenuItemOptions.MenuItems.Add(_MenuItemHelp);
            _MenuItemOptions.Text = values.Resources.Options;
            // 
            // _MenuItemSelect
            // 
            _MenuItemSelect.Text = values.Resources.Select;
            _MenuItemSelect.Click += _MenuItemSelect_Click;
            // 
            // _MenuItemHelp
            // 
            _MenuItemHelp.Text = values.Resources.Help;
            _MenuItemHelp.Click += _MenuItemHelp_Click;
            // 
            // _ImageList
            // 
            _ImageList.ImageSize = new Size(44, 44);
            _ImageList.Images.Clear();
            _ImageList.Images.Add(((Image) (resources.GetObject("resource"))));
            _ImageList.Images.Add(((Image) (resources.GetObject("resource1"))));
            _ImageList.Images.Add(((Image) (resources.GetObject("resource2"))));
            _ImageList.Images.Add(((Image) (resources.GetObject("resource3"))));
            _ImageList.Images.Add(((Image) (resources.GetObject("resource4"))));
            _ImageList.Images.Add(((Image) (resources.GetObject("resource5"))));
            _ImageList.Images.Add(((Image) (resources.GetObject("resource6"))));

            lblInfo.Location = new Point(0, 0);
            lblInfo.Name = "lblInfo";
            lblInfo.Size = new Size(240, 20);
            lblInfo.Text = "label1";
            // 
            // BackupSettingsScreen
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.White;
            ClientSize = new Size(240, 268);
            Controls.Add(lblInfo);
            ForeColor = Color.Black;
            Name = "BackupSettingsScreen";
            Text = "ZenleRen SelroLor - Backup Settings";
            Resize += BackupSettingsScreen_Resize;
            Closing += BackupSettingsScreen_Closing;
            ResumeLayout(false);
        }

        private void BackupSettingsScreen_Closing(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// Lays out the label with a 5-pixel margin and fits the list below it. For example, on a
        /// 240-pixel-wide form the label is 230 wide; if its text measures 40 high, the label ends
        /// at 45, the list starts at 50 and is Height - 50 tall.
        /// </summary>
        private void BackupSettingsScreen_Resize(object sender, EventArgs e)
        {
            lblInfo.Top = 5;
            lblInfo.Left = 5;
            lblInfo.Width = Width - 10;
            // The height comes from measuring the current label text inside the label's client
            // area, so longer localized text gives a taller label and pushes the list down.
            using (Graphics g = CreateGraphics())
                lblInfo.Height = Measure.MeasureString(g, lblInfo.Text, lblInfo.ClientRectangle, false).Height;

            _ListView.Top = lblInfo.Bottom + 5;
            _ListView.Height = Height - lblInfo.Height - 10;
        }

        #endregion

        #region Constructor, Destructor

        public BackupSettingsScreen()
        {
            InitializeComponent();
            // Menu texts are applied again from resources after InitializeComponent, and the
            // window title is the screen title formatted with the application title.
            _ListView.ImageList = _ImageList;
            _MenuItemBack.Text = values.Resources.Back;
            _MenuItemOptions.Text = values.Resources.Options;
            _MenuItemHelp.Text = values.Resources.Help;
            _MenuItemSelect.Text = values.Resources.Select;

            Text = string.Format(values.Resources.BackupSettingsScreen_Title, values.Resources.AppTitle);

            lblInfo.Text = values.Resources.BackupSettingsScreen_Info;
            lblInfo.Width = Width;

            // The rows are built before the change handler is attached at the end, so this first
            // build cannot trigger a write back to the store.
            ConstructSettings();       

            SoftKeyMenu.MenuItems.Add(_MenuItemBack);
            SoftKeyMenu.MenuItems.Add(_MenuItemOptions);

            _ListView.ItemValueChanged += _ListView_ItemValueChanged;
        }

        /// <summary>
        /// Rebuilds every row from the store. Row 0 is always the auto-backup choice, with index 0
        /// = On, 1 = Off and 2 = Wi-Fi only, which matches the decoding in
        /// _ListView_ItemValueChanged. The per-type rows (ids 2 to 5) are added only while backup
        /// is On or Wi-Fi only, and only for enabled features; in those rows, index 1 means the
        /// type's bit is clear in the flags.
        /// </summary>
        private void ConstructSettings()
        {
            _ListView.Items.Clear();
            var auto = (AutobackupSettings)Store.GetI("AUTOBACKUP_DATA_SETTINGS");
            var flags = Store.GetI("AUTOBACKUP_DATA_FLAGS");

            // A type counts as included only when all of its bits are set in the stored flags
            // value.
            bool contacts = ((flags & (int)DataTypes.Contacts) == (int)DataTypes.Contacts);
            bool sms = ((flags & (int)DataTypes.Sms) == (int)DataTypes.Sms);
            bool calendar = ((flags & (int)DataTypes.Calendar) == (int)DataTypes.Calendar);
            bool callLogs = ((flags & (int)DataTypes.CallLogs) == (int)DataTypes.CallLogs);

            var item = new WsListItem(0, values.Resources.BackupSettingsScreen_AutoBackup,
                                      values.Resources.BackupSettingsScreen_AutoBackupOptions, false, true);
            _ListView.Items.Add(item);

            switch (auto)
            {
                case AutobackupSettings.On:
                case AutobackupSettings.WifiOnly:
                    // The stored setting maps back to row 0's index: On shows index 0 and WifiOnly
                    // shows index 2.
                    item.currentIndex = auto == AutobackupSettings.On ? 0 : 2;
                    
                    var autoContacts = new WsListItem(2,
                                              values.Resources.
                                                  BackupSettingsScreen_AutoBackupContacts,
                                              values.Resources.
                                                  BackupSettingsScreen_AutoBackupContactsOptions, false, true);
                    var autoSms = new WsListItem(3,
                                                  values.Resources.
                                                      BackupSettingsScreen_AutoBackupSMS,
                                                  values.Resources.
                                                      BackupSettingsScreen_AutoBackupSMSOptions, false, true);
                    var autoCalendar = new WsListItem(4,
                                                      values.Resources.
                                                          BackupSettingsScreen_AutoBackupCalendar,
                                                      values.Resources.
                                                          BackupSettingsScreen_AutoBackupCalendarOptions, false, true);
                    var autoCallLogs = new WsListItem(5,
                                                      values.Resources.
                                                          BackupSettingsScreen_AutoBackupCallLogs,
                                                      values.Resources.
                                                          BackupSettingsScreen_AutoBackupCallLogsOptions, false, true);

                   

                    if (FeatureManager.IsEnabled(Feature.EBackup_Contacts))
                    {
                        _ListView.Items.Add(autoContacts);    
                    }
                    if (FeatureManager.IsEnabled(Feature.EBackup_Sms))
                    {
                        _ListView.Items.Add(autoSms);
                    }
                    if (FeatureManager.IsEnabled(Feature.EBackup_Calendar))
                    {
                        _ListView.Items.Add(autoCalendar);
                    }
                    if (FeatureManager.IsEnabled(Feature.EBackup_CallLogs))
                    {
                        _ListView.Items.Add(autoCallLogs);
                    }

                    // Excluded types are marked on all four row objects, even those a feature
                    // check kept off the list; those objects are simply never shown.
                    if (!contacts)
                    {
                       autoContacts.currentIndex = 1;
                    }
                    if (!sms)
                    {
                        autoSms.currentIndex = 1;
                    }
                    if (!calendar)
                    {
                        autoCalendar.currentIndex = 1;
                    }
                    if (!callLogs)
                    {
                        autoCallLogs.currentIndex = 1;
                    }

                    break;
                // Off and any unrecognized stored value both show row 0 as Off, and no per-type
                // rows are added.
                case AutobackupSettings.Off:
                default:
                    item.currentIndex = 1;
                    break;
            }
            _ListView.Refresh();
        }

        protected override void Dispose(bool disposing)
        {
            // The list view is disposed before the base form is disposed.
            _ListView.Dispose();
            base.Dispose(disposing);
        }


        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus given to the form is passed on to the list, so key input goes to the rows.
            _ListView.Focus();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the list item.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <returns></returns>
        private WsListItem GetListItem(string title)
        {
            // Linear search that returns the first row whose title exactly equals the given text,
            // or null. The callers pass the same resource strings that ConstructSettings uses for
            // the row titles.
            foreach(WsListItem item in _ListView.Items)
            {
                if(item.title == title)
                { return item; }
            }
            return null;
        }

        /// <summary>
        /// Writes the on-screen choices back to the store after any row changes. Row 0 decides the
        /// setting; a change on row 0 resets the flags and rebuilds the rows; afterwards, while
        /// backup is on, the flags are recomputed from whichever per-type rows are shown.
        /// </summary>
        private void _ListView_ItemValueChanged(object sender, EventArgs e)
        {
            var auto = AutobackupSettings.Off;
            // Row 0 is read no matter which row changed. An index outside 0 to 2 leaves the
            // setting at Off.
            switch (((WsListItem)_ListView.Items[0]).currentIndex)
            {
                case 0:
                    auto = AutobackupSettings.On;
                    break;
                case 1:
                    auto = AutobackupSettings.Off;
                    break;
                case 2:
                    auto = AutobackupSettings.WifiOnly;
                    break;
            }
            Store.Set("AUTOBACKUP_DATA_SETTINGS", auto);

            if (auto == AutobackupSettings.On || auto == AutobackupSettings.WifiOnly)
            {
                // you just turned on backups, if you do not have an index perform one 
                if (Store.GetB("SCAN_DATA") && !Index.IsIndexing)
                {
                    var nf = new NotificationForm(values.Resources.BackupSettingsScreen_NoIndex, values.Resources.AppTitle,
                                                  NotificationForm.NotificationType.Question);             
                    nf.HasResult += nfNoIndex_HasResult;
                    nf.Show();
                    nf.BringToFront();
                    // The notification is brought to the foreground by finding the top-level
                    // window whose title equals its text.
                    Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
                }
            }

            if (auto == AutobackupSettings.On || auto == AutobackupSettings.WifiOnly)
            {
                // A change on row 0 that turns backup on seeds the flags with every enabled type,
                // so the rebuild below marks none of the shown type rows as excluded.
                if (_ListView.SelectedIndex == 0)
                {
                    var flags = (DataTypes) 0;
                    if (FeatureManager.IsEnabled(Feature.EBackup_Calendar))
                    {
                        flags |= DataTypes.Calendar;   
                    }
                    if (FeatureManager.IsEnabled(Feature.EBackup_CallLogs))
                    {
                        flags |= DataTypes.CallLogs;    
                    }
                    if (FeatureManager.IsEnabled(Feature.EBackup_Contacts))
                    {
                        flags |= DataTypes.Contacts;    
                    }
                    if (FeatureManager.IsEnabled(Feature.EBackup_Sms))
                    {
                        flags |= DataTypes.Sms;    
                    }
                    Store.Set("AUTOBACKUP_DATA_FLAGS", flags);
                }               
            }
            else
            {
                // Turning backup off from row 0 clears all type flags.
                if (_ListView.SelectedIndex == 0)
                {
                    Store.Set("AUTOBACKUP_DATA_FLAGS", 0);
                }
            }
            // Only a change on row 0 rebuilds the rows; changes on type rows keep the existing row
            // objects.
            if (_ListView.SelectedIndex == 0)
            {
                ConstructSettings();
            }

            // Recomputes the flags from the rows now on screen: a type is included when its row
            // shows index 0. A row missing because its feature is disabled leaves that bit clear.
            // For example, Contacts at 0 and Sms at 1 stores only Contacts.
            if (auto == AutobackupSettings.On || auto == AutobackupSettings.WifiOnly)
            {
                var contacts = GetListItem(values.Resources.BackupSettingsScreen_AutoBackupContacts);
                var sms = GetListItem(values.Resources.BackupSettingsScreen_AutoBackupSMS);
                var calendar = GetListItem(values.Resources.BackupSettingsScreen_AutoBackupCalendar);
                var callLogs = GetListItem(values.Resources.BackupSettingsScreen_AutoBackupCallLogs);

                var flags = (DataTypes) 0;

                if (contacts != null && contacts.currentIndex == 0)
                {
                    flags |= DataTypes.Contacts;
                }
                if (sms != null && sms.currentIndex == 0)
                {
                    flags |= DataTypes.Sms;
                }
                if (calendar != null && calendar.currentIndex == 0)
                {
                    flags |= DataTypes.Calendar;
                }
                if (callLogs != null && callLogs.currentIndex == 0)
                {
                    flags |= DataTypes.CallLogs;
                }

                Store.Set("AUTOBACKUP_DATA_FLAGS", flags);

                // This reset runs on every change while backup is on, not only when row 0 changed.
                Store.Set("DATA_BACKUP_MILLISECONDS", 0);
            }
        }

        /// <summary>
        /// Handles the answer to the index question; any answer other than Yes does nothing.
        /// </summary>
        private void nfNoIndex_HasResult(object sender, EventArgs e)
        {
            var nf = (NotificationForm)sender;
            if (nf.DialogResult == DialogResult.Yes)
            {
                // Indexing may have started between the question and the answer. In that case only
                // a warning is shown and no second run is started.
                if (Index.IsIndexing)
                {
                    var nfIndex = new NotificationForm(values.Resources.Main_UploadScreenIndexing, values.Resources.AppTitle, 
                        NotificationForm.NotificationType.Warning);
                    nfIndex.Show();
                    nfIndex.BringToFront();
                    Win32.SetForegroundWindow(Win32.FindWindow(null, nfIndex.Text));
                    return;
                }
                
                WaitScreen backupRestoreCircle = new WaitScreen(WaitScreen.WaitMode.None) { Prompt = values.Resources.BackupData_Indixing_Progress };
                backupRestoreCircle.Show();
                backupRestoreCircle.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, backupRestoreCircle.Text));
                // The wait screen is handed to the Index run before Start, which ties the shown
                // progress screen to that run.
                new Index { waitScreen = backupRestoreCircle }.Start();
            }
        }

        #endregion

        #region Menu Handlers

        private void _MenuItemBack_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Cycles the highlighted row to its next choice, wrapping at the end, and then stores the
        /// result. Rows not rendered as lists are left unchanged.
        /// </summary>
        private void _MenuItemSelect_Click(object sender, EventArgs e)
        {
            try
            {
                var item = (WsListItem)_ListView.Items[_ListView.SelectedIndex];

                if (item.renderAsList)
                {
                    var max = item.items.Length;
                    item.currentIndex++;

                    // Wrap example: the auto-backup row with three choices goes from 2 to 3, and
                    // because 3 >= 3 it returns to 0 (On).
                    if (item.currentIndex >= max)
                    { item.currentIndex = 0; }

                    _ListView.Refresh();
                    // Called directly with null arguments; the handler uses neither of them.
                    _ListView_ItemValueChanged(null, null);
                }
            }
            catch (Exception exc)
            {
                // Any exception is logged together with the selected index and is not rethrown.
                JalviNor.Framework.Logger.Log("BackupSettings ", "selected item index " + _ListView.SelectedIndex);
                JalviNor.Framework.Logger.LogException(exc);
            }
        }


        private void _MenuItemHelp_Click(object sender, EventArgs e)
        {
            Utility.ShowHelp();
        }

        #endregion
    }
}
