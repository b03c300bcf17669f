/*
 * Holds an odometer calibration outcome as serial, timestamp and old and new calibration. It is
 * set through the abstract Init, copied by forwarding another result's properties, and compared in
 * IsClone.
 */
#nullable enable

using System;
using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Calibration;

public abstract class OdometerCalibrationResult
{
    public abstract string Serial { get; set; }

    public abstract DateTime Timestamp { get; set; }

    public abstract double CalibNew { get; set; }

    public abstract double CalibOld { get; set; }

    public abstract void Init(string serial, DateTime timestamp, double calibNew, double calibOld);

    public void Init(OdometerCalibrationResult calibResult)
    {
        Init(calibResult.Serial, calibResult.Timestamp, calibResult.CalibNew, calibResult.CalibOld);
    }

    public bool IsClone(OdometerCalibrationResult result)
    {
        // Null gives false. Serial and Timestamp must match exactly, and both calibration values
        // go through Constants.Values.IsEqual.
        return result != null && Serial.Equals(result.Serial) && Timestamp.Equals(result.Timestamp) &&
               Constants.Values.IsEqual(CalibNew, result.CalibNew) && Constants.Values.IsEqual(CalibOld, result.CalibOld);
    }
}
