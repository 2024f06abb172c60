using System.Windows.Forms;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of the about box.
    /// </summary>
    public interface IAboutPresenter : IPresenter
    {
        DialogResult ShowDialog(IPresenter owner);
    }
}
