/*
 * Plugin contract that adds a string-in, string-out configuration call and an export that returns
 * an IExportInformation result.
 */
using Brimeto.Rw.GO.Plugin.Interfaces.Common;

namespace Brimeto.Rw.GO.Plugin.Interfaces.Psr
{
    public interface IPsrClientPlugin : IPluginInfo
    {
        string Configuration(string configurationString);

        IExportInformation RunPsrExport(IPsrJob job, string configurationString, string projectPath);
    }
}
