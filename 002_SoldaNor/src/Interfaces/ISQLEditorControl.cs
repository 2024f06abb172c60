using ScintillaNET;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// The text editing services an SQL editor tab needs from its editor control.
    /// </summary>
    public interface ISQLEditorControl
    {
        /// <summary>
        /// the SQL text in the control
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// true if the text changed since the last save point
        /// </summary>
        bool Modified { get; set; }

        /// <summary>
        /// the find / replace component of the control
        /// </summary>
        FindReplace FindReplace { get; }

        /// <summary>
        /// replace the whole text, making it the unmodified baseline unless isModified is true
        /// </summary>
        void SetText(string text, bool isModified = false);

        void Undo();

        void Redo();

        /// <summary>
        /// prefix each selected line with an SQL comment; with toggleComments, commented lines are uncommented
        /// </summary>
        void CommentSelectedLines(bool toggleComments);

        /// <summary>
        /// remove the SQL comment from the front of each selected line
        /// </summary>
        void UncommentSelectedLines();

        /// <summary>
        /// insert text at the caret
        /// </summary>
        void InsertText(string text);

        /// <summary>
        /// mark the current text as saved, clearing Modified
        /// </summary>
        void SetSavePoint();

        /// <summary>
        /// forget the undo history
        /// </summary>
        void EmptyUndoBuffer();

        bool Focus();
    }
}
