using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.Devices.IMU.Processing.WithGnss;
using Brimeto.Rw.Core.IMU.Models.Config;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU
{
  /// <summary>
  /// Mechanical alignment compensation
  /// </summary>
  public class IMUCalibration
  {
    /// <summary>
    /// No calibration
    /// </summary>
    public static readonly IMUCalibration None = new IMUCalibration(0, 0, 0);

    private readonly double rollOffset;
    private readonly double pitchOffset;
    private readonly double yawOffset;

    private IMUCalibration(double roll, double pitch, double yaw)
    {
      rollOffset = roll;
      pitchOffset = pitch;
      yawOffset = yaw;
    }

    /// <summary>
    /// Mechanical roll offset in radians
    /// </summary>
    public double MechanicalRollOffset => rollOffset;

    /// <summary>
    /// Mechanical pitch offset in radians
    /// </summary>
    public double MechanicalPitchOffset => pitchOffset;

    /// <summary>
    /// Mechanical yaw offset in radians
    /// </summary>
    public double MechanicalYawOffset => yawOffset;

    /// <summary>
    /// Remove calibration offsets from imu data
    /// </summary>
    public void ApplyCorrections(IList<TrolleyIMUDataPoint> data)
    {
      // Exact comparison against zero is intended here. None and a partial calibration carry a
      // literal 0, and skipping that step leaves the data untouched.
      if (!MechanicalRollOffset.Equals(0))
        IMUTrajectory.RollCorrections(data, -MechanicalRollOffset);
      if (!MechanicalPitchOffset.Equals(0))
        //use negative sign because pitch is defined pitching downwards as positive
        IMUTrajectory.PitchCorrections(data, -MechanicalPitchOffset);
      // Any calibration with a nonzero yaw, including every result of CalibrateYaw, makes this
      // method throw.
      if (!MechanicalYawOffset.Equals(0))
        throw new NotSupportedException("todo");
    }

    public override string ToString()
    {
      if (MechanicalYawOffset.Equals(0) && MechanicalPitchOffset.Equals(0) && MechanicalRollOffset.Equals(0))
        return "[none]";
      // Offsets are stored in radians and shown in degrees with an explicit sign. Example: 0.01
      // rad prints as "+00.57°".
      return string.Format(CultureInfo.InvariantCulture, "Roll:{0:+00.00;-00.00}°, Pitch:{1:+00.00;-00.00}°, Yaw:{2:+00.00;-00.00}°", 
        MechanicalRollOffset * 180 / Math.PI,
        MechanicalPitchOffset * 180 / Math.PI,
        MechanicalYawOffset * 180 / Math.PI);
    }

    /// <summary>
    /// Creates a instance for correcting roll and pitch using calibration data.
    /// </summary>
    /// <param name="calibration">Observations from each calibration run.</param>
    public static IMUCalibration CalibrateRollPitch(CalibrationData calibration)
    {
      var rot = GetAxisOfRotation(CreateDifferenceRotationMatrix(calibration));
      //NOTE: we are counting on the fact that the axis is exactly vertical
      //this way we only need 2 parameters for calibration and the order of transforms doesn't matter.
      rot = rot.Normalize();
      // An eigenvector's sign is arbitrary, so the axis is flipped to point upward (Z >= 0) and
      // both runs give the same angle signs. If Z is exactly zero, Math.Sign returns 0 and the
      // vector collapses to zero.
      rot = Math.Sign(rot.Z) * rot;
      // X and Y are swapped and negated to map the rotation axis into the roll/pitch frame that
      // ToRollPitchAngles expects. For a vertical axis (0,0,1), both angles come out as zero.
      var diff = ToRollPitchAngles(new Vector3D(
          x: -rot.Y,
          y: -rot.X,
          z: rot.Z));
      // Yaw is fixed at 0 because the axis is assumed vertical. Only roll and pitch can be
      // recovered from that axis.
      return new IMUCalibration(diff[0], diff[1], 0);
    }

    /// <summary>
    /// Creates a instance for correcting yaw using calibration data.
    /// </summary>
    /// <param name="calibration">Observations from each calibration run.</param>
    public static IMUCalibration CalibrateYaw(CalibrationData calibration)
    {
      var rot = GetAxisOfRotation(CreateDifferenceRotationMatrix(calibration));
      // Only the horizontal direction of the axis is used. Roll and pitch are left at 0.
      var diff = GetHorizontalAngle(rot.Normalize());
      return new IMUCalibration(0, 0, diff);
    }

    private static Matrix3D CreateDifferenceRotationMatrix(CalibrationData calibration)
    {
      var m1 = TrolleyIMUDataPoint.ComputeRotationMatrix(
        calibration.Side1.Yaw,
        calibration.Side1.Pitch,
        calibration.Side1.Roll);
      var m2 = TrolleyIMUDataPoint.ComputeRotationMatrix(
        calibration.Side2.Yaw,
        calibration.Side2.Pitch,
        calibration.Side2.Roll);
      // The relative rotation between the two runs is m1^T * m2. Its axis is the one the trolley
      // was turned about between Side1 and Side2, so any tilt of that axis is read as a mounting
      // offset.
      return m1.Transpose() * m2;
    }

    /// <summary>
    /// Find rotational axis
    /// </summary>
    public static Vector3D GetAxisOfRotation(Matrix3D rot)
    {
      EigenVectorDecomposition s;
      try
      {
        s = new EigenVectorDecomposition(rot);
      }
      catch (Exception ex)
      {
        // The original exception type is dropped. Only its message is kept in the
        // InvalidDataException.
        throw new InvalidDataException("Computing rotational axis from rotation matrix failed:" + ex.Message);
      }
      var resultIndex = 0;
      var maxMetricResult = double.MaxValue;
      for (var eigenValueIndex = 0; eigenValueIndex < 3; eigenValueIndex++)
      {
        var metric = Math.Abs(s.GetRealEigenValue(eigenValueIndex) - 1d);
        // Written as "not greater" so that ties go to the later index, and so a NaN metric still
        // replaces the initial MaxValue. That NaN then fails the tolerance check further down.
        if (!(metric > maxMetricResult))
        {
          maxMetricResult = metric;
          resultIndex = eigenValueIndex;
        }
      }
      // Identity would accept a small tolerance here, yet the loop still picks the eigenvalue
      // nearest 1. If even that one is more than 1e-5 away, the matrix has no real eigenvalue of
      // 1, and the calibration input is rejected.
      if (maxMetricResult > 0.00001)
        throw new InvalidOperationException("No orientation delta... Error during calibration?");
      var eigenVector = s.GetEigenVector(resultIndex);
      return new Vector3D(eigenVector[0], eigenVector[1], eigenVector[2]);
    }

    //ordering in z,y,x
    //x = roll (positive is left to right, moving clock-wise)
    //y = pitch (positive upwards)
    //z = yaw (positive: counter-clockwise when view from top)
    internal static double[] ToRollPitchAngles(Vector3D v)
    {
      var angles = new double[2];

      var localV = v;

      // Pitch is the negated elevation of the axis out of the Y/Z plane. Example: v=(0.1,0,0.995)
      // gives atan2(0.1,0.995) ≈ 0.100 rad, so pitch ≈ -0.100.
      angles[1] = -Math.Atan2(localV.X, Math.Sqrt(localV.Z * localV.Z + localV.Y * localV.Y));

      // Roll is the lean of the axis in the Y/Z plane. Example: v=(0,0.05,0.9987) gives roll ≈
      // 0.050 rad.
      angles[0] = Math.Atan2(localV.Y, localV.Z);
      return angles;
    }

    private static double GetHorizontalAngle(Vector3D v)
    {
      return v.HorizontalAngle();
    }
  }

  /// <summary>
  /// Data required for data corrections.
  /// </summary>
  public sealed class IMUProcessorData
  {
    private readonly ImuProcessingResult _measurementLineList;
    private readonly GnssData _gnssData;

    /// <summary>
    /// Creates a processor (to derive an RW trajectory) from raw trolley iMu data.
    /// </summary>
    public static IMUProcessorData Prepare(double referenceGauge, double cantBase,
      IMUMeasurementLineInfo line, IEnumerable<TrolleyIMUDataPoint> imuData,
      IProgress<int> progressCallback, System.Threading.CancellationToken ct)
    {
      return Prepare(referenceGauge, cantBase,
        new[] { line }, imuData, progressCallback, ct);
    }

    /// <summary>
    /// Creates a processor (to derive an RW trajectory) from raw trolley iMu data.
    /// </summary>
    public static IMUProcessorData Prepare(double referenceGauge, double cantBase,
      IEnumerable<IMUMeasurementLineInfo> lines, IEnumerable<TrolleyIMUDataPoint> imuData,
      IProgress<int> progressCallback, System.Threading.CancellationToken ct)
    {
      // Both inputs are materialized once, so lazy sequences are not enumerated again later, and
      // so an empty input is caught before any processing starts.
      var data = imuData.ToList();
      if (data.Count == 0)
        throw new ArgumentException("imu data must not be empty");

      var pointArray = lines.ToArray();
      if (pointArray.Length == 0)
        throw new ArgumentException("no eligble line to evaluate");

      var measurementLineList = ImuProcessingResult.Create(data, pointArray, progressCallback, ct);
      
      // A cancelled preparation returns null rather than throwing, so callers must check for null.
      if (ct.IsCancellationRequested)
        return null;

      return new IMUProcessorData(referenceGauge, cantBase, pointArray, data, measurementLineList);
    }

    /// <summary>
    /// Create copy with the given GNSS data, but arrays remain the same.
    /// </summary>
    public IMUProcessorData WithGnss(GnssData gnssData)
    {
      // The lists, lines and processing result are shared with this instance, not copied. Changes
      // made through either object show up in both.
      return new IMUProcessorData(ReferenceGauge, CantBase, Lines, ImuData,
        _measurementLineList, gnssData)
      { StartStation = StartStation };
    }
    
    private IMUProcessorData(double gauge, double cantBase, IMUMeasurementLineInfo[] lines, List<TrolleyIMUDataPoint> imuData,
      ImuProcessingResult data, GnssData gnss = null)
    {
      _measurementLineList = data;
      ReferenceGauge = gauge;
      CantBase = cantBase;
      Lines = lines;
      ImuData = imuData;
      // GnssData is never null. GnssData.Empty stands in when no GNSS data is given.
      _gnssData = gnss ?? GnssData.Empty;
    }

    public double ReferenceGauge { get; }

    public double CantBase { get; }

    public IMUMeasurementLineInfo[] Lines { get; }

    public List<TrolleyIMUDataPoint> ImuData { get; }

    public double StartStation { get; set; }

    public GnssData GnssData => _gnssData;

    /// <summary>
    /// Create a deep copy that can be modified without changing the original object.
    /// </summary>
    public IMUProcessorData Copy()
    {
      var imuData = ImuData;
      var data = new List<TrolleyIMUDataPoint>(imuData.Count);
      // Each point is rebuilt together with its Position, so the copy's positions can be
      // recomputed without touching this instance.
      data.AddRange(imuData.Select(p => new TrolleyIMUDataPoint(p, p.Position)));
      var individualData = new ImuProcessingResult(_measurementLineList);
      // GNSS data is passed on, so the copy keeps the same GnssData.
      return new IMUProcessorData(ReferenceGauge, CantBase, Lines, data, individualData, _gnssData)
      { StartStation = StartStation };
    }

    /// <summary>
    /// Will evaluate the raw iMU data using the settings for this object.
    /// Evaluation does not affect the state, and is therefore interruptable.
    /// 
    /// This method can be used for "instant" preview of the manipulation settings, 
    /// and can be repeated multiple times.
    /// </summary>
    public IMUProcessorResult PreviewTrajectory(IMUProcessorSettings settings,
      IProgress<int> progressCallback, System.Threading.CancellationToken ct)
    {
      var calculationResult =
        IMUTrack.Create(ImuData, _measurementLineList.MeasuredPoints, 
          settings.IMUTrackPointMinDistance, ReferenceGauge, CantBase, 
          StartStation, progressCallback, ct);
      if (ct.IsCancellationRequested)
        return null;
      // A preview has no reference points, so the statistics come only from the measured lines.
      var statistics = GetStatistics(null);
      return new IMUProcessorResult(this, calculationResult, statistics, null);
    }

    public bool TryCreateDistantReferencePoint(IMUPointWithReferenceInfo imuRefPointInfo,
      out DistantReferencePoint drp)
    {
      if (imuRefPointInfo == null)
      {
        drp = null;
        return false;
      }

      var all = _measurementLineList ?? throw new InvalidOperationException();
      var imuPoints = all.MeasuredPoints;
      // A reference point must match both its timestamp and its point number. If it matches
      // neither, the method returns false instead of throwing.
      var imuIndex = Array.FindIndex(
        imuPoints, p => p.TimestampMs == imuRefPointInfo.TimestampMs 
                     && p.PointNo == imuRefPointInfo.Id);
      if (imuIndex < 0)
      {
        drp = null;
        return false;
      }
      var imuPoint = imuPoints[imuIndex];
      // The odometer array is indexed in parallel with MeasuredPoints.
      var offsetX = all.MeasuredOdometers[imuIndex];
      var trolleyData = imuPoint.IMUData;
      var localOffset = imuRefPointInfo.LocalOffset;
      drp = DistantReferencePoint.CreateFromVector(imuRefPointInfo.Id, trolleyData,
        localOffset, imuRefPointInfo.ReferencePoint,
        imuRefPointInfo.Inclination, offsetX);
      return true;
    }

    public bool TryCreateDistantReferencePointFromGnss(string ptNo, 
      out DistantReferencePoint drp)
    {
      // A GNSS point is usable only when the antenna offset is defined, because the offset is
      // needed to reduce the antenna position down to the track.
      if (!GnssData.MeasuredGnssPoints.TryGetValue(ptNo, out var gpsPoint) ||
          GnssData.AntennaOffset.IsUndefined)
      {
        drp = null;
        return false;
      }

      var referenceP = gpsPoint.Position;
      var associatedImuP = Lines.SelectMany(x=>x.Points)
        .Where(x=>x.Type == Brimeto.Rw.Core.IMU.Models.Measurements.MeasurementPointType.GNSSPoint)
        .FirstOrDefault(x => x.PointNo == ptNo);

      var usable =
        _measurementLineList.MeasuredPoints.Any(x => x.PointNo == ptNo);
      if (referenceP.IsUndefined || associatedImuP == null || !usable)
      {
        drp = null;
        return false;
      }

      var info = associatedImuP.ToReferencePointInfo(referenceP, GnssData.AntennaOffset);
      
      return (TryCreateDistantReferencePoint(info, out drp));
    }

    /// <summary>
    /// Evaluate iMU data and recompute the global trajectory alignment based on reference points.
    /// </summary>
    public IMUProcessorResult GlobalTrajectory(IMUProcessorSettings settings, 
      IList<DistantReferencePoint> distantReferencePoints,
      IProgress<int> progressCallback, System.Threading.CancellationToken ct)
    {
      // Recomputing global positions is only allowed on data that still starts at the origin. Data
      // that has already been repositioned would otherwise be transformed a second time.
      if (!IsZeroPositionData())
        throw new InvalidOperationException("Data has been modified by TSA");
      if (distantReferencePoints == null)
        throw new ArgumentNullException("distantReferencePoints may not be null");
      if (distantReferencePoints.Count == 0)
        throw new ArgumentNullException("distantReferencePoints may not be null");

      if (ct.IsCancellationRequested)
        return null;

      // Progress is split so that the reference-point solution reports 0–40 and track creation
      // reports 40–100.
      var subProgress = new Utils.Progress.ProgressStage(progressCallback, 0, 40);
      var referencePoints = new ReferencePointSet(distantReferencePoints);
      // This call rewrites ImuData positions in place. After it, IsZeroPositionData is false, so a
      // second GlobalTrajectory call on the same instance throws; use Copy first.
      referencePoints.RecomputePositionsGlobal(ImuData, subProgress, ct);
      if (ct.IsCancellationRequested)
        return null;
      
      subProgress = new Utils.Progress.ProgressStage(progressCallback, 40, 100);
      var calcResult = IMUTrack.Create(ImuData, _measurementLineList.MeasuredPoints, 
        settings.IMUTrackPointMinDistance, ReferenceGauge, CantBase, 
        StartStation, subProgress, ct);
      var statistics = GetStatistics(referencePoints);
      return ct.IsCancellationRequested ? null : 
        new IMUProcessorResult(this, calcResult, statistics, distantReferencePoints);
    }

    private bool IsZeroPositionData()
    {
      var imuData = ImuData;
      var position = imuData[0].Position;
      if (position.IsUndefined || _measurementLineList == null)
        return false;
      // The check compares the squared distance to the origin, so 1e-5 corresponds to about 3.2
      // mm.
      var sqDist = Point3D.SquaredDistance(position, default);
      return sqDist < 0.00001;
    }

    private IMUStatistics GetStatistics(ReferencePointSet alternativeData)
    {
      // ReSharper disable once ConvertIfStatementToNullCoalescingAssignment
      if (_measurementLineList == null)
        throw new InvalidOperationException();
      var linesStats = new IMULineStatistics(Matrix3D.Identity, 1, _measurementLineList.MeasuredPoints);
      var result = new IMUStatistics(ImuData, _measurementLineList.SampleRate,
        _measurementLineList.ImuCalibration,
        _measurementLineList.LevelingData.FirstOrDefault(), 
        linesStats, _measurementLineList.PointInfos,
        _measurementLineList.MeasuredPoints);
      if (alternativeData == null || alternativeData.Points.Length == 0)
        return result;
      // When reference points exist, their recomputed statistics replace the per-line statistics.
      result.LineStatistics.Clear();
      foreach (var s in alternativeData.RecomputeStatistics())
        result.LineStatistics.Add(s);
      return result;
    }
    
  }
}
