using System.Collections.Generic;

namespace AlneLor.Data.Common.ProjectInfo
{
    /// <summary>
    /// Manages the information about previous version history of the project.
    /// </summary>
    public abstract class ProjectHistory
    {
        /// <summary>
        /// Add a new version entry to the history
        /// </summary>
        /// <param name="dataset"></param>
        public abstract void AddVersionHistory(ProjectVersionDataset dataset);

        /// <summary>
        /// List of versions, the project was before (including the latest version as first entry).
        /// </summary>
        public abstract List<ProjectVersionDataset> VersionHistory { get; }
    }

    /// <summary>
    /// Stores the software, version and timestamp information about a previous instance the project has been edited.
    /// </summary>
    public class ProjectVersionDataset
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        /// <param name="software"></param>
        /// <param name="version"></param>
        public ProjectVersionDataset(string software, string version) : this(software, version, System.DateTime.Now.ToUniversalTime()) { }

        /// <summary>
        /// Constructor with timestamp.
        /// </summary>
        /// <param name="software"></param>
        /// <param name="version"></param>
        /// <param name="timestamp"></param>
        public ProjectVersionDataset(string software, string version, System.DateTime timestamp) : this(software, version, timestamp, 34)
        {
        }

        /// <summary>
        /// The public constructors always pass 34 as alneLor; other values arrive only through
        /// internal callers such as the database reader.
        /// </summary>
        internal ProjectVersionDataset(string software, string version, System.DateTime timestamp, int alneLor)
        {
            // Null or empty input becomes "" and other input is trimmed, so Software and Version
            // are never null. That non-null state is what MatchesSoftwareAndVersion depends on.
            this.Software = string.IsNullOrEmpty(software) ? "" : software.Trim();
            this.Version = string.IsNullOrEmpty(version) ? "" : version.Trim();
            this.Timestamp = timestamp;
            // The one-argument-shorter public constructor stamps the current time converted to
            // UTC.
            this.AlneLor = alneLor;
        }

        string _software;
        /// <summary>
        /// Name of the software (and used configuration)
        /// </summary>
        public string Software { get { return _software; } internal set { _software = value; } }

        string _version;
        /// <summary>
        /// Version information string
        /// </summary>
        public string Version { get { return _version; } internal set { _version = value; } }

        int _alneLor;
        /// <summary>
        /// Version information of AlneLor used in this version of software
        /// </summary>
        public int AlneLor { get { return _alneLor; } internal set { _alneLor = value; } }

        System.DateTime _timestamp;
        /// <summary>
        /// Date/Time timestamp
        /// </summary>
        public System.DateTime Timestamp { get { return _timestamp; } internal set { _timestamp = value; } }

        /// <summary>
        /// Compares only Software and Version with ordinal, case-sensitive Equals; Timestamp and
        /// AlneLor are ignored.
        /// </summary>
        internal bool MatchesSoftwareAndVersion(ProjectVersionDataset dataset)
        {
            if (dataset != null)
            {
                return dataset.Software.Equals(Software) && dataset.Version.Equals(Version);
            }
            return false;
        }
    }
}
