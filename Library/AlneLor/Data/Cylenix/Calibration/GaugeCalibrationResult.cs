/*
 * Holds the outcome of one gauge calibration: serial, timestamp, old and new calibration, scale,
 * reference value, gauge, reference gauge and cant base. Concrete classes assign all of these in
 * the abstract Init. The copy overload and IsClone are built on these properties.
 */
#nullable enable

using System;
using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Calibration;

public abstract class GaugeCalibrationResult
{
    public abstract string Serial { get; set; }

    public abstract DateTime Timestamp { get; set; }

    public abstract double CalibNew { get; set; }

    public abstract double CalibOld { get; set; }

    public abstract double Scale { get; set; }

    public abstract double ReferenceValue { get; set; }

    public abstract double Gauge { get; set; }

    public abstract double RefGauge { get; set; }

    public abstract double CantBase { get; set; }

    /// <summary>
    /// Note the order here: scale, gauge, then refValue. The properties are declared with
    /// ReferenceValue before Gauge, so callers must follow this parameter list rather than the
    /// property order.
    /// </summary>
    public abstract void Init(string serial, DateTime timestamp, double calibNew, double calibOld, double scale, double gauge,
        double refValue, double refGauge, double cantBase);

    public void Init(GaugeCalibrationResult calibResult)
    {
        Init(calibResult.Serial, calibResult.Timestamp, calibResult.CalibNew, calibResult.CalibOld, calibResult.Scale,
            calibResult.Gauge, calibResult.ReferenceValue, calibResult.RefGauge, calibResult.CantBase);
    }

    public bool IsClone(GaugeCalibrationResult result)
    {
        // Null gives false. Serial and Timestamp must match exactly, and each of the seven doubles
        // must pass Constants.Values.IsEqual.
        return result != null && Serial.Equals(result.Serial) && Timestamp.Equals(result.Timestamp) &&
               Constants.Values.IsEqual(CalibNew, result.CalibNew) && Constants.Values.IsEqual(CalibOld, result.CalibOld) &&
               Constants.Values.IsEqual(Scale, result.Scale) && Constants.Values.IsEqual(ReferenceValue, result.ReferenceValue) &&
               Constants.Values.IsEqual(Gauge, result.Gauge) && Constants.Values.IsEqual(CantBase, result.CantBase) &&
               Constants.Values.IsEqual(RefGauge, result.RefGauge);
    }
}
