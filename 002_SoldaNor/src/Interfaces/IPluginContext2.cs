using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Represents access object provided to plugin for accessing SQL Editor and event's (button's) subscription
    /// </summary>
    public interface IPluginContext2
    {
        /// <summary>
        /// An updated version of the plugin interface this one is based on that includes
        /// a reference to the docking panel and access to the database
        /// </summary>
        ToolStrip MainMenu { get; }

        /// <summary>
        /// control for hosting other windows
        /// </summary>
        DockPanel DockPanel { get; }

        /// <summary>
        /// expose all the system wide window Views available
        /// </summary>
        ISystemWindow[] SystemWindows { get; }

        /// <summary>
        /// Expose the database proxy so plugins have read / write access to saved queries
        /// </summary>
        IDatabaseProxy Database { get; }

        /// <summary>
        /// the editor commands plugins can run
        /// </summary>
        IASECommand Command { get; }

        /// <summary>
        /// the editor's own presenter and view
        /// </summary>
        PluginNativeInterface NativeInterface { get; }
    };
}
