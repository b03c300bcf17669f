/*
 * Turns a recorded trolley IMU run into measured points by applying a fixed chain of in-place
 * corrections to one shared list of trolley points. Create first derives the sample rate,
 * processed points and leveling segments. It then moves marked points back over reverse drives,
 * collapses each leveling segment into interpolated freeze points and resamples the processed
 * points at their odometers. After that it applies roll and pitch calibration, drift and pause
 * rotations, the odometer transform and the trajectory. The order matters, because each step reads
 * the odometers, timestamps and orientations that earlier steps wrote. Open processed points
 * become the output points and gauges, and closed ones become point infos.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.IMU.Models.Config;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

internal sealed class ImuProcessingResult
{
    /// <summary>
    /// Segments shorter than this get no interpolated freeze points in FreezeCriterias; HandlePause
    /// bridges them with a heading rotation instead.
    /// </summary>
    private const double FreezeMinDistance = 0.1;

    /// <summary>
    /// Odometer step between consecutive points generated by CreateFreeze.
    /// </summary>
    private const double FreezeInterval = 0.01;

    /// <summary>
    /// Largest odometer distance InterpolateAtOdometers accepts between a target and each of its
    /// two neighbours, so neighbours up to 0.05 apart can be bridged.
    /// </summary>
    private const double ResampleTolerance = 0.025;

    private const double GaugeDistance = 0.036;

    /// <summary>
    /// Points per second over the whole recording, as computed in Create.
    /// </summary>
    internal readonly double SampleRate;

    internal readonly LevelingData[] LevelingData;

    internal readonly IMUCalibration ImuCalibration;

    internal readonly MeasuredImuPoint[] MeasuredPoints;

    /// <summary>
    /// Create fills this with the Gauge of each open processed point, in the same order as
    /// MeasuredPoints, so index i of both refers to the same point.
    /// </summary>
    internal readonly double[] MeasuredOdometers;

    /// <summary>
    /// Describes the closed processed points, which are left out of MeasuredPoints.
    /// </summary>
    internal readonly IMUPointInfo[] PointInfos;

    /// <summary>
    /// Builds a new instance on each access, with a zero rate, a null calibration and empty arrays.
    /// </summary>
    internal static ImuProcessingResult Empty => new ImuProcessingResult(0, null, null, null, null, null);

    /// <summary>
    /// Null arrays are replaced by empty ones so readers never see a null array; only the
    /// calibration may stay null.
    /// </summary>
    internal ImuProcessingResult(
        double sampleRate,
        LevelingData[] levelingData,
        IMUCalibration imuCalibration,
        MeasuredImuPoint[] measuredPoints,
        double[] measuredOdometers,
        IMUPointInfo[] pointInfos)
    {
        SampleRate = sampleRate;
        LevelingData = levelingData ?? Array.Empty<LevelingData>();
        ImuCalibration = imuCalibration;
        MeasuredPoints = measuredPoints ?? Array.Empty<MeasuredImuPoint>();
        MeasuredOdometers = measuredOdometers ?? Array.Empty<double>();
        PointInfos = pointInfos ?? Array.Empty<IMUPointInfo>();
    }

    /// <summary>
    /// Copies references only, so the copy and the source share the same array instances.
    /// </summary>
    internal ImuProcessingResult(ImuProcessingResult other)
    {
        if (other is null)
        {
            throw new ArgumentNullException(nameof(other));
        }

        SampleRate = other.SampleRate;
        LevelingData = other.LevelingData;
        ImuCalibration = other.ImuCalibration;
        MeasuredPoints = other.MeasuredPoints;
        MeasuredOdometers = other.MeasuredOdometers;
        PointInfos = other.PointInfos;
    }

    /// <summary>
    /// Runs the correction steps in a fixed order on allTrolleyPoints, which is modified in place
    /// and must be non-empty and ordered by timestamp. Progress is reported as a running total that
    /// reaches 100 after the trajectory step. A cancellation seen at any check returns null rather
    /// than a partial result.
    /// </summary>
    internal static ImuProcessingResult Create(
        List<TrolleyIMUDataPoint> allTrolleyPoints,
        IMUMeasurementLineInfo[] measurementLines,
        IProgress<int> progress,
        CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }

        int progressCurrent = 0;
        progress.Report(progressCurrent);

        // Count over duration: 1000 points spanning 10 s give 100. Identical first and last
        // timestamps give an infinite rate rather than an exception.
        double sampleRate = allTrolleyPoints.Count / (allTrolleyPoints[allTrolleyPoints.Count - 1].TimeStamp - allTrolleyPoints[0].TimeStamp);

        ProcessedImuPoint[] processedPoints = ProcessedImuPoint.FromMeasurementLines(measurementLines, allTrolleyPoints).ToArray();
        LevelingSegment[] levelingSegments = LevelingSegment.FromPoints(processedPoints).ToArray();
        // The order by LastTimestampMs matters, because RemoveDriftOfPauses walks this array as a
        // timeline.
        LevelingData[] orderedLevelingList = measurementLines
            .SelectMany(x => x.LevelingList)
            .Where(x => IsValidLeveling(x, levelingSegments))
            .OrderBy(x => x.LastTimestampMs)
            .ToArray();

        progressCurrent += 1;
        progress.Report(progressCurrent);

        // Runs before FreezeCriterias, which shifts the odometers of the points after each
        // leveling segment.
        FreezeWorkingHead(allTrolleyPoints, processedPoints);

        progressCurrent += 1;
        progress.Report(progressCurrent);

        FreezeCriterias(allTrolleyPoints, levelingSegments);

        progressCurrent += 8;
        progress.Report(progressCurrent);

        // Needs the freeze points inserted by FreezeCriterias, so that targets inside long
        // leveling segments find neighbours within ResampleTolerance.
        ResampleProcessedPoints(allTrolleyPoints, processedPoints);

        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }

        progressCurrent += 10;
        progress.Report(progressCurrent);

        // Corrects roll and pitch of every trolley point before the drift and pause rotations use
        // them.
        IMUCalibration imuCalibration = CalibrateRollPitch(allTrolleyPoints, measurementLines);

        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }

        progressCurrent += 20;
        progress.Report(progressCurrent);

        RemoveDriftOfPauses(orderedLevelingList, allTrolleyPoints);

        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }

        progressCurrent += 30;
        progress.Report(progressCurrent);

        HandlePause(levelingSegments, allTrolleyPoints);

        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }

        progressCurrent += 10;
        progress.Report(progressCurrent);

        TransformOdometer(allTrolleyPoints);

        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }

        progressCurrent += 10;
        progress.Report(progressCurrent);

        IMUTrajectory.LinearForwardTrajectory(allTrolleyPoints);

        if (cancellationToken.IsCancellationRequested)
        {
            return null;
        }

        progressCurrent += 10;
        progress.Report(progressCurrent);

        // Open points become the output together with their gauges; closed ones, including those
        // closed by FreezeWorkingHead, are reported only as point info.
        MeasuredImuPoint[] pointList = processedPoints.Where(x => x.IsOpen).Select(x => x.ToMeasuredImuPoint()).ToArray();
        double[] gauges = processedPoints.Where(x => x.IsOpen).Select(x => x.Gauge).ToArray();
        IMUPointInfo[] pointInfo = processedPoints.Where(x => !x.IsOpen).Select(x => x.GetPointInfo()).ToArray();

        return new ImuProcessingResult(
            sampleRate,
            orderedLevelingList,
            imuCalibration,
            pointList,
            gauges,
            pointInfo);
    }

    /// <summary>
    /// Non-null entries that match no leveling segment are kept. A matching entry is kept only when
    /// both roll and pitch stay below IMUDataProcessor.MaxPauseLevelingAngle in absolute value.
    /// </summary>
    private static bool IsValidLeveling(LevelingData data, LevelingSegment[] levelingSegments)
    {
        if (data is null)
        {
            return false;
        }

        if (!levelingSegments.Any(x => x.Matches(data)))
        {
            return true;
        }

        return Math.Abs(data.Roll) < IMUDataProcessor.MaxPauseLevelingAngle
            && Math.Abs(data.Pitch) < IMUDataProcessor.MaxPauseLevelingAngle;
    }

    /// <summary>
    /// For each open, measured processed point in time order, finds the trolley point with the
    /// lowest odometer between its time and the next marked time. It moves the processed point
    /// there when the trolley rolled back below its original odometer. Afterwards, a marked point
    /// whose odometer lies past the next one's is closed, so the kept ranges never cross.
    /// </summary>
    private static void FreezeWorkingHead(List<TrolleyIMUDataPoint> allTrolleyPoints, ProcessedImuPoint[] processedPoints)
    {
        var markedIndices = processedPoints
            .Where(x => x.IsOpen && x.IsMeasured)
            .OrderBy(x => x.TimestampMillis)
            .Select(x => Array.IndexOf(processedPoints, x))
            .ToList();
        if (!markedIndices.Any())
        {
            return;
        }

        int currentIndex = 0;
        double markedTimestampNext = processedPoints[markedIndices[0]].TimestampSeconds;
        TrolleyIMUDataPoint lastPoint = allTrolleyPoints[0];

        double maxTimestamp = processedPoints[processedPoints.Length - 1].TimestampSeconds;

        // lastPoint holds the lowest-odometer point seen since the last marked time was passed; on
        // reaching the next marked time, it is handed to the previous marked point.
        foreach (TrolleyIMUDataPoint point in allTrolleyPoints)
        {
            if (point.TimeStamp >= markedTimestampNext)
            {
                if (currentIndex > 0
                    && processedPoints[markedIndices[currentIndex - 1]].OriginalTrolleyPoint.UnmodifiedOdometer > lastPoint.UnmodifiedOdometer)
                {
                    processedPoints[markedIndices[currentIndex - 1]]
                        .UpdateTrolleyPoint(lastPoint);
                }

                lastPoint = point;

                currentIndex++;
                // After the final mark, the target becomes the time of the last processed point,
                // so the final mark also gets a window. If that time equals the final mark within
                // 1e-5, the loop stops and that mark keeps its trolley point.
                if (currentIndex >= markedIndices.Count)
                {
                    if (Math.Abs(markedTimestampNext - maxTimestamp) >= 0.00001)
                    {
                        markedTimestampNext = maxTimestamp;
                        continue;
                    }

                    break;
                }
                else
                {
                    markedTimestampNext = processedPoints[markedIndices[currentIndex]].TimestampSeconds;
                }
            }

            // A lower odometer means the trolley rolled backwards, so this point becomes the new
            // minimum; the mark point itself never passes this test against itself.
            if (currentIndex > 0
                && point.UnmodifiedOdometer < lastPoint.UnmodifiedOdometer)
            {
                lastPoint = point;
                continue;
            }
        }

        int i = 0;
        while (i < markedIndices.Count - 1)
        {
            int indexStart = markedIndices[i];
            int indexEnd = markedIndices[i + 1];
            ProcessedImuPoint pp1 = processedPoints[indexStart];
            ProcessedImuPoint pp2 = processedPoints[indexEnd];
            // Uses the moved trolley point, or the original one when CurrentTrolleyPoint is null.
            TrolleyIMUDataPoint point1 = pp1.CurrentTrolleyPoint ?? pp1.OriginalTrolleyPoint;
            TrolleyIMUDataPoint point2 = pp2.CurrentTrolleyPoint ?? pp2.OriginalTrolleyPoint;

            /* remove crossing ranges (odometer) */
            if (point1.UnmodifiedOdometer > point2.UnmodifiedOdometer)
            {
                /* remove this range */
                pp1.IsOpen = false;
                // Odometers 5, 4, 6 at successive marks close the first mark; the next pass
                // compares 4 with 6 at the same position, and both are kept.
                markedIndices.Remove(indexStart);
                i--; /* stay at the same index */
            }

            i++;
        }
    }

    /// <summary>
    /// Each segment's start and end timestamps must be found exactly in allPoints, with the end
    /// after the start; otherwise an InvalidDataException carries the segment text.
    /// </summary>
    private static void FreezeCriterias(List<TrolleyIMUDataPoint> allPoints, LevelingSegment[] levelingSegments)
    {
        foreach (LevelingSegment segment in levelingSegments)
        {
            int startIndex = BinarySearchExtensions.BinarySearch(allPoints, segment.Start.OriginalTrolleyPoint.TimeStamp, x => x.TimeStamp);
            int endIndex = BinarySearchExtensions.BinarySearch(allPoints, segment.End.OriginalTrolleyPoint.TimeStamp, x => x.TimeStamp);
            if (startIndex < 0 || endIndex <= startIndex)
            {
                throw new InvalidDataException(segment.ToString());
            }

            // Length 0.5 and OdometerLength 0.3 give an offset of 0.2, added to every later point
            // so that the distance across the segment becomes Length.
            double odometerOffset = segment.Length - segment.OdometerLength;
            allPoints.RemoveRange(startIndex + 1, endIndex - startIndex - 1);

            /* since we removed points, we need to update the odometer of all trailing points */
            int i;
            // Starts at the segment end point, which now sits at startIndex + 1, so its odometer
            // is shifted too.
            for (i = startIndex + 1; i < allPoints.Count; i++)
            {
                allPoints[i].UnmodifiedOdometer += odometerOffset;
                allPoints[i].ModifiedOdometer = allPoints[i].UnmodifiedOdometer;

                /* positions of the following measurement points are now invalid, clear */
                allPoints[i].Position = Point3D.Undefined;
            }

            // Short segments keep only their two end points; HandlePause deals with them later.
            if (segment.Length < FreezeMinDistance)
            {
                continue;
            }

            // With a start at 10.0 and a shifted end at 10.5, points at about 10.01 to 10.49 are
            // inserted between the two end points.
            var newPoints = CreateFreeze(allPoints[startIndex], allPoints[startIndex + 1]).ToList();

            segment.HasFreezePoints = true;
            allPoints.InsertRange(startIndex + 1, newPoints);
        }
    }

    /// <summary>
    /// Interpolates timestamp, roll, pitch, yaw and gauge linearly over odometer, sampling every
    /// FreezeInterval strictly between the two odometers. When the end lies within one step of the
    /// start, nothing is produced.
    /// </summary>
    private static IEnumerable<TrolleyIMUDataPoint> CreateFreeze(TrolleyIMUDataPoint p1, TrolleyIMUDataPoint p2)
    {
        double yaw1 = Angle.Normalize(Angle.FromRad(p1.Yaw), -Math.PI, Math.PI).Rad;
        double yaw2 = Angle.Normalize(Angle.FromRad(p2.Yaw), -Math.PI, Math.PI).Rad;
        // When the two yaws sit on opposite sides of ±π, 2π is added to the negative one so
        // interpolation crosses π instead of sweeping through zero. For example, 3.0 and -3.0
        // become 3.0 and about 3.28, and each result is normalized back.
        if (yaw1 < -Math.PI / 2 && yaw2 > Math.PI / 2)
        {
            yaw1 += 2 * Math.PI;
        }
        else if (yaw2 < -Math.PI / 2 && yaw1 > Math.PI / 2)
        {
            yaw2 += 2 * Math.PI;
        }

        double[] y = { p1.UnmodifiedOdometer, p2.UnmodifiedOdometer };
        double[,] x =
        {
            { p1.TimeStamp, p1.Roll, p1.Pitch, yaw1, p1.Gauge },
            { p2.TimeStamp, p2.Roll, p2.Pitch, yaw2, p2.Gauge },
        };

        var interpolation = new LinearInterpolation(y, x);

        for (double uo = p1.UnmodifiedOdometer + FreezeInterval; uo < p2.UnmodifiedOdometer; uo += FreezeInterval)
        {
            double[] evaluation = interpolation.Evaluate(uo);
            double interpolatedTimestamp = evaluation[0];
            double roll = evaluation[1];
            double pitch = evaluation[2];
            double yaw = Angle.Normalize(Angle.FromRad(evaluation[3]), -Math.PI, Math.PI).Rad;
            double gauge = evaluation[4];

            // The interpolated odometer fills both odometer arguments.
            yield return new TrolleyIMUDataPoint(interpolatedTimestamp, uo, uo, gauge, roll, pitch, yaw);
        }
    }

    /// <summary>
    /// Resamples each processed point at its current or original odometer, capped at the original
    /// odometer of the last processed point. The resulting points are then applied to the processed
    /// points in the same order.
    /// </summary>
    private static void ResampleProcessedPoints(List<TrolleyIMUDataPoint> allPoints, ProcessedImuPoint[] processedPoints)
    {
        double odometerLimit = processedPoints[processedPoints.Length - 1].OriginalTrolleyPoint.UnmodifiedOdometer;
        double[] odometers = processedPoints
            .Select(x => Math.Min((x.CurrentTrolleyPoint ?? x.OriginalTrolleyPoint).UnmodifiedOdometer, odometerLimit))
            .ToArray();

        // Runs before InterpolateAtOdometers, whose binary search by UnmodifiedOdometer relies on
        // the list being ordered by that value.
        IMUTrajectory.RemoveReverseDriveRegions(allPoints);

        // ToArray forces the lazy interpolation, which also inserts the new points into allPoints.
        TrolleyIMUDataPoint[] resampledPoints = InterpolateAtOdometers(allPoints, odometers, ResampleTolerance).ToArray();
        ProcessedImuPoint.ApplyTrolleyPoints(processedPoints, resampledPoints);
    }

    /// <summary>
    /// Requires the first line's calibration to be present and valid, and every line to agree with
    /// it on Side1.Roll within 1e-5; only that value is compared. The calibration is applied to all
    /// points in place and also returned for the result.
    /// </summary>
    private static IMUCalibration CalibrateRollPitch(IList<TrolleyIMUDataPoint> allPoints, IList<IMUMeasurementLineInfo> measurementLines)
    {
        CalibrationData calibrationData = measurementLines[0].CalibrationData;
        if (calibrationData is null || calibrationData.Status != CalibrationStatus.Valid)
        {
            throw new ArgumentException(LoggedMessagesIMU.CALIBRATION_FILE_MUST_BE_VALID);
        }

        if (measurementLines.Any(x => Math.Abs(x.CalibrationData.Side1.Roll - calibrationData.Side1.Roll) > 0.00001))
        {
            throw new InvalidOperationException("all calibration files must contain identical calibration");
        }

        IMUCalibration calibration = IMUCalibration.CalibrateRollPitch(calibrationData);
        calibration.ApplyCorrections(allPoints);

        return calibration;
    }

    /// <summary>
    /// Rotates every point by the drift correction of the latest leveling whose first timestamp,
    /// converted from milliseconds to seconds, is at or before it. Points before the second
    /// leveling's start use the first leveling's correction.
    /// </summary>
    private static void RemoveDriftOfPauses(LevelingData[] orderedLevelingList, List<TrolleyIMUDataPoint> allPoints)
    {
        if (orderedLevelingList is null || orderedLevelingList.Length == 0)
        {
            return;
        }

        int currentLevelingIndex = -1;
        double curveDetectTime = double.NegativeInfinity;
        Quaternion rotation = Quaternion.Identity;
        foreach (TrolleyIMUDataPoint p in allPoints)
        {
            // The negative-infinity start makes the first point select index 0, and several
            // levelings can be skipped in one pass. After the last leveling the bound is infinite,
            // so the index never overruns. Levelings starting at 5 s and 20 s split the points at
            // 20 s.
            while (p.TimeStamp >= curveDetectTime)
            {
                currentLevelingIndex++;

                curveDetectTime = orderedLevelingList.Length > currentLevelingIndex + 1
                    ? orderedLevelingList[currentLevelingIndex + 1].FirstTimestampMs / 1000.0
                    : double.PositiveInfinity;

                rotation = orderedLevelingList[currentLevelingIndex].GetDriftCorrectionWorldFrame();
            }

            p.RotateCoordinateSystem(rotation);
        }
    }

    /// <summary>
    /// For each short segment without freeze points, finds the first point later than the segment
    /// start. It rotates that point and all later points by a quaternion built from its Forward and
    /// its predecessor's Forward, so rotations from earlier segments carry into later ones.
    /// </summary>
    private static void HandlePause(LevelingSegment[] levelingSegments, List<TrolleyIMUDataPoint> allPoints)
    {
        int startIndex = 0;
        foreach (LevelingSegment segment in levelingSegments.Where(x => !x.HasFreezePoints && x.Length < FreezeMinDistance))
        {
            double measurementTime = segment.Start.TimestampSeconds;

            // The search resumes at the previous hit, which assumes segments come in time order;
            // no hit, or a hit at index 0, leaves the points unrotated.
            int index = allPoints.FindIndex(
                startIndex: startIndex,
                match: DetectConditionForRotation);

            if (index > 0)
            {
                startIndex = index;
                Quaternion q = new(allPoints[index].Forward, allPoints[index - 1].Forward);

                for (int j = index; j < allPoints.Count; j++)
                {
                    allPoints[j].RotateCoordinateSystem(q);
                }
            }

            // Captures this iteration's measurementTime.
            bool DetectConditionForRotation(TrolleyIMUDataPoint p) => p.TimeStamp > measurementTime;
        }
    }

    private static void TransformOdometer(List<TrolleyIMUDataPoint> allPoints)
    {
        IMUTrajectory.TransformOdometerToFixedSideAndFixGauge(allPoints, GaugeDistance);
    }

    /// <summary>
    /// Despite the name, matches by TimeStamp: each target gets an exact hit or the nearer
    /// neighbour, with ties going to the later point. It throws ArgumentOutOfRangeException when
    /// that neighbour is further than tolerance. Each search starts at the previous result, so
    /// timestamps must ascend.
    /// </summary>
    internal static IEnumerable<TrolleyIMUDataPoint> ResampleByOdometer(List<TrolleyIMUDataPoint> points, IEnumerable<double> timestamps, double tolerance)
    {
        int low = 0;
        int high = points.Count - 1;
        foreach (double timestamp in timestamps)
        {
            low = BinarySearchExtensions.BinarySearch(points, timestamp, x => x.TimeStamp, low, high);
            if (low >= 0)
            {
                yield return points[low];
                continue;
            }

            low = ~low;
            if (low == 0)
            {
                TrolleyIMUDataPoint first = points[low];
                if (!(Math.Abs(first.TimeStamp - timestamp) <= tolerance))
                {
                    throw new ArgumentOutOfRangeException(string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(1952), timestamp, tolerance, low));
                }

                yield return first;
                continue;
            }

            // Past the end, the last point is used and low is set to high, so later searches stay
            // in range.
            if (low > high)
            {
                TrolleyIMUDataPoint last = points[high];
                if (!(Math.Abs(last.TimeStamp - timestamp) <= tolerance))
                {
                    throw new ArgumentOutOfRangeException(string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(1952), timestamp, tolerance, low));
                }

                yield return last;
                low = high;
                continue;
            }

            TrolleyIMUDataPoint before = points[low - 1];
            TrolleyIMUDataPoint after = points[low];
            double distanceBefore = Math.Abs(before.TimeStamp - timestamp);
            double distanceAfter = Math.Abs(after.TimeStamp - timestamp);
            // Points at 1.00 and 1.02 with a target of 1.012 give the later point at 0.008,
            // accepted with tolerance 0.01 but rejected with 0.005.
            if (distanceBefore < distanceAfter)
            {
                if (!(distanceBefore <= tolerance))
                {
                    throw new ArgumentOutOfRangeException(string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(1952), timestamp, tolerance, low));
                }

                yield return before;
                continue;
            }

            if (!(distanceAfter <= tolerance))
            {
                throw new ArgumentOutOfRangeException(string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(1952), timestamp, tolerance, low));
            }

            yield return after;
        }
    }

    /// <summary>
    /// Returns the point with exactly that UnmodifiedOdometer, or interpolates between its
    /// neighbours and inserts the new point so later searches see it. Enumeration is lazy, so
    /// insertion happens only as the caller enumerates.
    /// </summary>
    private static IEnumerable<TrolleyIMUDataPoint> InterpolateAtOdometers(List<TrolleyIMUDataPoint> points, IEnumerable<double> odometers, double tolerance)
    {
        foreach (double odometer in odometers)
        {
            int index = BinarySearchExtensions.BinarySearch(points, odometer, x => x.UnmodifiedOdometer);
            if (index >= 0)
            {
                yield return points[index];
                continue;
            }

            index = TrolleyPointInterpolator.FindBracketingPoints(points, index, out TrolleyIMUDataPoint before, out TrolleyIMUDataPoint after);
            // Both neighbours must lie within tolerance: with 0.025, neighbours at 10.00 and 10.04
            // allow a target of 10.02, while neighbours more than 0.05 apart always fail.
            if (Math.Abs(before.UnmodifiedOdometer - odometer) > tolerance || Math.Abs(after.UnmodifiedOdometer - odometer) > tolerance)
            {
                throw new ArgumentOutOfRangeException(string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(123), odometer, tolerance, index));
            }

            TrolleyIMUDataPoint interpolated = TrolleyPointInterpolator.InterpolatePoint(odometer, before, after);
            points.Insert(index, interpolated);
            yield return interpolated;
        }
    }
}
