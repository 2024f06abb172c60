namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of the query compare dialog.
    /// </summary>
    public interface IQueryComparePresenter : IPresenter
    {
        /// <summary>
        /// returns the text the user picked, or an empty string
        /// </summary>
        string CompareQueries(IView owner, string oldText, string newText);
    }
}
