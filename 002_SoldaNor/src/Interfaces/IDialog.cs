using System.Windows.Forms;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// A view shown modally.
    /// </summary>
    public interface IDialog
    {
        DialogResult ShowDialog(IWin32Window owner);
    }
}
