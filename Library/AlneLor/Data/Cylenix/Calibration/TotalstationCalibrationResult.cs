/*
 * Abstract total-station calibration result whose storage is left to derived classes. The abstract
 * Init sets serial, timestamp and thirteen doubles, the copy overload reads another instance's
 * properties and forwards them to that Init, and IsClone compares the two field by field.
 * TotalstationCalibration holds two such results, one vertical and one horizontal, yet its IsClone
 * skips both, so equality of those linked results has to be checked here directly.
 */
#nullable enable

using System;
using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Calibration;

public abstract class TotalstationCalibrationResult
{
    public abstract string Serial { get; set; }

    public abstract DateTime Timestamp { get; set; }

    public abstract double CalibNew { get; set; }

    public abstract double CalibOld { get; set; }

    public abstract double MeasureDistanceSide1 { get; set; }

    public abstract double MeasureDistanceSide2 { get; set; }

    /// <summary>
    /// Each side carries both a horizontal and a vertical angle. The properties list side one's
    /// pair before side two's, while Init places each pair after that side's distance.
    /// </summary>
    public abstract double MeasureHorAngleSide1 { get; set; }

    public abstract double MeasureVertAngleSide1 { get; set; }

    public abstract double MeasureHorAngleSide2 { get; set; }

    public abstract double MeasureVertAngleSide2 { get; set; }

    public abstract double InclinationSide1 { get; set; }

    public abstract double InclinationSide2 { get; set; }

    /// <summary>
    /// Gauge, RefGauge and CantBase come after the per-side groups at the end of Init. IsClone
    /// checks CantBase before RefGauge, which has no effect on the result.
    /// </summary>
    public abstract double Gauge { get; set; }

    public abstract double RefGauge { get; set; }

    public abstract double CantBase { get; set; }

    /// <summary>
    /// Parameters are grouped per side as distance, horizontal angle, vertical angle, inclination;
    /// keep this order when adding fields.
    /// </summary>
    public abstract void Init(string serial, DateTime timestamp, double calibNew, double calibOld, double measureDistance1,
        double measureHorAngle1, double measureVertAngle1, double inclination1, double measureDistance2, double measureHorAngle2,
        double measureVertAngle2, double inclination2, double gauge, double refGauge, double cantBase);

    /// <summary>
    /// Copies every field of the given result in the per-side order of the abstract Init.
    /// </summary>
    public void Init(TotalstationCalibrationResult calibResult)
    {
        // Every argument is evaluated before the abstract Init is entered, so passing this
        // instance copies its current values unchanged.
        Init(calibResult.Serial, calibResult.Timestamp, calibResult.CalibNew, calibResult.CalibOld, calibResult.MeasureDistanceSide1,
            calibResult.MeasureHorAngleSide1, calibResult.MeasureVertAngleSide1, calibResult.InclinationSide1,
            calibResult.MeasureDistanceSide2, calibResult.MeasureHorAngleSide2, calibResult.MeasureVertAngleSide2,
            calibResult.InclinationSide2, calibResult.Gauge, calibResult.RefGauge, calibResult.CantBase);
    }

    /// <summary>
    /// Returns false for null; all twelve doubles compare within the default tolerance, serial and
    /// timestamp exactly.
    /// </summary>
    public bool IsClone(TotalstationCalibrationResult result)
    {
        // Serial compares with ordinal, case-sensitive string equality, and Timestamp compares by
        // ticks alone, ignoring DateTimeKind. A single double outside tolerance makes the result
        // false, and evaluation stops at the first mismatch.
        return result != null && Serial.Equals(result.Serial) && Timestamp.Equals(result.Timestamp) &&
               Constants.Values.IsEqual(CalibNew, result.CalibNew) && Constants.Values.IsEqual(CalibOld, result.CalibOld) &&
               Constants.Values.IsEqual(MeasureDistanceSide1, result.MeasureDistanceSide1) &&
               Constants.Values.IsEqual(MeasureDistanceSide2, result.MeasureDistanceSide2) &&
               Constants.Values.IsEqual(MeasureHorAngleSide1, result.MeasureHorAngleSide1) &&
               Constants.Values.IsEqual(MeasureHorAngleSide2, result.MeasureHorAngleSide2) &&
               Constants.Values.IsEqual(MeasureVertAngleSide1, result.MeasureVertAngleSide1) &&
               Constants.Values.IsEqual(MeasureVertAngleSide2, result.MeasureVertAngleSide2) &&
               Constants.Values.IsEqual(InclinationSide1, result.InclinationSide1) && Constants.Values.IsEqual(InclinationSide2, result.InclinationSide2) &&
               Constants.Values.IsEqual(Gauge, result.Gauge) && Constants.Values.IsEqual(CantBase, result.CantBase) &&
               Constants.Values.IsEqual(RefGauge, result.RefGauge);
    }
}
