using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using Brimeto.Rw.Core.Devices;
using Brimeto.Rw.Core.Devices.GNSS;
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.Devices.Trolleys;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track.Projections
{
    /// <summary>
    /// Immutable trolley reading: world point of the mounted device, its offset from the T
    /// intersect, gauge, inclination and which rail is fixed. Projection onto a designed track
    /// happens only in TryProjectAndExtrapolate.
    /// </summary>
    public sealed class TrolleyMeasurement
    {
        /// <summary>
        /// Device position relative to the Trolley's T intersect in the coordinate system of the trolley. +x forward, +y to the right, +z up.
        /// </summary>
        private readonly Vector3D relativeDevicePosition;

        /// <summary>
        /// Inclination measured past top-of-rail in clockwise direction (= right high)
        /// </summary>
        private readonly double measuredInclinationCw;

        /// <summary>
        /// 'false' when the pushing direction relative to the track definition is unknown. This is the common case during
        /// operations before you turn the Track Measure 'reverse pushing direction' switch.
        /// </summary>
        private readonly bool pushingDirectionEqualsChainageDirection;
        private readonly Point3D measuredWorldCoordinate;
        private readonly double measuredGauge;

        /// <summary>
        /// 'true' when the fixed side lies left seen in chainage direction
        /// </summary>
        private readonly bool fixedSideIsLeftInPushingDirection;

        /// <summary>
        /// Position of a prism relative to Trolley's T intersect.
        /// </summary>
        /// <returns>Vector from Trolley's T intersect to prims position in Trolley's coordinate system. +x forward, +y to the right, +z up.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2208")]
        public static Vector3D GetRelativeDevicePosition(Devices.Prisms.Prism prism)
        {
            if (prism == null)
            {
                throw new ArgumentNullException(nameof(prism));
            }
            // A device not attached to any trolley has no T intersect to measure from, so the
            // offset would be meaningless.
            if (!prism.FindDevicesByType<ITrolley>().Any())
            {
                throw new ArgumentException(nameof(prism));
            }
            return prism.CalculateToOrigin();
        }

        /// <summary>
        /// Position of gnss antenna relative to Trolley's T intersect.
        /// </summary>
        /// <returns>Vector from Trolley's T intersect to prims position in Trolley's coordinate system. +x forward, +y to the right, +z up.</returns>
        [SuppressMessage("Microsoft.Usage", "CA2208")]
        public static Vector3D GetRelativeDevicePosition(GNSSAntenna gnss)
        {
            if (gnss == null)
            {
                throw new ArgumentNullException(nameof(gnss));
            }
            if (!gnss.FindDevicesByType<ITrolley>().Any())
            {
                throw new ArgumentException(nameof(gnss));
            }
            return gnss.CalculateOffsetFromOriginToPhaseCenter();
        }

        /// <param name="relativeDevicePosition">Use <see cref="GetRelativeDevicePosition(Prism)"/> to calculate this vector.</param>
        /// <param name="measuredInclinationCw">cw-high</param>
        /// <param name="fixedSideInPushingDirection">The rail that is measured by a prism is pushed to the right when pushing in forward direction. Always use <see cref="Side.Left"/> for Track Measure, can be <see cref="Side.Left"/> or <see cref="Side.Right"/> for Trolley.</param>
        /// <param name="pushingDirectionEqualsChainageDirection">'false' when the pushing direction relative to the track definition is unknown. This is the common case during operations before you turn the Track Measure 'reverse pushing direction' switch.</param>
        [SuppressMessage("Microsoft.Usage", "CA1062")]
        [SuppressMessage("Microsoft.Design", "CA1062")]
        [SuppressMessage("Microsoft.Design", "CA1031")]
        public TrolleyMeasurement(Point3D measuredWorldCoordinate, Vector3D relativeDevicePosition, double measuredGauge, double measuredInclinationCw, Side fixedSideInPushingDirection, bool pushingDirectionEqualsChainageDirection)
        {
            if (measuredWorldCoordinate.IsUndefined)
            {
                throw new ArgumentException(measuredWorldCoordinate.ToString(), nameof(measuredWorldCoordinate));
            }
            if (relativeDevicePosition.IsUndefined)
            {
                throw new ArgumentException(relativeDevicePosition.ToString(), nameof(relativeDevicePosition));
            }
            // The fixed side is stored relative to chainage direction. Left when pushing with
            // chainage stays left; when pushing against chainage, left and right swap.
            switch (fixedSideInPushingDirection)
            {
                case Side.Left:
                    fixedSideIsLeftInPushingDirection = pushingDirectionEqualsChainageDirection;
                    break;
                case Side.Right:
                    fixedSideIsLeftInPushingDirection = !pushingDirectionEqualsChainageDirection;
                    break;
                default:
                    throw new ArgumentException(fixedSideInPushingDirection.ToString(), nameof(fixedSideInPushingDirection));
            }
            // Gauge is only checked for being finite here; the range check against the track's
            // reference gauge happens at projection time.
            if (double.IsNaN(measuredGauge) || double.IsInfinity(measuredGauge))
            {
                throw new ArgumentOutOfRangeException(nameof(measuredGauge));
            }
            // Inclination is in radians and limited to ±0.5 (about 28.6°), well beyond any real
            // cant, so larger values are rejected as bad readings.
            if (double.IsNaN(measuredInclinationCw) || double.IsInfinity(measuredInclinationCw) || Math.Abs(measuredInclinationCw) > 0.5)
            {
                throw new ArgumentOutOfRangeException(nameof(measuredInclinationCw));
            }
            this.measuredWorldCoordinate = measuredWorldCoordinate;
            this.relativeDevicePosition = relativeDevicePosition;
            this.measuredGauge = measuredGauge;
            this.measuredInclinationCw = measuredInclinationCw;
            this.pushingDirectionEqualsChainageDirection = pushingDirectionEqualsChainageDirection;
        }

        /// <summary>
        /// World coordinate measured by prism.
        /// </summary>
        public Point3D MeasuredWorldCoordinate => this.measuredWorldCoordinate;

        /// <summary>
        /// Measured gauge
        /// </summary>
        public double MeasuredGauge => this.measuredGauge;

        /// <summary>
        /// Measured inclination - positive towards cw clockwise rotation (right
        /// rail high).
        /// </summary>
        public Angle MeasuredInclinationCw => Angle.FromRad(this.measuredInclinationCw);

        /// <summary>
        /// 'false' when the pushing direction relative to the track definition is unknown. This is the common case during
        /// operations before you turn the Track Measure 'reverse pushing direction' switch.
        /// </summary>
        public bool PushingDirectionEqualsChainageDirection => this.pushingDirectionEqualsChainageDirection;

        /// <summary>
        /// For Track Measure, the prism is always mounted on the left rail, pushed in chainage direction. 
        /// 
        /// In Trolley situations the left rail is only fixed in pushing direction when the axle move re-sets the trolley to place the prism approximately above the left rail.
        /// </summary>
        public Side FixedSideInChainageDirection => fixedSideIsLeftInPushingDirection ? Side.Left : Side.Right;

        /// <summary>
        /// Throws on a null track or a gauge more than 0.15 off the reference gauge; returns false
        /// only when a projection fails. Example: measured 1.600 against reference 1.435 differs by
        /// 0.165 and throws.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031", Justification = "Exceptions allowed in track projection TryProject.")]
        public bool TryProjectAndExtrapolate(BSplineTrack track, out TrolleyMeasurementProjection result)
        {
            if (track == null)
            {
                throw new ArgumentNullException(nameof(track));
            }
            double gauge = MeasuredGauge;
            if (Math.Abs(gauge - track.ReferenceGauge) > 0.15)
            {
                throw new ArgumentOutOfRangeException(nameof(track), string.Format(CultureInfo.InvariantCulture, ExceptionTexts.GaugeMeasurementTooLarge, gauge, track.ReferenceGauge));
            }
            // The projection is taken at the cross-section under the measured rail, not under the
            // raw device point, so the chainage matches the fixed rail.
            if (!TryProjectAboveMeasureRail(track, out ITrackProjectionResult p))
            {
                result = null;
                return false;
            }
            ILocalTrackInfo m = CalculatePointsBasedOnRailPositionMeasurement(p);
            // When pushing against chainage, both the reference and the measured info are flipped
            // to the pushing frame, so deltas read in the operator's direction.
            if (PushingDirectionEqualsChainageDirection)
            {
                result = new TrolleyMeasurementProjection(p, m, PushingDirectionEqualsChainageDirection, track);
            }
            else
            {
                // The reference info is flipped as well as the measured one, so both sides of
                // every comparison use the same frame.
                result = new TrolleyMeasurementProjection(new TrackInfoWrapper(p.InternalStation, p.GlobalStation, CreateLocalTrackInfoInOppositeDirection(p)), CreateLocalTrackInfoInOppositeDirection(m), PushingDirectionEqualsChainageDirection, track);
            }
            return true;
        }

        /// <summary>
        /// Projects the measured point, then moves it along the track by the device's forward
        /// offset and projects again. The second projection's station is the one used.
        /// </summary>
        private bool TryProjectAboveMeasureRail(BSplineTrack track, out ITrackProjectionResult result)
        {
            Point3D start = MeasuredWorldCoordinate;
            if (track.TryProjectAndExtrapolate(true, start, true, 1.0, out result))
            {
                Side heightSide = result.HeightReferenceRail;
                Side positionSide = result.PositionReferenceRail;
                // Only Left or Right reference rails are accepted; any other value (such as
                // default) would leave the rail geometry undefined.
                if ((heightSide != Side.Left && heightSide != Side.Right) || (positionSide != Side.Left && positionSide != Side.Right))
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ExceptionTexts.UnexpectedEnumValue, heightSide, positionSide, result.LocalStation), nameof(track));
                }
                // The sign of X depends on which rail is fixed, because the trolley frame is
                // flipped relative to chainage when the right rail is fixed.
                double dist = fixedSideIsLeftInPushingDirection ? relativeDevicePosition.X : -relativeDevicePosition.X;
                // A device mounted exactly on the T-intersect line needs no second projection.
                if (dist.Equals(0.0))
                {
                    return true;
                }
                Point3D p2 = start - dist * result.DirectionForward;
                return track.TryProjectAndExtrapolate(true, p2, true, 1.0, out result);
            }
            return false;
        }

        private ILocalTrackInfo CalculatePointsBasedOnRailPositionMeasurement(ITrackProjectionResult result)
        {
            // The local trolley frame is built from the track direction, reversed when the right
            // rail is fixed, and rolled by the measured inclination.
            CoordinateSystem3D local = fixedSideIsLeftInPushingDirection ?
                new CoordinateSystem3D(+result.DirectionForward, measuredInclinationCw) :
                new CoordinateSystem3D(-result.DirectionForward, measuredInclinationCw);
            // Removes the device's lateral and vertical offset to get the rail point under the T
            // intersect. The subtraction uses the frame axes as they are, so the
            // clockwise-to-counterclockwise sign flip appears as a minus.
            Point3D p2 = result.OriginalPoint - relativeDevicePosition.Y * local.Axis1 - relativeDevicePosition.Z * local.Axis3; // cw to ccw is a sign difference
            GaugeExtensionDetails ext = result.GaugeExtension;
            // Gauge extension (widening) is taken from the design at this station and removed, so
            // that the track centre is placed on the unwidened axis.
            double gaugeWithoutExtension = measuredGauge - ext.Left - ext.Right;
            // Example: measured 1.445, extensions left 0.010 and right 0, fixed left:
            // gaugeWithoutExtension = 1.435 and shift = 0.7175 + 0.010 = 0.7275 from the fixed
            // rail.
            double shift = fixedSideIsLeftInPushingDirection ?
                gaugeWithoutExtension / 2.0 + ext.Left :
                gaugeWithoutExtension / 2.0 + ext.Right;
            Point3D trackCenter = p2 + shift * local.Axis1;
            return new ExtendedGaugeTrackInfo(
                result.ParametricSplineLocation,
                result.LocalStation,
                trackCenter,
                result.DirectionForward,
                fixedSideIsLeftInPushingDirection ? measuredInclinationCw : -measuredInclinationCw,
                gaugeWithoutExtension,
                result.GetCantOffset(),
                ext.Left, ext.Right,
                result.HeightReferenceRail,
                result.PositionReferenceRail,
                result.ReferenceGauge,
                result.CantBase);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506")]
        private static ILocalTrackInfo CreateLocalTrackInfoInOppositeDirection(ILocalTrackInfo info)
        {
            return new ExtendedGaugeTrackInfo(
                info.ParametricSplineLocation,
                info.LocalStation,
                info.TrackCenter,
                -info.DirectionForward,
                -info.Inclination,
                info.Gauge,
                info.GetCantOffset(),
                info.GaugeExtension.Right,
                info.GaugeExtension.Left,
                info.HeightReferenceRail.Opposite(),
                info.PositionReferenceRail.Opposite(),
                info.ReferenceGauge,
                info.CantBase);
        }

        /// <summary>
        /// Gauge and inclination are formatted for display only; the mm and ° labels are fixed
        /// text.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "X = {0}, G = {1:f2}mm, I = {2:f3}°, S = {3}", relativeDevicePosition, MeasuredGauge, MeasuredInclinationCw.Deg, FixedSideInChainageDirection);
        }
    }
}
