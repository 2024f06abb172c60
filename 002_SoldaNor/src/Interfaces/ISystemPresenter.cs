namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of a system window; each gets an item in the Window menu.
    /// </summary>
    public interface ISystemPresenter : IPresenter
    {
    }
}
