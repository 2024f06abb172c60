/*
 * A dockable tool window places a filter toolbar (refresh button, clear-filter button and a
 * stretching filter text box) above a multi-select tree and turns their UI events into its own
 * public events, so a client can supply the behaviour. The constructor runs InitializeComponent
 * first and then wires label edits, filter key previews, context menu opening and tree
 * expand/collapse events; the designer code wires clicks, drag and key events. The client adds
 * context menu items with AddMenuItem, and SetDefaultMenuItem picks one to move to the top in bold
 * and be run by the Return key. SetWaitIcon and RefreshEnabled marshal to the UI thread, so
 * background work can toggle the busy state, and QMRefresh_Click ignores clicks while that state
 * is on.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using SoldaNor.EventClasses;
using SoldaNor.Interfaces;

namespace SoldaNor.DockWindows
{
    public class TreeView : ToolWindow, ITreeView
    {
        /// <summary>
        /// Holds the filter text as it was before the latest change, so FilterTextChanged can
        /// report both the old and the new value; the constructor seeds it.
        /// </summary>
        private string _FilterPrevText = string.Empty;
        /// <summary>
        /// Set by SetWaitIcon and read by QMRefresh_Click to drop refresh clicks while busy.
        /// </summary>
        private bool _Waiting = false;
        /// <summary>
        /// Weak reference to the item chosen by SetDefaultMenuItem; while it is null, Return does
        /// nothing.
        /// </summary>
        private WeakReference _DefaultMenuItem = null;

        #region Events
        public event EventHandler<EventArgs> DeleteClicked;
        protected virtual void OnDeleteClicked(EventArgs args)
        {
            if (DeleteClicked != null)
                DeleteClicked(this, args);
        }

        public event EventHandler<EventArgs> ViewNeedsDisplay;
        protected virtual void OnViewNeedsDisplay(EventArgs args)
        {
            if (ViewNeedsDisplay != null)
                ViewNeedsDisplay(this, args);
        }

        public event EventHandler<TextChangedEventArgs> FilterTextChanged;
        protected virtual void OnFilterTextChanged(TextChangedEventArgs args)
        {
            if (FilterTextChanged != null)
                FilterTextChanged(this, args);
        }

        public event EventHandler<EventArgs> FilterXButtonClicked;
        protected virtual void OnFilterXButtonClicked(EventArgs args)
        {
            if (FilterXButtonClicked != null)
                FilterXButtonClicked(this, args);
        }

        public event EventHandler<TreeNodeAdvMouseEventArgs> NodeDoubleClicked;
        protected virtual void OnNodeDoubleClicked(TreeNodeAdvMouseEventArgs args)
        {
            if (NodeDoubleClicked != null)
                NodeDoubleClicked(this, args);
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

        public event EventHandler<KeyEventArgs> SpecialKeyPressed;
        protected virtual void OnSpecialKeyPressed(KeyEventArgs args)
        {
            if (SpecialKeyPressed != null)
                SpecialKeyPressed(this, args);
        }

        /// <summary>
        /// Shared null check for the four expand/collapse forwarders below; the client sees this
        /// window as sender and gets the tree's args unchanged.
        /// </summary>
        private void RaiseTreeEvent(EventHandler<TreeViewAdvEventArgs> eventHandler, TreeViewAdvEventArgs args)
        {
            if (eventHandler != null)
                eventHandler(this, args);
        }

        public event EventHandler<TreeViewAdvEventArgs> NodeCollapsed;

        private void TreeList_Collapsed(object sender, TreeViewAdvEventArgs e)
        {
            RaiseTreeEvent(NodeCollapsed, e);
        }

        public event EventHandler<TreeViewAdvEventArgs> NodeCollapsing;

        private void TreeList_Collapsing(object sender, TreeViewAdvEventArgs e)
        {
            RaiseTreeEvent(NodeCollapsing, e);
        }

        public event EventHandler<TreeViewAdvEventArgs> NodeExpanded;

        private void TreeList_Expanded(object sender, TreeViewAdvEventArgs e)
        {
            RaiseTreeEvent(NodeExpanded, e);
        }

        public event EventHandler<TreeViewAdvEventArgs> NodeExpanding;

        private void TreeList_Expanding(object sender, TreeViewAdvEventArgs e)
        {
            RaiseTreeEvent(NodeExpanding, e);
        }

        #endregion

        public TreeView()
        {
            InitializeComponent();

            // Seeding here means the first FilterTextChanged reports the designer-set text as the
            // old value rather than an empty string.
            _FilterPrevText = QMFilter.Text;

            // Finished label edits in the tree are forwarded to the client as NodeNameChanged.
            NodeText.LabelChanged += new EventHandler<LabelEventArgs>(NodeText_LabelChanged);

            // Need to handle certain keys in the QMFilter control.
            ((TextBox)QMFilter.Control).PreviewKeyDown += TreeView_PreviewKeyDown;

            // Menu items are enabled or disabled each time the menu opens, based on the selection
            // at that moment.
            ItemsContextMenu.Opening += new System.ComponentModel.CancelEventHandler(ItemsContextMenu_Opening);

            // Set the Expanding/Expande/Collapsing/Collapsed events.
            TreeList.Expanding += TreeList_Expanding;
            TreeList.Expanded += TreeList_Expanded;
            TreeList.Collapsing += TreeList_Collapsing;
            TreeList.Collapsed += TreeList_Collapsed;
        }

        /// <summary>
        /// Items with a non-null Tag (AddMenuItem stores a bool there) are disabled when more than
        /// one node is selected and their Tag is true; with zero or one node selected every tagged
        /// item is enabled again. Items without a Tag are left as they are. Example: Tag true and 3
        /// nodes selected gives Enabled false; reopening with 1 node selected gives Enabled true.
        /// </summary>
        private void ItemsContextMenu_Opening(object sender, CancelEventArgs e)
        {
            var MultipleNodesSelected = (TreeList.SelectedNodes.Count > 1);
            var ms = (ContextMenuStrip)sender;

            foreach (ToolStripItem tsi in ((ContextMenuStrip)sender).Items)
            {
                if (tsi.Tag != null)
                {
                    if (MultipleNodesSelected)
                    {
                        // The unboxing cast needs the Tag to be exactly a bool, as AddMenuItem
                        // sets it.
                        var bo = (bool)tsi.Tag;
                        tsi.Enabled = !bo;
                    }
                    else
                        tsi.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Marking Ctrl+C, Ctrl+X, Ctrl+V and Ctrl+A as input keys lets the filter TextBox process
        /// them as ordinary key input instead of the host treating them as command shortcuts. The
        /// modifier test is exact equality, so Ctrl+Shift+C is not matched.
        /// </summary>
        private void TreeView_PreviewKeyDown(object sender, PreviewKeyDownEventArgs preArgs)
        {
            // If a copy, cut or paste was done in the QMFilter control, we need to intercept these,
            // so let the text filter know that.
            if (preArgs.Modifiers == Keys.Control)
                switch (preArgs.KeyCode)
                {
                    case Keys.C:
                    case Keys.X:
                    case Keys.V:
                    case Keys.A:
                        preArgs.IsInputKey = true;
                        break;
                    default:
                        break;
                }
        }

        private void NodeText_LabelChanged(object sender, LabelEventArgs e)
        {
            // The new TreeNodeAdv wraps the edited model object (e.Subject); it is a fresh
            // wrapper, not the node instance displayed in TreeList.
            var myNode = new TreeNodeAdv(e.Subject);
            var args = new NameChangedEventArgs(myNode, e.OldLabel, e.NewLabel);
            OnNodeNameChanged(args);
        }

        #region ITreeView base class required properties.
        /// <summary>
        /// The Tree Model
        /// </summary>
        public ITreeModel TreeModel
        {
            get { return TreeList.Model; }
            // Assigning a model replaces what the tree shows; the designer starts it as null.
            set { TreeList.Model = value; }
        }

        public IEnumerable<TreeNodeAdv> Nodes
        {
            // AllNodes comes from TreeViewAdv and covers the tree's nodes, not just the selected
            // ones.
            get { return TreeList.AllNodes; }
        }

        public string WindowText
        {
            get { return this.Text; }
            set { this.Text = value; }
        }
        #endregion

        /// <summary>
        /// The QMFilter control's text.
        /// </summary>
        public string FilterText
        {
            get { return QMFilter.Text; }
            set { QMFilter.Text = value; }
        }

        /// <summary>
        /// The NodeText entry may be editable.
        /// </summary>
        public bool NameEditEnabled
        {
            get { return NodeText.EditEnabled; }
            set { NodeText.EditEnabled = value; }
        }

        public bool RefreshEnabled
        {
            get { return QMRefresh.Enabled; }
            // Called from another thread, the setter re-runs itself on the UI thread through a
            // blocking Invoke; the getter is not marshalled.
            set
            {
                if (InvokeRequired)
                {
                    Invoke(new System.Action(() => RefreshEnabled = value));
                    return;
                }

                QMRefresh.Enabled = value;
            }
        }

        /// <summary>
        /// Suspend redrawing of the tree.
        /// </summary>
        public void BeginUpdate()
        {
            TreeList.BeginUpdate();
        }

        /// <summary>
        /// Resume redrawing of the tree.
        /// </summary>
        public void EndUpdate()
        {
            TreeList.EndUpdate();
        }

        /// <summary>
        /// Start an editing session in response to context menu selection.
        /// </summary>
        public void SelectedNodeBeginEdit()
        {
            NodeText.BeginEdit();
        }

        /// <summary>
        /// Name is set to the display text so SetDefaultMenuItem can find the item by that same
        /// text; the bool in Tag is read by ItemsContextMenu_Opening to decide whether
        /// multi-selection disables the item.
        /// </summary>
        public void AddMenuItem(string text, EventHandler handler, bool disableOnMultipleSelection = false)
        {
            var menuItem = new ToolStripMenuItem(text);
            menuItem.Name = text;
            menuItem.Click += handler;
            menuItem.Tag = disableOnMultipleSelection;
            ItemsContextMenu.Items.Add(menuItem);
        }

        public void SetDefaultMenuItem(string text)
        {
            // The item is found by the Name that AddMenuItem gave it. The current first item is
            // reset to a regular font first, which removes the bold from a default chosen earlier,
            // because that default sits at index 0. The chosen item is then moved to index 0 and
            // made bold. The menu must already hold at least one item.
            var menuItem = ItemsContextMenu.Items[text];

            // Reset the first menu item to normal font.
            ItemsContextMenu.Items[0].Font = new Font(ItemsContextMenu.Items[0].Font, FontStyle.Regular);

            // Remove our selection.
            ItemsContextMenu.Items.Remove(menuItem);

            // Insert our selection as first.
            ItemsContextMenu.Items.Insert(0, menuItem);

            // Save the default menu item entry.
            _DefaultMenuItem = new WeakReference(menuItem);

            // Make the selected menu item the font bold.
            ItemsContextMenu.Items[0].Font = new Font(ItemsContextMenu.Items[0].Font, FontStyle.Bold);
        }

        /// <summary>
        /// Set the wait icon that the user can cancel.  Enable/Disable the controls accordingly.
        /// </summary>
        public void SetWaitIcon(bool waitIconOn)
        {
            // The flag is stored before the disposal check and before marshalling, so it is
            // updated even when the controls are gone or the call comes from another thread.
            _Waiting = waitIconOn;

            // We may be getting called by a background thread.
            if (QMRefresh.IsDisposed)
                return;
            // Re-enters on the UI thread through a blocking Invoke, which then does the control
            // updates below.
            if (InvokeRequired)
            {
                Invoke(new System.Action(() => SetWaitIcon(waitIconOn)));
                return;
            }

            // The refresh button is disabled while waiting and enabled again when waiting ends,
            // and its image switches between the wait and refresh icons.
            RefreshEnabled = !waitIconOn;

            if (waitIconOn)
                QMRefresh.Image = Properties.Resources.wait_icon_large;
            else
                QMRefresh.Image = Properties.Resources.view_refresh;
        }

        /// <summary>
        /// Refresh the tree.
        /// </summary>
        public override void Refresh()
        {
            TreeList.Refresh();
        }

        protected override string GetPersistString()
        {
            // The persist string is the full type name and the window text joined by '|', for
            // example "SoldaNor.DockWindows.TreeView|TreeWindow", so each tree window keeps
            // its own layout when restored.
            return string.Format("{0}|{1}", this.GetType().ToString(), this.Text);
        }

        #region Event Handlers
        /// <summary>
        /// Called when the refresh button is clicked.
        /// </summary>
        private void QMRefresh_Click(object sender, EventArgs e)
        {
            // Backs up the disabled button: a click that arrives while busy is ignored rather than
            // raising ViewNeedsDisplay.
            if (_Waiting)
                return;

            OnViewNeedsDisplay(EventArgs.Empty);
        }

        /// <summary>
        /// Called when the text filter has its text changed.
        /// </summary>
        private void QMFilter_TextChanged(object sender, EventArgs e)
        {
            // The event is raised before the field is updated, so handlers receive the previous
            // text as the old value; swapping these lines would make old and new equal.
            OnFilterTextChanged(new TextChangedEventArgs(_FilterPrevText, QMFilter.Text));
            _FilterPrevText = QMFilter.Text;
        }

        /// <summary>
        /// The close (x) button is clicked, clearing the filter.
        /// </summary>
        private void QMClose_Click(object sender, EventArgs e)
        {
            // The window does not clear the filter text itself; the client handles
            // FilterXButtonClicked.
            OnFilterXButtonClicked(new EventArgs());
        }

        /// <summary>
        /// The tree view is double clicked.
        /// </summary>
        private void TreeList_NodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
            OnNodeDoubleClicked(e);
        }

        public IEnumerable<TreeNodeAdv> SelectedNodes
        {
            get { return TreeList.SelectedNodes; }
        }

        /// <summary>
        /// Return, Delete, F2 and F5 are marked as input keys so they reach TreeList_KeyDown as
        /// normal key input instead of being treated as dialog or navigation keys.
        /// </summary>
        private void TreeList_PreviewKeyDown(object sender, PreviewKeyDownEventArgs preArgs)
        {
            // We want the tree list, in a sense, to handle these.
            switch (preArgs.KeyCode)
            {
                case Keys.Return:
                case Keys.Delete:
                case Keys.F2:
                case Keys.F5:
                    preArgs.IsInputKey = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Any key pressed with Alt ends the handler early, and Alt+F11 is the only Alt combination
        /// forwarded, as SpecialKeyPressed. So Alt+Delete raises nothing, while a plain Delete
        /// raises DeleteClicked.
        /// </summary>
        private void TreeList_KeyDown(object sender, KeyEventArgs args)
        {
            if (args.Alt)
            {
                // User touched F11 with the Alt key down.
                if (args.KeyCode == Keys.F11)
                    OnSpecialKeyPressed(args);
                return;
            }

            switch (args.KeyCode)
            {
                case Keys.Delete:
                    OnDeleteClicked(EventArgs.Empty);
                    break;
                case Keys.F5:
                    OnViewNeedsDisplay(EventArgs.Empty);
                    break;
                case Keys.Return:
                    // Return runs the default context menu item, as if the user had clicked it.
                    RaiseDefaultMenuAction(EventArgs.Empty);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The RETURN key was pressed.  Raise the DEFAULT selection.  Set this by calling SetDefaultMenuItem().
        /// </summary>
        private void RaiseDefaultMenuAction(EventArgs e)
        {
            // The reference may never have been set, or its item may have been collected. Target
            // is read again after IsAlive because collection can happen between the two checks.
            // PerformClick fires the Click handler that AddMenuItem attached.
            if (_DefaultMenuItem == null || !_DefaultMenuItem.IsAlive)
                return;
            if (_DefaultMenuItem.Target == null)
                return;
            ((ToolStripItem)_DefaultMenuItem.Target).PerformClick();
        }

        /// <summary>
        /// An item was dragged within the tree view.  Raise an event for our client.
        /// </summary>
        private void TreeList_ItemDrag(object sender, ItemDragEventArgs e)
        {
            OnItemDrag(e);
        }

        /// <summary>
        /// Continue keeps the drag going on every query, so it is not cancelled by the default
        /// handling.
        /// </summary>
        private void TreeList_QueryContinueDrag(object sender, QueryContinueDragEventArgs qcdEventArgs)
        {
            // The default behavior keeps popping QueryDrag events until a right click is done.  Don't allow
            // that default behavior.
            qcdEventArgs.Action = DragAction.Continue;
        }
        #endregion

        #region ITreeView Windows Designer Generated Code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// The components container owns the context menu and the icon loader built with it, so
        /// disposing it releases them with the window.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
                this.components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// TreeList is set to SelectionMode.Multi, which ItemsContextMenu_Opening relies on.
        /// TreeList is added to Controls before QueryMenu so it fills the space left below the
        /// toolbar. The NodeImage and NodeText controls bind to the model's Image and Text
        /// properties.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeView));
            this.QueryMenu = new System.Windows.Forms.ToolStrip();
            this.QMRefresh = new System.Windows.Forms.ToolStripButton();
            this.QMClose = new System.Windows.Forms.ToolStripButton();
            this.QMFilter = new SoldaNor.DerivedControls.ToolStripSpringTextBox();
            this.TreeList = new Aga.Controls.Tree.TreeViewAdv();
            this.ItemsContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.NodeImage = new Aga.Controls.Tree.NodeControls.NodeIcon();
            this.NodeText = new Aga.Controls.Tree.NodeControls.NodeTextBox();
            this.QueryMenu.SuspendLayout();
            this.IconLoader = new DerivedControls.DesignTimeIconLoader(this.components);
            this.SuspendLayout();
            // 
            // QueryMenu
            // 
            this.QueryMenu.CanOverflow = false;
            this.QueryMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.QMRefresh,
            this.QMClose,
            this.QMFilter});
            this.QueryMenu.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.HorizontalStackWithOverflow;
            this.QueryMenu.Location = new System.Drawing.Point(0, 0);
            this.QueryMenu.Name = "QueryMenu";
            this.QueryMenu.Size = new System.Drawing.Size(284, 25);
            this.QueryMenu.TabIndex = 2;
            this.QueryMenu.Text = "Query Menu";
            // 
            // QMRefresh
            // 
            this.QMRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.QMRefresh.Image = this.IconLoader["view_refresh"];
            this.QMRefresh.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.QMRefresh.Name = "QMRefresh";
            this.QMRefresh.Size = new System.Drawing.Size(23, 22);
            this.QMRefresh.Text = "Refresh";
            this.QMRefresh.Click += new System.EventHandler(this.QMRefresh_Click);
            // 
            // QMClose
            // 
            this.QMClose.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.QMClose.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.QMClose.Image = this.IconLoader["filter_clear"];
            this.QMClose.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.QMClose.Name = "QMClose";
            this.QMClose.Size = new System.Drawing.Size(23, 22);
            this.QMClose.Text = "Clear Filter";
            this.QMClose.Click += new System.EventHandler(this.QMClose_Click);
            // 
            // QMFilter
            // 
            this.QMFilter.DefaultSize = new System.Drawing.Size(10, 25);
            this.QMFilter.Name = "QMFilter";
            this.QMFilter.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.QMFilter.Size = new System.Drawing.Size(195, 25);
            this.QMFilter.TextChanged += new System.EventHandler(this.QMFilter_TextChanged);
            // 
            // TreeList
            // 
            this.TreeList.AutoRowHeight = true;
            this.TreeList.BackColor = System.Drawing.SystemColors.Window;
            this.TreeList.BackColor2 = System.Drawing.SystemColors.Window;
            this.TreeList.BackgroundPaintMode = Aga.Controls.Tree.BackgroundPaintMode.Text;
            this.TreeList.ContextMenuStrip = this.ItemsContextMenu;
            this.TreeList.DefaultToolTipProvider = null;
            this.TreeList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TreeList.DragDropMarkColor = System.Drawing.Color.Black;
            this.TreeList.FullRowSelect = true;
            this.TreeList.HighlightColorActive = System.Drawing.SystemColors.Highlight;
            this.TreeList.HighlightColorInactive = System.Drawing.SystemColors.InactiveBorder;
            this.TreeList.LineColor = System.Drawing.SystemColors.ControlDark;
            this.TreeList.Location = new System.Drawing.Point(0, 25);
            this.TreeList.Model = null;
            this.TreeList.Name = "TreeList";
            this.TreeList.NodeControls.Add(this.NodeImage);
            this.TreeList.NodeControls.Add(this.NodeText);
            this.TreeList.OnVisibleOverride = null;
            this.TreeList.SelectedNode = null;
            this.TreeList.SelectionMode = Aga.Controls.Tree.TreeSelectionMode.Multi;
            this.TreeList.Size = new System.Drawing.Size(284, 236);
            this.TreeList.TabIndex = 3;
            this.TreeList.Text = "TreeWindow";
            this.TreeList.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.TreeList_ItemDrag);
            this.TreeList.NodeMouseDoubleClick += new System.EventHandler<Aga.Controls.Tree.TreeNodeAdvMouseEventArgs>(this.TreeList_NodeMouseDoubleClick);
            this.TreeList.QueryContinueDrag += new System.Windows.Forms.QueryContinueDragEventHandler(this.TreeList_QueryContinueDrag);
            this.TreeList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TreeList_KeyDown);
            this.TreeList.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.TreeList_PreviewKeyDown);
            // 
            // ItemsContextMenu
            // 
            this.ItemsContextMenu.Name = "ItemsContextMenu";
            this.ItemsContextMenu.Size = new System.Drawing.Size(61, 4);
            // 
            // NodeImage
            // 
            this.NodeImage.DataPropertyName = "Image";
            this.NodeImage.LeftMargin = 1;
            this.NodeImage.ParentColumn = null;
            this.NodeImage.ScaleMode = Aga.Controls.Tree.ImageScaleMode.Clip;
            // 
            // NodeText
            // 
            this.NodeText.DataPropertyName = "Text";
            this.NodeText.IncrementalSearchEnabled = true;
            this.NodeText.LeftMargin = 3;
            this.NodeText.ParentColumn = null;

            // 
            // TreeView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.ClientSize = new System.Drawing.Size(284, 261);
            this.Controls.Add(this.TreeList);
            this.Controls.Add(this.QueryMenu);
            this.Name = "TreeView";
            this.Text = "TreeWindow";
            this.QueryMenu.ResumeLayout(false);
            this.QueryMenu.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Supplies toolbar images by key name, such as "view_refresh" and "filter_clear", when
        /// InitializeComponent runs; SetWaitIcon later swaps the refresh image using project
        /// resources instead.
        /// </summary>
        private DerivedControls.DesignTimeIconLoader IconLoader;

        private System.Windows.Forms.ToolStrip QueryMenu;
        private System.Windows.Forms.ToolStripButton QMRefresh;
        private System.Windows.Forms.ToolStripButton QMClose;
        private SoldaNor.DerivedControls.ToolStripSpringTextBox QMFilter;
        private Aga.Controls.Tree.TreeViewAdv TreeList;
        private Aga.Controls.Tree.NodeControls.NodeIcon NodeImage;
        private Aga.Controls.Tree.NodeControls.NodeTextBox NodeText;
        private System.Windows.Forms.ContextMenuStrip ItemsContextMenu;
        #endregion

        #region IDockView implementation.
        /// <summary>
        /// Explicit interface members pass calls straight on to the inherited window methods, so a
        /// client using only the interfaces can start drags, show, close and dock the window.
        /// </summary>
        DragDropEffects ITreeView.DoDragDrop(object data, DragDropEffects allowedEffects)
        {
            return DoDragDrop(data, allowedEffects);
        }

        void IDockView.Show(WeifenLuo.WinFormsUI.Docking.DockPanel panel)
        {
            Show(panel);
        }

        void IDockView.Show(WeifenLuo.WinFormsUI.Docking.DockPanel panel, WeifenLuo.WinFormsUI.Docking.DockState state)
        {
            Show(panel, state);
        }

        void IDockView.Close()
        {
            Close();
        }

        WeifenLuo.WinFormsUI.Docking.DockState IDockView.DockState
        {
            get { return DockState; }
            set { DockState = value; }
        }
        #endregion

        #region IView implementation.
        /// <summary>
        /// Gives IView callers the inherited ParentForm value.
        /// </summary>
        Form IView.ParentForm
        {
            get { return ParentForm; }
        }

        void IView.Activate()
        {
            Activate();
        }
        #endregion
    }
}
