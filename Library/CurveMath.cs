/*
 * Helpers for chainage scale points and for refining a polyline that follows a B-spline. The array
 * helpers rescale or mirror parameter lists in place, and an ascending input stays ascending.
 * InsertLinearizationSamples walks neighbouring CurveSamples and tests each gap with
 * LinearizationCheckRecursive. Where the straight segment strays from the curve, it inserts a
 * parameter midpoint built by LinearizationComputeTR.
 */
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Track.Metadata.Generic.ChainageScalePoints;
using Brimeto.Rw.Core.VectorMath;

/// <summary>
/// Bunch of reused code used in the computation of chainage scale points.
/// </summary>
internal static class CurveMath
{
    #region Common

    /// <summary>
    /// Rescales in place so the first entry maps to 0 and the last to 1, so 2, 3, 6 becomes 0,
    /// 0.25, 1. It throws on a null or empty array.
    /// </summary>
    internal static void SolveBandedSystem(double[] metricExtremums)
    {
        if (metricExtremums == null || metricExtremums.Length == 0)
            throw new System.ArgumentException();

        double min = metricExtremums[0], max = metricExtremums[metricExtremums.Length - 1], range = max - min;
        for (int i = 0; i < metricExtremums.Length; i++)
        {
            metricExtremums[i] = (metricExtremums[i] - min) / range;
        }
    }

    /// <summary>
    /// Reverses the order and replaces each v with 1 - v, so 0, 0.3, 1 becomes 0, 0.7, 1; the local
    /// function named reverse performs the complement step.
    /// </summary>
    internal static void ReverseAndComplement(double[] metricExtremums)
    {
        void reverse(double[] arr) { for (int n = arr.Length; --n >= 0;) arr[n] = 1 - arr[n]; }
        System.Array.Reverse(metricExtremums);
        reverse(metricExtremums);
    }

    /// <summary>
    /// Applies the same mirroring to scale points: after the order is reversed, each
    /// ParametricLocation becomes 1 minus itself and keeps its InternalStation.
    /// </summary>
    internal static void MirrorScalePoints(ChainageScalePoint[] metricExtremums)
    {
        void reverse(ChainageScalePoint[] arr)
        {
            for (int n = 0; n < arr.Length; n++)
            {
                var item = arr[n];
                arr[n] = new ChainageScalePoint(1 - item.ParametricLocation, item.InternalStation);
            }
        }
        System.Array.Reverse(metricExtremums);
        reverse(metricExtremums);
    }

    /// <summary>
    /// Mirrors the values between the first and last entries, so 2, 3, 6 becomes 2, 5, 6. It reads
    /// element 0, so an empty array fails.
    /// </summary>
    internal static void ReverseAndReflect(double[] metricExtremums)
    {
        int n = metricExtremums.Length;
        double first = metricExtremums[0], last = metricExtremums[n - 1];
        System.Array.Reverse(metricExtremums);
        for (int i = 0; i < n; i++)
        {
            metricExtremums[i] = last - metricExtremums[i] + first;
        }
    }

    #endregion Common

    #region Linearization refinement

    /// <summary>
    /// Each gap gets four inner checks, at 1/5 to 4/5 of its parameter span.
    /// </summary>
    private const int sampleDivisions = 5;

    /// <summary>
    /// Refine linearization so it won't digress more than allowable threshold from the curve.
    /// </summary>
    /// <param name="bspline">The curve B-spline.</param>
    /// <param name="sortedList">Samples sorted by parameter.</param>
    internal static bool InsertLinearizationSamples(BSpline bspline, System.Collections.Generic.List<CurveSample> sortedList)
    {
        // After an insert, i moves past the new sample, so both new halves are checked only on a
        // later pass; the return value tells the caller whether any gap was split.
        int n = sortedList.Count;
        var changed = false;
        for (int i = 1; i < n; i++)
        {
            var firstPoint = sortedList[i - 1];
            var secondPoint = sortedList[i];
            if (!LinearizationCheckRecursive(bspline, firstPoint, secondPoint))
                continue;

            // in this case the first and second points relatively far away, and they in fact digress from the curve.
            var midPoint = LinearizationComputeTR(bspline, firstPoint, secondPoint);
            sortedList.Insert(i, midPoint);
            i++; n++;
            changed = true;
        }
        return changed;
    }

    private static bool LinearizationCheckRecursive(BSpline bspline, CurveSample firstPoint, CurveSample secondPoint)
    {
        // A gap fails if the second sample, or any inner curve point, is farther than
        // MaxLinearizationError from the line through the first sample along its tangent.
        var firstVector = firstPoint.Tangent;
        if (secondPoint.Point.DistanceToLine(firstVector, firstPoint.Point) > bspline.MaxLinearizationError)
            return true;

        double paramStart = firstPoint.Parameter, paramEnd = secondPoint.Parameter;
        for (int j = 1; j < sampleDivisions; j++)
        {
            double param = paramStart + (paramEnd - paramStart) * j / sampleDivisions;
            var point = bspline.EvaluateAtParametric(param);
            if (point.DistanceToLine(firstVector, firstPoint.Point) > bspline.MaxLinearizationError)
                return true;
        }
        return false;
    }

    private static CurveSample LinearizationComputeTR(BSpline bspline, CurveSample firstPoint, CurveSample secondPoint)
    {
        // The midpoint is taken in parameter rather than arc length, and it carries the curve
        // tangent at that parameter for later checks.
        double midpar = (firstPoint.Parameter + secondPoint.Parameter) / 2;
        return new CurveSample(midpar, bspline.EvaluateAtParametric(midpar, out Vector3D tangent), tangent);
    }

    #endregion Linearization refinement
}

/// <summary>
/// One evaluated curve point: its spline parameter, position and tangent, fixed at construction.
/// </summary>
internal struct CurveSample
{
    internal readonly double Parameter;
    internal readonly Point3D Point;
    internal readonly Vector3D Tangent;

    internal CurveSample(double par, Point3D pt, Vector3D tan)
    {
        Parameter = par;
        Point = pt;
        Tangent = tan;
    }
}
