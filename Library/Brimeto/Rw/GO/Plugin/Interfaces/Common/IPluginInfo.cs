using System;

namespace Brimeto.Rw.GO.Plugin.Interfaces.Common
{
    /// <summary>
    /// A plugin must implement this interface to have the basic information
    /// needed.
    /// </summary>
    public interface IPluginInfo
    {
        /// <summary>
        /// Used to get the name of the plugin to identify it
        /// to the user.
        /// </summary>
        string PluginName { get; }

        /// <summary>
        /// Used to get the unique identifier for the plugin.
        /// </summary>
        string GUID { get; }

        /// <summary>
        /// Used to get the plugin version.
        /// </summary>
        string Version { get; }
    } //IPluginInfo
}
