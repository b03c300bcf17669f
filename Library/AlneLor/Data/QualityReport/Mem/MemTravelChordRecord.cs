/*
 * Holds one point of a travel chord quality report in memory. Each measured, design and difference
 * value sits in its own private field behind an overridden property of TravelChordRecord. Values
 * can be written one property at a time or all at once through Init, which passes each argument to
 * the matching setter. Nothing is computed, checked or converted, so a read returns exactly what
 * was last written. Delete is refused, so these records can only be filled and read.
 */
using System;

namespace AlneLor.Data.QualityReport.Mem
{
    /// <summary>
    /// The base class declares every property abstract or virtual, and this class supplies plain
    /// field storage for each one.
    /// </summary>
    public class MemTravelChordRecord:TravelChordRecord
    {
        #region fields

        /// <summary>
        /// There is one backing field per property, and only the accessors touch them. The double
        /// fields start at 0 until a setter or Init assigns them.
        /// </summary>
        private string _code;
        private double _chainage;
        private double _globalChainage;
        private double _refEast;
        private double _refNorth;
        private double _refElevation;
        private double _refGauge;
        private double _measGauge;
        private double _refCant;
        private double _measCant;
        private double _deltaHeight;
        private double _deltaLateral;
        private double _deltaCant;
        private double _designedHorVersineShortChord;
        private double _measuredHorVersineShortChord;
        private double _designedHorVersineLongChord;
        private double _measuredHorVersineLongChord;
        private double _designedVertVersineShortChord;
        private double _measuredVertVersineShortChord;
        private double _designedVertVersineLongChord;
        private double _measuredVertVersineLongChord;
        private double _azimuth;
        private double _slope;
        private double _twist;
        private double _twistRatio;
        private double _twist2;
        private double _twistRatio2;
        /// <summary>
        /// _pointType and _hRef hold their enum's default value until PointType or HRef is set.
        /// </summary>
        private VorsysPointType _pointType;
        private Side _hRef;
        private string _name;
        private double _east;
        private double _north;
        private double _elevation;

        #endregion

        /// <summary>
        /// Name and Code start as empty strings rather than null, so a record read before Init does
        /// not hand callers a null string. Every numeric value stays at 0.
        /// </summary>
        public MemTravelChordRecord()
        {
            Name = "";
            Code = "";
        }

        /// <summary>
        /// The setter does no trimming or null check, so the constructor's empty string is replaced
        /// by whatever is passed, including null.
        /// </summary>
        public override string Code
        {
            get =>_code;
            set => _code=value;
        }
        public override double Chainage
        {
            get=>_chainage;
            set => _chainage = value;
        }

        public override double GlobalChainage
        {
            get => _globalChainage;
            set => _globalChainage = value;
        }

        public override double RefEast
        {
            get => _refEast;
            set => _refEast = value;
        }

        public override double RefNorth
        {
            get => _refNorth;
            set => _refNorth = value;
        }

        public override double RefElevation
        {
            get => _refElevation;
            set => _refElevation = value;
        }

        public override double RefGauge
        {
            get => _refGauge;
            set => _refGauge = value;
        }

        public override double MeasGauge
        {
            get => _measGauge;
            set => _measGauge = value;
        }

        public override double RefCant
        {
            get => _refCant;
            set => _refCant = value;
        }

        public override double MeasCant
        {
            get => _measCant;
            set => _measCant = value;
        }

        /// <summary>
        /// DeltaHeight, DeltaLateral and DeltaCant are stored as given. They are not derived from
        /// the reference and measured values here, so they can disagree with those values if either
        /// side is set separately.
        /// </summary>
        public override double DeltaHeight
        {
            get => _deltaHeight;
            set => _deltaHeight = value;
        }

        public override double DeltaLateral
        {
            get => _deltaLateral;
            set => _deltaLateral = value;
        }

        public override double DeltaCant
        {
            get => _deltaCant;
            set => _deltaCant = value;
        }

        /// <summary>
        /// Each designed versine is kept next to its measured versine for both chord lengths and
        /// both planes. No difference between the pair is calculated in this class.
        /// </summary>
        public override double DesignedHorVersineShortChord
        {
            get => _designedHorVersineShortChord;
            set => _designedHorVersineShortChord = value;
        }

        public override double MeasuredHorVersineShortChord
        {
            get => _measuredHorVersineShortChord;
            set => _measuredHorVersineShortChord = value;
        }

        public override double DesignedHorVersineLongChord
        {
            get => _designedHorVersineLongChord;
            set => _designedHorVersineLongChord = value;
        }

        public override double MeasuredHorVersineLongChord
        {
            get => _measuredHorVersineLongChord;
            set => _measuredHorVersineLongChord = value;
        }

        public override double DesignedVertVersineShortChord
        {
            get => _designedVertVersineShortChord;
            set => _designedVertVersineShortChord = value;
        }

        public override double MeasuredVertVersineShortChord
        {
            get => _measuredVertVersineShortChord;
            set => _measuredVertVersineShortChord = value;
        }

        public override double DesignedVertVersineLongChord
        {
            get => _designedVertVersineLongChord;
            set => _designedVertVersineLongChord = value;
        }

        public override double MeasuredVertVersineLongChord
        {
            get => _measuredVertVersineLongChord;
            set => _measuredVertVersineLongChord = value;
        }

        public override double Azimuth
        {
            get => _azimuth;
            set => _azimuth = value;
        }

        public override double Slope
        {
            get => _slope;
            set => _slope = value;
        }

        /// <summary>
        /// Twist/TwistRatio and Twist2/TwistRatio2 are independent stored pairs. No ratio is worked
        /// out from a twist, so setting one value leaves its partner unchanged.
        /// </summary>
        public override double Twist
        {
            get => _twist;
            set => _twist = value;
        }

        public override double TwistRatio
        {
            get => _twistRatio;
            set => _twistRatio = value;
        }

        public override double Twist2
        {
            get => _twist2;
            set => _twist2 = value;
        }

        public override double TwistRatio2
        {
            get => _twistRatio2;
            set => _twistRatio2 = value;
        }

        public override VorsysPointType PointType
        {
            get => _pointType;
            set => _pointType = value;
        }

        public override Side HRef
        {
            get => _hRef;
            set => _hRef = value;
        }

        /// <summary>
        /// Init overwrites every stored value, including Name and Code, through the property
        /// setters, so no earlier value survives. The assignments do not depend on each other, and
        /// their order differs from the parameter order without any effect. The parameters are a
        /// long positional run of doubles, so a swapped pair still compiles and stores silently
        /// wrong data. For example, measCant comes before measGauge, but refCant comes before
        /// refGauge and deltaLateral comes before deltaHeight. Callers must follow the exact
        /// parameter order.
        /// </summary>
        public override void Init(TravelChord parent, string name, string code, double chainage, double globalChainage,
            double east, double north, double elevation, double refEast, double refNorth, double refElevation,
            double measCant, double measGauge, double refCant, double refGauge, double deltaLateral, double deltaHeight,
            double deltaCant, double designedHorVersineShortChord, double measuredHorVersineShortChord,
            double designedHorVersineLongChord, double measuredHorVersineLongChord, double designedVertVersineShortChord,
            double measuredVertVersineShortChord, double designedVertVersineLongChord, double measuredVertVersineLongChord,
            double twist,
            double twistRatio, double twist2, double twistRatio2, double azimuth, double slope, VorsysPointType pointType,
            Side hRef)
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
            MeasGauge = measGauge;
            RefCant = refCant;
            RefGauge = refGauge;
            DeltaLateral = deltaLateral;
            DeltaCant = deltaCant;
            DeltaHeight = deltaHeight;
            DesignedHorVersineLongChord = designedHorVersineLongChord;
            DesignedHorVersineShortChord = designedHorVersineShortChord;
            DesignedVertVersineLongChord = designedVertVersineLongChord;
            DesignedVertVersineShortChord = designedVertVersineShortChord;
            MeasuredHorVersineLongChord = measuredHorVersineLongChord;
            MeasuredHorVersineShortChord = measuredHorVersineShortChord;
            MeasuredVertVersineLongChord = measuredVertVersineLongChord;
            MeasuredVertVersineShortChord = measuredVertVersineShortChord;
            Twist = twist;
            TwistRatio = twistRatio;
            Twist2 = twist2;
            TwistRatio2 = twistRatio2;
            Azimuth = azimuth;
            Slope = slope;
            PointType = pointType;
            HRef = hRef;
        }

        /// <summary>
        /// Name behaves like Code: a plain pass-through with no validation, starting as an empty
        /// string.
        /// </summary>
        public override string Name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>
        /// East, North and Elevation are stored separately from RefEast, RefNorth and RefElevation,
        /// and no offset between the two positions is computed here.
        /// </summary>
        public override double East
        {
            get => _east;
            set => _east = value;
        }

        public override double North
        {
            get => _north;
            set => _north = value;
        }

        public override double Elevation
        {
            get => _elevation;
            set => _elevation = value;
        }

        //only to satisfy the interface implementation
        public override void Delete()
        {
            // Every call fails with NotSupportedException and changes nothing. Code that removes
            // records must therefore avoid calling this on this type or catch the exception.
            throw new NotSupportedException();
        }
    }
}
