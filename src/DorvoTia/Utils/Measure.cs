using System;
using System.Drawing;
using System.Windows.Forms;

namespace DorvoTia.Utils
{
    /// <summary>
    /// Measures text as a label draws it, in the screens' default font
    /// </summary>
    public class Measure
    {
        /// <summary>
        /// The size the text takes: wrapped to the rectangle's width, or on one line
        /// </summary>
        public static Size MeasureString(Graphics g, string text, Rectangle rect, bool singleLine)
        {
            SizeF size = singleLine ? g.MeasureString(text, Control.DefaultFont)
                : g.MeasureString(text, Control.DefaultFont, Math.Max(1, rect.Width));
            return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
        }
    }
}
