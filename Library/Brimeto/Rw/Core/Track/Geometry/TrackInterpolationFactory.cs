/*
 * Converts track input data into the interpolations a spline track keeps over its spline
 * parameter: reference rails as a step function, inclination and gauge as a linear function, and
 * chainage-to-chainage maps between two tracks. Rail sides go in as the numbers of their enum
 * members, and ToSide turns an interpolated number back into a side. The step-function rows always
 * hold the height reference rail in column 0 and the position reference rail in column 1, and the
 * inclination rows hold inclination in column 0 and gauge in column 1, so readers of the results
 * must use the same column order.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Track.Factory;

namespace Brimeto.Rw.Core.Track.Geometry
{
    /// <summary>
    /// Builds the interpolations a <see cref="LocalBSplineTrack"/> keeps over its spline parameter.
    /// Rail sides are stored as their enum numbers.
    /// </summary>
    internal static class TrackInterpolationFactory
    {
        /// <summary>
        /// Rounds before the cast so a value a little off a whole number still maps to its member,
        /// e.g. 0.9999999 becomes 1. Math.Round with no mode rounds a midpoint to the even number.
        /// </summary>
        internal static Side ToSide(double value)
        {
            return (Side)(int)Math.Round(value);
        }

        /// <summary>
        /// Each info gives one breakpoint at its ParametricLocation, in list order. Only
        /// StepFunctionSnapToNext sets snapToNext; every other mode passes false.
        /// </summary>
        internal static StepFunctionInterpolation CreateReferenceRailInterpolation(IList<LocalReferenceRailInfo> referenceRailInfos,
                                                                                ReferenceRailCalculationMode mode)
        {
            int n = referenceRailInfos.Count;
            var xs = new double[n];
            var ys = new double[n, 2];
            for (int i = 0; i < n; i++)
            {
                xs[i] = referenceRailInfos[i].ParametricLocation;
                ys[i, 0] = (int)referenceRailInfos[i].HeightReferenceRail;
                ys[i, 1] = (int)referenceRailInfos[i].PositionReferenceRail;
            }
            return new StepFunctionInterpolation(xs, ys, mode == ReferenceRailCalculationMode.StepFunctionSnapToNext);
        }

        /// <summary>
        /// The knot array goes to the interpolation as given. Both side arrays must be at least as
        /// long as knots, or indexing throws IndexOutOfRangeException.
        /// </summary>
        internal static StepFunctionInterpolation CreateReferenceRailInterpolation(double[] knots, Side[] heightReferenceRail,
                                                                                Side[] positionReferenceRail, bool snapToNext)
        {
            var ys = new double[knots.Length, 2];
            for (int i = 0; i < knots.Length; i++)
            {
                ys[i, 0] = (int)heightReferenceRail[i];
                ys[i, 1] = (int)positionReferenceRail[i];
            }
            return new StepFunctionInterpolation(knots, ys, snapToNext);
        }

        /// <summary>
        /// Without values, the reference gauge and no inclination hold over the whole track.
        /// </summary>
        internal static LinearInterpolation CreateInclinationAndGaugeInterpolation(List<InclinationAndGauge> values, double referenceGauge)
        {
            // Two equal rows over parameters 0 and 1 give a constant function: inclination 0 and
            // the reference gauge.
            if (values == null || values.Count == 0)
                return new LinearInterpolation(new double[] { 0, 1 }, new[] { new double[] { 0, referenceGauge }, new double[] { 0, referenceGauge } });
            var xs = new double[values.Count];
            var ys = new double[values.Count, 2];
            for (int i = 0; i < values.Count; i++)
            {
                xs[i] = values[i].ParametricLocation;
                ys[i, 0] = values[i].Inclination;
                ys[i, 1] = values[i].Gauge;
            }
            return new LinearInterpolation(xs, ys);
        }

        /// <summary>
        /// Maps local chainages of <paramref name="from"/> onto <paramref name="to"/> through their
        /// corresponding spline data points, or by relative position if they have different numbers
        /// of data points.
        /// </summary>
        internal static LinearInterpolation CreateChainageInterpolation(LocalBSplineTrack from, LocalBSplineTrack to)
        {
            int n = from.ReferenceSpline.NumDataPoints;
            // With different data point counts, begin maps to begin and end to end linearly. For
            // example, from 0..100 and to 10..210 map chainage 50 to 110.
            if (n != to.ReferenceSpline.NumDataPoints)
                return new LinearInterpolation(new[] { from.LocalBeginStation, from.LocalEndStation },
                                               new[] { to.LocalBeginStation, to.LocalEndStation });
            var xs = new double[n];
            var ys = new double[n];
            // Pairs the i-th knot of each spline, so both splines must list their data points in
            // matching order.
            for (int i = 0; i < n; i++)
            {
                xs[i] = from.ParametricToChainage(from.ReferenceSpline.KnotValueForIndex(i));
                ys[i] = to.ParametricToChainage(to.ReferenceSpline.KnotValueForIndex(i));
            }
            return new LinearInterpolation(xs, ys);
        }
    }
}
