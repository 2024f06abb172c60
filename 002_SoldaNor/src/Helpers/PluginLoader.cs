/*
 * Creates plugin objects from every .dll found directly in a "plugins" folder next to the
 * executing assembly. Errors from a single file are collected into the caller's list, so the
 * remaining files are still loaded.
 */
using SoldaNor.Classes;
using System;
using System.IO;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;

namespace SoldaNor.Helpers
{
    internal static class PluginLoader
    {
        public static string PluginPath
        {
            get
            {
                return Path.Combine(Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName, "plugins");
            }
        }

        /// <summary>
        /// Returns one instance per public-or-not type assignable to PluginType that is not abstract
        /// and has a public parameterless constructor.
        /// </summary>
        public static List<PluginType> LoadPlugins<PluginType>(List<Exception> pluginExceptions)
        {
            var items = new List<PluginType>();

            // Matches the extension regardless of case and searches subfolders not at all; a
            // missing plugins folder throws here, outside the try, so it reaches the caller.
            foreach (var file in Directory.EnumerateFiles(PluginPath).Where(i => i.ToLower().EndsWith(".dll")))
            {
                try
                {
                    Assembly assem = Assembly.LoadFrom(file);
                    // GetTypes throws if some types cannot load, which skips the whole file.
                    foreach (var type in assem.GetTypes())
                    {
                        if (typeof(PluginType).IsAssignableFrom(type))
                        {
                            if (!type.IsAbstract && type.GetConstructor(new Type[0]) != null)
                            {
                                // Constructor exceptions land in the catch, but instances already
                                // added from the same file stay in the list.
                                var item = (PluginType)assem.CreateInstance(type.FullName);
                                if (item != null)
                                {
                                    items.Add(item);
                                }
                            }
                        }
                    }
                }
                catch(Exception exc)
                {
                    // The file path is recorded, so pluginExceptions must be non-null whenever a
                    // file fails.
                    var excPlugin = new LoadPluginException("Plugin exception", file, exc);
                    pluginExceptions.Add(excPlugin);
                }
            }

            return items;
        }
    }
}
