using Brimeto.Rw.GO.Plugin.Interfaces.Psr;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Brimeto.Rw.GO.Plugin.Management.Psr
{
    /// <summary>
    /// Provides a singleton class which loads the PSR client plugins once and keeps them.
    /// It is meant to manage plugins that will be added to Brimeto Business Center by calling DLLs.
    /// </summary>
    public class PsrClientList
    {
        /// <summary>
        /// Created eagerly with the type, so every plugin library is loaded and every plugin
        /// constructed the first time the class is touched, not on the first read of Plugins.
        /// </summary>
        private static readonly PsrClientList INSTANCE = new PsrClientList();
        private const string PSR_PLUGIN_FILE_NAME = "PluginPsr.dll";

        private List<IPsrClientPlugin> _plugins = null;

        /// <summary>
        /// A singleton class must have a static public property that reference the instance so that is the way to get that instance.
        /// </summary>
        public static PsrClientList Instance
        {
            get
            {
                return PsrClientList.INSTANCE;
            }
        }

        /// <summary>
        /// Loads the PSR client plugins found in the application directory and its subdirectories.
        /// </summary>
        private PsrClientList()
        {
            // Plugins are searched relative to the entry assembly's file, not the current working
            // directory.
            string pluginDir = new FileInfo(Assembly.GetEntryAssembly().ManifestModule.FullyQualifiedName).Directory.FullName;
            Dictionary<string, IPsrClientPlugin> pluginList = new Dictionary<string, IPsrClientPlugin>();

            // The leading wildcard accepts any file whose name ends with the plugin file name, so
            // "FooPluginPsr.dll" is picked up as well as "PluginPsr.dll".
            foreach (string assemblyPath in PsrClientList.GetFilesRecursive(pluginDir, "*" + PsrClientList.PSR_PLUGIN_FILE_NAME))
            {
                Assembly assembly = Assembly.LoadFrom(assemblyPath);
                // GetTypes throws if any type in the library cannot be loaded; the types that did
                // load are still examined.
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    if (type.IsClass && !type.IsAbstract)
                    {
                        // Interfaces are matched by full name rather than by type identity, so a
                        // plugin built against its own copy of the contract assembly is still
                        // recognised.
                        if ((from i in type.GetInterfaces() where i.FullName == typeof(IPsrClientPlugin).FullName select i).FirstOrDefault() != null)
                        {
                            // Requires a public parameterless constructor on the plugin class; a
                            // throwing constructor stops the whole load. A plugin whose interface matches
                            // by name only is not the host's type, so it is skipped.
                            IPsrClientPlugin instance = Activator.CreateInstance(type) as IPsrClientPlugin;
                            // The first plugin found with a given GUID wins and later duplicates
                            // are silently dropped, so the order of the file search decides which
                            // one is kept.
                            if (instance != null && !pluginList.ContainsKey(instance.GUID))
                            {
                                pluginList.Add(instance.GUID, instance);
                            }
                        }
                    }
                }
            }

            _plugins = pluginList.Values.ToList();
        }

        /// <summary>
        /// Gets plugins loaded.
        /// </summary>
        public List<IPsrClientPlugin> Plugins
        {
            get
            {
                // The same list instance is handed to every caller, so changes made by one caller
                // are seen by all.
                return _plugins;
            }
        }

        /// <summary>
        /// Gets all files in a directory and its subdirectories with the defined pattern.
        /// </summary>
        /// <param name="path">Init folder.</param>
        /// <param name="searchPattern">Pattern used to filter files.</param>
        /// <returns>Complete path of the files.</returns>
        private static IEnumerable<string> GetFilesRecursive(string path, string searchPattern)
        {
            // Files of a folder come before those of its subfolders, depth first.
            List<string> fileList = new List<string>();

            // add files that matches the pattern only
            foreach (string file in Directory.GetFiles(path, searchPattern))
            {
                fileList.Add(file);
            }
            // recursive call for each subdirectory
            foreach (string subDirectory in Directory.GetDirectories(path))
            {
                foreach (string file in PsrClientList.GetFilesRecursive(subDirectory, searchPattern))
                {
                    fileList.Add(file);
                }
            }
            return fileList;
        }
    }
}
