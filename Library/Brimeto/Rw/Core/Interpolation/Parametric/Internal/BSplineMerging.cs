/*
 * Joins two cubic B-splines into one while recording how far control points move, and separately
 * builds a cubic Bezier that bridges two splines. Create concatenates the control points so the
 * joint point is shared. It re-maps both knot vectors onto [0, 1] in proportion to each spline's
 * length. It then runs ComputeLeftBlendDelta and ComputeRightBlendDelta in that order, each
 * removing one knot and one control point at the joint from the arrays the previous step left. The
 * merged spline, both knot transforms and three displacement vectors are kept in readonly fields.
 */
using System;
using System.Runtime.CompilerServices;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Interpolation.Parametric.Internal
{
    /// <summary>
    /// Maps a knot vector's span linearly onto a span of length scale starting at newOffset; knots
    /// 2..6 with scale 0.25 and offset 0.75 give Scale = 0.0625, so 2 maps to 0.75 and 6 maps to 1.
    /// </summary>
    public readonly struct BSplineKnotTransform
    {
        public readonly double OldOffset;
        public readonly double Scale;
        public readonly double NewOffset;

        public BSplineKnotTransform(double[] knots, double scale, double newOffset = 0)
        {
            if (knots is null) throw new ArgumentNullException(paramName: nameof(knots));

            OldOffset = knots[0];
            var oldEnd = knots[knots.Length - 1];
            var oldLength = oldEnd - OldOffset;
            Scale = scale / oldLength;
            NewOffset = newOffset;
        }

        public double Transform(double t)
        {
            return Scale * (t - OldOffset) + NewOffset;
        }
    }

    public sealed class BSplineMerging
    {
        private readonly BSpline spline;
        private readonly BSplineKnotTransform leftKnotTransform;
        private readonly BSplineKnotTransform rightKnotTransform;

        /// <summary>
        /// Vector from left's last control point to right's first, taken from the inputs before
        /// merging.
        /// </summary>
        private readonly Vector3D dC0;

        /// <summary>
        /// Displacements recorded by the left and right knot-removal steps at the joint.
        /// </summary>
        private readonly Vector3D dC1;
        private readonly Vector3D dC2;

        public static BSplineMerging Create(BSpline left, BSpline right)
        {
            if (left is null) throw new ArgumentNullException(paramName: nameof(left));

            if (right is null) throw new ArgumentNullException(paramName: nameof(right));

            // nPoints is the joint knot index used by both blend steps, which must run left then
            // right because each shrinks knots and cPoints by one.
            var nPoints = BuildMergeData(left, right, out var knots, out var cPoints, out var leftKnotTransform,
                out var rightKnotTransform);
            var dC0 =
                dC(cPoints: left.ControlPoints, head: right.ControlPoints);

            var dC1 = ComputeLeftBlendDelta(knots: ref knots, cPoints: ref cPoints, nPoints);

            var dC2 = ComputeRightBlendDelta(knots: ref knots, cPoints: ref cPoints, nPoints);

            return new BSplineMerging(new BSpline(knots, cPoints), leftKnotTransform, rightKnotTransform, dC0, dC1,
                          dC2);
        }

        /// <summary>
        /// Builds one cubic Bezier from left's last control point to right's first. The inner
        /// points are the chord's 1/3 and 2/3 points projected onto the lines through left's last
        /// two and right's first two control points, so the bridge leaves and arrives along those
        /// directions. Each spline needs at least two control points.
        /// </summary>
        public static BSpline FillGap(BSpline left, BSpline right)
        {
            if (left is null) throw new ArgumentNullException(paramName: nameof(left));

            if (right is null) throw new ArgumentNullException(paramName: nameof(right));

            var leftPoints = left.ControlPoints;
            var nPoints = leftPoints.Length;
            var rightPoints = right.ControlPoints;

            var oldTail = leftPoints[nPoints - 2];
            var tail = leftPoints[nPoints - 1];
            var head = rightPoints[0];
            var newHead = rightPoints[1];

            var line = new Line3D(point: oldTail, tail);
            var rightLine = new Line3D(point: newHead, head);
            var p1 = line.ClosestPoint(2 * tail / 3 + head / 3);
            var p2 = rightLine.ClosestPoint(tail / 3 + 2 * head / 3);

            var p0 = tail;

            var p3 = head;
            var newCPoints = new[] { p0, p1, p2, p3 };

            // Clamped knots 0000 1111 make the four points a single Bezier segment.
            return new BSpline(knots: new double[] { 0, 0, 0, 0, 1, 1, 1, 1 }, controlpoints: newCPoints);
        }

        internal static int BuildMergeData(BSpline left, BSpline right, out double[] knots, out Point3D[] cPoints,
            out BSplineKnotTransform leftKnotTransform, out BSplineKnotTransform rightKnotTransform)
        {
            if (left is null) throw new ArgumentNullException(paramName: nameof(left));

            if (right is null) throw new ArgumentNullException(paramName: nameof(right));

            cPoints = Concat(left: left, right: right);
            knots = FlattenKnots(left: left, right: right, leftKnotTransform: out leftKnotTransform,
                rightKnotTransform: out rightKnotTransform);
            // For a left spline with 4 points and 8 knots this returns 5, the index of the joint
            // knot after flattening.
            return left.Knots.Length - 3;
        }

        private static Point3D[] Concat(BSpline left, BSpline right)
        {
            // Right's first control point is dropped, and left's last point serves as the joint.
            var concatenatedLength = left.ControlPoints.Length + right.ControlPoints.Length - 1;

            var cPoints = new Point3D[concatenatedLength];

            var idx = 0;

            foreach (var p in left.ControlPoints)
            {
                cPoints[idx++] = p;
            }

            for (var i = 1; i < right.ControlPoints.Length; i++)
            {
                cPoints[idx++] = right.ControlPoints[i];
            }

            return cPoints;
        }

        private static double[] FlattenKnots(BSpline left, BSpline right,
            out BSplineKnotTransform leftKnotTransform, out BSplineKnotTransform rightKnotTransform)
        {
            // Create a new knot vector for the concatenated curve
            var concatenatedLength = left.Knots.Length + right.Knots.Length - 4 - 1;
            // Left's last knot and right's first four knots collapse into one run, so two 8-knot
            // splines give 8 + 8 − 5 = 11 knots.
            var concatenatedKnots = new double[concatenatedLength];

            var leftDist = left.Length();
            var rightDist = right.Length();
            var totalDist = leftDist + rightDist;
            leftKnotTransform = new BSplineKnotTransform(left.Knots, scale: leftDist / totalDist);
            var leftEnd = leftKnotTransform.Transform(left.Knots[left.Knots.Length - 1]);
            rightKnotTransform =
                new BSplineKnotTransform(right.Knots, scale: rightDist / totalDist, newOffset: leftEnd);

            int newIdx = 0;

            foreach (var k in left.Knots)
            {
                concatenatedKnots[newIdx++] = leftKnotTransform.Transform(k);
            }

            // Stepping back lets right's knots from index 4 overwrite left's last knot; two single
            // segments of lengths 1 and 3 give [0,0,0,0,.25,.25,.25,1,1,1,1], with the joint at
            // multiplicity three for 7 control points.
            newIdx--;

            var rightKnots = right.Knots;

            for (var idx = 4; idx < rightKnots.Length; idx++)
            {
                concatenatedKnots[newIdx++] =
                    rightKnotTransform.Transform(rightKnots[idx]);
            }

            CurveMath.SolveBandedSystem(concatenatedKnots);
            return concatenatedKnots;
        }

        private static Vector3D dC(Point3D[] cPoints, Point3D[] head)
        {
            return new Vector3D(src: cPoints[cPoints.Length - 1], dest: head[0]);
        }

        /// <summary>
        /// Drops the joint point cPoints[nPoints−2] and knot nPoints, and returns the vector from
        /// an estimate to the removed point. In the two-segment example, alpha = (0.25 − 0)/(1 − 0)
        /// = 0.25, so the estimate is 0.25·cPoints[4] + 0.75·cPoints[2].
        /// </summary>
        internal static Vector3D ComputeLeftBlendDelta(ref double[] knots, ref Point3D[] cPoints, int nPoints)
        {
            var t = knots[nPoints - 2];
            var knot = knots[nPoints];
            var nextKnot = knots[nPoints + 2];
            var alpha = (knot - t) / (nextKnot - t);

            var point = alpha * cPoints[nPoints - 1] + (1 - alpha) * cPoints[nPoints - 3];

            var delta = new Vector3D(src: point, dest: cPoints[nPoints - 2]);

            //Remove CPoint
            RemoveControlPoint(ref knots, ref cPoints, nPoints);

            return delta;
        }

        /// <summary>
        /// Removes the joint knot again; cp0 and cp1 are the new point solved from the left and
        /// from the right, their difference is returned, and their midpoint is kept. Continuing the
        /// example, t0 = t1 = 0.25, r0 = cPoints[1] and r1 = cPoints[4], so cp0 = 4·cPoints[2] −
        /// 3·cPoints[1], and the final 5 points pair with knots [0,0,0,0,.25,1,1,1,1].
        /// </summary>
        internal static Vector3D ComputeRightBlendDelta(ref double[] knots, ref Point3D[] cPoints, int nPoints)
        {
            var k0 = knots[nPoints - 3];
            var k1 = knots[nPoints - 2];
            var knot = knots[nPoints];
            var k3 = knots[nPoints + 1];
            var k4 = knots[nPoints + 2];
            var t0 = (knot - k0) / (k3 - k0);
            var t1 = (knot - k1) / (k4 - k1);

            // evaluating the parameter along the B-spline with de Boor's algorithm
            Point3D q0 = EvaluateDeBoor(0, knots, cPoints, nPoints - 3, knot);
            Point3D q1 = EvaluateDeBoor(0, knots, cPoints, nPoints - 2, knot);
            Point3D r0 = EvaluateDeBoor(1, knots, cPoints, nPoints - 4, knot);
            Point3D r1 = EvaluateDeBoor(1, knots, cPoints, nPoints, knot);

            // computing the new control points
            Point3D cp0 = (q0 - (1 - t0) * r0) / t0;
            Point3D cp1 = (q1 - t1 * r1) / (1 - t1);

            var delta = new Vector3D(cp0, cp1);

            RemoveControlPoint(ref knots, ref cPoints, nPoints);

            // This is set after removal, so index nPoints−3 still refers to the left neighbour of
            // the removed point.
            cPoints[nPoints - 3] = 0.5 * (cp0 + cp1);

            return delta;
        }

        /// <summary>
        /// Shifts out knots[nPoints] and cPoints[nPoints−2]; the arrays are passed by ref because
        /// Array.Resize replaces them with new arrays.
        /// </summary>
        private static void RemoveControlPoint(ref double[] knots, ref Point3D[] cPoints, int nPoints)
        {
            for (var i = nPoints; i < knots.Length - 1; i++)
            {
                knots[i] = knots[i + 1];
            }

            // Remove the last knot
            Array.Resize(ref knots, newSize: knots.Length - 1);

            for (var i = nPoints - 2; i < cPoints.Length - 1; i++)
            {
                cPoints[i] = cPoints[i + 1];
            }

            // Remove the last control point
            Array.Resize(ref cPoints, newSize: cPoints.Length - 1);
        }

        /// <summary>
        /// Recursive cubic de Boor step: level i blends points k and k−1 with weights from knots[k]
        /// and knots[k+4−i], and level 0 returns points[k]. For i = 1, k = 1, knots[1] = 0,
        /// knots[4] = 0.25 and u = 0.25, the result is points[1].
        /// </summary>
        internal static Point3D EvaluateDeBoor(int i, double[] uKnots, Point3D[] points, int k, double u)
        {
            if (i == 0)
            {
                return points[k];
            }

            var denom1 = uKnots[k];
            var denom2 = uKnots[k + 4 - i];

            return (u - denom1) / (denom2 - denom1) * EvaluateDeBoor(i - 1, uKnots: uKnots, points, k, u: u) +
                   (denom2 - u) / (denom2 - denom1) * EvaluateDeBoor(i - 1, uKnots: uKnots, points, k - 1, u: u);
        }

        private BSplineMerging(BSpline spline, BSplineKnotTransform leftKnotTransform,
            BSplineKnotTransform rightKnotTransform,
            Vector3D dC0, Vector3D dC1, Vector3D dC2)
        {
            this.spline = spline ?? throw new ArgumentNullException(paramName: nameof(spline));
            this.leftKnotTransform = leftKnotTransform;
            this.rightKnotTransform = rightKnotTransform;

            this.dC0 = dC0;
            this.dC1 = dC1;
            this.dC2 = dC2;
        }

        public BSpline Spline => spline;

        public BSplineKnotTransform LeftKnotTransform => leftKnotTransform;

        public BSplineKnotTransform RightKnotTransform => rightKnotTransform;

        public Vector3D DeltaC0 => dC0;

        public Vector3D DeltaC1 => dC1;

        public Vector3D DeltaC2 => dC2;
    }
}
