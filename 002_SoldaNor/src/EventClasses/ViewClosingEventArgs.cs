using System.Windows.Forms;

namespace SoldaNor.EventClasses
{
    /// <summary>
    /// Provides data for the ViewClosing event.
    /// </summary>
    public class ViewClosingEventArgs : FormClosingEventArgs
    {
		#region Construction

		/// <summary>
		/// Initializes a new instance of the ViewClosingEventArgs class with the specified close reason and cancellation value.
		/// </summary>
		/// <param name="closeReason">A CloseReason enumeration value.</param>
		/// <param name="cancel">true to cancel the event; otherwise, false.</param>
		public ViewClosingEventArgs(CloseReason closeReason, bool cancel)
			: base(closeReason, cancel)
		{
		}

		#endregion
	}
}
