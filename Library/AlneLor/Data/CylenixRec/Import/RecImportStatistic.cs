namespace AlneLor.Data.CylenixRec.Import
{
    /// <summary>
    /// What a Rec measure import is to do: the job name, the trolley of points that name none, and
    /// whether points without a trolley are taken.
    /// </summary>
    public class RecImportSettings
    {
        public string Name { get; set; }

        public AlneLor.Data.Cylenix.Trolley DefaultTrolley { get; set; }

        public bool ImportNoTrolleyDataOnly { get; set; }
    }

    /// <summary>
    /// Counts of the imported and skipped records of one Rec measure import, and its outcome.
    /// </summary>
    public class RecImportStatistic
    {
        public RecImportStatistic() : this(false) { }

        public RecImportStatistic(bool importOk)
        {
            ImportOk = importOk;
            LastError = XmlImportErrorCode.NOERROR;
        }

        public bool ImportOk { get; set; }

        public XmlImportErrorCode LastError { get; set; }

        public int ImportedStations { get; set; }
        public int UnimportedStations { get; set; }
        public int ImportedBacksights { get; set; }
        public int UnimportedBacksights { get; set; }
        public int ImportedTrolleys { get; set; }
        public int UnimportedTrolleys { get; set; }
        public int ImportedLinepoints { get; set; }
        public int UnimportedLinepoints { get; set; }
        public int ImportedTopopoints { get; set; }
        public int ImportedControlpoints { get; set; }
    }
}
