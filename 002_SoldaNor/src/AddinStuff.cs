/*
 * Holds a list type for plugins and a plugin context that gives a plugin an SQL editor control and
 * a tab width, taken either directly or from an SQL editor presenter's view.
 */
using System.Collections.Generic;

namespace SoldaNor
{
    internal class PluginCollection:List<IPlugin>
    {
    }

    public class EditorContext: IPluginContext
    {
        public int TabWidth { get; set; }
        public SoldaNor.DerivedControls.SQLEditorControl Editor { get { return _Editor; } }
        SoldaNor.DerivedControls.SQLEditorControl _Editor;

        public EditorContext(SoldaNor.DerivedControls.SQLEditorControl editor, int tabWidth)
        {
            _Editor = editor;
            TabWidth = tabWidth;
        }

        public EditorContext(SoldaNor.Interfaces.ISQLEditorPresenter presenter, int tabWidth)
        {
            // The presenter's View must implement ISQLEditorView; otherwise the as-cast yields
            // null and reading Editor throws.
            _Editor = (presenter.View as SoldaNor.Interfaces.ISQLEditorView).Editor;
            TabWidth = tabWidth;
        }
    }
}
