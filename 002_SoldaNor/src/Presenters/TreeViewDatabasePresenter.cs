using Aga.Controls.Tree;
using SoldaNor.Classes;
using SoldaNor.EventClasses;
using SoldaNor.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Security;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SoldaNor.Presenters
{
	/// <summary>
	/// Base presenter for the database tree. It keeps one top-level node per database element,
	/// sorted by name, and runs the filter on them. Subclasses supply node images.
	/// </summary>
	abstract class TreeViewDatabasePresenter : PresenterBase, ITreeViewPresenter
	{
		protected DatabaseProxy _DatabaseProxy;
		protected ITreeModel _Model;
		protected IIconLoader _IconLoader;
		protected Lazy<ImageList> _Icons = new Lazy<ImageList>();


		#region Methods


		/// <summary>
		/// View must be assigned before WireEvents and the model hookup, because _View reads the
		/// base view that this assignment sets.
		/// </summary>
		public TreeViewDatabasePresenter(DatabaseProxy proxy, ITreeModel model, ITreeView view, IIconLoader iconLoader)
		{
			_DatabaseProxy = proxy;
			_Model = model;
			View = view;
			_View.TreeModel = _Model;

			WireEvents();

			// The model calls FilterImp for every node. Until DefaultFilter is set or the filter
			// text changes, the empty default pattern matches every node.
			_CurrentRegex = GetRegex(_DefaultFilter);
			Model.Filter = FilterImp;
			_IconLoader = iconLoader;

			UpdateEnabled = true;
		}
		/// <summary>Requests a manual refresh on the TreeView</summary>
		public void Refresh()
		{
			_View.Refresh();
		}
		/// <summary>Enables dragging nodes off of the tree</summary>
		/// <returns>The <see cref="SoldaNor.Interfaces.ITreeViewPresenter.ItemDrag"/> method sets the <see cref="DragDropEffects"/> value</returns>
		public DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects)
		{
			return _View.DoDragDrop(data, allowedEffects);
		}
		/// <summary>
		/// Adds a new menu item to the view
		/// </summary>
		public void AddMenuItem(string text, EventHandler handler, bool disableOnMultipleSelection = false)
		{
			_View.AddMenuItem(text, handler, disableOnMultipleSelection);
		}
		/// <summary>
		/// Adds a keyboard shortcut to the view that calls the given callback
		/// </summary>
		public void AddShortcutKey(Keys keyCombination, EventHandler callback)
		{
			((IDockView)_View).AddShortcutKey(keyCombination, callback);
		}
		/// <summary>Sets a menu item as default.</summary>
		public void SetDefaultMenuItem(string text)
		{
			_View.SetDefaultMenuItem(text);
		}
		/// <summary>Refreshes the tree view</summary>
		protected virtual void UpdateView()
		{
		}
		/// <summary>Adds a given database element to the tree</summary>
		/// <param name="query">An object that implements <see cref="IDatabaseElement"/></param>
		protected virtual Node AddNode(IDatabaseElement query)
		{
			var node = new Node(query.Name);
			SetNodeImage(query, node);
			// The placeholder child makes the node expandable. DisplayColumns swaps it for real
			// columns only while it is the sole "Loading..." child.
			var dummyNode = new Node("Loading...");
			node.Nodes.Add(dummyNode);
			// The position is found before insertion, so the new node lands in name order among
			// the existing siblings.
			int position = GetNodeInsertPosition(query);
			Model.Nodes.Insert(position, node);
			return node;
		}
		protected virtual void SetNodeImage(IDatabaseElement query, Node listNode)
		{
			throw new NotImplementedException("SetNodeImage must be overridden.");
		}
		/// <summary>Removes a given element from the tree</summary>
		/// <param name="query">An object that implements <see cref="IDatabaseElement"/></param>
		protected virtual void DeleteNode(IDatabaseElement query, bool refresh = true)
		{
			var delNode = GetNode(query);
			if (delNode == null)
				return;
			Model.Nodes.Remove(delNode);
		}
		/// <summary>Find a node based on a database element query</summary>
		/// <param name="query">The element to search for</param>
		/// <returns><see cref="Node"/> if found, otherwise null</returns>
		protected Node GetNode(IDatabaseElement query)
		{
			// Only top-level nodes are searched. The match is on node text equal to the element
			// name, and the first match wins.
			return Model.Nodes.Where(i => i.ToString() == query.Name).FirstOrDefault();
		}
		/// <summary>Refreshes a top level node and reloads its columns if they are loaded</summary>
		/// <param name="query">The database element to replace the node for</param>
		protected virtual void RefreshNode(IColumnContainer query)
		{
			var oldNode = GetNode(query);
			if (oldNode == null)
				return;

			// The node is removed before its position is found, so it is not compared with itself.
			// Its column children are kept, so the columns do not reload.
			SetNodeImage(query, oldNode);
			Model.Nodes.Remove(oldNode);
			int position = GetNodeInsertPosition(query);
			// This guards against a position past the end after removal. In that case the node is
			// appended.
			if (position > Model.Nodes.Count)
				Model.Nodes.Add(oldNode);
			else
				Model.Nodes.Insert(position, oldNode);
			if (query.ColumnsLoaded)
				DisplayColumns(query, oldNode, true);
		}
		/// <summary>Gets the position for a new node to be inserted</summary>
		/// <returns>the position a new node should hold</returns>
		protected int GetNodeInsertPosition(IDatabaseElement dbElement)
		{
			// Returns the index of the first node whose text sorts at or after the name. For
			// example, with nodes "A" and "C", the name "B" gives 1. A name past all nodes gives
			// Count.
			for (int i = 0; i < Model.Nodes.Count; ++i)
			{
				if (Model.Nodes[i].Text.CompareTo(dbElement.Name) >= 0)
				{
					return i;
				}
			}

			return Model.Nodes.Count; // indicates last insertion point
		}
		/// <summary>Loads the child nodes for a given treenode</summary>
		/// <param name="treeNode">The parent <see cref="Node"/> to load the children for</param>
		protected void DisplayColumns(IColumnContainer query, Node treeNode, bool forceReload = false)
		{
            // Loads columns only on first expand, while the placeholder is present, unless
            // forceReload rebuilds them from the current column list.
            if ((treeNode.Nodes.Count == 1 && treeNode.Nodes[0].Text == "Loading...") || forceReload)
			{
				treeNode.Nodes.Clear();
				foreach (ColumnElement column in query.Columns)
				{
					Node node = new Node(column.Name) { Image = _IconLoader[DefaultColumnIcon] };
					treeNode.Nodes.Add(node);
				}

			}
		}
		/// <summary>
		/// typically used by the view to control access to this modal
		/// </summary>
		public bool UpdateEnabled { get; set; }
		/// <summary>
		/// Mirrors collection changes onto top-level nodes. Replace items must be IColumnContainer.
		/// Reset rebuilds everything from the sender, which must be enumerable. Move is ignored.
		/// </summary>
		protected void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			switch (e.Action)
			{
				case NotifyCollectionChangedAction.Add:
					foreach (IDatabaseElement n in e.NewItems)
					{
						AddNode(n);
					}
					break;
				case NotifyCollectionChangedAction.Remove:
					foreach (var n in e.OldItems)
					{
						DeleteNode((IDatabaseElement)n);
					}
					break;
				case NotifyCollectionChangedAction.Replace:
					foreach (IColumnContainer n in e.NewItems)
					{
						RefreshNode(n);
					}
					break;
				case NotifyCollectionChangedAction.Reset:
					var iter = (System.Collections.IEnumerable)sender;
					Model.Nodes.Clear();
					foreach (IDatabaseElement n in iter)
					{
						AddNode(n);
					}
					break;
				case NotifyCollectionChangedAction.Move:
				default:
					break;
			}
		}

		protected virtual void OnTopLevelNodesLoadComplete(EventArgs e)
		{

		}
		protected void CollectionChangedHandler(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Redraw is suspended while several nodes change, then restored to its previous state
			// rather than forced on. Nothing happens while UpdateEnabled is false.
			if (UpdateEnabled)
			{
				bool originalState = _View.RefreshEnabled;
				_View.RefreshEnabled = false;
				CollectionChanged(sender, e);
				Model.Refresh();
				_View.RefreshEnabled = originalState;
				OnTopLevelNodesLoadComplete(EventArgs.Empty);
			}
		}
		#endregion
		#region Composition Properties
		protected ITreeView _View { get { return ((ITreeView)_BaseView); } }
		public IEnumerable<TreeNodeAdv> SelectedNodes
		{
			get { return ((ITreeView)_View).SelectedNodes; }
		}
		public string FilterText
		{
			get { return _View.FilterText; }
			set { _View.FilterText = value; }
		}
		public virtual string DefaultFilter
		{
			get
			{
				return _DefaultFilter;
			}
			set
			{
				_DefaultFilter = value;
				// Changing the default filter recompiles the active regex immediately.
				_CurrentRegex = GetRegex(_DefaultFilter);
			}
		}
		public override bool Visible
		{
			get
			{
				// The pane counts as visible in every dock state except Hidden.
				return !(((IDockView)_View).DockState == WeifenLuo.WinFormsUI.Docking.DockState.Hidden);
			}
			set
			{
				base.Visible = value;
			}
		}
		/// <summary>
		/// Gets the WinformTreeview nodes
		/// </summary>
		public IEnumerable<TreeNodeAdv> Nodes
		{
			get { return ((ITreeView)_View).Nodes; }
		}
		protected FilteredTreeModel Model
		{
			get { return (FilteredTreeModel)_Model; }
		}
		// regex variables
		string _DefaultFilter = string.Empty;
		private Regex _LastGoodRegex;
		private Regex _CurrentRegex;
		private bool _FilterRootOnly;
		#endregion
		#region Abstract Properties
		protected virtual string DefaultColumnIcon
		{
			get
			{
				return "";
			}
		}
		public ImageList Icons
		{
			get
			{
				return _Icons.Value;
			}
		}
		#endregion
		#region Events
		#region Event Subscribers
		private void _View_DeleteClicked(object sender, EventArgs e)
		{
			OnDeleteClicked(e);
		}
		private void WireEvents()
		{
			_View.ViewNeedsDisplay += View_ViewNeedsDisplay;
			_View.NodeDoubleClicked += View_NodeDoubleClicked;
			_View.FilterXButtonClicked += _View_FilterXButtonClicked;
			_View.NodeNameChanged += _View_NodeNameChanged;
			_DatabaseProxy.DatabaseChanged += View_ViewNeedsDisplay;
			_View.ItemDrag += View_ItemDrag;
			_View.DeleteClicked += _View_DeleteClicked;
			_View.FilterTextChanged += _View_FilterTextChanged;
			_View.SpecialKeyPressed += _View_SpecialKeyPressed;
		}

		private void _View_SpecialKeyPressed(object sender, KeyEventArgs e)
		{
			OnSpecialKeyPressed(e);
		}

		private void _View_FilterTextChanged(object sender, SoldaNor.EventClasses.TextChangedEventArgs e)
		{
			OnFilterTextChanged(e);
		}

		/// <summary>
		/// In root-only mode, nodes whose parent has empty text are top-level and are matched.
		/// Deeper nodes always pass. Otherwise, leaves are matched, and a parent stays if any of
		/// its children survive the filter.
		/// </summary>
		protected virtual bool FilterImp(Node n)
		{
			// process the matching algorithm on the tree
			int count = n.Nodes.Count;
			if (FilterRootOnly)
			{
				if (string.IsNullOrEmpty(n.Parent.Text))
				{
					if (_CurrentRegex.IsMatch(n.Text)) return true;
				}
				else
					return true; // this is only supposed to filter root elements
			}
			else
			{
				if (count == 0)
				{
					// process the match
					if (_CurrentRegex.IsMatch(n.Text)) return true;
				}
				// allows the parent node to stay so that subordinates will still show up
				else if (Model.GetChildren(Model.GetPath(n)).Cast<Node>().Count() > 0)
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// An invalid pattern, such as one typed mid-edit, falls back to the last pattern that
		/// compiled.
		/// </summary>
		private Regex GetRegex(string nodeFilter)
		{
			Regex re;
			try
			{
				re = new Regex(nodeFilter, RegexOptions.IgnoreCase | RegexOptions.Compiled);
				_LastGoodRegex = re;
			}
			catch (ArgumentException)
			{
				re = _LastGoodRegex;
			}
			return re;
		}

		private void View_ItemDrag(object sender, System.Windows.Forms.ItemDragEventArgs e)
		{
			OnItemDrag(e);
		}
		/// <summary>
		/// Causes the selected node to enable its editing box
		/// </summary>
		public void SelectedNodeBeginEdit()
		{
			_View.SelectedNodeBeginEdit();
		}
		private void _View_NodeNameChanged(object sender, SoldaNor.EventClasses.NameChangedEventArgs e)
		{
			OnNodeNameChanged(e);
		}
		private void _View_FilterXButtonClicked(object sender, EventArgs e)
		{
			OnFilterXButtonClicked(e);
		}

		private void View_NodeDoubleClicked(object sender, TreeNodeAdvMouseEventArgs e)
		{
			// Once an earlier handler has taken the click, subscribers are not raised again. Their
			// Handled result is copied back to the view.
			if (e.Handled) return;
			var args = new TreeViewNodeDoubleClickedArgs(e.Node, e.Node.Parent);
			OnNodeDoubleClicked(args);
			e.Handled = args.Handled;
		}

		private void View_ViewNeedsDisplay(object sender, EventArgs e)
		{
			UpdateView();
		}
		#endregion
		#region Events and Handlers


		public event EventHandler<TextChangedEventArgs> FilterTextChanged;
		protected virtual void OnFilterTextChanged(TextChangedEventArgs args)
		{
			// Empty filter text falls back to DefaultFilter, so clearing the box restores the
			// default view.
			var s = args.NewText;
			if (string.IsNullOrEmpty(s))
				s = DefaultFilter;
			_CurrentRegex = GetRegex(s);
			Model.Refresh();
			if (FilterTextChanged != null)
				FilterTextChanged(this, args);
		}

		public event EventHandler<TreeViewNodeDoubleClickedArgs> NodeDoubleClicked;
		protected virtual void OnNodeDoubleClicked(TreeViewNodeDoubleClickedArgs args)
		{
			if (NodeDoubleClicked != null)
				NodeDoubleClicked(this, args);
		}
		public event EventHandler<EventArgs> FilterXButtonClicked;
		protected virtual void OnFilterXButtonClicked(EventArgs args)
		{
			if (FilterXButtonClicked != null)
				FilterXButtonClicked(this, args);
		}
		public event EventHandler<NameChangedEventArgs> NodeNameChanged;
		protected virtual void OnNodeNameChanged(NameChangedEventArgs args)
		{
			if (NodeNameChanged != null)
				NodeNameChanged(this, args);
		}
		public event EventHandler<ItemDragEventArgs> ItemDrag;
		protected virtual void OnItemDrag(ItemDragEventArgs args)
		{
			if (ItemDrag != null)
				ItemDrag(this, args);
		}
		public event EventHandler<EventArgs> DeleteClicked;
		protected virtual void OnDeleteClicked(EventArgs args)
		{
			if (DeleteClicked != null)
				DeleteClicked(this, args);
		}
		public event EventHandler<KeyEventArgs> SpecialKeyPressed;
		protected virtual void OnSpecialKeyPressed(KeyEventArgs args)
		{
			if (SpecialKeyPressed != null)
				SpecialKeyPressed(this, args);
		}
		#endregion
		#endregion


		public virtual bool FilterRootOnly
		{
			get
			{
				return _FilterRootOnly;
			}

			// Changing the mode triggers UpdateView so subclasses can refresh with the new filter
			// rule.
			set
			{
				_FilterRootOnly = value;
				UpdateView();
			}
		}
	}
}
