// Stand-in for Aga.Controls.Tree.NodeControls: NodeIcon and NodeTextBox, the parts of a TreeViewAdv row.
using System;

namespace Aga.Controls.Tree.NodeControls
{
    /// <summary>A part of each row, showing the model node's property named DataPropertyName.</summary>
    public abstract class NodeControl
    {
        public string DataPropertyName { get; set; }
        public int LeftMargin { get; set; }
        public object ParentColumn { get; set; }
        public TreeViewAdv Parent { get; internal set; }

        internal object GetValue(object node) => node?.GetType().GetProperty(DataPropertyName ?? "")?.GetValue(node);
    }

    /// <summary>Shows the node's image.</summary>
    public class NodeIcon : NodeControl
    {
        public ImageScaleMode ScaleMode { get; set; }
    }

    /// <summary>Shows the node's text; with EditEnabled the text can be edited in place.</summary>
    public class NodeTextBox : NodeControl
    {
        public bool EditEnabled { get; set; }
        public bool IncrementalSearchEnabled { get; set; }

        /// <summary>Raised after an edit is committed and the node's property set.</summary>
        public event EventHandler<LabelEventArgs> LabelChanged;

        /// <summary>Starts editing the selected node's label.</summary>
        public void BeginEdit()
        {
            if (EditEnabled)
                Parent?.BeginEdit(this);
        }

        internal void Commit(object subject, string label)
        {
            var old = Convert.ToString(GetValue(subject));
            if (label == old)
                return;
            subject.GetType().GetProperty(DataPropertyName).SetValue(subject, label);
            LabelChanged?.Invoke(this, new LabelEventArgs(subject, old, label));
        }
    }

    public class LabelEventArgs : EventArgs
    {
        public LabelEventArgs(object subject, string oldLabel, string newLabel)
        {
            Subject = subject;
            OldLabel = oldLabel;
            NewLabel = newLabel;
        }

        public object Subject { get; }
        public string OldLabel { get; }
        public string NewLabel { get; }
    }
}
