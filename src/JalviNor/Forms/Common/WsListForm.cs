using System;
using System.Drawing;
using System.Windows.Forms;
using JalviNor.Forms.Functionality;
using DorvoTia.Properties.values;

namespace JalviNor.Forms.Common
{
    /// <summary>
    /// A screen that is one list filling the screen, with a soft key menu the subclass fills
    /// </summary>
    public class WsListForm : WsForm
    {
        /// <summary>
        /// Blank icons the list starts with, so that items whose icon has no picture draw none
        /// until the subclass gives the list its own ImageList
        /// </summary>
        private const int BlankIconCount = 8;

        #region Fields
        protected WsListView _ListView;
        protected System.Windows.Forms.MainMenu _MainMenu;
        #endregion

        #region Constructor
        public WsListForm()
        {
            _MainMenu = new System.Windows.Forms.MainMenu();
            MainMenu = _MainMenu;
            Menu = _MainMenu;

            _ListView = new WsListView();
            _ListView.Name = "_ListView";
            _ListView.BackColor = Color.White;
            _ListView.ForeColor = Color.Black;
            _ListView.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
            _ListView.FontDescription = new Font("Microsoft Sans Serif", 8F, FontStyle.Regular);
            _ListView.MaskColor = Color.FromArgb(184, 0, 0);
            _ListView.SelectedColor = Color.Black;
            _ListView.SelectionBackground = Utility.GetSelectionBackground();
            _ListView.ImageList = CreateBlankIcons();
            _ListView.Bounds = ClientRectangle;
            Controls.Add(_ListView);
        }
        #endregion

        #region Properties
        /// <summary>
        /// The soft key menu (the same as _MainMenu)
        /// </summary>
        protected System.Windows.Forms.MainMenu SoftKeyMenu
        {
            get { return _MainMenu; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The soft keys of a settings list: Back closes the screen, Select activates the selected item
        /// </summary>
        protected void AddBackSelectMenu()
        {
            MenuItem back = new MenuItem();
            back.Text = Resources.Back;
            back.Click += delegate { Close(); };
            _MainMenu.MenuItems.Add(back);

            MenuItem select = new MenuItem();
            select.Text = Resources.Select;
            select.Click += delegate { _ListView.ItemSelect(); };
            _MainMenu.MenuItems.Add(select);
        }

        private static ImageList CreateBlankIcons()
        {
            ImageList imageList = new ImageList();
            imageList.ImageSize = new Size(44, 44);
            for (int i = 0; i < BlankIconCount; i++)
                imageList.Images.Add(new Bitmap(44, 44));
            return imageList;
        }
        #endregion

        #region Overrides
        /// <summary>
        /// The list fills the screen; the subclass' Resize handlers may place it otherwise after
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (_ListView != null)
                _ListView.Bounds = ClientRectangle;
            base.OnResize(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            if (_ListView != null && !_ListView.IsDisposed)
                _ListView.Focus();
        }
        #endregion
    }
}
