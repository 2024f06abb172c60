using System;
using System.Collections.Generic;
using System.Windows.Forms;

using SoldaNor.EventClasses;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// The main editor control as its presenter sees it: it hosts the views, the dock layout and the
    /// events the host program listens to.
    /// </summary>
    public interface IEditor2View : IView
    {
        /// <summary>
        /// the mouse cursor shown over the control
        /// </summary>
        Cursor Cursor { get; set; }

        /// <summary>
        /// titles of the open SQL editor tabs
        /// </summary>
        IEnumerable<string> OpenTabNames { get; }

        /// <summary>
        /// true while the host is closing the whole add-in
        /// </summary>
        bool UserClosingAddin { get; }

        /// <summary>
        /// show a view: editors as documents, system windows in the dock panel, the menu on top
        /// </summary>
        void AddView(IView view);

        /// <summary>
        /// forget a closed editor view
        /// </summary>
        void RemoveView(IView view);

        /// <summary>
        /// bring the editor tab with this title to the front; false if there is none
        /// </summary>
        bool ActivateEditorWindow(string title);

        /// <summary>
        /// the view that has the focus in the dock panel
        /// </summary>
        IView GetActiveWindow();

        /// <summary>
        /// restore the saved dock layout
        /// </summary>
        void DeserializeDockState();

        /// <summary>
        /// save the dock layout
        /// </summary>
        void SerializeDockState();

        /// <summary>
        /// ask the host to run a query
        /// </summary>
        void RunQuery(string QueryName, string SQL, bool IsModified);

        /// <summary>
        /// ask the host to open a table
        /// </summary>
        void DoOpenTable(string tableName);

        /// <summary>
        /// tell the host that a licence was installed
        /// </summary>
        void CallLicenseInstalledInAccess();

        /// <summary>
        /// pass a special key press on to the host
        /// </summary>
        void SpecialKeyPressedEvent(int keyCode);

        event EventHandler<OkToCloseEventArgs> OkToClose;

        event EventHandler<EventArgs> BeforeApplicationClose;

        event EventHandler<ErrorReportEventArgs> ErrorReport;

        event EventHandler<ActiveXErrorReportEventArgs> ActiveXErrorReport;

        event EventHandler<ActiveViewEventArgs> ActiveItemChanged;

        event EventHandler VisibleChanged;
    }
}
