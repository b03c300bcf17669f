/*
 * Creating a measurement through the base-class Init entry point writes a new database row,
 * because Init only forwards all thirty values unchanged to Insert in the persistence part of this
 * class.
 */
using AlneLor;
using System;

internal partial class TotalstationMeasurement2 : AlneLor.Data.Cylenix.TotalstationProfilerMeasurement, IIdentifiable
{
    #region Set

    /// <summary>
    /// Takes the same arguments in the same order as Insert; ids for the related equipment and
    /// weather objects are worked out inside Insert from whichever arguments implement
    /// IIdentifiable, and stay 0 for null or non-identifiable ones.
    /// </summary>
    public override void Init(Double chainage, Double globalChainage, String name, String code, Double east, Double north, Double elevation, Double refEast, Double refNorth,
                              Double refElevation, Double hz, Double v, Double sd, Double rawHz, Double rawV, Double orientationHz, Double deltaLateral, Double deltaHeight, Double gauge,
                              Double inclination, Double cantMeas, Double cantRef, DateTime timestamp, TargetOffsetOrigin originOffset, 
                              AlneLor.Data.Cylenix.Totalstation totalstation, AlneLor.Data.Cylenix.Calibration.TotalstationCalibration totalstationCalibration, AlneLor.Data.Cylenix.Tribrach tribrach, 
                              AlneLor.Data.Cylenix.Target target, AlneLor.Data.Cylenix.TrolleyOrientation trolleyOri, AlneLor.Data.Cylenix.Weather weather)
    {
        Insert(chainage, globalChainage, name, code, east, north, elevation, refEast, refNorth, refElevation, hz, v, sd, rawHz, rawV, orientationHz, deltaLateral, deltaHeight, gauge, 
               inclination, cantMeas, cantRef, timestamp, originOffset, totalstation, totalstationCalibration, tribrach, target, trolleyOri, weather);
    }

    #endregion
}
