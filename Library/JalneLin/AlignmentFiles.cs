namespace JalneLin
{
    /// <summary>
    /// The band files of an alignment: horizontal axis, optional chainage line, vertical, cant and
    /// gauge extension. An empty name means the file is absent; without a chainage file the axis
    /// is its own chainage line.
    /// </summary>
    public class AlignmentFiles
    {
        public AlignmentFiles(string horFile, string verFile, string cantFile)
            : this(horFile, "", verFile, false, cantFile, false)
        { }

        public AlignmentFiles(string horFile, string chainageFile, string verFile, bool verticalRefersToChainage,
            string cantFile, bool cantRefersToChainage)
        {
            HorizontalFile = horFile;
            ChainageFile = chainageFile;
            VerticalFile = verFile;
            VerticalRefersToChainage = verticalRefersToChainage;
            CantFile = cantFile;
            CantRefersToChainage = cantRefersToChainage;
        }

        public string HorizontalFile { get; }

        public string ChainageFile { get; }

        public string VerticalFile { get; }

        public string CantFile { get; }

        public string GaugeExtensionFile { get; set; } = "";

        public bool VerticalRefersToChainage { get; }

        public bool CantRefersToChainage { get; }

        public bool GaugeExtensionRefersToChainage { get; set; }
    }
}
