/*
 * Queries tree presenter: to the tree presenter it adds the selected query nodes and the adding,
 * deleting and renaming of a node for a QueryElement.
 */
using System.Collections.Generic;
using Aga.Controls.Tree;

using SoldaNor.Classes;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of the saved queries tree.
    /// </summary>
    public interface IQueryPresenter : ITreeViewPresenter
    {
        IEnumerable<TreeNodeAdv> SelectedQueries { get; }

        void AddNode(QueryElement query);

        void DeleteNode(QueryElement query);

        void RenameNode(QueryElement oldQuery, QueryElement newQuery);
    }
}
