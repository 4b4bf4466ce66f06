using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace JalviNor.Forms.Functionality
{
    /// <summary>
    /// A list whose subclass draws the items: it keeps the items, the selection and the
    /// vertical scroll bar, and an off-screen bitmap of the control's size to draw into.
    /// Up and Down move the selection and scroll it into view.
    /// </summary>
    public class OwnerDrawnList : Control
    {
        #region Item Collection
        /// <summary>
        /// The items; the list updates its scroll bar and repaints when they change
        /// </summary>
        public class ItemCollection : CollectionBase
        {
            private OwnerDrawnList _Owner;

            internal ItemCollection(OwnerDrawnList owner)
            {
                _Owner = owner;
            }

            public object this[int index]
            {
                get { return List[index]; }
                set { List[index] = value; }
            }

            public int Add(object item)
            {
                return List.Add(item);
            }

            public void Remove(object item)
            {
                List.Remove(item);
            }

            public bool Contains(object item)
            {
                return List.Contains(item);
            }

            protected override void OnInsertComplete(int index, object value)
            {
                _Owner.ItemsChanged();
            }

            protected override void OnRemoveComplete(int index, object value)
            {
                _Owner.ItemsChanged();
            }

            protected override void OnSetComplete(int index, object oldValue, object newValue)
            {
                _Owner.ItemsChanged();
            }

            protected override void OnClearComplete()
            {
                _Owner.ItemsChanged();
            }
        }
        #endregion

        #region Fields
        private ItemCollection _Items;
        private int _SelectedIndex = 0;
        private int _ItemHeight = 20;
        private bool _ShowChecked = false;
        private Font _FontDescription;
        private VScrollBar _VScrollBar;
        private Bitmap _OffScreen;
        private int _DrawCount = 0;
        #endregion

        #region Events
        /// <summary>
        /// The selected item was activated (tapped again or Enter)
        /// </summary>
        public event EventHandler ItemActivated;

        /// <summary>
        /// The chosen value of an item rendered as a list changed
        /// </summary>
        public event EventHandler ItemValueChanged;
        #endregion

        #region Constructor
        public OwnerDrawnList()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.Opaque
                | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            TabStop = true;
            BackColor = Color.White;
            ForeColor = Color.Black;

            _Items = new ItemCollection(this);
            _FontDescription = new Font(base.Font.FontFamily, base.Font.Size, FontStyle.Regular);
            _OffScreen = new Bitmap(1, 1);

            _VScrollBar = new VScrollBar();
            _VScrollBar.Dock = DockStyle.Right;
            _VScrollBar.Visible = false;
            _VScrollBar.TabStop = false;
            _VScrollBar.Minimum = 0;
            _VScrollBar.SmallChange = 1;
            _VScrollBar.ValueChanged += new EventHandler(_VScrollBar_ValueChanged);
            Controls.Add(_VScrollBar);
        }
        #endregion

        #region Properties
        public ItemCollection Items
        {
            get { return _Items; }
        }

        /// <summary>
        /// Index of the selected item, -1 for none (also while the list is empty)
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (_SelectedIndex >= _Items.Count)
                    return _Items.Count - 1;
                return _SelectedIndex;
            }
            set
            {
                _SelectedIndex = value < -1 ? -1 : value;
                EnsureVisible(SelectedIndex);
                Invalidate();
            }
        }

        public int ItemHeight
        {
            get { return _ItemHeight; }
            set
            {
                _ItemHeight = value < 1 ? 1 : value;
                UpdateScrollBar();
                Invalidate();
            }
        }

        /// <summary>
        /// Show the checked state of the items; activating an item toggles it
        /// </summary>
        public bool ShowChecked
        {
            get { return _ShowChecked; }
            set
            {
                _ShowChecked = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Font of the description line
        /// </summary>
        public Font FontDescription
        {
            get { return _FontDescription; }
            set
            {
                _FontDescription = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Each caller gets a copy of the list's font of its own, which it may dispose
        /// (the subclass' paint code disposes the font it takes)
        /// </summary>
        public override Font Font
        {
            get { return (Font)base.Font.Clone(); }
            set { base.Font = value; }
        }

        /// <summary>
        /// The scroll bar; its Value is the index of the topmost item drawn
        /// </summary>
        protected VScrollBar VScrollBar
        {
            get { return _VScrollBar; }
        }

        /// <summary>
        /// The number of items that fit wholly into the list
        /// </summary>
        protected int DrawCount
        {
            get { return _DrawCount; }
        }

        /// <summary>
        /// The bitmap of the control's size the subclass paints into
        /// </summary>
        protected Bitmap OffScreen
        {
            get { return _OffScreen; }
        }
        #endregion

        #region Methods
        protected virtual void OnItemActivated(EventArgs e)
        {
            EventHandler handler = ItemActivated;
            if (handler != null)
                handler(this, e);
        }

        protected virtual void OnItemValueChanged(EventArgs e)
        {
            EventHandler handler = ItemValueChanged;
            if (handler != null)
                handler(this, e);
        }

        private void ItemsChanged()
        {
            UpdateScrollBar();
            Invalidate();
        }

        /// <summary>
        /// Shows the scroll bar when not all items fit, and keeps its range to the items
        /// </summary>
        private void UpdateScrollBar()
        {
            _DrawCount = ClientSize.Height / _ItemHeight;
            int count = _Items.Count;
            if (count > _DrawCount)
            {
                int page = _DrawCount < 1 ? 1 : _DrawCount;
                _VScrollBar.Maximum = count - 1;
                _VScrollBar.LargeChange = page;
                if (_VScrollBar.Value > count - page)
                    _VScrollBar.Value = count - page;
                _VScrollBar.Visible = true;
            }
            else
            {
                _VScrollBar.Value = 0;
                _VScrollBar.Visible = false;
            }
        }

        /// <summary>
        /// Scrolls so that the item is drawn whole
        /// </summary>
        private void EnsureVisible(int index)
        {
            if (index < 0 || !_VScrollBar.Visible)
                return;
            int page = _DrawCount < 1 ? 1 : _DrawCount;
            if (index < _VScrollBar.Value)
                _VScrollBar.Value = index;
            else if (index > _VScrollBar.Value + page - 1)
                _VScrollBar.Value = Math.Min(index - page + 1, _VScrollBar.Maximum - page + 1);
        }

        private void _VScrollBar_ValueChanged(object sender, EventArgs e)
        {
            Invalidate();
        }
        #endregion

        #region Overrides
        protected override void OnResize(EventArgs e)
        {
            Size size = ClientSize;
            if (size.Width > 0 && size.Height > 0 && _OffScreen.Size != size)
            {
                _OffScreen.Dispose();
                _OffScreen = new Bitmap(size.Width, size.Height);
            }
            UpdateScrollBar();
            EnsureVisible(SelectedIndex);
            base.OnResize(e == null ? EventArgs.Empty : e);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Return:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Up:
                    if (SelectedIndex > 0)
                        SelectedIndex = SelectedIndex - 1;
                    e.Handled = true;
                    break;
                case Keys.Down:
                    if (SelectedIndex < _Items.Count - 1)
                        SelectedIndex = SelectedIndex + 1;
                    e.Handled = true;
                    break;
            }
            base.OnKeyDown(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            base.OnMouseDown(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _OffScreen != null)
            {
                _OffScreen.Dispose();
                _OffScreen = new Bitmap(1, 1);
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
