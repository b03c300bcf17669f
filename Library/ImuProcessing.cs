/*
 * Turns raw trolley IMU samples, plus measurement-line and reference-point metadata, into a
 * ProcessingInput for trajectory computation. The entry extension method builds processed points
 * and leveling segments, then changes the shared sample list in a fixed order: it snaps stops to
 * odometer minima, cuts out time-jump spans, removes reverse driving, calibrates roll and pitch,
 * rotates samples for leveling drift, and rectifies heading at short segments. Some steps check a
 * flag on the ProcessingTaskList and set it when they finish, so a repeated run skips them.
 * Finally, points are split by IsOpen into measured points and trajectory point infos.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.IMU.Models.Config;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;
using LevelingData = Brimeto.Rw.Core.IMU.Models.Measurements.LevelingData;

internal static class ImuProcessing
{
  internal static ProcessingInput ProcessImuData(this List<TrolleyIMUDataPoint> dataPoints, IList<IMUMeasurementLineInfo> measurementLines, IList<IMUReferencePointInfo> referencePointInfoList, ProcessingTaskList taskList)
  {
    ProcessedImuPoint[] imuPoints = ProcessedImuPoint.FromMeasurementLines(measurementLines, dataPoints).ToArray();
    LevelingSegment[] segments = LevelingSegment.FromPoints(imuPoints).ToArray();

    // Samples per second over the recorded span, e.g. 1000 samples over 10 s gives 100. First()
    // and Last() throw on an empty list, and equal first and last timestamps divide by zero.
    double freq = dataPoints.Count / (dataPoints.Last().TimeStamp - dataPoints.First().TimeStamp);

    // Levelings are filtered while the segments are still unchanged. They are sorted by end time
    // because ApplyAccelerometerDrift walks them in array order.
    var levelingsAll = measurementLines.SelectMany(x => x.LevelingList).Where(l => HasSteadyLeveling(l, segments)).OrderBy(l => l.LastTimestampMs).ToList();

    AssignStopPointsToTrajectory(dataPoints, imuPoints);

    RemoveUncorrectedTimeJumps(dataPoints, segments);

    FixDirectionJumpsIfNecessary(dataPoints, taskList, imuPoints);

    List<DistantReferencePoint> plcPoints = taskList.FixpointsNeeded() ? CalculateDistantReferencePoints(imuPoints, referencePointInfoList) : new List<DistantReferencePoint>();


    IMUCalibration sensorCalibration = CalibrateRollPitchIfNecessary(dataPoints, measurementLines, taskList);

    LevelingData[] levelings = levelingsAll.ToArray();
    ApplyAccelerometerDrift(levelings, dataPoints, taskList);

    ApplyRectification(segments, dataPoints);

    // Open points become measured points. The rest, including stops closed by
    // AssignStopPointsToTrajectory, go into the trajectory list.
    List<MeasuredImuPoint> points = imuPoints.Where(x => x.IsOpen).Select(x => x.ToMeasuredImuPoint()).ToList();

    List<IMUPointInfo> trajectoryEngineTrajectory = imuPoints.Where(x => !x.IsOpen).Select(x => x.GetPointInfo()).ToList();

    return new ProcessingInput(points, trajectoryEngineTrajectory, sensorCalibration, levelings, freq, plcPoints);
  }

  /// <summary>
  /// Null levelings are dropped. A leveling that no segment matches is kept as is. A matched one is
  /// kept only if both |roll| and |pitch| are below MaxPauseLevelingAngle.
  /// </summary>
  private static bool HasSteadyLeveling(LevelingData l, LevelingSegment[] timeEstimates)
  {
    if (l == null)
      return false;
    if (!timeEstimates.Any(e => e.Matches(l)))
      return true;
    double maxAngle = Brimeto.Rw.Core.Devices.IMU.Processing.IMUDataProcessor.MaxPauseLevelingAngle;
    return Math.Abs(l.Roll) < maxAngle && Math.Abs(l.Pitch) < maxAngle;
  }

  /// <summary>
  /// Walks the samples in time. Between each open measured stop and the next one, it tracks the
  /// sample with the lowest unmodified odometer, and rebinds the earlier stop to that sample if the
  /// stop's original odometer is higher. A second pass then closes stops whose odometer exceeds the
  /// next stop's.
  /// </summary>
  private static void AssignStopPointsToTrajectory(List<TrolleyIMUDataPoint> dataPoints, ProcessedImuPoint[] imuPoints)
  {
    List<int> stopIndices = imuPoints.Where(p => p.IsOpen && p.IsMeasured).OrderBy(p => p.TimestampMillis).Select(p => Array.IndexOf(imuPoints, p)).ToList();
    if (!stopIndices.Any())
      return;

    int stopCount = 0;
    double nextStopTime = imuPoints[stopIndices[0]].TimestampSeconds;
    TrolleyIMUDataPoint lowestPoint = dataPoints[0];
    double lastTime = imuPoints[imuPoints.Length - 1].TimestampSeconds;
    foreach (TrolleyIMUDataPoint dataPoint in dataPoints)
    {
      if (dataPoint.TimeStamp >= nextStopTime)
      {
        // Reaching the next stop time closes the window of the previous stop, so that stop's
        // minimum is final here.
        if (stopCount > 0 && imuPoints[stopIndices[stopCount - 1]].OriginalTrolleyPoint.UnmodifiedOdometer > lowestPoint.UnmodifiedOdometer)
          imuPoints[stopIndices[stopCount - 1]].UpdateTrolleyPoint(lowestPoint);

        lowestPoint = dataPoint;
        stopCount++;
        if (stopCount >= stopIndices.Count)
        {
          // After the last stop, one extra window runs up to the last IMU point's time. If the
          // last stop is already within 1e-5 s of it, the loop stops.
          if (!(Math.Abs(nextStopTime - lastTime) >= 0.00001))
            break;
          nextStopTime = lastTime;
        }
        else
        {
          nextStopTime = imuPoints[stopIndices[stopCount]].TimestampSeconds;
        }
      }

      // Minima are only tracked once the first stop has been reached.
      if (stopCount != 0 && dataPoint.UnmodifiedOdometer < lowestPoint.UnmodifiedOdometer)
        lowestPoint = dataPoint;
    }

    for (int i = 0; i < stopIndices.Count - 1; i++)
    {
      int currentIndex = stopIndices[i];
      int nextIndex = stopIndices[i + 1];
      ProcessedImuPoint current = imuPoints[currentIndex];
      ProcessedImuPoint next = imuPoints[nextIndex];
      TrolleyIMUDataPoint currentPoint = current.CurrentTrolleyPoint ?? current.OriginalTrolleyPoint;
      TrolleyIMUDataPoint nextPoint = next.CurrentTrolleyPoint ?? next.OriginalTrolleyPoint;
      if (currentPoint.UnmodifiedOdometer > nextPoint.UnmodifiedOdometer)
      {
        current.IsOpen = false;
        stopIndices.Remove(currentIndex);
        // Removing position i shifts the old next stop into i. Stepping back lets the loop compare
        // the previous stop with its new neighbour, e.g. removal at i=3 resumes at i=2; removal at
        // i=0 resumes at 0.
        i = Math.Max(i - 2, -1);
      }
    }
  }

  /// <summary>
  /// For each segment, deletes the samples strictly between its start and end samples. It then adds
  /// jump = Length - OdometerLength to every later sample's odometer, e.g. 2.0 - 0.5 shifts them by
  /// 1.5, resets ModifiedOdometer and clears Position. Gaps of at least 0.1 are refilled with
  /// interpolated samples.
  /// </summary>
  private static void RemoveUncorrectedTimeJumps(List<TrolleyIMUDataPoint> dataPoints, LevelingSegment[] timeEstimates)
  {
    for (int i = 0; i < timeEstimates.Length; i++)
    {
      LevelingSegment timeEstimate = timeEstimates[i];

      // Indices are looked up again for each segment because earlier segments removed and inserted
      // samples.
      int startIndex = dataPoints.IndexOf(timeEstimate.Start.OriginalTrolleyPoint);

      // Searching from startIndex ensures the end sample is found after the start sample.
      int endIndex = dataPoints.IndexOf(timeEstimate.End.OriginalTrolleyPoint, startIndex);

      double jump = timeEstimate.Length - timeEstimate.OdometerLength;
      dataPoints.RemoveRange(startIndex + 1, endIndex - startIndex - 1);

      for (int j = startIndex + 1; j < dataPoints.Count; j++)
      {
        dataPoints[j].UnmodifiedOdometer += jump;
        dataPoints[j].ModifiedOdometer = dataPoints[j].UnmodifiedOdometer;
        dataPoints[j].Position = Point3D.Undefined;
      }

      if (timeEstimate.Length >= 0.1)
      {
        //insert interpolation points
        List<TrolleyIMUDataPoint> interpolatedMeasurementPoints = InterpolateBetween(dataPoints[startIndex], dataPoints[startIndex + 1]).ToList();

        // Marks the segment so ApplyRectification skips it.
        timeEstimate.HasFreezePoints = true;

        // The end sample already carries its shifted odometer, so the inserted samples span the
        // widened gap.
        dataPoints.InsertRange(startIndex + 1, interpolatedMeasurementPoints);
      }
    }
  }

  /// <summary>
  /// resample during time jump
  /// </summary>
  private static IEnumerable<TrolleyIMUDataPoint> InterpolateBetween(TrolleyIMUDataPoint p1, TrolleyIMUDataPoint p2)
  {
    // Linear interpolation over odometer in 0.01 steps, excluding both ends. From odometer 10.00
    // to 10.05 it yields about 10.01 to 10.04; floating-point accumulation can change the count.
    LinearInterpolation interpol;

    {
      // for angles, we need to ensure we interpolate across +/-pi discontinuities
      double yaw1 = Angle.Normalize(Angle.FromRad(p1.Yaw), -Math.PI, Math.PI).Rad;
      double yaw2 = Angle.Normalize(Angle.FromRad(p2.Yaw), -Math.PI, Math.PI).Rad;
      if (yaw1 < -Math.PI / 2 && yaw2 > Math.PI / 2)
        yaw1 += 2 * Math.PI;
      else if (yaw2 < -Math.PI / 2 && yaw1 > Math.PI / 2)
        yaw2 += 2 * Math.PI;

      double[] xValuesLastN = new[] { p1.UnmodifiedOdometer, p2.UnmodifiedOdometer };
      // Column order is timestamp, roll, pitch, yaw, gauge, matching the indices read from
      // nodeValues below.
      double[,] yValuesLastN = new[,]  {
        { p1.TimeStamp, p1.Roll, p1.Pitch, yaw1, p1.Gauge },  //normalized Yaw
        { p2.TimeStamp, p2.Roll, p2.Pitch, yaw2, p2.Gauge }   //normalized Yaw
      };
      interpol = new LinearInterpolation(xValuesLastN, yValuesLastN);
    }


    double interpolOdo = p1.UnmodifiedOdometer + 0.01;
    while (interpolOdo < p2.UnmodifiedOdometer)
    {
      double[] nodeValues = interpol.Evaluate(interpolOdo);
      double roll = nodeValues[1];
      double pitch = nodeValues[2];
      double yaw = Angle.Normalize(Angle.FromRad(nodeValues[3]), -Math.PI, Math.PI).Rad;
      double gauge = nodeValues[4];

      yield return new TrolleyIMUDataPoint(nodeValues[0], interpolOdo, interpolOdo, gauge, roll, pitch, yaw);

      interpolOdo += 0.01;
    }
  }

  /// <summary>
  /// For each short, non-frozen segment, finds the first sample after the segment's start time. It
  /// builds a rotation between that sample's forward vector and the previous sample's, and applies
  /// it to every sample from there on, so rotations from successive segments stack. The search
  /// resumes at the last hit, so segments are expected in time order. An index of -1 or 0 has no
  /// predecessor and is skipped.
  /// </summary>
  private static void ApplyRectification(LevelingSegment[] segments, List<TrolleyIMUDataPoint> dataPoints)
  {
    int searchStart = 0;
    foreach (LevelingSegment segment in segments.Where(s => !s.HasFreezePoints && s.Length < 0.1))
    {
      double timeThreshold = segment.Start.TimestampSeconds;
      int index = dataPoints.FindIndex(searchStart, p => p.TimeStamp > timeThreshold);
      if (index > 0)
      {
        searchStart = index;
        Quaternion rotation = new Quaternion(dataPoints[index].Forward, dataPoints[index - 1].Forward);
        for (int d = index; d < dataPoints.Count; ++d)
        {
          dataPoints[d].RotateCoordinateSystem(rotation);
        }
      }
    }
  }

  /// <summary>
  /// Sample times are in seconds and leveling times in milliseconds, hence /1000. Leveling k
  /// corrects every sample before leveling k+1's first timestamp, and the last leveling corrects
  /// all remaining samples. With levelings starting at 5000 ms and 9000 ms, samples before 9 s get
  /// the first correction, including those before 5 s. The while loop can skip several levelings
  /// for one sample.
  /// </summary>
  public static void ApplyAccelerometerDrift(LevelingData[] levelingsAll, List<TrolleyIMUDataPoint> coordList, ProcessingTaskList taskList)
  {
    if (!taskList.AccelerometerPreprocessing)
    {
      if (coordList == null || levelingsAll == null || levelingsAll.Length == 0)
        return;
      int currentLevelingIdx = -1;
      var currentCorrectionStarttime = double.NegativeInfinity;
      var correctionRotation = Quaternion.Identity;
      foreach (TrolleyIMUDataPoint dataPoint in coordList)
      {
        while(dataPoint.TimeStamp >= currentCorrectionStarttime)
        {
          ++currentLevelingIdx;
          currentCorrectionStarttime = levelingsAll.Length > currentLevelingIdx + 1 ? levelingsAll[currentLevelingIdx + 1].FirstTimestampMs / 1000.0 : double.PositiveInfinity;
          correctionRotation = levelingsAll[currentLevelingIdx].GetDriftCorrectionWorldFrame();
        }
        dataPoint.RotateCoordinateSystem(correctionRotation);
      }

      // Progress and the done flag change only when the rotation ran. The early return leaves the
      // flag unset.
      taskList.Progress += 10;
      taskList.AccelerometerPreprocessing = true;
    }
  }

  private static void FixDirectionJumpsIfNecessary(List<TrolleyIMUDataPoint> dataPoints, ProcessingTaskList taskList, ProcessedImuPoint[] pois)
  {
    // Once reverse regions were removed earlier, only the linear forward trajectory is rebuilt.
    if (taskList.RemoveReverseDirveRegions)
    {
      IMUTrajectory.LinearForwardTrajectory(dataPoints);
      return;
    }

    double lastOdometer = pois[pois.Length - 1].OriginalTrolleyPoint.UnmodifiedOdometer;
    // Point odometers are captured before samples change and are capped at the last point's
    // original odometer. This lets the points be located again by odometer afterwards.
    var odos = pois.Select(p => Math.Min((p.CurrentTrolleyPoint ?? p.OriginalTrolleyPoint).UnmodifiedOdometer, lastOdometer)).ToArray();

    IMUTrajectory.RemoveReverseDriveRegions(dataPoints);

    var POIs = IMUTrajectory.GetPointsOfInterestByOdometer(dataPoints, odos);

    ProcessedImuPoint.ApplyTrolleyPoints(pois, POIs);

    taskList.RemoveReverseDirveRegions = true;

    IMUTrajectory.LinearForwardTrajectory(dataPoints);

    taskList.Progress = 20;
  }

  /// <summary>
  /// Matches each reference point, in timestamp order, to an endpoint by exact millisecond
  /// timestamp. No match throws InvalidDataException, and a matched point without a current trolley
  /// point throws ApplicationException.
  /// </summary>
  private static List<DistantReferencePoint> CalculateDistantReferencePoints(ProcessedImuPoint[] points, IList<IMUReferencePointInfo> referencePointInfoList)
  {
    var distantReferencePointList = new List<DistantReferencePoint>();

    foreach (IMUReferencePointInfo referencePointInfo in referencePointInfoList.OrderBy(x => x.TimeStampMs))
    {
      var point = points.FirstOrDefault(p => p.IsEndpoint && p.TimestampMillis == referencePointInfo.TimeStampMs);
      if (point == null)
        throw new InvalidDataException("ID: " + referencePointInfo.Id + " @TimeInMs " + referencePointInfo.TimeStampMs + " didn't match with any ML");

      TrolleyIMUDataPoint trolleyIMUPoint = point.CurrentTrolleyPoint;
      if (trolleyIMUPoint == null)
        throw new ApplicationException();

      var distantReferencePoint = new DistantReferencePoint(point.PointNumber, trolleyIMUPoint, referencePointInfo.Offset.Lateral, referencePointInfo.Offset.Station, referencePointInfo.Offset.Height, referencePointInfo.Coordinate, point.Inclination);
      distantReferencePointList.Add(distantReferencePoint);
    }

    return distantReferencePointList;
  }

  private static IMUCalibration CalibrateRollPitchIfNecessary(IList<TrolleyIMUDataPoint> dataPoints, IList<IMUMeasurementLineInfo> measurementLines, ProcessingTaskList taskList)
  {
    // Returns null when calibration already ran or no measurement lines exist, so ProcessingInput
    // then gets no calibration.
    if (taskList.CallibrateRollPitch)
    {
      return null;
    }

    if (measurementLines == null || !measurementLines.Any())
    {
      return null;
    }

    CalibrationData refCalData = measurementLines[0].CalibrationData;
    if(refCalData is null || refCalData.Status != CalibrationStatus.Valid)
    {
      throw new ArgumentException("No valid calibration survey data available for calibration. Please perform calibration survey first.");
    }

    // Only Side1.Roll is compared, within 1e-5, against the first line's calibration.
    foreach (IMUMeasurementLineInfo mlInfo in measurementLines)
    {
      if (Math.Abs(mlInfo.CalibrationData.Side1.Roll - refCalData.Side1.Roll) > 0.00001)
      {
        throw new InvalidOperationException(
          "Misfit caused by different calibration matrices on side 1 of different measurement lines.");
      }
    }

    var sensorCalibration = IMUCalibration.CalibrateRollPitch(refCalData);
    sensorCalibration.ApplyCorrections(dataPoints);
    taskList.CallibrateRollPitch = true;
    taskList.Progress = 40;
    return sensorCalibration;
  }
}
