using System;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// The options dialog editing the user settings and the plugins' options.
    /// </summary>
    public interface IEditorOptionsView : IView, IDialog
    {
        /// <summary>
        /// enables the "check now" button
        /// </summary>
        bool CheckForUpdatesEnabled { get; set; }

        /// <summary>
        /// add a tab editing a plugin's options object
        /// </summary>
        void AddOptionsTab(string tabName, object optionsObject);

        /// <summary>
        /// the user asked for an update check
        /// </summary>
        event EventHandler UpdateCheckNow;
    }
}
