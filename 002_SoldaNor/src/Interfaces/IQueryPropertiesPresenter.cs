/*
 * Mirrors the members of the IQueryProperties dialog and shows it modally over an owner presenter;
 * unlike the other presenters here, it does not extend IPresenter.
 */
using System.Windows.Forms;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of the query properties dialog.
    /// </summary>
    public interface IQueryPropertiesPresenter
    {
        string Title { get; set; }

        bool IsDirty { get; set; }

        QueryPropertyValues Properties { get; set; }

        void SetDialogValues(string ConnectText, bool ReturnsData, string Description);

        DialogResult ShowDialog(IPresenter owner);
    }
}
