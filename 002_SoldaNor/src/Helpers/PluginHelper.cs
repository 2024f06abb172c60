/*
 * Resolves assembly load requests that the runtime could not satisfy, with a signature that fits
 * the AppDomain assembly-resolve event. A request for SoldaNor is answered by simple name from
 * what is already loaded. Any other request is first matched against loaded assemblies by full
 * name, then looked up as a file beside the executing assembly or one directory above it. Any
 * exception ends in a null result, which leaves the runtime to report the load failure.
 */
using System;
using System.IO;
using System.Reflection;
using System.Linq;

namespace SoldaNor.Helpers
{
    public static class PluginHelper
    {
        private static string AssmName(string assm)
        {
            var assmName = new AssemblyName(assm)
            {
                CultureInfo = null
            };

            return assmName.FullName;
        }

        public static System.Reflection.Assembly PluginAssemblyResolver(object sender, ResolveEventArgs args)
        {
            try
            {
                Assembly LoadedAssembly = null;
                AssemblyName reqAssm = new AssemblyName(args.Name);
                string reqName = reqAssm.Name;
                // SoldaNor matches on simple name only, so whatever version is loaded answers the
                // request, and null comes back if none is loaded.
                if (reqAssm.Name == "SoldaNor")
                {
                    return AppDomain.CurrentDomain.GetAssemblies().Where(i =>
                    {
                        AssemblyName assm = new AssemblyName(i.FullName);
                        return assm.Name == reqAssm.Name;
                    }).FirstOrDefault();
                }

                LoadedAssembly = AppDomain.CurrentDomain.GetAssemblies().Where(i => AssmName(i.FullName) == AssmName(args.Name)).FirstOrDefault();
                if (LoadedAssembly != null)
                {
                    return LoadedAssembly;
                }

                var basedir = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string assemblyname = string.Empty;
                // Path.GetExtension treats any last dot as an extension, so "Foo" becomes
                // "Foo.dll", "Foo.dll" stays as is, and "Foo.Bar" becomes "Foo.Bar.dll".
                string assmExt = Path.GetExtension(reqAssm.Name.ToLower());
                if (!(new[] { ".dll", ".resources" }.Any(ext => assmExt.Equals(ext, StringComparison.CurrentCultureIgnoreCase))))
                {
                    assemblyname = reqAssm.Name + ".dll";
                }
                else
                {
                    assemblyname = reqAssm.Name;
                }

                // look in base directory first
                if (!File.Exists(System.IO.Path.Combine(basedir, assemblyname)))
                {
                    // Only one level up is searched before giving up.
                    basedir = Directory.GetParent(basedir).FullName;
                    if (!File.Exists(System.IO.Path.Combine(basedir, assemblyname)))
                    {
                        return null;
                    }
                }
                LoadedAssembly = Assembly.UnsafeLoadFrom(System.IO.Path.Combine(basedir, assemblyname));
                return LoadedAssembly;
            }
            catch
            {
                return null;
            }
        }

        private static System.Collections.Generic.List<string> _LoadedAssemblies = new System.Collections.Generic.List<string>();
    }
}
