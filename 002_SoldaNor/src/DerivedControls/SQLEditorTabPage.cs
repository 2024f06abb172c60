/*
 * Holds one SQL editor per tab, filling the page and accepting dropped text. Initialize reads
 * SQLEditor, so the lazily created editor exists as soon as the page is built. The editor's
 * ModifiedChanged is re-raised as SQLEditorModified with this page as sender. Dispose clears
 * subscribers and disposes the editor once.
 */
namespace SoldaNor.DerivedControls
{
    using SoldaNor.UserControls;
    using Ninject;
    using System;
    using System.Windows.Forms;

    internal sealed class SQLEditorTabPage : TabPage
    {
        private bool _Disposed = false;
        private QueryPropertyValues _QueryProperties;
        internal event EventHandler SQLEditorModified;
        /// <summary>
        /// Creates the editor through its parameterless constructor on first access, which happens
        /// inside Initialize.
        /// </summary>
        private Lazy<SQLEditorControl> _SQLEditor = new Lazy<SQLEditorControl>();

        internal SQLEditorTabPage() : base()
        {
            Initialize();
        }

        internal SQLEditorTabPage(string Text) : base(Text)
        {
            Initialize();
        }

        private void Initialize()
        {
            this.Controls.Add(SQLEditor);
            SQLEditor.ModifiedChanged += Scintilla_ModifiedChanged;
            // Inside SQLEditorTabControl, index 0 is the "Close" image, the only one in that
            // control's list.
            ImageIndex = 0;
            SQLEditor.Dock = DockStyle.Fill;
            SQLEditor.AllowDrop = true;

            SQLEditor.DragDrop += SQLEditor_DragDrop;
        }

        private void SQLEditor_DragDrop(object sender, DragEventArgs e)
        {
            // Dropped data is read as a string and inserted, then focus returns to the editor.
            SQLEditor.InsertText(e.Data.GetData(typeof(string)) as string);
            SQLEditor.Focus();
        }

        private void OnSQLEditorModified(EventArgs e)
        {
            SQLEditorModified?.Invoke(this, e);
        }

        private void Scintilla_ModifiedChanged(object sender, EventArgs e)
        {
            OnSQLEditorModified(e);
        }

        internal SQLEditorControl SQLEditor => _SQLEditor.Value;

        internal QueryPropertyValues QueryProperties { get => _QueryProperties; set => _QueryProperties = value; }

        protected override void Dispose(bool disposing)
        {
            if (!_Disposed)
            {
                if (disposing)
                {
                    if (_SQLEditor != null)
                    {
                        if (SQLEditorModified != null)
                        {
                            // Removes every subscriber so listeners are not kept alive by this
                            // page.
                            foreach (EventHandler d in SQLEditorModified.GetInvocationList())
                            {
                                SQLEditorModified -= d;
                            }
                        }

                        SQLEditor.Dispose();
                    }
                }
                base.Dispose(disposing);
                _Disposed = true;
            }
        }
    }
}
