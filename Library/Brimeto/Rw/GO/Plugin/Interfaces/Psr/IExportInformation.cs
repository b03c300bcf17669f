namespace Brimeto.Rw.GO.Plugin.Interfaces.Psr
{
    /// <summary>
    /// Return information by a plugin to Brimeto Business Center.
    /// </summary>
    public interface IExportInformation
    {
        /// <summary>
        /// Returns if a PSR export was successful or not.
        /// </summary>
        bool ExportSucceeded { get; }

        /// <summary>
        /// Provides information about the PSR export result. This information is presented to the Brimeto Business Center user in the plugin user interface.
        /// </summary>
        string Information { get; }
    }
}
