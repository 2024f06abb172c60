/*
 * Event data holding a text before and after a change.
 */
using System;

namespace SoldaNor.EventClasses
{
	public class TextChangedEventArgs : EventArgs
	{
		public string OldText { get; set; }
		public string NewText { get; set; }
		public TextChangedEventArgs(string oldText, string newText)
		{
			OldText = oldText;
			NewText = newText;
		}
	}
}
