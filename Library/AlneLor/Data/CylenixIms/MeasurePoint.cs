/*
 * A point recorded in a survey, with reference coordinates, inclination, gauge and a raw odometer
 * count. It also holds the instruments and calibrations used, a PointMeasurement and a
 * GnssMeasurement. The four Init overloads come in pairs, with either a MeasureLine or a Job as
 * parent. One of each pair copies another point, and the other takes every value.
 */
using System;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.CylenixIms.PointMeasurements;

namespace AlneLor.Data.CylenixIms
{
    public abstract class MeasurePoint : VelreRo
    {
        public abstract string Code { get; set; }
        public abstract int PointId { get; set; }
        /// <summary>
        /// EmbeddedTS is a long kept beside the DateTime Timestamp, so a point carries two time
        /// values.
        /// </summary>
        public abstract long EmbeddedTS { get; set; }
        public abstract DateTime Timestamp { get; set; }
        public abstract ImuPointType PointType { get; set; }
        public abstract double RefEast { get; set; }
        public abstract double RefNorth { get; set; }
        public abstract double RefElevation { get; set; }
        public abstract double Inclination { get; set; }
        public abstract double Gauge { get; set; }
        /// <summary>
        /// The odometer is a raw int count, unlike the double odometer values of ImuPoint.
        /// </summary>
        public abstract int OdometerRaw { get; set; }
        public abstract PointMeasurement Measurement { get; set; }
        public abstract TrolleyAdapterPosition TrolleyAdapterPosition { get; set; }
        public abstract Trolley Trolley { get; set; }
        public abstract TrolleyOrientation TrolleyOrientation { get; set; }
        public abstract TrolleyCalibration TrolleyCalibration { get; set; }
        public abstract Imu Imu { get; set; }
        public abstract ImuCalibrationResult ImuCalibration { get; set; }
        public abstract bool Disabled { get; set; }
        public abstract bool IsChordPoint { get; set; }
        public abstract GnssMeasurement GnssMeasurement { get; set; }
        public abstract void Delete();
        public abstract void Init(MeasureLine line, MeasurePoint point);
        public abstract void Init(Job job, MeasurePoint point);
        /// <summary>
        /// After line, the values run in a fixed positional order. pointType comes first, then name
        /// and code, with coordinates before reference coordinates. The two measurements come
        /// before the adapter position and instruments, and timestamp is last.
        /// </summary>
        public abstract void Init(MeasureLine line, ImuPointType pointType, string name, string code, int pointId, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double inclination, double gauge, int odometer, PointMeasurement measurement, GnssMeasurement gnssMeasurement, TrolleyAdapterPosition adapterPosition, Trolley trolley, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalibration, Imu imu, ImuCalibrationResult imuCalibration, long embeddedTS, bool isChordPoint, DateTime timestamp);
        public abstract void Init(Job job, ImuPointType pointType, string name, string code, int pointId, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double inclination, double gauge, int odometer, PointMeasurement measurement, GnssMeasurement gnssMeasurement, TrolleyAdapterPosition adapterPosition, Trolley trolley, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalibration, Imu imu, ImuCalibrationResult imuCalibration, long embeddedTS, bool isChordPoint, DateTime timestamp);
    }
}
