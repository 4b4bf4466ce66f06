/*
 * Shows the stored buddy list as one checkable row per phone number, and lets the user check rows,
 * remove the checked ones after confirmation, or add a buddy. ItemRefresh fills the rows from
 * Utility.GetBuddyList. A confirmed removal deletes rows and calls _Save, which writes the
 * comma-joined numbers under "BUDLIST" and starts a UserUpdate. Adding, and the offer made when
 * the list becomes empty, both call BuddyManager.GetNewBuddyNumber, whose HasResult event rebuilds
 * the rows through ItemRefresh.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Forms.Common;
using JalviNor.Framework;
using JalviNor.Framework.Commands;
using JalviNor.Utils;
using DorvoTia.Properties;
using values = DorvoTia.Properties.values;

namespace JalviNor.Forms.Functionality
{
    public class BuddyListScreen : WsListForm
    {
        #region Event Handlers

        /// <summary>
        /// Builds the menus and icon list and wires the handlers. Options holds Select, Add, Remove
        /// and Help, and Select is retitled on both Popup and Click. Name is set to the formatted
        /// screen title here, while Text is set in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(BuddyListScreen));
            _MenuItemBack = new MenuItem();
            _MenuItemOptions = new MenuItem();
            _MenuItemSelect = new MenuItem();
            _MenuItemAdd = new MenuItem();
            _MenuItemRemove = new MenuItem();
            _MenuItemHelp = new MenuItem();
            _ImageList = new ImageList();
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
            _MenuItemOptions.MenuItems.Add(_MenuItemAdd);
            _MenuItemOptions.MenuItems.Add(_MenuItemRemove);
            _MenuItemOptions.MenuItems.Add(_MenuItemHelp);
            _MenuItemOptions.Text = values.Resources.Options;
            _MenuItemOptions.Click += _MenuItemOptions_Click;
            _MenuItemOptions.Popup += _MenuItemOptions_Popup;
            // 
            // _MenuItemSelect
            // 
            _MenuItemSelect.Text = values.Resources.Select;
            _MenuItemSelect.Click += _MenuItemSelect_Click;
            // 
            // _MenuItemAdd
            // 
            _MenuItemAdd.Text = values.Resources.BuddyListScreen_Add;
            _MenuItemAdd.Click += _MenuItemAdd_Click;
            // 
            // _MenuItemRemove
            // 
            _MenuItemRemove.Text = values.Resources.BuddyListScreen_Remove;
            _MenuItemRemove.Click += _MenuItemRemove_Click;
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
            // 
            // BuddyListScreen
            // 
            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.White;
            ClientSize = new Size(240, 268);
            ForeColor = Color.Black;
            Name = string.Format(values.Resources.BuddyListScreen_Title, values.Resources.AppTitle);
            Resize += BuddyListScreen_Resize;
            GotFocus += BuddyListScreen_GotFocus;
            ResumeLayout(false);
        }

        /// <summary>
        /// The list always fills the whole form, because this screen has no label above it.
        /// </summary>
        private void BuddyListScreen_Resize(object sender, EventArgs e)
        {
             _ListView.Width = Width;
             _ListView.Height = Height;
            _ListView.Left = 0;
            _ListView.Top = 0;
        }

        /// <summary>
        /// Save encoded list of buddies to the store
        /// </summary>
        /// <remarks>
        /// Called after buddies are removed in order to cache most recent results and upload to server.
        /// </remarks>
        private void _Save()
        {
            // Joins the row titles with commas and drops the trailing comma. For example, rows
            // "111" and "222" give "111,222,", which is stored as "111,222".
            var result = "";
            foreach (WsListItem item in _ListView.Items)
            {
                result += item.title + ",";
            }
            if (result != "") { result = result.Substring(0, result.Length - 1); }

            Store.Set("BUDLIST", result);
            // An empty list is stored as an empty string but is sent to the server as "0".
            if (result == "") { result = "0"; }
            new UserUpdate { BuddyList = result }.Start();
        }


        private void _MenuItemRemove_Click(object sender, EventArgs e)
        {
            var items = GetSelectedItems();

            // When every row is checked, the removal is refused with an error and no confirmation
            // is asked.
            if (items.Length == _ListView.Items.Count)
            {
                var nf = new NotificationForm(values.Resources.BuddyListScreen_RemoveAllError, values.Resources.AppTitle,
                                              NotificationForm.NotificationType.Error);
                nf.Show();
                nf.BringToFront();
                Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
                return;
            }

            var buddies = "";
            foreach (WsListItem item in items)
            {
                // Builds the confirmation text from trimmed titles. For example, "111" and "222"
                // give "111, 222, ", and dropping the last two characters leaves "111, 222".
                buddies += item.title.Trim() + ", ";
            }
            if (buddies != "") { buddies = buddies.Substring(0, buddies.Length - 2); }
            var nf2 = new NotificationForm(string.Format(values.Resources.BuddyListScreen_RemoveConfirm,
                                                        buddies), values.Resources.AppTitle,
                                          NotificationForm.NotificationType.Question);
            nf2.HasResult += nf_HasResultRemoveConfirm;    
            nf2.Show();
            nf2.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nf2.Text));
        }

        /// <summary>
        /// Yes removes the rows that are checked when the answer arrives, then saves and uploads
        /// the shortened list.
        /// </summary>
        private void nf_HasResultRemoveConfirm(object sender, EventArgs e)
        {
            var _nf = (NotificationForm)sender;
            if (_nf.DialogResult == DialogResult.Yes)
            {
                var items = GetSelectedItems();

                foreach (WsListItem item in items)
                {
                    _ListView.Items.Remove(item);
                }

                _Save();

                // If no buddies remain, the user is asked whether to add one; nf_HasResult handles
                // the answer.
                if (_ListView.Items.Count == 0)
                {
					var nf = new NotificationForm(values.Resources.BuddyListScreen_Warning, 
                                          values.Resources.AppTitle,NotificationForm.NotificationType.Question);
    			    nf.HasResult += nf_HasResult;
    			    nf.Show();
                    nf.BringToFront();
                    Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
                }
                _ListView.Refresh();
            }

        }

        /// <summary>
        /// Yes starts a BuddyManager request, and its result rebuilds the list through
        /// bman_HasResult.
        /// </summary>
        private void nf_HasResult(object sender, EventArgs e)
        {
            var _nf = (NotificationForm)sender;
            if (_nf.DialogResult == DialogResult.Yes)
            {
                Logger.Log(Tag, "nf_HasResult");
    	        var _bman = new BuddyManager();
    	        _bman.HasResult += bman_HasResult;
    	        _bman.GetNewBuddyNumber(true);
            }   
        }

        /// <summary>
        /// Shared by the add path and the empty-list path; any BuddyManager result reloads the rows
        /// from the stored buddy list.
        /// </summary>
        void bman_HasResult(object sender, EventArgs e)
        {
            ItemRefresh();
        }


        /// <summary>
        /// Returns the checked rows in list order, or an empty array when none are checked.
        /// </summary>
        private WsListItem[] GetSelectedItems()
        {
            var items = new ArrayList();
            for (int i = 0; i < _ListView.Items.Count; i++)
            {
                if (((WsListItem)_ListView.Items[i]).isChecked)
                {
                    items.Add(_ListView.Items[i]);
                }
            }
            return (WsListItem[])items.ToArray(typeof(WsListItem));
        }

        /// <summary>
        /// Remove is enabled exactly when at least one row is checked.
        /// </summary>
        private void _ListView_ItemActivated(object sender, EventArgs e)
        {
            var items = GetSelectedItems();
            if (items.Length > 0)
            {
                _MenuItemRemove.Enabled = true;
            }
            else
            {
                _MenuItemRemove.Enabled = false;
            }
        }

        private void _MenuItemHelp_Click(object sender, EventArgs e)
        {
            var nf = new NotificationForm(values.Resources.BuddyScreen_HelpText, 
                                          values.Resources.AppTitle, 
                                          NotificationForm.NotificationType.Info);
            nf.Show();
            nf.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, nf.Text));
        }

        private void _MenuItemBack_Click(object sender, EventArgs e)
        {
            Close();
        }


        private void BuddyListScreen_GotFocus(object sender, EventArgs e)
        {
            _ListView.Focus();
        }

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// Menu texts are applied again from resources, selection starts at row 0, and the
        /// empty-list text is set before ItemRefresh fills the rows. The ItemActivated handler is
        /// attached last.
        /// </summary>
        public BuddyListScreen()
        {
            InitializeComponent();
            _MenuItemAdd.Text = values.Resources.BuddyListScreen_Add;
            _MenuItemBack.Text = values.Resources.Back;
            _MenuItemOptions.Text = values.Resources.Options;
            _MenuItemRemove.Text = values.Resources.BuddyListScreen_Remove;
            _MenuItemHelp.Text = values.Resources.Help;
            _MenuItemSelect.Text = values.Resources.Select;

            Text = string.Format(values.Resources.BuddyListScreen_Title, values.Resources.AppTitle);

            _ListView.ImageList = _ImageList;
            _ListView.SelectedIndex = 0;
            _ListView.NoItemsString = values.Resources.BuddyListScreen_Empty;
            
            ItemRefresh();

            SoftKeyMenu.MenuItems.Add(_MenuItemBack);
            SoftKeyMenu.MenuItems.Add(_MenuItemOptions);
            _ListView.ShowChecked = true;
             
            _ListView.ItemActivated += _ListView_ItemActivated;
        }

        /// <summary>
        /// Replaces all rows with one row per stored phone number and resets the selection to row
        /// 0. Select is disabled when the list is empty, and the base ItemRefresh runs last.
        /// </summary>
        public override void ItemRefresh()
        {
            _ListView.Items.Clear();
            var buddies = Utility.GetBuddyList();

            foreach (string phoneNumber in buddies)
            {
                var item = new WsListItem(0, phoneNumber, "", false);
                _ListView.Items.Add(item);
            }

            if (_ListView.Items.Count == 0)
            {
                _MenuItemRemove.Enabled = false;
                _MenuItemSelect.Enabled = false;
            }
            else
                _MenuItemSelect.Enabled = true;

            _ListView.SelectedIndex = 0;
            // Remove is disabled after every rebuild and is only re-enabled through
            // _ListView_ItemActivated once a row is checked.
            _MenuItemRemove.Enabled = false;
            _ListView.Refresh();

            base.ItemRefresh();
        }

        protected override void Dispose(bool disposing)
        {
            _ListView.Dispose();
            base.Dispose(disposing);
        }
        

        #endregion

        #region Methods
        
        #region Menu Handlers

        /// <summary>
        /// Prefix for this screen's log lines.
        /// </summary>
        private const string Tag = "BuddyListScreen ";
        private MenuItem _MenuItemBack;
        private MenuItem _MenuItemOptions;
        private MenuItem _MenuItemAdd;
        private MenuItem _MenuItemRemove;
        private ImageList _ImageList;
        private MenuItem _MenuItemHelp;
        private MenuItem _MenuItemSelect;

        private void _MenuItemAdd_Click(object sender, EventArgs e)
        {
            Logger.Log(Tag, "_MenuItemAdd_Click");

            // Nine comma-separated entries block adding; for example, "1,2,3,4,5,6,7,8,9" splits
            // into 9 parts. An empty BUDLIST splits into one empty part, so it counts as 1.
            var budlist = Store.GetS("BUDLIST");
            var budarr = budlist.Split(new[] {','});
            if (budarr.Length == 9)
            {
                MessageBox.Show(values.Resources.BuddyListScreen_max_error_msg,
                       values.Resources.AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }
            try
            {
                // A failure while starting the BuddyManager request is logged and not rethrown.
                var bman = new BuddyManager();
                bman.HasResult += bman_HasResult;
                bman.GetNewBuddyNumber(true);    
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }

        /// <summary>
        /// Before the menu opens, Select is retitled to Unselect when the highlighted row is
        /// already checked.
        /// </summary>
        private void _MenuItemOptions_Popup(object sender, EventArgs e)
        {
            Logger.Log(Tag, "_MenuItemOptions_Popup");
            var item = _ListView.SelectedItem;
            if (item != null)
            {
                _MenuItemSelect.Text = item.isChecked ? values.Resources.Unselect : values.Resources.Select;
            }
        }

        /// <summary>
        /// Applies the same Select/Unselect retitling when Options is clicked instead of popped up.
        /// </summary>
        private void _MenuItemOptions_Click(object sender, EventArgs e)
        {
            Logger.Log(Tag, "_MenuItemOptions_Click");
            var item = _ListView.SelectedItem;
            if (item != null)
            {
                _MenuItemSelect.Text = item.isChecked ? values.Resources.Unselect : values.Resources.Select;
            }
        }


        /// <summary>
        /// Toggles the check mark on the highlighted row and redraws the list.
        /// </summary>
        private void _MenuItemSelect_Click(object sender, EventArgs e)
        {
            try
            {
                var item = _ListView.SelectedItem;
                if (item != null)
                {
                    item.isChecked = !item.isChecked;
                    _ListView.Refresh();
                }
                // Runs even when no row is highlighted, so Remove's enabled state always matches
                // the current check marks.
                _ListView_ItemActivated(null, null);
            }
            catch (Exception exc)
            {
                JalviNor.Framework.Logger.LogException(exc);
            }
        }

        #endregion

        #endregion
    }
}
