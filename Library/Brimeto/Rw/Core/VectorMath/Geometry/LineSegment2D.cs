/*
 * Models an immutable straight 2D segment between two points: an ISegment2D whose bulge is zero.
 * Its instance members pass the stored endpoints to the static helpers. Those helpers compute
 * clamped-projection distance and nearest point, run a boolean intersection test based on
 * orientation, and run a parametric intersection that classifies the result and returns up to two
 * points. The two Split methods cut the segment where it strictly crosses a horizontal or vertical
 * line.
 */
using System;
using System.Globalization;

// ReSharper disable once CheckNamespace
namespace Brimeto.Rw.Core.VectorMath.Geometry
{
    public sealed class LineSegment2D : ISegment2D, IEquatable<ISegment2D>
    {
        /// <summary>
        /// Relative tolerance for IntersectLineSegments: it compares squared cross products against
        /// products of squared lengths, so it is independent of the segment scale.
        /// </summary>
        private const double Epsilon = 1.0E-10;

        private readonly Point2D _startPoint;
        private readonly Point2D _endPoint;

        public LineSegment2D(Point2D startPoint, Point2D endPoint)
        {
            _startPoint = startPoint;
            _endPoint = endPoint;
        }

        public SegmentType SegmentType
        {
            get { return SegmentType.LineSegment2D; }
        }

        public Point2D StartPoint
        {
            get { return _startPoint; }
        }

        public Point2D EndPoint
        {
            get { return _endPoint; }
        }

        /// <summary>
        /// A zero bulge marks this ISegment2D as straight.
        /// </summary>
        public double Bulge
        {
            get { return 0; }
        }

        public double Length
        {
            get { return Point2D.Distance(StartPoint, EndPoint); }
        }

        public Point2D GetClosestPoint(Point2D p)
        {
            return GetNearestPoint(StartPoint, EndPoint, p);
        }

        public Vector2D Direction
        {
            get { return new Vector2D(StartPoint, EndPoint); }
        }

        public double Distance(Point2D p)
        {
            return DistanceToLineSegment(p, StartPoint, EndPoint);
        }

        /// <summary>
        /// Checks only that q lies in the axis-aligned box of the endpoints; collinearity is not
        /// tested here.
        /// </summary>
        public bool IsPointOnLineSegment(Point2D q)
        {
            return IsPointOnLineSegment(StartPoint, q, EndPoint);
        }

        public bool DoLineSegmentsIntersect(Point2D q1, Point2D q2)
        {
            return DoLineSegmentsIntersect(StartPoint, EndPoint, q1, q2);
        }

        public bool DoLineSegmentsIntersect(LineSegment2D lineSegment2D)
        {
            return DoLineSegmentsIntersect(StartPoint, EndPoint, lineSegment2D.StartPoint, lineSegment2D.EndPoint);
        }

        /// <summary>
        /// Splits only when one endpoint is strictly above y and the other strictly below; touching
        /// or same-side segments come back unchanged. Example: (0,0)-(4,2) with y=1 gives v=(4,2),
        /// t=0.5, i=(2,1), so the pieces are (0,0)-(2,1) and (2,1)-(4,2).
        /// </summary>
        public LineSegment2D[] SplitHorizontally(double y)
        {
            double y1 = StartPoint.Y;
            double y2 = EndPoint.Y;

            if (y1 >= y && y2 >= y)
                return new[] {this};

            if (y1 <= y && y2 <= y)
                return new[] {this};

            Vector2D v = Direction;
            // Reaching here means y1 and y2 lie strictly on opposite sides of y, so v.Y is never
            // zero.
            double t = (y - y1) / v.Y;
            Point2D i = StartPoint + v * t;

            return new LineSegment2D[] {new LineSegment2D(StartPoint, i), new LineSegment2D(i, EndPoint)};
        }

        public LineSegment2D[] SplitVertically(double x)
        {
            double x1 = StartPoint.X;
            double x2 = EndPoint.X;

            if (x1 >= x && x2 >= x)
                return new[] {this};

            if (x1 <= x && x2 <= x)
                return new[] {this};

            Vector2D v = Direction;
            // As in SplitHorizontally, x1 and x2 straddle x strictly, so v.X is nonzero.
            double t = (x - x1) / v.X;
            Point2D i = StartPoint + v * t;

            return new LineSegment2D[] {new LineSegment2D(StartPoint, i), new LineSegment2D(i, EndPoint)};
        }

        /// <summary>
        /// Order-sensitive: a segment with swapped endpoints is not equal, and any other ISegment2D
        /// type is never equal.
        /// </summary>
        public bool Equals(ISegment2D other)
        {
            return (other as LineSegment2D) != null &&
                   StartPoint.Equals(((LineSegment2D) other).StartPoint) &&
                   EndPoint.Equals(((LineSegment2D) other).EndPoint);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LineSegment2D);
        }

        public override int GetHashCode()
        {
            // Multiplication binds before XOR, so the start hash is scaled first; swapping
            // endpoints gives a different hash, which matches Equals.
            return StartPoint.GetHashCode()*397 ^ EndPoint.GetHashCode();
        }

        public override string ToString()
        {
            // Invariant culture keeps the decimal separator fixed; the length is printed with the
            // "F" format before the two endpoints.
            return string.Format(NumberFormatInfo.InvariantInfo, "{0:F} <{1},{2}>", Direction.Length(), StartPoint, EndPoint);
        }

        #region Distance To Line Segment

        private static double Pow2(double a)
        { return a * a; }

        public static double DistanceToLineSegment(Point2D p, Point2D v, Point2D w)
        {
            return Math.Sqrt(SquaredDistanceToLineSegment(p, v, w));
        }

        /// <summary>
        /// The projection parameter f of p onto v→w is clamped: below 0 measures to v, above 1 to
        /// w, otherwise to the foot of the perpendicular. Example: v=(0,0), w=(2,0), p=(1,1) gives
        /// a=4 and f=0.5, so the foot is (1,0) and the result is 1. A squared length up to 1e-10 is
        /// treated as the point v.
        /// </summary>
        public static double SquaredDistanceToLineSegment(Point2D p, Point2D v, Point2D w)
        {
            const double myEpsilon = 1.0E-10;
            double a = Pow2(v.X - w.X) + Pow2(v.Y - w.Y);
            if (a <= myEpsilon) return Pow2(p.X - v.X) + Pow2(p.Y - v.Y);

            double f = ((p.X - v.X) * (w.X - v.X) + (p.Y - v.Y) * (w.Y - v.Y)) / a;
            if (f < 0) return Pow2(p.X - v.X) + Pow2(p.Y - v.Y);
            if (f > 1) return Pow2(p.X - w.X) + Pow2(p.Y - w.Y);
            return Pow2(p.X - (v.X + f * (w.X - v.X))) + Pow2(p.Y - (v.Y + f * (w.Y - v.Y)));
        }

        public static Point2D GetNearestPoint(Point2D a, Point2D b, Point2D p)
        { 
                   // Unlike the squared-distance helper, this uses an exact zero test, so only an
                   // exactly degenerate segment returns a.
                   double segmentLength = (Math.Pow(b.X - a.X, 2.0) + Math.Pow(b.Y - a.Y, 2.0));

                   if(segmentLength == 0.0)
                   { 
                        return a;
                    }
 
            var t = ((p.X - a.X)*(b.X - a.X) + (p.Y - a.Y)*(b.Y - a.Y))/segmentLength;

            Point2D result;

                        if(t < 0)
                        { 
                          return a;
                        } 
            else 
            if (t > 1) 
            return b;
            else 
            result =  new Point2D(a.X + t*(b.X - a.X), a.Y + t*(b.Y - a.Y));

            // The bounding-box test guards against a rounded projection falling outside the
            // segment box; in that case the nearer endpoint is returned.
            if(IsPointOnLineSegment(a,result,b)) 
            return result;

            return Point2D.SquaredDistance(a, p) < Point2D.SquaredDistance(b, p) ? a : b;
        }

        #endregion

        #region Intersection

        /// <summary>
        /// r and s are the two direction vectors, and w runs from p0 to q0. Non-parallel segments
        /// give at most one point. Parallel ones are either disjoint, collinear with an overlap
        /// (x0..x1), or touching at an endpoint (x0 == x1).
        /// </summary>
        public static LineSegment2DIntersectionType IntersectLineSegments(Point2D p0, Point2D p1, Point2D q0, Point2D q1, out Point2D x0, out Point2D x1)
        {
            Vector2D r = new Vector2D(p0, p1);
            Vector2D s = new Vector2D(q0, q1);
            Vector2D w = new Vector2D(p0, q0);

            double rxs = Vector2D.CrossProduct(r, s);
            double rxsSquared = rxs * rxs;
            double rDotR = r.SquaredLength();
            double sDotS = s.SquaredLength();

            // Equivalent to a squared sine of the angle between r and s above Epsilon, so nearly
            // parallel segments fall through to the collinear handling.
            if (rxsSquared > Epsilon * rDotR * sDotS)
            {
                double t = Vector2D.CrossProduct(w, s) / rxs;
                double u = Vector2D.CrossProduct(w, r) / rxs;

                // t is the parameter along p and u the parameter along q; both must lie in [0,1]
                // for the crossing to be on both segments.
                if (t < 0 || t > 1 || u < 0 || u > 1)
                {
                    x0 = default(Point2D);
                    x1 = default(Point2D);
                    return LineSegment2DIntersectionType.None;
                }

                x0 = p0 + t * r;
                x1 = x0;
                return LineSegment2DIntersectionType.SinglePointIntersection;
            }

            // Parallel case: reusing the relative test on w×r decides whether q0 lies on p's line;
            // if it does not, the lines are distinct and cannot meet.
            double wDotW = w.SquaredLength();
            rxs = Vector2D.CrossProduct(w, r);
            rxsSquared = rxs * rxs;

            if (rxsSquared > Epsilon * rDotR * wDotW)
            {
                x0 = default(Point2D);
                x1 = default(Point2D);
                return LineSegment2DIntersectionType.None;
            }

            // q0 and q1 are projected onto p's parameter. Example: p (0,0)-(4,0), q (2,0)-(6,0)
            // gives t0=0.5 and t1=1.5, which clamp to 0.5..1, so the result is an overlap from
            // (2,0) to (4,0).
            double t0 = Vector2D.DotProduct(r, w) / rDotR;
            double t1 = t0 + Vector2D.DotProduct(r, s) / rDotR;

            // Swapping the two parameters keeps t0 ≤ t1 when q runs opposite to p.
            if (t1 < t0)
            {
                double t2 = t1;
                t1 = t0;
                t0 = t2;
            }

            if (t1 < 0 || t0 > 1)
            {
                x0 = default(Point2D);
                x1 = default(Point2D);
                return LineSegment2DIntersectionType.None;
            }

            // Clamping the interval to [0,1] keeps the overlap endpoints on p.
            if (t1 > 0 && t0 < 1)
            {
                double x = t0 > 0 ? t0 : 0;
                double y = t1 < 1 ? t1 : 1;
                x0 = p0 + x * r;
                x1 = p0 + y * r;
                return LineSegment2DIntersectionType.CoincidentOverlap;
            }

            // Here the interval only touches: t1 == 0 means contact at p0, otherwise t0 == 1 means
            // contact at p1.
            if (t0 < 1)
            {
                x0 = p0;
                x1 = p0;
                return LineSegment2DIntersectionType.SinglePointIntersection;
            }

            x0 = p1;
            x1 = p1;
            return LineSegment2DIntersectionType.SinglePointIntersection;
        }

        public static LineSegment2DIntersectionType IntersectLineSegments(LineSegment2D firstSegment, LineSegment2D secondSegment, out Point2D x0, out Point2D x1)
        {
            return IntersectLineSegments(firstSegment.StartPoint, firstSegment.EndPoint, secondSegment.StartPoint, secondSegment.EndPoint, out x0, out x1);
        }

        /// <summary>
        /// Only the bounding box of p and r is checked; DoLineSegmentsIntersect calls this only
        /// after Orientation has reported collinearity.
        /// </summary>
        public static bool IsPointOnLineSegment(Point2D p, Point2D q, Point2D r)
        {
            return q.X <= System.Math.Max(p.X, r.X) && q.X >= System.Math.Min(p.X, r.X) &&
                   q.Y <= System.Math.Max(p.Y, r.Y) && q.Y >= System.Math.Min(p.Y, r.Y);
        }

        /// <summary>
        /// General case: each segment's endpoints fall on different sides of the other's line. The
        /// four checks that follow catch collinear endpoints lying within the other segment's box.
        /// </summary>
        public static bool DoLineSegmentsIntersect(Point2D p1, Point2D p2, Point2D q1, Point2D q2)
        {
            var o1 = Orientation(p1, p2, q1);
            var o2 = Orientation(p1, p2, q2);
            var o3 = Orientation(q1, q2, p1);
            var o4 = Orientation(q1, q2, p2);

            if (o1 != o2 && o3 != o4)
                return true;

            if (o1 == 0 && IsPointOnLineSegment(p1, q1, p2)) return true;

            if (o2 == 0 && IsPointOnLineSegment(p1, q2, p2)) return true;

            if (o3 == 0 && IsPointOnLineSegment(q1, p1, q2)) return true;

            if (o4 == 0 && IsPointOnLineSegment(q1, p2, q2)) return true;

            return false;
        }


        /// <summary>
        /// Returns 0 for exactly collinear points and 1 or 2 for the two turning directions; values
        /// are compared without a tolerance.
        /// </summary>
        static int Orientation(Point2D a, Point2D b, Point2D c)
        {
            double val = (b.Y - a.Y) * (c.X - b.X) - (b.X - a.X) * (c.Y - b.Y);

            if (val == 0) return 0;

            return val > 0 ? 1 : 2;
        }

        #endregion
    }
}
