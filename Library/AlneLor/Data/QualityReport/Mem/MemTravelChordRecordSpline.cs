/*
 * Holds one survey record's values in memory. Each overridden property is a getter and setter over
 * its own private field, named with a p prefix. Values arrive one at a time through the setters,
 * or all at once through Init, which routes every argument through the matching property. A read
 * returns the last value written by either path; if nothing was written, it returns the
 * constructor's empty string for Name and Code or the type default for every other member. No
 * member reads another, so no call order is required, except that Init or a setter must run if the
 * constructor defaults are not wanted; Delete stores nothing and always throws.
 */
using System;

namespace AlneLor.Data.QualityReport.Mem
{
    /// <summary>
    /// In-memory record of one survey point. Every value is held in a plain field, and each
    /// override reads and writes that field with no checks, conversion or rounding. Any double is
    /// kept as given, including NaN, infinities and negative values. Nothing is computed from other
    /// members, so derived values such as DeltaCant, GaugeVariation, Twist or Tqi stay whatever the
    /// caller last wrote. They are not kept in step with the measured and reference values they
    /// relate to.
    /// </summary>
    public class MemTravelChordRecordSpline : TravelChordRecordSpline
    {
        /// <summary>
        /// pCode and pName are the only string fields. The constructor sets both to "" through
        /// their properties, but neither setter rejects null, so later reads can return null.
        /// </summary>
        private string pCode;
        /// <summary>
        /// pChainage, pGlobalChainage and pChainageCenterLine are three independent fields. Writing
        /// one never moves another, so a caller that changes Chainage on a reused record must set
        /// the other two itself if they are meant to agree.
        /// </summary>
        private double pChainage;
        private double pGlobalChainage;
        /// <summary>
        /// These hold the reference position of the point, which pairs with the measured position
        /// in pEast, pNorth and pElevation further down. The difference between the two positions
        /// is not computed here: pDeltaHeight and pDeltaLateral hold only what was written to them.
        /// </summary>
        private double pRefEast;
        private double pRefNorth;
        private double pRefElevation;
        /// <summary>
        /// Gauge and cant are each kept as a reference value and a measured value. pGaugeVariation
        /// and pDeltaCant sit elsewhere in the field list and are not refreshed when any of these
        /// four fields change.
        /// </summary>
        private double pRefGauge;
        private double pMeasGauge;
        private double pRefCant;
        private double pMeasCant;
        private double pDeltaHeight;
        private double pDeltaLateral;
        private double pDeltaCant;
        /// <summary>
        /// These are the eight centre versines, one field for each of the 2 x 2 x 2 combinations of
        /// designed or measured, horizontal or vertical, and short or long chord. The left and
        /// right groups below repeat the same eight per rail, giving 24 versine fields in all.
        /// </summary>
        private double pDesignedHorVersineShortChord;
        private double pMeasuredHorVersineShortChord;
        private double pDesignedHorVersineLongChord;
        private double pMeasuredHorVersineLongChord;
        private double pDesignedVertVersineShortChord;
        private double pMeasuredVertVersineShortChord;
        private double pDesignedVertVersineLongChord;
        private double pMeasuredVertVersineLongChord;
        /// <summary>
        /// pAzimuth and pSlope are stored with no range check. An azimuth of 400 or -1 is kept
        /// exactly as written, and so is any slope value.
        /// </summary>
        private double pAzimuth;
        private double pSlope;
        /// <summary>
        /// These are two twist values, each with its own ratio. No ratio is recomputed from its
        /// twist, so TwistRatio can disagree with Twist without the record noticing.
        /// </summary>
        private double pTwist;
        private double pTwistRatio;
        private double pTwist2;
        private double pTwistRatio2;
        /// <summary>
        /// pTqi is a plain stored double like the rest. Nothing in this class builds it from other
        /// fields.
        /// </summary>
        private double pTqi;
        /// <summary>
        /// The enum fields pPointType, pHSide, pHorRefSide and pHorElementType start at the value 0
        /// of their enum type and keep it until Init or a setter writes them.
        /// </summary>
        private VorsysPointType pPointType;
        private string pName;
        /// <summary>
        /// pEast, pNorth and pElevation form the point position. They are written only by their own
        /// setters or from Init's east, north and elevation arguments.
        /// </summary>
        private double pEast;
        private double pNorth;
        private double pElevation;
        /// <summary>
        /// This triple is declared in East, Elevation, North order, unlike the other triples. The
        /// order has no effect, because each field is reached only through its own property.
        /// </summary>
        private double pCenterMeasEast;
        private double pCenterMeasElevation;
        private double pCenterMeasNorth;
        /// <summary>
        /// The reference centre position is a third triple, separate from both pRef* and
        /// pCenterMeas*. No member copies values from one triple into another.
        /// </summary>
        private double pCenterRefEast;
        private double pCenterRefElevation;
        private double pCenterRefNorth;
        /// <summary>
        /// There is one inclination per rail, and the two are written independently.
        /// </summary>
        private double pLeftRailInc;
        private double pRightRailInc;
        /// <summary>
        /// A record that was never initialised reads DateTime.MinValue here, with
        /// DateTimeKind.Unspecified. Code that treats MinValue as "no time" relies on this default,
        /// and Init replaces it with whatever it is passed.
        /// </summary>
        private DateTime pTimestamp;
        private double pChainageCenterLine;
        /// <summary>
        /// pRadiusHorizontal starts at 0. Nothing in this class compares it with pHorElementType.
        /// </summary>
        private double pRadiusHorizontal;
        private Side pHSide;
        private Side pHorRefSide;
        private HorizontalElementType pHorElementType;
        /// <summary>
        /// pGaugeVariation is a stored value, not one derived from pRefGauge and pMeasGauge.
        /// </summary>
        private double pGaugeVariation;
        /// <summary>
        /// The left-rail fields mirror the centre layout field for field, and the right-rail block
        /// below does the same. Each group is written only through its own properties, so updating
        /// one rail leaves the other rail and the centre unchanged.
        /// </summary>
        private double pLeftRefEast;
        private double pLeftRefNorth;
        private double pLeftRefElevation;
        private double pLeftEast;
        private double pLeftNorth;
        private double pLeftElevation;
        private double pLeftDeltaHeight;
        private double pLeftDeltaLateral;
        private double pLeftDesignedHorVersineShortChord;
        private double pLeftMeasuredHorVersineShortChord;
        private double pLeftDesignedHorVersineLongChord;
        private double pLeftMeasuredHorVersineLongChord;
        private double pLeftDesignedVertVersineShortChord;
        private double pLeftMeasuredVertVersineShortChord;
        private double pLeftDesignedVertVersineLongChord;
        private double pLeftMeasuredVertVersineLongChord;
        private double pRightRefEast;
        private double pRightRefNorth;
        private double pRightRefElevation;
        private double pRightEast;
        private double pRightNorth;
        private double pRightElevation;
        private double pRightDeltaHeight;
        private double pRightDeltaLateral;
        private double pRightDesignedHorVersineShortChord;
        private double pRightMeasuredHorVersineShortChord;
        private double pRightDesignedHorVersineLongChord;
        private double pRightMeasuredHorVersineLongChord;
        private double pRightDesignedVertVersineShortChord;
        private double pRightMeasuredVertVersineShortChord;
        private double pRightDesignedVertVersineLongChord;
        private double pRightMeasuredVertVersineLongChord;

        /// <summary>
        /// Name and Code start as empty strings, so a record created here and never passed through
        /// Init does not return null for them. Every other member keeps its type default until set:
        /// 0 for the doubles, the zero value of each enum, and DateTime.MinValue for Timestamp. A
        /// zero that was never set cannot be told apart from a measured zero.
        /// </summary>
        public MemTravelChordRecordSpline()
        {
            Name = "";
            Code = "";
        }

        #region Overrides
        /// <summary>
        /// Code's setter stores whatever it receives, null included. Only the constructor supplies
        /// "", and it does so before any caller can reach the object.
        /// </summary>
        public override string Code
        {
            get => pCode;
            set => pCode = value;
        }

        /// <summary>
        /// Chainage, GlobalChainage and ChainageCenterLine each have their own backing field and no
        /// cross-check. For example, setting Chainage to 1250.0 on a fresh record leaves
        /// GlobalChainage at 0.
        /// </summary>
        public override double Chainage
        {
            get => pChainage;
            set => pChainage = value;
        }

        public override double GlobalChainage
        {
            get => pGlobalChainage;
            set => pGlobalChainage = value;
        }

        public override double RefEast
        {
            get => pRefEast;
            set => pRefEast = value;
        }

        public override double RefNorth
        {
            get => pRefNorth;
            set => pRefNorth = value;
        }

        public override double RefElevation
        {
            get => pRefElevation;
            set => pRefElevation = value;
        }

        /// <summary>
        /// RefGauge and MeasGauge read back unchanged, and GaugeVariation is not derived from them.
        /// With RefGauge set to 1.435 and MeasGauge to 1.438, GaugeVariation still reads 0 on a
        /// fresh record until it is assigned itself.
        /// </summary>
        public override double RefGauge
        {
            get => pRefGauge;
            set => pRefGauge = value;
        }

        public override double MeasGauge
        {
            get => pMeasGauge;
            set => pMeasGauge = value;
        }

        /// <summary>
        /// Cant works the same way. With RefCant at 0.100 and MeasCant at 0.105, DeltaCant keeps
        /// its previous value (0 on a fresh record), not 0.005, until DeltaCant itself is set.
        /// </summary>
        public override double RefCant
        {
            get => pRefCant;
            set => pRefCant = value;
        }

        public override double MeasCant
        {
            get => pMeasCant;
            set => pMeasCant = value;
        }

        /// <summary>
        /// DeltaHeight and DeltaLateral are stored values, not differences computed from Elevation
        /// and RefElevation or from the horizontal coordinates. They change only when written.
        /// </summary>
        public override double DeltaHeight
        {
            get => pDeltaHeight;
            set => pDeltaHeight = value;
        }

        public override double DeltaLateral
        {
            get => pDeltaLateral;
            set => pDeltaLateral = value;
        }

        public override double DeltaCant
        {
            get => pDeltaCant;
            set => pDeltaCant = value;
        }

        /// <summary>
        /// Each versine property reads and writes only its own field. Assigning a designed value
        /// never touches the matching measured value, so a caller comparing the two must have
        /// written both.
        /// </summary>
        public override double DesignedHorVersineShortChord
        {
            get => pDesignedHorVersineShortChord;
            set => pDesignedHorVersineShortChord = value;
        }

        public override double MeasuredHorVersineShortChord
        {
            get => pMeasuredHorVersineShortChord;
            set => pMeasuredHorVersineShortChord = value;
        }

        public override double DesignedHorVersineLongChord
        {
            get => pDesignedHorVersineLongChord;
            set => pDesignedHorVersineLongChord = value;
        }

        public override double MeasuredHorVersineLongChord
        {
            get => pMeasuredHorVersineLongChord;
            set => pMeasuredHorVersineLongChord = value;
        }

        public override double DesignedVertVersineShortChord
        {
            get => pDesignedVertVersineShortChord;
            set => pDesignedVertVersineShortChord = value;
        }

        public override double MeasuredVertVersineShortChord
        {
            get => pMeasuredVertVersineShortChord;
            set => pMeasuredVertVersineShortChord = value;
        }

        public override double DesignedVertVersineLongChord
        {
            get => pDesignedVertVersineLongChord;
            set => pDesignedVertVersineLongChord = value;
        }

        public override double MeasuredVertVersineLongChord
        {
            get => pMeasuredVertVersineLongChord;
            set => pMeasuredVertVersineLongChord = value;
        }

        /// <summary>
        /// Azimuth holds any double and is not wrapped into a range, so 370 stays 370 and NaN stays
        /// NaN.
        /// </summary>
        public override double Azimuth
        {
            get => pAzimuth;
            set => pAzimuth = value;
        }

        public override double Slope
        {
            get => pSlope;
            set => pSlope = value;
        }

        /// <summary>
        /// Twist and Twist2 are separate slots with their own ratios. Writing Twist leaves Twist2,
        /// TwistRatio and TwistRatio2 as they were.
        /// </summary>
        public override double Twist
        {
            get => pTwist;
            set => pTwist = value;
        }

        public override double TwistRatio
        {
            get => pTwistRatio;
            set => pTwistRatio = value;
        }

        public override double Twist2
        {
            get => pTwist2;
            set => pTwist2 = value;
        }

        public override double TwistRatio2
        {
            get => pTwistRatio2;
            set => pTwistRatio2 = value;
        }

        /// <summary>
        /// Tqi reads 0 on a fresh record and afterwards the last value written. No other member
        /// feeds it.
        /// </summary>
        public override double Tqi
        {
            get => pTqi;
            set => pTqi = value;
        }

        /// <summary>
        /// PointType reads the enum's value 0 until something sets it.
        /// </summary>
        public override VorsysPointType PointType
        {
            get => pPointType;
            set => pPointType = value;
        }

        /// <summary>
        /// Name, like Code, accepts null. A record built by the constructor alone returns "", while
        /// one whose Init received a null name returns null.
        /// </summary>
        public override string Name
        {
            get => pName;
            set => pName = value;
        }

        /// <summary>
        /// East, North and Elevation form the point position. This triple is independent of the
        /// CenterMeas and CenterRef triples.
        /// </summary>
        public override double East
        {
            get => pEast;
            set => pEast = value;
        }

        public override double North
        {
            get => pNorth;
            set => pNorth = value;
        }

        public override double Elevation
        {
            get => pElevation;
            set => pElevation = value;
        }

        /// <summary>
        /// Each of the three CenterMeas properties maps to its own same-named field. Their
        /// declaration order, East then Elevation then North, carries no meaning.
        /// </summary>
        public override double CenterMeasEast
        {
            get => pCenterMeasEast;
            set => pCenterMeasEast = value;
        }

        public override double CenterMeasElevation
        {
            get => pCenterMeasElevation;
            set => pCenterMeasElevation = value;
        }

        public override double CenterMeasNorth
        {
            get => pCenterMeasNorth;
            set => pCenterMeasNorth = value;
        }

        /// <summary>
        /// The CenterRef triple is read and written apart from RefEast, RefNorth and RefElevation.
        /// The same coordinates must be written to both triples if they are meant to match.
        /// </summary>
        public override double CenterRefEast
        {
            get => pCenterRefEast;
            set => pCenterRefEast = value;
        }

        public override double CenterRefElevation
        {
            get => pCenterRefElevation;
            set => pCenterRefElevation = value;
        }

        public override double CenterRefNorth
        {
            get => pCenterRefNorth;
            set => pCenterRefNorth = value;
        }

        /// <summary>
        /// LeftRailInc and RightRailInc share no field, so writing one leaves the other unchanged.
        /// </summary>
        public override double LeftRailInc
        {
            get => pLeftRailInc;
            set => pLeftRailInc = value;
        }

        public override double RightRailInc
        {
            get => pRightRailInc;
            set => pRightRailInc = value;
        }

        /// <summary>
        /// DateTime is a value type, so the getter hands back a copy. A caller cannot change the
        /// stored timestamp by modifying the value it receives.
        /// </summary>
        public override DateTime Timestamp
        {
            get => pTimestamp;
            set => pTimestamp = value;
        }

        public override double ChainageCenterLine
        {
            get => pChainageCenterLine;
            set => pChainageCenterLine = value;
        }

        /// <summary>
        /// RadiusHorizontal accepts 0, negative and infinite values. Whether a given HorElementType
        /// calls for a radius is not checked here.
        /// </summary>
        public override double RadiusHorizontal
        {
            get => pRadiusHorizontal;
            set => pRadiusHorizontal = value;
        }

        /// <summary>
        /// HRef is backed by pHSide. HorRefSide is a separate property with its own field,
        /// pHorRefSide. Setting one does not change the other.
        /// </summary>
        public override Side HRef
        {
            get => pHSide;
            set => pHSide = value;
        }

        /// <summary>
        /// HRef and HorRefSide both start at the value 0 of Side, so the two read equal until
        /// either one is written.
        /// </summary>
        public override Side HorRefSide
        {
            get => pHorRefSide;
            set => pHorRefSide = value;
        }

        /// <summary>
        /// HorElementType reads the enum's value 0 on a fresh record. It is stored without
        /// reference to RadiusHorizontal or either Side value.
        /// </summary>
        public override HorizontalElementType HorElementType
        {
            get => pHorElementType;
            set => pHorElementType = value;
        }

        /// <summary>
        /// The GaugeVariation setter stores any double. A later write to RefGauge or MeasGauge does
        /// not overwrite it.
        /// </summary>
        public override double GaugeVariation
        {
            get => pGaugeVariation;
            set => pGaugeVariation = value;
        }

        /// <summary>
        /// The left reference triple is independent of both the centre reference (RefEast and the
        /// rest) and the right reference triple.
        /// </summary>
        public override double LeftRefEast
        {
            get => pLeftRefEast;
            set => pLeftRefEast = value;
        }

        public override double LeftRefNorth
        {
            get => pLeftRefNorth;
            set => pLeftRefNorth = value;
        }

        public override double LeftRefElevation
        {
            get => pLeftRefElevation;
            set => pLeftRefElevation = value;
        }

        /// <summary>
        /// The left measured position is written separately from the left reference position.
        /// LeftDeltaLateral and LeftDeltaHeight are not computed from the two.
        /// </summary>
        public override double LeftEast
        {
            get => pLeftEast;
            set => pLeftEast = value;
        }

        public override double LeftNorth
        {
            get => pLeftNorth;
            set => pLeftNorth = value;
        }

        public override double LeftElevation
        {
            get => pLeftElevation;
            set => pLeftElevation = value;
        }

        /// <summary>
        /// LeftDeltaHeight and LeftDeltaLateral, like the centre deltas, hold only what was last
        /// assigned.
        /// </summary>
        public override double LeftDeltaHeight
        {
            get => pLeftDeltaHeight;
            set => pLeftDeltaHeight = value;
        }

        public override double LeftDeltaLateral
        {
            get => pLeftDeltaLateral;
            set => pLeftDeltaLateral = value;
        }

        public override double LeftDesignedHorVersineShortChord
        {
            get => pLeftDesignedHorVersineShortChord;
            set => pLeftDesignedHorVersineShortChord = value;
        }

        public override double LeftMeasuredHorVersineShortChord
        {
            get => pLeftMeasuredHorVersineShortChord;
            set => pLeftMeasuredHorVersineShortChord = value;
        }

        public override double LeftDesignedHorVersineLongChord
        {
            get => pLeftDesignedHorVersineLongChord;
            set => pLeftDesignedHorVersineLongChord = value;
        }

        public override double LeftMeasuredHorVersineLongChord
        {
            get => pLeftMeasuredHorVersineLongChord;
            set => pLeftMeasuredHorVersineLongChord = value;
        }

        public override double LeftDesignedVertVersineShortChord
        {
            get => pLeftDesignedVertVersineShortChord;
            set => pLeftDesignedVertVersineShortChord = value;
        }

        public override double LeftMeasuredVertVersineShortChord
        {
            get => pLeftMeasuredVertVersineShortChord;
            set => pLeftMeasuredVertVersineShortChord = value;
        }

        public override double LeftDesignedVertVersineLongChord
        {
            get => pLeftDesignedVertVersineLongChord;
            set => pLeftDesignedVertVersineLongChord = value;
        }

        public override double LeftMeasuredVertVersineLongChord
        {
            get => pLeftMeasuredVertVersineLongChord;
            set => pLeftMeasuredVertVersineLongChord = value;
        }

        /// <summary>
        /// The right-rail properties repeat the left-rail set one for one, each with its own field,
        /// so no value is shared between the rails.
        /// </summary>
        public override double RightRefEast
        {
            get => pRightRefEast;
            set => pRightRefEast = value;
        }

        public override double RightRefNorth
        {
            get => pRightRefNorth;
            set => pRightRefNorth = value;
        }

        public override double RightRefElevation
        {
            get => pRightRefElevation;
            set => pRightRefElevation = value;
        }

        public override double RightEast
        {
            get => pRightEast;
            set => pRightEast = value;
        }

        public override double RightNorth
        {
            get => pRightNorth;
            set => pRightNorth = value;
        }

        public override double RightElevation
        {
            get => pRightElevation;
            set => pRightElevation = value;
        }

        /// <summary>
        /// RightDeltaHeight and RightDeltaLateral are stored as given, with no link to the right
        /// measured or reference coordinates.
        /// </summary>
        public override double RightDeltaHeight
        {
            get => pRightDeltaHeight;
            set => pRightDeltaHeight = value;
        }

        public override double RightDeltaLateral
        {
            get => pRightDeltaLateral;
            set => pRightDeltaLateral = value;
        }

        public override double RightDesignedHorVersineShortChord
        {
            get => pRightDesignedHorVersineShortChord;
            set => pRightDesignedHorVersineShortChord = value;
        }

        public override double RightMeasuredHorVersineShortChord
        {
            get => pRightMeasuredHorVersineShortChord;
            set => pRightMeasuredHorVersineShortChord = value;
        }

        public override double RightDesignedHorVersineLongChord
        {
            get => pRightDesignedHorVersineLongChord;
            set => pRightDesignedHorVersineLongChord = value;
        }

        public override double RightMeasuredHorVersineLongChord
        {
            get => pRightMeasuredHorVersineLongChord;
            set => pRightMeasuredHorVersineLongChord = value;
        }

        public override double RightDesignedVertVersineShortChord
        {
            get => pRightDesignedVertVersineShortChord;
            set => pRightDesignedVertVersineShortChord = value;
        }

        public override double RightMeasuredVertVersineShortChord
        {
            get => pRightMeasuredVertVersineShortChord;
            set => pRightMeasuredVertVersineShortChord = value;
        }

        public override double RightDesignedVertVersineLongChord
        {
            get => pRightDesignedVertVersineLongChord;
            set => pRightDesignedVertVersineLongChord = value;
        }

        public override double RightMeasuredVertVersineLongChord
        {
            get => pRightMeasuredVertVersineLongChord;
            set => pRightMeasuredVertVersineLongChord = value;
        }

        /// <summary>
        /// Init overwrites every stored value in one call, so it can reset a reused record as well
        /// as fill a new one. It does not fall back to the constructor defaults. A null name or
        /// code passed here replaces the empty strings set by the constructor.
        /// </summary>
        public override void Init(TravelChordSpline parent, string name, string code, double chainage, double globalChainage, double chainageCenterLine, double measCant, double refCant,
            double deltaCant, double measGauge, double refGauge, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double deltaLateral, double deltaHeight,
            double designedHorVersineShortChord, double measuredHorVersineShortChord, double designedHorVersineLongChord, double measuredHorVersineLongChord, double designedVertVersineShortChord,
            double measuredVertVersineShortChord, double designedVertVersineLongChord, double measuredVertVersineLongChord, double leftEast, double leftNorth, double leftElevation, double leftRefEast,
            double leftRefNorth, double leftRefElevation, double leftDeltaLateral, double leftDeltaHeight, double leftDesignedHorVersineShortChord, double leftMeasuredHorVersineShortChord,
            double leftDesignedHorVersineLongChord, double leftMeasuredHorVersineLongChord, double leftDesignedVertVersineShortChord, double leftMeasuredVertVersineShortChord,
            double leftDesignedVertVersineLongChord, double leftMeasuredVertVersineLongChord, double rightEast, double rightNorth, double rightElevation, double rightRefEast,
            double rightRefNorth, double rightRefElevation, double rightDeltaLateral, double rightDeltaHeight, double rightDesignedHorVersineShortChord, double rightMeasuredHorVersineShortChord,
            double rightDesignedHorVersineLongChord, double rightMeasuredHorVersineLongChord, double rightDesignedVertVersineShortChord,
            double rightMeasuredVertVersineShortChord, double rightDesignedVertVersineLongChord, double rightMeasuredVertVersineLongChord, double centerEast, double centerNorth,
            double centerElevation, double centerRefEast, double centerRefNorth, double centerRefElevation, double twist, double twistRatio, double twist2, double twistRatio2,
            double azimuth, double slope, double gaugeVariation, double radiusHorizontal, double tqi, double leftRailInc, double rightRailInc, DateTime timestamp,
            HorizontalElementType horElementType, Side hRef, Side horRefSide, VorsysPointType pointType)
        {
            // Each value is set through its property rather than its field, so a subclass that
            // overrides a property also sees the values written by Init. The assignments are
            // independent of one another, so their order does not matter. The order here differs
            // from the parameter order, for example refCant before measGauge, and that has no
            // effect.
            Name = name;
            Code = code;
            // Chainage, GlobalChainage and ChainageCenterLine are written one after another but
            // from three separate arguments. Init passes no value from one to another.
            Chainage = chainage;
            GlobalChainage = globalChainage;
            ChainageCenterLine = chainageCenterLine;
            MeasCant = measCant;
            MeasGauge = measGauge;
            RefCant = refCant;
            // RefGauge is written here, and GaugeVariation is written much later from its own
            // argument, so passing refGauge 1.435, measGauge 1.438 and gaugeVariation 0 leaves
            // GaugeVariation at 0.
            RefGauge = refGauge;
            // DeltaCant takes the deltaCant argument as passed. It is not MeasCant minus RefCant,
            // even though both were just written.
            DeltaCant = deltaCant;
            // The point position comes from the east, north and elevation arguments. The centre
            // triples further down come from other arguments.
            East = east;
            North = north;
            Elevation = elevation;
            RefEast = refEast;
            RefNorth = refNorth;
            RefElevation = refElevation;
            DeltaLateral = deltaLateral;
            DeltaHeight = deltaHeight;
            // For each chord, the designed and measured versines are stored side by side. The
            // short and long chord, the horizontal and vertical plane, and the centre, left and
            // right rail each take a separate argument. None of them is derived from another here.
            DesignedHorVersineLongChord = designedHorVersineLongChord;
            // The eight centre versines are written in long-before-short order within each group.
            // That differs from the parameter order and has no effect.
            DesignedHorVersineShortChord = designedHorVersineShortChord;
            DesignedVertVersineLongChord = designedVertVersineLongChord;
            DesignedVertVersineShortChord = designedVertVersineShortChord;
            MeasuredHorVersineLongChord = measuredHorVersineLongChord;
            MeasuredHorVersineShortChord = measuredHorVersineShortChord;
            MeasuredVertVersineLongChord = measuredVertVersineLongChord;
            MeasuredVertVersineShortChord = measuredVertVersineShortChord;
            // The left-rail group uses the same layout as the centre group above: measured
            // position, reference position, the two deltas, then the eight versines.
            LeftEast = leftEast;
            LeftNorth = leftNorth;
            LeftElevation = leftElevation;
            LeftRefEast = leftRefEast;
            LeftRefNorth = leftRefNorth;
            LeftRefElevation = leftRefElevation;
            LeftDeltaLateral = leftDeltaLateral;
            LeftDeltaHeight = leftDeltaHeight;
            // The left versines follow the same long-then-short order as the centre block. Each
            // property takes its own same-named argument.
            LeftDesignedHorVersineLongChord = leftDesignedHorVersineLongChord;
            LeftDesignedHorVersineShortChord = leftDesignedHorVersineShortChord;
            LeftDesignedVertVersineLongChord = leftDesignedVertVersineLongChord;
            LeftDesignedVertVersineShortChord = leftDesignedVertVersineShortChord;
            LeftMeasuredHorVersineLongChord = leftMeasuredHorVersineLongChord;
            LeftMeasuredHorVersineShortChord = leftMeasuredHorVersineShortChord;
            LeftMeasuredVertVersineLongChord = leftMeasuredVertVersineLongChord;
            LeftMeasuredVertVersineShortChord = leftMeasuredVertVersineShortChord;
            // The right-rail group repeats the same layout for the right rail.
            RightEast = rightEast;
            RightNorth = rightNorth;
            RightElevation = rightElevation;
            RightRefEast = rightRefEast;
            RightRefNorth = rightRefNorth;
            RightRefElevation = rightRefElevation;
            RightDeltaLateral = rightDeltaLateral;
            RightDeltaHeight = rightDeltaHeight;
            // The right versines use the same order as the left block, one argument per property.
            RightDesignedHorVersineLongChord = rightDesignedHorVersineLongChord;
            RightDesignedHorVersineShortChord = rightDesignedHorVersineShortChord;
            RightDesignedVertVersineLongChord = rightDesignedVertVersineLongChord;
            RightDesignedVertVersineShortChord = rightDesignedVertVersineShortChord;
            RightMeasuredHorVersineLongChord = rightMeasuredHorVersineLongChord;
            RightMeasuredHorVersineShortChord = rightMeasuredHorVersineShortChord;
            RightMeasuredVertVersineLongChord = rightMeasuredVertVersineLongChord;
            RightMeasuredVertVersineShortChord = rightMeasuredVertVersineShortChord;
            // Rail inclinations are stored one per rail with no relation enforced between them.
            LeftRailInc = leftRailInc;
            RightRailInc = rightRailInc;
            // The parameters centerEast, centerNorth and centerElevation go to the CenterMeas*
            // properties, not to East, North and Elevation. The centre measured position and the
            // point position are stored separately and may differ.
            CenterMeasEast = centerEast;
            CenterMeasNorth = centerNorth;
            CenterMeasElevation = centerElevation;
            CenterRefEast = centerRefEast;
            CenterRefNorth = centerRefNorth;
            CenterRefElevation = centerRefElevation;
            // Timestamp is stored exactly as passed, with its DateTimeKind unchanged. No
            // conversion between local time and UTC happens here.
            Timestamp = timestamp;
            // Twist, TwistRatio and their second pair are stored as given. No ratio is checked or
            // recomputed, so a ratio from a zero base keeps whatever value the caller produced.
            Twist = twist;
            TwistRatio = twistRatio;
            Twist2 = twist2;
            TwistRatio2 = twistRatio2;
            // Azimuth and Slope are written without normalisation, so an out-of-range azimuth
            // argument is kept as is.
            Azimuth = azimuth;
            Slope = slope;
            // Tqi and GaugeVariation are written from their own arguments, and no other value
            // passed to Init contributes to them.
            GaugeVariation = gaugeVariation;
            Tqi = tqi;
            // RadiusHorizontal is written just before HorElementType. Writing them in that order
            // creates no link between the two values.
            RadiusHorizontal = radiusHorizontal;
            HorElementType = horElementType;
            // The two Side values and the element type are stored without any check against each
            // other or against RadiusHorizontal.
            HRef = hRef;
            HorRefSide = horRefSide;
            // PointType is the last property Init writes. Every setter in this class is a plain
            // field assignment, so Init cannot stop partway with some properties already changed
            // unless a subclass overrides a setter to do more.
            PointType = pointType;
        }
        #endregion
    
        //only to satisfy the interface implementation
        public override void Delete()
        {
            // Any call to Delete throws NotSupportedException and changes no field. Code that
            // handles records in general must avoid calling it on this type or catch that
            // exception.
            throw new System.NotSupportedException();
        }
    }
}
