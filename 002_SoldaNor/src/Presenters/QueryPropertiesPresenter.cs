/*
 * Passes the query properties, the title and the dirty flag straight through to the properties
 * dialog view, and shows it modally. It keeps no values of its own.
 */
using System.Windows.Forms;

using SoldaNor.Interfaces;
using SoldaNor.EventClasses;

namespace SoldaNor.Presenters
{
    class QueryPropertiesPresenter : PresenterBase, IQueryPropertiesPresenter
    {
        private IQueryProperties _View
        {
            get
            {
                return (IQueryProperties)View;
            }
        }

        public QueryPropertiesPresenter(IQueryProperties view)
        {
            View = view;
        }

        /// <summary>
        /// Fills the dialog's connect text, returns-data flag and description in one call, before
        /// the dialog is shown.
        /// </summary>
        public void SetDialogValues(string ConnectText, bool ReturnsData, string Description)
        {
            _View.SetDialogValues(ConnectText, ReturnsData, Description);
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

        public bool IsDirty
        {
            get
            {
                return _View.IsDirty;
            }
            set
            {
                _View.IsDirty = value;
            }
        }

        public QueryPropertyValues Properties
        { 
            get
            {
                return _View.Properties;
            }
            set
            { 
                _View.Properties = value;
            }
        }

        public DialogResult ShowDialog(IPresenter owner)
        {
            // Unlike the other dialogs here, the owner's view itself is used as the owner window.
            // That view must implement IWin32Window or the cast throws InvalidCastException.
            return _View.ShowDialog((IWin32Window)owner.View);
        }
    }
}
