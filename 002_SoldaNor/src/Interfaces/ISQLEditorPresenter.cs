using System;
using System.Security.Permissions;
using System.Windows.Forms;

using SoldaNor.EventClasses;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// specifies the actions a SQL editor window should support 
    /// </summary>
    public interface ISQLEditorPresenter : IPresenter
    {
        /// <summary>
        /// a string name for the editor. the name identifies the editor, changing it will cause a
        /// brand new editor instance to be created for the save query.
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// a string SQL statement for the editor to contain
        /// </summary>
        string SQL { get; set; }

        /// <summary>
        /// true if the user has changed the sql or title
        /// </summary>
        bool IsModified { get; set; }

        /// <summary>
        /// true if the query is about to be deleted
        /// </summary>
        bool DeletingQuery { get; set; }

        /// <summary>
        /// object that is bound to the editor and has all the properties about a saved query
        /// that need to be saved in case they are interesting.
        /// </summary>
        IQueryPropertyValues QueryProperties { get; set; }

        /// <summary>
        /// Cause the control to undo the last action
        /// </summary>
        void Undo();

        /// <summary>
        /// Cause the control to redo the last undone action
        /// </summary>
        void Redo();

        /// <summary>
        /// prepend each of the selected lines with a SQL comment. if the lines are already
        /// commented the lines will be uncommented if toggleComments is true
        /// </summary>
        /// <param name="toggleComments">if true lines will be uncommented if they are already commented</param>
        void CommentSelectedLines(bool toggleComments);

        /// <summary>
        /// remove the comment from the front of each selected line
        /// </summary>
        void UncommentSelectedLines();

        /// <summary>
        /// Close the document window
        /// </summary>
        void Close();

        /// <summary>
        /// insert the specified text into the current document
        /// </summary>
        /// <param name="text">text to insert</param>
        void InsertText(string text);

        /// <summary>
        /// show the find pane of the editor
        /// </summary>
        void ShowFind();

        /// <summary>
        /// show the find replace text of the editor
        /// </summary>
        void ShowFindReplace();

        /// <summary>
        /// Event fires in response to a save request in the view
        /// </summary>
        event EventHandler<EventArgs> SaveClicked;
        
        /// <summary>
        /// Event fires in response to find button clicked in the view
        /// </summary>
        event EventHandler<EventArgs> FindClicked;

        /// <summary>
        /// Event fires in response to find / replace button clicked in the view
        /// </summary>
        event EventHandler<EventArgs> FindReplaceClicked;

        /// <summary>
        /// Event that fires in response to undo button clicked in the view
        /// </summary>
        event EventHandler<EventArgs> UndoClicked;

        /// <summary>
        /// Event that fires in response to redo button clicked in teh view
        /// </summary>
        event EventHandler<EventArgs> RedoClicked;

        /// <summary>
        /// Event the fires in response to the Run button being clicked
        /// </summary>
        event EventHandler<EventArgs> RunClicked;

        /// <summary>
        /// type event fires in response to the comment or uncomment button clicked
        /// </summary>
        event EventHandler<EventArgs> CommentClicked;

        /// <summary>
        /// event that fires in response to the uncomment button being clicked
        /// </summary>
        event EventHandler<EventArgs> UncommentClicked;

        /// <summary>
        /// event fires in response to rename query button clicked in the view
        /// </summary>
        event EventHandler<EventArgs> RenameClicked;

        /// <summary>
        /// event that fires in response to the properites button being clicked
        /// </summary>
        event EventHandler<EventArgs> PropertiesClicked;

        /// <summary>
        /// event that fires in response to the close button being clicked
        /// </summary>
        event EventHandler<EventArgs> CloseClicked;

        /// <summary>
        /// event that fires in response to the close all but this button being clicked
        /// </summary>
        event EventHandler<EventArgs> CloseAllButThisClicked;

        /// <summary>
        /// event fires when a datagrid list item is dropped on the editor editing area
        /// </summary>
        event EventHandler<DragEventArgs> DragDrop;
    }
}
