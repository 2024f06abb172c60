namespace SoldaNor.Interfaces
{
    /// <summary>
    /// Represents mechanism that allows to create miltipe plugins on single dll
    /// </summary>
    public interface IPlugin2
    {
        /// <summary>
        /// Gets the name of the plugin.
        /// </summary>
        /// <value>
        /// The name of the plugin.
        /// </value>
        string Name { get; }

        /// <summary>
        /// This method is called each time plugin is activated.
        /// </summary>
        /// <param name="context">Context object that provides access to Database, Window test and MenuItems/toolbar items    </param>
        void Initialize(IPluginContext2 context);

        /// <summary>
        /// This method is called each time plugin is unloaded.
        /// </summary>
        void Unload();
    }
}
