using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.Interpolation.Functions;

internal static class TrolleyPointInterpolator
{
    /// <summary>
    /// Finds the two data points around the insertion position given by a binary search that found no match.
    /// </summary>
    /// <param name="points">List of data points.</param>
    /// <param name="searchResult">Negative result of a binary search in <paramref name="points"/>.</param>
    /// <param name="before">Nearest data point before the insertion position.</param>
    /// <param name="after">Nearest data point after the insertion position.</param>
    /// <returns>Index of <paramref name="after"/> in <paramref name="points"/>.</returns>
    /// <exception cref="ArgumentOutOfRangeException">If <paramref name="searchResult"/> is not negative.</exception>
    internal static int FindBracketingPoints(List<TrolleyIMUDataPoint> points, int searchResult, out TrolleyIMUDataPoint before, out TrolleyIMUDataPoint after)
    {
        // Only the bitwise complement from a failed List.BinarySearch is accepted. An exact match
        // is not bracketed here.
        if (searchResult >= 0) throw new ArgumentOutOfRangeException(searchResult.ToString(), ResourceStrings.GetString(1692));

        // The insertion index: where the value would go to keep the list sorted.
        var result = ~searchResult;
        var lastIndex = points.Count - 1;

        // Check boundary conditions first:
        if (result == 0)
        {
            before = points[0];
            after = points[1];
            return 1;
        }
        // Past the end, the last two points are used, which again extrapolates.
        if (result > lastIndex)
        {
            before = points[lastIndex - 1];
            after = points[lastIndex];
            return lastIndex;
        }
        before = points[result - 1];
        after = points[result];
        return result;
    }


    /// <summary>
    /// Every field is linear in the unmodified odometer between the two points. For example,
    /// odometer 5 between 4 and 6 takes the midpoint of each field. Equal bracketing odometers
    /// leave no span to interpolate over.
    /// </summary>
    internal static TrolleyIMUDataPoint InterpolatePoint(double odometer, TrolleyIMUDataPoint before, TrolleyIMUDataPoint after)
    {
        var unmodifiedOdometer = odometer;
        var startOdometer = before.UnmodifiedOdometer;
        var endOdometer = after.UnmodifiedOdometer;
        var timestamp = LinearInterpolation.Interpolate(unmodifiedOdometer, startOdometer, endOdometer, before.TimeStamp, after.TimeStamp);
        var modifiedOdometer = LinearInterpolation.Interpolate(unmodifiedOdometer, startOdometer, endOdometer, before.ModifiedOdometer, after.ModifiedOdometer);
        var gauge = LinearInterpolation.Interpolate(unmodifiedOdometer, startOdometer, endOdometer, before.Gauge, after.Gauge);
        var roll = LinearInterpolation.Interpolate(unmodifiedOdometer, startOdometer, endOdometer, before.Roll, after.Roll);
        var pitch = LinearInterpolation.Interpolate(unmodifiedOdometer, startOdometer, endOdometer, before.Pitch, after.Pitch);
        var yaw = LinearInterpolation.Interpolate(unmodifiedOdometer, startOdometer, endOdometer, before.Yaw, after.Yaw);
        // The given odometer is kept exactly as the unmodified odometer. The modified odometer is
        // interpolated.
        return new TrolleyIMUDataPoint(timestamp, odometer, modifiedOdometer, gauge, roll, pitch, yaw);
    }
}
