/*
 * Wraps the editor options dialog. It forwards the update-check flag and the option tabs to the
 * view, and shows the dialog modally over an owner presenter's parent form. It re-raises the
 * view's check-now request as its own UpdateCheckNow event, with this presenter as sender.
 */
using System;
using System.Windows.Forms;

using SoldaNor.Interfaces;

namespace SoldaNor.Presenters
{
    class EditorOptionsPresenter : PresenterBase, IEditorOptionsPresenter
    {
        public EditorOptionsPresenter(IEditorOptionsView view)
        {
            View = view;

            // View must be assigned first, because _View casts the base View property; before that
            // it is null and the subscription would throw NullReferenceException.
            _View.UpdateCheckNow += new EventHandler(View_UpdateCheckNow);
        }

        private void View_UpdateCheckNow(object sender, EventArgs e)
        {
            OnUpdateCheckNow(e);
        }

        private IEditorOptionsView _View
        {
            get
            {
                return (IEditorOptionsView)View;
            }
        }

        public bool CheckForUpdatesEnabled
        {
            get
            {
                return _View.CheckForUpdatesEnabled;
            }
            set
            { _View.CheckForUpdatesEnabled = value;
            }
        }

        /// <summary>
        /// Any object is accepted here. What it must expose is decided by the view's AddOptionsTab.
        /// </summary>
        public void AddOptionsTab(string tabName, dynamic optionsObject)
        {
            _View.AddOptionsTab(tabName, optionsObject);
        }

        public DialogResult ShowDialog(IPresenter owner)
        {
            return _View.ShowDialog(owner.View.ParentForm);
        }

        /// <summary>
        /// event raised when user attempts update check via dialog
        /// </summary>
        public event EventHandler UpdateCheckNow;

        /// <summary>
        /// event invoker
        /// </summary>
        /// <param name="args"></param>
        protected void OnUpdateCheckNow(EventArgs args)
        {
            // Does nothing when no handler is subscribed.
            if (UpdateCheckNow != null)
                UpdateCheckNow(this, args);
        }
    }
}
