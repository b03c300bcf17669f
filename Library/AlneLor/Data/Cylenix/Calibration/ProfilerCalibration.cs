/*
 * Ties a profiler serial and a calibration value to a timestamp and a result object. All four are
 * set through the abstract Init.
 */
#nullable enable

using System;
using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Calibration;

public abstract class ProfilerCalibration
{
    public abstract string Serial { get; set; }

    public abstract double Calibration { get; set; }

    public abstract DateTime Timestamp { get; set; }

    public abstract ProfilerCalibrationResult CalibrationResult { get; set; }

    public abstract void Init(string serial, DateTime timestamp, double calibration, ProfilerCalibrationResult calibResult);

    public bool IsClone(ProfilerCalibration profCalib)
    {
        // Only Serial and Calibration decide the result. Timestamp and CalibrationResult are not
        // compared, so entries that differ only in those still count as clones.
        if (profCalib is not null)
        {
            if (Serial.Equals(profCalib.Serial))
            {
                return Constants.Values.IsEqual(this.Calibration, profCalib.Calibration);
            }

            return false;
        }

        return false;
    }
}
