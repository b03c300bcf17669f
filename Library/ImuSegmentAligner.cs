/*
 * Chains separately recorded IMU segments into one continuous run. The constructor keeps the start
 * and stop points in input order and pairs each start point with the stop point before it, storing
 * a rotation and two odometer offsets under the start point's number. ApplyCorrections walks the
 * segments in order and applies to each the product of rotations and the sums of offsets from all
 * earlier joins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.VectorMath;

internal class ImuSegmentAligner
{
    /// <summary>
    /// ApplyCorrections expects these to alternate start, stop, start and so on, so the start of
    /// segment k sits at index 2k.
    /// </summary>
    private readonly List<MeasuredImuPoint> startStopPoints;

    private readonly Dictionary<string, Matrix3D> rotations;

    private readonly Dictionary<string, double> odometerOffsets;

    private readonly Dictionary<string, double> modifiedOdometerOffsets;

    public ImuSegmentAligner(IEnumerable<MeasuredImuPoint> imuPoints)
    {
        odometerOffsets = new Dictionary<string, double>();
        modifiedOdometerOffsets = new Dictionary<string, double>();
        startStopPoints = imuPoints.Where(t => t.Type == MeasurementPointType.StartPoint || t.Type == MeasurementPointType.StopPoint).ToList();
        rotations = new Dictionary<string, Matrix3D>();
        ComputeSegmentTransforms();
    }

    /// <summary>
    /// Each inner list is one segment, in start-point order. Nothing happens when no join was found
    /// or the list is null.
    /// </summary>
    public void ApplyCorrections(List<List<TrolleyIMUDataPoint>> list)
    {
        if (!rotations.Any() || list == null)
        {
            return;
        }

        var matrix3D = Matrix3D.Identity;
        double pos2 = 0.0;
        double pos = 0.0;
        for (int i = 0; i < list.Count; i++)
        {
            foreach (var t in list[i])
            {
                t.RotateCoordinates(matrix3D);
                t.ModifiedOdometer += pos;
                t.UnmodifiedOdometer += pos2;
            }

            if (i < list.Count - 1)
            {
                // Post-multiplying accumulates joins, so segment 2 gets R1*R2. If the first stop
                // reads 100 and the next start reads 0, segment 1's odometers gain 100.
                matrix3D *= rotations[startStopPoints[(i + 1) * 2].PointNo];
                pos2 += odometerOffsets[startStopPoints[(i + 1) * 2].PointNo];
                pos += modifiedOdometerOffsets[startStopPoints[(i + 1) * 2].PointNo];
            }
        }
    }

    private void ComputeSegmentTransforms()
    {
        MeasuredImuPoint measuredImuPoint = null;
        foreach (var measuredImuPoint2 in startStopPoints)
        {
            // A start point before any stop gets no entry. Each later start pairs with the most
            // recent stop.
            if (measuredImuPoint2.Type == MeasurementPointType.StopPoint)
            {
                measuredImuPoint = measuredImuPoint2;
            }
            else if (measuredImuPoint != null)
            {
                if (rotations.ContainsKey(measuredImuPoint2.PointNo))
                {
                    throw new System.IO.InvalidDataException(ResourceStrings.GetString(64726));
                }

                double num = measuredImuPoint.DirectionForward.Angle(measuredImuPoint2.DirectionForward);
                // The limit is in radians, about 9.7 degrees.
                if (num > 0.17)
                {
                    throw new System.IO.InvalidDataException(string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(64523), num * 180.0 / 3.1415926535897931, measuredImuPoint.PointNo, measuredImuPoint2.PointNo));
                }

                var value = RailAlignmentSolver.BuildRotationMatrix(measuredImuPoint2.DirectionForward, measuredImuPoint.DirectionForward);
                rotations.Add(measuredImuPoint2.PointNo, value);
                odometerOffsets.Add(measuredImuPoint2.PointNo, measuredImuPoint.Odometer - measuredImuPoint2.Odometer);
                modifiedOdometerOffsets.Add(measuredImuPoint2.PointNo, measuredImuPoint.IMUData.ModifiedOdometer - measuredImuPoint2.IMUData.ModifiedOdometer);
            }
        }
    }
}
