namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Dialog editing a query's description, ODBC connect string and returns-records flag.
    /// </summary>
    public interface IQueryProperties : IView, IDialog
    {
        string Title { get; set; }

        /// <summary>
        /// true once the user changed a value
        /// </summary>
        bool IsDirty { get; set; }

        /// <summary>
        /// the values in the dialog's fields
        /// </summary>
        QueryPropertyValues Properties { get; set; }

        void SetDialogValues(string ConnectText, bool ReturnsData, string Description);
    }
}
