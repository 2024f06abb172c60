// Stands in for DockPanelSuite's VS2015 light theme (package ThemeVS2015, not served): a plain theme that works under Mono.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>
    /// DockPanelSuite's built-in factories with a hidden auto-hide strip, and a pane caption and
    /// tab strip that draw the titles.
    /// </summary>
    public class VS2015LightTheme : ThemeBase
    {
        public VS2015LightTheme()
        {
            // The built-in DefaultTheme is internal; its factories are copied through reflection.
            Type type = typeof(ThemeBase).Assembly.GetType("WeifenLuo.WinFormsUI.Docking.DefaultTheme");
            using (ThemeBase source = (ThemeBase)Activator.CreateInstance(type, true))
            {
                foreach (PropertyInfo p in typeof(DockPanelExtender).GetProperties())
                {
                    if (p.CanWrite)
                        p.SetValue(Extender, p.GetValue(source.Extender));
                }
            }
            Factory factory = new Factory();
            Extender.AutoHideStripFactory = factory;
            Extender.DockPaneCaptionFactory = factory;
            Extender.DockPaneStripFactory = factory;
        }

        class Factory : DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IDockPaneCaptionFactory,
            DockPanelExtender.IDockPaneStripFactory
        {
            public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) => new HiddenAutoHideStrip(panel);

            public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) => new Caption(pane);

            public DockPaneStripBase CreateDockPaneStrip(DockPane pane) => new Strip(pane);
        }

        /// <summary>An auto-hide strip that takes no room and is never shown.</summary>
        class HiddenAutoHideStrip : AutoHideStripBase
        {
            public HiddenAutoHideStrip(DockPanel panel) : base(panel)
            {
                Visible = false;
            }

            protected override int MeasureHeight() => 0;

            protected override Rectangle GetTabBounds(Tab tab) => Rectangle.Empty;

            protected override IDockContent HitTest(Point point) => null;
        }

        /// <summary>A docked pane's caption: the active content's title.</summary>
        class Caption : DockPaneCaptionBase
        {
            public Caption(DockPane pane) : base(pane) { }

            protected override int MeasureHeight() => Font.Height + 6;

            protected override void OnRefreshChanges() => Invalidate();

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.FillRectangle(SystemBrushes.ControlLight, ClientRectangle);
                TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, ClientRectangle, SystemColors.ControlText,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            }
        }

        /// <summary>A pane's tabs, one per content with its title; the active one is filled.</summary>
        class Strip : DockPaneStripBase
        {
            public Strip(DockPane pane) : base(pane) { }

            protected override int MeasureHeight() => Font.Height + 8;

            /// <summary>
            /// Under Mono DockPanelSuite tracks no focus, so when this document pane shows another
            /// content, resuming the panel's layout makes that its active document.
            /// </summary>
            protected override void OnRefreshChanges()
            {
                Invalidate();
                DockPanel panel = DockPane.DockPanel;
                IDockContent content = DockPane.ActiveContent;
                if (DockPane.DockState == DockState.Document && content != null && panel.ActiveDocument != content)
                {
                    panel.SuspendLayout(true);
                    panel.ResumeLayout(true, true);
                }
            }

            protected override void EnsureTabVisible(IDockContent content) { }

            public override GraphicsPath GetOutline(int index) => new GraphicsPath();

            protected override Rectangle GetTabBounds(Tab tab) => TabBounds(Tabs.IndexOf(tab));

            protected override int HitTest(Point point)
            {
                for (int i = 0; i < Tabs.Count; i++)
                {
                    if (TabBounds(i).Contains(point))
                        return i;
                }
                return -1;
            }

            /// <summary>Tabs sit side by side at their text width, narrowed evenly when they don't fit.</summary>
            Rectangle TabBounds(int index)
            {
                if (index < 0)
                    return Rectangle.Empty;
                int x = 0, width = 0;
                for (int i = 0; i <= index; i++)
                {
                    x += width;
                    width = Math.Min(TextRenderer.MeasureText(Tabs[i].Content.DockHandler.TabText ?? "", Font).Width + 12,
                        Math.Max(Width / Tabs.Count, 1));
                }
                return new Rectangle(x, 0, width, Height);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(SystemColors.Control);
                for (int i = 0; i < Tabs.Count; i++)
                {
                    IDockContent content = Tabs[i].Content;
                    Rectangle r = TabBounds(i);
                    if (content == DockPane.ActiveContent)
                        e.Graphics.FillRectangle(SystemBrushes.Window, r);
                    e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                    TextRenderer.DrawText(e.Graphics, content.DockHandler.TabText, Font, r, SystemColors.ControlText,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
                }
            }

            /// <summary>
            /// A click activates the tab under the pointer, so a right click's context menu (shown by
            /// the base on mouse up) is that tab's.
            /// </summary>
            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                int index = HitTest(e.Location);
                if (index >= 0 && e.Button != MouseButtons.Middle)
                    Tabs[index].Content.DockHandler.Activate();
            }
        }
    }
}
