/*
 * Shows editor tabs as an owner-drawn strip with a close icon at the right of each tab, and turns
 * mouse clicks into three tab events. A left click raises TabCloseClicked only when it lands on
 * the selected tab's icon, while right and middle clicks find the tab under the cursor and raise
 * TabRightClicked or TabMiddleClicked. Drawing and hit testing share GetTabIconPosition, so the
 * icon is hit where it is painted. Dispose removes every subscriber and the control's own
 * handlers, then disposes the typed page collection, once only.
 */
namespace SoldaNor.DerivedControls
{
    using System.Drawing;
    using System.Windows.Forms;
    using SoldaNor.Properties;

    internal sealed class SQLEditorTabControl : TabControl
    {
        private bool _Disposed = false;
        /// <summary>
        /// Typed page collection, constructed with this control.
        /// </summary>
        private SQLEditorTabPageCollection _TabPages;

        public event TabClickedEventHandler TabCloseClicked;
        public event TabClickedEventHandler TabRightClicked;
        public event TabClickedEventHandler TabMiddleClicked;

        /// <summary>
        /// Hides the base TabPages, so indexing TabPages in this class yields SQLEditorTabPage
        /// instances.
        /// </summary>
        internal SQLEditorTabPageCollection TabPages => this._TabPages;
        /// <summary>
        /// Returns null when nothing is selected or the selected page is not an SQLEditorTabPage.
        /// </summary>
        internal SQLEditorTabPage SelectedTab
        {
            get => (base.SelectedTab as SQLEditorTabPage);
            set => base.SelectedTab = value;
        }

        public SQLEditorTabControl()
        {
            _TabPages = new SQLEditorTabPageCollection(this);
            ImageList = new ImageList();
            // The only image in the list; drawing and hit testing both fetch it by the "Close"
            // key.
            ImageList.Images.Add("Close", Resources.filter_clear);
            // OwnerDrawFixed makes DrawItem fire for each tab, which is where the fill, text and
            // close icon are painted.
            this.DrawMode = TabDrawMode.OwnerDrawFixed;
            this.DrawItem += EditorTabControl_DrawItem;
            this.MouseClick += SQLEditorTabControl_MouseClick;
        }

        private void SQLEditorTabControl_MouseClick(object sender, MouseEventArgs e)
        {
            SQLEditorTabPage tempPage;
            Point ClickedPoint;
            if (e.Button == MouseButtons.Left)
            {
                Rectangle TabRect = GetTabRect(this.SelectedIndex); // this.SelectedTab is too old and has an invalid location value
                // Relies on a left click having already selected the tab under the pointer, so
                // only the selected tab's icon is tested.
                if (GetTabIconPosition(TabRect).Contains(e.Location))
                {
                    SQLEditorTabPage selectedPage = TabPages[SelectedIndex];
                    OnTabCloseClicked(new TabClickedEventArgs(selectedPage));
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                // Right and middle clicks can land on an unselected tab, so the tab is found by
                // position.
                tempPage = GetClickedTab(out ClickedPoint);
                if (tempPage != null)
                {
                    OnTabRightClicked(new TabClickedEventArgs(tempPage));
                }
            }
            else if (e.Button == MouseButtons.Middle)
            {
                tempPage = GetClickedTab(out ClickedPoint);
                if (tempPage != null)
                {
                    OnTabMiddleClicked(new TabClickedEventArgs(tempPage));
                }
            }
        }

        /// <summary>
        /// Converts the screen cursor position to client coordinates and returns the first tab
        /// whose rectangle contains it, or null when the point lies outside every tab, such as the
        /// empty part of the strip.
        /// </summary>
        private SQLEditorTabPage GetClickedTab(out Point ClickedPoint)
        {
            SQLEditorTabPage ReturnTab = null;
            ClickedPoint = PointToClient(Cursor.Position);

            for (int i = 0; i < TabPages.Count; i++)
            {
                if (GetTabRect(i).Contains(ClickedPoint))
                {
                    ReturnTab = TabPages[i];
                    break;
                }
            }

            return ReturnTab;
        }

        private void OnTabCloseClicked(TabClickedEventArgs e)
        {
            if (TabCloseClicked != null)
            {
                TabCloseClicked(this, e);
            }
        }

        private void OnTabRightClicked(TabClickedEventArgs e)
        {
            if (TabRightClicked != null)
            {
                TabRightClicked(this, e);
            }
        }

        private void OnTabMiddleClicked(TabClickedEventArgs e)
        {
            if (TabMiddleClicked != null)
            {
                TabMiddleClicked(this, e);
            }
        }

        private void EditorTabControl_DrawItem(object sender, DrawItemEventArgs e)
        {
            SQLEditorTabPage Page;
            // The tab rectangle and image are fetched before the page lookup, and a failing lookup
            // just skips drawing that tab.
            Rectangle RectTab = GetTabRect(e.Index);
            Image ImgTab = ImageList.Images["Close"];
            Rectangle RectImg = GetTabIconPosition(RectTab);
            try
            {
                Page = TabPages[e.Index];
            }
            catch
            {
                return;
            }

            // The selected tab is filled with the Control colour and others with Silver, and both
            // brushes are disposed when drawing ends.
            using (Brush TextBrush = new SolidBrush(Page.ForeColor))
            using (Brush FillColor = new SolidBrush(((e.State & DrawItemState.Selected) == DrawItemState.Selected) ?
                (Color.FromKnownColor(KnownColor.Control))
                 : (Color.FromKnownColor(KnownColor.Silver))))
            {
                e.Graphics.FillRectangle(FillColor, e.Bounds);
                e.Graphics.DrawString(TabPages[e.Index].Text, TabPages[e.Index].Font, TextBrush, GetTabTextPosition(RectTab), StringFormat.GenericDefault);
                e.Graphics.DrawImage(ImgTab, RectImg);
                e.DrawFocusRectangle();
            }
        }

        /// <summary>
        /// Example: a tab at Left 10, Top 0, Width 100 with a 16x16 image gives an icon at
        /// x=10+100-16-3=91, y=1, ending 3 pixels inside the tab's right edge.
        /// </summary>
        internal Rectangle GetTabIconPosition(Rectangle TabRect)
        {
            Image ImgTab = ImageList.Images["Close"];
            return new Rectangle(TabRect.Left + TabRect.Width - ImgTab.Width - 3, TabRect.Top + 1, ImgTab.Width, ImgTab.Height);
        }

        /// <summary>
        /// Text is offset 2 pixels right and down from the tab corner.
        /// </summary>
        private static PointF GetTabTextPosition(Rectangle TabRect)
        {
            return new PointF(TabRect.Left + 2, TabRect.Top + 2);
        }

        /// <summary>
        /// Removes each subscriber through the invocation list so the control keeps no reference to
        /// listeners, then detaches its own handlers.
        /// </summary>
        private void UnsubscribeEvents()
        {
            if (TabCloseClicked != null)
            {
                foreach (TabClickedEventHandler d in TabCloseClicked.GetInvocationList())
                {
                    TabCloseClicked -= d;
                }
            }
            if (TabMiddleClicked != null)
            {
                foreach (TabClickedEventHandler d in TabMiddleClicked.GetInvocationList())
                {
                    TabMiddleClicked -= d;
                }
            }
            if (TabRightClicked != null)
            {
                foreach (TabClickedEventHandler d in TabRightClicked.GetInvocationList())
                {
                    TabRightClicked -= d;
                }
            }
            this.DrawItem -= EditorTabControl_DrawItem;
            this.MouseClick -= SQLEditorTabControl_MouseClick;
        }

        protected override void Dispose(bool disposing)
        {
            // The flag turns repeated calls into no-ops, and the cleanup runs whether or not
            // disposing is true.
            if (!_Disposed)
            {
                UnsubscribeEvents();
                _TabPages.Dispose(); // Remove tab pages from the parent exposed TabPages collection
                base.Dispose(disposing);
                _Disposed = true;
            }
        }
    }

    /// <summary>
    /// Carries the tab a click was resolved to.
    /// </summary>
    internal sealed class TabClickedEventArgs : System.EventArgs
    {
        internal TabClickedEventArgs(SQLEditorTabPage TabClicked)
        {
            this.TabClicked = TabClicked;
        }

        internal SQLEditorTabPage TabClicked { get; set; }
    }
}
