using AlneLor.Data.Common.ProjectInfo;

namespace AlneLor.Data.Configuration
{
    /// <summary>
    /// How a project file is opened: the project type and platform its tables are built for, and
    /// the working-copy, force, upgrade and delete options DataFactory.Open reads.
    /// </summary>
    public class OpenConfiguration
    {
        public OpenConfiguration()
        {
        }

        public OpenConfiguration(OpenConfiguration other)
        {
            ProjectType = other.ProjectType;
            Platform = other.Platform;
            WorkingCopy = other.WorkingCopy;
            ForceOpen = other.ForceOpen;
            ForceNew = other.ForceNew;
            UpgradeData = other.UpgradeData;
            DeleteData = other.DeleteData;
            EnablePsr = other.EnablePsr;
            ProjectVersion = other.ProjectVersion;
        }

        public ProjectType ProjectType { get; set; }

        public ProjectPlatform Platform { get; set; }

        /// <summary>
        /// Edit a copy beside the file; Save copies it back.
        /// </summary>
        public bool WorkingCopy { get; set; }

        /// <summary>
        /// Open even though leftover working copies exist.
        /// </summary>
        public bool ForceOpen { get; set; }

        /// <summary>
        /// Delete an existing file and start a new project.
        /// </summary>
        public bool ForceNew { get; set; }

        /// <summary>
        /// Upgrade a file of an older version.
        /// </summary>
        public bool UpgradeData { get; set; }

        public bool DeleteData { get; set; }

        public bool EnablePsr { get; set; }

        /// <summary>
        /// Software and version written to the project history on a successful open.
        /// </summary>
        public ProjectVersionDataset ProjectVersion { get; set; }
    }
}
