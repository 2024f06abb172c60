using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// special type of view meant to be hosted in a collapsable docking panel
    /// </summary>
    public interface IDockView : IView, IDockContent
    {
        /// <summary>
        /// show the view in the specified docking panel
        /// </summary>
        /// <param name="panel">docking panel to show the view in</param>
        void Show(DockPanel panel);

        /// <summary>
        /// show the view in the specified docking panel in the specified DockState
        /// </summary>
        /// <param name="panel">docking panel to show the view in</param>
        /// <param name="state">DockStat specifies whether the panel is docked, floating etc.</param>
        void Show(DockPanel panel, DockState state);

        /// <summary>
        /// close the window
        /// </summary>
        void Close();

        /// <summary>
        /// add the ability to display the view if the specified hot key combination is pressed
        /// </summary>
        /// <param name="keyCombination">keys that trigger showing the search window</param>
        /// <param name="callback">event handler that gets called if the key combonation is pressed.</param>
        void AddShortcutKey(Keys keyCombination, EventHandler callback);

        /// <summary>
        /// Get or sets whether the view is docked, floating etc.
        /// </summary>
        DockState DockState { get; set; }

        /// <summary>
        /// Get or sets the docking panel that hosts the view
        /// </summary>
        DockPanel DockPanel { get; set; }
    }
}
