/*
 * Status window presenter: it mirrors the view's selected text, message log, context menu and
 * Clear, so callers log messages without reaching the view.
 */
using System;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of the Status window.
    /// </summary>
    public interface IStatusPresenter : ISystemPresenter
    {
        string SelectedText { get; }

        void ShowStatusMessage(StatusMessageType messageType, string message, params string[] args);

        void AddMenuItem(string text, EventHandler handler);

        void SetDefaultMenuItem(string text);

        void Clear();
    }
}
