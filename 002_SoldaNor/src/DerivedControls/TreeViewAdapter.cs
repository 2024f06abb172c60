namespace SoldaNor.DerivedControls
{
    using Aga.Controls.Tree;
    using System.Collections.ObjectModel;
    using System.Windows.Forms;

    /// <summary>
    /// This class is a work-around for a lack of documentation for AGA.Controls.
    /// The linked article shows the base TreeViewAdv (which is deprecated in the
    /// Nuget package), and displays it with this property
    ///
    /// treeViewAdv1.Model = treeModel1;
    ///
    /// from which documentation for the Model object can be found. From there it's
    /// easy to see which properties are deprecated and can be accessed with the 
    /// simpler names.
    /// http://www.codeproject.com/Articles/16009/A-Customizable-Tree-View?msg=3850605#xx3850605xx
    /// 
    /// </summary>
    internal class TreeViewAdapter : TreeViewAdv
    {
        public ImageList ImageList { get; set; }

        public Collection<Node> Nodes => (this.Model as TreeModel).Nodes;
        public TreeViewAdapter() : base()
        {
            TreeModel model = new TreeModel();
            model.NodesInserted += Model_NodesInserted;
            Model = model;
        }

        /// <summary>
        /// Any insert reapplies images to the whole tree from the root down.
        /// </summary>
        private void Model_NodesInserted(object sender, TreeModelEventArgs e)
        {
            SetNodeImages((this.Model as TreeModel).Nodes);
        }

        private void SetNodeImages(Collection<Node> nodes)
        {
            // Every node in the model must be a TreeViewNode, or the cast throws.
            foreach (TreeViewNode n in nodes)
            {
                SetNodeImages(n.Nodes);
                // ImageList must be set and ImageIndex must be valid for it before nodes are
                // inserted.
                n.Image = ImageList.Images[n.ImageIndex];
            }
        }
    }
}
