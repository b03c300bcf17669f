/*
 * Abstract profiler calibration result whose storage is left to derived classes. The abstract Init
 * sets all thirteen values, the copy overload reads another instance's properties and forwards
 * them to that Init, and IsClone compares the two field by field. ProfilerCalibration refers to
 * one such result through its CalibrationResult property, but its own IsClone ignores that link,
 * so comparing two owners never reaches the comparison here.
 */
#nullable enable

using System;
using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Calibration;

public abstract class ProfilerCalibrationResult
{
    public abstract string Serial { get; set; }

    public abstract DateTime Timestamp { get; set; }

    public abstract double CalibNew { get; set; }

    public abstract double CalibOld { get; set; }

    /// <summary>
    /// Side-one and side-two values are stored separately, but Init receives them interleaved per
    /// side. Because every parameter is a double, a swapped argument lands in the wrong property
    /// with no compile error.
    /// </summary>
    public abstract double MeasureDistanceSide1 { get; set; }

    public abstract double MeasureDistanceSide2 { get; set; }

    public abstract double MeasureAngleSide1 { get; set; }

    public abstract double MeasureAngleSide2 { get; set; }

    public abstract double InclinationSide1 { get; set; }

    public abstract double InclinationSide2 { get; set; }

    public abstract double Gauge { get; set; }

    public abstract double RefGauge { get; set; }

    public abstract double CantBase { get; set; }

    /// <summary>
    /// Parameters are grouped per side (distance, angle, inclination), unlike the property order,
    /// which lists both distances first.
    /// </summary>
    public abstract void Init(string serial, DateTime timestamp, double calibNew, double calibOld, double measureDistance1,
        double measureAngle1, double inclination1, double measureDistance2, double measureAngle2, double inclination2, double gauge,
        double refGauge, double cantBase);

    /// <summary>
    /// Copies every field of the given result; a null argument throws.
    /// </summary>
    public void Init(ProfilerCalibrationResult calibResult)
    {
        // All arguments are read before the abstract Init runs, so Init(this) re-applies the
        // current values rather than reading half-overwritten ones.
        Init(calibResult.Serial, calibResult.Timestamp, calibResult.CalibNew, calibResult.CalibOld, calibResult.MeasureDistanceSide1,
            calibResult.MeasureAngleSide1, calibResult.InclinationSide1, calibResult.MeasureDistanceSide2, calibResult.MeasureAngleSide2,
            calibResult.InclinationSide2, calibResult.Gauge, calibResult.RefGauge, calibResult.CantBase);
    }

    /// <summary>
    /// Returns false for null; every double compares within the default tolerance, and a null
    /// Serial on this instance throws.
    /// </summary>
    public bool IsClone(ProfilerCalibrationResult result)
    {
        // Serial uses ordinal string equality and Timestamp compares ticks only, so two timestamps
        // with equal ticks but different DateTimeKind still match. The chain stops at the first
        // mismatch.
        return result != null && Serial.Equals(result.Serial) && Timestamp.Equals(result.Timestamp) &&
               Constants.Values.IsEqual(CalibNew, result.CalibNew) && Constants.Values.IsEqual(CalibOld, result.CalibOld) &&
               Constants.Values.IsEqual(MeasureDistanceSide1, result.MeasureDistanceSide1) &&
               Constants.Values.IsEqual(MeasureDistanceSide2, result.MeasureDistanceSide2) &&
               Constants.Values.IsEqual(MeasureAngleSide1, result.MeasureAngleSide1) &&
               Constants.Values.IsEqual(MeasureAngleSide2, result.MeasureAngleSide2) &&
               Constants.Values.IsEqual(InclinationSide1, result.InclinationSide1) && Constants.Values.IsEqual(InclinationSide2, result.InclinationSide2) &&
               Constants.Values.IsEqual(Gauge, result.Gauge) && Constants.Values.IsEqual(CantBase, result.CantBase) &&
               Constants.Values.IsEqual(RefGauge, result.RefGauge);
    }
}
