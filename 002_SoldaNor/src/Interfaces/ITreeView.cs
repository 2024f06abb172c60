/*
 * Declares the Queries and Tables tree window as its presenter drives it: the tree model and
 * nodes, filter and window text, switches for name editing and refresh, a context menu, a wait
 * icon, drag start and events for the user's actions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aga.Controls.Tree;

using SoldaNor.EventClasses;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// A filterable tree of database elements (the Queries and Tables windows).
    /// </summary>
    public interface ITreeView : ISystemWindow
    {
        ITreeModel TreeModel { get; set; }

        IEnumerable<TreeNodeAdv> Nodes { get; }

        IEnumerable<TreeNodeAdv> SelectedNodes { get; }

        string WindowText { get; set; }

        string FilterText { get; set; }

        bool NameEditEnabled { get; set; }

        bool RefreshEnabled { get; set; }

        void Refresh();

        /// <summary>
        /// BeginUpdate and EndUpdate bracket a batch of changes to the tree.
        /// </summary>
        void BeginUpdate();

        void EndUpdate();

        void SelectedNodeBeginEdit();

        void AddMenuItem(string text, EventHandler handler, bool disableOnMultipleSelection = false);

        void SetDefaultMenuItem(string text);

        void SetWaitIcon(bool waitIconOn);

        DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects);

        event EventHandler<EventArgs> DeleteClicked;

        event EventHandler<EventArgs> ViewNeedsDisplay;

        /// <summary>
        /// The filter box reports text changes and clicks on its X button as separate events.
        /// </summary>
        event EventHandler<TextChangedEventArgs> FilterTextChanged;

        event EventHandler<EventArgs> FilterXButtonClicked;

        event EventHandler<TreeNodeAdvMouseEventArgs> NodeDoubleClicked;

        event EventHandler<NameChangedEventArgs> NodeNameChanged;

        event EventHandler<ItemDragEventArgs> ItemDrag;

        event EventHandler<KeyEventArgs> SpecialKeyPressed;

        event EventHandler<TreeViewAdvEventArgs> NodeExpanded;
    }
}
