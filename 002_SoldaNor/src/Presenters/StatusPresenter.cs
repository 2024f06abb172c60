/*
 * Relays status messages, context menu items and clearing to the status view. It reports
 * visibility from the view's docking state rather than from its Visible property.
 */
using System;
using System.Windows.Forms;

using SoldaNor.Interfaces;
using SoldaNor.EventClasses;

namespace SoldaNor.Presenters
{
    class StatusPresenter : PresenterBase, IStatusPresenter
    {
        private IStatusView _View
        {
            get
            {
                return (IStatusView)_BaseView;
            }
        }

        /// <summary>
        /// Example: DockState.Hidden reads as false and any other dock state reads as true, even
        /// after Visible was set to false through the base setter.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return !(_View.DockState == WeifenLuo.WinFormsUI.Docking.DockState.Hidden);
            }
            set
            {
                base.Visible = value;
            }
        }

        public StatusPresenter(IStatusView view)
        {
            View = view;
        }

        /// <summary>
        /// message and args go to the view as given; any formatting of args into message happens
        /// there.
        /// </summary>
        public void ShowStatusMessage(StatusMessageType messageType, string message, params string[] args)
        {
            _View.ShowStatusMessage(messageType, message, args);
        }

        public void AddMenuItem(string text, EventHandler handler)
        {
            _View.AddMenuItem(text, handler);
        }

        public void SetDefaultMenuItem(string text)
        {
            _View.SetDefaultMenuItem(text);
        }

        public void Clear()
        {
            _View.Clear();
        }

        public string SelectedText
        {
            get
            {
                return _View.SelectedText;
            }
        }
    }
}
