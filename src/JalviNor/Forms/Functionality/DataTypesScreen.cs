/*
 * Shows a list of up to four data types (contacts, SMS, calendar, call logs) and lets the user
 * check them and start backup or restore commands from a soft-key Options menu. Each list item
 * carries a detail line built from a stored count and byte size. Items are listed only when their
 * feature is enabled or marketing-enabled. Marketing-only items get icons 4–7 and the
 * premium-feature text, and choosing them unchecks them and runs the premium-feature window
 * command instead. The constructor and ItemRefresh build the list the same way and then call
 * RefreshMenus, which decides which menu entries are usable from the SCAN_DATA flag, indexing
 * state, feature flags, check marks and stored counts.
 */
using System;
using System.Windows.Forms;

namespace JalviNor.Forms.Functionality
{
    public class DataTypesScreen : JalviNor.Forms.Common.WsListForm
    {
        /// <summary>
        /// Holds eight 44x44 images loaded in InitializeComponent; the list view uses it so that
        /// item icon values such as 4–7 resolve to images.
        /// </summary>
        private System.Windows.Forms.ImageList _ImageList;
        private System.Windows.Forms.Label _LabelDescription;
        private System.Windows.Forms.MenuItem _MenuItemBack;
        private System.Windows.Forms.MenuItem _MenuItemOptions;
        private System.Windows.Forms.MenuItem _MenuItemBackupSettings;
        private System.Windows.Forms.MenuItem _MenuItemSelect;
        /// <summary>
        /// Starts disabled in InitializeComponent; RefreshMenus enables it only while at least one
        /// list item is checked.
        /// </summary>
        private System.Windows.Forms.MenuItem _MenuItemBackupSelected;
        /// <summary>
        /// Parent entry for the RestoreSelected and RestoreAll submenu items; it has no click
        /// handler of its own.
        /// </summary>
        private System.Windows.Forms.MenuItem _MenuItemRestoreFromWeb;
        private System.Windows.Forms.MenuItem _MenuItemHelp;
        private System.Windows.Forms.MenuItem _MenuItemBackupAll;
        private System.Windows.Forms.MenuItem _MenuItemRestoreSelected;
        private System.Windows.Forms.MenuItem _MenuItemRestoreAll;

        /// <summary>
        /// Returns one of three texts: the formatted count and size when the feature is enabled,
        /// the premium-feature text when it is only marketing-enabled, or an empty string
        /// otherwise. Items in the last case are never added to the list, so the empty text is not
        /// shown.
        /// </summary>
        private string GetContactDetailsString()
        {
            if (JalviNor.Framework.FeatureManager.IsEnabled(JalviNor.Framework.Feature.EBackup_Contacts))
            {
                int count = Framework.Store.GetI("CONTACTCOUNT");
                float size = Framework.Store.GetL("CONTACTSIZE");
                // The division happens in float, so fractions survive: a stored size of 2560 bytes
                // gives 2.5 and is shown as "2.50", and 1000 bytes gives about 0.98.
                size = size / 1024;//Convert the size to kb
                return string.Format(
                    DorvoTia.Properties.values.Resources.DataTypesScreen_DetailFormat,
                    count, 
                    size.ToString("0.00"));
            }
            else
            {
                if (Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Contacts))
                {
                    // This text also serves as a marker: the select and activation handlers
                    // compare an item's description against it to recognise locked items.
                    return DorvoTia.Properties.values.Resources.Common_PremiumFeature.ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Reads the same stored count key as the detail string; the backup handler adds these
        /// counts to detect selections with no data, and RefreshMenus uses them to disable Backup
        /// All.
        /// </summary>
        private int GetNumberOfContacts()
        {
            return Framework.Store.GetI("CONTACTCOUNT");
        }


        /// <summary>
        /// Same three-way result as the contacts version, read from the CALENDAR count and size
        /// keys and gated on the calendar feature.
        /// </summary>
        private string GetCalendarDetailsString()
        {
            if (JalviNor.Framework.FeatureManager.IsEnabled(JalviNor.Framework.Feature.EBackup_Calendar))
            {
                int count = Framework.Store.GetI("CALENDARCOUNT");
                float size = Framework.Store.GetL("CALENDARSIZE");
                size = size / 1024;//Convert the size to kb
                return string.Format(
                    DorvoTia.Properties.values.Resources.DataTypesScreen_DetailFormat,
                    count,
                    size.ToString("0.00"));
            }
            else
            {
                if (Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Calendar))
                {
                    return DorvoTia.Properties.values.Resources.Common_PremiumFeature.ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        private int GetNumberOfAppointments()
        {
            return Framework.Store.GetI("CALENDARCOUNT");
        }

        /// <summary>
        /// Same three-way result as the contacts version, read from the SMS count and size keys and
        /// gated on the SMS feature.
        /// </summary>
        private string GetSMSDetailsString()
        {
            if (JalviNor.Framework.FeatureManager.IsEnabled(JalviNor.Framework.Feature.EBackup_Sms))
            {
                int count = Framework.Store.GetI("SMSCOUNT");
                float size = Framework.Store.GetL("SMSSIZE");
                size = size / 1024;//Convert the size to kb
                return string.Format(
                    DorvoTia.Properties.values.Resources.DataTypesScreen_DetailFormat,
                    count,
                    size.ToString("0.00"));
            }
            else
            {
                if (Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Sms))
                {
                    return DorvoTia.Properties.values.Resources.Common_PremiumFeature.ToString();
                }
                else
                {
                    return "";
                }
            }
        }

        private int GetNumberOfSMSs()
        {
            return Framework.Store.GetI("SMSCOUNT");
        }

        /// <summary>
        /// Same three-way result as the contacts version, read from the CALLLOGS count and size
        /// keys and gated on the call-logs feature.
        /// </summary>
        private string GetCallLogsDetailsString()
        {
            if (JalviNor.Framework.FeatureManager.IsEnabled(JalviNor.Framework.Feature.EBackup_CallLogs))
            {
                int count = Framework.Store.GetI("CALLLOGSCOUNT");
                float size = Framework.Store.GetL("CALLLOGSSIZE");
                size = size / 1024;//Convert the size to kb
                return string.Format(
                    DorvoTia.Properties.values.Resources.DataTypesScreen_DetailFormat,
                    count,
                    size.ToString("0.00"));
            }
            else
            {
                if (Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_CallLogs))
                    return DorvoTia.Properties.values.Resources.Common_PremiumFeature.ToString();
                else
                    return "";
            }
        }

        private int GetNumberOfCallLogs()
        {
            return Framework.Store.GetI("CALLLOGSCOUNT");
        }

        /// <summary>
        /// The designer setup must run first, because every field used below, including _ImageList
        /// and the menu items, is created in InitializeComponent.
        /// </summary>
        public DataTypesScreen()
        {
            InitializeComponent();
            // Attaching the image list before adding items lets the later icon assignments point
            // into the eight loaded images.
            _ListView.ImageList = _ImageList;

            // All four items are built up front, each with its detail string; the feature checks
            // below decide which of them are listed.
            WsListItem itemContacts = new WsListItem(0, DorvoTia.Properties.values.Resources.DataTypesScreen_Contacts,
                    GetContactDetailsString(), false);
            WsListItem itemSms = new WsListItem(1, DorvoTia.Properties.values.Resources.DataTypesScreen_SMS,
                    GetSMSDetailsString(), false);
            WsListItem itemCalendar = new WsListItem(2, DorvoTia.Properties.values.Resources.DataTypesScreen_Calendar,
                    GetCalendarDetailsString(), false);
            WsListItem itemCallLogs = new WsListItem(3, DorvoTia.Properties.values.Resources.DataTypesScreen_CallLogs,
                    GetCallLogsDetailsString(), false);

            // An item is listed when its feature is enabled or at least marketing-enabled. The
            // list order is contacts, SMS, calendar, call logs.
            if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Contacts) || Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Contacts))
                _ListView.Items.Add(itemContacts);
            if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Sms) || Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Sms))
                _ListView.Items.Add(itemSms);
            if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Calendar) || Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Calendar))
                _ListView.Items.Add(itemCalendar);
            if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_CallLogs) || Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_CallLogs))
                _ListView.Items.Add(itemCallLogs);

            // Only marketing-only items get the alternate icons 4–7. Their description is already
            // the premium text, since that is what the detail-string methods return in this case.
            if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Contacts) == false && Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Contacts))
                itemContacts.icon = 4;
            if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Sms) == false && Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Sms))
                itemSms.icon = 5;
            if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Calendar) == false && Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Calendar))
                itemCalendar.icon = 6;
            if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_CallLogs) == false && Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_CallLogs))
                itemCallLogs.icon = 7;



            _MenuItemBack.Text = DorvoTia.Properties.values.Resources.Back;
            _MenuItemBackupAll.Text = DorvoTia.Properties.values.Resources.DataTypesScreen_BackupAll;
            _MenuItemBackupSelected.Text = DorvoTia.Properties.values.Resources.DataTypesScreen_BackupSelected;
            _MenuItemBackupSettings.Text = DorvoTia.Properties.values.Resources.DataTypesScreen_BackupSettings;
            _MenuItemHelp.Text = DorvoTia.Properties.values.Resources.Help;
            _MenuItemOptions.Text = DorvoTia.Properties.values.Resources.Options;
            _MenuItemRestoreFromWeb.Text = DorvoTia.Properties.values.Resources.DataTypesScreen_RestoreFromWeb;
            _MenuItemSelect.Text = DorvoTia.Properties.values.Resources.Select;

            Text = String.Format(
                        DorvoTia.Properties.values.Resources.DataTypesScreen_Title,
                        DorvoTia.Properties.values.Resources.AppTitle);

            // Only Back and Options sit on the soft-key bar; every other entry is reached through
            // the Options submenu built in InitializeComponent.
            SoftKeyMenu.MenuItems.Add(_MenuItemBack);
            SoftKeyMenu.MenuItems.Add(_MenuItemOptions);

            _ListView.ItemActivated += new EventHandler(_ListView_ItemActivated);
            // Shows each item's check state, which the backup, restore and menu logic all read
            // through isChecked.
            _ListView.ShowChecked = true;

            // Sets the initial enabled state of the menus; without this call only BackupSelected
            // would be disabled, as the designer left it.
            RefreshMenus();
        }

        /// <summary>
        /// Disposes the list view and the image list explicitly before the base class disposes the
        /// rest of the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _ListView.Dispose();
            _ImageList.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menu tree Options → Select, Backup Selected, Backup All, Backup Settings,
        /// Restore From Web (→ Restore Selected, Restore All), Help, and wires each click handler.
        /// It also loads the eight images and sets the form to 240x268 with the formatted title.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataTypesScreen));
            this._MenuItemBack = new System.Windows.Forms.MenuItem();
            this._MenuItemOptions = new System.Windows.Forms.MenuItem();
            this._MenuItemSelect = new System.Windows.Forms.MenuItem();
            this._MenuItemBackupSelected = new System.Windows.Forms.MenuItem();
            this._MenuItemBackupAll = new System.Windows.Forms.MenuItem();
            this._MenuItemBackupSettings = new System.Windows.Forms.MenuItem();
            this._MenuItemRestoreFromWeb = new System.Windows.Forms.MenuItem();
            this._MenuItemRestoreSelected = new System.Windows.Forms.MenuItem();
            this._MenuItemRestoreAll = new System.Windows.Forms.MenuItem();
            this._MenuItemHelp = new System.Windows.Forms.MenuItem();
            this._ImageList = new System.Windows.Forms.ImageList();
            this._LabelDescription = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _MenuItemBack
            // 
            this._MenuItemBack.Text = DorvoTia.Properties.values.Resources.Back;
            this._MenuItemBack.Click += new System.EventHandler(this._MenuItemBack_Click);
            // 
            // _MenuItemOptions
            // 
            this._MenuItemOptions.MenuItems.Add(this._MenuItemSelect);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemBackupSelected);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemBackupAll);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemBackupSettings);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemRestoreFromWeb);
            this._MenuItemOptions.MenuItems.Add(this._MenuItemHelp);
            this._MenuItemOptions.Text = DorvoTia.Properties.values.Resources.Options;
            this._MenuItemOptions.Popup += new System.EventHandler(this._MenuItemOptions_Popup);
            // 
            // _MenuItemSelect
            // 
            this._MenuItemSelect.Text = DorvoTia.Properties.values.Resources.Select;
            this._MenuItemSelect.Click += new System.EventHandler(this._MenuItemSelect_Click);
            // 
            // _MenuItemBackupSelected
            // 
            this._MenuItemBackupSelected.Enabled = false;
            this._MenuItemBackupSelected.Text = DorvoTia.Properties.values.Resources.DataTypesScreen_BackupSelected;
            this._MenuItemBackupSelected.Click += new System.EventHandler(this._MenuItemBackupSelected_Click);
            // 
            // _MenuItemBackupAll
            // 
            this._MenuItemBackupAll.Text = DorvoTia.Properties.values.Resources.DataTypesScreen_BackupAll;
            this._MenuItemBackupAll.Click += new System.EventHandler(this._MenuItemBackupAll_Click);
            // 
            // _MenuItemBackupSettings
            // 
            this._MenuItemBackupSettings.Text = DorvoTia.Properties.values.Resources.DataTypesScreen_BackupSettings;
            this._MenuItemBackupSettings.Click += new System.EventHandler(this.mi_BackupSettings_Click);
            // 
            // _MenuItemRestoreFromWeb
            // 
            this._MenuItemRestoreFromWeb.MenuItems.Add(this._MenuItemRestoreSelected);
            this._MenuItemRestoreFromWeb.MenuItems.Add(this._MenuItemRestoreAll);
            this._MenuItemRestoreFromWeb.Text = DorvoTia.Properties.values.Resources.DataTypesScreen_RestoreFromWeb;
            // 
            // _MenuItemRestoreSelected
            // 
            this._MenuItemRestoreSelected.Text = DorvoTia.Properties.values.Resources.DataTypesScreen_Selected;
            this._MenuItemRestoreSelected.Click += new System.EventHandler(this._MenuItemRestoreSelected_Click);
            // 
            // _MenuItemRestoreAll
            // 
            this._MenuItemRestoreAll.Text = DorvoTia.Properties.values.Resources.DataTypesScreen_Restore_ALL;
            this._MenuItemRestoreAll.Click += new System.EventHandler(this._MenuItemRestoreAll_Click);
            // 
            // _MenuItemHelp
            // 
            this._MenuItemHelp.Text = DorvoTia.Properties.values.Resources.Help;
            this._MenuItemHelp.Click += new System.EventHandler(this._MenuItemHelp_Click);
            // 
            // _ImageList
            // 
            this._ImageList.ImageSize = new System.Drawing.Size(44, 44);
            this._ImageList.Images.Clear();
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
            this._ImageList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
            this._LabelDescription.Font = new System.Drawing.Font("Nina", 9F, System.Drawing.FontStyle.Regular);
            this._LabelDescription.Location = new System.Drawing.Point(3, 159);
            this._LabelDescription.Name = "_LabelDescription";
            this._LabelDescription.Size = new System.Drawing.Size(170, 21);
            // 
            // DataTypesScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(_LabelDescription);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = DorvoTia.Properties.values.Resources.DataTypesScreen_Title;
            this.Text = string.Format(DorvoTia.Properties.values.Resources.DataTypesScreen_Title, DorvoTia.Properties.values.Resources.AppTitle);
            this.ResumeLayout(false);

        }

        #region Event Handlers

        private void _ListView_ItemActivate(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Each time Options opens, the Select entry is relabelled Select or Unselect to match the
        /// check state of the highlighted item. If no item is highlighted, the label is left
        /// unchanged. Exceptions are logged rather than raised.
        /// </summary>
        private void _MenuItemOptions_Popup(object sender, System.EventArgs e)
        {
            try
            {
                if (_ListView != null && _ListView.SelectedItem != null)
                {
                    WsListItem item = _ListView.SelectedItem;
                    _MenuItemSelect.Text = item.isChecked ? DorvoTia.Properties.values.Resources.Unselect : DorvoTia.Properties.values.Resources.Select;
                }
            }
            catch (Exception exp)
            {
                Framework.Logger.LogException(exp);
            }
        }

        private void _MenuItemBack_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Opens the settings screen without closing this one.
        /// </summary>
        private void mi_BackupSettings_Click(object sender, System.EventArgs e)
        {
            BackupSettingsScreen screen = new BackupSettingsScreen();
            screen.Show();
        }



        /// <summary>
        /// Toggles the check mark on the highlighted item. A locked premium item is instead forced
        /// unchecked and the premium-feature window command runs; that branch skips RefreshMenus.
        /// In the normal branch RefreshMenus runs even when nothing is highlighted.
        /// </summary>
        private void _MenuItemSelect_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (_ListView != null)
                {
                    WsListItem item = _ListView.SelectedItem;
                    // A locked item is recognised only by its description matching the
                    // premium-feature text, so that text has to stay in step with the
                    // detail-string methods and ItemRefresh.
                    if (item != null && item.description == DorvoTia.Properties.values.Resources.Common_PremiumFeature)
                    {
                        item.isChecked = false;
                        JalviNor.Framework.WindowCommands.CommandProcessor.Execute(JalviNor.Framework.WindowCommands.WindowCommand.WM_PREMIUM_FEATURE);

                    }
                    else
                    {
                        if (item != null)
                        {
                            item.isChecked = !item.isChecked;
                            _ListView.Refresh();
                        }
                        RefreshMenus();
                    }
                }
            }
            catch (Exception exp)
            {
                Framework.Logger.LogException(exp);
            }

        }

        private void _MenuItemHelp_Click(object sender, System.EventArgs e)
        {
            Utility.ShowHelp();
        }

        /// <summary>
        /// Backs up the checked data types. Example: Contacts and SMS are checked, CONTACTCOUNT is
        /// 0 and SMSCOUNT is 3. Then itemCount is 3 and the command starts with its Contacts and
        /// SMS flags set. If both counts were 0, the no-data error would show instead.
        /// </summary>
        private void _MenuItemBackupSelected_Click(object sender, System.EventArgs e)
        {
            JalviNor.Forms.Common.WaitScreen waitScreen = null;
            try
            {
                // Returns before any UI appears if another operation is running or the SIM is not
                // ready; the SIM check is passed a general error message.
                if (Utility.IsOperationInProgress())
                    return;
                if (Utils.Phone.IsSIMNotReady(true, DorvoTia.Properties.values.Resources.SIMError_General))
                    return;


                // The wait screen is shown before the list is scanned, so each early-return path
                // below must call Stop on it.
                waitScreen = new Forms.Common.WaitScreen(JalviNor.Forms.Common.WaitScreen.WaitMode.None);
                waitScreen.Prompt = DorvoTia.Properties.values.Resources.Backup_WaitMsg;
                waitScreen.Show();
                waitScreen.BringToFront();
                // Looks up the wait screen's window by its title text and brings that window to
                // the foreground.
                JalviNor.Utils.Win32.SetForegroundWindow(Utils.Win32.FindWindow(null, waitScreen.Text));



                JalviNor.Framework.Commands.Backup backupCommand = new JalviNor.Framework.Commands.Backup();
                backupCommand.Direction = JalviNor.Framework.CommandDirection.None;

                bool anyChecked = false;
                int itemCount = 0;
                for (int i = 0; i < _ListView.Items.Count; i++)
                {
                    if (((WsListItem)_ListView.Items[i]).isChecked)
                    {
                        anyChecked = true;
                        // Checked items are mapped to command flags by comparing their title with
                        // the resource strings, so the titles given to the list items must match
                        // these comparisons exactly.
                        if (((WsListItem)_ListView.Items[i]).title == DorvoTia.Properties.values.Resources.DataTypesScreen_Contacts)
                        {
                            itemCount += GetNumberOfContacts();
                            backupCommand.Contacts = true;
                        }
                        if (((WsListItem)_ListView.Items[i]).title == DorvoTia.Properties.values.Resources.DataTypesScreen_Calendar)
                        {
                            itemCount += GetNumberOfAppointments();
                            backupCommand.Calendar = true;
                        }
                        if (((WsListItem)_ListView.Items[i]).title == DorvoTia.Properties.values.Resources.DataTypesScreen_CallLogs)
                        {
                            itemCount += GetNumberOfCallLogs();
                            backupCommand.CallLogs = true;
                        }
                        if (((WsListItem)_ListView.Items[i]).title == DorvoTia.Properties.values.Resources.DataTypesScreen_SMS)
                        {
                            itemCount += GetNumberOfSMSs();
                            backupCommand.SMS = true;
                        }
                    }
                }
                // Checked items that all have a stored count of zero get their own error, tested
                // before the nothing-checked case.
                if (anyChecked && itemCount == 0)
                {
                    waitScreen.Stop();
                    NotificationForm warningForm = new NotificationForm(DorvoTia.Properties.values.Resources.DataTypesScreen_NoDataInSelected,
                    DorvoTia.Properties.values.Resources.AppTitle, NotificationForm.NotificationType.Error);
                    warningForm.Show();
                    warningForm.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(Utils.Win32.FindWindow(null, warningForm.Text));
                    return;
                }
                if (anyChecked == false)
                {
                    waitScreen.Stop();
                    NotificationForm frmWarning = new NotificationForm(
                                                DorvoTia.Properties.values.Resources.DataTypes_ScreenNoItemsSelected,
                                                DorvoTia.Properties.values.Resources.AppTitle,
                                                NotificationForm.NotificationType.Error);
                    frmWarning.Show();
                    frmWarning.BringToFront();
                    JalviNor.Utils.Win32.SetForegroundWindow(Utils.Win32.FindWindow(null, frmWarning.Text));

                    return;
                }

                // On success the wait screen is handed to the command and this handler does not
                // stop it.
                backupCommand.waitScreen = waitScreen;
                backupCommand.Start();
            }
            catch (Exception exp)
            {
                // The wait screen may still be null if the exception came from its own creation;
                // otherwise it is stopped before the exception is logged.
                if (waitScreen != null)
                    waitScreen.Stop();
                Framework.Logger.LogException(exp);
            }
        }

        /// <summary>
        /// Sets all four flags no matter which items are listed. RefreshMenus keeps this entry
        /// disabled unless all four features are enabled and some stored count is non-zero.
        /// </summary>
        private void _MenuItemBackupAll_Click(object sender, EventArgs e)
        {
            if (Utility.IsOperationInProgress())
                return;
            if (Utils.Phone.IsSIMNotReady(true, DorvoTia.Properties.values.Resources.SIMError_General))
                return;

            JalviNor.Forms.Common.WaitScreen waitScreen = new Forms.Common.WaitScreen(JalviNor.Forms.Common.WaitScreen.WaitMode.None);
            waitScreen.Prompt = DorvoTia.Properties.values.Resources.Backup_WaitMsg;
            waitScreen.Show();
            waitScreen.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(Utils.Win32.FindWindow(null, waitScreen.Text));



            JalviNor.Framework.Commands.Backup backupCommand = new JalviNor.Framework.Commands.Backup();
            backupCommand.Contacts = true;
            backupCommand.SMS = true;
            backupCommand.Calendar = true;
            backupCommand.CallLogs = true;
            backupCommand.Direction = JalviNor.Framework.CommandDirection.None;

            backupCommand.waitScreen = waitScreen;
            backupCommand.Start();

        }

        /// <summary>
        /// Restores the checked data types, matching titles to flags as the backup handler does. It
        /// does not read the stored counts, and the guards run before the try block.
        /// </summary>
        private void _MenuItemRestoreSelected_Click(object sender, EventArgs e)
        {
            if (Utility.IsOperationInProgress())
                return;
            if (JalviNor.Utils.Phone.IsSIMNotReady(true, DorvoTia.Properties.values.Resources.SIMError_General))
                return;
            JalviNor.Forms.Common.WaitScreen waitScreen = null;
            try
            {
                waitScreen = new Forms.Common.WaitScreen(JalviNor.Forms.Common.WaitScreen.WaitMode.None);
                waitScreen.Prompt = DorvoTia.Properties.values.Resources.Backup_WaitMsg;
                waitScreen.Show();
                waitScreen.BringToFront();
                JalviNor.Utils.Win32.SetForegroundWindow(Utils.Win32.FindWindow(null, waitScreen.Text));


                JalviNor.Framework.Commands.Restore restoreCommand = new JalviNor.Framework.Commands.Restore();

                for (int i = 0; i < _ListView.Items.Count; i++)
                {
                    if (((WsListItem)_ListView.Items[i]).isChecked)
                    {

                        if (((WsListItem)_ListView.Items[i]).title == DorvoTia.Properties.values.Resources.DataTypesScreen_Contacts)
                        {
                            restoreCommand.Contacts = true;
                        }
                        if (((WsListItem)_ListView.Items[i]).title == DorvoTia.Properties.values.Resources.DataTypesScreen_Calendar)
                        {
                            restoreCommand.Calendar = true;
                        }
                        if (((WsListItem)_ListView.Items[i]).title == DorvoTia.Properties.values.Resources.DataTypesScreen_CallLogs)
                        {
                            restoreCommand.CallLogs = true;
                        }
                        if (((WsListItem)_ListView.Items[i]).title == DorvoTia.Properties.values.Resources.DataTypesScreen_SMS)
                        {
                            restoreCommand.SMS = true;
                        }

                    }
                }
                restoreCommand.waitScreen = waitScreen;
                restoreCommand.Start();

            }
            catch (Exception exp)
            {
                if (waitScreen != null)
                    waitScreen.Stop();
                Framework.Logger.LogException(exp);
            }


        }

        /// <summary>
        /// Requests a restore of all four data types with the same wait screen hand-off;
        /// RefreshMenus leaves this entry enabled only when all four features are enabled.
        /// </summary>
        private void _MenuItemRestoreAll_Click(object sender, EventArgs e)
        {
            if (Utility.IsOperationInProgress())
                return;
            if (JalviNor.Utils.Phone.IsSIMNotReady(true, DorvoTia.Properties.values.Resources.SIMError_General))
                return;
            JalviNor.Forms.Common.WaitScreen waitScreen = new Forms.Common.WaitScreen(JalviNor.Forms.Common.WaitScreen.WaitMode.None);
            waitScreen.Prompt = DorvoTia.Properties.values.Resources.Backup_WaitMsg;
            waitScreen.Show();
            waitScreen.BringToFront();
            JalviNor.Utils.Win32.SetForegroundWindow(Utils.Win32.FindWindow(null, waitScreen.Text));


            JalviNor.Framework.Commands.Restore restoreCommand = new JalviNor.Framework.Commands.Restore();
            restoreCommand.Contacts = true;
            restoreCommand.Calendar = true;
            restoreCommand.CallLogs = true;
            restoreCommand.SMS = true;
            restoreCommand.waitScreen = waitScreen;
            restoreCommand.Start();


        }


        #endregion

        /// <summary>
        /// Rebuilds the list from the current stored counts and feature flags, then redraws it and
        /// recomputes the menus. Exceptions are logged.
        /// </summary>
        public override void ItemRefresh()
        {
            try
            {
                base.ItemRefresh();
                // Fresh items replace the old ones, so check marks set on the previous items are
                // not copied over.
                _ListView.Items.Clear();
                WsListItem itemContacts = new WsListItem(0, DorvoTia.Properties.values.Resources.DataTypesScreen_Contacts,
                    GetContactDetailsString(), false);
                WsListItem itemSms = new WsListItem(1, DorvoTia.Properties.values.Resources.DataTypesScreen_SMS,
                    GetSMSDetailsString(), false);
                WsListItem itemCalendar = new WsListItem(2, DorvoTia.Properties.values.Resources.DataTypesScreen_Calendar,
                    GetCalendarDetailsString(), false);
                WsListItem itemCallLogs = new WsListItem(3, DorvoTia.Properties.values.Resources.DataTypesScreen_CallLogs,
                    GetCallLogsDetailsString(), false);

                // Here the icon and the premium description are both set explicitly, before the
                // items are added.
                if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Contacts) == false && Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Contacts))
                {
                    itemContacts.icon = 4;
                    itemContacts.description = DorvoTia.Properties.values.Resources.Common_PremiumFeature;
                }
                if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Sms) == false && Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Sms))
                {
                    itemSms.icon = 5;
                    itemSms.description = DorvoTia.Properties.values.Resources.Common_PremiumFeature;
                }
                if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Calendar) == false && Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Calendar))
                {
                    itemCalendar.icon = 6;
                    itemCalendar.description = DorvoTia.Properties.values.Resources.Common_PremiumFeature;
                }
                if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_CallLogs) == false && Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_CallLogs))
                {
                    itemCallLogs.icon = 7;
                    itemCallLogs.description = DorvoTia.Properties.values.Resources.Common_PremiumFeature;
                }


                if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Contacts) || Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Contacts))
                    _ListView.Items.Add(itemContacts);
                if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Sms) || Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Sms))
                    _ListView.Items.Add(itemSms);
                if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_Calendar) || Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_Calendar))
                    _ListView.Items.Add(itemCalendar);
                if (Framework.FeatureManager.IsEnabled(Framework.Feature.EBackup_CallLogs) || Framework.FeatureManager.IsMarketingEnabled(Framework.Feature.EBackup_CallLogs))
                    _ListView.Items.Add(itemCallLogs);


                _ListView.Refresh();
                RefreshMenus();
            }
            catch (Exception exp)
            {
                Framework.Logger.LogException(exp);
            }

        }
        /// <summary>
        /// Activating a locked premium item unchecks it and runs the premium-feature command. Menus
        /// are refreshed either way, because activation may have changed a check mark.
        /// </summary>
        private void _ListView_ItemActivated(object sender, EventArgs e)
        {
            WsListItem item = _ListView.SelectedItem;
            if (item.description == DorvoTia.Properties.values.Resources.Common_PremiumFeature)
            {
                item.isChecked = false;
                JalviNor.Framework.WindowCommands.CommandProcessor.Execute(JalviNor.Framework.WindowCommands.WindowCommand.WM_PREMIUM_FEATURE);
            }
            RefreshMenus();
        }

        #region Helper Methods
        /// <summary>
        /// Recomputes which menu entries are usable. Restore All, Restore Selected and Select start
        /// enabled and are narrowed step by step. Example: all four features enabled, nothing
        /// checked, all counts zero → Backup All off, Restore All on, both "Selected" entries off.
        /// </summary>
        private void RefreshMenus()
        {
            _MenuItemRestoreAll.Enabled = true;
            _MenuItemRestoreSelected.Enabled = true;
            _MenuItemSelect.Enabled = true;


            // While SCAN_DATA is set, both backup entries are off. Restore and Select stay on
            // unless indexing is also in progress. The early return skips the feature, check-mark
            // and count rules below.
            if (Framework.Store.GetB("SCAN_DATA"))
            {
                _MenuItemBackupAll.Enabled = false;
                _MenuItemBackupSelected.Enabled = false;
                if (JalviNor.Framework.Commands.Index.IsIndexing)
                {

                    _MenuItemRestoreAll.Enabled = false;
                    _MenuItemRestoreSelected.Enabled = false;
                    _MenuItemSelect.Enabled = false;
                }

                return;
            }

            // The "All" entries need every one of the four features enabled; a single
            // marketing-only feature disables both.
            if (Framework.FeatureManager.IsEnabled(JalviNor.Framework.Feature.EBackup_Calendar)
                && Framework.FeatureManager.IsEnabled(JalviNor.Framework.Feature.EBackup_CallLogs)
                && Framework.FeatureManager.IsEnabled(JalviNor.Framework.Feature.EBackup_Contacts)
                && Framework.FeatureManager.IsEnabled(JalviNor.Framework.Feature.EBackup_Sms))
            {
                _MenuItemBackupAll.Enabled = true;
                _MenuItemRestoreAll.Enabled = true;
            }
            else
            {
                _MenuItemBackupAll.Enabled = false;
                _MenuItemRestoreAll.Enabled = false;
            }


            _MenuItemOptions.Enabled = true;
            // The first checked item enables both "Selected" entries and returns, so the
            // zero-count rule for Backup All applies only when nothing is checked.
            foreach (WsListItem item in _ListView.Items)
            {
                if (item.isChecked == true)
                {
                    _MenuItemBackupSelected.Enabled = true;
                    _MenuItemRestoreSelected.Enabled = true;
                    return;
                }
            }
            _MenuItemBackupSelected.Enabled = false;
            _MenuItemRestoreSelected.Enabled = false;
            // Sums the four stored counts; a total of zero means there is nothing to back up, so
            // Backup All is disabled.
            int itemCount = GetNumberOfAppointments()
                            + GetNumberOfCallLogs()
                            + GetNumberOfContacts()
                            + GetNumberOfSMSs();
            if (itemCount == 0)
                _MenuItemBackupAll.Enabled = false;


        }
        #endregion
    }
}
