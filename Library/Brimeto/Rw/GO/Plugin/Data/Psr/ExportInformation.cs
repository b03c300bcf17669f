/*
 * Holds the result of a plugin export: a success flag and a message string, both fixed at
 * construction and read through IExportInformation.
 */
using Brimeto.Rw.GO.Plugin.Interfaces.Psr;

namespace Brimeto.Rw.GO.Plugin.Data.Psr
{
    public class ExportInformation : IExportInformation
    {
        public ExportInformation(bool succeeded, string information)
        {
            this.ExportSucceeded = succeeded;
            this.Information = information;
        }


        public bool ExportSucceeded { get; private set; }
        public string Information { get; private set; }
    }
}
