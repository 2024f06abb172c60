/*
 * Declares what callers use of the main menu: window and plugin items, button visibility, and a
 * separate event for each main menu command, where the view raises a single MenuButtonClicked with
 * arguments.
 */
using System;

using SoldaNor.EventClasses;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of the main menu: one event per button.
    /// </summary>
    public interface IMainMenuPresenter : IPresenter
    {
        /// <summary>
        /// Adds an entry to the Window menu that runs the given handler when clicked.
        /// </summary>
        void AddWindowMenuItem(string menuItemText, EventHandler clickHandler);

        bool GetWindowItemChecked(string menuItemName);

        void SetWindowItemChecked(string menuItemName, bool value);

        void AddPluginMenuItem(IPlugin plugin);

        /// <summary>
        /// Takes any InterfaceButton, an enum that also lists the editor tab menu's buttons such as
        /// Rename and Close.
        /// </summary>
        void SetButtonVisibility(InterfaceButton button, bool visible);

        event EventHandler<PluginClickedEventArgs> PluginClicked;
        event EventHandler<EventArgs> OpenClicked;
        event EventHandler<EventArgs> SaveClicked;
        event EventHandler<EventArgs> NewClicked;
        event EventHandler<EventArgs> FindClicked;
        event EventHandler<EventArgs> FindReplaceClicked;
        event EventHandler<EventArgs> UndoClicked;
        event EventHandler<EventArgs> RedoClicked;
        event EventHandler<EventArgs> RunClicked;
        event EventHandler<EventArgs> OptionsClicked;
        event EventHandler<EventArgs> CommentClicked;
        event EventHandler<EventArgs> UncommentClicked;
        event EventHandler<EventArgs> InstallLicenseClicked;
        event EventHandler<EventArgs> HelpClicked;
    }
}
