/*
 * Event data recording a tree node together with its name before and after a change, all three
 * settable after construction.
 */
using Aga.Controls.Tree;
using System;

namespace SoldaNor.EventClasses
{
	public class NameChangedEventArgs : EventArgs
	{
		public TreeNodeAdv Node { get; set; }
		public string OldName { get; set; }
		public string NewName { get; set; }
		public NameChangedEventArgs(TreeNodeAdv node, string oldName, string newName)
		{
			Node = node;
			OldName = oldName;
			NewName = newName;
		}
	}
}
