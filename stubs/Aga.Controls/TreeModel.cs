// Stand-in for Aga.Controls.Tree's model: ITreeModel, TreeModel, Node, TreePath, TreeModelEventArgs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace Aga.Controls.Tree
{
    /// <summary>A tree a TreeViewAdv shows: the children of a path, and change events.</summary>
    public interface ITreeModel
    {
        /// <summary>
        /// The library's ITreeModel also has IsLeaf(TreePath); this stub's has none, so the stub
        /// TreeViewAdv walks GetChildren for every node and treats a node as a leaf only when
        /// GetChildren yields nothing.
        /// </summary>
        IEnumerable GetChildren(TreePath treePath);
        event EventHandler<TreeModelEventArgs> NodesChanged;
        event EventHandler<TreeModelEventArgs> NodesInserted;
        event EventHandler<TreeModelEventArgs> NodesRemoved;
        event EventHandler<TreeModelEventArgs> StructureChanged;
    }

    /// <summary>The model nodes from a top-level node down; empty for the root.</summary>
    public class TreePath
    {
        public static readonly TreePath Empty = new TreePath();

        public TreePath(params object[] path)
        {
            FullPath = path;
        }

        public object[] FullPath { get; }

        public object LastNode => FullPath.Length == 0 ? null : FullPath[FullPath.Length - 1];

        public bool IsEmpty() => FullPath.Length == 0;
    }

    /// <summary>What changed: the parent's path, and the children with their indices.</summary>
    public class TreeModelEventArgs : EventArgs
    {
        public TreeModelEventArgs(TreePath path, int[] indices, object[] children)
        {
            Path = path;
            Indices = indices;
            Children = children;
        }

        public TreePath Path { get; }
        public int[] Indices { get; }
        public object[] Children { get; }
    }

    /// <summary>A model node; changes to its text, image or children raise its model's events.</summary>
    public class Node
    {
        private string _Text;
        private Image _Image;
        internal TreeModel _Model; // set on a model's root only

        public Node() : this(string.Empty) { }

        public Node(string text)
        {
            _Text = text;
            Nodes = new NodeCollection(this);
        }

        public Collection<Node> Nodes { get; }
        public Node Parent { get; private set; }
        public object Tag { get; set; }

        public string Text
        {
            get { return _Text; }
            set { _Text = value; NotifyChanged(); }
        }

        public Image Image
        {
            get { return _Image; }
            set { _Image = value; NotifyChanged(); }
        }

        public override string ToString() => Text;

        private TreeModel Model
        {
            get
            {
                var n = this;
                while (n.Parent != null)
                    n = n.Parent;
                return n._Model;
            }
        }

        private void NotifyChanged()
        {
            if (Parent != null)
                Model?.Raise(TreeModel.Change.Changed, Parent, Parent.Nodes.IndexOf(this), this);
        }

        /// <summary>Children; sets their Parent and tells the model.</summary>
        private class NodeCollection : Collection<Node>
        {
            private readonly Node _Owner;

            public NodeCollection(Node owner)
            {
                _Owner = owner;
            }

            protected override void InsertItem(int index, Node item)
            {
                item.Parent = _Owner;
                base.InsertItem(index, item);
                _Owner.Model?.Raise(TreeModel.Change.Inserted, _Owner, index, item);
            }

            protected override void RemoveItem(int index)
            {
                var item = this[index];
                base.RemoveItem(index);
                item.Parent = null;
                _Owner.Model?.Raise(TreeModel.Change.Removed, _Owner, index, item);
            }

            protected override void SetItem(int index, Node item)
            {
                this[index].Parent = null;
                item.Parent = _Owner;
                base.SetItem(index, item);
                _Owner.Model?.Raise(TreeModel.Change.Structure, _Owner, index, item);
            }

            protected override void ClearItems()
            {
                foreach (var n in this)
                    n.Parent = null;
                base.ClearItems();
                _Owner.Model?.Raise(TreeModel.Change.Structure, _Owner, -1, null);
            }
        }
    }

    /// <summary>A tree of <see cref="Node"/>s under an invisible root whose text is empty.</summary>
    public class TreeModel : ITreeModel
    {
        internal enum Change { Changed, Inserted, Removed, Structure }

        private readonly Node _Root = new Node();

        public TreeModel()
        {
            _Root._Model = this;
        }

        public Collection<Node> Nodes => _Root.Nodes;

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;
        public event EventHandler<TreeModelEventArgs> StructureChanged;

        public virtual IEnumerable GetChildren(TreePath treePath)
        {
            return treePath.IsEmpty() ? _Root.Nodes : ((Node)treePath.LastNode).Nodes;
        }

        public TreePath GetPath(Node node)
        {
            var path = new List<object>();
            for (; node != null && node != _Root; node = node.Parent)
                path.Insert(0, node);
            return new TreePath(path.ToArray());
        }

        /// <summary>Raises StructureChanged: everything under the path may have changed.</summary>
        protected void OnStructureChanged(TreePath path)
        {
            StructureChanged?.Invoke(this, new TreeModelEventArgs(path, new int[0], new object[0]));
        }

        internal void Raise(Change change, Node parent, int index, Node child)
        {
            var path = GetPath(parent);
            if (change == Change.Structure)
            {
                OnStructureChanged(path);
                return;
            }
            var handler = change == Change.Changed ? NodesChanged : change == Change.Inserted ? NodesInserted : NodesRemoved;
            handler?.Invoke(this, new TreeModelEventArgs(path, new[] { index }, new object[] { child }));
        }
    }
}
