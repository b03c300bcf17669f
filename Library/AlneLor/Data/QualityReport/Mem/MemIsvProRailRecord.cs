/*
 * Holds rail survey records in memory for three record kinds, each a class that stores every value
 * of its abstract base in a private field behind a plain get/set override. Data comes in through
 * constructors that forward to the Init overloads. Each Init writes its arguments through the
 * public property setters, so a derived class that overrides a property still sees the assignment.
 * The job or parent argument that Init receives is never stored in these classes; only the values
 * are kept. Nothing is computed or checked: every value is stored exactly as given.
 */
namespace AlneLor.Data.QualityReport.Mem
{
    /// <summary>
    /// In-memory record for one point of a measured alignment, pairing reference (design) values
    /// with measured ones. Instances can be built empty, copied from another record, or filled from
    /// individual values.
    /// </summary>
    public class MemIsvProRailRecord : IsvProRailRecord
    {
        /// <summary>
        /// Backing fields; each one is read and written only through the matching override, so the
        /// object holds no other state.
        /// </summary>
        private string code;
        private double chainage;
        private double globalChainage;
        private double refEast;
        private double refNorth;
        private double refElevation;
        private double deltaLateral;
        private double deltaHeight;
        private double refGauge;
        private double measGauge;
        private double refCant;
        private double measCant;
        private double refChordHorizontal;
        private double refChordVertical;
        private double measChordHorizontal;
        private double measChordVertical;
        private double radiusHorizontal;
        private double radiusVertical;
        private double designSpeed;
        private double twist;
        private string name;
        private double east;
        private double north;
        private double elevation;
        /// <summary>
        /// Kept through HRef and set last by the long Init.
        /// </summary>
        private Side hRef;
        private bool isTransisionCurve;

        /// <summary>
        /// Leaves every field at its default: null strings, zero numbers, false for the curve flag
        /// and default(Side) for the reference side, until a setter or Init fills them.
        /// </summary>
        public MemIsvProRailRecord()
        {

        }
        /// <summary>
        /// Copies from another record by handing over to the inherited two-argument Init, passing
        /// no job; the values copied are whatever that overload reads from the record.
        /// </summary>
        public MemIsvProRailRecord(IsvProRailRecord record)
        {
            Init(null, record);
        }
        /// <summary>
        /// Argument order is positional and differs from field order: the chords come as
        /// refChordHorizontal, measChordHorizontal, refChordVertical, measChordVertical, so
        /// swapping two doubles here compiles silently and mixes the measured and reference values.
        /// </summary>
        public MemIsvProRailRecord(string name, string code, double chainage, double globalChainage, double refEast, double refNorth, double refElevation, double measEast, double measNorth, double measElevation, double deltaLateral, double deltaHeight, double refGauge, double measGauge, double refCant, double measCant, double refChordHorizontal, double measChordHorizontal, double refChordVertical, double measChordVertical, double radiusHorizontal, double radiusVertical, double designSpeed, double twist, bool isTransisionCurve, Side hRef)
        {
            Init(null, name, code, chainage, globalChainage, refEast, refNorth, refElevation, measEast, measNorth, measElevation, deltaLateral, deltaHeight, refGauge, measGauge, refCant, measCant, refChordHorizontal, measChordHorizontal, refChordVertical, measChordVertical, radiusHorizontal, radiusVertical, designSpeed, twist, isTransisionCurve, hRef);
        }
        public override string Code { get => code; set => code = value; }
        public override double Chainage { get => chainage; set => chainage = value; }
        public override double GlobalChainage { get => globalChainage; set => globalChainage = value; }
        public override double RefEast { get => refEast; set => refEast = value; }
        public override double RefNorth { get => refNorth; set => refNorth = value; }
        public override double RefElevation { get => refElevation; set => refElevation = value; }
        public override double DeltaLateral { get => deltaLateral; set => deltaLateral = value; }
        public override double DeltaHeight { get => deltaHeight; set => deltaHeight = value; }
        public override double RefGauge { get => refGauge; set => refGauge = value; }
        public override double MeasGauge { get => measGauge; set => measGauge = value; }
        public override double RefCant { get => refCant; set => refCant = value; }
        public override double MeasCant { get => measCant; set => measCant = value; }
        public override double RefChordHorizontal { get => refChordHorizontal; set => refChordHorizontal = value; }
        public override double RefChordVertical { get => refChordVertical; set => refChordVertical = value; }
        public override double MeasChordHorizontal { get => measChordHorizontal; set => measChordHorizontal = value; }
        public override double MeasChordVertical { get => measChordVertical; set => measChordVertical = value; }
        public override double RadiusHorizontal { get => radiusHorizontal; set => radiusHorizontal = value; }
        public override double RadiusVertical { get => radiusVertical; set => radiusVertical = value; }
        public override double DesignSpeed { get => designSpeed; set => designSpeed = value; }
        public override double Twist { get => twist; set => twist = value; }


        /// <summary>
        /// Assigns all values in one pass and ignores the job argument. The measured coordinates
        /// measEast, measNorth and measElevation have no fields of their own; they are written to
        /// East, North and Elevation, so after Init the East property returns measEast while
        /// RefEast holds the design coordinate.
        /// </summary>
        public override void Init(IsvProRailJob job, string name, string code, double chainage, double globalChainage, double refEast, double refNorth, double refElevation, double measEast, double measNorth, double measElevation, double deltaLateral, double deltaHeight, double refGauge, double measGauge, double refCant, double measCant, double refChordHorizontal, double measChordHorizontal, double refChordVertical, double measChordVertical, double radiusHorizontal, double radiusVertical, double designSpeed, double twist, bool isTransisionCurve, Side hRef)
        {
            Name = name;
            Code = code;
            Chainage = chainage;
            GlobalChainage = globalChainage;
            RefEast = refEast;
            RefNorth = refNorth;
            RefElevation = refElevation;
            // The measured position becomes the record's own position; a caller reading East,
            // North or Elevation gets the measured point, not the reference one.
            East = measEast;
            North = measNorth;
            Elevation = measElevation;
            DeltaLateral = deltaLateral;
            DeltaHeight = deltaHeight;
            RefGauge = refGauge;
            MeasGauge = measGauge;
            RefCant = refCant;
            MeasCant = measCant;
            RefChordHorizontal = refChordHorizontal;
            MeasChordHorizontal = measChordHorizontal;
            RefChordVertical = refChordVertical;
            MeasChordVertical = measChordVertical;
            RadiusHorizontal = radiusHorizontal;
            RadiusVertical = radiusVertical;
            DesignSpeed = designSpeed;
            Twist = twist;
            IsTransisionCurve = isTransisionCurve;
            HRef = hRef;
        }

        /// <summary>
        /// Name and the position come from the base contract alongside the values above; they are
        /// plain field storage like the rest.
        /// </summary>
        public override string Name { get => name; set => name = value; }
        public override double East { get => east; set => east = value; }
        public override double North { get => north; set => north = value; }
        public override double Elevation { get => elevation; set => elevation = value; }

        public override Side HRef { get => hRef; set => hRef = value; }

        /// <summary>
        /// The property spelling IsTransisionCurve must match the base member it overrides, so it
        /// cannot be renamed here alone.
        /// </summary>
        public override bool IsTransisionCurve { get => isTransisionCurve; set => isTransisionCurve = value; }
    }
}
namespace AlneLor.Data.QualityReport.Mem
{
    /// <summary>
    /// In-memory record that also carries direction and height triples (reference, measured, peak),
    /// a cant deviation, separate height and horizontal reference sides, and a point type.
    /// </summary>
    public class MemMksRecord : MksRecord
    {
        private string code;
        private double chainage;
        private double globalChainage;
        private double refEast;
        private double refNorth;
        private double refElevation;
        private double deltaLateral;
        private double deltaHeight;
        private double deltaCant;
        private double refGauge;
        private double measGauge;
        private double refCant;
        private double measCant;
        private double measDir;
        private double peakDir;
        private double refDir;
        private double measHeight;
        private double peakHeight;
        private double refHeight;
        private double twist;
        private Side heightRefSide;
        private Side horRefSide;
        private VorsysPointType pointType;
        private string name;
        private double east;
        private double north;
        private double elevation;

        /// <summary>
        /// Unlike the other two classes, a new instance is never left at zero: every numeric
        /// property starts at 100000000, both strings are empty, the point type is LINE and both
        /// reference sides are NONE.
        /// </summary>
        public MemMksRecord()
        {
            // An int that widens exactly to double for each of the 22 numeric parameters; the 12
            // plus 10 values on the two lines below fill chainage through twist in Init's order.
            var max = 100000000;
            // Goes through the full Init with no parent, so the default values are set through the
            // same setters as real data.
            Init(null, "", "",
                max, max, max, max, max, max, max, max, max, max, max, max,
                max, max, max, max, max, max, max, max, max, max,
                VorsysPointType.LINE, Side.NONE, Side.NONE);
        }

        public override string Code { get => code; set => code = value; }
        public override double Chainage { get => chainage; set => chainage = value; }
        public override double GlobalChainage { get => globalChainage; set => globalChainage = value; }
        public override double RefEast { get => refEast; set => refEast = value; }
        public override double RefNorth { get => refNorth; set => refNorth = value; }
        public override double RefElevation { get => refElevation; set => refElevation = value; }
        public override double DeltaLateral { get => deltaLateral; set => deltaLateral = value; }
        public override double DeltaHeight { get => deltaHeight; set => deltaHeight = value; }
        public override double DeltaCant { get => deltaCant; set => deltaCant = value; }
        public override double RefGauge { get => refGauge; set => refGauge = value; }
        public override double MeasGauge { get => measGauge; set => measGauge = value; }
        public override double RefCant { get => refCant; set => refCant = value; }
        public override double MeasCant { get => measCant; set => measCant = value; }
        public override double MeasDir { get => measDir; set => measDir = value; }
        public override double PeakDir { get => peakDir; set => peakDir = value; }
        public override double RefDir { get => refDir; set => refDir = value; }
        public override double MeasHeight { get => measHeight; set => measHeight = value; }
        public override double PeakHeight { get => peakHeight; set => peakHeight = value; }
        public override double RefHeight { get => refHeight; set => refHeight = value; }
        public override double Twist { get => twist; set => twist = value; }
        public override Side HeightRefSide { get => heightRefSide; set => heightRefSide = value; }
        public override Side HorRefSide { get => horRefSide; set => horRefSide = value; }
        public override VorsysPointType PointType { get => pointType; set => pointType = value; }

        /// <summary>
        /// Parameter order groups the values differently from the properties: position first, then
        /// reference position, then cant and gauge as measured-before-reference (measCant,
        /// measGauge, refCant, refGauge), then the deltas, then each direction and height triple as
        /// ref, meas, peak. The parent argument is accepted but not stored.
        /// </summary>
        public override void Init(Mks parent, string name, string code, double chainage, double globalChainage, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double measCant, double measGauge, double refCant, double refGauge, double deltaLateral, double deltaHeight, double deltaCant, double refDir, double measDir, double peakDir, double refHeight, double measHeight, double peakHeight, double twist, VorsysPointType pointType, Side heightRefSide, Side horRefSide)
        {
            Name = name;
            Code = code;
            Chainage = chainage;
            GlobalChainage = globalChainage;
            East = east;
            North = north;
            Elevation = elevation;
            RefEast = refEast;
            RefNorth = refNorth;
            RefElevation = refElevation;
            MeasCant = measCant;
            // The assignment order here has no effect, because each setter only writes its own
            // field and none reads another.
            MeasDir = measDir;
            MeasGauge = measGauge;
            RefCant = refCant;
            RefGauge = refGauge;
            DeltaCant = deltaCant;
            DeltaLateral = deltaLateral;
            DeltaHeight = deltaHeight;
            RefDir = refDir;
            PeakDir = peakDir;
            MeasHeight = measHeight;
            PeakHeight = peakHeight;
            RefHeight = refHeight;
            Twist = twist;
            PointType = pointType;
            HeightRefSide = heightRefSide;
            HorRefSide = horRefSide;
        }

        /// <summary>
        /// Copies another MksRecord of any implementation by reading each of its getters and
        /// passing the values positionally to the long Init, so the order of arguments must track
        /// that overload's parameter list exactly. A null record fails on the first property read.
        /// The parent is passed through to the long overload.
        /// </summary>
        public override void Init(Mks parent, MksRecord record)
        {
            Init(parent, record.Name, record.Code, record.Chainage, record.GlobalChainage, record.East, record.North, record.Elevation, record.RefEast, record.RefNorth, record.RefElevation, record.MeasCant, record.MeasGauge, record.RefCant, record.RefGauge, record.DeltaLateral, record.DeltaHeight, record.DeltaCant, record.RefDir, record.MeasDir, record.PeakDir, record.RefHeight, record.MeasHeight, record.PeakHeight, record.Twist, record.PointType, record.HeightRefSide, record.HorRefSide);
        }

        /// <summary>
        /// Name and the position are the record's own point, set from the east, north and elevation
        /// arguments of Init.
        /// </summary>
        public override string Name { get => name; set => name = value; }
        public override double East { get => east; set => east = value; }
        public override double North { get => north; set => north = value; }
        public override double Elevation { get => elevation; set => elevation = value; }
    }
}
namespace AlneLor.Data.QualityReport.Mem
{
    /// <summary>
    /// In-memory record of cant, gauge, twist, gradient and left/right horizontal and vertical
    /// versines, each versine held as a measured and a design value, plus an internal label and a
    /// height reference side. It has no parameterless constructor, so it is built from values or
    /// from another record.
    /// </summary>
    public class MemPolishTravelChordRecord : PolishTravelChordRecord
    {
        private double chainage;
        private double globalChainage;
        private string code;
        private double refCant;
        private double measCant;
        private double refGauge;
        private double measGauge;
        private double horizontalVersaineLeftMeas;
        private double horizontalVersaineRightMeas;
        private double horizontalVersaineLeftDesign;
        private double horizontalVersaineRightDesign;
        private double verticalVersaineLeftMeas;
        private double verticalVersaineRightMeas;
        private double verticalVersaineLeftDesign;
        private double verticalVersaineRightDesign;
        private double twist;
        private double gradient;
        /// <summary>
        /// Backs the internal Label property; the Init parameter of the same name feeds it.
        /// </summary>
        private string printableHashCode;
        private Side hRef;

        /// <summary>
        /// Copies by handing over to the inherited two-argument Init with no job; which values it
        /// takes from the record is decided by that overload.
        /// </summary>
        public MemPolishTravelChordRecord(PolishTravelChordRecord record)
        {
            Init(null, record);
        }
        /// <summary>
        /// Each versine comes as a measured and design pair per side (left meas, left design, right
        /// meas, right design), which is not the order the fields are declared in; the order must
        /// be kept when calling.
        /// </summary>
        public MemPolishTravelChordRecord(double chainage, double globalChainage, string code, double refCant, double measCant, double refGauge, double measGauge, double horizontalVersaineLeftMeas, double horizontalVersaineLeftDesign, double horizontalVersaineRightMeas, double horizontalVersaineRightDesign, double verticalVersaineLeftMeas, double verticalVersaineLeftDesign, double verticalVersaineRightMeas, double verticalVersaineRightDesign, double twist, double gradient, Side hRef)
        {
            // Passes an empty string for the label, so records built from values start with Label
            // equal to "".
            Init(null, chainage, globalChainage, code, refCant, measCant, refGauge, measGauge, horizontalVersaineLeftMeas, horizontalVersaineLeftDesign, horizontalVersaineRightMeas, horizontalVersaineRightDesign, verticalVersaineLeftMeas, verticalVersaineLeftDesign, verticalVersaineRightMeas, verticalVersaineRightDesign, twist, gradient, "", hRef);
        }

        public override double Chainage { get => chainage; set => chainage = value; }
        public override double GlobalChainage { get => globalChainage; set => globalChainage = value; }
        public override string Code { get => code; set => code = value; }
        public override double RefCant { get => refCant; set => refCant = value; }
        public override double MeasCant { get => measCant; set => measCant = value; }
        public override double RefGauge { get => refGauge; set => refGauge = value; }
        public override double MeasGauge { get => measGauge; set => measGauge = value; }
        public override double HorizontalVersaineLeftMeas { get => horizontalVersaineLeftMeas; set => horizontalVersaineLeftMeas = value; }
        public override double HorizontalVersaineRightMeas { get => horizontalVersaineRightMeas; set => horizontalVersaineRightMeas = value; }
        public override double HorizontalVersaineLeftDesign { get => horizontalVersaineLeftDesign; set => horizontalVersaineLeftDesign = value; }
        public override double HorizontalVersaineRightDesign { get => horizontalVersaineRightDesign; set => horizontalVersaineRightDesign = value; }
        public override double VerticalVersaineLeftMeas { get => verticalVersaineLeftMeas; set => verticalVersaineLeftMeas = value; }
        public override double VerticalVersaineRightMeas { get => verticalVersaineRightMeas; set => verticalVersaineRightMeas = value; }
        public override double VerticalVersaineLeftDesign { get => verticalVersaineLeftDesign; set => verticalVersaineLeftDesign = value; }
        public override double VerticalVersaineRightDesign { get => verticalVersaineRightDesign; set => verticalVersaineRightDesign = value; }
        public override double Twist { get => twist; set => twist = value; }
        public override double Gradient { get => gradient; set => gradient = value; }


        /// <summary>
        /// Internal, so only code in the same assembly can read or set the label, and the two Init
        /// overloads are the usual way it gets filled.
        /// </summary>
        internal override string Label { get => printableHashCode; set => printableHashCode = value; }

        public override Side HRef { get => hRef; set => hRef = value; }

        /// <summary>
        /// Writes every value through its property and ignores the job argument; Label is the one
        /// value not exposed publicly, set from the printableHashCode argument.
        /// </summary>
        internal override void Init(PolishTravelChordJob job, double chainage, double globalChainage, string code, double refCant, double measCant, double refGauge, double measGauge, double horizontalVersaineLeftMeas, double horizontalVersaineLeftDesign, double horizontalVersaineRightMeas, double horizontalVersaineRightDesign, double verticalVersaineLeftMeas, double verticalVersaineLeftDesign, double verticalVersaineRightMeas, double verticalVersaineRightDesign, double twist, double gradient, string printableHashCode, Side hRef)
        {
            Chainage = chainage;
            GlobalChainage = globalChainage;
            Code = code;
            RefCant = refCant;
            MeasCant = measCant;
            RefGauge = refGauge;
            MeasGauge = measGauge;
            HorizontalVersaineLeftMeas = horizontalVersaineLeftMeas;
            HorizontalVersaineLeftDesign = horizontalVersaineLeftDesign;
            HorizontalVersaineRightMeas = horizontalVersaineRightMeas;
            HorizontalVersaineRightDesign = horizontalVersaineRightDesign;
            VerticalVersaineLeftMeas = verticalVersaineLeftMeas;
            VerticalVersaineLeftDesign = verticalVersaineLeftDesign;
            VerticalVersaineRightMeas = verticalVersaineRightMeas;
            VerticalVersaineRightDesign = verticalVersaineRightDesign;
            Twist = twist;
            Gradient = gradient;
            // Label takes printableHashCode unchanged, including the empty string the value
            // constructor passes.
            Label = printableHashCode;
            // HRef is set last with the other plain values; no check ties it to the versine sides.
            HRef = hRef;
        }
    }
}
