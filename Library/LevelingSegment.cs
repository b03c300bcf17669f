using System.Collections.Generic;
using System.Globalization;
using Brimeto.Rw.Core.IMU.Models.Measurements;

/// <summary>
/// A measurement pause: a <see cref="MeasurementPointType.MeasurementPauseStart"/> point and the
/// <see cref="MeasurementPointType.MeasurementPauseEnd"/> point after it.
/// </summary>
internal sealed class LevelingSegment
{
    private LevelingSegment(ProcessedImuPoint start, ProcessedImuPoint end)
    {
        Start = start;
        End = end;
    }

    internal ProcessedImuPoint Start { get; }

    internal ProcessedImuPoint End { get; }

    /// <summary>
    /// Raw odometer ticks per meter, the factor IMUTrack turns odometers into raw values with.
    /// </summary>
    private const double OdometerRawPerMeter = 2984.16;

    /// <summary>
    /// Distance the trolley covered during the pause by the raw odometers of the two pause points,
    /// in meters.
    /// </summary>
    internal double Length => (End.GetPointInfo().OdometerRaw - Start.GetPointInfo().OdometerRaw) / OdometerRawPerMeter;

    /// <summary>
    /// Distance the IMU odometer counted during the pause, in meters.
    /// </summary>
    internal double OdometerLength => End.OriginalTrolleyPoint.UnmodifiedOdometer - Start.OriginalTrolleyPoint.UnmodifiedOdometer;

    /// <summary>
    /// Set once fill points were inserted between start and end.
    /// </summary>
    internal bool HasFreezePoints { get; set; }

    /// <summary>
    /// Pairs each pause start with the next pause end, in the order of the points.
    /// </summary>
    internal static IEnumerable<LevelingSegment> FromPoints(ProcessedImuPoint[] points)
    {
        ProcessedImuPoint start = null;
        foreach (ProcessedImuPoint point in points)
        {
            if (!point.IsPause)
                continue;
            if (point.PointType == MeasurementPointType.MeasurementPauseStart)
            {
                start = point;
            }
            else if (start != null)
            {
                yield return new LevelingSegment(start, point);
                start = null;
            }
        }
    }

    /// <summary>
    /// True if the leveling was taken within the pause.
    /// </summary>
    internal bool Matches(LevelingData leveling)
    {
        return leveling.FirstTimestampMs >= Start.TimestampMillis && leveling.LastTimestampMs <= End.TimestampMillis;
    }

    public override string ToString()
    {
        return string.Format(CultureInfo.InvariantCulture, "{0} - {1} ({2:F3} m, odometer {3:F3} m)", Start, End, Length, OdometerLength);
    }
}
