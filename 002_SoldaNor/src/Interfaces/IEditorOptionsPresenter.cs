/*
 * Presenter side of the options dialog: it adds plugin option tabs, shows the dialog over an owner
 * presenter and passes on update-check requests.
 */
using System;
using System.Windows.Forms;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of the options dialog.
    /// </summary>
    public interface IEditorOptionsPresenter : IPresenter
    {
        bool CheckForUpdatesEnabled { get; set; }

        void AddOptionsTab(string tabName, dynamic optionsObject);

        DialogResult ShowDialog(IPresenter owner);

        event EventHandler UpdateCheckNow;
    }
}
