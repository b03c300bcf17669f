using System;
using System.Collections.Generic;
using System.Globalization;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Projections
{
    /// <summary>
    /// Finds the perpendicular foot point of a point on a <see cref="BSpline"/>, in space (3D) or in
    /// plan (2D). The spline is sampled once into a polyline no coarser than the lookup precision;
    /// the closest polyline segment is then refined on the spline to <see cref="ProjectionPrecision"/>.
    /// The lookup polyline has at most 2^maxTreeDepth segments.
    /// </summary>
    public class BSplineProjection
    {
        private readonly BSpline _spline;
        private readonly double[] _t;
        private readonly Point3D[] _points;

        private BSplineProjection(BSpline spline, bool is3D, double lookupPrecision, int maxTreeDepth)
        {
            _spline = spline ?? throw new ArgumentNullException(nameof(spline));
            Is3D = is3D;
            lookupPrecision = Math.Max(lookupPrecision, spline.Length() / Math.Pow(2, maxTreeDepth));
            var ts = new List<double>();
            double[] knots = spline.ComputeLinearizedKnotValues();
            ts.Add(knots[0]);
            Point3D previous = spline.EvaluateAtParametric(knots[0]);
            for (int i = 1; i < knots.Length; i++)
            {
                Point3D next = spline.EvaluateAtParametric(knots[i]);
                int parts = Math.Max(1, (int)Math.Ceiling(Point3D.Distance(previous, next) / lookupPrecision));
                for (int k = 1; k <= parts; k++)
                    ts.Add(knots[i - 1] + (knots[i] - knots[i - 1]) * k / parts);
                previous = next;
            }
            _t = ts.ToArray();
            _points = new Point3D[_t.Length];
            for (int i = 0; i < _t.Length; i++)
                _points[i] = spline.EvaluateAtParametric(_t[i]);
        }

        public static BSplineProjection CreateProjection(BSpline spline, bool is3D)
        {
            return CreateProjection(spline, is3D, 1.0, 15);
        }

        public static BSplineProjection CreateProjection(BSpline spline, bool is3D, double lookupPrecision, int maxTreeDepth)
        {
            if (lookupPrecision <= 0)
                throw new ArgumentOutOfRangeException(nameof(lookupPrecision));
            return new BSplineProjection(spline, is3D, lookupPrecision, maxTreeDepth) { ProjectionPrecision = 1e-5 };
        }

        /// <summary>
        /// Whether distances are measured in space (true) or in plan (false).
        /// </summary>
        public bool Is3D { get; }

        /// <summary>
        /// Distance along the spline to which the foot point is refined.
        /// </summary>
        public double ProjectionPrecision { get; set; }

        public BSplineProjectionResult Project(Point3D point)
        {
            return Project(point, false);
        }

        /// <summary>
        /// Projects <paramref name="point"/> onto the spline. Without <paramref name="extrapolateEnds"/>
        /// a point beyond an end gets that end (and an invalid, non-perpendicular result); with it,
        /// the foot point is searched on the extrapolated spline.
        /// </summary>
        public BSplineProjectionResult Project(Point3D point, bool extrapolateEnds)
        {
            int n = _points.Length;
            int best = 0;
            double bestS = double.MaxValue, bestDistance = double.MaxValue;
            for (int i = 0; i < n - 1; i++)
            {
                double s = SegmentParameter(_points[i], _points[i + 1], point);
                Point3D foot = _points[i] + s * new Vector3D(_points[i], _points[i + 1]);
                double d = Dist(foot, point);
                if (d < bestDistance)
                {
                    bestDistance = d;
                    best = i;
                    bestS = s;
                }
            }
            double t;
            if (bestS <= 0 && best == 0 && Foot(_t[0], point, false) < 0)
                t = extrapolateEnds ? Refine(point, _t[0], -1.0, true) : _t[0];
            else if (bestS >= 1 && best == n - 2 && Foot(_t[n - 1], point, false) > 0)
                t = extrapolateEnds ? Refine(point, _t[n - 1], 1.0, true) : _t[n - 1];
            else
            {
                // The foot point lies between the segment ends (or the neighbouring ones at a vertex).
                int lo = Math.Max(0, bestS <= 0 ? best - 1 : best);
                int hi = Math.Min(n - 1, bestS >= 1 ? best + 2 : best + 1);
                t = Bisect(point, _t[lo], _t[hi]);
            }
            Point3D onSpline = t < 0 || t > 1
                ? _spline.ExtrapolateAtParametric(t, out Vector3D tangent)
                : _spline.EvaluateAtParametric(t, out tangent);
            return new BSplineProjectionResult(t, point, onSpline, tangent, Dist(onSpline, point), Is3D);
        }

        private double Dist(Point3D a, Point3D b)
        {
            return Is3D ? Point3D.Distance(a, b) : Point3D.Distance2D(a, b);
        }

        private double SegmentParameter(Point3D a, Point3D b, Point3D p)
        {
            double dx = b.X - a.X, dy = b.Y - a.Y, dz = Is3D ? b.Z - a.Z : 0;
            double l2 = dx * dx + dy * dy + dz * dz;
            if (l2 <= 0)
                return 0;
            double s = ((p.X - a.X) * dx + (p.Y - a.Y) * dy + (Is3D ? (p.Z - a.Z) * dz : 0)) / l2;
            return Math.Max(0, Math.Min(1, s));
        }

        /// <summary>
        /// Signed distance along the tangent from the spline point at t to the foot of p.
        /// </summary>
        private double Foot(double t, Point3D p, bool extrapolate)
        {
            Point3D q = extrapolate ? _spline.ExtrapolateAtParametric(t, out Vector3D tangent) : _spline.EvaluateAtParametric(t, out tangent);
            double dz = Is3D ? (p.Z - q.Z) * tangent.Z : 0;
            double tz = Is3D ? tangent.Z * tangent.Z : 0;
            double l = Math.Sqrt(tangent.X * tangent.X + tangent.Y * tangent.Y + tz);
            return l > 0 ? ((p.X - q.X) * tangent.X + (p.Y - q.Y) * tangent.Y + dz) / l : 0;
        }

        private double Bisect(Point3D p, double lo, double hi)
        {
            double fLo = Foot(lo, p, false), fHi = Foot(hi, p, false);
            if (fLo <= 0) return lo;
            if (fHi >= 0) return hi;
            for (int i = 0; i < 200; i++)
            {
                double mid = (lo + hi) / 2;
                double f = Foot(mid, p, false);
                if (f > 0) lo = mid; else hi = mid;
                if (Dist(_spline.EvaluateAtParametric(lo), _spline.EvaluateAtParametric(hi)) < ProjectionPrecision)
                    break;
            }
            return (lo + hi) / 2;
        }

        /// <summary>
        /// Walks from an end of the spline (t0) outwards with secant steps until the foot point is
        /// reached on the extrapolated spline.
        /// </summary>
        private double Refine(Point3D p, double t0, double direction, bool extrapolate)
        {
            double length = Is3D ? _spline.Length() : _spline.Length2D();
            double t = t0;
            for (int i = 0; i < 100; i++)
            {
                double f = Foot(t, p, extrapolate);
                if (Math.Abs(f) < ProjectionPrecision)
                    break;
                t += f / length;
            }
            return direction < 0 ? Math.Min(t, t0) : Math.Max(t, t0);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "BSplineProjection: {0} samples, 3D={1}", _points.Length, Is3D);
        }
    }
}
