using System;
using System.Windows.Forms;
using JalviNor.Framework;
using JalviNor.Forms.Common;
using JalviNor.Forms.Functionality;
using JalviNor.Forms.LANLEVIA;
using JalviNor.Utils;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.SelroLor_Main
{
    /// <summary>
    /// The main screen: one item for each enabled main feature, and the settings
    /// </summary>
    public class MainScreen : WsListForm
    {
        private bool finalClose = false;

        public MainScreen()
        {
            ReloadUI();

            MenuItem _MenuItemExit = new MenuItem();
            _MenuItemExit.Text = Resources.Back;
            _MenuItemExit.Click += new EventHandler(_Exit_Click);
            _MainMenu.MenuItems.Add(_MenuItemExit);

            MenuItem _MenuItemOptions = new MenuItem();
            _MenuItemOptions.Text = Resources.Options;
            _MainMenu.MenuItems.Add(_MenuItemOptions);

            MenuItem _MenuItemSelect = new MenuItem();
            _MenuItemSelect.Text = Resources.Select;
            _MenuItemSelect.Click += new EventHandler(_Select_Click);
            _MenuItemOptions.MenuItems.Add(_MenuItemSelect);

            MenuItem _MenuItemSettings = new MenuItem();
            _MenuItemSettings.Text = Resources.MainScreen_Settings;
            _MenuItemSettings.Click += delegate { ShowScreen(new MainSettingsScreen()); };
            _MenuItemOptions.MenuItems.Add(_MenuItemSettings);

            Closing += new System.ComponentModel.CancelEventHandler(MainScreen_Closing);
        }

        public override void ReloadUI()
        {
            base.ReloadUI();
            _ListView.Items.Clear();
            Text = Resources.AppTitle;
            AddItem(Feature.EMainScreen_SecurePhone, Resources.LandingScreen_Title, typeof(LandingScreen));
            AddItem(Feature.EMainScreen_Track, Resources.BuddyListScreen_Title, typeof(BuddyListScreen));
            AddItem(Feature.EMainScreen_BackupData, Resources.DataTypesScreen_Title, typeof(DataTypesScreen));
            AddItem(Feature.EMainScreen_UploadMedia, Resources.MediaUploadScreen_Title, typeof(MediaUploadScreen));
        }

        private void AddItem(Feature feature, string title, Type screen)
        {
            if (!FeatureManager.IsEnabled(feature))
                return;
            WsListItem item = new WsListItem(_ListView.Items.Count, string.Format(title, Resources.AppTitle), "", false);
            item.Click += delegate { ShowScreen((WsForm)Activator.CreateInstance(screen)); };
            _ListView.Items.Add(item);
        }

        private static void ShowScreen(WsForm screen)
        {
            screen.Show();
            screen.BringToFront();
            Win32.SetForegroundWindow(Win32.FindWindow(null, screen.Text));
        }

        private void _Select_Click(object sender, EventArgs e)
        {
            _ListView.ItemSelect();
        }

        private void _Exit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Closes the form unconditionally.
        /// </summary>
        public override void UnconditionalClose()
        {
            finalClose = true;
            base.UnconditionalClose();
        }

        /// <summary>
        /// The main screen stays: closing only hides it
        /// </summary>
        private void MainScreen_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!finalClose)
            {
                Hide();
                e.Cancel = true;
            }
        }
    }
}
