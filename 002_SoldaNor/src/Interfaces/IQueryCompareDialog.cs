using System.Windows.Forms;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Dialog showing the editor's and the database's copy of a query side by side.
    /// </summary>
    internal interface IQueryCompareDialog : IView
    {
        string OldQuery { get; set; }

        string NewQuery { get; set; }

        QueryCompareDialog.QueryCompareResult ResultValue { get; set; }

        /// <summary>
        /// show the dialog; returns the text of the copy picked
        /// </summary>
        string ShowDialog(IWin32Window owner);
    }
}
