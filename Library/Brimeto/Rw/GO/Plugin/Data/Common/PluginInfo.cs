/*
 * Immutable holder of a plugin's display name, unique identifier and version strings, set once by
 * the constructor and exposed read-only through IPluginInfo.
 */
using System;
using Brimeto.Rw.GO.Plugin.Interfaces.Common;

namespace Brimeto.Rw.GO.Plugin.Data.Common
{
    public class PluginInfo : IPluginInfo
    {
        public PluginInfo(string name, string guid, string version)
        {
            this.PluginName = name;
            this.GUID = guid;
            this.Version = version;
        }


        public string PluginName { get; private set; }

        public string GUID { get; private set; }
        public string Version { get; private set; }
    }
}
