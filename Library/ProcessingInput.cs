/*
 * Bundles the inputs for trajectory processing into one read-only value: measured points, point
 * infos, calibration, leveling sets, a factor and distant reference points.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.Devices.IMU;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.IMU.Models.Measurements;

internal struct ProcessingInput
{
    internal readonly List<IMUPointInfo> PointInfos;
    internal readonly List<MeasuredImuPoint> MeasuredPoints;
    internal readonly IMUCalibration Calibration;
    internal readonly double Factor;
    internal readonly List<DistantReferencePoint> ReferencePoints;
    internal readonly LevelingData[] LevelingSets;

    /// <summary>
    /// The fields only keep the given references, so the caller still shares these lists and this
    /// array, and changes to their contents show through this struct.
    /// </summary>
    internal ProcessingInput(List<MeasuredImuPoint> measuredPoints, List<IMUPointInfo> pointInfos,
        IMUCalibration calibration, LevelingData[] levelingSets, double factor,
        List<DistantReferencePoint> referencePoints)
    {
        PointInfos = pointInfos;
        Factor = factor;
        Calibration = calibration;
        MeasuredPoints = measuredPoints;
        ReferencePoints = referencePoints;
        LevelingSets = levelingSets;
    }
}
