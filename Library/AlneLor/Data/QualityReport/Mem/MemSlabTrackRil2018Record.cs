/*
 * An in-memory implementation of the abstract SlabTrackRil2018Record that keeps every value of one
 * slab-track point in its own private field. Each overridden property reads and writes its field
 * directly. Init fills all fields at once by assigning through those properties. The parameterless
 * constructor calls Init with empty strings, default enum members, zero and one shared numeric
 * value, so a new record never exposes null strings before a caller sets them. Delete leaves the
 * fields as they are.
 */
namespace AlneLor.Data.QualityReport.Mem
{
    /// <summary>
    /// The base class declares the properties overridden here, so code that holds a
    /// SlabTrackRil2018Record reads and writes this record's fields through them.
    /// </summary>
    public class MemSlabTrackRil2018Record : SlabTrackRil2018Record
    {
        /// <summary>
        /// Identifying data for the point, which Init sets from its first parameters, apart from
        /// stationName, which comes from the last parameter.
        /// </summary>
        private string stationName;
        private string pointName;
        private string code;
        /// <summary>
        /// pointType and pointStatus start as SlabTrackPointType.Sleeper and
        /// SlabTrackPointStatus.Undefined when the parameterless constructor is used.
        /// </summary>
        private SlabTrackPointType pointType;
        private double chainage;
        private double globalChainage;
        private SlabTrackPointStatus pointStatus;
        /// <summary>
        /// correctionLevel is the only integer field and starts at 0, not at the shared numeric
        /// value the doubles get.
        /// </summary>
        private int correctionLevel;
        private string mastNumber;
        private string sleeperNumber;
        /// <summary>
        /// Measured coordinates for the axis and for each rail, as nine doubles in the order
        /// easting, northing and elevation.
        /// </summary>
        private double measEastingAxis;
        private double measNorthingAxis;
        private double measElevationGradient;
        private double measEastingLeftRail;
        private double measNorthingLeftRail;
        private double measElevationLeftRail;
        private double measEastingRightRail;
        private double measNorthingRightRail;
        private double measElevationRightRail;
        /// <summary>
        /// Reference coordinates with the same nine-value layout as the measured group. Their Init
        /// parameters come near the end of the parameter list, not next to the measured ones.
        /// </summary>
        private double refEastingAxis;
        private double refNorthingAxis;
        private double refElevationGradient;
        private double refEastingLeftRail;
        private double refNorthingLeftRail;
        private double refElevationLeftRail;
        private double refEastingRightRail;
        private double refNorthingRightRail;
        private double refElevationRightRail;
        /// <summary>
        /// Two side selections, both Side.NONE after the parameterless constructor.
        /// </summary>
        private Side heightRefSide;
        private Side positionRefSide;
        private double trackAzimuth;
        /// <summary>
        /// Per-point deltas and the cant and gauge pairs. These fields are stored as given and
        /// nothing in this class derives them from the coordinates.
        /// </summary>
        private double deltaHeightGradient;
        private double deltaLateralLeftRail;
        private double deltaLateralAxis;
        private double deltaLateralRightRail;
        private double refCant;
        private double measCant;
        private double measGauge;
        private double refGauge;
        /// <summary>
        /// Each proof point name is paired with the double that follows it, and Init takes them in
        /// the same name-then-value order.
        /// </summary>
        private string proofPointNameVertShortWave;
        private double diffDeltaHeightGradientShortWave;
        private string proofPointNameVertLongWave;
        private double diffDeltaHeightGradientLongWave;
        private string proofPointNameHorShortWave;
        private double diffDeltaLateralAxisShortWave;
        private string proofPointNameHorLongWave;
        private double diffDeltaLateralAxisLongWave;
        private string proofPointNameTwist;
        /// <summary>
        /// Twist and gauge change each hold a nominal and an actual value. The class does not
        /// compare them.
        /// </summary>
        private double nominalTwist;
        private double actualTwist;
        private string proofPointNameGaugeChange;
        private double nominalGaugeChange;
        private double actualGaugeChange;
        /// <summary>
        /// Four correction values, lateral and elevation for each rail, which Init takes just
        /// before the reference coordinates.
        /// </summary>
        private double corrLateralLeftRail;
        private double corrElevationLeftRail;
        private double corrLateralRightRail;
        private double corrElevationRightRail;

        /// <summary>
        /// Creates a record whose fields all hold defined values by routing through Init instead of
        /// leaving the field defaults (null strings, 0.0 doubles).
        /// </summary>
        public MemSlabTrackRil2018Record()
        {
            // One local feeds every double argument below, so after construction each double field
            // equals 100000000.0 and the fields are indistinguishable from one another until set.
            double num = 100000000.0;
            // Arguments are positional and must line up with Init's parameter order. Traced: the
            // slab argument is null, then pointname "", code "", Sleeper, two chainages num,
            // Undefined, correctionLevel 0, mast and sleeper numbers "", nine measured nums, two
            // Side.NONE, nine nums from trackAzimuth to measGauge, five proof-point name/value
            // groups, the four corrections and nine reference nums (thirteen in a row after the
            // gauge-change values), and stationName "" last. Adding a field means extending both
            // this call and Init in step.
            this.Init((SlabTrackRil2018) null, "", "", SlabTrackPointType.Sleeper, num, num, SlabTrackPointStatus.Undefined, 0, "", "", num, num, num, num, num, num, num, num, num, Side.NONE, Side.NONE, num, num, num, num, num, num, num, num, num, "", num, "", num, "", num, "", num, "", num, num, "", num, num, num, num, num, num, num, num, num, num, num, num, num, num, num, "");
        }

        /// <summary>
        /// Like every property below, this override stores and returns its backing field with no
        /// check, so null strings, NaN or any other value pass through unchanged.
        /// </summary>
        public override string StationName
        {
            get => this.stationName;
            set => this.stationName = value;
        }

        public override string PointName
        {
            get => this.pointName;
            set => this.pointName = value;
        }

        public override string Code
        {
            get => this.code;
            set => this.code = value;
        }

        public override SlabTrackPointType PointType
        {
            get => this.pointType;
            set => this.pointType = value;
        }

        /// <summary>
        /// Chainage and GlobalChainage are separate fields, and setting one does not change the
        /// other.
        /// </summary>
        public override double Chainage
        {
            get => this.chainage;
            set => this.chainage = value;
        }

        public override double GlobalChainage
        {
            get => this.globalChainage;
            set => this.globalChainage = value;
        }

        public override SlabTrackPointStatus PointStatus
        {
            get => this.pointStatus;
            set => this.pointStatus = value;
        }

        public override int CorrectionLevel
        {
            get => this.correctionLevel;
            set => this.correctionLevel = value;
        }

        public override string MastNumber
        {
            get => this.mastNumber;
            set => this.mastNumber = value;
        }

        public override string SleeperNumber
        {
            get => this.sleeperNumber;
            set => this.sleeperNumber = value;
        }

        public override double MeasEastingAxis
        {
            get => this.measEastingAxis;
            set => this.measEastingAxis = value;
        }

        public override double MeasNorthingAxis
        {
            get => this.measNorthingAxis;
            set => this.measNorthingAxis = value;
        }

        public override double MeasElevationGradient
        {
            get => this.measElevationGradient;
            set => this.measElevationGradient = value;
        }

        public override double MeasEastingLeftRail
        {
            get => this.measEastingLeftRail;
            set => this.measEastingLeftRail = value;
        }

        public override double MeasNorthingLeftRail
        {
            get => this.measNorthingLeftRail;
            set => this.measNorthingLeftRail = value;
        }

        public override double MeasElevationLeftRail
        {
            get => this.measElevationLeftRail;
            set => this.measElevationLeftRail = value;
        }

        public override double MeasEastingRightRail
        {
            get => this.measEastingRightRail;
            set => this.measEastingRightRail = value;
        }

        public override double MeasNorthingRightRail
        {
            get => this.measNorthingRightRail;
            set => this.measNorthingRightRail = value;
        }

        public override double MeasElevationRightRail
        {
            get => this.measElevationRightRail;
            set => this.measElevationRightRail = value;
        }

        public override double RefEastingAxis
        {
            get => this.refEastingAxis;
            set => this.refEastingAxis = value;
        }

        public override double RefNorthingAxis
        {
            get => this.refNorthingAxis;
            set => this.refNorthingAxis = value;
        }

        public override double RefElevationGradient
        {
            get => this.refElevationGradient;
            set => this.refElevationGradient = value;
        }

        public override double RefEastingLeftRail
        {
            get => this.refEastingLeftRail;
            set => this.refEastingLeftRail = value;
        }

        public override double RefNorthingLeftRail
        {
            get => this.refNorthingLeftRail;
            set => this.refNorthingLeftRail = value;
        }

        public override double RefElevationLeftRail
        {
            get => this.refElevationLeftRail;
            set => this.refElevationLeftRail = value;
        }

        public override double RefEastingRightRail
        {
            get => this.refEastingRightRail;
            set => this.refEastingRightRail = value;
        }

        public override double RefNorthingRightRail
        {
            get => this.refNorthingRightRail;
            set => this.refNorthingRightRail = value;
        }

        public override double RefElevationRightRail
        {
            get => this.refElevationRightRail;
            set => this.refElevationRightRail = value;
        }

        /// <summary>
        /// HeightRefSide and PositionRefSide are independent, so setting one leaves the other as it
        /// was.
        /// </summary>
        public override Side HeightRefSide
        {
            get => this.heightRefSide;
            set => this.heightRefSide = value;
        }

        public override Side PositionRefSide
        {
            get => this.positionRefSide;
            set => this.positionRefSide = value;
        }

        public override double TrackAzimuth
        {
            get => this.trackAzimuth;
            set => this.trackAzimuth = value;
        }

        public override double DeltaHeightGradient
        {
            get => this.deltaHeightGradient;
            set => this.deltaHeightGradient = value;
        }

        public override double DeltaLateralLeftRail
        {
            get => this.deltaLateralLeftRail;
            set => this.deltaLateralLeftRail = value;
        }

        public override double DeltaLateralAxis
        {
            get => this.deltaLateralAxis;
            set => this.deltaLateralAxis = value;
        }

        public override double DeltaLateralRightRail
        {
            get => this.deltaLateralRightRail;
            set => this.deltaLateralRightRail = value;
        }

        public override double RefCant
        {
            get => this.refCant;
            set => this.refCant = value;
        }

        public override double MeasCant
        {
            get => this.measCant;
            set => this.measCant = value;
        }

        /// <summary>
        /// MeasGauge is declared before RefGauge here, but Init takes refGauge first, so swapping
        /// these two arguments in a call would not be caught by the compiler because both are
        /// double.
        /// </summary>
        public override double MeasGauge
        {
            get => this.measGauge;
            set => this.measGauge = value;
        }

        public override double RefGauge
        {
            get => this.refGauge;
            set => this.refGauge = value;
        }

        public override string ProofPointNameVertShortWave
        {
            get => this.proofPointNameVertShortWave;
            set => this.proofPointNameVertShortWave = value;
        }

        public override double DiffDeltaHeightGradientShortWave
        {
            get => this.diffDeltaHeightGradientShortWave;
            set => this.diffDeltaHeightGradientShortWave = value;
        }

        public override string ProofPointNameVertLongWave
        {
            get => this.proofPointNameVertLongWave;
            set => this.proofPointNameVertLongWave = value;
        }

        public override double DiffDeltaHeightGradientLongWave
        {
            get => this.diffDeltaHeightGradientLongWave;
            set => this.diffDeltaHeightGradientLongWave = value;
        }

        public override string ProofPointNameHorShortWave
        {
            get => this.proofPointNameHorShortWave;
            set => this.proofPointNameHorShortWave = value;
        }

        public override double DiffDeltaLateralAxisShortWave
        {
            get => this.diffDeltaLateralAxisShortWave;
            set => this.diffDeltaLateralAxisShortWave = value;
        }

        public override string ProofPointNameHorLongWave
        {
            get => this.proofPointNameHorLongWave;
            set => this.proofPointNameHorLongWave = value;
        }

        public override double DiffDeltaLateralAxisLongWave
        {
            get => this.diffDeltaLateralAxisLongWave;
            set => this.diffDeltaLateralAxisLongWave = value;
        }

        public override string ProofPointNameTwist
        {
            get => this.proofPointNameTwist;
            set => this.proofPointNameTwist = value;
        }

        public override double NominalTwist
        {
            get => this.nominalTwist;
            set => this.nominalTwist = value;
        }

        public override double ActualTwist
        {
            get => this.actualTwist;
            set => this.actualTwist = value;
        }

        public override string ProofPointNameGaugeChange
        {
            get => this.proofPointNameGaugeChange;
            set => this.proofPointNameGaugeChange = value;
        }

        public override double NominalGaugeChange
        {
            get => this.nominalGaugeChange;
            set => this.nominalGaugeChange = value;
        }

        public override double ActualGaugeChange
        {
            get => this.actualGaugeChange;
            set => this.actualGaugeChange = value;
        }

        public override double CorrLateralLeftRail
        {
            get => this.corrLateralLeftRail;
            set => this.corrLateralLeftRail = value;
        }

        public override double CorrElevationLeftRail
        {
            get => this.corrElevationLeftRail;
            set => this.corrElevationLeftRail = value;
        }

        public override double CorrLateralRightRail
        {
            get => this.corrLateralRightRail;
            set => this.corrLateralRightRail = value;
        }

        public override double CorrElevationRightRail
        {
            get => this.corrElevationRightRail;
            set => this.corrElevationRightRail = value;
        }

        /// <summary>
        /// Overwrites every field of this record in one call, from 57 parameters after the slab
        /// argument. Assignments go through the virtual properties, not the fields, so any further
        /// override of a property also runs during Init. The parameter order follows neither the
        /// field order nor the property order: ref coordinates and stationName come last. Many
        /// neighbouring parameters share the type double or string, so a misordered argument still
        /// compiles.
        /// </summary>
        public override void Init(SlabTrackRil2018 slab, string pointname, string code, SlabTrackPointType pointType, double chainage, double globalChainage, SlabTrackPointStatus pointStatus, int correctionLevel, string mastNumber, string sleeperNumber, double measEastingAxis, double measNorthingAxis, double measElevationGradient, double measEastingLeftRail, double measNorthingLeftRail, double measElevationLeftRail, double measEastingRightRail, double measNorthingRightRail, double measElevationRightRail, Side heightRefSide, Side positionRefSide, double trackAzimuth, double deltaHeightGradient, double deltaLateralLeftRail, double deltaLateralAxis, double deltaLateralRightRail, double refCant, double measCant, double refGauge, double measGauge, string proofPointNameVertShortWave, double diffDeltaHeightGradientShortWave, string proofPointNameVertLongWave, double diffDeltaHeightGradientLongWave, string proofPointNameHorShortWave, double diffDeltaLateralAxisShortWave, string proofPointNameHorLongWave, double diffDeltaLateralAxisLongWave, string proofPointNameTwist, double nominalTwist, double actualTwist, string proofPointNameGaugeChange, double nominalGaugeChange, double actualGaugeChange, double corrLateralLeftRail, double corrElevationLeftRail, double corrLateralRightRail, double corrElevationRightRail, double refEastingAxis, double refNorthingAxis, double refElevationGradient, double refEastingLeftRail, double refNorthingLeftRail, double refElevationLeftRail, double refEastingRightRail, double refNorthingRightRail, double refElevationRightRail, string stationName)
        {
            // Fields are assigned in parameter order, each from the matching parameter.
            this.PointName = pointname;
            this.Code = code;
            this.PointType = pointType;
            this.Chainage = chainage;
            this.GlobalChainage = globalChainage;
            this.PointStatus = pointStatus;
            this.CorrectionLevel = correctionLevel;
            this.MastNumber = mastNumber;
            this.SleeperNumber = sleeperNumber;
            this.MeasEastingAxis = measEastingAxis;
            this.MeasNorthingAxis = measNorthingAxis;
            this.MeasElevationGradient = measElevationGradient;
            this.MeasEastingLeftRail = measEastingLeftRail;
            this.MeasNorthingLeftRail = measNorthingLeftRail;
            this.MeasElevationLeftRail = measElevationLeftRail;
            this.MeasEastingRightRail = measEastingRightRail;
            this.MeasNorthingRightRail = measNorthingRightRail;
            this.MeasElevationRightRail = measElevationRightRail;
            this.HeightRefSide = heightRefSide;
            this.PositionRefSide = positionRefSide;
            this.TrackAzimuth = trackAzimuth;
            this.DeltaHeightGradient = deltaHeightGradient;
            this.DeltaLateralLeftRail = deltaLateralLeftRail;
            this.DeltaLateralAxis = deltaLateralAxis;
            this.DeltaLateralRightRail = deltaLateralRightRail;
            // The cant pair is taken reference first, then measured, and the gauge pair below
            // follows the same order.
            this.RefCant = refCant;
            this.MeasCant = measCant;
            this.RefGauge = refGauge;
            this.MeasGauge = measGauge;
            // Each proof point name is set just before its value, mirroring the parameter list.
            this.ProofPointNameVertShortWave = proofPointNameVertShortWave;
            this.DiffDeltaHeightGradientShortWave = diffDeltaHeightGradientShortWave;
            this.ProofPointNameVertLongWave = proofPointNameVertLongWave;
            this.DiffDeltaHeightGradientLongWave = diffDeltaHeightGradientLongWave;
            this.ProofPointNameHorShortWave = proofPointNameHorShortWave;
            this.DiffDeltaLateralAxisShortWave = diffDeltaLateralAxisShortWave;
            this.ProofPointNameHorLongWave = proofPointNameHorLongWave;
            this.DiffDeltaLateralAxisLongWave = diffDeltaLateralAxisLongWave;
            this.ProofPointNameTwist = proofPointNameTwist;
            this.NominalTwist = nominalTwist;
            this.ActualTwist = actualTwist;
            this.ProofPointNameGaugeChange = proofPointNameGaugeChange;
            this.NominalGaugeChange = nominalGaugeChange;
            this.ActualGaugeChange = actualGaugeChange;
            // Correction values are assigned before the reference coordinates, in line with their
            // place in the parameter list.
            this.CorrLateralLeftRail = corrLateralLeftRail;
            this.CorrElevationLeftRail = corrElevationLeftRail;
            this.CorrLateralRightRail = corrLateralRightRail;
            this.CorrElevationRightRail = corrElevationRightRail;
            // The nine reference coordinates come after all deltas and corrections in the
            // parameter list, so any call must place them there, as the constructor does.
            this.RefEastingAxis = refEastingAxis;
            this.RefNorthingAxis = refNorthingAxis;
            this.RefElevationGradient = refElevationGradient;
            this.RefEastingLeftRail = refEastingLeftRail;
            this.RefNorthingLeftRail = refNorthingLeftRail;
            this.RefElevationLeftRail = refElevationLeftRail;
            this.RefEastingRightRail = refEastingRightRail;
            this.RefNorthingRightRail = refNorthingRightRail;
            this.RefElevationRightRail = refElevationRightRail;
            // StationName is the last parameter and the last assignment. A caller that passes too
            // few string arguments gets a compile error, not a silently empty station name.
            this.StationName = stationName;
        }

        /// <summary>
        /// Has an empty body, so a call to Delete leaves every field and property value of this
        /// record unchanged.
        /// </summary>
        public override void Delete()
        {
        }
    }
}
