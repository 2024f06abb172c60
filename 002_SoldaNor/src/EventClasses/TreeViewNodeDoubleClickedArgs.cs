/*
 * Event data for a tree node plus a Handled flag that starts false and that handlers may set.
 */
using Aga.Controls.Tree;
using System;

namespace SoldaNor.EventClasses
{
	public class TreeViewNodeDoubleClickedArgs:EventArgs
	{
		public TreeNodeAdv Node { get; set; }
		public bool Handled { get; set; }

		public TreeViewNodeDoubleClickedArgs(TreeNodeAdv node, TreeNodeAdv parent)
		{
			Node = node;
			Handled = false;
		}
	}
}
