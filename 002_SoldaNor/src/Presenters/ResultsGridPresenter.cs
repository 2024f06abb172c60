/*
 * Presents query results. Whatever object is assigned to DataSource is handed to the grid view
 * unchanged, and the window is titled from the Results resource.
 */
using System.Windows.Forms;

using SoldaNor.Interfaces;
using SoldaNor.EventClasses;
using DialogLibrary;
using Forms = System.Windows.Forms;

namespace SoldaNor.Presenters
{
    internal class ResultsGridPresenter : PresenterBase, IResultsGridPresenter
    {
        private IResultsGridView _View
        {
            get
            {
                return (IResultsGridView)(_BaseView);
            }
        }

        public ResultsGridPresenter(IResultsGridView view)
        {
            // View must be set before Text, since Text is written through the View property.
            View = view;
			View.Text = SoldaNor.Properties.Resources.Results;
		}

        public object DataSource
        {
            get
            {
                return _View.DataSource;
            }
            set
            {
                _View.DataSource = value;
            }
        }
    }
}
