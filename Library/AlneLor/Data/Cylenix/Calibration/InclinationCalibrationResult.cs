/*
 * Holds the outcome of one inclination calibration: serial, timestamp, old and new calibration,
 * the inclination read on side 1 and side 2, and the reference value, gauge, reference gauge and
 * cant base. Every value is set through the abstract Init. The copy overload forwards another
 * result's properties to it, and IsClone compares them.
 */
#nullable enable

using System;
using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Calibration;

public abstract class InclinationCalibrationResult
{
    public abstract string Serial { get; set; }

    public abstract DateTime Timestamp { get; set; }

    public abstract double CalibNew { get; set; }

    public abstract double CalibOld { get; set; }

    public abstract double InclinationSide1 { get; set; }

    public abstract double InclinationSide2 { get; set; }

    public abstract double ReferenceValue { get; set; }

    public abstract double Gauge { get; set; }

    public abstract double RefGauge { get; set; }

    public abstract double CantBase { get; set; }

    /// <summary>
    /// Arguments follow the property order. Because eight of them are double, the compiler will not
    /// catch a swapped pair.
    /// </summary>
    public abstract void Init(string serial, DateTime timestamp, double calibNew, double calibOld, double inclinationSide1,
        double inclinationSide2, double refValue, double gauge, double refGauge, double cantBase);

    public void Init(InclinationCalibrationResult calibResult)
    {
        // Forwards the properties in Init's parameter order, so a copy goes through the concrete
        // assignment logic.
        Init(calibResult.Serial, calibResult.Timestamp, calibResult.CalibNew, calibResult.CalibOld, calibResult.InclinationSide1,
            calibResult.InclinationSide2, calibResult.ReferenceValue, calibResult.Gauge, calibResult.RefGauge, calibResult.CantBase);
    }

    public bool IsClone(InclinationCalibrationResult result)
    {
        // Null gives false. Serial and Timestamp must match exactly, and each of the eight
        // doubles, including both side inclinations, must pass Constants.Values.IsEqual.
        return result != null && Serial.Equals(result.Serial) && Timestamp.Equals(result.Timestamp) &&
               Constants.Values.IsEqual(CalibNew, result.CalibNew) && Constants.Values.IsEqual(CalibOld, result.CalibOld) &&
               Constants.Values.IsEqual(InclinationSide1, result.InclinationSide1) && Constants.Values.IsEqual(InclinationSide2, result.InclinationSide2) &&
               Constants.Values.IsEqual(ReferenceValue, result.ReferenceValue) && Constants.Values.IsEqual(Gauge, result.Gauge) &&
               Constants.Values.IsEqual(CantBase, result.CantBase) && Constants.Values.IsEqual(RefGauge, result.RefGauge);
    }
}
