using System;

namespace JalviNor.Forms.Functionality
{
    /// <summary>
    /// One item of a WsListView: icon, title and a description line. An item rendered as a list
    /// shows a chooser instead of the description: the description holds its values separated
    /// by '|' and currentIndex is the index of the one chosen.
    /// </summary>
    public class WsListItem
    {
        /// <summary>
        /// Separates the values of an item rendered as a list
        /// </summary>
        private const char ValueSeparator = '|';

        #region Fields
        /// <summary>
        /// Index into the list's ImageList, -1 for none
        /// </summary>
        public int icon;
        public string title;
        public string description;
        public bool isChecked;

        /// <summary>
        /// Draw a chooser of items instead of the description
        /// </summary>
        public bool renderAsList;

        /// <summary>
        /// The values to choose from (the description alone for a plain item)
        /// </summary>
        public string[] items;

        /// <summary>
        /// Index of the chosen value in items
        /// </summary>
        public int currentIndex;

        /// <summary>
        /// Where the chooser was last drawn, set by the list when it paints
        /// </summary>
        public int choseX;
        public int choseY;
        public int choseWidth;
        public int choseHeight;

        /// <summary>
        /// The caller's data of the item (a file name for photos and videos)
        /// </summary>
        public string itemData;
        #endregion

        #region Events
        /// <summary>
        /// The item was activated
        /// </summary>
        public event EventHandler Click;
        #endregion

        #region Constructors
        public WsListItem(int icon, string title, string description, bool isChecked)
            : this(icon, title, description, isChecked, false)
        {
        }

        public WsListItem(int icon, string title, string description, bool isChecked, bool renderAsList)
        {
            this.icon = icon;
            this.title = title == null ? "" : title;
            this.description = description == null ? "" : description;
            this.isChecked = isChecked;
            this.renderAsList = renderAsList;
            if (renderAsList)
                items = this.description.Split(ValueSeparator);
            else
                items = new string[] { this.description };
            currentIndex = 0;
        }

        public WsListItem(int icon, string title, string description, bool isChecked, string itemData)
            : this(icon, title, description, isChecked, false)
        {
            this.itemData = itemData;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Raises Click
        /// </summary>
        public void OnClick(EventArgs e)
        {
            EventHandler handler = Click;
            if (handler != null)
                handler(this, e);
        }

        public override string ToString()
        {
            return title;
        }
        #endregion
    }
}
