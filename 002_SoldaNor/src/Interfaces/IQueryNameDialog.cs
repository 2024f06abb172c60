namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Dialog asking for a query name.
    /// </summary>
    public interface IQueryNameDialog : IView, IDialog
    {
        string QueryName { get; set; }

        string Title { get; set; }
    }
}
