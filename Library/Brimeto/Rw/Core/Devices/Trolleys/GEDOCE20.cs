using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Devices.Trolleys
{
    /// <summary>
    /// Common calculations for a GEDOCE 2.0 trolley
    /// </summary>
    /// <seealso cref="ITrolley" />
    public class GEDOCE20 : ITrolley, IPickUper, IDevice
    {
        #region PointDirection

        /// <summary>
        /// Describes if three points are in chainage or movement direction
        /// </summary>
        public enum PointDirection
        {
            /// <summary>
            /// Unknown
            /// </summary>
            Unknown = 0,
            /// <summary>
            /// In movement direction  
            /// </summary>
            InMovementDirection = 1,
            /// <summary>
            /// In chainage direction
            /// </summary>
            InChainageDirection = 3,
            /// <summary>
            /// Against movement direction
            /// </summary>
            AgainstMovementDirection = 5,
            /// <summary>
            /// Against Chainage direction
            /// </summary>
            AgainstChainageDirection = 7
        }
        #endregion PointDirection

        #region Members

        #region Pickup Points
        /// <summary>
        /// Created in the constructor with this trolley as owner; its X offset reads the trolley's
        /// gauge values, and its adapter field backs GaugeAdapter and ReferenceGauge.
        /// </summary>
        private readonly CenterPickUpPoint centerPickUpPoint;
        /// <summary>
        /// Plain pick-up point with no offsets set in this class; exposed as PickUpPointFixed and
        /// listed first in Connectors.
        /// </summary>
        private readonly PickUpPoint.CommonPickUpPoint fixedPickUpPoint;
        /// <summary>
        /// Pick-up point whose offsets are fixed once in the constructor; exposed as
        /// PickUpPointDeltaRight and listed second in Connectors.
        /// </summary>
        private readonly PickUpPoint.CommonPickUpPoint deltaRightPickUpPoint;
        #endregion Pickup Points

        #region Direction and Sides
        /// <summary>
        /// Chainage direction
        /// </summary>
        private Direction chainage = Direction.Unknown;
        /// <summary>
        /// Fix rail seen in movement direction ahead
        /// </summary>
        private Side fixedSideMovement = Side.Unknown;
        /// <summary>
        /// Rail which has fix height level (reference) seen in movement direction
        /// </summary>
        private Side heightReferenceMovement = Side.Unknown;
        /// <summary>
        /// Rail where trolley has its position reference seen in movement direction ahead (rail where stonesticks are placed on)
        /// </summary>
        private Side positionReferenceMovement = Side.Unknown;
        #endregion Direction and Sides 

        #region GEDOCE20 Specific

        /// <summary>
        /// Cant base value
        /// </summary>
        private double cantBase = double.NaN;
        /// <summary>
        /// Gauge value of trolley (=gauge trolley)
        /// </summary>
        private double trolleyGauge = double.NaN;
        /// <summary>
        /// Norm gauge (=gauge diagram)
        /// </summary>
        private double normGauge = double.NaN;
        /// <summary>
        /// Odometer value
        /// </summary>
        private double odometerValue = double.NaN;
        /// <summary>
        /// Measured gauge value
        /// </summary>
        private double gaugeValue = double.NaN;
        /// <summary>
        /// Inclination information
        /// </summary>
        private Brimeto.Rw.Core.Units.Angle inclinationValue = Brimeto.Rw.Core.Units.Angle.Undefined;
        /// <summary>
        /// Gradient value
        /// </summary>
        private Brimeto.Rw.Core.Units.Angle gradientValue = Brimeto.Rw.Core.Units.Angle.Undefined;
        /// <summary>
        /// true if the gradient is taken from the calculated position
        /// </summary>
        private bool isGradientFromPosition = false; 
        #endregion GEDOCE20 Specific

        #region Odometer and Chainage

        /// <summary>
        /// Chainage value
        /// </summary>
        [Obsolete("use OdometerSensor instead")]
        private double chainageValue = double.NaN;
        /// <summary>
        /// Odometer value of the last chainage update
        /// </summary>
        [Obsolete("use OdometerSensor instead")]
        private double chainageOdometerValue = double.NaN;

        #endregion Odometer and Chainage

        #region Rail Point Offset

        /// <summary>
        /// Position und orientation des bekannten Startpunktes auf den Schienen
        /// </summary>
        /// <remarks>Die (Hoch-)Achse des Trolleys entspricht der Z-Achse ziegt nach oben</remarks>
        private AffineTransform3D railPointTransformation = AffineTransform3D.Undefined;

        #endregion Rail Point Offset

        #endregion Members

        /// <summary>
        /// Der GEDOCE20 Trolley
        /// </summary>
        public GEDOCE20()
        {
            // Each pick-up point receives this trolley as its owner; CenterPickUpPoint casts that
            // owner back to GEDOCE20 to read TrolleyGauge and ReferenceGauge, so the owner passed
            // here is what makes its gauge correction work.
            centerPickUpPoint = new CenterPickUpPoint(this);
            fixedPickUpPoint = new PickUpPoint.CommonPickUpPoint(this);
            // Constant offsets of the additional pick-up point relative to the trolley reference;
            // nothing else in this class changes them afterwards.
            deltaRightPickUpPoint = new PickUpPoint.CommonPickUpPoint(this)
            {
                OffsetX = 0.08,
                OffsetZ = 0.1137,
                OffsetY = -0.092
            };

            // Going through the setters leaves every side Unknown, so the chainage-frame getters
            // return Unknown and the chainage-side setters throw until Chainage is set to
            // Ascending or Descending.
            Chainage = Direction.Unknown;
            FixedSideMovement = Side.Unknown;
            HeightReferenceMovement = Side.Unknown;
            PositionReferenceMovement = Side.Unknown;

            // Starts every measurement undefined; assigning GradientValue here leaves the gradient
            // in stored-value mode, and Superelevation throws until CantBase and InclinationValue
            // are given real values.
            CantBase = double.NaN;
            OdometerValue = double.NaN;
            GaugeValue = double.NaN;
            InclinationValue = Angle.Undefined;
            GradientValue = Angle.Undefined;
        }

        /// <summary>
        /// The name of the device.
        /// </summary>
        public string Name => "GEDOCE2.0";
        /// <summary>
        /// The version of the trolley. Hardware and GEODCOE Software version.
        /// </summary>
        public Version Version => new Version(2, 0);

        #region Connectors

        /// <summary>
        /// PUP of the fixed rail center
        /// </summary>
        public PickUpPoint.CommonPickUpPoint PickUpPointCenter => centerPickUpPoint;

        /// <summary>
        /// PUP of the fixed rail
        /// </summary>
        public PickUpPoint.CommonPickUpPoint PickUpPointFixed => fixedPickUpPoint;

        /// <summary>
        /// Additional PUP with fixed offsets
        /// </summary>
        public PickUpPoint.CommonPickUpPoint PickUpPointDeltaRight => deltaRightPickUpPoint;

        /// <summary>
        /// Builds a new list on each access, in the order fixed, delta-right, centre;
        /// FindPupByDevice searches it with Contains, so a match depends on how PickUpPoint
        /// instances compare.
        /// </summary>
        public ICollection<PickUpPoint> Connectors => new List<PickUpPoint> { (PickUpPoint)PickUpPointFixed, (PickUpPoint)PickUpPointDeltaRight, (PickUpPoint)centerPickUpPoint };

        #endregion Connectors

        #region public ITrolley Inferface

        #region Direction and Sides

        /// <summary>
        /// Relation of chainage to movement: Ascending makes chainage-frame sides equal the
        /// movement-frame sides, Descending mirrors them with Opposite, and any other value makes
        /// them read as Unknown.
        /// </summary>
        public Direction Chainage { get => chainage; set => chainage = value; }

        [Obsolete("use OdometerSensor instead")]
        public double ChainageValue => chainageValue;

        /// <summary>
        /// Replaces the chainage but keeps the odometer reading of the previous update as the base
        /// that later deltas are measured from.
        /// </summary>
        [Obsolete("use OdometerSensor instead")]
        public void SetChainageValue(double chainage)
        {
            SetChainageValue(chainage, chainageOdometerValue);
        }

        /// <summary>
        /// Sets the chainage together with the odometer reading it belongs to; both form the
        /// starting point for UpdateChainageValueByDelta.
        /// </summary>
        [Obsolete("use OdometerSensor instead")]
        public void SetChainageValue(double chainage, double odometerValue)
        {
            chainageValue = chainage;
            chainageOdometerValue = odometerValue;
        }

        /// <summary>
        /// The argument is treated as a new odometer reading: the step is its difference to the
        /// stored odometer base. Example: base 100.0 and argument 103.0 give a delta of 3.0, which
        /// is then applied exactly as in UpdateChainageValueByDelta.
        /// </summary>
        [Obsolete("use OdometerSensor instead")]
        public double UpdateChainageValueByValue(double newChainageValue)
        {
            var delta = newChainageValue - chainageOdometerValue;
            return UpdateChainageValueByDelta(delta);
        }

        /// <summary>
        /// Moves the odometer base by delta and the chainage by delta with a sign chosen by the
        /// fixed rail in chainage frame: Left subtracts, any other side, Unknown included, adds.
        /// Example: chainage 500.0, base 100.0, delta 3.0 and fixed side Left give chainage 497.0
        /// and base 103.0. A NaN base or chainage stays NaN.
        /// </summary>
        [Obsolete("use OdometerSensor instead")]
        public double UpdateChainageValueByDelta(double delta)
        {
            var newOdometerValue = chainageOdometerValue + delta;
            double newChainageValue = chainageValue;
            if (FixedSideChainage == Side.Left)
            {
                newChainageValue -= delta;
            }
            else
            {
                newChainageValue += delta;
            }

            chainageOdometerValue = newOdometerValue;
            chainageValue = newChainageValue;
            return ChainageValue;
        }

        #region FixedSide

        /// <summary>
        /// Stored value for the fixed rail; FixedSideChainage reads and writes through this
        /// property rather than keeping its own state.
        /// </summary>
        public Side FixedSideMovement { get => fixedSideMovement; set => fixedSideMovement = value; }
        /// <summary>
        /// Derived from FixedSideMovement through Chainage: Ascending passes it through, Descending
        /// mirrors it with Opposite, any other direction reads as Unknown.
        /// </summary>
        public Side FixedSideChainage
        {
            get => Chainage switch
            {
                Direction.Ascending => FixedSideMovement,
                Direction.Descending => FixedSideMovement.Opposite(),
                _ => Side.Unknown,
            };
            // Writes the movement-frame side, mirrored when descending; throws ArgumentException
            // when Chainage is neither Ascending nor Descending, so Chainage has to be set first.
            set
            {
                switch (Chainage)
                {
                    case Direction.Ascending: FixedSideMovement = value; break;
                    case Direction.Descending: FixedSideMovement = value.Opposite(); break;
                    default: throw new ArgumentException();
                }
            }
        }

        #endregion FixedSide

        #region HeightReference

        /// <summary>
        /// Rail whose height is the reference, in movement frame; Superelevation and the upper and
        /// lower rail properties are all computed from it.
        /// </summary>
        public Side HeightReferenceMovement { get => heightReferenceMovement; set => heightReferenceMovement = value; }
        /// <summary>
        /// Same mapping as FixedSideChainage, applied to the height-reference rail, so it also
        /// reads Unknown while Chainage is unset.
        /// </summary>
        public Side HeightReferenceChainage
        {
            get => Chainage switch
            {
                Direction.Ascending => HeightReferenceMovement,
                Direction.Descending => HeightReferenceMovement.Opposite(),
                _ => Side.Unknown,
            };
            // Throws ArgumentException unless Chainage is Ascending or Descending, mirroring the
            // value when descending.
            set
            {
                switch (Chainage)
                {
                    case Direction.Ascending: HeightReferenceMovement = value; break;
                    case Direction.Descending: HeightReferenceMovement = value.Opposite(); break;
                    default: throw new ArgumentException();
                }
            }
        }

        #endregion HeightReference

        #region PositionReference

        /// <summary>
        /// Rail carrying the trolley's position reference, in movement frame; the Trackaxis offset
        /// in CreateTransformationMatrixFromOrigin depends on whether it equals FixedSideMovement.
        /// </summary>
        public Side PositionReferenceMovement { get => positionReferenceMovement; set => positionReferenceMovement = value; }
        /// <summary>
        /// Same chainage mapping as the other chainage-side properties, for the position-reference
        /// rail.
        /// </summary>
        public Side PositionReferenceChainage
        {
            get => Chainage switch
            {
                Direction.Ascending => PositionReferenceMovement,
                Direction.Descending => PositionReferenceMovement.Opposite(),
                _ => Side.Unknown,
            };
            // Requires Chainage to be Ascending or Descending, like the other chainage-side
            // setters.
            set
            {
                switch (Chainage)
                {
                    case Direction.Ascending: PositionReferenceMovement = value; break;
                    case Direction.Descending: PositionReferenceMovement = value.Opposite(); break;
                    default: throw new ArgumentException();
                }
            }
        }

        #endregion PositionReference

        #region UpperRail

        /// <summary>
        /// Each read evaluates Superelevation, which throws unless CantBase, InclinationValue,
        /// HeightReferenceMovement and FixedSideMovement are defined. Zero returns Unknown; a
        /// positive value makes the height-reference rail the lower one, a negative value the
        /// opposite rail. Example: +0.05 with height reference Left gives Left.
        /// </summary>
        public Side LowerRailMovement
        {
            get
            {
                switch (Superelevation)
                {
                    case 0.0: return Side.Unknown;
                    case double _ when Superelevation > 0.0: return HeightReferenceMovement;
                    default: return HeightReferenceMovement.Opposite();
                }
            }
        }
        /// <summary>
        /// Same sign test on the movement-frame Superelevation, but it reports the height-reference
        /// rail in chainage frame, so the result also depends on Chainage being set.
        /// </summary>
        public Side LowerRailChainage
        {
            get
            {
                switch (Superelevation)
                {
                    case 0.0: return Side.Unknown;
                    case double _ when Superelevation > 0.0: return HeightReferenceChainage;
                    default: return HeightReferenceChainage.Opposite();
                }
            }
        }
        /// <summary>
        /// Mirror of LowerRailMovement: a negative superelevation makes the height-reference rail
        /// the upper one, a positive value the opposite rail. Example: +0.05 with height reference
        /// Left gives the rail opposite Left.
        /// </summary>
        public Side UpperRailMovement
        {
            get
            {
                switch (Superelevation)
                {
                    case 0.0: return Side.Unknown;
                    case double _ when Superelevation < 0.0: return HeightReferenceMovement;
                    default: return HeightReferenceMovement.Opposite();
                }
            }
        }
        /// <summary>
        /// Chainage-frame counterpart of UpperRailMovement; the sign still comes from the
        /// movement-frame Superelevation.
        /// </summary>
        public Side UpperRailChainage
        {
            get
            {
                switch (Superelevation)
                {
                    case 0.0: return Side.Unknown;
                    case double _ when Superelevation < 0.0: return HeightReferenceChainage;
                    default: return HeightReferenceChainage.Opposite();
                }
            }
        }
        #endregion UpperRail

        #endregion Direction and Sides

        #region Rail Point Offset

        /// <summary>
        /// Position of the trolley based on the last known points set.
        /// </summary>
        public Point3D TotalPosition => (Point3D)railPointTransformation.Translation;

        /// <summary>
        /// Direction vektor des Schiengleises basierend auf dem letzten bekannten Schienenpunktsatz.
        /// </summary>
        public Vector3D DirectionVector => railPointTransformation.Transformation.Column(2);

        /// <summary>
        /// Y
        /// </summary>
        /// <remarks>nördlich Y in Trackingkoordinaten (m)</remarks>
        public double North => railPointTransformation.Translation.Y;

        /// <summary>
        /// X
        /// </summary>
        /// <remarks>östlich X in Trackingkoordinaten (m)</remarks>
        public double East => railPointTransformation.Translation.X;

        /// <summary>
        /// Z
        /// </summary>
        /// <remarks>Höhe Z in Trackingkoordinaten (m)</remarks>
        public double Elevation => railPointTransformation.Translation.Z;

        #endregion Rail Point Offset

        #region Measurement System Data

        /// <summary>
        /// CantBase value
        /// </summary>
        public double CantBase { get => cantBase; set => cantBase = value; }

        #region Gauge

        /// <summary>
        /// Adaption to old trolley ref. line.
        /// </summary>
        public double GaugeAdapter { get => centerPickUpPoint.GaugeAdapter2; set => centerPickUpPoint.GaugeAdapter2 = value; }

        /// <summary>
        /// Gauge value of the trolley.
        /// </summary>
        public double TrolleyGauge { get => trolleyGauge; set => trolleyGauge = value; }

        /// <summary>
        /// NormGauge tGauge value. Only for historical reason.
        /// </summary>
        [Obsolete("Use ReferenceGauge and TrolleyGauge instead.")]
        public double NormGauge { get => normGauge; set => normGauge = value; }

        /// <summary>
        /// gGauge = 1m + GaugeAdapter
        /// </summary>
        public double ReferenceGauge { get => 1.0 + GaugeAdapter; set => GaugeAdapter = value - 1.0; }

        #endregion Gauge


        #region Odometer und Chainage

        /// <summary>
        /// Odometer value.
        /// </summary>
        public double OdometerValue { get => odometerValue; set => odometerValue = value; }

        #endregion Odometer und Chainage

        /// <summary>
        /// GaugeValue
        /// </summary>
        public double GaugeValue { get => gaugeValue; set => gaugeValue = value; }

        /// <summary>
        /// InclianationValue, WXZ from the inclination senor of the trolley
        /// </summary>
        public Angle InclinationValue { get => inclinationValue; set => inclinationValue = value; }

        /// <summary>
        /// Reports either a stored gradient or one derived from the rail-point transform, and never
        /// returns Undefined, because an undefined result is reported as zero.
        /// </summary>
        public Angle GradientValue
        {
            get
            {
                Angle gradient;
                // Position mode is switched on by CalculateTotalPosition with a defined transform;
                // the gradient then follows the vertical angle of DirectionVector, taken as
                // radians.
                if (isGradientFromPosition)
                {
                    var directionVector = DirectionVector;
                    gradient = directionVector.IsUndefined ? Angle.Undefined : Angle.FromRad(directionVector.VerticalAngle());
                }
                else
                {
                    gradient = gradientValue;
                }

                // An unknown gradient and a level one both read as zero here, so callers cannot
                // tell them apart.
                return gradient.IsUndefined ? Angle.Zero : gradient;
            }
            // Writing any value leaves position mode so the stored value is read back; while
            // already in stored mode, an equal value leaves the field untouched.
            set
            {
                if (isGradientFromPosition || gradientValue != value)
                {
                    isGradientFromPosition = false;
                    gradientValue = value;
                }
            }
        }
        /// <summary>
        /// Recomputed on every read from the current state; throws ArgumentException through
        /// CalculateSuperelevation while any of its four inputs is undefined.
        /// </summary>
        public double Superelevation => CalculateSuperelevation(CantBase, InclinationValue, HeightReferenceMovement, FixedSideMovement);

        #endregion  Measurement System Data

        #endregion public ITrolley Inferface

        #region common calculation methods

        /// <summary>
        /// Berechnet die Überhöhung an einem Punkt. Diese ist der Höhenunterschied zwischen den unterschiedlichen Schienenköpfen.
        /// </summary>
        /// <param name="cantBase">Überhöhungsbasis des Trolleys.</param>
        /// <param name="inclinationValue">Querneigung des Trolleys.</param>
        /// <param name="heightReferenceMovement">Schiene mit Höhenreferenz in Bewegungsrichtung.</param>
        /// <param name="fixedSideMovement">Feste Schiene in Bewegungsrichtung.</param>
        public static double CalculateSuperelevation(double cantBase, Angle inclinationValue, Side heightReferenceMovement, Side fixedSideMovement)
        {
            // All four inputs must be defined: a NaN cant base, an undefined inclination or an
            // Unknown side throws ArgumentException.
            if (double.IsNaN(cantBase) || inclinationValue.IsUndefined
                || heightReferenceMovement == Side.Unknown || fixedSideMovement == Side.Unknown)
            {
                throw new ArgumentException();
            }

            // Height difference across the cant base from the cross inclination. Example: cant
            // base 1.5 and inclination 0.02 rad give sin(0.02) × 1.5 ≈ 0.03.
            var result = Math.Sin(inclinationValue.Rad) * cantBase;
            // The sign is kept when the height reference lies on the fixed rail and flipped
            // otherwise, so the same 0.03 becomes −0.03 when the reference is the other rail.
            if (heightReferenceMovement == fixedSideMovement)
            {
                return result;
            }

            return result * -1;
        }

        /// <summary>
        /// Gibt die Matrix der gemessenen (Neigung, Überhöhung, etc.) Punkte im ebenen Koordinatensystem verschoben um das globale Koordinatensystem mit den kartesischen Koordinaten x, y, und z.
        /// </summary>
        /// <param name="abscissa">Längs Koordinate (Spur, Schiene links, Schiene rechts, Gleis)</param>
        /// <param name="ordinate">Quer Koordinate</param>
        /// <param name="coordinateSystem">Koordinatensystem, welches Ausgangspunkt für die Berechnungen ist</param>
        public AffineTransform3D CreateTransformationMatrixFromOrigin(Abscissa abscissa, Ordinate ordinate, CoordinateSystem coordinateSystem)
        {
            Vector3D voffs;
            // Tracking returns the stored rail-point transform unchanged, ignoring abscissa and
            // ordinate; every other system builds an offset along X from the trolley values and
            // then a rotation.
            switch (coordinateSystem)
            {
                case CoordinateSystem.Tracking:
                    return railPointTransformation;
                default:
                    // isLeft tells whether the fixed rail is on the left in the requested frame;
                    // it stays false for trolley systems, where left and right rails are rejected.
                    var isLeft = false;
                    var v = new Vector3D(0.0, 0.0, 0.0);

                    // Trolley systems accept only fixed, movable and track abscissae, because
                    // resolving left and right needs a fixed side in movement or chainage frame.
                    if (coordinateSystem.IsTrolley())
                    {
                        if (abscissa == Abscissa.RailleftOuter ||
                            abscissa == Abscissa.RailleftCenter ||
                            abscissa == Abscissa.RailleftInner ||
                            abscissa == Abscissa.RailrightInner ||
                            abscissa == Abscissa.RailrightCenter ||
                            abscissa == Abscissa.RailrightOuter)
                        {
                            throw new ArgumentOutOfRangeException(nameof(abscissa));
                        }
                    }
                    else if (coordinateSystem.IsMovement())
                    {
                        if (FixedSideMovement == Side.Unknown)
                        {
                            throw new ArgumentOutOfRangeException(nameof(FixedSideMovement));
                        }

                        // Movement frames take the fixed side directly; an Unknown side throws
                        // before any rail is resolved.
                        isLeft = FixedSideMovement == Side.Left;
                    }
                    else if (coordinateSystem.IsChainage())
                    {
                        if (FixedSideChainage == Side.Unknown)
                        {
                            throw new ArgumentOutOfRangeException(nameof(FixedSideChainage));
                        }

                        // Chainage frames use the derived fixed side, so Chainage must be
                        // Ascending or Descending as well as FixedSideMovement being known.
                        isLeft = FixedSideChainage == Side.Left;
                    }

                    // Left and right abscissae are rewritten as fixed or movable ones from isLeft
                    // and resolved by a recursive call in the same frame. Example: with the fixed
                    // rail on the right, RailleftCenter becomes RailmovableCenter.
                    switch (abscissa)
                    {
                        case Abscissa.RailleftOuter: return CreateTransformationMatrixFromOrigin(isLeft ? Abscissa.RailfixedOuter : Abscissa.RailmovableOuter, ordinate, coordinateSystem);
                        case Abscissa.RailleftCenter: return CreateTransformationMatrixFromOrigin(isLeft ? Abscissa.RailfixedCenter : Abscissa.RailmovableCenter, ordinate, coordinateSystem);
                        case Abscissa.RailleftInner: return CreateTransformationMatrixFromOrigin(isLeft ? Abscissa.RailfixedInner : Abscissa.RailmovableInner, ordinate, coordinateSystem);
                        case Abscissa.RailrightInner: return CreateTransformationMatrixFromOrigin(isLeft ? Abscissa.RailmovableInner : Abscissa.RailfixedInner, ordinate, coordinateSystem);
                        case Abscissa.RailrightCenter: return CreateTransformationMatrixFromOrigin(isLeft ? Abscissa.RailmovableCenter : Abscissa.RailfixedCenter, ordinate, coordinateSystem);
                        case Abscissa.RailrightOuter: return CreateTransformationMatrixFromOrigin(isLeft ? Abscissa.RailmovableOuter : Abscissa.RailfixedOuter, ordinate, coordinateSystem);

                        // Offsets run along X from the inner edge of the fixed rail, which is the
                        // origin; fixed-rail points lie at positive X and movable-rail and track
                        // points at negative X before any flip.
                        case Abscissa.RailfixedOuter:
                            if (double.IsNaN(CantBase))
                            {
                                throw new ArgumentOutOfRangeException(nameof(CantBase));
                            }

                            if (double.IsNaN(ReferenceGauge))
                            {
                                throw new ArgumentOutOfRangeException(nameof(ReferenceGauge));
                            }

                            // The outer edge of the fixed rail lies CantBase − ReferenceGauge from
                            // the inner edge. Example: CantBase 1.5 and ReferenceGauge 1.0 give X
                            // = 0.5.
                            v = new Vector3D(CantBase - ReferenceGauge, v.Y, v.Z);
                            // Every offset case jumps to RailfixedInner, which checks the ordinate
                            // and applies inclination and side flip to the offset built just
                            // before.
                            goto case Abscissa.RailfixedInner; // fall through
                        case Abscissa.RailfixedCenter:
                            if (double.IsNaN(CantBase))
                            {
                                throw new ArgumentOutOfRangeException(nameof(CantBase));
                            }

                            if (double.IsNaN(ReferenceGauge))
                            {
                                throw new ArgumentOutOfRangeException(nameof(ReferenceGauge));
                            }

                            // The centre of the fixed rail is half that width; with the same
                            // values X = 0.25.
                            v = new Vector3D((CantBase - ReferenceGauge) / 2.0, v.Y, v.Z);
                            goto case Abscissa.RailfixedInner; // fall through
                        case Abscissa.RailmovableInner:
                            if (double.IsNaN(GaugeValue))
                            {
                                throw new ArgumentOutOfRangeException(nameof(GaugeValue));
                            }

                            // The inner edge of the movable rail sits one measured gauge away.
                            // Example: GaugeValue 1.435 gives X = −1.435.
                            v = new Vector3D(-GaugeValue, v.Y, v.Z);
                            goto case Abscissa.RailfixedInner; // fall through
                        case Abscissa.RailmovableCenter:
                            if (double.IsNaN(CantBase))
                            {
                                throw new ArgumentOutOfRangeException(nameof(CantBase));
                            }

                            if (double.IsNaN(ReferenceGauge))
                            {
                                throw new ArgumentOutOfRangeException(nameof(ReferenceGauge));
                            }

                            if (double.IsNaN(GaugeValue))
                            {
                                throw new ArgumentOutOfRangeException(nameof(GaugeValue));
                            }

                            // Movable rail centre: gauge plus half the rail width. Example:
                            // GaugeValue 1.435, CantBase 1.5 and ReferenceGauge 1.0 give X =
                            // −(1.435 + 0.25) = −1.685.
                            v = new Vector3D(-(GaugeValue + ((CantBase - ReferenceGauge) / 2.0)), v.Y, v.Z);
                            goto case Abscissa.RailfixedInner; // fall through
                        case Abscissa.RailmovableOuter:
                            if (double.IsNaN(CantBase))
                            {
                                throw new ArgumentOutOfRangeException(nameof(CantBase));
                            }

                            if (double.IsNaN(ReferenceGauge))
                            {
                                throw new ArgumentOutOfRangeException(nameof(ReferenceGauge));
                            }

                            if (double.IsNaN(GaugeValue))
                            {
                                throw new ArgumentOutOfRangeException(nameof(GaugeValue));
                            }

                            // Movable rail outer edge: gauge plus the whole rail width; the same
                            // values give X = −1.935.
                            v = new Vector3D(-(GaugeValue + (CantBase - ReferenceGauge)), v.Y, v.Z);
                            goto case Abscissa.RailfixedInner; // fall through
                        case Abscissa.Trackcenter:

                            if (double.IsNaN(GaugeValue))
                            {
                                throw new ArgumentOutOfRangeException(nameof(GaugeValue));
                            }

                            // Midway between the two inner rail edges. Example: GaugeValue 1.435
                            // gives X = −0.7175.
                            v = new Vector3D(-(GaugeValue / 2.0), v.Y, v.Z);
                            goto case Abscissa.RailfixedInner; // fall through
                        case Abscissa.Trackaxis:
                            if (FixedSideMovement == Side.Unknown)
                            {
                                throw new ArgumentOutOfRangeException(nameof(FixedSideMovement));
                            }

                            if (PositionReferenceMovement == Side.Unknown)
                            {
                                throw new ArgumentOutOfRangeException(nameof(PositionReferenceMovement));
                            }

                            // When the position reference is the fixed rail, the axis lies half
                            // the reference gauge from the origin: ReferenceGauge 1.0 gives X =
                            // −0.5.
                            if (PositionReferenceMovement == FixedSideMovement)
                            {
                                if (double.IsNaN(ReferenceGauge))
                                {
                                    throw new ArgumentOutOfRangeException(nameof(ReferenceGauge));
                                }

                                v = new Vector3D(-(ReferenceGauge / 2.0), v.Y, v.Z);
                                goto case Abscissa.RailfixedInner; // fall through
                            } // Sonderlocke: Track Using Fixed side as reference
                            else
                            {
                                if (double.IsNaN(ReferenceGauge))
                                {
                                    throw new ArgumentOutOfRangeException(nameof(ReferenceGauge));
                                }

                                if (double.IsNaN(GaugeValue))
                                {
                                    throw new ArgumentOutOfRangeException(nameof(GaugeValue));
                                }

                                // Otherwise it lies half the reference gauge from the movable
                                // rail's inner edge: GaugeValue 1.435 and ReferenceGauge 1.0 give
                                // X = −(1.435 − 0.5) = −0.935.
                                v = new Vector3D(-(GaugeValue - ((ReferenceGauge / 2))), v.Y, v.Z);
                            }

                            goto case Abscissa.RailfixedInner; // fall through
                        case Abscissa.RailfixedInner:

                            // Only TrackTop is handled; the Y and Z of the offset stay zero, and
                            // any other ordinate throws ArgumentException.
                            if (ordinate != Ordinate.TrackTop)
                            {
                                throw new ArgumentException();
                            }

                            var m = Matrix3D.Identity;
                            // In perpendicular systems the cross inclination is applied as a
                            // rotation about the Y axis by minus its angle, so InclinationValue
                            // must be defined there.
                            if (coordinateSystem.IsPerpendicular())
                            {
                                if (InclinationValue.IsUndefined)
                                {
                                    throw new ArgumentOutOfRangeException(nameof(InclinationValue));
                                }

                                // account for inclination if pointing up
                                m = Matrix3D.Rotate(Vector3D.YAxis, -InclinationValue.Rad) * m; // imagine an intersection of cant and elevation plane
                            }
                            // The right-side flip is multiplied after the inclination rotation and
                            // then also turns the offset. Example: in a non-perpendicular movement
                            // frame with fixed side Right, X = −1.435 becomes +1.435.
                            voffs = new Vector3D(v.X, v.Y, v.Z);

                            // Transform according to fixed side
                            if (coordinateSystem.IsMovement() && FixedSideMovement == Side.Right)
                            {
                                if (FixedSideMovement == Side.Unknown)
                                {
                                    throw new ArgumentOutOfRangeException(nameof(FixedSideMovement));
                                }

                                m = Matrix3D.Rotate(Vector3D.ZAxis, Math.PI) * m; // Flip to left orientation so that additions and directions are consistent
                            }
                            else if (coordinateSystem.IsChainage() && FixedSideChainage == Side.Right)
                            {
                                switch (FixedSideChainage)
                                {
                                    case Side.Unknown:
                                        throw new ArgumentOutOfRangeException(nameof(FixedSideChainage));
                                    default:
                                        m = Matrix3D.Rotate(Vector3D.ZAxis, Math.PI) * m; // Flip to left orientation so that additions and directions are consistent
                                        break;
                                }
                            }

                            // The offset is rotated by the same matrix as the axes, so inclination
                            // and side flip move the point as well as the orientation.
                            voffs = m * voffs;

                            return new AffineTransform3D(m, voffs);
                        // Any abscissa not handled above throws ArgumentException.
                        default:
                            throw new ArgumentException();
                    }

            }
        }

        /// <summary>
        /// Gibt die Matrix der gemessenen Punkte getragen durch das Koordinatensystem, welches der Messung unterliegt ist, zum Ursprung eines perpendikularen Koordinatensystems.
        /// </summary>
        /// <param name="abscissa">Längs Koordinate (Spur, Schiene links, Schiene rechts, Gleis)</param>
        /// <param name="ordinate">Quer Koordinate</param>
        /// <param name="coordinateSystem">Ausgangspunkt für die Berechnungen</param>
        public AffineTransform3D CreateTransformationMatrixToOrigin(Abscissa abscissa, Ordinate ordinate, CoordinateSystem coordinateSystem)
        {
            // Inverts the forward transform by transposing its rotation and negating its
            // translation; this undoes x → Mx + t only when M is orthonormal, as the identity and
            // rotation products of the non-tracking branches are. Errors of the forward call
            // propagate unchanged.
            AffineTransform3D aaffineTransforms = CreateTransformationMatrixFromOrigin(abscissa, ordinate, coordinateSystem);
            Matrix3D mtransform = aaffineTransforms.Transformation;
            return new AffineTransform3D(mtransform.Transpose()) * new AffineTransform3D(-aaffineTransforms.Translation);
        }


        /// <summary>
        /// Gibt die Messpunkte getragen durch das Koordinatensystem, welches der Messung unterliegt, zum Ursprung eines perpendikularen Koordinatensystems.
        /// </summary>
        /// <param name="point">Messpunkt</param>
        /// <param name="abscissa">Längs Koordinate (Spur, Schiene links, Schiene rechts, Gleis)</param>
        /// <param name="ordinate">Quer Koordinate</param>
        /// <param name="coordinateSystem">Ausgangspunkt für die Berechnungen</param>
        public Point3D ConvertFromOrigin(Point3D point, Abscissa abscissa, Ordinate ordinate, CoordinateSystem coordinateSystem)
        {
            // Maps a point with the forward transform of the given rail line and frame, throwing
            // in the same cases as CreateTransformationMatrixFromOrigin.
            var atransform = CreateTransformationMatrixFromOrigin(abscissa, ordinate, coordinateSystem);
            return atransform * point;
        }


        /// <summary>
        /// Gibt die gemessenen Punkte getragen vom ebenen Koordinatensystem zum Ursprung ihres Koordinatensystems.
        /// </summary>
        /// <param name="point">Messpunkt</param>
        /// <param name="abscissa">Längs Koordinate (Spur, Schiene links, Schiene rechts, Gleis)</param>
        /// <param name="ordinate">Quer Koordinate</param>
        /// <param name="coordinateSystem">Ausgangs Koordinatensystem, welches die Berechnung durchschreitet</param>
        public Point3D ConvertToOrigin(Point3D point, Abscissa abscissa, Ordinate ordinate, CoordinateSystem coordinateSystem)
        {
            // Maps a point with the inverse transform, so for the same arguments and an
            // orthonormal rotation it undoes ConvertFromOrigin.
            var atransform = CreateTransformationMatrixToOrigin(abscissa, ordinate, coordinateSystem);
            return atransform * point;
        }
        #endregion common calculation methods

        #region position calculation

        /// <summary>
        /// Übernimmt eine bekannte Transformation als TotalPosition und DirectionVector der Car.
        /// </summary>
        /// <param name="transformation">Position und Orientierung auf den Schienen</param>
        public void CalculateTotalPosition(AffineTransform3D transformation)
        {
            // Stores the transform as given; a defined transform switches GradientValue to reading
            // the slope from DirectionVector, an undefined one switches it back to the stored
            // gradient.
            railPointTransformation = transformation;
            isGradientFromPosition = !railPointTransformation.IsUndefined;
        }

        /// <summary>
        /// Rechnet TotalPosition und DirectionVector der Car aus einem Punkt und der Gleisrichtung.
        /// </summary>
        /// <param name="prism">Prisma auf dem Trolley, oder null</param>
        /// <param name="totalPosition">Gemessener Punkt</param>
        /// <param name="directionVector">Gleisrichtung im Punkt</param>
        public void CalculateTotalPosition(Brimeto.Rw.Core.Devices.Prisms.Prism prism, Point3D totalPosition, Vector3D directionVector)
        {
            // The side axis is horizontal and perpendicular to the track direction, and the up
            // axis is perpendicular to both; the direction must not be parallel to the Z axis,
            // since its cross product with Z would then be zero.
            var sideAxis = directionVector.CrossProduct(Vector3D.ZAxis).Normalize();
            var upAxis = sideAxis.CrossProduct(directionVector).Normalize();
            // Columns are side, direction and up, so the trolley's X axis points across the track,
            // its Y axis along it and its Z axis up; the direction is used as passed, so its
            // length scales the Y column.
            var rotation = new Matrix3D(
                sideAxis.X, directionVector.X, upAxis.X,
                sideAxis.Y, directionVector.Y, upAxis.Y,
                sideAxis.Z, directionVector.Z, upAxis.Z);

            // Offset of the fixed rail's inner edge at track top in the PerpendicularTrolley
            // frame; the measured point is placed through this offset rather than directly.
            var transformation = CreateTransformationMatrixFromOrigin(Abscissa.RailfixedInner, Ordinate.TrackTop, CoordinateSystem.PerpendicularTrolley);
            // With a prism, the prism's own transform is chained after the rail offset, so its
            // placement on the trolley enters the stored transform too; null skips this step.
            if (prism != null)
            {
                transformation *= prism.CreateTransformationMatrixFromOrigin();
            }

            // Places the local chain at the measured point with the computed orientation;
            // isGradientFromPosition is then set exactly as in the single-transform overload.
            railPointTransformation = new AffineTransform3D(rotation, (Vector3D)totalPosition) * transformation;
            isGradientFromPosition = !railPointTransformation.IsUndefined;
        }

        /// <summary>
        /// Wählt die richtigen Punkte aus und rechnet mit diesem den TotalPosition und DirectionVector der Car.
        /// </summary>
        /// <param name="pointDirection">Richtung der Punkte.</param>
        /// <param name="ignoreHeight">Verwendet die Höhe des aktuellen Punktes für alle Punkte.</param>
        public void CalculateTotalPosition(Brimeto.Rw.Core.Devices.Prisms.Prism prism, Point3D point1, Point3D point2, Point3D point3, int currentPositionIndex, PointDirection pointDirection, bool ignoreHeight)
        {
            // Flattens all three points to the height of the point at currentPositionIndex, so the
            // estimated direction is horizontal. Example: index 1 with Z values 10.0, 10.2 and
            // 10.5 uses 10.2 for all three.
            if (ignoreHeight)
            {
                double z;
                switch (currentPositionIndex)
                {
                    case 0: z = point1.Z; break;
                    case 1: z = point2.Z; break;
                    case 2: z = point3.Z; break;
                    default: throw new ArgumentOutOfRangeException(nameof(pointDirection));
                }
                CalculateTotalPosition(
                    prism, new Point3D(point1.X, point1.Y, z), new Point3D(point2.X, point2.Y, z), new Point3D(point3.X, point3.Y, z),
                    currentPositionIndex, pointDirection);
            }
            else
            {
                CalculateTotalPosition(prism, point1, point2, point3, currentPositionIndex, pointDirection);
            }
        }


        /// <summary>
        /// Wählt die richtigen Punkte aus und rechnet mit diesem den TotalPosition und DirectionVector der Car.
        /// </summary>
        /// <param name="pointDirection">Richtung der Punkte.</param>
        public void CalculateTotalPosition(Brimeto.Rw.Core.Devices.Prisms.Prism prism, Point3D point1, Point3D point2, Point3D point3, int currentPositionIndex, PointDirection pointDirection)
        {
            // Only indices 0, 1 and 2 are valid; they say which of the three points is the
            // trolley's position.
            if (currentPositionIndex < 0 || currentPositionIndex > 2)
            {
                throw new ArgumentOutOfRangeException(nameof(currentPositionIndex));
            }

            // xaxis is the chord from the first to the second point; its cross product with the
            // next chord is zero when the three points are collinear.
            var xaxis = new Vector3D(point1, point2);
            Vector3D curvatureaxis = xaxis.CrossProduct(new Vector3D(point2, point3));

            Vector3D yaxis;
            // Up to 1e-15 the points count as a straight line and the first chord's direction is
            // used. Example: (0,0,0), (1,0,0), (2,0,0) give (1,0,0).
            if (curvatureaxis.SquaredLength() <= 1e-15)
            {
                // The chord is normalised here, as the circle branch also yields a unit
                // vector. The later rotation matrix uses this vector directly as its second
                // column.
                yaxis = xaxis.Normalize();
            }
            else
            {
                // Otherwise the direction is the circle's tangent at the current point: the radial
                // unit vector crossed with the chord gives the plane normal, and the normal
                // crossed with the radius gives a tangent oriented along the chord.
                var fitcircle = new Circle3D(point1, point2, point3);

                switch (currentPositionIndex)
                {
                    // Each index uses the same construction; only the point that defines the
                    // radius changes.
                    case 0:
                        {
                            var rot1point = new Vector3D(fitcircle.Center, point1);
                            var rot1 = rot1point.Normalize();
                            var zb = rot1.CrossProduct(xaxis);
                            var rot2 = zb.CrossProduct(rot1);
                            yaxis = (rot2.Normalize());
                        }
                        break;
                    // Example with the circle centred at the origin through (1,0,0), (0,1,0) and
                    // (−1,0,0): radius (0,1,0), chord (−1,1,0), normal (0,0,1), tangent (−1,0,0),
                    // pointing from the second point toward the third.
                    case 1:
                        {
                            var rot1point = new Vector3D(fitcircle.Center, point2);
                            var rot1 = rot1point.Normalize();
                            var zb = rot1.CrossProduct(xaxis);
                            var rot2 = zb.CrossProduct(rot1);
                            yaxis = (rot2.Normalize());
                        }
                        break;
                    case 2:
                        {
                            var rot1point = new Vector3D(fitcircle.Center, point3);
                            var rot1 = rot1point.Normalize();
                            var zb = rot1.CrossProduct(xaxis);
                            var rot2 = zb.CrossProduct(rot1);
                            yaxis = (rot2.Normalize());
                        }
                        break;
                    default: throw new Exception();
                }
            }

            // Against-direction inputs reverse the tangent so it points in movement or chainage
            // direction.
            if (pointDirection == PointDirection.AgainstMovementDirection
                || pointDirection == PointDirection.AgainstChainageDirection)
            {
                yaxis *= -1;
            }

            // A fixed rail on the right in the chosen frame reverses the axis again, and an
            // Unknown side throws; two reversals cancel, so AgainstChainageDirection with fixed
            // side Right keeps the tangent. Unknown pointDirection applies neither step.
            Side side;
            if (pointDirection == PointDirection.InChainageDirection
                || pointDirection == PointDirection.AgainstChainageDirection)
            {
                side = FixedSideChainage;
                switch (side)
                {
                    case Side.Left:
                        break;
                    case Side.Right:
                        yaxis *= -1;
                        break;
                    default: throw new ArgumentOutOfRangeException(nameof(FixedSideChainage));
                }
            }
            else if (pointDirection == PointDirection.InMovementDirection
                     || pointDirection == PointDirection.AgainstMovementDirection)
            {
                side = FixedSideMovement;
                switch (side)
                {
                    case Side.Left:
                        break;
                    case Side.Right:
                        yaxis *= -1;
                        break;
                    default: throw new ArgumentOutOfRangeException(nameof(FixedSideMovement));
                }
            }

            // The point at the current index and the final axis go to the point-and-direction
            // overload, which builds and stores the rail-point transform.
            switch (currentPositionIndex)
            {
                case 0: CalculateTotalPosition(prism, point1, yaxis); break;
                case 1: CalculateTotalPosition(prism, point2, yaxis); break;
                case 2: CalculateTotalPosition(prism, point3, yaxis); break;
                default: throw new Exception();
            }
        }


        /// <summary>
        /// Wählt die Punkte und Punktrichtung aus (je nach Lage des Startpunktes) und rechnet TotalPosition und DirectionVector für den Carpunkt.
        /// </summary>
        public


            void CalculateTotalPosition(Brimeto.Rw.Core.Devices.Prisms.Prism prism, List<Point3D> points, int currentPointIndex, PointDirection pointDirection)
        {
            // Picks three consecutive points around currentPointIndex: the first three at the
            // start, the last three at the end, otherwise one neighbour on each side, passing the
            // current point's place among them as 0, 2 or 1. Example: five points and index 4 use
            // points 2, 3 and 4 with index 2.
            if (pointDirection == PointDirection.Unknown)
            {
                throw new ArgumentOutOfRangeException(nameof(pointDirection));
            }

            // A list with fewer than three points throws here at index 0; an index beyond the end
            // falls through to the middle branch and throws there.
            if (currentPointIndex == 0)
            {
                if (currentPointIndex + 2 >= points.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(currentPointIndex));
                }

                CalculateTotalPosition(prism, points[0], points[1], points[2], 0, pointDirection);
            }
            else if (currentPointIndex == points.Count - 1)
            {
                // At the end of the list at least three points are needed so that index − 2
                // exists.
                if (currentPointIndex - 2 < 0 || currentPointIndex >= points.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(currentPointIndex));
                }

                CalculateTotalPosition(prism, points[currentPointIndex - 2], points[currentPointIndex - 1], points[currentPointIndex], 2, pointDirection);
            }
            else
            {
                if (currentPointIndex - 1 < 0 || currentPointIndex + 1 >= points.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(currentPointIndex));
                }

                CalculateTotalPosition(prism, points[currentPointIndex - 1], points[currentPointIndex], points[currentPointIndex + 1], 1, pointDirection);
            }
        }

        /// <summary>
        /// Wählt die Punkte und Punktrichtung aus (je nach Lage des Startpunktes) und rechnet TotalPosition und DirectionVector für den Carpunkt. Falls nähste Punkte zu nahe an aktueller Position sind (Koordinaten sind gleich innerhalb ungenauigkeit), werden die nähsten Punkte verwendet, welche weite entfernung zum aktuellen Punkt haben, damit richtung und Position besser bestimmmt wird.
        /// </summary>
        /// <param name="filterDistance">Mindestabstand zwischen den verwendeten Punkten</param>
        /// <param name="filterIsStrict">Falls kein Punkt ausserhalb des Filterabstands liegt, wird der aktuelle Punkt statt des Nachbarpunktes verwendet</param>
        public void CalculateTotalPosition(Brimeto.Rw.Core.Devices.Prisms.Prism prism, List<Point3D> points, int currentPointIndex, PointDirection pointDirection, double filterDistance, bool filterIsStrict)
        {
            // Like the unfiltered overload, but each neighbour is the nearest point farther than
            // filterDistance from its reference point, so near-duplicate points do not define the
            // direction. When no such point exists, filterIsStrict reuses the reference point,
            // otherwise the plain neighbour index is taken.
            if (pointDirection == PointDirection.Unknown)
            {
                throw new ArgumentOutOfRangeException(nameof(pointDirection));
            }

            if (currentPointIndex == 0)
            {
                if (currentPointIndex + 2 >= points.Count || currentPointIndex < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(currentPointIndex));
                }

                var firstPointIndex = 0;
                // Nearest point after index 0 whose distance to point 0 exceeds filterDistance;
                // FirstOrDefault yields 0 when none exists, which works as a marker because index
                // 0 is excluded. Example: X positions 0, 0.01, 0.5, 1.0, 1.5 with filter 0.1 give
                // index 2.
                var secondPointIndex = points.Select((p, i) => new { Index = i, Point = p, Distance = p.Distance(points[firstPointIndex]) }).Where(x => x.Index > 0).Where(x => x.Distance > filterDistance).OrderBy(x => x.Distance).Select(x => x.Index).FirstOrDefault();
                if (secondPointIndex == 0)
                {
                    secondPointIndex = filterIsStrict ? currentPointIndex : 1;
                }

                // The third point is searched after the second and measured from it; in the
                // example above it is index 3, so points 0, 2 and 3 are used.
                var thirdPointIndex = points.Select((p, i) => new { Index = i, Point = p, Distance = p.Distance(points[secondPointIndex]) }).Where(x => x.Index > secondPointIndex).Where(x => x.Distance > filterDistance).OrderBy(x => x.Distance).Select(x => x.Index).FirstOrDefault();
                // With no qualifying point, strict mode repeats the second point, which makes the
                // curvature zero and selects the straight-chord branch.
                if (thirdPointIndex == 0)
                {
                    thirdPointIndex = filterIsStrict ? secondPointIndex : 2;
                }

                CalculateTotalPosition(prism, points[firstPointIndex], points[secondPointIndex], points[thirdPointIndex], 0, pointDirection);
            }
            else if (currentPointIndex == points.Count - 1)
            {
                if (currentPointIndex - 2 < 0 || currentPointIndex >= points.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(currentPointIndex));
                }

                var thirdPointIndex = currentPointIndex;
                // At the end of the list the search runs backwards: the second point is the
                // nearest earlier point beyond filterDistance from the last point, and the first
                // is the nearest earlier point beyond filterDistance from the second.
                var secondCandidates = points.Select((p, i) => new { Index = i, Point = p, Distance = p.Distance(points[thirdPointIndex]) }).Where(x => x.Index < thirdPointIndex).Where(x => x.Distance > filterDistance).OrderBy(x => x.Distance);
                // Any() decides here instead of a zero marker, because index 0 is a valid earlier
                // result in this direction.
                var secondPointIndex = secondCandidates.Any() ? secondCandidates.First().Index : (filterIsStrict ? currentPointIndex : currentPointIndex - 1);

                var firstCandidates = points.Select((p, i) => new { Index = i, Point = p, Distance = p.Distance(points[secondPointIndex]) }).Where(x => x.Index < secondPointIndex).Where(x => x.Distance > filterDistance).OrderBy(x => x.Distance);
                var firstPointIndex = firstCandidates.Any() ? firstCandidates.First().Index : (filterIsStrict ? secondPointIndex : currentPointIndex - 2);

                CalculateTotalPosition(prism, points[firstPointIndex], points[secondPointIndex], points[thirdPointIndex], 2, pointDirection);
            }
            else
            {
                if (currentPointIndex - 1 < 0 || currentPointIndex + 1 >= points.Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(currentPointIndex));
                }

                // In the middle both neighbours are measured from the current point, one searched
                // before it and one after. Example: X positions 0, 0.5, 0.52, 0.54, 1.0, filter
                // 0.1 and index 2 give points 0, 2 and 4.
                var firstCandidates = points.Select((p, i) => new { Index = i, Point = p, Distance = p.Distance(points[currentPointIndex]) }).Where(x => x.Index < currentPointIndex).Where(x => x.Distance > filterDistance).OrderBy(x => x.Distance);
                var firstPointIndex = firstCandidates.Any() ? firstCandidates.First().Index : (filterIsStrict ? currentPointIndex : currentPointIndex - 1);

                var thirdCandidates = points.Select((p, i) => new { Index = i, Point = p, Distance = p.Distance(points[currentPointIndex]) }).Where(x => x.Index > currentPointIndex).Where(x => x.Distance > filterDistance).OrderBy(x => x.Distance);
                var thirdPointIndex = thirdCandidates.Any() ? thirdCandidates.First().Index : (filterIsStrict ? currentPointIndex : currentPointIndex + 1);

                CalculateTotalPosition(prism, points[firstPointIndex], points[currentPointIndex], points[thirdPointIndex], 1, pointDirection);
            }
        }
        #endregion position calculation

        #region inclination calculation with weighting

        /// <summary>
        /// Calculates the inclination correction factor to compensate for the weighting of the car.
        /// </summary>
        public static Angle CalculateInclinationCorrectionFactor(Angle oldOffset, Angle measurement1, Angle measurement2)
        {
            // Half the difference of the two measurements minus the first measurement's departure
            // from the old offset. Example: old offset 0.0 and measurements 0.03 and −0.01 rad
            // give 0.02 − 0.03 = −0.01 rad; with old offset 0.01 the result is 0.0.
            return ((measurement1 - measurement2) / 2.0) - (measurement1 - oldOffset);
        }
        #endregion inclination calculation with weighting

        /// <summary>
        /// Walks up the chain of pick-up points from the device: if its pick-up point is one of
        /// this trolley's connectors that point is returned, otherwise the search continues with
        /// the device owning that point, as long as the owner is itself picked up. Returns null
        /// when the device is not an IPickUpee or the chain ends without a match.
        /// </summary>
        public PickUpPoint FindPupByDevice(IDevice device)
        {
            IPickUpee pickuppper = device as IPickUpee;
            var pup = pickuppper?.PickUpPoint;
            while (pup != null)
            {
                if (Connectors.Contains(pup))
                {
                    return pup;
                }

                pickuppper = pup.PickUper as IPickUpee;
                pup = pickuppper?.PickUpPoint;
            }
            return null;
        }

        /// <summary>
        /// Pick-up point at the center of the fixed rail, taking the gauge adapter into account.
        /// </summary>
        internal class CenterPickUpPoint : PickUpPoint.CommonPickUpPoint
        {
            /// <summary>
            /// Backing store for the trolley's GaugeAdapter; it starts at 0.0, which makes
            /// ReferenceGauge 1.0.
            /// </summary>
            private double gaugeAdapter;

            /// <summary>
            /// Helper constructor.
            /// </summary>
            /// <param name="device"> Device, to whom this PUP belongs.</param>
            internal CenterPickUpPoint(IPickUper device) : base(device)
            {
            }

            #region PickUpPointHelper

            /// <summary>
            /// Adds the difference between trolley gauge and reference gauge
            /// </summary>
            public override double OffsetX
            {
                // When both gauges are defined the base offset grows by TrolleyGauge −
                // ReferenceGauge; if either is NaN the base offset is returned unchanged. Example:
                // base 0.0, TrolleyGauge 1.02 and adapter 0.01 (ReferenceGauge 1.01) give 0.01.
                get
                {
                    switch (PickUper as GEDOCE20)
                    {
                        case GEDOCE20 p when !double.IsNaN(p.TrolleyGauge)
                                  && !double.IsNaN(p.ReferenceGauge):
                            return base.OffsetX + (p.TrolleyGauge - p.ReferenceGauge);
                        default:
                            return base.OffsetX;
                    }
                }
                // Writes only the base offset; the gauge difference is added on every read and
                // never stored.
                set => base.OffsetX = value;
            }

            /// <summary>
            /// Also exposed as GEDOCE20.GaugeAdapter and used by ReferenceGauge, so changing it
            /// shifts both the reference gauge and this point's X translation.
            /// </summary>
            public double GaugeAdapter2 { get => gaugeAdapter; set => gaugeAdapter = value; }

            /// <summary>
            /// transformation matrix from the Pick-up-point to the reference
            /// </summary>
            public override AffineTransform3D CreateTransformationMatrixToPickUpPoint() => new AffineTransform3D(Matrix3D.Rotate(Vector3D.ZAxis, Yaw) * Matrix3D.Rotate(Vector3D.YAxis, Pitch), new Vector3D(OffsetX + GaugeAdapter2, OffsetY, OffsetZ));

            /// <summary>
            /// transformation matrix from the reference to this pick-up-point
            /// </summary>
            public override AffineTransform3D CreateTransformationMatrixFromPickUpPoint()
            {
                // Inverse of CreateTransformationMatrixToPickUpPoint, which rotates by pitch about
                // Y, then yaw about Z, and adds (OffsetX + GaugeAdapter2, OffsetY, OffsetZ):
                // rotations about the negated axes undo them in reverse order, and the negated
                // offset is rotated the same way. The adapter cancels its share in OffsetX: with
                // the example above the X translation is 0.01 + 0.01 = 0.02 = TrolleyGauge − 1.0.
                var m = Matrix3D.Rotate(-Vector3D.YAxis, Pitch) * Matrix3D.Rotate(-Vector3D.ZAxis, Yaw);
                return new AffineTransform3D(m, m * new Vector3D(-(OffsetX + GaugeAdapter2), -OffsetY, -OffsetZ));
            }

            #endregion PickUpPointHelper
        }
    }
}
