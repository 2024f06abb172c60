using System;
using System.Windows.Forms;

using SoldaNor.Interfaces;
using SoldaNor.EventClasses;

namespace SoldaNor.Presenters
{
    /// <summary>
    /// Base for all presenters: it holds the view and re-raises the view's closing as the
    /// presenter's Closing event.
    /// </summary>
    class PresenterBase : IPresenter
    {
        /// <summary>
        /// View object
        /// </summary>
        protected IView _BaseView;

        /// <summary>
        /// gets/set the view
        /// </summary>
        public IView View
        {
            get
            {
                return _BaseView;
            }
            set
            {
                // Each assignment adds another ViewClosing subscription, so assigning View twice
                // raises Closing twice per close.
                _BaseView = value;
                // Presenters that write _BaseView directly skip this subscription, and their
                // Closing event is never raised.
                _BaseView.ViewClosing += new EventHandler<ViewClosingEventArgs>(_BaseView_ViewClosing);
            }
        }

        /// <summary>
        /// handler for ViewClosing event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _BaseView_ViewClosing(object sender, ViewClosingEventArgs e)
        {
            // Listeners receive the view's args object, so changes they make to it reach the view.
            OnClosing(e);
        }

        /// <summary>
        /// gets/sets visibility of the window
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return _BaseView.Visible;
            }
            set
            {
                _BaseView.Visible = value;
            }
        }

        /// <summary>
        /// Activates the underlying view
        /// </summary>
        public void Activate()
        {
            _BaseView.Activate();
        }

        /// <summary>
        /// Raised when the view reports ViewClosing, with the presenter as sender.
        /// </summary>
        public event EventHandler<ViewClosingEventArgs> Closing;

        protected void OnClosing(ViewClosingEventArgs args)
        {
            if (Closing != null)
                Closing(this, args);
        }
    }
}
