namespace SoldaNor.Interfaces
{
    /// <summary>
    /// The Results window: a grid of the rows a query returned.
    /// </summary>
    public interface IResultsGridView : ISystemWindow
    {
        object DataSource { get; set; }
    }
}
