/*
 * A document tab that holds one SQL editor control, filling the tab. Every command on its menu is
 * raised as MenuButtonClicked, carrying its InterfaceButton. A drop on the editor is passed on as
 * CompleteDrop. Handling both is left to whoever subscribes.
 */
using System;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

using SoldaNor.DerivedControls;
using SoldaNor.EventClasses;
using SoldaNor.Interfaces;

namespace SoldaNor.DockWindows
{
    /// <summary>
    /// A document tab holding one SQL editor. The tab's menu, also the editor's context menu,
    /// reports the chosen command as MenuButtonClicked.
    /// </summary>
    public class SQLEditorView : ToolWindow, ISQLEditorView
    {
        private SQLEditorControl _Editor;

        public SQLEditorView(ISQLEditorControl editor)
        {
            // The cast needs the concrete SQLEditorControl; any other ISQLEditorControl throws
            // InvalidCastException.
            _Editor = (SQLEditorControl)editor;
            _Editor.Dock = DockStyle.Fill;
            // Drops are forwarded with the editor's own DragEventArgs, so subscribers see the
            // dropped data and can set the effect.
            _Editor.DragDrop += (s, e) => OnCompleteDrop(e);
            Controls.Add(_Editor);

            TabPageContextMenuStrip = new ContextMenuStrip();
            AddMenuItem("Save", InterfaceButton.Save, Keys.Control | Keys.S);
            AddMenuItem("Run", InterfaceButton.Run, Keys.Control | Keys.R);
            AddMenuItem("Rename...", InterfaceButton.Rename, Keys.None);
            AddMenuItem("Properties...", InterfaceButton.Properties, Keys.None);
            TabPageContextMenuStrip.Items.Add(new ToolStripSeparator());
            AddMenuItem("Undo", InterfaceButton.Undo, Keys.None);
            AddMenuItem("Redo", InterfaceButton.Redo, Keys.None);
            AddMenuItem("Comment", InterfaceButton.Comment, Keys.Control | Keys.Q);
            AddMenuItem("Uncomment", InterfaceButton.Uncomment, Keys.Control | Keys.Shift | Keys.Q);
            AddMenuItem("Find...", InterfaceButton.Find, Keys.Control | Keys.F);
            AddMenuItem("Find/Replace...", InterfaceButton.FindReplace, Keys.Control | Keys.H);
            TabPageContextMenuStrip.Items.Add(new ToolStripSeparator());
            AddMenuItem("Close", InterfaceButton.Close, Keys.None);
            AddMenuItem("Close All But This", InterfaceButton.CloseAllButThis, Keys.None);
            // The strip is assigned after all items are added, and the same strip serves as the
            // editor's right-click menu, so both routes raise the same events.
            _Editor.ContextMenuStrip = TabPageContextMenuStrip;
        }

        private void AddMenuItem(string text, InterfaceButton button, Keys shortcutKeys)
        {
            // The lambda captures button, so each item reports its own command, and each click
            // builds new event args.
            ToolStripMenuItem item = new ToolStripMenuItem(text, null, (s, e) => OnMenuButtonClicked(new MainMenuButtonClickedArgs(button)));
            // Keys.None leaves the item without a shortcut.
            item.ShortcutKeys = shortcutKeys;
            TabPageContextMenuStrip.Items.Add(item);
        }

        public SQLEditorControl Editor
        {
            get { return _Editor; }
        }

        /// <summary>
        /// The title is the text shown on the document tab.
        /// </summary>
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }

        public void InsertText(string text)
        {
            _Editor.InsertText(text);
        }

        public event EventHandler<MainMenuButtonClickedArgs> MenuButtonClicked;
        protected void OnMenuButtonClicked(MainMenuButtonClickedArgs args)
        {
            // With no subscriber, the click is ignored.
            if (MenuButtonClicked != null)
                MenuButtonClicked(this, args);
        }

        public event EventHandler<DragEventArgs> CompleteDrop;
        protected void OnCompleteDrop(DragEventArgs args)
        {
            if (CompleteDrop != null)
                CompleteDrop(this, args);
        }
    }
}
