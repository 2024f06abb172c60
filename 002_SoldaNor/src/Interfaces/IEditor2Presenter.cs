using System;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of the main editor control.
    /// </summary>
    public interface IEditor2Presenter : IPresenter, IDisposable
    {
        /// <summary>
        /// attach the view, show the sub views and start the plugins
        /// </summary>
        void Init(IEditor2View view);

        /// <summary>
        /// the database object the host handed in
        /// </summary>
        void SetDatabase(object database);
    }
}
