/*
 * Draws an owner-drawn list in which each row has an icon, a bold title and either a description
 * line or a left/right value chooser. It also handles the taps and keys that select, check,
 * activate or cycle those rows. OnPaint builds every frame in the OffScreen buffer and copies it
 * to the screen at the end. Along the way it caches the chooser width and the tiled selection and
 * chooser bitmaps. It also writes each chooser's screen rectangle into its item, and OnMouseUp
 * later reads that rectangle back to hit-test taps. Setting ImageList changes the row height and
 * the text column, so assign it before the list is painted.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Properties = DorvoTia.Properties;

namespace JalviNor.Forms.Functionality
{
	public class WsListView : OwnerDrawnList 
	{
		private System.Windows.Forms.ImageList _ImageList;
		/// <summary>
		/// Returns null when nothing is selected, so callers must check before using the item.
		/// </summary>
		public WsListItem SelectedItem 
		{
			get	
			{
				if(SelectedIndex!=-1) 
					return (WsListItem) (Items[SelectedIndex]);
				else 
					return null;
			}
		}

		/// <summary>
		/// The color used for masking
		/// </summary>
		public Color MaskColor
		{
			get { return maskColor; }
			set { maskColor = value; }
		}

		/// <summary>
		/// Color of the selected item text
		/// </summary>
		public Color SelectedColor {
			get { return selColor; }
			set { selColor = value; }
		}

		/// <summary>
		/// Gets or sets the background image of the list
		/// </summary>
		public Image Background
		{
			get { return background; }
			set { background = value; }
		}
		/// <summary>
		/// OnResize(null) runs before the base refresh. Any exception from either call is logged
		/// and swallowed, so a failed repaint does not reach the caller.
		/// </summary>
		public override void Refresh()
		{
			try 
			{
				OnResize(null);
				base.Refresh ();
			} // try
			catch (Exception ex)
			{
				Framework.Logger.LogException(ex);
			} // catch

		}
		/// <summary>
		/// Gets or sets the selected item background image
		/// </summary>
		public Image SelectionBackground
		{
			get { return selectionbg; }
			set { selectionbg = value; }
		}

		public Image ChoiceBackground
		{
			get { return choiceBg; }
		    set { choiceBg = value; }
		}
		/// <summary>
		/// CleanUp
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// The base control is disposed first. Then the cached selection and chooser bitmaps,
			// the selection image and each image held by ImageList are disposed.
			base.Dispose (disposing);
			if (bSelection != null) 
				bSelection.Dispose();

			if (cSelection != null)
				cSelection.Dispose();

			if (selectionbg != null)
				selectionbg.Dispose();

			if(ImageList != null)
			{
				foreach(Image img in ImageList.Images)
					img.Dispose();

				ImageList.Images.Clear();
			}
		}

		/// <summary>
		/// Finds the pixel width of the widest choice string in all renderAsList items. It adds 37
		/// px of padding plus the width of the navigate image. The result is capped so the chooser
		/// ends at the scrollbar or at the client edge. With no list items, max stays -1 and the
		/// width becomes 36 plus the navigate width. OnPaint calls this only while maxDescWidth is
		/// still -1.
		/// </summary>
		private void CalculateMaxDescWidth() {
			Graphics g = CreateGraphics();
			int max = -1;
			foreach(WsListItem li in Items)
				if(li.renderAsList) {
					foreach(string it in li.items) {
						int width = (int) g.MeasureString(it, FontDescription).Width;
						if(width > max)
							max = width;
					}
				}
			max += 30 + navigate.Width + 2 + 5;
			if(max > ClientRectangle.Width - Column2Left - (VScrollBar.Visible ? VScrollBar.Width : 0))
				max = ClientRectangle.Width - Column2Left - (VScrollBar.Visible ? VScrollBar.Width : 0);
			maxDescWidth = max;
			g.Dispose();
		}

		#region Private Constants
			private const int Column1Left = 5;
			/// <summary>
			/// Left edge of the title and description text. The ImageList setter moves it to 20 px
			/// past the icon width.
			/// </summary>
			private int Column2Left = 25;
		#endregion

		#region Picture Fields
			private int   fontHeight;
			private int   fontDescriptionHeight;
			private Image background;
			private Image selectionbg;
			private Image navigate;
			private Color maskColor = Color.Red;
			private Color selColor = Color.Black;
			private Image choiceBg;
		#endregion

		#region Selection Fields
			private Bitmap bSelection;
			private Bitmap cSelection;
			/// <summary>
			/// Builds a strip one row high and a quarter of (larger side + 200) wide. DrawSelection
			/// draws it four times, so the strip covers the full row. For example, a 240×268
			/// control gives (268+200)/4 = 117 px. The selection image is tiled across the strip,
			/// and one last tile is right-aligned to fill any gap.
			/// </summary>
			private void MakeGraphic() 
			{
				if(bSelection != null)
					bSelection.Dispose();
				int neededSize = 0;

				if(Width > Height)
					neededSize = Width;
				else
					neededSize = Height;
				neededSize += 200;

				neededSize /= 4;

				bSelection = new Bitmap(neededSize, ItemHeight);
				Graphics g = Graphics.FromImage(bSelection);

				int width = SelectionBackground.Width;
				int tileCount = neededSize / width;
				Rectangle p;

				int vertCorr = 0;
				// A selection image taller than the row is cropped around its vertical center. A
				// shorter one is drawn whole and centered with vertCorr.
				if(SelectionBackground.Height > ItemHeight)
					p = new Rectangle(0, SelectionBackground.Height / 2 - ItemHeight / 2, width, ItemHeight);
				else 
					{
						p = new Rectangle(0, 0, width, SelectionBackground.Height);
						vertCorr = ItemHeight / 2 - SelectionBackground.Height / 2;
					}
				int left = 0;
				for(int i = 0; i < tileCount; i ++) 
				{

					g.DrawImage(SelectionBackground, left, vertCorr, p, GraphicsUnit.Pixel);
					left += width;
				}

				g.DrawImage(SelectionBackground, neededSize - width, vertCorr, p, GraphicsUnit.Pixel);
				g.Dispose();
			}
			private void MakeChoiceGraphic() 
			{
				if(ChoiceBackground == null)
					return;
				if(cSelection != null)
					cSelection.Dispose();
				// Depends on maxDescWidth, so OnPaint runs CalculateMaxDescWidth before this.
				cSelection = new Bitmap(maxDescWidth, fontDescriptionHeight - 2);
				Graphics g = Graphics.FromImage(cSelection);

				int width = ChoiceBackground.Width;
				int tileCount = maxDescWidth / width;
				Rectangle p;

				int vertCorr = 0;
				if(ChoiceBackground.Height > fontDescriptionHeight)
					p = new Rectangle(0, ChoiceBackground.Height / 2 - fontDescriptionHeight / 2, maxDescWidth, fontDescriptionHeight);
				else 
				{
					p = new Rectangle(0, 0, maxDescWidth, ChoiceBackground.Height);
					vertCorr = fontDescriptionHeight / 2 - ChoiceBackground.Height / 2;
				}
				int left = 0;
				for(int i = 0; i < tileCount; i ++) 
				{

					g.DrawImage(ChoiceBackground, left, vertCorr, p, GraphicsUnit.Pixel);
					left += width;
				}

				g.DrawImage(ChoiceBackground, maxDescWidth - width, vertCorr, p, GraphicsUnit.Pixel);
				g.Dispose();
			}
			/// <summary>
			/// Without a selection image, the row is filled with the system highlight color up to
			/// the scrollbar. Otherwise the strip is built on first use and then drawn at four
			/// consecutive offsets.
			/// </summary>
			private void DrawSelection (Graphics g, int itemTop)
			{
				if (SelectionBackground == null) 
				{
					g.FillRectangle(new SolidBrush(SystemColors.Highlight), 0, itemTop, ClientSize.Width - ( VScrollBar.Visible ? VScrollBar.Width : 0), ItemHeight);
					return;
				} 
				else
					if( bSelection == null)
						MakeGraphic();

				g.DrawImage(bSelection, 0, itemTop);
				g.DrawImage(bSelection, bSelection.Width, itemTop);
				g.DrawImage(bSelection, bSelection.Width * 2, itemTop);
				g.DrawImage(bSelection, bSelection.Width * 3, itemTop);
			}
		#endregion

		public WsListView()
		{
			Graphics g = CreateGraphics();
			fontHeight = (int) g.MeasureString("A", Font).Height;
			fontDescriptionHeight = (int) g.MeasureString("A", FontDescription).Height;
			// Starting row height is the title line plus the description line. The ImageList
			// setter replaces it.
			ItemHeight = fontDescriptionHeight + fontHeight;
			g.Dispose();
			navigate = Properties.values.Resources.navigate;
		}

		/// <summary>
		/// -1 means the chooser width has not been measured yet.
		/// </summary>
		private int maxDescWidth = -1;

		/// <summary>
		/// Gets or sets the ImageList
		/// </summary>
		public ImageList ImageList
		{
			get {return _ImageList;}
			set
			{
				_ImageList = value;
				if (value != null) 
				{
					// Row height is 1.2 times the icon height, truncated. For example, 44 px icons
					// give 52 px rows and Column2Left 64, and 100 px icons give 120 px rows and
					// Column2Left 120.
					ItemHeight = (int) (_ImageList.ImageSize.Height + _ImageList.ImageSize.Height * 0.2);
					Column2Left = 20+_ImageList.ImageSize.Width;
				}
			}
		}
	
		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
		}

		/// <summary>
		/// Maps a y coordinate to an item index by adding the scrollbar offset to the row under the
		/// point. For example, y = 110 with 52 px rows and scroll value 3 gives 3 + 2 = index 5. It
		/// returns -1 past the last item.
		/// </summary>
		private int WhichItem(int y)
		{
			int topIndex = VScrollBar.Value;
			int clickedIndex = y / ItemHeight;
			int indexInItems = topIndex + clickedIndex;
	
			if (indexInItems < Items.Count)			
				return indexInItems;
			else
				return -1;
		}
		protected override void OnMouseUp(MouseEventArgs e)
		{
			int selItem = WhichItem(e.Y);
			// The first tap on a row only selects it. A second tap on the already selected row
			// toggles its check when ShowChecked is set, then raises ItemActivated and the item's
			// Click.
			if(SelectedIndex == selItem && selItem != -1) 
			{
				WsListItem hl = (WsListItem)(Items[SelectedIndex]);
				if(ShowChecked)
					hl.isChecked =! hl.isChecked;
				OnItemActivated( new EventArgs() );
				hl.OnClick(new EventArgs());
				// The chose* rectangle is the one OnPaint recorded for this item's chooser. A tap
				// on its right half steps to the next value and a tap on its left half steps to
				// the previous one, wrapping at both ends.
				if(e.X >= hl.choseX && e.X <= hl.choseX + hl.choseWidth &&
					e.Y >= hl.choseY && e.Y <= hl.choseY + hl.choseHeight)
				{
					int center = hl.choseX + hl.choseWidth / 2;
					if(e.X > center) 
					{
						hl.currentIndex ++;
						if(hl.currentIndex >= hl.items.Length)
							hl.currentIndex = 0;
					} 
					else 
					{
						hl.currentIndex --;
						if(hl.currentIndex < 0)
							hl.currentIndex = hl.items.Length - 1;
					}
					OnItemValueChanged(new EventArgs());
				}
			} 
			else 
				SelectedIndex = selItem;
			Refresh();
			base.OnMouseUp (e);
		}
		/// <summary>
		/// Does the keyboard and menu version of a second tap. When the item has more than one
		/// value, it also steps forward through those values, wrapping from the last back to the
		/// first.
		/// </summary>
		public void ItemSelect () 
		{
			if(SelectedIndex == -1)
				return;
			WsListItem hl = (WsListItem)(Items[SelectedIndex]);
			if(ShowChecked) 
			{
				hl.isChecked =! hl.isChecked;
				Refresh();
			}

			OnItemActivated( new EventArgs() );
			hl.OnClick(new EventArgs());
			
			if(hl.items.Length > 1) 
			{
				hl.currentIndex ++;
				if(hl.currentIndex >= hl.items.Length)
					hl.currentIndex = 0;
				OnItemValueChanged(new EventArgs());
				Refresh();
			}
		}
		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch(e.KeyCode) 
			{
				case Keys.Return:
					ItemSelect();
					break;
				// Left and Right step the selected item's value back or forward with wrap-around.
				// If nothing is selected they return early, so the base OnKeyDown is not called.
				case Keys.Left:
					if(SelectedIndex == -1)
						return;
					WsListItem hl = (WsListItem)(Items[SelectedIndex]);
					if(hl.items.Length > 1) 
					{
						hl.currentIndex --;
						if(hl.currentIndex < 0)
							hl.currentIndex = hl.items.Length - 1;
						OnItemValueChanged(new EventArgs());
						Refresh();
					}	
					break;
				case Keys.Right:
					if(SelectedIndex == -1)
						return;
					WsListItem selected = (WsListItem)(Items[SelectedIndex]);
					if(selected.items.Length > 1) 
					{
						selected.currentIndex ++;
						if(selected.currentIndex >= selected.items.Length)
							selected.currentIndex = 0;
						OnItemValueChanged(new EventArgs());
						Refresh();
					}	
					break;
				case Keys.Up:
					break;
			}
			base.OnKeyDown(e);
		}
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
		}		
		private String _NoItems = "";
		public String NoItemsString {
			get { 
				// An empty value falls back to the localized "no items" resource.
				if(_NoItems == "")
					return Properties.values.Resources.NoItemsToDisplay;
				return _NoItems;
			}
			set { _NoItems = value; }
		}
		protected override void OnPaint(PaintEventArgs e)
		{
			// The chooser width is measured once, before the chooser bitmap is built, because that
			// bitmap is sized from it.
			if (maxDescWidth == -1)
				CalculateMaxDescWidth();
			if(ChoiceBackground != null && cSelection == null)
				MakeChoiceGraphic();

			Graphics g = CreateGraphics();
			// Font heights are measured again on every paint, so later changes to Font or
			// FontDescription take effect.
			fontHeight = (int) g.MeasureString("A", Font).Height;
			fontDescriptionHeight = (int) g.MeasureString("A", FontDescription).Height;
			g.Dispose();

			#region Background
				g = Graphics.FromImage(OffScreen);
				g.FillRectangle(new SolidBrush(BackColor), ClientRectangle);
				if (background != null)
					g.DrawImage(background, 0, ClientRectangle.Height - background.Height, new Rectangle(0, 0, background.Width, background.Height), GraphicsUnit.Pixel);
			#endregion

			#region Drawing items
				int top = 0;
				// Draws up to DrawCount + 1 rows starting at the first visible index, each
				// ItemHeight lower than the one before.
				for (int i = VScrollBar.Value; i <= VScrollBar.Value + DrawCount && i<Items.Count ; i++)
				{
					Color textColor;

					if (i == SelectedIndex)
					{
						DrawSelection(g, top);
						textColor = selColor;
					}				
					else
						textColor = ForeColor;
					// A separator line goes under every row except the last item.
					if(i != Items.Count - 1)
						g.DrawLine(new Pen(Color.DarkGray), 1, top + ItemHeight, ClientSize.Width - 
							(VScrollBar.Visible ? VScrollBar.Width : 2), top + ItemHeight);
					WsListItem currItem = ((WsListItem)(Items[i]));
					
					Bitmap checkedBG = Properties.values.Resources.round_tick_2_mask;
					// On screens of 480 px or more, the other check-mark resource is used.
					if ((Width >= 480 || Height >= 480))
						checkedBG = Properties.values.Resources.round_tick_1_mask;

					Font f = (Font)Font.Clone();

					Image icon = currItem.icon != -1 ? ImageList.Images[currItem.icon] : null;

					ImageAttributes imgAttr = new ImageAttributes();
					// Pixels of this exact color are made transparent in the check mark. Icons use
					// MaskColor as their transparent key.
					imgAttr.SetColorKey(Color.FromArgb(184, 0, 0), Color.FromArgb(184, 0, 0));

					ImageAttributes maskAttr = new ImageAttributes();
					maskAttr.SetColorKey(maskColor, maskColor);

					Rectangle imgRect = new Rectangle(Column1Left, top + 3, _ImageList == null ? 0 : _ImageList.ImageSize.Width, 
						_ImageList == null ? 0 : _ImageList.ImageSize.Height);

					Rectangle checkedRect = new Rectangle(Width - checkedBG.Width - 5 - (VScrollBar.Visible ? 10 : 0), top + 
						ItemHeight / 2 - checkedBG.Height / 2, checkedBG.Width, checkedBG.Height);
					if(icon != null)
						g.DrawImage(icon, imgRect, 0, 0, 
							icon.Width, icon.Height, GraphicsUnit.Pixel, maskAttr);
					// The title and the second line are centered as a pair within the row. The
					// title's top is at row middle minus half of (fontHeight +
					// fontDescriptionHeight + 1).
					g.DrawString(currItem.title, f, new SolidBrush(textColor), Column2Left, top + ItemHeight / 2 - 
						(fontHeight + fontDescriptionHeight + 1) / 2);
					if(!currItem.renderAsList)
						g.DrawString(currItem.description, FontDescription, new SolidBrush(textColor), Column2Left, 
							top + ItemHeight / 2 - (fontHeight + fontDescriptionHeight + 1) / 2 + fontHeight + 1);
					else {
						int left = Column2Left, corr = 3;
						// The chooser rectangle is saved in the item so OnMouseUp can hit-test
						// taps against it.
						currItem.choseX = left;
						currItem.choseY = corr + top + ItemHeight / 2 - (fontHeight + fontDescriptionHeight + 
							1) / 2 + fontHeight + 1;
						currItem.choseWidth = maxDescWidth;
						currItem.choseHeight = fontDescriptionHeight;
						g.FillRectangle(new SolidBrush(Color.WhiteSmoke), left, corr + top + ItemHeight / 2 - 
							(fontHeight + fontDescriptionHeight + 1) / 2 + fontHeight + 1, maxDescWidth, fontDescriptionHeight);
						g.DrawRectangle(new Pen(Color.DarkGray), left + 1, corr + top + ItemHeight / 2 - 
							(fontHeight + fontDescriptionHeight + 1) / 2 + fontHeight + 1 + 1, maxDescWidth, fontDescriptionHeight);
						if(cSelection != null)
							g.DrawImage(cSelection, left + 1, corr + top + ItemHeight / 2 - 
								(fontHeight + fontDescriptionHeight + 1) / 2 + fontHeight + 2);
						g.DrawRectangle(new Pen(Color.Gray), left, corr + top + ItemHeight / 2 - 
							(fontHeight + fontDescriptionHeight + 1) / 2 + fontHeight + 1, maxDescWidth, fontDescriptionHeight);
						SizeF currStringLen = g.MeasureString(currItem.items[currItem.currentIndex], FontDescription);
						int currStringWidth = (int) currStringLen.Width;
						g.DrawString(currItem.items[currItem.currentIndex], FontDescription, new SolidBrush(textColor), 
							left + maxDescWidth / 2 - currStringWidth / 2, corr + top + ItemHeight / 2 - 
							(fontHeight + fontDescriptionHeight + 1) / 2 + fontHeight + 1);
						// The navigate image has two halves. Its right half is drawn near the
						// chooser's right end and its left half near its left end.
						g.DrawImage(navigate, left + maxDescWidth - navigate.Width / 2 - 5, corr + top + 
							ItemHeight / 2 - (fontHeight + navigate.Height + 1) / 2 + fontHeight + 1, new Rectangle(
							navigate.Width / 2, 0, navigate.Width / 2, navigate.Height), GraphicsUnit.Pixel);
						g.DrawImage(navigate, left + 5, corr + top + ItemHeight / 2 - (fontHeight + navigate.Height + 1) / 
							2 + fontHeight + 1, new Rectangle(0, 0, navigate.Width / 2, navigate.Height), GraphicsUnit.Pixel);
					}
					if (ShowChecked && currItem.isChecked)
						g.DrawImage(checkedBG, checkedRect, 0, 0, 
							checkedBG.Width, checkedBG.Height, GraphicsUnit.Pixel, imgAttr);

					f.Dispose();
					checkedBG.Dispose();

					top += ItemHeight;
				}
				// no items
				if(Items.Count == 0) {
					// The message is split on '\n', and the lines are centered horizontally and as
					// a block vertically, with 5 px between lines.
					string[] noItems = NoItemsString.Split('\n');
					SizeF fLen = e.Graphics.MeasureString("A", Font);
					int itemHeight = (int) fLen.Height;
					int fullHeight = itemHeight * noItems.Length + 5 * (noItems.Length - 1);
					int ytop = Height / 2 - fullHeight / 2;
					foreach(string notify in noItems) {
						int wLen = (int) e.Graphics.MeasureString(notify, Font).Width;
						g.DrawString(notify.Trim(), Font, new SolidBrush(ForeColor), Width / 2 - wLen / 2, ytop);
						ytop += itemHeight + 5;
					}

				}
			#endregion
			e.Graphics.DrawImage(OffScreen, 0, 0);
			g.Dispose();
		}
		/// <summary>
		/// Left empty so the background is not erased before OnPaint. OnPaint already fills the
		/// whole client area from the off-screen buffer.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}
	}
}
