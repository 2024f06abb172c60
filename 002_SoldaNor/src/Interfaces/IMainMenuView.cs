/*
 * Declares the main menu tool strip as the presenter sees it: layout members that match a WinForms
 * control's, items and button visibility, and two events for a button press and a plugin click.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using SoldaNor.EventClasses;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// The tool strip at the top of the editor.
    /// </summary>
    public interface IMainMenuView : IView
    {
        /// <summary>
        /// Non-generic list of the strip's items.
        /// </summary>
        IList Items { get; }

        DockStyle Dock { get; set; }

        Point Location { get; set; }

        string Name { get; set; }

        Size Size { get; set; }

        int TabIndex { get; set; }

        void SetButtonVisibility(InterfaceButton button, bool visible);

        void AddPluginMenuItem(IPlugin plugin);

        void AddWindowMenuItem(string menuItemText, EventHandler clickHandler);

        bool GetWindowItemChecked(string menuItemName);

        void SetWindowItemChecked(string menuItemName, bool value);

        event EventHandler<MainMenuButtonClickedArgs> MenuButtonClicked;

        event EventHandler<PluginClickedEventArgs> PluginClicked;
    }
}
