using System.Windows.Forms;
using DialogLibrary;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Shows a message to the user and returns the button pressed.
    /// </summary>
    public interface IUserNotificationPresenter : IPresenter
    {
        NotificationDialogResult UserNotification(IView owner, StatusMessageType type, string message, string title, MessageBoxButtons buttons = MessageBoxButtons.OK, string dontAskAgainMessage = null);
    }
}
