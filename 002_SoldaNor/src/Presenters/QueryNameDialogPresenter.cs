/*
 * Asks for a query name in a modal dialog. Callers set Title and QueryName, call ShowDialog over
 * an owner presenter's parent form, then read the edited QueryName back from the view.
 */
using System.Windows.Forms;

using SoldaNor.Interfaces;

namespace SoldaNor.Presenters
{
    class QueryNameDialogPresenter : PresenterBase, IQueryNameDialogPresenter
    {
        private IQueryNameDialog _View
        {
            get
            {
                return (IQueryNameDialog)_BaseView;
            }
        }

        public string Title
        {
            get
            {
                return _View.Title;
            }
            set
            {
                _View.Title = value;
            }
        }

        public string QueryName
        {
            get
            {
                return _View.QueryName;
            }
            set
            {
                _View.QueryName = value;
            }
        }

        public QueryNameDialogPresenter(IQueryNameDialog queryNameDialog)
        {
            // Set directly on the field, so the subscription to ViewClosing in the base View
            // setter is not made.
            _BaseView = queryNameDialog;
        }


        public DialogResult ShowDialog(IPresenter owner)
        {
            return _View.ShowDialog(owner.View.ParentForm);
        }
    }
}
