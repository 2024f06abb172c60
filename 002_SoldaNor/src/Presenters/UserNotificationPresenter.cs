/*
 * Shows a modal notification dialog and returns the user's choice. The status type picks the icon,
 * and any unlisted type gets the information icon. The dialog is scaled by DPI, has EscapeCancels
 * turned on, and is disposed as soon as ShowDialog returns.
 */
using DialogLibrary;
using SoldaNor.Classes;
using SoldaNor.Interfaces;
using System.Drawing;
using System.Windows.Forms;

namespace SoldaNor.Presenters
{
	class UserNotificationPresenter : PresenterBase, IUserNotificationPresenter
	{
		IView _Owner;
		public NotificationDialogResult UserNotification(IView owner, StatusMessageType type, string message, string title, MessageBoxButtons buttons, string dontAskAgainMessage = null)
		{
			_Owner = owner;
			MessageBoxIcon icon;
			switch (type)
			{
				case StatusMessageType.Error:
					icon = MessageBoxIcon.Hand;
					break;
				case StatusMessageType.Information:
					icon = MessageBoxIcon.Asterisk;
					break;
				case StatusMessageType.Warning:
					icon = MessageBoxIcon.Warning;
					break;
				case StatusMessageType.Question:
					icon = MessageBoxIcon.Question;
					break;
				default:
					icon = MessageBoxIcon.Asterisk;
					break;
			}
			using (var modalView = new NotificationDialog(message, title, buttons, dontAskAgainMessage, icon))
			{
				// A 96 by 96 base tells Dpi scaling the size the dialog was laid out for, so it
				// grows on higher-DPI screens.
				modalView.AutoScaleDimensions = new SizeF(96F, 96F);
				modalView.AutoScaleMode = AutoScaleMode.Dpi;
				modalView.EscapeCancels = true;
				return modalView.ShowDialog();
			}
		}
	}
}
