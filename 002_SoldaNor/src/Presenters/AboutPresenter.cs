/*
 * Shows the about dialog modally, owned by the parent form of a calling presenter's view. The view
 * is stored by the base class and cast back on each use.
 */
using System.Windows.Forms;

using SoldaNor.Interfaces;
using SoldaNor.EventClasses;

namespace SoldaNor.Presenters
{
    class AboutPresenter : PresenterBase, IAboutPresenter
    {
        private IAboutDialog _View
        {
            get { return (IAboutDialog)View; }
        }

        public AboutPresenter(IAboutDialog view)
        {
            View = view;
        }

        public DialogResult ShowDialog(IPresenter owner)
        {
            return _View.ShowDialog(owner.View.ParentForm);
        }
    }
}
