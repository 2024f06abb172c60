namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of the Results window.
    /// </summary>
    public interface IResultsGridPresenter : ISystemPresenter
    {
        object DataSource { get; set; }
    }
}
