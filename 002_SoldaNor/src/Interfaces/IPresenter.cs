using System;

using SoldaNor.EventClasses;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// describes the minimum required services a presenter object must supply
    /// in order to manage the lifetime of a view
    /// </summary>
    public interface IPresenter
    {
        /// <summary>
        /// the view to manage
        /// </summary>
        IView View { get; set; }

        /// <summary>
        /// true if the view is on screen
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// give the managed view the focus
        /// </summary>
        void Activate();

        /// <summary>
        /// event the must be implemented to release the references to a view and
        /// destroy it when the user closes it
        /// </summary>
        event EventHandler<ViewClosingEventArgs> Closing;
    }
}
