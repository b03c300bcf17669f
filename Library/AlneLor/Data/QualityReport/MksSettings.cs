/*
 * Holds only auto-properties, with no logic, defaults or validation: eight flags and eleven
 * strings that are passed around as one unit.
 */
namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// The texts and flags of an Mks result, taken and given back as one set
    /// (Mks.GetMksSettings / SetMksSettings).
    /// </summary>
    public class MksSettings
    {
        public bool BlankChecked { get; set; }
        public string BlankReasonText { get; set; }
        public bool BranchLineChecked { get; set; }
        public string ClientText { get; set; }
        public bool ColoredZeroLines { get; set; }
        public string ContractorText { get; set; }
        public bool DgsChecked { get; set; }
        public bool DuaChecked { get; set; }
        /// <summary>
        /// Chainages, the measure date and the signature file are kept as text, so no parsing or
        /// range check happens here; whoever reads them must convert them.
        /// </summary>
        public string EndChainageText { get; set; }
        public bool MainLineChecked { get; set; }
        public bool ShowUplift { get; set; }
        public bool Stab2Checked { get; set; }
        public string StartChainageText { get; set; }
        public string StationNameText { get; set; }
        public string SwitchNoText { get; set; }
        public string TrackText { get; set; }
        public string MeasureDateText { get; set; }
        public string SignatureText { get; set; }
        public string SignatureFilename { get; set; }
    }
}
