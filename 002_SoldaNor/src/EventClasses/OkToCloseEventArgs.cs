/*
 * Event data with a settable IsOkToClose flag that starts out true.
 */
using System;

namespace SoldaNor.EventClasses
{
	public class OkToCloseEventArgs : EventArgs
	{
		public bool IsOkToClose
		{
			get
			{
				return _IsOkToClose;
			}

			set
			{
				_IsOkToClose = value;
			}
		}
		bool _IsOkToClose = true;
	}
}
