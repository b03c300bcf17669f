/*
 * Stores a closed clearance outline as vertex entries, each either a 2-entry point starting a
 * straight edge or a 5-entry point (x, y, center x, center y, signed radius) starting an arc that
 * ends at the next entry, with the last entry joining back to the first. The constructor rejects
 * fewer than three entries, flattens arcs into a plain point polygon and computes the outline's
 * turning number once, all exposed through read-only properties. Subclasses supply IsPointInside
 * and ComputeDistanceToProfile, while the internal static helpers give winding numbers for
 * straight or arc outlines and the nearest distance with the index of the nearest segment.
 * GetStaticSegments turns the same entries into line and arc objects, and the bounding box along
 * the track comes from the stored bounds widened by a tolerance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;
using Brimeto.Rw.Core.Track;

namespace Brimeto.Rw.Core.ClearanceProfiles
{
    /// <summary>
    /// A base class for clearance profile implementations. Generic clearance profile -- a series of points and arcs.
    /// </summary>
    public abstract class ClearanceProfileBase : IClearanceProfile
    {
        /// <summary>
        /// Raw entries exactly as passed in; the length of an entry, 2 or 5, decides whether the
        /// segment starting at it is a line or an arc.
        /// </summary>
        private readonly double[][] vertices;
        /// <summary>
        /// Plain 2-entry points, with each arc replaced by the points Arc2D.GetPoints returns;
        /// straight-edge entries are the same array objects as in vertices.
        /// </summary>
        private readonly double[][] flattened;
        private readonly Bounds2D bounds;
        private readonly string filename;
        /// <summary>
        /// Turning number of the outline, computed once in the constructor by
        /// ComputeOriginWindingNumber.
        /// </summary>
        private readonly int windingNumber;

        public abstract bool IsPointInside(double x, double y, double localChainage);
        public abstract double ComputeDistanceToProfile(double x, double y, double localChainage);

        protected ClearanceProfileBase(
            string filename, double[][] vertices, Bounds2D bounds)
        {
            if (vertices == null)
                throw new ArgumentNullException(nameof(vertices));

            // Counts 0 to 2 throw before any field is set; filename is stored only in the accepted
            // branch, so every instance that finishes construction has it.
            switch (vertices.Length)
            {
                default:
                    this.filename = filename;
                    break;
                case 0:
                case 1:
                case 2:
                    throw new ArgumentException("There's less than 3 points - " 
                          + vertices.Length + " in the clearance");
            }

            this.vertices = vertices;
            // Flatten throws InvalidDataException for any entry that is neither 2 nor 5 long, so
            // such an array fails during construction.
            flattened = Flatten(vertices);
            // Bounds are taken as given and not checked against the vertices; the bounding box
            // along the track is derived from them.
            this.bounds = bounds;

            windingNumber = ComputeOriginWindingNumber(vertices);
        }

        /// <returns>Winding number of the point (<paramref name="x"/>, <paramref name="y"/>)
        /// with respect to the closed polygon given by <paramref name="points"/>.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static int ComputeWindingNumber(double x, double y, double[][] points)
        {
            int pointsCount = points.Length;
            // Starts from the last vertex so the closing edge is tested first; p2 is always the
            // previous vertex and p1 the current one, so each edge runs p2 to p1.
            double p2x = points[pointsCount - 1][0];
            double p2y = points[pointsCount - 1][1];

            int windingNumber = 0;
            for (int i = 0; i < pointsCount; i++)
            {
                var point = points[i];
                double p1x = point[0];
                double p1y = point[1];
                // Crossing test for a ray from (x, y) toward +x: an edge going up across y with
                // the point on its left adds 1, one going down with the point on its right
                // subtracts 1; the half-open height checks let a vertex exactly at height y count
                // for only one of its edges.
                if (p2y <= y)
                {
                    if (IsLeft(x, y, p1x, p1y, p2x, p2y))
                        windingNumber++;
                }
                else
                {
                    if (IsRight(x, y, p1x, p1y, p2x, p2y))
                        windingNumber--;
                }

                p2x = p1x;
                p2y = p1y;
            }

            // Example: square (0,0),(1,0),(1,1),(0,1) and point (0.5, 0.5): only edge (1,0)-(1,1)
            // counts, giving 1; for point (2, 0.5) that edge has the point on its right, giving 0.
            return windingNumber;
        }


        /// <returns>Winding number of the point (<paramref name="x"/>, <paramref name="y"/>)
        /// with respect to the closed outline given by <paramref name="points"/>, taking arcs near the point into account.</returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static int ComputeWindingNumberWithArcs(double x, double y, double[][] points)
        {
            int pointsCount = points.Length;
            // p2 keeps the whole previous entry because its length and arc data decide how the
            // edge starting at it is counted.
            double[] p2 = points[pointsCount - 1];
            double p2x = p2[0];
            double p2y = p2[1];

            int windingNumber = 0;
            for (int i = 0; i < pointsCount; i++)
            {
                var p1 = points[i];
                double p1x = p1[0];
                double p1y = p1[1];

                // Arc handling applies only when the edge starts at an arc entry and the point
                // lies inside or on its full circle; otherwise the edge is treated as its straight
                // chord exactly as in ComputeWindingNumber.
                if (p2.Length == 5 && IsCloseToPoint(x - p2[2], y - p2[3], p2[4]))
                {
                    double cx = p2[2], cy = p2[3], cr = p2[4];
                    // Inside the circle the +x ray meets the circle once, on its right half where
                    // x exceeds the center x, so only y decides whether it meets the arc; whether
                    // the arc ends higher or lower than it starts picks the helper.
                    if (p2y <= p1y)
                        windingNumber += IsLeftCircle(y, p1x, p1y, p2x, p2y, cx, cy, cr);
                    else
                        windingNumber += IsRightCircle(y, p1x, p1y, p2x, p2y, cx, cy, cr);
                }
                else if (p2y <= y)
                {
                    if (IsLeft(x, y, p1x, p1y, p2x, p2y))
                        windingNumber++;
                }
                else if (IsRight(x, y, p1x, p1y, p2x, p2y))
                {
                    windingNumber--;
                }

                p2 = p1;
                p2x = p1x;
                p2y = p1y;
            }

            return windingNumber;
        }

        /// <summary>
        /// The cross product of (p2 - P) and (p1 - P) is positive when P lies left of the edge p2
        /// to p1; p1y &gt; y completes the upward crossing the caller starts with p2y &lt;= y.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsLeft(double x, double y, double p1x, double p1y, double p2x, double p2y)
            => p1y > y && (p2x - x) * (p1y - y) - (p2y - y) * (p1x - x) > 0.0;

        /// <summary>
        /// Mirror of IsLeft: p1y &lt;= y completes a downward crossing, and a negative cross
        /// product puts P right of the edge p2 to p1.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsRight(double x, double y, double p1x, double p1y, double p2x, double p2y)
            => p1y <= y && (p2x - x) * (p1y - y) - (p2y - y) * (p1x - x) < 0.0;

        /// <summary>
        /// Winding contribution of an arc from (<paramref name="p2x"/>, <paramref name="p2y"/>) up to
        /// (<paramref name="p1x"/>, <paramref name="p1y"/>) around the center <paramref name="cx"/>, <paramref name="cy"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int IsLeftCircle(
            double y,
            double p1x, double p1y,
            double p2x, double p2y,
            double cx, double cy, double cr)
        {
            // A counterclockwise arc rises on the right half, covering heights from the start (if
            // right of center) or the circle bottom up to the end (if right of center) or the
            // circle top. Example: center (0,0), radius 1, start (1,0), end (0,1) gives [0, 1), so
            // y = 0.5 adds 1.
            if (cr >= 0)
            {
                var upper = p1x > cx ? p1y : cy + cr;
                var lower = p2x > cx ? p2y : cy - cr;

                if (y >= lower && y < upper)
                    return 1;

                return 0;
            }

            // A clockwise arc descends on the right half: a right-side end covers heights from it
            // upward, a right-side start covers heights below it, each a downward crossing; both
            // cannot hold at once since the start is not above the end here.
            if (p1x > cx && y >= p1y)
                return -1;
            if (p2x > cx && y < p2y)
                return -1;
            return 0;
        }

        /// <summary>
        /// Winding contribution of an arc from (<paramref name="p2x"/>, <paramref name="p2y"/>) down to
        /// (<paramref name="p1x"/>, <paramref name="p1y"/>) around the center <paramref name="cx"/>, <paramref name="cy"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static int IsRightCircle(
            double y,
            double p1x, double p1y,
            double p2x, double p2y,
            double cx, double cy, double cr)
        {
            // Clockwise arc ending lower: the right-half span runs from the end height or circle
            // bottom up to the start height or circle top, counted -1; cy - cr is the top because
            // cr is negative.
            if (cr < 0)
            {
                var upper = p2x > cx ? p2y : cy - cr;
                var lower = p1x > cx ? p1y : cy + cr;

                if (y >= lower && y < upper)
                    return -1;

                return 0;
            }

            // A counterclockwise arc rises on the right half: a right-side start covers heights
            // above it, a right-side end covers heights below it, each an upward crossing of +1.
            if (p2x > cx && y >= p2y)
                return 1;
            if (p1x > cx && y < p1y)
                return 1;
            return 0;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool IsCloseToPoint(double dx, double dy, double maxDistance)
        {
            var distSqr = dx * dx + dy * dy;
            // Squared values make the sign of the radius irrelevant, so clockwise arcs use the
            // same disk.
            return distSqr <= maxDistance * maxDistance;
        }


        /// <returns>Total winding number of the profile - the winding number of the profile's edge directions around the origin.</returns>
        internal static int ComputeOriginWindingNumber(double[][] vertices)
        {
            int pointsCount = vertices.Length;
            double[][] linearized = new double[pointsCount][];
            for (int i = 0; i < pointsCount; i++)
            {
                double[] p1 = vertices[i];
                double[] p2 = vertices[(i + 1) % pointsCount];

                // Each vertex becomes the vector to the next vertex from its first two coordinates
                // only, so an arc counts as its chord.
                linearized[i] = new[]{p2[0] - p1[0], p2[1] - p1[1]};
            }

            // Winding these edge vectors around the origin counts the full turns of the edge
            // direction: for the square (0,0),(1,0),(1,1),(0,1) the vectors
            // (1,0),(0,1),(-1,0),(0,-1) circle the origin once, giving 1, and the same square
            // listed clockwise gives -1.
            return ComputeWindingNumber(0, 0, linearized);
        }


        /// <summary>
        /// Flattens the clearance profile points to a list of XY points (i.e. linearizes all the contents that representation of all segments was made of).
        /// </summary>
        /// <param name="vertices"> Input vertices - currently will be a composition of 2D points (may be lines or arcs). </param>
        /// <returns> A series of 2D points - where all segments were converted using GetPoints() default implementation. </returns>
        private static double[][] Flatten(double[][] vertices)
        {
            int pointsCount = vertices.Length;

            List<double[]> flattened = new List<double[]>(pointsCount);

            for (int i = 0; i < pointsCount; i++)
            {
                double[] p = vertices[i];


                // Only lengths 2 and 5 are accepted; any other length throws.
                switch (p.Length)
                {
                    case 2: // Lines
                        flattened.Add(p);
                        break;

                    case 5:
                    {
                        // Arcs
                        RotationDirection rotation = p[4] >= 0
                            ? RotationDirection.Counterclockwise
                            : RotationDirection.Clockwise;
                        // A zero or positive radius means counterclockwise; the arc ends at the
                        // next entry, wrapping to the first for the last one.
                        double[] next = vertices[(i + 1) % pointsCount];

                        Point2D p1 = new Point2D(p[0], p[1]);
                        Point2D c = new Point2D(p[2], p[3]);
                        Point2D p2 = new Point2D(next[0], next[1]);

                        Arc2D arc = new Arc2D(c, p1, p2, rotation);
                        var arcLinearized = arc.GetPoints();

                        // Arc points become 2-entry arrays so the result holds only plain points.
                        flattened.AddRange(arcLinearized.Select(p2d => p2d.ToArray()));
                        break;
                    }

                    default:
                        throw new InvalidDataException("Received a clearance profile vertice of size " + p.Length);
                }
            }

            return flattened.ToArray();
        }

        /// <returns> Minimal distance to a closed outline, defined as series of 2D points (lines or arcs) </returns>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static double FindNearestSegmentDistance(double x, double y, double[][] vertices, out int closestSegment)
        {
            var pointsCount = vertices.Length;

            double minDistanceSqr = double.PositiveInfinity;
            // closestSegment is the index j of the nearest segment's end vertex, so 0 means the
            // closing segment from the last vertex to the first; it stays -1 if no distance is
            // below infinity.
            closestSegment = -1;
            var prevPoint = vertices[pointsCount - 1];
            for (int j = 0; j < pointsCount; j++)
            {
                var currentPoint = vertices[j];

                var distanceToLineSegment = ComputeMinDistanceToSegmentSquared(x, y, prevPoint, currentPoint);
                // Strict comparison keeps the first segment on ties.
                if (distanceToLineSegment < minDistanceSqr)
                {
                    minDistanceSqr = distanceToLineSegment;
                    closestSegment = j;
                }

                prevPoint = currentPoint;
            }

            // Squared distances are compared throughout and the square root is taken once.
            return Math.Sqrt(minDistanceSqr);
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static double ComputeMinDistanceToSegmentSquared(double x, double y, double[] p1, double[] p2)
        {
            // The start entry decides the type: 5 entries means an arc to p2, anything else a line
            // through the first two coordinates of each.
            switch (p1.Length)
            {
                case 5:
                    return ComputeMinDistanceToArcSegmentSquared(x, y, p1, p2);

                default:
                    return ComputeDistanceToSegmentSquared(x, y, p1[0], p1[1], p2[0], p2[1]);
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static double ComputeMinDistanceToArcSegmentSquared(
            double px, double py, 
            double[] p1, double[] p2)
        {
            double p1x = p1[0];
            double p1y = p1[1];
            double p2x = p2[0];
            double p2y = p2[1];

            double cx = p1[2];
            double cy = p1[3];
            double cr = p1[4];

            bool ccw = cr >= 0;

            // Offset so the circle's center becomes the frame's origin
            double diffx1 = px - cx;
            double diffy1 = py - cy;
            var aTan2 = Math.Atan2(diffy1, diffx1);

            var p1dir = Math.Atan2(p1y - cy, p1x - cx);
            var p2dir = Math.Atan2(p2y - cy, p2x - cx);
            // True when the point's angle around the center lies within the arc's span; the
            // nearest arc point is then on the ray from the center through the point. Example:
            // center (0,0), radius 1, point (2,0) in the span gives (1 - 2)^2 = 1.
            if (ArePointsAngleDiffOutOfRange(p1dir, p2dir, ccw, aTan2))
            {
                var absCr = Math.Abs(cr);
                var rSqr = Math.Sqrt(diffx1 * diffx1 + diffy1 * diffy1);
                var res = absCr - rSqr;
                return res * res;
            }
            else
            {
                // Distance to the nearer arc end point
                double minDistanceSqr1 = ComputeDistanceSquared(px, py, p1x, p1y);
                double minDistanceSqr2 = ComputeDistanceSquared(px, py, p2x, p2y);
                return Math.Min(minDistanceSqr1, minDistanceSqr2);
            }
        }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool ArePointsAngleDiffOutOfRange(double p1dir, double p2dir, bool ccw, double aTan2)
        {
            // Atan2 values lie in (-pi, pi], so each difference from the start direction is in
            // (-2pi, 2pi) and one wrap brings it into [0, 2pi) counterclockwise or (-2pi, 0]
            // clockwise.
            var angleDiff1 = aTan2 - p1dir;
            var angleDiff2 = p2dir - p1dir;

            if (ccw)
            {
                if (angleDiff2 < 0) angleDiff2 += 2 * Math.PI;
                if (angleDiff1 < 0) angleDiff1 += 2 * Math.PI;

                // Example: start 0, end pi/2; a point at pi/4 gives pi/4 <= pi/2 (within), one at
                // -pi/4 wraps to 7pi/4 (outside). Equal start and end directions give a span of 0.
                return angleDiff1 <= angleDiff2;
            }

            if (angleDiff2 > 0) angleDiff2 -= 2 * Math.PI;
            if (angleDiff1 > 0) angleDiff1 -= 2 * Math.PI;

            return angleDiff1 >= angleDiff2;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static double ComputeDistanceToSegmentSquared(double x, double y, double x1, double y1, double x2, double y2)
        {
            double lengthSqr = ComputeDistanceSquared(x1, y1, x2, y2);
            const double MinLength = 1e-10; // because of float-epsilon checks
            // A near-zero-length segment is treated as its start point, so the division below
            // never uses a tiny divisor.
            if (lengthSqr <= MinLength)
            {
                return ComputeDistanceSquared(x, y, x1, y1);
            }

            // Position of the perpendicular foot along the segment, clamped to the ends. Example:
            // segment (0,0)-(2,0), point (1,1) gives 0.5 and squared distance 1; point (3,1) gives
            // 1.5, so end (2,0) is used, squared distance 2.
            var projection = ((x - x1) * (x2 - x1) + (y - y1) * (y2 - y1)) / lengthSqr;

            if (projection < 0)
                return ComputeDistanceSquared(x, y, x1, y1);

            if (projection > 1)
                return ComputeDistanceSquared(x, y, x2, y2);

            return ComputeDistanceSquared(x, y, x1 + projection * (x2 - x1), y1 + projection * (y2 - y1));
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static double ComputeDistanceSquared(double ax, double ay, double bx, double by)
        {
            var dx = ax - bx;
            var dy = ay - by;
            return dx * dx + dy * dy;
        }

        /// <summary>
        /// Returns the stored array itself, so changes made through it reach this instance.
        /// </summary>
        public double[][] Points => vertices;

        public double[][] Linearized => flattened;

        public Bounds2D Bounds => bounds;

        public string Filename => filename;

        public string Name => Path.GetFileNameWithoutExtension(Filename);

        public int TotalWindingNumber => windingNumber;

        /// <summary>
        /// Enumerates lazily: each entry yields one segment to the next entry, the last joining
        /// back to the first.
        /// </summary>
        public IEnumerable<ISegment2D> GetStaticSegments()
        {
            var points = Points;
            var pointsCount = points.Length;
            for (int i = 0; i < pointsCount; i++)
            {
                var point = points[i];
                var next = points[(i + 1) % pointsCount];
                Point2D start = new Point2D(point[0], point[1]);
                Point2D end = new Point2D(next[0], next[1]);

                switch (point.Length)
                {
                    // Lines
                    case 2:
                        yield return new LineSegment2D(start, end);
                        break;

                    // Arcs
                    case 5:
                    {
                        Point2D center = new Point2D(point[2], point[3]);
                        double direction = point[4];
                        // Here only a strictly positive radius gives counterclockwise; zero and
                        // negative give clockwise.
                        var arc = direction > 0
                            ? new Arc2D(center, start, end, RotationDirection.Counterclockwise)
                            : new Arc2D(center, start, end, RotationDirection.Clockwise);
                        yield return arc;
                        break;
                    }

                    default:
                        throw new InvalidDataException("Received a clearance profile vertice of size " + point.Length);
                }
            }
        }

        public virtual OrientedBoundingBox3D ComputeOientedBoundingBoxAlongTrack(
            BSplineTrack track, 
            ILocalTrackInfo from, 
            ILocalTrackInfo to, 
            double tolerance)
        {
            // Only negative tolerances throw; zero is accepted.
            if (tolerance < 0)
                throw new ArgumentOutOfRangeException(nameof(tolerance), "The correction distance " + tolerance + "=< 0 is out of range - it must be larger than 0");
            var extendedBounds2D = Bounds.GetExtended(tolerance);
            return OrientedBoundingBox3D.Create(track, from, to, extendedBounds2D);
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
