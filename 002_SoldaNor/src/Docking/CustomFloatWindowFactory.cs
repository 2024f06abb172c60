using System.Drawing;
using WeifenLuo.WinFormsUI.Docking;

namespace SoldaNor.Docking
{
    /// <summary>
    /// Creates the dock panel's floating windows.
    /// </summary>
    public class CustomFloatWindowFactory : DockPanelExtender.IFloatWindowFactory
    {
        public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane)
        {
            return new CustomFloatWindow(dockPanel, pane);
        }

        public FloatWindow CreateFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
        {
            return new CustomFloatWindow(dockPanel, pane, bounds);
        }

        /// <summary>
        /// A plain floating window; the subclass exists because FloatWindow's constructors are protected.
        /// </summary>
        class CustomFloatWindow : FloatWindow
        {
            public CustomFloatWindow(DockPanel dockPanel, DockPane pane)
                : base(dockPanel, pane)
            {
            }

            public CustomFloatWindow(DockPanel dockPanel, DockPane pane, Rectangle bounds)
                : base(dockPanel, pane, bounds)
            {
            }
        }
    }
}
