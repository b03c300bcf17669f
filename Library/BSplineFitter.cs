/*
 * Fits a clamped cubic B-spline that passes through a list of 3D points, returning its control
 * points and handing back the knot vector through an out parameter. InterpolatePoints removes
 * consecutive repeated points and handles one or two points directly. For three or more points it
 * builds a chord-length knot vector with ComputeKnotVector and passes it to
 * FindParametricControlPoints. That method fills three diagonals from the knots (CalcBasisLimits),
 * factorizes them (ComputeToplitzMatrix), estimates the control points next to each end
 * (ApplyEndConditions) and solves the tridiagonal system (SolveParametricControlPoints). The
 * diagonal and factor arrays are instance fields reused between calls, so two fits running at once
 * on one instance would overwrite each other's work arrays.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.VectorMath;

/// <summary>
/// Cubic B-spline interpolation through a sequence of points.
/// </summary>
internal class BSplineFitter
{
    internal const double Tolerance = 0.0001;
    private const int Degree = 3;
    private const int Order = 4;
    internal const double Epsilon = 1e-08;

    /// <summary>
    /// Lower, main and upper diagonals of the tridiagonal system, one row per data point, filled by
    /// CalcBasisLimits.
    /// </summary>
    private double[] mToplitz_a;
    private double[] mToplitz_b;
    private double[] mToplitz_c;
    /// <summary>
    /// Current length of the five work arrays; they are reallocated only when a fit needs more
    /// rows, so they can be longer than the current point count.
    /// </summary>
    private int mNumPoles;
    /// <summary>
    /// Multipliers (g) and pivots (h) of the factorization from ComputeToplitzMatrix, read by
    /// SolveParametricControlPoints.
    /// </summary>
    private double[] mToplitz_g;
    private double[] mToplitz_h;

    #region Knot vector computation

    /// <summary>
    /// Builds a clamped knot vector of Max(paramLen, points.Length + 2) + paramLen entries:
    /// paramLen zeros, the normalized cumulative chord lengths, then paramLen ones. For paramLen 4
    /// and points (0,0,0), (3,0,0), (3,4,0) the chords are 3 and 4 with sum 7, giving
    /// 0,0,0,0,3/7,1,1,1,1.
    /// </summary>
    internal static double[] ComputeKnotVector(int paramLen, Point3D[] points)
    {
        if (points == null || points.Length < 1)
            return new double[0];

        double sum = 0;
        int paramStart = paramLen - 1;

        var returnValue = new double[Math.Max(paramLen, points.Length + 2) + paramLen];
        for (int ii = 0; ii < paramLen; ii++)
        {
            returnValue[ii] = 0;
            returnValue[returnValue.Length - 1 - ii] = 1;
        }

        // Chord lengths go into the slots after paramStart, and slot paramStart holds the last
        // leading zero, so the cumulative pass below can start from it.
        for (int ii = 1; ii < points.Length; ii++)
        {
            returnValue[paramStart + ii] = Point3D.Distance(points[ii - 1], points[ii]);
            sum += returnValue[paramStart + ii];
        }

        // Each slot becomes the previous knot plus its share of the total length; the slot reached
        // by the last chord is then set to exactly 1 so rounding cannot leave it short of the
        // trailing ones.
        if (Math.Abs(sum) > Tolerance)
        {
            for (int ii = 1; ii < points.Length; ii++)
                returnValue[paramStart + ii] = returnValue[paramStart + ii - 1] + returnValue[paramStart + ii] / sum;
            returnValue[paramStart + points.Length - 1] = 1.0;
        }
        else
        {
            // When the points are (nearly) coincident the chord lengths are useless, so the knots
            // after the leading zeros are spaced evenly instead; for paramLen 4 and three points
            // inc is 1/2, giving 0,0,0,0,0.5,1,1,1,1.
            int length = returnValue.Length - paramStart;
            if (length > paramLen)   // adjust zero knots
            {
                double inc = 1d / (returnValue.Length - (2 * paramLen) + 1d);
                for (int ii = paramLen; ii < length; ii++)
                    returnValue[ii] = returnValue[ii - 1] + inc;
            }
        }
        return returnValue;
    }
    #endregion

    #region Piecewise selection of interpolation method

    /// <summary>
    /// choose method based on number of data points
    /// </summary>
    internal Point3D[] InterpolatePoints(Point3D[] points, out double[] outKnots)
    {
        // This first pass only looks for a repeated neighbour and stops at the first one, so the
        // point list is copied only when needed.
        bool distinct = true;
        for (int ii = 1; ii < points.Length & distinct; ii++)
        {
            if (points[ii - 1] == points[ii])
                distinct = false;
        }

        if (!distinct)
        {
            // Keeps the first point of each run of equal consecutive points; equal points that are
            // not adjacent stay, so A, A, B, A becomes A, B, A.
            var unique = new List<Point3D> { points[0] };
            for (int ii = 1; ii < points.Length; ii++)
            {
                if (points[ii - 1] != points[ii])
                    unique.Add(points[ii]);
            }
            points = unique.ToArray();
        }

        // An empty input reaches this check and throws; any non-empty input still has at least one
        // point after repeats are removed.
        if (points.Length < 1)
            throw new ArgumentException(ResourceStrings.GetString(53110));

        Point3D[] returnValue;
        switch (points.Length)
        {
            // just one point
            case 1:
                // A single point yields a degenerate single-segment spline: eight clamped knots
                // and four copies of the point.
                outKnots = new[] { 0.0, 0.0, 0.0, 0.0, 1.0, 1.0, 1.0, 1.0 };
                returnValue = new Point3D[4];
                returnValue[0] = new Point3D(points[0].X, points[0].Y, points[0].Z);
                for (int ii = 1; ii < 4; ii++)
                    returnValue[ii] = returnValue[0];
                return returnValue;

            // two points
            case 2:
                // Two points give one cubic segment whose control points lie at 0, 1/3, 2/3 and 1
                // along the segment, so the curve traces the straight line between them.
                outKnots = new[] { 0.0, 0.0, 0.0, 0.0, 1.0, 1.0, 1.0, 1.0 };
                returnValue = new Point3D[4];
                returnValue[0] = new Point3D(points[0].X, points[0].Y, points[0].Z);
                returnValue[3] = new Point3D(points[1].X, points[1].Y, points[1].Z);
                for (int ii = 1; ii < 3; ii++)
                {
                    double d, dd, ddd;
                    d = ii / 3.0;
                    dd = points[0].X + (points[1].X - points[0].X) * d;
                    ddd = points[0].Y + (points[1].Y - points[0].Y) * d;
                    double alt = points[0].Z + (points[1].Z - points[0].Z) * d;
                    returnValue[ii] = new Point3D(dd, ddd, alt);
                }
                return returnValue;
        }
        // three or more points
        double[,] cps = new double[Math.Max(Order, points.Length + 2), 3];

        // control points computed here
        outKnots = ComputeKnotVector(Order, points);
        // For N ≥ 3 points cps has N + 2 rows, which is the N + 6 knots from ComputeKnotVector
        // minus the order 4.
        FindParametricControlPoints(points, cps, outKnots);
        returnValue = new Point3D[cps.GetLength(0)];
        for (int i = 0; i < returnValue.Length; i++)
            returnValue[i] = new Point3D(cps[i, 0], cps[i, 1], cps[i, 2]);

        return returnValue;
    }

    #endregion

    #region The core interpolation mechanism

    /// <summary>
    /// CalcBasisLimits must run before ComputeToplitzMatrix because the factorization reads a, b
    /// and c. ApplyEndConditions must run before the solve because it fills two rows of the
    /// right-hand side.
    /// </summary>
    private void FindParametricControlPoints(Point3D[] pts, double[,] output, double[] knots)
    {
        int lastIndex = pts.Length - 1;
        if (mNumPoles < lastIndex + 1)
        {
            mNumPoles = lastIndex + 1;
            mToplitz_a = new double[mNumPoles];
            mToplitz_b = new double[mNumPoles];
            mToplitz_c = new double[mNumPoles];
            mToplitz_g = new double[mNumPoles];
            mToplitz_h = new double[mNumPoles];
        }

        CalcBasisLimits(lastIndex, knots);
        ComputeToplitzMatrix(lastIndex);

        // ptAry is the right-hand side, with N + 2 rows: row 0 holds the first point, rows 2 to N
        // - 1 hold the interior points and row N + 1 holds the last point. Rows 1 and N stay zero
        // until ApplyEndConditions fills them.
        var ptAry = new double[pts.Length + 2, 3];
        ptAry[0, 0] = pts[0].X;
        ptAry[0, 1] = pts[0].Y;
        ptAry[0, 2] = pts[0].Z;

        for (int i = 2; i < pts.Length; i++)
        {
            ptAry[i, 0] = pts[i - 1].X;
            ptAry[i, 1] = pts[i - 1].Y;
            ptAry[i, 2] = pts[i - 1].Z;
        }

        ptAry[pts.Length + 1, 0] = pts[pts.Length - 1].X;
        ptAry[pts.Length + 1, 1] = pts[pts.Length - 1].Y;
        ptAry[pts.Length + 1, 2] = pts[pts.Length - 1].Z;

        ApplyEndConditions(ptAry, knots, lastIndex);
        SolveParametricControlPoints(lastIndex, ptAry, output);
    }

    /// <summary>
    /// Solves each coordinate column separately using the stored factorization: forward
    /// substitution into t, then back substitution into output. System row j (0 to n) maps to
    /// control point row j + 1 and input row j + 1. Output rows 0 and n + 2 copy the first and last
    /// data points.
    /// </summary>
    private void SolveParametricControlPoints(int n, double[,] input, double[,] output)
    {
        int nCoords = input.GetLength(1);
        double[] t = new double[mNumPoles];

        for (int i = 0; i < nCoords; i++)
        {
            // forward substitution
            output[0, i] = input[0, i];
            // System row 0 is the identity row, so control point 1 is taken straight from the
            // end-condition row and is not revisited by the back substitution.
            output[1, i] = input[1, i];
            t[0] = input[1, i];
            for (int j = 1; j <= n; j++)
            {
                t[j] = input[j + 1, i] - mToplitz_g[j] * t[j - 1];
            }

            // The last system row is also an identity row (a and c zero, b one), so g[n] is 0,
            // h[n] is 1, and this line returns input row n + 1 unchanged.
            output[n + 1, i] = t[n] / mToplitz_h[n];
            for (int k = n - 1; k > 0; k--)
                output[k + 1, i] = (t[k] - mToplitz_c[k] * output[k + 2, i]) / mToplitz_h[k];

            // End Condition met here
            output[n + 2, i] = input[n + 2, i];
        }
    }

    /// <summary>
    /// Estimates the inner control points next to both ends from the neighbouring points.
    /// </summary>
    private static void ApplyEndConditions(double[,] points, double[] knots, int lastIndex)
    {
        int nCoords = points.GetLength(1);
        double alpha, beta;

        // lastIndex is the data point count minus one; the rows are laid out as in
        // FindParametricControlPoints.
        switch (lastIndex)
        {
            case 0:
                return;

            // With two points, the inner rows become the points one third and two thirds of the
            // way between the two ends.
            case 1:
                for (int ii = 0; ii < nCoords; ii++)
                {
                    points[1, ii] = (2.0 * points[0, ii] + points[3, ii]) / 3.0;
                    points[2, ii] = (2.0 * points[3, ii] + points[0, ii]) / 3.0;
                }
                return;

            // With three points, one quadratic middle point is computed from the single interior
            // knot and used for both ends.
            case 2:
                for (int ii = 0; ii < nCoords; ii++)
                {
                    alpha = (knots[5] - knots[4]) / (knots[5] - knots[3]);
                    beta = 1.0 - alpha;
                    points[1, ii] = (points[2, ii] - alpha * alpha * points[0, ii] - beta * beta * points[4, ii]) / (2.0 * alpha * beta);
                    points[1, ii] = 2.0 * (alpha * points[0, ii] + beta * points[1, ii]) / 3.0 + points[0, ii] / 3.0;

                    points[3, ii] = (points[2, ii] - alpha * alpha * points[0, ii] - beta * beta * points[4, ii]) / (2.0 * alpha * beta);
                    points[3, ii] = 2.0 * (alpha * points[3, ii] + beta * points[4, ii]) / 3.0 + points[4, ii] / 3.0;
                }
                return;
        }

        if (lastIndex < 0)
            return;

        // C = (P2 - α²P0 - β²P3) / (2αβ) is the middle control point of the quadratic Bézier from
        // row 0 to row 3 that passes through row 2 at parameter β, because α²P0 + 2αβC + β²P3 must
        // equal that point. Row 1 then lies two thirds of the way from P0 to αP0 + βC. With knots
        // 0, 0.25, 0.5 at indices 3 to 5, α = β = 0.5, C = 2P2 - 0.5P0 - 0.5P3, and row 1 = (2P0 +
        // C) / 3.
        alpha = (knots[5] - knots[4]) / (knots[5] - knots[3]);
        beta = 1.0 - alpha;
        for (int ii = 0; ii < nCoords; ii++)
        {
            points[1, ii] = (points[2, ii] - alpha * alpha * points[0, ii] - beta * beta * points[3, ii]) / (2.0 * alpha * beta);
            points[1, ii] = 2.0 * (alpha * points[0, ii] + beta * points[1, ii]) / 3.0 + points[0, ii] / 3.0;
        }

        // This mirrors the start: α comes from the last three knots before the trailing group, the
        // quadratic runs from row lastIndex - 1 to row lastIndex + 2 through row lastIndex, and
        // row lastIndex + 1 lies two thirds of the way from the last point toward αC + β·last.
        alpha = (knots[3 + lastIndex] - knots[3 + lastIndex - 1]) / (knots[3 + lastIndex] - knots[3 + lastIndex - 2]);
        beta = 1.0 - alpha;
        for (int ii = 0; ii < nCoords; ii++)
        {
            points[lastIndex + 1, ii] = (points[lastIndex, ii] - alpha * alpha * points[lastIndex - 1, ii] - beta * beta * points[lastIndex + 2, ii]) / (2.0 * alpha * beta);
            points[lastIndex + 1, ii] = 2.0 * (alpha * points[lastIndex + 1, ii] + beta * points[lastIndex + 2, ii]) / 3.0 + points[lastIndex + 2, ii] / 3.0;
        }
    }

    /// <summary>
    /// Factorizes the tridiagonal matrix built by <see cref="CalcBasisLimits"/>.
    /// </summary>
    /// <param name="numPoles"></param>
    private void ComputeToplitzMatrix(int numPoles)
    {
        // LU factorization without pivoting of a tridiagonal matrix: h holds the pivots and g the
        // multipliers, with h[i] = b[i] - g[i]·c[i-1]. numPoles is the index of the last row, not
        // a count.
        double c20 = mToplitz_b[0];
        mToplitz_h[0] = c20;

        for (int ii = 1; ii <= numPoles; ii++)
        {
            mToplitz_g[ii] = mToplitz_a[ii] / mToplitz_h[ii - 1];
            mToplitz_h[ii] = mToplitz_b[ii] - mToplitz_g[ii] * mToplitz_c[ii - 1];
        }
    }

    /// <summary>
    /// construct blending functions
    /// p = index of the last data point
    /// </summary>
    private void CalcBasisLimits(int p, double[] knots)
    {
        double left, right;
        // Row i holds the three nonzero cubic basis values used to match data point i, each
        // divided by sums of neighbouring knot spans, so every row's entries add to 1. Rows 0 and
        // p are identity rows that pin the end-condition control points.
        int numPts = p - 1;

        if (p == 1)
        {
            // With two points both rows are identity rows, so the solve just copies the thirds set
            // by ApplyEndConditions.
            mToplitz_a[0] = 0.0;
            mToplitz_a[1] = 0.0;
            mToplitz_b[0] = 1.0;
            mToplitz_b[1] = 1.0;
            mToplitz_c[0] = 0.0;
            mToplitz_c[1] = 0.0;
            return;
        }

        if (p == 2)
        {
            /*Order 2 is end condition non-spline

			a = alpha
			b = 1.0 - alpha
			*/

            mToplitz_b[0] = 1.0;

            /* i = 1 */
            left = knots[4] - knots[3];
            right = knots[5] - knots[4];
            double sum = left + right;
            // With a single interior knot the entries reduce to α², 2αβ and β². For knots
            // 0,0,0,0,3/7,1,1,1,1, left = 3/7 and right = 4/7, giving a = 16/49, b = 24/49 and c =
            // 9/49.
            mToplitz_a[1] = right * right / sum;
            mToplitz_b[1] = right * left / sum + left * right / sum;
            mToplitz_c[1] = left * left / sum;

            mToplitz_a[1] /= sum;
            mToplitz_b[1] /= sum;
            mToplitz_c[1] /= sum;

            mToplitz_b[2] = 1.0;
            mToplitz_a[2] = 0.0;
            mToplitz_c[2] = 0.0;

            return;
        }

        /*first kernel equation is
		   1 0 0 P1 = P1
		   a b c P2 = Q1
		   0 0 1 P3   P3 */

        left = knots[4] - knots[3];
        right = knots[5] - knots[4];
        double left1 = knots[6] - knots[5];
        double sum2 = left + right;

        // Row 1 uses spans left, right and left1 around knot 4; expanding a + b + c gives
        // right/sum2 + left/sum2 = 1.
        mToplitz_b[0] = 1.0;
        mToplitz_c[0] = 0.0;

        /* i = 1 */
        mToplitz_a[1] = right * right / sum2;
        mToplitz_b[1] = right * left / sum2 + left * (right + left1) / (sum2 + left1);
        mToplitz_c[1] = left * left / (sum2 + left1);
        mToplitz_a[1] /= sum2;
        mToplitz_b[1] /= sum2;
        mToplitz_c[1] /= sum2;

        /* next kernel equation is

							1 0 0  0  0  0 P1 = P1
							a b c  0  0  0 P2 = Q1
							0 a b  c  0  0 P3   Q2
							0 0 a  b  c  0 .. = Q3
							0 0 0  a  b  c P..  Qp-2
		*/

        /* i = 1 .. n-1 */
        for (int ii = 2; ii < numPts; ii++)
        {
            // Interior rows 2 to p - 2 use the four spans between knots ii + 1 and ii + 5, centred
            // on knot 3 + ii.
            left = knots[3 + ii - 1] - knots[3 + ii - 2];
            left1 = knots[3 + ii] - knots[3 + ii - 1];
            right = knots[3 + ii + 1] - knots[3 + ii];
            double right1 = knots[3 + ii + 2] - knots[3 + ii + 1];
            sum2 = left1 + right;

            mToplitz_a[ii] = right * right / (left + sum2);
            mToplitz_b[ii] = right * (left + left1) / (left + sum2) + left1 * (right + right1) / (sum2 + right1);
            mToplitz_c[ii] = left1 * left1 / (sum2 + right1);
            mToplitz_a[ii] /= sum2;
            mToplitz_b[ii] /= sum2;
            mToplitz_c[ii] /= sum2;
        }

        /*  the last kernel equation is

							1 0 0  0  0  0 P1 = P1
							a b c  0  0  0 P2 = Q1
							0 a b  c  0  0 P3   Q2
							0 0 a  b  c  0 .. = Q3
							0 0 0  a  b  c Pnum-1  Qp-2
							0 0 0  0  a  b Pnum    Qp-1
*/
        left = knots[3 + p - 2] - knots[3 + p - 3];
        left1 = knots[3 + numPts] - knots[3 + p - 2];
        right = knots[3 + p] - knots[3 + numPts];
        sum2 = left1 + right;

        // Row numPts (p - 1) is the last interpolation row. There is no span past knot 3 + p, so
        // its terms use only left, left1 and right, and the row still sums to 1.
        mToplitz_a[numPts] = right * right / (left + sum2);
        mToplitz_b[numPts] = right * (left + left1) / (left + sum2) + left1 * right / sum2;
        mToplitz_c[numPts] = left1 * left1 / sum2;
        mToplitz_a[numPts] /= sum2;
        mToplitz_b[numPts] /= sum2;
        mToplitz_c[numPts] /= sum2;

        // Row p pins the last end-condition control point, matching row 0.
        mToplitz_b[p] = 1.0;
        mToplitz_a[p] = 0.0;
        mToplitz_c[p] = 0.0;
    }
    #endregion
}
