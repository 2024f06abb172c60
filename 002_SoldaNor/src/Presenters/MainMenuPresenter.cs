using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SoldaNor.Interfaces;
using SoldaNor.EventClasses;
using System.Reflection;

namespace SoldaNor.Presenters
{
    /// <summary>
    /// Turns menu view clicks into one event per button, so listeners never depend on the menu
    /// controls.
    /// </summary>
    class MainMenuPresenter : PresenterBase, IMainMenuPresenter
    {
        private IIconLoader _IconLoader;

        private IMainMenuView _View
        {
            get
            {
                return (IMainMenuView)_BaseView;
            }
        }

        public MainMenuPresenter(IMainMenuView view, IIconLoader iconLoader)
        {
            View = view;
            // Both view events are wired before the icon loader is stored; the handlers do not use
            // the loader.
            _View.MenuButtonClicked += new EventHandler<MainMenuButtonClickedArgs>(_View_MenuButtonClicked);
            _View.PluginClicked += new EventHandler<PluginClickedEventArgs>(_View_PluginClicked);
            _IconLoader = iconLoader;
        }

        /// <summary>
        /// Swaps each component's image for the loader's image, looked up by the current image's
        /// ToString text as the key.
        /// </summary>
        private void LoadIcons(System.Collections.IList controlCollection)
        {
            // A null or empty collection is a no-op.
            if (controlCollection == null || controlCollection.Count == 0)
                return;

            foreach (System.ComponentModel.Component control in controlCollection)
            {
                // Components without an Image property are skipped; any that have one must hold a
                // non-null Bitmap, or the cast and ToString throw.
                PropertyInfo imageProperty = control.GetType().GetProperty("Image");
            
                if (imageProperty != null)
                {
                    string iconPath = ((System.Drawing.Bitmap)imageProperty.GetValue(control, null)).ToString();
                    var imageResource = _IconLoader[iconPath];
                    // The loader's result is assigned as is, so a missing key leaves whatever the
                    // loader returns, possibly null.
                    imageProperty.SetValue(control, imageResource, null);
                }
            }
        }

        private void _View_PluginClicked(object sender, PluginClickedEventArgs e)
        {
            OnPluginClicked(e);
        }

        private void _View_MenuButtonClicked(object sender, MainMenuButtonClickedArgs e)
        {
            // The view reports only which button was pressed; the mapping to an event is done in
            // CallButtonHandler.
            CallButtonHandler(e.ButtonClicked);
        }

        #region events

        /// <summary>
        /// event raised when a plugin item is clicked
        /// </summary>
        public event EventHandler<PluginClickedEventArgs> PluginClicked;

        /// <summary>
        /// raises the PluginClicked event
        /// </summary>
        protected void OnPluginClicked(PluginClickedEventArgs args)
        {
            // Plugin clicks keep their own event args so listeners learn which plugin was chosen.
            if (PluginClicked != null)
                PluginClicked(this, args);
        }

        /// <summary>
        /// event raised when the Open button is clicked
        /// </summary>
        public event EventHandler<EventArgs> OpenClicked;
        /// <summary>
        /// event raised when the Save button is clicked
        /// </summary>
        public event EventHandler<EventArgs> SaveClicked;
        /// <summary>
        /// event raised when the New button is clicked
        /// </summary>
        public event EventHandler<EventArgs> NewClicked;
        /// <summary>
        /// event raised when the Find button is clicked
        /// </summary>
        public event EventHandler<EventArgs> FindClicked;
        /// <summary>
        /// event raised when the Find/Replace button is clicked
        /// </summary>
        public event EventHandler<EventArgs> FindReplaceClicked;
        /// <summary>
        /// event raised when the Undo button is clicked
        /// </summary>
        public event EventHandler<EventArgs> UndoClicked;
        /// <summary>
        /// event raised when the Redo button is clicked
        /// </summary>
        public event EventHandler<EventArgs> RedoClicked;
        /// <summary>
        /// event raised when the Run button is clicked
        /// </summary>
        public event EventHandler<EventArgs> RunClicked;
        /// <summary>
        /// event raised when the Options button is clicked
        /// </summary>
        public event EventHandler<EventArgs> OptionsClicked;
        /// <summary>
        /// event raised when the Comment button is clicked
        /// </summary>
        public event EventHandler<EventArgs> CommentClicked;
        /// <summary>
        /// event raised when the Uncomment button is clicked
        /// </summary>
        public event EventHandler<EventArgs> UncommentClicked;
        /// <summary>
        /// Raised by the InstallLicense menu button.
        /// </summary>
        public event EventHandler<EventArgs> InstallLicenseClicked;
        /// <summary>
        /// Raised by the Help menu button.
        /// </summary>
        public event EventHandler<EventArgs> HelpClicked;

        #endregion

        /// <summary>
        /// The handler arrives as a copy already taken by the caller, so an unsubscribe between the
        /// null check and the call cannot cause a null call.
        /// </summary>
        protected void OnButtonEvent(EventHandler<EventArgs> handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Calls the appropriate handler based on the button type passe.d
        /// </summary>
        /// <param name="button"></param>
        private void CallButtonHandler(InterfaceButton button)
        {
            // Stays null for any button without a case below, and then no event is raised.
            EventHandler<EventArgs> localHandler = null;

            // Each case copies the event's current delegate before it is invoked.
            switch (button)
            {
                case InterfaceButton.Open: localHandler = OpenClicked;
                    break;
                case InterfaceButton.Save: localHandler = SaveClicked;
                    break;
                case InterfaceButton.New: localHandler = NewClicked;
                    break;
                case InterfaceButton.Find: localHandler = FindClicked;
                    break;
                case InterfaceButton.FindReplace: localHandler = FindReplaceClicked;
                    break;
                case InterfaceButton.Undo: localHandler = UndoClicked;
                    break;
                case InterfaceButton.Redo: localHandler = RedoClicked;
                    break;
                case InterfaceButton.Run: localHandler = RunClicked;
                    break;
                case InterfaceButton.Options: localHandler = OptionsClicked;
                    break;
                case InterfaceButton.Comment: localHandler = CommentClicked;
                    break;
                case InterfaceButton.Uncomment: localHandler = UncommentClicked;
                    break;
                case InterfaceButton.InstallLicense: localHandler = InstallLicenseClicked;
                    break;
                case InterfaceButton.Help: localHandler = HelpClicked;
                    break;
            }

            // Every clicked button ends here; a null handler raises nothing.
            OnButtonEvent(localHandler);
        }

        public void AddWindowMenuItem(string menuItemText, EventHandler clickHandler)
        {
            _View.AddWindowMenuItem(menuItemText, clickHandler);
        }

        public bool GetWindowItemChecked(string menuItemName)
        {
            return _View.GetWindowItemChecked(menuItemName);
        }

        public void SetWindowItemChecked(string menuItemName, bool value)
        {
            _View.SetWindowItemChecked(menuItemName, value);
        }

        public void AddPluginMenuItem(IPlugin plugin)
        {
            _View.AddPluginMenuItem(plugin);
        }

        public void SetButtonVisibility(InterfaceButton button, bool visible)
        {
            _View.SetButtonVisibility(button, visible);
        }
    }
}
