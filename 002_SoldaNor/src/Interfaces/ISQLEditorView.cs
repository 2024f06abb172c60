using System;
using System.Windows.Forms;

using SoldaNor.DerivedControls;
using SoldaNor.EventClasses;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// A document tab holding one SQL editor.
    /// </summary>
    public interface ISQLEditorView : IDockView
    {
        /// <summary>
        /// the name shown on the tab
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// the editor control of the tab
        /// </summary>
        SQLEditorControl Editor { get; }

        /// <summary>
        /// insert text at the caret
        /// </summary>
        void InsertText(string text);

        /// <summary>
        /// a command was chosen on the tab's menu
        /// </summary>
        event EventHandler<MainMenuButtonClickedArgs> MenuButtonClicked;

        /// <summary>
        /// text was dropped on the editor
        /// </summary>
        event EventHandler<DragEventArgs> CompleteDrop;
    }
}
