/*
 * Shows the user an old and a new query text to choose between. Returns the chosen text, or an
 * empty string if neither was picked.
 */
using SoldaNor.Interfaces;

namespace SoldaNor.Presenters
{
    class QueryComparePresenter : PresenterBase, IQueryComparePresenter
    {
        private IQueryCompareDialog _View { get { return (IQueryCompareDialog)_BaseView; } }

        public QueryComparePresenter(IQueryCompareDialog dialog)
        {
            // Assigning the field rather than View skips the base setter, so this dialog's
            // ViewClosing is not relayed as Closing.
            _BaseView = dialog;
        }

        public string CompareQueries(IView owner, string oldText, string newText)
        {
            _View.OldQuery = oldText;
            _View.NewQuery = newText;
            // Resetting to None stops a choice from an earlier call being returned when the dialog
            // closes without one.
            _View.ResultValue = QueryCompareDialog.QueryCompareResult.None;
            _View.ShowDialog(owner.ParentForm);

            switch (_View.ResultValue)
            { 
                case QueryCompareDialog.QueryCompareResult.PickOld:
                    return _View.OldQuery;
                case QueryCompareDialog.QueryCompareResult.PickNew:
                    return _View.NewQuery;
                default:
                    return string.Empty;
            }

        }
    }
}
