/*
 * Holds a total station's horizontal and vertical angle calibration with serial, timestamp and
 * separate result objects for V and Hz. All of these are set together through the abstract Init.
 */
#nullable enable

using System;
using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Calibration;

public abstract class TotalstationCalibration
{
    public abstract string Serial { get; set; }

    public abstract double CalibrationHorAngle { get; set; }

    public abstract double CalibrationVertAngle { get; set; }

    public abstract DateTime Timestamp { get; set; }

    public abstract TotalstationCalibrationResult CalibrationResultV { get; set; }

    public abstract TotalstationCalibrationResult CalibrationResultHz { get; set; }

    public abstract void Init(string serial, DateTime timestamp, double calibrationHorAngle, double calibrationVertAngle,
        TotalstationCalibrationResult calibResultV, TotalstationCalibrationResult calibResultHz);

    public bool IsClone(TotalstationCalibration tsCalib)
    {
        // Null gives false. Serial must match, and both angle calibrations must pass
        // Constants.Values.IsEqual. Timestamp and the two result objects are ignored, so those
        // differences do not prevent a match.
        if (tsCalib is not null)
        {
            if (Serial.Equals(tsCalib.Serial) && Constants.Values.IsEqual(CalibrationHorAngle, tsCalib.CalibrationHorAngle))
            {
                return Constants.Values.IsEqual(CalibrationVertAngle, tsCalib.CalibrationVertAngle);
            }

            return false;
        }

        return false;
    }
}
