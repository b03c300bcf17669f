using AlneLor.Data;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Error;

namespace AlneLor.Interfaces.Import {
    /// <summary>
    /// Defines the interface for data import from the Import Assistant - Teachtool
    /// </summary>
    public interface IJobXmlImport {
        /// <summary>
        /// Get the error container
        /// </summary>
        ErrorContainer Errors { get; }

        /// <summary>
        /// Import a Totalstation data file in Job.xml format - e.g. export data from Teachtool
        /// </summary>
        bool Import(string pathImportFile, DataFactory datafactory, JobXmlImportSettings importSettings);
    }
}
