/*
 * Adds image indexes to the tree node type so TreeViewAdapter can assign each node its image, and
 * gives Collection<Node> helpers to add a TreeViewNode from text and index or to add an array of
 * them.
 */
namespace SoldaNor.DerivedControls
{
    using System.Collections.ObjectModel;
    using Aga.Controls.Tree;

    internal class TreeViewNode : Node
    {
        public int ImageIndex { get; set; }
        public int SelectedImageIndex { get; set; }


        public TreeViewNode() : base()
        {
        }

        public TreeViewNode(string text) : base(text)
        {
        }

        /// <summary>
        /// Children are added through the AddRange extension below, so a null array throws when it
        /// is enumerated.
        /// </summary>
        public TreeViewNode(string text, int imageIndex, int selectedImageIndex,
            TreeViewNode[] children)
        {
            Text = text;
            ImageIndex = imageIndex;
            SelectedImageIndex = selectedImageIndex;
           this.Nodes.AddRange(children);
        }
    }

    internal static class TreeViewAdapterExtensions
    {
        /// <summary>
        /// Sets the normal and selected indexes to the same value and returns the node so callers
        /// can add children to it.
        /// </summary>
        public static TreeViewNode Add(this Collection<Node> nodes, string key,
            string text, int imageIndex)
        {
            TreeViewNode newNode = new TreeViewNode(text);
            newNode.ImageIndex = imageIndex;
            newNode.SelectedImageIndex = imageIndex;
            nodes.Add(newNode);
            return newNode;
        }

        public static void AddRange(this Collection<Node> nodes, TreeViewNode[] nodesToAdd)
        {
            foreach (TreeViewNode t in nodesToAdd)
            {
                nodes.Add(t);
            }
        }
    }
}
