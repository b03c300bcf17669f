/*
 * Holds one trolley's calibration: inclination sensor type and calibration, gauge calibration and
 * scale, odometer scale and OdometerTpm, a Changed flag, and links to the inclination, gauge and
 * odometer result objects. Concrete classes assign everything in the twelve-argument abstract
 * Init. The two concrete overloads route into it, one without results and one copying another
 * calibration. IsClone compares the numeric settings with an explicit tolerance argument. The
 * angle table is kept by the concrete class and reached through GetAngleTable and ClearAngleTable.
 */
#nullable enable

using System;
using System.Collections.Generic;
using AlneLor.TalvoDor;

namespace AlneLor.Data.Cylenix.Calibration;

public abstract class TrolleyCalibration
{
    public abstract string Serial { get; set; }

    /// <summary>
    /// There is no setter, so the timestamp can only be supplied through Init.
    /// </summary>
    public abstract DateTime Timestamp { get; }

    public abstract InclinationSensorType InclinationSensor { get; set; }

    public abstract double InclinationCalib { get; set; }

    public abstract double GaugeCalib { get; set; }

    public abstract double GaugeScale { get; set; }

    public abstract double OdometerScale { get; set; }

    public abstract double OdometerTpm { get; set; }

    public abstract bool Changed { get; set; }

    public abstract Trolley Trolley { get; set; }

    public abstract InclinationCalibrationResult InclinationSensorCalibrationResult { get; set; }

    public abstract GaugeCalibrationResult GaugeSensorCalibrationResult { get; set; }

    public abstract OdometerCalibrationResult OdometerSensorCalibrationResult { get; set; }

    /// <summary>
    /// Argument order differs from property order: gaugeScale comes before gaugeCalib. The
    /// overloads below follow this, and other callers must too.
    /// </summary>
    public abstract void Init(Trolley trolley, DateTime timestamp, InclinationSensorType incSensor, double incCalib, double gaugeScale,
        double gaugeCalib, double odometerScale, double odometerTpm, InclinationCalibrationResult inclinationSensorCalibrationResult,
        GaugeCalibrationResult gaugeSensorCalibrationResult, OdometerCalibrationResult odometerCalibrationResult, bool changed);

    public void Init(Trolley trolley, DateTime timestamp, InclinationSensorType incSensor, double incCalib, double gaugeScale,
        double gaugeCalib, double odometerScale, double odometerTpm, bool changed)
    {
        // Leaves all three result links null. The null! only silences the nullable warning, so
        // code reading these properties must handle null after this overload.
        Init(trolley, timestamp, incSensor, incCalib, gaugeScale, gaugeCalib, odometerScale, odometerTpm, null!, null!,
            null!, changed);
    }

    public void Init(TrolleyCalibration trolleyCalib)
    {
        // Passes the other calibration's result references straight to Init, along with its
        // Trolley, Timestamp and Changed flag.
        Init(trolleyCalib.Trolley, trolleyCalib.Timestamp, trolleyCalib.InclinationSensor, trolleyCalib.InclinationCalib,
            trolleyCalib.GaugeScale, trolleyCalib.GaugeCalib, trolleyCalib.OdometerScale, trolleyCalib.OdometerTpm,
            trolleyCalib.InclinationSensorCalibrationResult, trolleyCalib.GaugeSensorCalibrationResult,
            trolleyCalib.OdometerSensorCalibrationResult, trolleyCalib.Changed);
    }

    public bool IsClone(TrolleyCalibration calibration)
    {
        // Timestamp must match exactly before any value is checked. Serial, Trolley, the result
        // links and the angle table play no part in the comparison.
        if (calibration is not null && calibration.Timestamp.Equals(Timestamp))
        {
            // This value is passed as the third argument to every IsEqual call on the five
            // doubles, instead of the two-argument form used by the other calibration types.
            double val = 1E-05;
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(calibration.InclinationCalib, InclinationCalib, val) && AlneLor.TalvoDor.Constants.Values.IsEqual(calibration.GaugeScale, GaugeScale, val) &&
                AlneLor.TalvoDor.Constants.Values.IsEqual(calibration.GaugeCalib, GaugeCalib, val) &&
                AlneLor.TalvoDor.Constants.Values.IsEqual(calibration.OdometerScale, OdometerScale, val) && AlneLor.TalvoDor.Constants.Values.IsEqual(calibration.OdometerTpm, OdometerTpm, val) &&
                calibration.InclinationSensor == InclinationSensor)
            {
                // Even when every value matches, a differing Changed flag makes the two
                // calibrations not clones.
                return calibration.Changed == Changed;
            }

            return false;
        }

        return false;
    }

    public abstract List<TrolleyAngleRecord> GetAngleTable();

    public abstract void ClearAngleTable();
}
