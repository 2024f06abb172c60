/*
 * Event data carrying a set of tree nodes, stored exactly as passed to the constructor.
 */
using Aga.Controls.Tree;
using System;
using System.Collections.Generic;


namespace SoldaNor.EventClasses
{
	public class ContextMenuEventArgs : EventArgs
	{
		public IEnumerable<TreeNodeAdv> Nodes { get; set; }
		public ContextMenuEventArgs(IEnumerable<TreeNodeAdv> nodes)
		{
			Nodes = nodes;
		}
	}
}
