namespace SoldaNor.Interfaces
{
    /// <summary>
    /// The about box.
    /// </summary>
    public interface IAboutDialog : IView, IDialog
    {
    }
}
