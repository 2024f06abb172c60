using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Holds the main menu, dock panel, system windows and database handed to plug-ins.
    /// </summary>
    class PluginContext2 : IPluginContext2
    {
		#region IPluginContext2 Members

		public ToolStrip MainMenu { get; set; }

		public DockPanel DockPanel { get; set; }

		public ISystemWindow[] SystemWindows { get; set; }

		public IDatabaseProxy Database { get; set; }

		public IASECommand Command { get; set; }

		public PluginNativeInterface NativeInterface { get; } = new PluginNativeInterface();

		#endregion
	}

	/// <summary>
	/// The editor's own presenter and view, for plugins that need more than the commands.
	/// </summary>
	public class PluginNativeInterface
	{
		public IEditor2Presenter RawEditorPresenter { get; set; }

		public IView RawEditorView { get; set; }
	}
}
