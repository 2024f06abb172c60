using System.Drawing;
using System.Windows.Forms;

namespace SoldaNor.DerivedControls
{
    /// <summary>
    /// A tool strip text box that takes the width the strip's other items leave free.
    /// </summary>
    public class ToolStripSpringTextBox : ToolStripTextBox
    {
        /// <summary>
        /// the smallest size the box shrinks to
        /// </summary>
        public new Size DefaultSize { get; set; }

        public override Size GetPreferredSize(Size constrainingSize)
        {
            if (Owner == null)
                return DefaultSize;

            // Sized items count with the width the layout will give them, not the width they had
            // in the last layout (an image swap makes that narrower for a moment).
            int width = Owner.DisplayRectangle.Width - Margin.Horizontal;
            foreach (ToolStripItem item in Owner.Items)
            {
                if (item != this && item.Available)
                    width -= (item.AutoSize ? item.GetPreferredSize(Size.Empty).Width : item.Width) + item.Margin.Horizontal;
            }

            Size size = base.GetPreferredSize(constrainingSize);
            size.Width = System.Math.Max(width, DefaultSize.Width);
            return size;
        }
    }
}
