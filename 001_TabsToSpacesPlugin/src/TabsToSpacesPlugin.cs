/*
 * Adds an editor command, with no shortcut key and no options, that expands the tabs in each
 * line's leading indentation into spaces of the context's tab width. The caret and scroll position
 * are kept where they were.
 */
using System;
using System.Windows.Forms;
using ScintillaNET;
using SoldaNor;

namespace TabsToSpacesPlugin
{
    public class TabsToSpacesPlugin : IPlugin
    {
        public string Name
        {
            get { return "Convert Tabs To Spaces"; }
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
            dynamic viewPos = StaticLogic.SaveViewPosition(context.Editor);
            // The whole document is replaced in a single assignment. The caret is then recovered
            // from its saved screen point, so it lands near the same visual spot rather than at
            // the same character offset.
            context.Editor.Text = StaticLogic.ConvertTabsToSpaces(context.Editor.Text, context.TabWidth);
            StaticLogic.RestoreViewPosition(context.Editor, viewPos);
        }
    }
}
