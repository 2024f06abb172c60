using System.Windows.Forms;

namespace SoldaNor
{
    /// <summary>
    /// A plugin listed in the Tools menu that acts on the active editor.
    /// </summary>
    public interface IPlugin
    {
        /// <summary>
        /// menu text
        /// </summary>
        string Name { get; }

        Keys ShortcutKeys { get; }

        /// <summary>
        /// object edited on the plugin's options tab, or null
        /// </summary>
        object Options { get; }

        void PerformAction(IPluginContext context);
    }
}
