/*
 * Keeps one slab-track quality-report point entirely in memory. MemSlabTrackRecord derives from
 * SlabTrackRecord and implements each overridden property as a plain get/set over its own private
 * field. Nothing is validated, converted or persisted. The parameterless constructor fills every
 * field at once by calling Init with placeholder values, so right after construction every string
 * property is empty rather than null. Init is the bulk setter: it takes one argument per property,
 * in an order that differs from the field order, and passes each one through the matching property
 * setter.
 */
#region Using Directives
#endregion

namespace AlneLor.Data.QualityReport.Mem {
    /// <summary>
    /// Supplies storage for the members that SlabTrackRecord declares. Every field is private, so
    /// other code reads and writes a MemSlabTrackRecord only through the overridden members.
    /// </summary>
    public class MemSlabTrackRecord : SlabTrackRecord {
        /// <summary>
        /// Leaves the record fully populated: strings are empty, the status is Undefined, the
        /// correction level is 0, both sides are Side.NONE and every double is 1e+08. Init is an
        /// override and so is virtual. A subclass that overrides Init again would have its version
        /// run from here, before that subclass's own constructor body.
        /// </summary>
        public MemSlabTrackRecord() {
            // One shared value for every double argument below, so changing it changes the
            // starting value of all of them at once. For example, with 1e+08, MeasCant, RefGauge
            // and Chainage all read 100000000.0 until they are set.
            double nlessN = 1e+08;
            // The arguments are positional and follow Init's parameter list, not the field order.
            // After the leading null come pointname and code, the two chainages, Undefined, 0, the
            // mast and sleeper numbers, and nine meas coordinates. Then come two Side.NONE values
            // and nine doubles from trackAzimuth to measGauge. Next are four versine groups, each
            // led by an empty proof-point name. Nine empty strings follow for the chord endpoints
            // and the twist proof point, then the twist and gauge-change values, thirteen doubles
            // for corr and ref, and the empty station name.
            Init(null, "", "", nlessN, nlessN, SlabTrackPointStatus.Undefined, 0, "", "", nlessN, nlessN,
                nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, Side.NONE, Side.NONE, nlessN, nlessN, nlessN, nlessN, nlessN,
                nlessN, nlessN, nlessN, nlessN, "", nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, "", nlessN, nlessN,
                nlessN, nlessN, nlessN, nlessN, "", nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, "", nlessN, nlessN, nlessN, nlessN,
                nlessN, nlessN, "", "", "", "", "", "", "", "", "", nlessN, nlessN, "", nlessN, nlessN,
                nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, nlessN, "");
        }

        /// <summary>
        /// Backing storage, one private field per overridden property. Only the matching property
        /// accessors touch each field, and Init also goes through those accessors rather than
        /// writing fields directly.
        /// </summary>
        private string                    stationName;
        private string                    pointName;
        private string                    code;
        /// <summary>
        /// Two chainage values kept side by side. Nothing in this class derives one from the other,
        /// so setting Chainage leaves GlobalChainage unchanged, and the reverse holds too.
        /// </summary>
        private double                    chainage;
        private double                    globalChainage;
        /// <summary>
        /// Starts as SlabTrackPointStatus.Undefined from the constructor and otherwise holds
        /// whatever the caller last assigned.
        /// </summary>
        private SlabTrackPointStatus      pointStatus;
        /// <summary>
        /// A plain int with no range check. The constructor sets 0, and any integer, negative
        /// included, is stored as given.
        /// </summary>
        private int                       correctionLevel;
        /// <summary>
        /// Kept as strings rather than numbers, so values with leading zeros or letters are read
        /// back exactly as written. Both start empty.
        /// </summary>
        private string                    mastNumber;
        private string                    sleeperNumber;
        /// <summary>
        /// Measured block: easting, northing and elevation for the axis and for each rail, nine
        /// doubles in all. None of them is computed from another inside this class.
        /// </summary>
        private double                    measEastingAxis;
        private double                    measNorthingAxis;
        private double                    measElevationGradient;
        private double                    measEastingLeftRail;
        private double                    measNorthingLeftRail;
        private double                    measElevationLeftRail;
        private double                    measEastingRightRail;
        private double                    measNorthingRightRail;
        private double                    measElevationRightRail;
        /// <summary>
        /// Reference block with the same nine-field layout as the meas block above. Init takes
        /// these nine near the very end, after the corr values, so a positional caller must supply
        /// them there and not next to the meas values.
        /// </summary>
        private double                    refEastingAxis;
        private double                    refNorthingAxis;
        private double                    refElevationGradient;
        private double                    refEastingLeftRail;
        private double                    refNorthingLeftRail;
        private double                    refElevationLeftRail;
        private double                    refEastingRightRail;
        private double                    refNorthingRightRail;
        private double                    refElevationRightRail;
        /// <summary>
        /// Two independent Side values, both Side.NONE after construction. Setting one never alters
        /// the other.
        /// </summary>
        private Side                      heightRefSide;
        private Side                      positionRefSide;
        /// <summary>
        /// Single doubles stored verbatim. The delta values come from the caller and are not
        /// recomputed from the meas and ref coordinates. After a coordinate changes, each delta
        /// keeps its old value until it is set separately.
        /// </summary>
        private double                    trackAzimuth;
        private double                    deltaHeightGradient;
        private double                    deltaLateralLeftRail;
        private double                    deltaLateralAxis;
        private double                    deltaLateralRightRail;
        /// <summary>
        /// Cant and gauge pairs. The fields run ref then meas for cant but meas then ref for gauge,
        /// while Init takes ref before meas for both, so a caller should go by Init's parameter
        /// names.
        /// </summary>
        private double                    refCant;
        private double                    measCant;
        private double                    measGauge;
        private double                    refGauge;
        /// <summary>
        /// Short vertical chord group: a proof-point name followed by ref and meas versine values
        /// for the gradient and for each rail. The three later chord groups repeat this seven-field
        /// layout, with the horizontal ones using an axis pair in place of the gradient pair.
        /// </summary>
        private string                    proofPointNameShortVertChord;
        private double                    refVersineGradientShortVertChord;
        private double                    measVersineGradientShortVertChord;
        private double                    refVersineLeftRailShortVertChord;
        private double                    measVersineLeftRailShortVertChord;
        private double                    refVersineRightRailShortVertChord;
        private double                    measVersineRightRailShortVertChord;
        /// <summary>
        /// Long vertical chord group with the same seven-field layout as the short one. Its
        /// proof-point name is stored separately from the start and end names further down.
        /// </summary>
        private string                    proofPointNameLongVertChord;
        private double                    refVersineGradientLongVertChord;
        private double                    measVersineGradientLongVertChord;
        private double                    refVersineLeftRailLongVertChord;
        private double                    measVersineLeftRailLongVertChord;
        private double                    refVersineRightRailLongVertChord;
        private double                    measVersineRightRailLongVertChord;
        /// <summary>
        /// Short horizontal chord group. Its first versine pair is for the axis rather than the
        /// gradient.
        /// </summary>
        private string                    proofPointNameShortHorChord;
        private double                    refVersineAxisShortHorChord;
        private double                    measVersineAxisShortHorChord;
        private double                    refVersineLeftRailShortHorChord;
        private double                    measVersineLeftRailShortHorChord;
        private double                    refVersineRightRailShortHorChord;
        private double                    measVersineRightRailShortHorChord;
        /// <summary>
        /// Long horizontal chord group, the last of the four with the shared layout. Init receives
        /// it just before the eight chord endpoint names.
        /// </summary>
        private string                    proofPointNameLongHorChord;
        private double                    refVersineAxisLongHorChord;
        private double                    measVersineAxisLongHorChord;
        private double                    refVersineLeftRailLongHorChord;
        private double                    measVersineLeftRailLongHorChord;
        private double                    refVersineRightRailLongHorChord;
        private double                    measVersineRightRailLongHorChord;
        /// <summary>
        /// Start and end point names, two per chord group, eight strings in all. They are stored
        /// apart from the proof-point names, and nothing here checks that they refer to existing
        /// points.
        /// </summary>
        private string                    pointNameShortVertChordStart;
        private string                    pointNameShortVertChordEnd;
        private string                    pointNameLongVertChordStart;
        private string                    pointNameLongVertChordEnd;
        private string                    pointNameShortHorChordStart;
        private string                    pointNameShortHorChordEnd;
        private string                    pointNameLongHorChordStart;
        private string                    pointNameLongHorChordEnd;
        /// <summary>
        /// Twist trio: a proof-point name plus nominal and actual values. This class computes no
        /// difference or comparison between the two values.
        /// </summary>
        private string                    proofPointNameTwist;
        private double                    nominalTwist;
        private double                    actualTwist;
        /// <summary>
        /// Gauge-change trio with the same name, nominal and actual shape as the twist fields.
        /// </summary>
        private string                    proofPointNameGaugeChange;
        private double                    nominalGaugeChange;
        private double                    actualGaugeChange;
        /// <summary>
        /// Four corr values, lateral and elevation for each rail. In Init they come right after the
        /// gauge-change values and before the nine ref coordinates.
        /// </summary>
        private double                    corrLateralLeftRail;
        private double                    corrElevationLeftRail;
        private double                    corrLateralRightRail;
        private double                    corrElevationRightRail;

        /// <summary>
        /// Every property in this class follows this pattern. The getter returns the field and the
        /// setter stores the value without validation, trimming or change notification. Null, NaN
        /// or out-of-range input is therefore kept as given and read back unchanged.
        /// </summary>
        public override string StationName {
            get { return stationName; }
            set { stationName = value; }
        }

        /// <summary>
        /// Init's parameter for this property is spelled pointname in lower case. It is the first
        /// value Init assigns, while StationName is assigned last of all.
        /// </summary>
        public override string PointName {
            get { return pointName; }
            set { pointName = value; }
        }

        public override string Code {
            get { return code; }
            set { code = value; }
        }

        public override double Chainage {
            get { return chainage; }
            set { chainage = value; }
        }

        public override double GlobalChainage {
            get { return globalChainage; }
            set { globalChainage = value; }
        }

        public override SlabTrackPointStatus PointStatus {
            get { return pointStatus; }
            set { pointStatus = value; }
        }

        public override int CorrectionLevel {
            get { return correctionLevel; }
            set { correctionLevel = value; }
        }

        public override string MastNumber {
            get { return mastNumber; }
            set { mastNumber = value; }
        }

        public override string SleeperNumber {
            get { return sleeperNumber; }
            set { sleeperNumber = value; }
        }

        public override double MeasEastingAxis {
            get { return measEastingAxis; }
            set { measEastingAxis = value; }
        }

        public override double MeasNorthingAxis {
            get { return measNorthingAxis; }
            set { measNorthingAxis = value; }
        }

        public override double MeasElevationGradient {
            get { return measElevationGradient; }
            set { measElevationGradient = value; }
        }

        public override double MeasEastingLeftRail {
            get { return measEastingLeftRail; }
            set { measEastingLeftRail = value; }
        }

        public override double MeasNorthingLeftRail {
            get { return measNorthingLeftRail; }
            set { measNorthingLeftRail = value; }
        }

        public override double MeasElevationLeftRail {
            get { return measElevationLeftRail; }
            set { measElevationLeftRail = value; }
        }

        public override double MeasEastingRightRail {
            get { return measEastingRightRail; }
            set { measEastingRightRail = value; }
        }

        public override double MeasNorthingRightRail {
            get { return measNorthingRightRail; }
            set { measNorthingRightRail = value; }
        }

        public override double MeasElevationRightRail {
            get { return measElevationRightRail; }
            set { measElevationRightRail = value; }
        }

        public override double RefEastingAxis {
            get { return refEastingAxis; }
            set { refEastingAxis = value; }
        }

        public override double RefNorthingAxis {
            get { return refNorthingAxis; }
            set { refNorthingAxis = value; }
        }

        public override double RefElevationGradient {
            get { return refElevationGradient; }
            set { refElevationGradient = value; }
        }

        public override double RefEastingLeftRail {
            get { return refEastingLeftRail; }
            set { refEastingLeftRail = value; }
        }

        public override double RefNorthingLeftRail {
            get { return refNorthingLeftRail; }
            set { refNorthingLeftRail = value; }
        }

        public override double RefElevationLeftRail {
            get { return refElevationLeftRail; }
            set { refElevationLeftRail = value; }
        }

        public override double RefEastingRightRail {
            get { return refEastingRightRail; }
            set { refEastingRightRail = value; }
        }

        public override double RefNorthingRightRail {
            get { return refNorthingRightRail; }
            set { refNorthingRightRail = value; }
        }

        public override double RefElevationRightRail {
            get { return refElevationRightRail; }
            set { refElevationRightRail = value; }
        }

        public override Side HeightRefSide {
            get { return heightRefSide; }
            set { heightRefSide = value; }
        }

        public override Side PositionRefSide {
            get { return positionRefSide; }
            set { positionRefSide = value; }
        }

        /// <summary>
        /// The azimuth is stored in whatever unit the caller supplies, and nothing in this class
        /// converts or normalizes it.
        /// </summary>
        public override double TrackAzimuth {
            get { return trackAzimuth; }
            set { trackAzimuth = value; }
        }

        public override double DeltaHeightGradient {
            get { return deltaHeightGradient; }
            set { deltaHeightGradient = value; }
        }

        public override double DeltaLateralLeftRail {
            get { return deltaLateralLeftRail; }
            set { deltaLateralLeftRail = value; }
        }

        public override double DeltaLateralAxis {
            get { return deltaLateralAxis; }
            set { deltaLateralAxis = value; }
        }

        public override double DeltaLateralRightRail {
            get { return deltaLateralRightRail; }
            set { deltaLateralRightRail = value; }
        }

        /// <summary>
        /// RefCant and MeasCant are independent. Reading either one consults neither the other nor
        /// the gauge values.
        /// </summary>
        public override double RefCant {
            get { return refCant; }
            set { refCant = value; }
        }

        public override double MeasCant {
            get { return measCant; }
            set { measCant = value; }
        }

        public override double MeasGauge {
            get { return measGauge; }
            set { measGauge = value; }
        }

        public override double RefGauge {
            get { return refGauge; }
            set { refGauge = value; }
        }

        /// <summary>
        /// Proof-point names are plain strings with no lookup behind them. The empty string set by
        /// the constructor and any null assigned later are both accepted and returned as is.
        /// </summary>
        public override string ProofPointNameShortVertChord {
            get { return proofPointNameShortVertChord; }
            set { proofPointNameShortVertChord = value; }
        }

        public override double RefVersineGradientShortVertChord {
            get { return refVersineGradientShortVertChord; }
            set { refVersineGradientShortVertChord = value; }
        }

        public override double MeasVersineGradientShortVertChord {
            get { return measVersineGradientShortVertChord; }
            set { measVersineGradientShortVertChord = value; }
        }

        public override double RefVersineLeftRailShortVertChord {
            get { return refVersineLeftRailShortVertChord; }
            set { refVersineLeftRailShortVertChord = value; }
        }

        public override double MeasVersineLeftRailShortVertChord {
            get { return measVersineLeftRailShortVertChord; }
            set { measVersineLeftRailShortVertChord = value; }
        }

        public override double RefVersineRightRailShortVertChord {
            get { return refVersineRightRailShortVertChord; }
            set { refVersineRightRailShortVertChord = value; }
        }

        public override double MeasVersineRightRailShortVertChord {
            get { return measVersineRightRailShortVertChord; }
            set { measVersineRightRailShortVertChord = value; }
        }

        public override string ProofPointNameLongVertChord {
            get { return proofPointNameLongVertChord; }
            set { proofPointNameLongVertChord = value; }
        }

        public override double RefVersineGradientLongVertChord {
            get { return refVersineGradientLongVertChord; }
            set { refVersineGradientLongVertChord = value; }
        }

        public override double MeasVersineGradientLongVertChord {
            get { return measVersineGradientLongVertChord; }
            set { measVersineGradientLongVertChord = value; }
        }

        public override double RefVersineLeftRailLongVertChord {
            get { return refVersineLeftRailLongVertChord; }
            set { refVersineLeftRailLongVertChord = value; }
        }

        public override double MeasVersineLeftRailLongVertChord {
            get { return measVersineLeftRailLongVertChord; }
            set { measVersineLeftRailLongVertChord = value; }
        }

        public override double RefVersineRightRailLongVertChord {
            get { return refVersineRightRailLongVertChord; }
            set { refVersineRightRailLongVertChord = value; }
        }

        public override double MeasVersineRightRailLongVertChord {
            get { return measVersineRightRailLongVertChord; }
            set { measVersineRightRailLongVertChord = value; }
        }

        public override string ProofPointNameShortHorChord {
            get { return proofPointNameShortHorChord; }
            set { proofPointNameShortHorChord = value; }
        }

        public override double RefVersineAxisShortHorChord {
            get { return refVersineAxisShortHorChord; }
            set { refVersineAxisShortHorChord = value; }
        }

        public override double MeasVersineAxisShortHorChord {
            get { return measVersineAxisShortHorChord; }
            set { measVersineAxisShortHorChord = value; }
        }

        public override double RefVersineLeftRailShortHorChord {
            get { return refVersineLeftRailShortHorChord; }
            set { refVersineLeftRailShortHorChord = value; }
        }

        public override double MeasVersineLeftRailShortHorChord {
            get { return measVersineLeftRailShortHorChord; }
            set { measVersineLeftRailShortHorChord = value; }
        }

        public override double RefVersineRightRailShortHorChord {
            get { return refVersineRightRailShortHorChord; }
            set { refVersineRightRailShortHorChord = value; }
        }

        public override double MeasVersineRightRailShortHorChord {
            get { return measVersineRightRailShortHorChord; }
            set { measVersineRightRailShortHorChord = value; }
        }

        public override string ProofPointNameLongHorChord {
            get { return proofPointNameLongHorChord; }
            set { proofPointNameLongHorChord = value; }
        }

        public override double RefVersineAxisLongHorChord {
            get { return refVersineAxisLongHorChord; }
            set { refVersineAxisLongHorChord = value; }
        }

        public override double MeasVersineAxisLongHorChord {
            get { return measVersineAxisLongHorChord; }
            set { measVersineAxisLongHorChord = value; }
        }

        public override double RefVersineLeftRailLongHorChord {
            get { return refVersineLeftRailLongHorChord; }
            set { refVersineLeftRailLongHorChord = value; }
        }

        public override double MeasVersineLeftRailLongHorChord {
            get { return measVersineLeftRailLongHorChord; }
            set { measVersineLeftRailLongHorChord = value; }
        }

        public override double RefVersineRightRailLongHorChord {
            get { return refVersineRightRailLongHorChord; }
            set { refVersineRightRailLongHorChord = value; }
        }

        public override double MeasVersineRightRailLongHorChord {
            get { return measVersineRightRailLongHorChord; }
            set { measVersineRightRailLongHorChord = value; }
        }

        /// <summary>
        /// Chord start and end names. Init assigns all eight in the same short-vert, long-vert,
        /// short-hor, long-hor order in which their fields are declared.
        /// </summary>
        public override string PointNameShortVertChordStart {
            get { return pointNameShortVertChordStart; }
            set { pointNameShortVertChordStart = value; }
        }

        public override string PointNameShortVertChordEnd {
            get { return pointNameShortVertChordEnd; }
            set { pointNameShortVertChordEnd = value; }
        }

        public override string PointNameLongVertChordStart {
            get { return pointNameLongVertChordStart; }
            set { pointNameLongVertChordStart = value; }
        }

        public override string PointNameLongVertChordEnd {
            get { return pointNameLongVertChordEnd; }
            set { pointNameLongVertChordEnd = value; }
        }

        public override string PointNameShortHorChordStart {
            get { return pointNameShortHorChordStart; }
            set { pointNameShortHorChordStart = value; }
        }

        public override string PointNameShortHorChordEnd {
            get { return pointNameShortHorChordEnd; }
            set { pointNameShortHorChordEnd = value; }
        }

        public override string PointNameLongHorChordStart {
            get { return pointNameLongHorChordStart; }
            set { pointNameLongHorChordStart = value; }
        }

        public override string PointNameLongHorChordEnd {
            get { return pointNameLongHorChordEnd; }
            set { pointNameLongHorChordEnd = value; }
        }

        /// <summary>
        /// Setting the twist proof-point name leaves NominalTwist and ActualTwist untouched, and
        /// the reverse holds too.
        /// </summary>
        public override string ProofPointNameTwist {
            get { return proofPointNameTwist; }
            set { proofPointNameTwist = value; }
        }

        public override double NominalTwist {
            get { return nominalTwist; }
            set { nominalTwist = value; }
        }

        public override double ActualTwist {
            get { return actualTwist; }
            set { actualTwist = value; }
        }

        public override string ProofPointNameGaugeChange {
            get { return proofPointNameGaugeChange; }
            set { proofPointNameGaugeChange = value; }
        }

        public override double NominalGaugeChange {
            get { return nominalGaugeChange; }
            set { nominalGaugeChange = value; }
        }

        public override double ActualGaugeChange {
            get { return actualGaugeChange; }
            set { actualGaugeChange = value; }
        }

        /// <summary>
        /// Corr values are only stored, not applied. Setting one leaves the meas and ref
        /// coordinates and the delta values unchanged.
        /// </summary>
        public override double CorrLateralLeftRail {
            get { return corrLateralLeftRail; }
            set { corrLateralLeftRail = value; }
        }

        public override double CorrElevationLeftRail {
            get { return corrElevationLeftRail; }
            set { corrElevationLeftRail = value; }
        }

        public override double CorrLateralRightRail {
            get { return corrLateralRightRail; }
            set { corrLateralRightRail = value; }
        }

        public override double CorrElevationRightRail {
            get { return corrElevationRightRail; }
            set { corrElevationRightRail = value; }
        }

        /// <summary>
        /// Bulk setter that copies each argument into its property, one assignment per property.
        /// Its parameters are grouped differently from the fields: refGauge precedes measGauge, the
        /// nine ref coordinates follow the four corr values, and stationName comes last. Many
        /// neighbouring parameters share the type double or string. An argument passed one position
        /// off among them still compiles and lands in the wrong property without any error, and
        /// named arguments avoid that.
        /// </summary>
        public override void Init(SlabTrack slab, string pointname, string code, double chainage, double globalChainage,
            SlabTrackPointStatus pointStatus, int correctionLevel, string mastNumber, string sleeperNumber,
            double measEastingAxis, double measNorthingAxis, double measElevationGradient, double measEastingLeftRail,
            double measNorthingLeftRail, double measElevationLeftRail, double measEastingRightRail, double measNorthingRightRail,
            double measElevationRightRail, Side heightRefSide, Side positionRefSide, double trackAzimuth, double deltaHeightGradient,
            double deltaLateralLeftRail, double deltaLateralAxis, double deltaLateralRightRail, double refCant, double measCant,
            double refGauge, double measGauge, string proofPointNameShortVertChord, double refVersineGradientShortVertChord,
            double measVersineGradientShortVertChord, double refVersineLeftRailShortVertChord, double measVersineLeftRailShortVertChord,
            double refVersineRightRailShortVertChord, double measVersineRightRailShortVertChord, string proofPointNameLongVertChord,
            double refVersineGradientLongVertChord, double measVersineGradientLongVertChord, double refVersineLeftRailLongVertChord,
            double measVersineLeftRailLongVertChord, double refVersineRightRailLongVertChord, double measVersineRightRailLongVertChord,
            string proofPointNameShortHorChord, double refVersineAxisShortHorChord, double measVersineAxisShortHorChord,
            double refVersineLeftRailShortHorChord, double measVersineLeftRailShortHorChord, double refVersineRightRailShortHorChord,
            double measVersineRightRailShortHorChord, string proofPointNameLongHorChord, double refVersineAxisLongHorChord,
            double measVersineAxisLongHorChord, double refVersineLeftRailLongHorChord, double measVersineLeftRailLongHorChord,
            double refVersineRightRailLongHorChord, double measVersineRightRailLongHorChord, string pointNameShortVertChordStart,
            string pointNameShortVertChordEnd, string pointNameLongVertChordStart, string pointNameLongVertChordEnd,
            string pointNameShortHorChordStart, string pointNameShortHorChordEnd, string pointNameLongHorChordStart,
            string pointNameLongHorChordEnd, string proofPointNameTwist, double nominalTwist, double actualTwist,
            string proofPointNameGaugeChange, double nominalGaugeChange, double actualGaugeChange, double corrLateralLeftRail,
            double corrElevationLeftRail, double corrLateralRightRail, double corrElevationRightRail, double refEastingAxis,
            double refNorthingAxis, double refElevationGradient, double refEastingLeftRail, double refNorthingLeftRail,
            double refElevationLeftRail, double refEastingRightRail, double refNorthingRightRail, double refElevationRightRail,
            string stationName) {
            // The assignments go through the property setters rather than the fields, so a
            // subclass that overrides a setter sees each value Init stores. Every setter shown
            // only stores its value, so the order of these lines has no effect on the result.
            PointName = pointname;
            Code = code;
            Chainage = chainage;
            GlobalChainage = globalChainage;
            PointStatus = pointStatus;
            CorrectionLevel = correctionLevel;
            MastNumber = mastNumber;
            SleeperNumber = sleeperNumber;
            MeasEastingAxis = measEastingAxis;
            MeasNorthingAxis = measNorthingAxis;
            MeasElevationGradient = measElevationGradient;
            MeasEastingLeftRail = measEastingLeftRail;
            MeasNorthingLeftRail = measNorthingLeftRail;
            MeasElevationLeftRail = measElevationLeftRail;
            MeasEastingRightRail = measEastingRightRail;
            MeasNorthingRightRail = measNorthingRightRail;
            MeasElevationRightRail = measElevationRightRail;
            HeightRefSide = heightRefSide;
            PositionRefSide = positionRefSide;
            TrackAzimuth = trackAzimuth;
            DeltaHeightGradient = deltaHeightGradient;
            DeltaLateralLeftRail = deltaLateralLeftRail;
            DeltaLateralAxis = deltaLateralAxis;
            DeltaLateralRightRail = deltaLateralRightRail;
            // Cant and gauge arrive as ref then meas. For example, passing 10, 20, 30 and 40 in
            // these four positions gives RefCant 10, MeasCant 20, RefGauge 30 and MeasGauge 40.
            RefCant = refCant;
            MeasCant = measCant;
            RefGauge = refGauge;
            MeasGauge = measGauge;
            // Each versine group is assigned name first, then ref and meas pairs for the gradient
            // or axis, the left rail and the right rail, mirroring the parameter order.
            ProofPointNameShortVertChord = proofPointNameShortVertChord;
            RefVersineGradientShortVertChord = refVersineGradientShortVertChord;
            MeasVersineGradientShortVertChord = measVersineGradientShortVertChord;
            RefVersineLeftRailShortVertChord = refVersineLeftRailShortVertChord;
            MeasVersineLeftRailShortVertChord = measVersineLeftRailShortVertChord;
            RefVersineRightRailShortVertChord = refVersineRightRailShortVertChord;
            MeasVersineRightRailShortVertChord = measVersineRightRailShortVertChord;
            ProofPointNameLongVertChord = proofPointNameLongVertChord;
            RefVersineGradientLongVertChord = refVersineGradientLongVertChord;
            MeasVersineGradientLongVertChord = measVersineGradientLongVertChord;
            RefVersineLeftRailLongVertChord = refVersineLeftRailLongVertChord;
            MeasVersineLeftRailLongVertChord = measVersineLeftRailLongVertChord;
            RefVersineRightRailLongVertChord = refVersineRightRailLongVertChord;
            MeasVersineRightRailLongVertChord = measVersineRightRailLongVertChord;
            ProofPointNameShortHorChord = proofPointNameShortHorChord;
            RefVersineAxisShortHorChord = refVersineAxisShortHorChord;
            MeasVersineAxisShortHorChord = measVersineAxisShortHorChord;
            RefVersineLeftRailShortHorChord = refVersineLeftRailShortHorChord;
            MeasVersineLeftRailShortHorChord = measVersineLeftRailShortHorChord;
            RefVersineRightRailShortHorChord = refVersineRightRailShortHorChord;
            MeasVersineRightRailShortHorChord = measVersineRightRailShortHorChord;
            ProofPointNameLongHorChord = proofPointNameLongHorChord;
            RefVersineAxisLongHorChord = refVersineAxisLongHorChord;
            MeasVersineAxisLongHorChord = measVersineAxisLongHorChord;
            RefVersineLeftRailLongHorChord = refVersineLeftRailLongHorChord;
            MeasVersineLeftRailLongHorChord = measVersineLeftRailLongHorChord;
            RefVersineRightRailLongHorChord = refVersineRightRailLongHorChord;
            MeasVersineRightRailLongHorChord = measVersineRightRailLongHorChord;
            // The eight endpoint names arrive as one run of strings, so a shift by one position
            // among them compiles and swaps a start name with an end name without notice.
            PointNameShortVertChordStart = pointNameShortVertChordStart;
            PointNameShortVertChordEnd = pointNameShortVertChordEnd;
            PointNameLongVertChordStart = pointNameLongVertChordStart;
            PointNameLongVertChordEnd = pointNameLongVertChordEnd;
            PointNameShortHorChordStart = pointNameShortHorChordStart;
            PointNameShortHorChordEnd = pointNameShortHorChordEnd;
            PointNameLongHorChordStart = pointNameLongHorChordStart;
            PointNameLongHorChordEnd = pointNameLongHorChordEnd;
            // Twist and gauge-change values are stored as given, and nominal and actual values are
            // not compared here.
            ProofPointNameTwist = proofPointNameTwist;
            NominalTwist = nominalTwist;
            ActualTwist = actualTwist;
            ProofPointNameGaugeChange = proofPointNameGaugeChange;
            NominalGaugeChange = nominalGaugeChange;
            ActualGaugeChange = actualGaugeChange;
            // The corr values come from the four parameters right after actualGaugeChange.
            CorrLateralLeftRail = corrLateralLeftRail;
            CorrElevationLeftRail = corrElevationLeftRail;
            CorrLateralRightRail = corrLateralRightRail;
            CorrElevationRightRail = corrElevationRightRail;
            // The ref coordinates are taken from near the end of the parameter list even though
            // their fields sit next to the meas ones. A positional caller must supply them in this
            // late position.
            RefEastingAxis = refEastingAxis;
            RefNorthingAxis = refNorthingAxis;
            RefElevationGradient = refElevationGradient;
            RefEastingLeftRail = refEastingLeftRail;
            RefNorthingLeftRail = refNorthingLeftRail;
            RefElevationLeftRail = refElevationLeftRail;
            RefEastingRightRail = refEastingRightRail;
            RefNorthingRightRail = refNorthingRightRail;
            RefElevationRightRail = refElevationRightRail;
            // StationName is both the last argument and the last assignment. The constructor
            // passes an empty string for it.
            StationName = stationName;
        }

        public override void Delete() {
        }
    }
}
