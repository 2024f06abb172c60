using System;

namespace SoldaNor.Classes
{
    /// <summary>
    /// A plug-in file that could not be loaded; the inner exception says why.
    /// </summary>
    public class LoadPluginException : Exception
    {
        public LoadPluginException(string message, string pluginName, Exception innerException) : base(message, innerException)
        {
            PluginName = pluginName;
        }

        public string PluginName { get; private set; }
    }
}
