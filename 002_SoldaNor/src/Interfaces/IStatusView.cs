using System;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// The Status window: a log of messages with a context menu.
    /// </summary>
    public interface IStatusView : ISystemWindow
    {
        /// <summary>
        /// text the user selected in the log
        /// </summary>
        string SelectedText { get; }

        /// <summary>
        /// add a line: the message formatted with its args
        /// </summary>
        void ShowStatusMessage(StatusMessageType messageType, string message, params string[] args);

        void AddMenuItem(string text, EventHandler handler);

        void SetDefaultMenuItem(string text);

        /// <summary>
        /// empty the log
        /// </summary>
        void Clear();
    }
}
