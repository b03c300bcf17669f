using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Brimeto.Rw.Core.Devices.IMU;
using System;

/// <summary>
/// Aligns the segments between consecutive reference points of IMU data.
/// </summary>
internal class ImuRailAligner
{
  /// <summary>
  /// Working copies of the reference points.
  /// </summary>
  private readonly List<DistantReferencePoint> _observations;
  /// <summary>
  /// One rotation for each segment between consecutive reference points.
  /// </summary>
  private Matrix3D[] _matrices;
  /// <summary>
  /// One scale factor for each segment between consecutive reference points.
  /// </summary>
  private double[] _scales;
  /// <summary>
  /// Translation applied to all reference points.
  /// </summary>
  public Vector3D Translation;
  /// <summary>
  /// The reference points as passed in.
  /// </summary>
  private readonly List<DistantReferencePoint> _originalObservations;

  internal ImuRailAligner(List<DistantReferencePoint> observations)
  {
    _originalObservations = observations;
    // The working copies are moved and rotated during alignment, while statistics are built from
    // the untouched originals.
    _observations = observations.Select(o => o.CloneWithCopiedImuData()).ToList();
  }

  /// <summary>
  /// Aligns the reference points segment by segment.
  /// </summary>
  /// <param name="keepScale">If true, the stored scale of each segment stays 1, otherwise the solved scales are accumulated.</param>
  /// <param name="shareMotion">If true, the stored rotation of each segment stays the identity, otherwise the solved rotations are accumulated.</param>
  internal void Align(bool keepScale, bool shareMotion)
  {
    bool noError = _observations.Any();
    if (!noError)
      throw new InvalidDataException("No data loaded");
    // With one reference point there is no segment, so only Translation is set and the matrix and
    // scale arrays stay null.
    if (_observations.Count == 1)
    {
      SetToSinglePoint();
      return;
    }

    Translation = new Vector3D(0, 0, 0);
    // N reference points give N-1 segments, each with one rotation and one scale.
    _matrices = new Matrix3D[_observations.Count - 1];
    _scales = new double[_observations.Count - 1];

    Point3D _lastPos = _observations[0].GetIMULeftRailInnerEdge();

    for (int j = 0; j < _observations.Count - 1; j++)
    {
      int i = 0;
      var curCalibrationRotation = Matrix3D.Identity;
      var curCalibrationScale = 1.0;
      double residualError = Double.MaxValue;
      // Residuals are vectors from point j's inner edge to every later point, indexed so that
      // entry k belongs to point k+1.
      var residualErrors = GetResiduals(_observations, j);
      // Iterates until the summed residual of the segment's two end points is at most 0.0001, or
      // 20 passes are done.
      while (residualError > 0.0001 && i < 20)
      {
        var localizeRef = new DistantReferencePoint[] { _observations[j], _observations[j + 1] };
        Matrix3D localRot; double localScale; Vector3D localAbsoluteOffset;
        RailAlignmentSolver.Align(localizeRef, out localRot, out localScale, out localAbsoluteOffset);
        // Only the first segment applies the absolute offset, shifting all points and accumulating
        // it into Translation.
        if (j == 0)
        {
          foreach (var eachObservation in _observations) eachObservation.IMUData.Position += localAbsoluteOffset;
          Translation += localAbsoluteOffset;
        }
        // Rotating point j and every later point keeps the rest of the chain rigid relative to the
        // segment being solved.
        for (int index = j; index < _observations.Count; index++)
        {
          if (index == j)
          {
            Point3D _curPos = _observations[j].GetIMULeftRailInnerEdge();
            _observations[j].IMUData.RotateCoordinates(localRot);
            // For the first point, the change of the previously stored position under scale and
            // rotation is carried into the current position.
            if ((j == 0) && (_curPos.Distance(new Point3D(0, 0, 0)) > 0))
            {
              _curPos -= _lastPos;
              _lastPos = localScale * localRot * _lastPos;
              _curPos += _lastPos;
            }

            _observations[j].IMUData.Position = _curPos;
          }
          else
          {
            _observations[index].IMUData.RotateCoordinates(localRot);
            // The offsets to later points are scaled and rotated so they stay attached to point j.
            residualErrors[index - 1] = localScale * localRot * residualErrors[index - 1];
            _observations[index].IMUData.Position = _observations[j].GetIMULeftRailInnerEdge() + residualErrors[index - 1];
          }
        }
        // With shareMotion the identity is kept; otherwise each pass's rotation is applied after
        // the earlier ones.
        curCalibrationRotation = shareMotion ? curCalibrationRotation : localRot * curCalibrationRotation;
        curCalibrationScale = keepScale ? curCalibrationScale : curCalibrationScale * localScale;

        // determine residual error:
        i++;
        residualError = localizeRef.Sum(o => o.ResidualError.Length());
      }

      _matrices[j] = curCalibrationRotation;
      _scales[j] = curCalibrationScale;
    }
  }

  private void SetToSinglePoint()
  {
    Translation = (Vector3D)_observations.First().ReferencePoint;
  }

  /// <summary>
  /// Statistics of each line between consecutive reference points, or null for a single reference point.
  /// </summary>
  internal List<IMULineStatistics> GetLineStatistics()
  {
    if (_observations.Count == 1)
      return null;

    var result = new List<IMULineStatistics>();
    // One statistics entry per segment, each paired with the original points at both ends.
    for (int i = 0; i < _scales.Length; i++)
    {
      result.Add(new IMULineStatistics(_matrices[i], _scales[i],
        new DistantReferencePoint[] { _originalObservations[i], _originalObservations[i + 1] }));
    }
    return result;
  }

  /// <summary>
  /// Applies the rotations and scales of the aligned segments to each measurement of the data.
  /// </summary>
  /// <param name="data">The trolley data to correct.</param>
  /// <param name="offsets">The aligner holding the rotations and scales.</param>
  internal static void ApplyToTrolleyData(List<TrolleyIMUDataPoint> data, ImuRailAligner offsets)
  {
    // Fewer than two points leaves no matrices, so the data is not changed.
    if (offsets._observations.Count < 2) return;

    int i = 1;
    var targetMatrix = offsets._matrices[0];

    var previousScales = new List<double>();
    var nextScale = Double.NaN;
    foreach (var imuData in data)
    {
      double curPos = imuData.TimeStamp;
      double startPos = offsets._observations[i].IMUData.TimeStamp;
      // Data must be in timestamp order: passing a reference point's timestamp moves to the next
      // segment and composes its rotation onto the accumulated one.
      if (curPos > startPos)
      {
        // After the last reference point the final rotation is kept for all remaining data.
        if (i != offsets._observations.Count - 1)
        {
          targetMatrix = offsets._matrices[i] * targetMatrix;
          nextScale = Double.NaN;
          i++;
        }
      }
      // The first odometer value of each segment becomes a break point for later scaling.
      if (double.IsNaN(nextScale))
      {
        nextScale = offsets.CalcOdometer(previousScales, imuData.ModifiedOdometer);
        previousScales.Add(nextScale);
      }
      imuData.RotateCoordinates(targetMatrix);
      imuData.ModifiedOdometer = offsets.CalcOdometer(previousScales, imuData.ModifiedOdometer);

      // Positions become undefined because the rotations and scales leave earlier positions
      // inconsistent.
      imuData.Position = Point3D.Undefined;
    }
  }

  private double CalcOdometer(List<double> previousScales, double scaled)
  {
    int j = 0;
    foreach (var previousScale in previousScales)
    {
      // Scales the distance past each break point piecewise; for scale 1.01 and break 100, a
      // reading of 200 becomes 201.
      scaled = _scales[j] * (scaled - previousScale) + previousScale;
      j++;
    }
    return scaled;
  }

  private static List<Vector3D> GetResiduals(List<DistantReferencePoint> refs, int offsetToZero)
  {
    var result = new List<Vector3D>();
    for (int i = 0; i < refs.Count - 1; i++)
    {
      result.Add(new Vector3D(refs[offsetToZero].GetIMULeftRailInnerEdge(), refs[i + 1].GetIMULeftRailInnerEdge()));
    }
    return result;
  }
}
