using System;
using System.Windows.Forms;

using SoldaNor.EventClasses;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// specifies the features a basic view must support in order to be run from the presenter
    /// </summary>
    public interface IView : IDisposable
    {
        /// <summary>
        /// Gets or sets whether the view is currently visible on screen
        /// </summary>
        bool Visible { get; set; }

        /// <summary>
        /// Gets or sets the text displayed in the caption bar of the view
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Gets or sets a reference to the parent form of the view
        /// </summary>
        Form ParentForm { get; }

        /// <summary>
        /// event the view client should register for to know when to close the view
        /// </summary>
        event EventHandler<ViewClosingEventArgs> ViewClosing;

        /// <summary>
        /// give the view the focus
        /// </summary>
        void Activate();
    }
}
