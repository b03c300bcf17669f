/*
 * Declares an abstract calibration store and the abstract measurement record that goes with it,
 * and leaves all storage to concrete subclasses. Callers get fresh objects from the Create methods
 * and fill them through each type's own Init. They reach stored items through the list properties,
 * so the concrete code decides where objects live. MeasurementRecord adds two concrete helpers on
 * top of its abstract properties. CopyFrom sends every value through Init, and IsClone compares
 * two records field by field.
 */
#nullable enable

using System;
using System.Collections.Generic;
using AlneLor;
using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Cylenix.Calibration
{
    /// <summary>
    /// Works as a factory and a registry. Each Create method returns a new instance of the concrete
    /// type that matches this store. The list properties hand out the stored List&lt;T&gt; objects
    /// directly, so callers can read them or add to them.
    /// </summary>
    public abstract class CalibrationData
    {
        /// <summary>
        /// Measurement records are internal, so only code in this assembly can create them or list
        /// them through GetMeasurements.
        /// </summary>
        internal abstract MeasurementRecord CreateMeasurementRecord();

        internal abstract List<MeasurementRecord> GetMeasurements();

        public abstract ProfilerCalibration CreateProfilerCalibration();

        public abstract TrolleyCalibration CreateTrolleyCalibration();

        public abstract TotalstationCalibration CreateTotalstationCalibration();

        public abstract ImuCalibrationResult CreateImuCalibrationResult();

        public abstract InclinationCalibrationResult CreateInclinationCalibrationResult();

        public abstract GaugeCalibrationResult CreateGaugeCalibrationResult();

        public abstract TotalstationCalibrationResult CreateTotalstationCalibrationResult();

        public abstract ProfilerCalibrationResult CreateProfilerCalibrationResult();

        public abstract TrolleyAngleRecord CreateTrolleyAngleRecord();

        public abstract List<TrolleyCalibration> TrolleyCalibrationList { get; }

        public abstract List<ProfilerCalibration> ProfilerCalibrationList { get; }

        public abstract List<TotalstationCalibration> TotalstationCalibrationList { get; }

        public abstract List<InclinationCalibrationResult> InclinationCalibrationResults { get; }

        public abstract List<GaugeCalibrationResult> GaugeCalibrationResults { get; }

        public abstract List<ImuCalibrationResult> ImuCalibrationResults { get; }

        /// <summary>
        /// Odometer results can be listed here, but this class has no Create method for them,
        /// unlike the other result kinds.
        /// </summary>
        public abstract List<OdometerCalibrationResult> OdometerCalibrationResults { get; }

        public abstract List<ProfilerCalibrationResult> ProfilerCalibrationResults { get; }

        public abstract List<TotalstationCalibrationResult> TotalstationCalibrationResults { get; }

        /// <summary>
        /// Takes a data array and an angle array, which match the Data and Angle values of
        /// TrolleyAngleRecord, along with the trolley calibration they belong to. How they are
        /// turned into stored entries is left to the concrete class.
        /// </summary>
        public abstract void CreateAngleTableCalibration(double[] data, double[] angle, TrolleyCalibration calibration);
    }
}

/// <summary>
/// Stores one measurement as flat values: sensor kind, time, serial and comment, old and new
/// calibration, scale, reference and gauge values, and distance, angle, inclination and time for
/// side 1 and side 2.
/// </summary>
internal abstract class MeasurementRecord
{
    public abstract SensorType SensorKind { get; set; }

    public abstract DateTime Timestamp { get; set; }

    public abstract string Serial { get; set; }

    public abstract string Comment { get; set; }

    public abstract double CalibNew { get; set; }

    public abstract double CalibOld { get; set; }

    public abstract double Scale { get; set; }

    public abstract double ReferenceValue { get; set; }

    public abstract double Gauge { get; set; }

    public abstract double RefGauge { get; set; }

    public abstract double CantBase { get; set; }

    public abstract double MeasureDistanceSide1 { get; set; }

    public abstract double MeasureAngleSide1 { get; set; }

    public abstract double InclinationSide1 { get; set; }

    public abstract double MeasureDistanceSide2 { get; set; }

    public abstract double MeasureAngleSide2 { get; set; }

    public abstract double InclinationSide2 { get; set; }

    public abstract int TimeSide1 { get; set; }

    public abstract int TimeSide2 { get; set; }

    /// <summary>
    /// Concrete classes assign all 19 properties in this one method, and CopyFrom depends on it.
    /// Adding a property therefore means extending this signature, CopyFrom and IsClone together.
    /// </summary>
    public abstract void Init(SensorType sensorKind, DateTime timestamp, string serial, string comment, double calibNew, double calibOld,
        double scale, double referenceValue, double gauge, double refGauge, double cantBase, double measureDistanceSide1,
        double measureAngleSide1, double inclinationSide1, double measureDistanceSide2, double measureAngleSide2,
        double inclinationSide2, int timeSide1, int timeSide2);

    public void CopyFrom(MeasurementRecord other)
    {
        // The arguments are positional and mostly double, so swapping two of them still compiles.
        // This order must follow Init's parameter list exactly.
        Init(other.SensorKind, other.Timestamp, other.Serial, other.Comment, other.CalibNew, other.CalibOld, other.Scale,
            other.ReferenceValue, other.Gauge, other.RefGauge, other.CantBase, other.MeasureDistanceSide1, other.MeasureAngleSide1,
            other.InclinationSide1, other.MeasureDistanceSide2, other.MeasureAngleSide2, other.InclinationSide2, other.TimeSide1,
            other.TimeSide2);
    }

    public bool IsClone(MeasurementRecord other)
    {
        // A null argument is reported as not a clone instead of throwing.
        if (other == null)
        {
            return false;
        }

        // Strings are compared with string.Equals, which is ordinal and case-sensitive, and
        // DateTime.Equals compares ticks. Doubles go through Constants.Values.IsEqual, and the two
        // int times must match exactly. For example, two records that differ only in TimeSide2, 10
        // against 11, give false.
        if (SensorKind == other.SensorKind && Timestamp.Equals(other.Timestamp) && Serial.Equals(other.Serial) && Comment.Equals(other.Comment) &&
            Constants.Values.IsEqual(CalibNew, other.CalibNew) && Constants.Values.IsEqual(CalibOld, other.CalibOld) &&
            Constants.Values.IsEqual(Scale, other.Scale) && Constants.Values.IsEqual(ReferenceValue, other.ReferenceValue) &&
            Constants.Values.IsEqual(Gauge, other.Gauge) && Constants.Values.IsEqual(RefGauge, other.RefGauge) &&
            Constants.Values.IsEqual(CantBase, other.CantBase) && Constants.Values.IsEqual(MeasureDistanceSide1, other.MeasureDistanceSide1) &&
            Constants.Values.IsEqual(MeasureAngleSide1, other.MeasureAngleSide1) && Constants.Values.IsEqual(InclinationSide1, other.InclinationSide1) &&
            Constants.Values.IsEqual(MeasureDistanceSide2, other.MeasureDistanceSide2) && Constants.Values.IsEqual(MeasureAngleSide2, other.MeasureAngleSide2) &&
            Constants.Values.IsEqual(InclinationSide2, other.InclinationSide2) && TimeSide1 == other.TimeSide1 && TimeSide2 == other.TimeSide2)
        {
            return true;
        }

        return false;
    }
}
