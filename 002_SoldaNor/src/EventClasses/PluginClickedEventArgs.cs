/*
 * Event data carrying one plugin, set at construction.
 */
using System;

namespace SoldaNor.EventClasses
{
	public class PluginClickedEventArgs : EventArgs
	{
		public IPlugin Plugin { get; set; }
		public PluginClickedEventArgs(IPlugin plugin)
		{
			Plugin = plugin;
		}
	}
}
