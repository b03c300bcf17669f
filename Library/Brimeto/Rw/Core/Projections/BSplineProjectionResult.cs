using System;
using System.Globalization;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Projections
{
    /// <summary>
    /// Result of projecting a point onto a <see cref="Interpolation.Parametric.BSpline"/>.
    /// </summary>
    public class BSplineProjectionResult
    {
        /// <summary>
        /// Largest deviation from a right angle between the offset and the tangent that
        /// <see cref="IsValid()"/> accepts.
        /// </summary>
        public const double DefaultAngularTolerance = 1e-3;

        /// <summary>
        /// Offsets shorter than this are valid in any direction.
        /// </summary>
        public const double DefaultDistanceThreshold = 1e-4;

        public BSplineProjectionResult(double parametricSplineLocation, Point3D originalPoint, Point3D pointOnSpline,
                                       Vector3D tangent, double distance, bool is3D)
        {
            ParametricSplineLocation = parametricSplineLocation;
            OriginalPoint = originalPoint;
            PointOnSpline = pointOnSpline;
            Tangent = tangent;
            Distance = distance;
            Is3D = is3D;
        }

        public double ParametricSplineLocation { get; }

        public Point3D OriginalPoint { get; }

        public Point3D PointOnSpline { get; }

        public Vector3D Tangent { get; }

        public double Distance { get; }

        public bool Is3D { get; }

        /// <summary>
        /// Angle in radians between the tangent and the offset from the spline point to the
        /// original point (in plan for a 2D projection); a right angle for a perpendicular foot point.
        /// </summary>
        public double ProjectionTangentAngle
        {
            get
            {
                Vector3D offset = new Vector3D(PointOnSpline, OriginalPoint);
                Vector3D tangent = Tangent;
                if (!Is3D)
                {
                    offset = new Vector3D(offset.X, offset.Y, 0);
                    tangent = new Vector3D(tangent.X, tangent.Y, 0);
                }
                double lengths = offset.Length() * tangent.Length();
                if (lengths <= 0)
                    return Math.PI / 2;
                double cos = Vector3D.DotProduct(offset, tangent) / lengths;
                return Math.Acos(Math.Max(-1, Math.Min(1, cos)));
            }
        }

        public bool IsValid()
        {
            return IsValid(DefaultAngularTolerance, DefaultDistanceThreshold);
        }

        public bool IsValid(double angularToleranceInRadians, double distanceThreshold)
        {
            if (Distance < distanceThreshold)
                return true;
            return Math.Abs(ProjectionTangentAngle - Math.PI / 2) <= angularToleranceInRadians;
        }

        /// <summary>
        /// Offset of the original point from the spline point in the frame of the tangent rolled by
        /// <paramref name="inclination"/>.
        /// </summary>
        public CoordinateOffset3D CalculateCoordinateOffset(double inclination)
        {
            TrackGeometryBase.BuildTrackFrame(Tangent, true, true, inclination, out Vector3D right, out Vector3D forward, out Vector3D up);
            return CoordinateOffset3D.Calculate(right, forward, up, new Vector3D(PointOnSpline, OriginalPoint));
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "t={0}, point={1}, distance={2}", ParametricSplineLocation, PointOnSpline, Distance);
        }
    }
}
