/*
 * Adds an editor command, with no shortcut key and no options, that rewrites the whole document so
 * that each line's leading indentation uses tabs. The caret and scroll position are kept around
 * the text replacement.
 */
using System;
using System.Windows.Forms;
using ScintillaNET;
using SoldaNor;

namespace TabsToSpacesPlugin
{
    public class SpacesToTabsPlugin : IPlugin
    {
        public string Name
        {
            get { return "Convert Spaces to Tabs"; }
        }

        public Keys ShortcutKeys
        {
            get { return Keys.None; }
        }

        public object Options
        {
            get { return null; }
        }

        public void PerformAction(IPluginContext context)
        {
            // The view is captured before Text is replaced so that it can be put back afterwards.
            // Conversion uses the context's tab width, so the same width must apply to both the
            // save and the rewrite.
            dynamic viewPos = StaticLogic.SaveViewPosition(context.Editor);
            context.Editor.Text = StaticLogic.ConvertSpacesToTabs(context.Editor.Text, context.TabWidth);
            StaticLogic.RestoreViewPosition(context.Editor, viewPos);
        }
    }
}
