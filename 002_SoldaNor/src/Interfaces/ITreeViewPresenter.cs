/*
 * Declares the presenter side of a tree window: it passes on the view's nodes, filter, menu and
 * drag members, adds a default filter, a root-only filter switch and shortcut keys, and raises
 * node double-clicks with its own TreeViewNodeDoubleClickedArgs instead of the view's mouse
 * arguments.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Aga.Controls.Tree;

using SoldaNor.EventClasses;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Presenter of a database tree window.
    /// </summary>
    public interface ITreeViewPresenter : ISystemPresenter
    {
        IEnumerable<TreeNodeAdv> Nodes { get; }

        IEnumerable<TreeNodeAdv> SelectedNodes { get; }

        string FilterText { get; set; }

        string DefaultFilter { get; set; }

        /// <summary>
        /// true if the filter only matches top level names
        /// </summary>
        bool FilterRootOnly { get; set; }

        void Refresh();

        void SelectedNodeBeginEdit();

        void AddMenuItem(string text, EventHandler handler, bool disableOnMultipleSelection = false);

        /// <summary>
        /// Has no counterpart in ITreeView; the callback runs for the given key combination.
        /// </summary>
        void AddShortcutKey(Keys keyCombination, EventHandler callback);

        void SetDefaultMenuItem(string text);

        DragDropEffects DoDragDrop(object data, DragDropEffects allowedEffects);

        event EventHandler<TreeViewNodeDoubleClickedArgs> NodeDoubleClicked;

        event EventHandler<EventArgs> FilterXButtonClicked;

        event EventHandler<NameChangedEventArgs> NodeNameChanged;

        event EventHandler<ItemDragEventArgs> ItemDrag;

        event EventHandler<EventArgs> DeleteClicked;

        event EventHandler<KeyEventArgs> SpecialKeyPressed;
    }
}
