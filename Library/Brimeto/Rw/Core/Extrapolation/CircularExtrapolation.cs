using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Extrapolation
{
    /// <summary>
    /// This class provides functionality to extrapolate a line using the curvature of the input points.
    /// </summary>
    public class CircularExtrapolation
    {
        private readonly Point3D[] _points;

        /// <summary>
        /// Constructor of class <see cref="CircularExtrapolation"/>.
        /// </summary>
        /// <param name="points">Points where the line shall be extrapolated from - they are the basis for
        /// the circle fit for calculating the curvature for the extrapolation. The points must not
        /// contain of points that have negligible distance to each other.</param>
        /// <param name="circleFittingMinDistance">This value defines the minimum distance between the points of
        /// interest when fitting a circle. The circle is used for extrapolation. In general, the
        /// extrapolation distance shall be greater than the minimum distance value so full point
        /// selection is used.</param>
        public CircularExtrapolation(IEnumerable<Point3D> points, double circleFittingMinDistance)
        {
            // Zero is rejected because it would let the filter keep points that coincide, and a
            // circle cannot be fitted through coincident points.
            if (circleFittingMinDistance <= 0)
                throw new ArgumentOutOfRangeException(nameof(circleFittingMinDistance),
                    $@"{nameof(circleFittingMinDistance)} must be greater than 0.");

            CircleFittingMinDistance = circleFittingMinDistance;
            // The points are copied once here, so later changes to the caller's sequence do not
            // reach the extrapolation, and each call can enumerate the array again.
            _points = points.ToArray();
        }

        /// <summary>
        /// Minimum distance between the points that are considered for the circle calculations.
        /// In general, the extrapolation distance should be greater than this minimum distance value.
        /// </summary>
        public double CircleFittingMinDistance { get; private set; }

        /// <summary>
        /// Extrapolates from the start of the line (<see cref="_points"/>).
        /// </summary>
        /// <param name="distance">Distance to extrapolate.</param>
        /// <returns>The extrapolated point.</returns>
        public Point3D ExtrapolateStartPoint(double distance)
        {
            var minimum = CalculateMinimal(distance);

            // Only the first three points that are far enough apart are used. Three give a circle,
            // and two fall back to a straight line.
            var arr = _points.FilterMinDistance(minimum).Take(3).ToArray();

            int count = arr.Length;
            // With fewer than two spaced points no direction can be derived. This happens on an
            // empty input, a single point, or a line shorter than the minimum spacing.
            if (count < 2)
                throw new ArgumentException($@"At least two points are required for extrapolation of line.");

            // Linear extrapolation.
            if (count == 2)
                return ExtrapolateLinear(arr[1], arr[0], distance);

            // Circular extrapolation.
            return ExtrapolateCircular(arr[2], arr[1], arr[0], distance);
        }

        /// <summary>
        /// Extrapolates from the end of the line (<see cref="_points"/>).
        /// </summary>
        /// <param name="distance">Distance to extrapolate.</param>
        /// <returns>The extrapolated point.</returns>
        public Point3D ExtrapolateEndPoint(double distance)
        {
            var minimum = CalculateMinimal(distance);

            // Reversing the points lets the end use the same selection as the start, with arr[0]
            // as the last point of the line.
            var arr = Enumerable.Reverse(_points).FilterMinDistance(minimum).Take(3).ToArray();

            int count = arr.Length;
            if(count < 2)
                throw new ArgumentException($@"At least two points are required for extrapolation of line.");

            // Linear extrapolation.
            if(count == 2)
                return ExtrapolateLinear(arr[1], arr[0], distance);

            // Circular extrapolation.
            return ExtrapolateCircular(arr[2], arr[1], arr[0], distance);
        }

        /// <summary>
        /// Example: with CircleFittingMinDistance 2 and distance 10, the spacing is max(2, 7.5) =
        /// 7.5. The selected points therefore span at least about the distance being extrapolated.
        /// </summary>
        private double CalculateMinimal(double distance)
        {
            // The minimal distance between the selected points is at least 3/4 of the distance to extrapolate.
            var res = Math.Max(CircleFittingMinDistance, 0.75 * distance);

            return res;
        }


        /// <summary>
        /// Returns an IEnumerable of points with points extended from both ends of the line if parameter <paramref name="extendFront"/> or
        /// <paramref name="extendEnd"/> is set to true.
        /// </summary>
        /// <param name="distance">Distance to extrapolate.</param>
        /// <param name="extendFront">Determines if the line is extended at the start of the IEnumerable, with an extrapolated element
        /// preceding the points from <see cref="_points"/>.</param>
        /// <param name="extendEnd">Determines if the line is extended at the end of the IEnumerable, with an extrapolated element
        /// following the points from <see cref="_points"/>.</param>
        /// <returns>The (extended) point series.</returns>
        public IEnumerable<Point3D> GetExtendedPointSeries(double distance, bool extendFront, bool extendEnd)
        {
            // This runs lazily, so an extrapolation exception is raised on enumeration and not at
            // the call. The start extrapolation is done before any original point is yielded.
            if (extendFront)
            {
                var firstPoint = ExtrapolateStartPoint(distance);
                yield return firstPoint;
            }

            foreach (var linePoint in _points)
                yield return linePoint;

            // The end point is computed only after all original points have been yielded, so a
            // failure here comes after a partial enumeration.
            if (extendEnd)
            {
                var lastPoint = ExtrapolateEndPoint(distance);
                yield return lastPoint;
            }
        }

        /// <summary>
        /// Calculates the linearly extrapolated point at the specified distance starting from the points provided.
        /// </summary>
        /// <param name="point1">Second last point of interest (i.e. second point at the end of the geometry).</param>
        /// <param name="point2">Last point of interest (i.e. last point at the end of the geometry).</param>
        /// <param name="distance">Distance to extrapolate from the end of the geometry.</param>
        /// <remarks>
        /// A linear extrapolation at the 'start' of the geometry can be performed by just passing the points in
        /// reverse order to this method. Extrapolation for the 'end' of the geometry is performed by just passing
        /// the last two points on the geometry.
        /// </remarks>
        private static Point3D ExtrapolateLinear(Point3D point1, Point3D point2, double distance)
        {
            // The direction runs from point1 to point2, and the new point lies beyond point2.
            // Example: (0,0,0) to (1,0,0) with distance 5 gives (6,0,0).
            var vector = new Vector3D(point1, point2).ScaleToLength(distance);
            var result = point2 + vector;

            return result;
        }

        /// <summary>
        /// Calculates the circularly extrapolated point at the specified distance starting from the points provided.
        /// </summary>
        /// <param name="point1">Third last point of interest (third point at the end of the geometry).</param>
        /// <param name="point2">Second last point of interest (second point at the end of the geometry).</param>
        /// <param name="point3">Last point of interest (last point at the end of the geometry).</param>
        /// <param name="distance">Distance to extrapolate from the end of the geometry.</param>
        /// <remarks>
        /// A circular extrapolation at the 'start' of the geometry can be performed by just passing the points in
        /// reverse order to this method. Extrapolation for the 'end' of the geometry is performed by just passing
        /// the last three points on the geometry.
        /// </remarks>
        private static Point3D ExtrapolateCircular(Point3D point1, Point3D point2, Point3D point3, double distance)
        {
            const double MIN = 0;

            // The distance must fit into the triangle defined by the three points.
            if (distance < MIN || distance > Point3D.Distance2D(point1, point3))
                throw new ArgumentOutOfRangeException(nameof(distance), string.Format(CultureInfo.InvariantCulture,
                    @"Distance to extrapolate ({0}) is too big - the maximum extrapolation distance possible is {1}. The length of the geometry may be too short.",
                    distance, Point3D.Distance2D(point1, point3)));

            var circle = new Circle3D(point1, point2, point3);

            // Collinear points define no circle, so the line through the outer points is used
            // instead.
            if (circle.IsUndefined)
                return ExtrapolateLinear(point1, point3, distance);

            // Arc length divided by radius gives the angle. Example: 10 m on a 500 m radius gives
            // 0.02 rad.
            var angle = distance / circle.Radius; // angle in [rad]
            // The last point is rotated about the fitted circle centre, so the result stays on the
            // fitted arc.
            var extrapolatedPoint = point3.RotateAboutPoint(circle.Center, circle.NormalVector, angle);

            return extrapolatedPoint;
        }
    }
}
