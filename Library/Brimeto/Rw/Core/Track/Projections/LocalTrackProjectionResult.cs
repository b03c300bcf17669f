/*
 * Combines a spline projection of a point with the track info at its foot point. Track-info
 * queries and point transforms are passed through unchanged. The MeasureOffset family builds a
 * track frame from the forward direction and the inclination, then splits the vector from a chosen
 * reference point to the original point into lateral and height parts. The frame flags pick
 * whether the frame follows the gradient and the cant. Validity comes from the projection, and
 * TrackProjectionResult adds the internal and global station of the full track.
 */
using System.Globalization;
using Brimeto.Rw.Core.Exceptions;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track.Projections
{
    /// <summary>
    /// Projection of a point onto a local track: the spline projection and the track info at the
    /// foot point, with offsets of the original point in the track frame.
    /// </summary>
    public class LocalTrackProjectionResult : ILocalTrackProjectionResult
    {
        private readonly BSplineProjectionResult _projection;
        private readonly ILocalTrackInfo _trackInfo;

        public LocalTrackProjectionResult(BSplineProjectionResult projection, ILocalTrackInfo trackInfo)
        {
            _projection = projection;
            _trackInfo = trackInfo;
        }

        /// <summary>
        /// The input point that was projected, not the foot point on the track.
        /// </summary>
        public Point3D OriginalPoint => _projection.OriginalPoint;

        internal BSplineProjectionResult Projection => _projection;

        /// <summary>
        /// Builds the frame, then takes dot products with the vector from referencePoint to
        /// OriginalPoint and drops the station part. With right (1,0,0), up (0,0,1), the reference
        /// at the origin and the original point at (1,0,2), the lateral offset is 1 and the height
        /// is 2.
        /// </summary>
        public CoordinateOffset MeasureOffset(Point3D referencePoint, bool perpendicularToGradient, bool perpendicularToCant)
        {
            TrackGeometryBase.BuildTrackFrame(DirectionForward, perpendicularToGradient, perpendicularToCant, Inclination,
                                              out Vector3D right, out Vector3D forward, out Vector3D up);
            CoordinateOffset3D offset = CoordinateOffset3D.Calculate(right, forward, up, new Vector3D(referencePoint, OriginalPoint));
            return new CoordinateOffset(offset.Lateral, offset.Height);
        }

        public CoordinateOffset MeasureOffsetToCenter(bool perpendicularToGradient, bool perpendicularToCant)
        {
            return MeasureOffset(TrackCenter, perpendicularToGradient, perpendicularToCant);
        }

        public CoordinateOffset MeasureOffsetToAxis(DesignTrackType trackType, bool perpendicularToGradient, bool perpendicularToCant)
        {
            return MeasureOffset(GetTrackAxis(trackType), perpendicularToGradient, perpendicularToCant);
        }

        public CoordinateOffset MeasureOffsetToAxis3D(bool perpendicularToGradient, bool perpendicularToCant)
        {
            return MeasureOffset(GetTrackAxis3D(), perpendicularToGradient, perpendicularToCant);
        }

        public CoordinateOffset MeasureOffsetToAxisDbStd(bool perpendicularToGradient, bool perpendicularToCant)
        {
            return MeasureOffset(GetTrackAxisDbStd(), perpendicularToGradient, perpendicularToCant);
        }

        public CoordinateOffset MeasureOffsetToCloserRail(bool perpendicularToGradient, bool perpendicularToCant, out Side closerRail)
        {
            // The rail is chosen by 3D distance to the inner-edge points, and the offset is then
            // measured from that same inner edge.
            closerRail = CloserRail();
            return MeasureOffset(closerRail == Side.Left ? LeftRailAtInnerEdge : RightRailAtInnerEdge, perpendicularToGradient, perpendicularToCant);
        }

        /// <summary>
        /// Lateral offset from the inner edge of the closer rail, height offset from the track axis.
        /// </summary>
        public CoordinateOffset MeasureOffsetToCloserRailSplitAxis(bool perpendicularToGradient, bool perpendicularToCant, out Side closerRail)
        {
            // Both calls use the same frame flags, so the lateral and height parts come from
            // matching frames.
            CoordinateOffset lateral = MeasureOffsetToCloserRail(perpendicularToGradient, perpendicularToCant, out closerRail);
            CoordinateOffset height = MeasureOffsetToAxis3D(perpendicularToGradient, perpendicularToCant);
            return new CoordinateOffset(lateral.Lateral, height.Height);
        }

        private Side CloserRail()
        {
            // On an equal distance the left rail is chosen.
            return Point3D.Distance(OriginalPoint, LeftRailAtInnerEdge) <= Point3D.Distance(OriginalPoint, RightRailAtInnerEdge)
                ? Side.Left
                : Side.Right;
        }

        /// <summary>
        /// The default tolerances come from the projection. ThrowIfInvalid uses only this overload.
        /// </summary>
        public bool IsValid()
        {
            return _projection.IsValid();
        }

        public bool IsValid(double angularToleranceInRadians, double distanceThreshold)
        {
            return _projection.IsValid(angularToleranceInRadians, distanceThreshold);
        }

        public void ThrowIfInvalid()
        {
            if (!IsValid())
                throw new ProjectionToTrackNotPerpendicularException(_projection);
        }

        /// <summary>
        /// All of these are read from the track info at the foot point and are not recomputed here.
        /// </summary>
        public double ParametricSplineLocation => _trackInfo.ParametricSplineLocation;
        public double LocalStation => _trackInfo.LocalStation;
        public Point3D LeftRailAtInnerEdge => _trackInfo.LeftRailAtInnerEdge;
        public Point3D LeftRailAtMidOfRailHead => _trackInfo.LeftRailAtMidOfRailHead;
        public Point3D TrackCenter => _trackInfo.TrackCenter;
        public Point3D RightRailAtInnerEdge => _trackInfo.RightRailAtInnerEdge;
        public Point3D RightRailAtMidOfRailHead => _trackInfo.RightRailAtMidOfRailHead;
        public double Inclination => _trackInfo.Inclination;
        public double Gauge => _trackInfo.Gauge;
        public GaugeExtensionDetails GaugeExtension => _trackInfo.GaugeExtension;
        public double ReferenceGauge => _trackInfo.ReferenceGauge;
        public double CantBase => _trackInfo.CantBase;
        public double BearingAngle => _trackInfo.BearingAngle;
        public double GradientAngle => _trackInfo.GradientAngle;
        public Side HeightReferenceRail => _trackInfo.HeightReferenceRail;
        public Side PositionReferenceRail => _trackInfo.PositionReferenceRail;
        public Vector3D DirectionRight => _trackInfo.DirectionRight;
        public Vector3D DirectionForward => _trackInfo.DirectionForward;
        public Vector3D DirectionUpwards => _trackInfo.DirectionUpwards;

        /// <summary>
        /// Transforms are worked out by the track info at the foot point, not from OriginalPoint.
        /// </summary>
        public Point3D TransformPoint(Point3D reference, double lateral, double height, bool perpendicularToGradient, bool perpendicularToCant)
            => _trackInfo.TransformPoint(reference, lateral, height, perpendicularToGradient, perpendicularToCant);
        public Point3D TransformPointFromAxis3D(double lateral, double height, bool perpendicularToGradient, bool perpendicularToCant)
            => _trackInfo.TransformPointFromAxis3D(lateral, height, perpendicularToGradient, perpendicularToCant);
        public Point3D TransformPointFromCenter(double lateral, double height, bool perpendicularToGradient, bool perpendicularToCant)
            => _trackInfo.TransformPointFromCenter(lateral, height, perpendicularToGradient, perpendicularToCant);
        public double GetCant(DesignTrackType trackType) => _trackInfo.GetCant(trackType);
        public double GetSignedCant() => _trackInfo.GetSignedCant();
        public double GetCant() => _trackInfo.GetCant();
        public double GetCantOffset() => _trackInfo.GetCantOffset();
        public CantDetails GetCantDetails() => _trackInfo.GetCantDetails();
        public double GetCantVirtual(Side virtualHeightReferenceRail) => _trackInfo.GetCantVirtual(virtualHeightReferenceRail);
        public Point3D GetTrackAxis(DesignTrackType trackType) => _trackInfo.GetTrackAxis(trackType);
        public Point3D GetTrackAxis3D() => _trackInfo.GetTrackAxis3D();
        public Point3D GetTrackAxisDbStd() => _trackInfo.GetTrackAxisDbStd();
        public Point3D GetTrackAxisVirtual(Side virtualPositionReferenceRail, Side virtualHeightReferenceRail, bool elevationFromGradient)
            => _trackInfo.GetTrackAxisVirtual(virtualPositionReferenceRail, virtualHeightReferenceRail, elevationFromGradient);
        public double GetElevationOnGradient(bool ignoreCantOffset = true) => _trackInfo.GetElevationOnGradient(ignoreCantOffset);
        public double GetElevationOnGradientVirtual(Side virtualHeightReferenceRail, bool ignoreCantOffset)
            => _trackInfo.GetElevationOnGradientVirtual(virtualHeightReferenceRail, ignoreCantOffset);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "[point = {0}, station = {1}]", OriginalPoint, LocalStation);
        }
    }

    /// <summary>
    /// A local track projection with the internal and global station of the full track.
    /// </summary>
    internal sealed class TrackProjectionResult : LocalTrackProjectionResult, ITrackProjectionResult
    {
        /// <summary>
        /// The station values are stored as given; this class does not compute them.
        /// </summary>
        internal TrackProjectionResult(BSplineProjectionResult projection, ILocalTrackInfo trackInfo, double internalStation,
                                       Station globalStation, bool indirectCalculation)
            : base(projection, trackInfo)
        {
            InternalStation = internalStation;
            GlobalStation = globalStation;
            IndirectCalculation = indirectCalculation;
        }

        public double InternalStation { get; }

        public Station GlobalStation { get; }

        public bool IndirectCalculation { get; }
    }
}
