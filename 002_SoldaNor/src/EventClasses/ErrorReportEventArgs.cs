/*
 * Event data pairing a status message type with a message text; the parameterless constructor
 * leaves both for a subclass to set.
 */
using System;
using SoldaNor.Interfaces;

namespace SoldaNor.EventClasses
{   
	public class ErrorReportEventArgs : EventArgs
	{
		public StatusMessageType ErrorType { get; set; }
		public string Message { get; set; }
		public ErrorReportEventArgs()
		{
		}
		public ErrorReportEventArgs(StatusMessageType errorType, string message)
		{
			ErrorType = errorType;
			Message = message;
		}
	}
}
