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

		#endregion
	}
}
