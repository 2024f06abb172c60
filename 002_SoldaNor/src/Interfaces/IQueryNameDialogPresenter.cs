using System.Windows.Forms;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of the query name dialog.
    /// </summary>
    public interface IQueryNameDialogPresenter : IPresenter
    {
        string QueryName { get; set; }

        string Title { get; set; }

        DialogResult ShowDialog(IPresenter owner);
    }
}
