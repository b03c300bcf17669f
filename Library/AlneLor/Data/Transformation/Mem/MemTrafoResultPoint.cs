/*
 * Holds one transformation result point entirely in memory, keeping measured, reference and
 * derived track values in private fields exposed through property overrides of TrafoResultPoint.
 * Every constructor ends in Init, which copies each argument into its property and, when the job
 * passed in is a MemTrafoJob, appends the point to that job's TrafoResultPointList. The only state
 * shared with other objects is that list, which holds a reference to this same point rather than a
 * copy. Delete has no store to act on, so it changes neither the point nor any list.
 */
using AlneLor.Data.Transformation.Comparer;

namespace AlneLor.Data.Transformation.Mem
{
    /// <summary>
    /// Each property below reads and writes its own field with no check, rounding or conversion, so
    /// any double, including NaN, an infinity or the 100000000 placeholder, comes back exactly as
    /// it was stored.
    /// </summary>
    public class MemTrafoResultPoint : TrafoResultPoint
    {
        #region Properties

        /// <summary>
        /// Init copies the text arguments unchanged, so a null passed there is stored as null; only
        /// the parameterless constructor guarantees empty strings.
        /// </summary>
        private string _name;
        private string _code;
        private string _comment;
        private string _chordName;
        /// <summary>
        /// Measured and reference cant are kept side by side; nothing in the class derives one from
        /// the other or stores a difference between them.
        /// </summary>
        private double _measCant;
        private double _refCant;
        private double _deltaHeight;
        /// <summary>
        /// Both sides start as Side.NONE in the parameterless constructor and otherwise hold
        /// whatever the caller passed, with no check that they agree.
        /// </summary>
        private Side _heightRefSide;
        private Side _horRefSide;
        private double _measLateral;
        private double _refLateral;
        /// <summary>
        /// Each location is kept as a separate east, north and elevation triple rather than one
        /// point value, so the three axes can be set independently.
        /// </summary>
        private double _linePointEast;
        private double _linePointNorth;
        private double _linePointElevation;
        /// <summary>
        /// Measured values for the centre, then the left and the right, nine doubles in all, each
        /// filled from its own constructor argument.
        /// </summary>
        private double _measuredPointEast;
        private double _measuredPointNorth;
        private double _measuredPointElevation;
        private double _measuredPointLeftEast;
        private double _measuredPointLeftNorth;
        private double _measuredPointLeftElevation;
        private double _measuredPointRightEast;
        private double _measuredPointRightNorth;
        private double _measuredPointRightElevation;
        /// <summary>
        /// The reference set mirrors the measured set in the same centre, left, right order;
        /// nothing here computes a difference between the two sets.
        /// </summary>
        private double _refPointEast;
        private double _refPointNorth;
        private double _refPointElevation;
        private double _refPointLeftEast;
        private double _refPointLeftNorth;
        private double _refPointLeftElevation;
        private double _refPointRightEast;
        private double _refPointRightNorth;
        private double _refPointRightElevation;
        /// <summary>
        /// The three chainage values are stored independently; no conversion between axis, global
        /// and internal chainage happens in this class.
        /// </summary>
        private double _chainageOnAxis;
        private double _chainageGlobalKmLine;
        private double _chainageInternalKmLine;
        /// <summary>
        /// Starts as RwPointType.Unknown when the parameterless constructor is used.
        /// </summary>
        private RwPointType _pointType;
        /// <summary>
        /// Gauge values and the per-side gauge extensions are all supplied by the caller; no
        /// extension is computed from the measured and reference gauge.
        /// </summary>
        private double _measGauge;
        private double _refGauge;
        private double _gaugeExtensionLeft;
        private double _gaugeExtensionRight;
        private double _railInclinationLeft;
        private double _railInclinationRight;
        /// <summary>
        /// Four per-side deltas; in Init's argument list they alternate lateral and height for each
        /// side, which is not the field order shown here.
        /// </summary>
        private double _deltaLateralLeft;
        private double _deltaLateralRight;
        private double _deltaHeightLeft;
        private double _deltaHeightRight;
        private double _deltaHeightHorAlign;
        /// <summary>
        /// Stored as given like every other value; a radius of zero or an infinite radius gets no
        /// special treatment.
        /// </summary>
        private double _radiusHorAlign;
        private double _horDirection;
        private double _slopePercent;
        private double _radiusVertAlign;
        /// <summary>
        /// The canted values are supplied separately from MeasLateral and DeltaHeight; the class
        /// never computes one set from the other.
        /// </summary>
        private double _lateralCanted;
        private double _deltaHeightCanted;
        /// <summary>
        /// DateTime is a value type, so the stored timestamp is a copy; the parameterless
        /// constructor leaves it at DateTime.MinValue, not the current time.
        /// </summary>
        private System.DateTime _timestamp;

        #endregion

        #region Constructor & Init

        /// <summary>
        /// Every numeric field starts at 100000000 and the text fields start empty, so a
        /// default-built point is recognisable by that value and never reads as a real zero offset.
        /// Callers testing for "not set" must compare against the same number.
        /// </summary>
        public MemTrafoResultPoint()
            : this("", "", "", "", 100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000,
                100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000,
                100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000,
                100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000,
                100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000, 100000000,
                100000000, 100000000, RwPointType.Unknown, Side.NONE, Side.NONE,
                System.DateTime.MinValue)
        {
        }

        /// <summary>
        /// Builds a point that belongs to no job: a null job passes through to Init, which then
        /// adds the point to no list.
        /// </summary>
        public MemTrafoResultPoint(string name, string code, string comment, string chordName, double chainageOnAxis,
            double chainageGlobalKmLine, double chainageInternalKmLine, double linePointEast, double linePointNorth,
            double linePointElevation, double measurePointEast, double measurePointNorth, double measurePointElevation,
            double pointLeftEast, double pointLeftNorth, double pointLeftElevation, double pointRightEast,
            double pointRightNorth, double pointRightElevation, double refLinePointEast, double refLinePointNorth,
            double refLinePointElevation, double refPointLeftEast, double refPointLeftNorth, double refPointLeftElevation,
            double refPointRightEast, double refPointRightNorth, double refPointRightElevation, double measCant,
            double refCant, double measGauge, double refGauge, double gaugeExtLeft, double gaugeExtRight, double lateral,
            double refLateral, double deltaHeight, double deltaLateralLeft, double deltaHeightLeft,
            double deltaLateralRight,
            double deltaHeightRight, double deltaHeightHorAlign, double radiusHorAlign, double horDirection,
            double radiusVertAlign,
            double lateralCanted, double deltaHeightCanted, double railIncLeft, double railIncRight, double slopePercent,
            RwPointType pointType, Side heightRefLine, Side horRefSide, System.DateTime timestamp)
            : this(null, name, code, comment, chordName, chainageOnAxis, chainageGlobalKmLine, chainageInternalKmLine,
                linePointEast, linePointNorth, linePointElevation, measurePointEast, measurePointNorth,
                measurePointElevation, pointLeftEast,
                pointLeftNorth, pointLeftElevation, pointRightEast, pointRightNorth, pointRightElevation, refLinePointEast,
                refLinePointNorth, refLinePointElevation, refPointLeftEast, refPointLeftNorth, refPointLeftElevation,
                refPointRightEast, refPointRightNorth, refPointRightElevation, measCant, refCant, measGauge, refGauge,
                gaugeExtLeft, gaugeExtRight, lateral, refLateral, deltaHeight, deltaLateralLeft, deltaHeightLeft,
                deltaLateralRight, deltaHeightRight, deltaHeightHorAlign, radiusHorAlign, horDirection, radiusVertAlign,
                lateralCanted, deltaHeightCanted,
                railIncLeft, railIncRight, slopePercent, pointType, heightRefLine, horRefSide, timestamp)
        {
        }

        /// <summary>
        /// All work happens in Init, so a point built here and a pooled point filled later through
        /// Init end up in the same state.
        /// </summary>
        public MemTrafoResultPoint(TrafoJob trafoJob, string name, string code, string comment,
            string chordName, double chainageOnAxis, double chainageGlobalKmLine, double chainageInternalKmLine,
            double linePointEast,
            double linePointNorth, double linePointElevation, double measurePointEast, double measurePointNorth,
            double measurePointElevation, double pointLeftEast, double pointLeftNorth, double pointLeftElevation,
            double pointRightEast, double pointRightNorth, double pointRightElevation, double refLinePointEast,
            double refLinePointNorth, double refLinePointElevation, double refPointLeftEast, double refPointLeftNorth,
            double refPointLeftElevation, double refPointRightEast, double refPointRightNorth,
            double refPointRightElevation,
            double measCant, double refCant, double measGauge, double refGauge, double gaugeExtLeft, double gaugeExtRight,
            double lateral, double refLateral, double deltaHeight, double deltaLateralLeft, double deltaHeightLeft,
            double deltaLateralRight, double deltaHeightRight, double deltaHeightHorAlign, double radiusHorAlign,
            double horDirection, double radiusVertAlign, double lateralCanted, double deltaHeightCanted, double railIncLeft,
            double railIncRight, double slopePercent, RwPointType pointType, Side heightRefLine, Side horRefSide,
            System.DateTime timestamp)
        {
            // Init runs after the field initialisers, so any value given here replaces the
            // defaults.
            Init(trafoJob, name, code, comment, chordName, chainageOnAxis, chainageGlobalKmLine, chainageInternalKmLine,
                linePointEast, linePointNorth, linePointElevation, measurePointEast, measurePointNorth,
                measurePointElevation, pointLeftEast,
                pointLeftNorth, pointLeftElevation, pointRightEast, pointRightNorth, pointRightElevation, refLinePointEast,
                refLinePointNorth, refLinePointElevation, refPointLeftEast, refPointLeftNorth, refPointLeftElevation,
                refPointRightEast, refPointRightNorth, refPointRightElevation, measCant, refCant, measGauge, refGauge,
                gaugeExtLeft, gaugeExtRight, lateral, refLateral, deltaHeight, deltaLateralLeft, deltaHeightLeft,
                deltaLateralRight, deltaHeightRight, deltaHeightHorAlign, radiusHorAlign, horDirection, radiusVertAlign,
                lateralCanted, deltaHeightCanted,
                railIncLeft, railIncRight, slopePercent, pointType, heightRefLine, horRefSide, timestamp);
        }

        /// <summary>
        /// A MemTrafoJob list holds this same object, so renaming the point after Init also changes
        /// the name seen through that list.
        /// </summary>
        public override string Name
        {
            get => _name;
            set => _name = value;
        }

        public override string Code
        {
            get => _code;
            set => _code = value;
        }

        public override string Comment
        {
            get => _comment;
            set => _comment = value;
        }

        /// <summary>
        /// Like the other text properties it accepts any string, including empty or null, and is
        /// not matched against any chord.
        /// </summary>
        public override string ChordName
        {
            get => _chordName;
            set => _chordName = value;
        }

        /// <summary>
        /// Setting MeasCant or RefCant updates no other property, so values that belong together
        /// have to be set together by the caller.
        /// </summary>
        public override double MeasCant
        {
            get => _measCant;
            set => _measCant = value;
        }

        public override double RefCant
        {
            get => _refCant;
            set => _refCant = value;
        }

        public override double DeltaHeight
        {
            get => _deltaHeight;
            set => _deltaHeight = value;
        }

        /// <summary>
        /// HeightRefSide and HorRefSide are independent, so a point may refer heights to one side
        /// and horizontal offsets to the other; nothing checks that they agree.
        /// </summary>
        public override Side HeightRefSide
        {
            get => _heightRefSide;
            set => _heightRefSide = value;
        }

        public override Side HorRefSide
        {
            get => _horRefSide;
            set => _horRefSide = value;
        }

        /// <summary>
        /// Kept apart from LateralCanted; setting one leaves the other unchanged.
        /// </summary>
        public override double MeasLateral
        {
            get => _measLateral;
            set => _measLateral = value;
        }

        public override double RefLateral
        {
            get => _refLateral;
            set => _refLateral = value;
        }

        /// <summary>
        /// Setting one axis leaves the other two untouched. Example: after the parameterless
        /// constructor, setting only LinePointEast to 512.3 leaves LinePointNorth and
        /// LinePointElevation at 100000000, so a caller testing for "not set" must test each axis.
        /// </summary>
        public override double LinePointEast
        {
            get => _linePointEast;
            set => _linePointEast = value;
        }

        public override double LinePointNorth
        {
            get => _linePointNorth;
            set => _linePointNorth = value;
        }

        public override double LinePointElevation
        {
            get => _linePointElevation;
            set => _linePointElevation = value;
        }

        public override double MeasuredPointEast
        {
            get => _measuredPointEast;
            set => _measuredPointEast = value;
        }

        public override double MeasuredPointNorth
        {
            get => _measuredPointNorth;
            set => _measuredPointNorth = value;
        }

        public override double MeasuredPointElevation
        {
            get => _measuredPointElevation;
            set => _measuredPointElevation = value;
        }

        public override double MeasuredPointLeftEast
        {
            get => _measuredPointLeftEast;
            set => _measuredPointLeftEast = value;
        }

        public override double MeasuredPointLeftNorth
        {
            get => _measuredPointLeftNorth;
            set => _measuredPointLeftNorth = value;
        }

        public override double MeasuredPointLeftElevation
        {
            get => _measuredPointLeftElevation;
            set => _measuredPointLeftElevation = value;
        }

        public override double MeasuredPointRightEast
        {
            get => _measuredPointRightEast;
            set => _measuredPointRightEast = value;
        }

        public override double MeasuredPointRightNorth
        {
            get => _measuredPointRightNorth;
            set => _measuredPointRightNorth = value;
        }

        public override double MeasuredPointRightElevation
        {
            get => _measuredPointRightElevation;
            set => _measuredPointRightElevation = value;
        }

        /// <summary>
        /// The reference coordinates can be changed one axis at a time, in the same way as the
        /// measured ones, without any link between the two sets.
        /// </summary>
        public override double RefPointEast
        {
            get => _refPointEast;
            set => _refPointEast = value;
        }

        public override double RefPointNorth
        {
            get => _refPointNorth;
            set => _refPointNorth = value;
        }

        public override double RefPointElevation
        {
            get => _refPointElevation;
            set => _refPointElevation = value;
        }

        public override double RefPointLeftEast
        {
            get => _refPointLeftEast;
            set => _refPointLeftEast = value;
        }

        public override double RefPointLeftNorth
        {
            get => _refPointLeftNorth;
            set => _refPointLeftNorth = value;
        }

        public override double RefPointLeftElevation
        {
            get => _refPointLeftElevation;
            set => _refPointLeftElevation = value;
        }

        public override double RefPointRightEast
        {
            get => _refPointRightEast;
            set => _refPointRightEast = value;
        }

        public override double RefPointRightNorth
        {
            get => _refPointRightNorth;
            set => _refPointRightNorth = value;
        }

        public override double RefPointRightElevation
        {
            get => _refPointRightElevation;
            set => _refPointRightElevation = value;
        }

        /// <summary>
        /// Chainages are plain doubles here; no range or sign check rejects a negative or very
        /// large chainage.
        /// </summary>
        public override double ChainageOnAxis
        {
            get => _chainageOnAxis;
            set => _chainageOnAxis = value;
        }

        public override double ChainageGlobalKmLine
        {
            get => _chainageGlobalKmLine;
            set => _chainageGlobalKmLine = value;
        }

        public override double ChainageInternalKmLine
        {
            get => _chainageInternalKmLine;
            set => _chainageInternalKmLine = value;
        }

        /// <summary>
        /// Changing the point type clears or recomputes no coordinate or offset.
        /// </summary>
        public override RwPointType PointType
        {
            get => _pointType;
            set => _pointType = value;
        }

        public override double MeasGauge
        {
            get => _measGauge;
            set => _measGauge = value;
        }

        public override double RefGauge
        {
            get => _refGauge;
            set => _refGauge = value;
        }

        /// <summary>
        /// The per-side gauge extensions do not depend on MeasGauge or RefGauge; changing a gauge
        /// leaves them as they were.
        /// </summary>
        public override double GaugeExtensionLeft
        {
            get => _gaugeExtensionLeft;
            set => _gaugeExtensionLeft = value;
        }

        public override double GaugeExtensionRight
        {
            get => _gaugeExtensionRight;
            set => _gaugeExtensionRight = value;
        }

        /// <summary>
        /// Left and right rail inclinations have separate setters and no shared constraint.
        /// </summary>
        public override double RailInclinationLeft
        {
            get => _railInclinationLeft;
            set => _railInclinationLeft = value;
        }

        public override double RailInclinationRight
        {
            get => _railInclinationRight;
            set => _railInclinationRight = value;
        }

        public override double DeltaLateralLeft
        {
            get => _deltaLateralLeft;
            set => _deltaLateralLeft = value;
        }

        public override double DeltaLateralRight
        {
            get => _deltaLateralRight;
            set => _deltaLateralRight = value;
        }

        public override double DeltaHeightLeft
        {
            get => _deltaHeightLeft;
            set => _deltaHeightLeft = value;
        }

        public override double DeltaHeightRight
        {
            get => _deltaHeightRight;
            set => _deltaHeightRight = value;
        }

        public override double DeltaHeightHorAlign
        {
            get => _deltaHeightHorAlign;
            set => _deltaHeightHorAlign = value;
        }

        public override double RadiusHorAlign
        {
            get => _radiusHorAlign;
            set => _radiusHorAlign = value;
        }

        public override double HorDirection
        {
            get => _horDirection;
            set => _horDirection = value;
        }

        public override double SlopePercent
        {
            get => _slopePercent;
            set => _slopePercent = value;
        }

        public override double RadiusVertAlign
        {
            get => _radiusVertAlign;
            set => _radiusVertAlign = value;
        }

        public override double LateralCanted
        {
            get => _lateralCanted;
            set => _lateralCanted = value;
        }

        public override double DeltaHeightCanted
        {
            get => _deltaHeightCanted;
            set => _deltaHeightCanted = value;
        }

        /// <summary>
        /// The setter accepts any DateTime of any Kind and does not convert it to another time
        /// zone.
        /// </summary>
        public override System.DateTime Timestamp
        {
            get => _timestamp;
            set => _timestamp = value;
        }

        /// <summary>
        /// Parameter names do not all match the properties they set: lateral goes to MeasLateral,
        /// heightRefLine to HeightRefSide, and the refLinePoint coordinates to RefPoint. The
        /// argument order is positional and identical in all three constructors, so any reordering
        /// must be done in every one of them.
        /// </summary>
        public override void Init(TrafoJob trafoJob, string name, string code, string comment,
            string chordName, double chainageOnAxis, double chainageGlobalKmLine, double chainageInternalKmLine,
            double linePointEast,
            double linePointNorth, double linePointElevation, double measurePointEast, double measurePointNorth,
            double measurePointElevation, double pointLeftEast, double pointLeftNorth, double pointLeftElevation,
            double pointRightEast, double pointRightNorth, double pointRightElevation, double refLinePointEast,
            double refLinePointNorth, double refLinePointElevation, double refPointLeftEast, double refPointLeftNorth,
            double refPointLeftElevation, double refPointRightEast, double refPointRightNorth,
            double refPointRightElevation,
            double measCant, double refCant, double measGauge, double refGauge, double gaugeExtLeft, double gaugeExtRight,
            double lateral, double refLateral, double deltaHeight, double deltaLateralLeft, double deltaHeightLeft,
            double deltaLateralRight, double deltaHeightRight, double deltaHeightHorAlign, double radiusHorAlign,
            double horDirection, double radiusVertAlign, double lateralCanted, double deltaHeightCanted, double railIncLeft,
            double railIncRight, double slopePercent, RwPointType pointType, Side heightRefLine, Side horRefSide,
            System.DateTime timestamp)
        {
            // Assignments go through the property setters rather than the fields, so a subclass
            // overriding a setter sees every value Init passes. Each setter writes only its own
            // field, so the order of these lines does not change the result, and every property is
            // assigned, so calling Init again on an existing point overwrites all values at once.
            Name = name;
            Code = code;
            Comment = comment;
            ChordName = chordName;
            // The 46 double parameters run in a row and share one type, so the compiler cannot
            // catch two swapped arguments; a swapped pair such as measCant and refCant is stored
            // without any error.
            MeasCant = measCant;
            RefCant = refCant;
            DeltaHeight = deltaHeight;
            HeightRefSide = heightRefLine;
            HorRefSide = horRefSide;
            MeasLateral = lateral;
            RefLateral = refLateral;
            LinePointEast = linePointEast;
            LinePointNorth = linePointNorth;
            LinePointElevation = linePointElevation;
            MeasuredPointEast = measurePointEast;
            MeasuredPointNorth = measurePointNorth;
            MeasuredPointElevation = measurePointElevation;
            // The pointLeft and pointRight arguments carry no "measured" in their names, but they
            // fill the MeasuredPointLeft and MeasuredPointRight properties, not the reference
            // ones.
            MeasuredPointLeftEast = pointLeftEast;
            MeasuredPointLeftNorth = pointLeftNorth;
            MeasuredPointLeftElevation = pointLeftElevation;
            MeasuredPointRightEast = pointRightEast;
            MeasuredPointRightNorth = pointRightNorth;
            MeasuredPointRightElevation = pointRightElevation;
            RefPointEast = refLinePointEast;
            RefPointNorth = refLinePointNorth;
            RefPointElevation = refLinePointElevation;
            // Unlike the centre reference point, the left and right reference values come from
            // arguments whose names match their properties.
            RefPointLeftEast = refPointLeftEast;
            RefPointLeftNorth = refPointLeftNorth;
            RefPointLeftElevation = refPointLeftElevation;
            RefPointRightEast = refPointRightEast;
            RefPointRightNorth = refPointRightNorth;
            RefPointRightElevation = refPointRightElevation;
            // Chainages come early in the argument list but are assigned here; a value's position
            // in the argument list, not the order of these assignments, decides where it lands.
            ChainageOnAxis = chainageOnAxis;
            ChainageGlobalKmLine = chainageGlobalKmLine;
            ChainageInternalKmLine = chainageInternalKmLine;
            // PointType and the two Side values are enums, so a numeric value cast to any of them
            // is stored even when the enum defines no member for it.
            PointType = pointType;
            MeasGauge = measGauge;
            RefGauge = refGauge;
            GaugeExtensionLeft = gaugeExtLeft;
            GaugeExtensionRight = gaugeExtRight;
            // railIncLeft and railIncRight come after deltaHeightCanted in the argument list, not
            // next to the gauge values, which matters when building calls by position.
            RailInclinationLeft = railIncLeft;
            RailInclinationRight = railIncRight;
            // The arguments arrive as deltaLateralLeft, deltaHeightLeft, deltaLateralRight,
            // deltaHeightRight. A caller who passes both laterals and then both heights puts the
            // right lateral into DeltaHeightLeft and the left height into DeltaLateralRight.
            DeltaLateralLeft = deltaLateralLeft;
            DeltaLateralRight = deltaLateralRight;
            DeltaHeightLeft = deltaHeightLeft;
            DeltaHeightRight = deltaHeightRight;
            DeltaHeightHorAlign = deltaHeightHorAlign;
            RadiusHorAlign = radiusHorAlign;
            // No wrapping into any range is applied, so a direction beyond a full turn or below
            // zero is kept exactly as passed.
            HorDirection = horDirection;
            SlopePercent = slopePercent;
            RadiusVertAlign = radiusVertAlign;
            LateralCanted = lateralCanted;
            DeltaHeightCanted = deltaHeightCanted;
            // The list step that follows comes after every assignment, so by the time the point
            // appears in a job's list all of its values are already set.
            Timestamp = timestamp;

            // Only an in-memory job gets this point added to its list. Any other job type, or a
            // null job, leaves the point unattached without raising an error.
            if (trafoJob is MemTrafoJob memTrafoJob)
            {
                // Init adds to the list every time it runs and never checks for an existing entry.
                // Calling Init twice on one point with the same MemTrafoJob lists that point
                // twice.
                memTrafoJob.TrafoResultPointList.Add(this);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The point has no backing store, so there is nothing to delete here. The point also stays
        /// in any job list it was added to.
        /// </summary>
        public override void Delete()
        {
            // Does nothing because it's a Mem object
        }

        #endregion
    }
}
