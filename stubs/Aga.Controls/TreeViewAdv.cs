// Stand-in for Aga.Controls.Tree.TreeViewAdv: a WinForms TreeView that shows an ITreeModel.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Windows.Forms;
using Aga.Controls.Tree.NodeControls;

namespace Aga.Controls.Tree
{
    public enum TreeSelectionMode { Single, Multi }

    public enum BackgroundPaintMode { Default, Text }

    public enum ImageScaleMode { Clip }

    public class TreeViewAdvEventArgs : EventArgs
    {
        public TreeViewAdvEventArgs(TreeNodeAdv node)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; }
    }

    public class TreeNodeAdvMouseEventArgs : MouseEventArgs
    {
        public TreeNodeAdvMouseEventArgs(TreeNodeAdv node, MouseEventArgs e) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            Node = node;
        }

        public TreeNodeAdv Node { get; }
        public bool Handled { get; set; }
    }

    /// <summary>A shown model node: Tag is the model node; the top level's Parent is the hidden root.</summary>
    public class TreeNodeAdv
    {
        internal TreeNode Item;
        internal Image Image;
        internal List<TreeNodeAdv> Children = new List<TreeNodeAdv>();

        public TreeNodeAdv(object tag)
        {
            Tag = tag;
        }

        public object Tag { get; }
        public TreeNodeAdv Parent { get; internal set; }

        public override string ToString() => Convert.ToString(Tag);

        internal IEnumerable<TreeNodeAdv> Descendants() => Children.SelectMany(c => new[] { c }.Concat(c.Descendants()));
    }

    /// <summary>
    /// Shows the model's nodes as TreeNodes, re-reading it after its change events (on the UI thread,
    /// soon after) or at once on Refresh() and whenever nodes are asked for. Expansion is kept per
    /// model node; the selection (several nodes in Multi mode) is painted with HighlightColorActive.
    /// </summary>
    public class TreeViewAdv : TreeView
    {
        private readonly TreeNodeAdv _Root = new TreeNodeAdv(null);
        private readonly HashSet<object> _Expanded = new HashSet<object>();
        private readonly List<TreeNodeAdv> _Selection = new List<TreeNodeAdv>();
        private readonly ImageList _Images = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
        private ITreeModel _Model;
        private TreeNodeAdv _Anchor, _ClickedSelected;
        private NodeTextBox _Editor;
        private bool _Dirty, _Pending, _Quiet, _InMouse;

        public TreeViewAdv()
        {
            HideSelection = false;
            NodeControls = new NodeControlCollection(this);
            _Images.Images.Add("-", new Bitmap(16, 16));
        }

        public event EventHandler<TreeViewAdvEventArgs> Expanding, Expanded, Collapsing, Collapsed;
        public new event EventHandler<TreeNodeAdvMouseEventArgs> NodeMouseDoubleClick;

        /// <summary>
        /// In this stub, nothing reads these properties apart from HighlightColorActive and
        /// SelectionMode. Selected rows are always painted with HighlightColorActive, even when the
        /// control has no focus. The library's TreeViewAdv uses these properties for row height,
        /// background painting, drag marks, tool tips and the inactive highlight.
        /// </summary>
        public bool AutoRowHeight { get; set; }
        public Color BackColor2 { get; set; }
        public BackgroundPaintMode BackgroundPaintMode { get; set; }
        public object DefaultToolTipProvider { get; set; }
        public Color DragDropMarkColor { get; set; }
        public Color HighlightColorActive { get; set; } = SystemColors.Highlight;
        public Color HighlightColorInactive { get; set; } = SystemColors.InactiveBorder;
        public object OnVisibleOverride { get; set; }
        public TreeSelectionMode SelectionMode { get; set; }
        public Collection<NodeControl> NodeControls { get; }

        public ITreeModel Model
        {
            get { return _Model; }
            set
            {
                if (_Model != null)
                {
                    _Model.NodesChanged -= Model_Changed;
                    _Model.NodesInserted -= Model_Changed;
                    _Model.NodesRemoved -= Model_Changed;
                    _Model.StructureChanged -= Model_Changed;
                }
                _Model = value;
                if (_Model != null)
                {
                    _Model.NodesChanged += Model_Changed;
                    _Model.NodesInserted += Model_Changed;
                    _Model.NodesRemoved += Model_Changed;
                    _Model.StructureChanged += Model_Changed;
                }
                _Expanded.Clear();
                Sync();
            }
        }

        /// <summary>Every shown node, depth first.</summary>
        public IEnumerable<TreeNodeAdv> AllNodes
        {
            get { Flush(); return _Root.Descendants().ToList(); }
        }

        public new TreeNodeAdv SelectedNode
        {
            get { Flush(); return _Selection.FirstOrDefault(); }
            set
            {
                Flush();
                if (value != null)
                    Select(value, Keys.None);
                else
                {
                    _Selection.Clear();
                    PaintSelection();
                }
            }
        }

        public ReadOnlyCollection<TreeNodeAdv> SelectedNodes
        {
            get { Flush(); return _Selection.ToList().AsReadOnly(); }
        }

        /// <summary>Re-reads the model now, then repaints.</summary>
        public override void Refresh()
        {
            Sync();
            base.Refresh();
        }

        internal void BeginEdit(NodeTextBox editor)
        {
            var node = SelectedNode;
            if (node == null)
                return;
            _Editor = editor;
            LabelEdit = true;
            node.Item.BeginEdit();
        }

        /// <summary>
        /// In this stub, a model event only marks the tree stale and queues one re-read of the
        /// whole model on the UI thread; nothing is queued before the handle exists. Until that
        /// re-read runs, only AllNodes, SelectedNode, SelectedNodes and Refresh() see the change.
        /// The library's TreeViewAdv updates the affected nodes when the event is raised.
        /// </summary>
        private void Model_Changed(object sender, TreeModelEventArgs e)
        {
            _Dirty = true;
            if (IsHandleCreated && !_Pending)
            {
                _Pending = true;
                BeginInvoke(new Action(() => { _Pending = false; Flush(); }));
            }
        }

        private void Flush()
        {
            if (_Dirty)
                Sync();
        }

        private void Sync()
        {
            _Dirty = false;
            _Quiet = true;
            BeginUpdate();
            try
            {
                if (ImageList == null && NodeControls.OfType<NodeIcon>().Any())
                    ImageList = _Images;
                SyncChildren(_Root, Nodes, TreePath.Empty);
                var shown = new HashSet<TreeNodeAdv>(_Root.Descendants());
                _Selection.RemoveAll(n => !shown.Contains(n));
                foreach (var n in shown)
                    if (_Expanded.Contains(n.Tag) && !n.Item.IsExpanded)
                        n.Item.Expand();
                PaintSelection();
            }
            finally
            {
                EndUpdate();
                _Quiet = false;
            }
        }

        /// <summary>Makes parent's TreeNodes match the model's children of path, reusing those of the same model node.</summary>
        private void SyncChildren(TreeNodeAdv parent, TreeNodeCollection items, TreePath path)
        {
            var old = new Dictionary<object, TreeNodeAdv>();
            foreach (var n in parent.Children)
                old[n.Tag] = n;
            var list = new List<TreeNodeAdv>();
            if (_Model != null)
                foreach (object tag in _Model.GetChildren(path))
                {
                    TreeNodeAdv n;
                    if (old.TryGetValue(tag, out n))
                        old.Remove(tag);
                    else
                    {
                        n = new TreeNodeAdv(tag) { Parent = parent, Item = new TreeNode() };
                        n.Item.Tag = n;
                    }
                    list.Add(n);
                    // Only the first NodeTextBox and the first NodeIcon in NodeControls are read,
                    // and only to set the TreeNode's text and image. The library's TreeViewAdv
                    // draws every node control in each row.
                    var text = Convert.ToString(NodeControls.OfType<NodeTextBox>().FirstOrDefault()?.GetValue(tag) ?? tag);
                    if (n.Item.Text != text)
                        n.Item.Text = text;
                    var image = NodeControls.OfType<NodeIcon>().FirstOrDefault()?.GetValue(tag) as Image;
                    if (n.Image != image || n.Item.ImageKey == "")
                    {
                        n.Image = image;
                        // Icons go through an ImageList, which resizes them to its ImageSize, 16
                        // by 16 unless changed, whatever NodeIcon.ScaleMode is set to. The
                        // library's NodeIcon draws according to ScaleMode.
                        n.Item.ImageKey = n.Item.SelectedImageKey = ImageKeyOf(image);
                    }
                    SyncChildren(n, n.Item.Nodes, new TreePath(path.FullPath.Concat(new[] { tag }).ToArray()));
                }
            parent.Children = list;
            var keep = new HashSet<TreeNode>(list.Select(n => n.Item));
            for (int i = items.Count - 1; i >= 0; i--)
                if (!keep.Contains(items[i]))
                    items.RemoveAt(i);
            for (int i = 0; i < list.Count; i++)
            {
                var item = list[i].Item;
                if (i < items.Count && items[i] == item)
                    continue;
                if (items.Contains(item))
                    items.Remove(item);
                items.Insert(i, item);
            }
        }

        /// <summary>The image list key of an image: a hash of its pixels, so equal icons share one entry.</summary>
        private string ImageKeyOf(Image image)
        {
            if (image == null)
                return "-";
            using (var bmp = new Bitmap(image, _Images.ImageSize))
            {
                var data = bmp.LockBits(new Rectangle(Point.Empty, bmp.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                var bytes = new byte[data.Stride * data.Height];
                Marshal.Copy(data.Scan0, bytes, 0, bytes.Length);
                bmp.UnlockBits(data);
                using (var md5 = MD5.Create())
                {
                    var key = Convert.ToBase64String(md5.ComputeHash(bytes));
                    if (!_Images.Images.ContainsKey(key))
                        _Images.Images.Add(key, image);
                    return key;
                }
            }
        }

        private void Select(TreeNodeAdv node, Keys modifiers)
        {
            bool multi = SelectionMode == TreeSelectionMode.Multi;
            if (multi && modifiers.HasFlag(Keys.Control))
            {
                if (!_Selection.Remove(node))
                    _Selection.Add(node);
            }
            else if (multi && modifiers.HasFlag(Keys.Shift) && _Anchor != null)
            {
                var rows = _Root.Descendants().Where(IsVisible).ToList();
                int a = rows.IndexOf(_Anchor), b = rows.IndexOf(node);
                _Selection.Clear();
                if (a >= 0)
                    _Selection.AddRange(rows.GetRange(Math.Min(a, b), Math.Abs(a - b) + 1));
                else
                    _Selection.Add(node);
            }
            else
            {
                _Selection.Clear();
                _Selection.Add(node);
            }
            if (!modifiers.HasFlag(Keys.Shift) || _Anchor == null)
                _Anchor = node;
            _Quiet = true;
            base.SelectedNode = _Selection.Contains(node) ? node.Item : _Selection.FirstOrDefault()?.Item;
            _Quiet = false;
            PaintSelection();
        }

        private bool IsVisible(TreeNodeAdv node)
        {
            for (var p = node.Parent; p != _Root; p = p.Parent)
                if (!p.Item.IsExpanded)
                    return false;
            return true;
        }

        private void PaintSelection()
        {
            foreach (var n in _Root.Descendants())
            {
                bool on = _Selection.Contains(n);
                var back = on ? HighlightColorActive : Color.Empty;
                if (n.Item.BackColor != back)
                {
                    n.Item.BackColor = back;
                    n.Item.ForeColor = on ? SystemColors.HighlightText : Color.Empty;
                }
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Flush();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            _InMouse = true;
            base.OnMouseDown(e);
            _InMouse = false;
            var hit = HitTest(e.Location);
            var node = hit.Node?.Tag as TreeNodeAdv;
            _ClickedSelected = null;
            if (node == null || hit.Location == TreeViewHitTestLocations.PlusMinus)
                return;
            if (_Selection.Contains(node) && (e.Button != MouseButtons.Left || ModifierKeys == Keys.None))
                _ClickedSelected = e.Button == MouseButtons.Left ? node : null; // a drag may take the whole selection
            else
                Select(node, e.Button == MouseButtons.Left ? ModifierKeys : Keys.None);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_ClickedSelected != null)
                Select(_ClickedSelected, Keys.None);
            _ClickedSelected = null;
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            if (!_Quiet && !_InMouse && e.Action != TreeViewAction.ByMouse && e.Node != null)
                Select((TreeNodeAdv)e.Node.Tag, Keys.None);
            base.OnAfterSelect(e);
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            if (!_Quiet)
                Expanding?.Invoke(this, new TreeViewAdvEventArgs((TreeNodeAdv)e.Node.Tag));
            base.OnBeforeExpand(e);
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            var node = (TreeNodeAdv)e.Node.Tag;
            _Expanded.Add(node.Tag);
            if (!_Quiet)
                Expanded?.Invoke(this, new TreeViewAdvEventArgs(node));
            base.OnAfterExpand(e);
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            if (!_Quiet)
                Collapsing?.Invoke(this, new TreeViewAdvEventArgs((TreeNodeAdv)e.Node.Tag));
            base.OnBeforeCollapse(e);
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            var node = (TreeNodeAdv)e.Node.Tag;
            if (!_Quiet)
            {
                _Expanded.Remove(node.Tag);
                Collapsed?.Invoke(this, new TreeViewAdvEventArgs(node));
            }
            base.OnAfterCollapse(e);
        }

        protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
        {
            NodeMouseDoubleClick?.Invoke(this, new TreeNodeAdvMouseEventArgs((TreeNodeAdv)e.Node.Tag, e));
            base.OnNodeMouseDoubleClick(e);
        }

        /// <summary>The dragged item is the selection, as a TreeNodeAdv[].</summary>
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            _ClickedSelected = null;
            var node = (e.Item as TreeNode)?.Tag as TreeNodeAdv;
            if (node != null && !_Selection.Contains(node))
                Select(node, Keys.None);
            base.OnItemDrag(new ItemDragEventArgs(e.Button, _Selection.ToArray()));
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.F2 && e.Modifiers == Keys.None)
                NodeControls.OfType<NodeTextBox>().FirstOrDefault()?.BeginEdit();
        }

        /// <summary>Commits an edit through the NodeTextBox, which sets the model node; the tree then re-reads it.</summary>
        protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
        {
            base.OnAfterLabelEdit(e);
            e.CancelEdit = true;
            LabelEdit = false;
            var editor = _Editor;
            _Editor = null;
            if (editor != null && e.Label != null)
                editor.Commit(((TreeNodeAdv)e.Node.Tag).Tag, e.Label);
        }

        private class NodeControlCollection : Collection<NodeControl>
        {
            private readonly TreeViewAdv _Tree;

            public NodeControlCollection(TreeViewAdv tree)
            {
                _Tree = tree;
            }

            protected override void InsertItem(int index, NodeControl item)
            {
                item.Parent = _Tree;
                base.InsertItem(index, item);
            }
        }
    }
}
