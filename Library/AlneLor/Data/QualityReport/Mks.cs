using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;
using System.Collections.Generic;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Results file <see cref="MksRecord"/> based on <see cref="ReferenceTrack"/>
    /// </summary>
    /// <see cref="MksSettings"/>
    /// <see cref="MksRecord"/>
    public abstract class Mks : IReferenceTrackProvider
    {
        // The table DbQualityReportData.MksList reads; the column names are not in the code base, so
        // each is the constant's own name without its Col prefix, in lower case.
        internal const string Table = "Mks";

        internal class Columns : IDbColumnNames
        {
            internal const string ColReferenceTrackId = "referencetrackid";
            internal const string ColStatusBits = "statusbits";
            internal const string ColDesignSpeed = "designspeed";
            internal const string ColDesignGauge = "designgauge";
            internal const string ColToleranceType = "tolerancetype";
        }

        /// <inheritdoc />
        public abstract string Name
        {
            get;
            set;
        }

        /// <inheritdoc />
        public abstract ReferenceTrack ReferenceTrack
        {
            get;
            set;
        }
        
        /// <summary>
        /// The mks results data source
        /// </summary>
        public abstract string DataSource
        {
            get;
            set;
        }
        
        /// <summary>
        /// The <see cref="MksRecord"/>s which are measured like gauge, cant or twist
        /// </summary>
        public abstract List<MksRecord> MksRecords
        {
            // The list is get-only, so callers change its contents rather than replacing it.
            get;
        }
        
        /// <summary>
        /// The <see cref="MksRecord"/>s in the vicinity of bridges or mountains
        /// </summary>
        public abstract List<MksRecord> MastRecords
        {
            // Get-only, like MksRecords; records are kept apart from the main measurement list.
            get;
        }
        
        /// <summary>
        /// Record of the blank reason if there is not measurement
        /// </summary>
        public abstract string BlankReasonText
        {
            get;
            set;
        }
        
        /// <summary>
        /// The text of the track number
        /// </summary>
        public abstract string TrackText
        {
            get;
            set;
        }
        
        /// <summary>
        /// Start chainage
        /// </summary>
        public abstract string StartChainageText
        {
            get;
            set;
        }
        
        /// <summary>
        /// End chainage
        /// </summary>
        public abstract string EndChainageText
        {
            get;
            set;
        }
        
        /// <summary>
        /// Number of the the switch being located at
        /// </summary>
        public abstract string SwitchNoText
        {
            get;
            set;
        }
        
        /// <summary>
        /// Station of the point was measured
        /// </summary>
        public abstract string StationNameText
        {
            get;
            set;
        }
        
        /// <summary>
        /// Construction company
        /// </summary>
        public abstract string ContractorText
        {
            get;
            set;
        }
        
        /// <summary>
        /// The client who ordered the work
        /// </summary>
        public abstract string ClientText
        {
            get;
            set;
        }
        
        /// <summary>
        /// Data of the measurement
        /// </summary>
        public abstract string MeasureDateText
        {
            get;
            set;
        }
        
        /// <summary>
        /// Measured signature
        /// </summary>
        public abstract string SignatureText
        {
            get;
            set;
        }
        
        /// <summary>
        /// Filename of the signature picture
        /// </summary>
        public abstract string SignatureFilename
        {
            get;
            set;
        }
        
        /// <summary>
        /// Vorsys type report if the measurement was a stabilism2
        /// </summary>
        public abstract bool Stab2Checked
        {
            get;
            set;
        }
        
        /// <summary>
        /// Vorsys type report if the measurement was a dua
        /// </summary>
        public abstract bool DuaChecked
        {
            get;
            set;
        }
        
        /// <summary>
        /// Generic measurement if there were some measurement errors
        /// </summary>
        public abstract bool BlankChecked
        {
            get;
            set;
        }
        
        /// <summary>
        /// Vorsys type report if the measurement was a dgs
        /// </summary>
        public abstract bool DgsChecked
        {
            get;
            set;
        }
        
        /// <summary>
        /// Markup style for the record table.
        /// The measurement was on a mainline. Byyypasses, sidings, or crossovers are not main lines.
        /// </summary>
        public abstract bool MainLineChecked
        {
            get;
            set;
        }
        
        /// <summary>
        /// Markup style for the record table.
        /// The measurement was on a branch line, except bypasses, sidings or crossover.
        /// </summary>
        public abstract bool BranchLineChecked
        {
            get;
            set;
        }
        
        /// <summary>
        /// In principle, uplift should always be shown, except the client process needs data of zero uplift
        /// </summary>
        public abstract bool ShowUplift
        {
            // Several of these checkboxes act as report style switches; their combination is not
            // checked here.
            get;
            set;
        }
        
        /// <summary>
        /// Only used in dgs mode. Do not display relative lines with zero uplift.
        /// </summary>
        public abstract bool ColoredZeroLines
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets the result settings
        /// </summary>
        public abstract MksSettings GetMksSettings();

        /// <summary>
        /// Sets the result settings
        /// </summary>
        /// <param name="settings"></param>
        public abstract void SetMksSettings(MksSettings settings);

        /// <summary>
        /// The expected design gauge for sanity checks
        /// </summary>
        public abstract double DesignGauge
        {
            get;
            set;
        }
        
        /// <summary>
        /// The expected design speed for sanity checks
        /// </summary>
        public abstract double DesignSpeed
        {
            get;
            set;
        }
        
        /// <summary>
        /// ERTMS d1 d2 or no tolerance
        /// </summary>
        public abstract ToleranceType Tolerance
        {
            // Determines which tolerance set, if any, a report applies.
            get;
            set;
        }
        
        /// <summary>
        /// Initialize the <see cref="Mks"/> instance with specified parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="referenceTrack"></param>
        /// <param name="data"></param>
        /// <param name="blankReason"></param>
        /// <param name="track"></param>
        /// <param name="startChainage"></param>
        /// <param name="endChainage"></param>
        /// <param name="switchNo"></param>
        /// <param name="stationName"></param>
        /// <param name="contractor"></param>
        /// <param name="client"></param>
        /// <param name="designSpeed"></param>
        /// <param name="designGauge"></param>
        /// <param name="stab2Checked"></param>
        /// <param name="duaChecked"></param>
        /// <param name="dgsChecked"></param>
        /// <param name="blankChecked"></param>
        /// <param name="mainlineChecked"></param>
        /// <param name="branchLineChecked"></param>
        /// <param name="showUpLift"></param>
        /// <param name="coloredZeroLines"></param>
        /// <param name="tolerance"></param>
        /// <param name="measureDateText"></param>
        /// <param name="signatureText"></param>
        /// <param name="signatureFilename"></param>
        public abstract void Init(
            string name,
            ReferenceTrack referenceTrack,
            string data,
            string blankReason,
            string track,
            string startChainage,
            string endChainage,
            string switchNo,
            string stationName,
            string contractor,
            string client,
            double designSpeed,
            double designGauge,
            bool   stab2Checked,
            bool   duaChecked,
            bool   dgsChecked,
            bool   blankChecked,
            bool mainlineChecked,
            bool branchLineChecked,
            bool   showUpLift,
            bool   coloredZeroLines,
            ToleranceType tolerance,
            string measureDateText,
            string signatureText,
            string signatureFilename
        );
        
        /// <summary>
        /// Initialize the <see cref="Mks"/> instance with specified name
        /// </summary>
        /// <param name="name"></param>
        public abstract void Init(string name);

        /// <summary>
        /// Initialize the <see cref="Mks"/> instance with specified parameters
        /// </summary>
        /// <param name="name"></param>
        /// <param name="designSpeed"></param>
        /// <param name="designGauge"></param>
        /// <param name="showUpLift"></param>
        /// <param name="coloredZeroLines"></param>
        /// <param name="tolerance"></param>
        public abstract void Init(
            string        name,
            double        designSpeed,
            double        designGauge,
            bool          showUpLift,
            bool          coloredZeroLines,
            ToleranceType tolerance);
        
        /// <summary>
        /// Deletes the <see cref="Mks"/>
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Clears the <see cref="Mks"/> record
        /// </summary>
        public abstract void ClearMksRecords();
    }
}
