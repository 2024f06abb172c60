using System;
using System.Collections;
using System.Linq;
using Aga.Controls.Tree;

namespace SoldaNor.Classes
{
    /// <summary>
    /// The tree presenters' model: a tree model that shows, on every level, only the nodes its
    /// <see cref="Filter"/> accepts.
    /// </summary>
    public class FilteredTreeModel : TreeModel
    {
        /// <summary>
        /// Decides which nodes are shown; null shows them all. It runs whenever the tree reads the
        /// children, so whatever it depends on must be ready before nodes are added.
        /// </summary>
        public Predicate<Node> Filter { get; set; }

        /// <summary>
        /// The children of the path that pass the filter, copied so the tree can read them while a
        /// background column load adds nodes.
        /// </summary>
        public override IEnumerable GetChildren(TreePath treePath)
        {
            var filter = Filter;
            var children = base.GetChildren(treePath).Cast<Node>().ToList();
            if (filter != null)
                children.RemoveAll(n => !filter(n));
            return children;
        }

        /// <summary>
        /// Tells the tree to re-read the model, for example after the filter's terms changed.
        /// </summary>
        public void Refresh()
        {
            OnStructureChanged(TreePath.Empty);
        }
    }
}
