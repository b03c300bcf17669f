/*
 * Cuts a cubic B-spline down to the parameter range [startParam, endParam] by knot insertion.
 * TrimToRange validates the range and decides from a length-scaled tolerance whether each end
 * needs cutting. It then calls CropHead, CropTail or both in that order, with the second working
 * on the first's output. Both go through CropTop, which calls NewCPoints repeatedly to raise the
 * split parameter to full multiplicity. CropTop then divides points and knots into the pieces
 * before and after the split; CropHead keeps the later piece and CropTail the earlier one.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.VectorMath;

internal static class BSplineTrimmer
{
    public const double RelativeTrimTolerance = 1e-4;

    internal static BSpline TrimToRange(BSpline spl, double startParam, double endParam)
    {
        if (double.IsNaN(startParam) || double.IsNaN(endParam))
        {
            throw new ArgumentException(message: "startParam and endParam can not be NaN: " +
                                                 startParam.ToString() + ", " + endParam.ToString());
        }

        var knots = spl.Knots;

        if (startParam >= endParam)
        {
            throw new ArgumentException(message: string.Format(CultureInfo.InvariantCulture,
                "Start must be less than the End :{0} >= {1}", startParam, endParam));
        }

        var length = knots.Length;

        if (startParam < knots[0] || endParam > knots[length - 1])
        {
            var errMsg = string.Format(CultureInfo.InvariantCulture,
                "Given multiplicity exceeded the length of the passed B-Spline knots.\r\nInput start param: {0},\r\nInput end param: {1}.\r\nSpline[0] param: {2}.\r\nSpline[-1] param: {3}",
                startParam, endParam, knots[0], knots[length - 1]);
            throw new ArgumentOutOfRangeException(paramName: nameof(startParam), message: errMsg);
        }

        // The tolerance shrinks as the spline gets longer: a length of 10 gives 1e-5, so a
        // startParam of 5e-6 leaves the start uncut.
        var shortestAllowedLen = RelativeTrimTolerance / spl.Length();

        var timeToCropTail = startParam > shortestAllowedLen;

        // The end test is made against 1, not against the last knot.
        var timeToCropHead = endParam < 1 - shortestAllowedLen;

        if (!timeToCropHead && !timeToCropTail)
        {
            return spl.Copy();
        }

        var cPoints = spl.ControlPoints;

        // Only the start moves, so CropHead keeps the curve from startParam onward.
        if (!timeToCropHead)
        {
            CropHead(startParam, cPoints: cPoints, knots: knots, shortestAllowedLen: shortestAllowedLen,
                out var newPoints, out var newKnots);
            CurveMath.SolveBandedSystem(newKnots);

            return new BSpline(newKnots, newPoints);
        }

        // Only the end moves, so CropTail keeps the curve up to endParam.
        if (!timeToCropTail)
        {
            CropTail(endParam, cPoints: cPoints, knots: knots, shortestAllowedLen: shortestAllowedLen,
                out var newPoints, out var newKnots);
            CurveMath.SolveBandedSystem(newKnots);

            return new BSpline(newKnots, newPoints);
        }

        // When both ends move, the start is cut first and the end is cut from that result; its
        // knots keep their original values, so endParam still applies.
        CropHead(startParam, cPoints: cPoints, knots: knots, shortestAllowedLen: shortestAllowedLen,
            out var intCPoints,
            out var intKnots);
        CropTail(endParam, intCPoints, intKnots, shortestAllowedLen: shortestAllowedLen,
            out var newPoints2, out var newKnots2);
        CurveMath.SolveBandedSystem(newKnots2);

        return new BSpline(newKnots2, newPoints2);
    }

    private static void CropHead(double head,
                                 Point3D[] cPoints, double[] knots, double shortestAllowedLen,
                                 out Point3D[] intCPoints, out double[] intKnots)
    {
        CropTop(head, cPoints: cPoints, knots: knots, shortestAllowedLen: shortestAllowedLen,
                out _, out _,
                out intCPoints, out intKnots);
    }

    private static void CropTail(double neck,
                                 Point3D[] cPoints, double[] knots, double shortestAllowedLen,
                                 out Point3D[] intCPoints, out double[] intKnots)
    {
        CropTop(neck, cPoints: cPoints, knots: knots, shortestAllowedLen: shortestAllowedLen,
                out intCPoints,
                out intKnots,
                out _, out _);
    }

    /// <summary>
    /// Splits the curve at startParam into two cubic pieces, each with four more knots than control
    /// points; the first pair of outputs holds the part before the split and the second pair the
    /// part after it.
    /// </summary>
    private static void CropTop(double startParam,
                                Point3D[] cPoints, double[] knots, double shortestAllowedLen,
                                out Point3D[] newHead, out double[] newKnots,
                                out Point3D[] newTail, out double[] newKnots2)
    {
        const int dims = 3;
        // Points are copied into a row-per-point array so that NewCPoints can blend coordinates
        // component-wise.
        var arrayLen = new double[cPoints.Length, dims];
        for (var i = 0; i < cPoints.Length; i++)
        {
            arrayLen[i, 0] = cPoints[i].X;
            arrayLen[i, 1] = cPoints[i].Y;
            arrayLen[i, 2] = cPoints[i].Z;
        }

        // BinarySearch returns a matching knot's index or the complement of the first larger
        // knot's index, so nPoints indexes the first knot at or above startParam.
        var nPoints = Array.BinarySearch(knots, startParam);

        if (nPoints < 0)
        {
            nPoints = ~nPoints;
        }

        var knot = knots[nPoints];

        var deltaKnot = knot - startParam;
        // A split closer than the tolerance to that knot, including an exact hit with delta 0, is
        // snapped onto it.
        var nearItem = deltaKnot < shortestAllowedLen;
        if (nearItem)
        {
            startParam = knot;
        }
        else
        {
            // Otherwise the knot just below is checked, but only past index 4; if it is close, it
            // becomes the split, one index back.
            if (nPoints > 4)
            {
                deltaKnot = startParam - knots[nPoints - 1];
                nearItem = deltaKnot < shortestAllowedLen;
                if (nearItem)
                {
                    nPoints--;
                    startParam = knots[nPoints];
                }
            }
        }

        // A cubic split needs the parameter at multiplicity four; a snapped split lands on an
        // existing knot, so three insertions are made instead of four.
        var times = nearItem ? 3 : 4;

        // Every insertion is at the same index, and each pass's knots and points feed the next.
        for (var i = 0; i < times; i++)
        {
            NewCPoints(startParam, nPoints, cKnots: knots, cPoints: arrayLen, out var intKnots,
                out var intPoints);
            arrayLen = intPoints;
            knots = intKnots;
        }

        // Example: with 7 points, knots [0,0,0,0,.25,.5,.75,1,1,1,1] and startParam 0.4, nPoints
        // is 5. Four insertions give 11 points and knots [0,0,0,0,.25,.4,.4,.4,.4,.5,.75,1,1,1,1].
        // The head gets 5 points and the first 9 knots, and the tail gets 6 points and 10 knots
        // from index 5.
        var x = 4;
        var newHeadLen = nPoints + x;
        var tailLen = newHeadLen - x;

        newHead = new Point3D[tailLen];
        for (int i = 0; i < tailLen; i++)
        {
            newHead[i] = new Point3D(arrayLen[i, 0],
                arrayLen[i, 1], arrayLen[i, 2]);
        }

        newKnots = new double[newHeadLen];
        for (int i = 0; i < newHeadLen; i++)
        {
            newKnots[i] = knots[i];
        }

        tailLen = arrayLen.GetLength(0) - tailLen;
        newHeadLen = tailLen + x;

        newTail = new Point3D[tailLen];
        var startInd = nPoints;
        for (int i = 0; i < tailLen; i++)
        {
            newTail[i] = new Point3D(arrayLen[startInd, 0],
                arrayLen[startInd, 1], arrayLen[startInd++, 2]);
        }

        newKnots2 = new double[newHeadLen];
        var idx = 0;

        // Tail knots start at the first copy of the split value.
        for (var i = nPoints; idx < newHeadLen; i++)
        {
            newKnots2[idx++] = knots[i];
        }
    }

    /// <summary>
    /// Inserts knot s once at index k using the cubic insertion rule, returning a knot array one
    /// longer and a point array one row longer.
    /// </summary>
    private static void NewCPoints(
        double s,
        int k,
        double[] cKnots,
        double[,] cPoints,
        out double[] intKnots,
        out double[,] intPoints)
    {
        var length = cKnots.Length;

        //Create a new array using the same values of knots and add the new value
        var temp = new double[length + 1];

        var index = 0;
        for (; index < k; ++index)
        {
            temp[index] = cKnots[index];
        }

        temp[index] = s;
        index++;

        for (; index <= length; ++index)
        {
            temp[index] = cKnots[index - 1];
        }

        intKnots = temp;

        var nRows = cPoints.GetLength(1);
        intPoints = new double[cPoints.GetLength(0) + 1, nRows];

        index = 0;
        // Rows below k−3 are unaffected by the insertion and are copied; k must be at least 4 for
        // the blended rows to read a previous point.
        for (; index < k - 3; index++)
        {
            for (var j = 0; j < nRows; j++)
            {
                intPoints[index, j] = cPoints[index, j];
            }
        }

        for (;
             index < k;
             ++index)
        {
            // Rows k−3 to k−1 are blended from points i−1 and i with fac = (s − u_i)/(u_{i+3} −
            // u_i); knots 0 and 1 three places apart with s = 0.4 give fac = 0.4.
            var lambda = cKnots[index + 3] - cKnots[index];
            var fac = (s - cKnots[index]) / lambda;

            for (var j = 0; j < nRows; j++)
            {
                intPoints[index, j] = cPoints[index - 1, j] + fac * (cPoints[index, j] - cPoints[index - 1, j]);
            }
        }

        // The remaining rows shift by one; the loop runs to length − 3, which equals the new row
        // count when there are four more knots than points.
        for (var num = length - 3; index < num; ++index)
        {
            for (var j = 0; j < nRows; j++)
            {
                intPoints[index, j] = cPoints[index - 1, j];
            }
        }
    }
}
