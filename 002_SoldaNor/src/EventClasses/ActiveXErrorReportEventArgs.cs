/*
 * Error report event data whose constructor fills the inherited type and message properties.
 */
using SoldaNor.Interfaces;

namespace SoldaNor.EventClasses
{
	public class ActiveXErrorReportEventArgs : ErrorReportEventArgs
	{
		public ActiveXErrorReportEventArgs(StatusMessageType errorType,string message)
		{
			ErrorType = errorType;
			Message = message;
		}
	}
}
