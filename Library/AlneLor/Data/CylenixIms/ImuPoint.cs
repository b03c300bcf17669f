/*
 * One point of the IMU trajectory on a MeasureLine: chainage, track azimuth, cant and reference
 * cant, inclination, gauge and odometer metres. It refers to the trolley, its orientation and
 * calibration, the IMU and its calibration, a MeasurePoint and a usage type.
 */
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.CylenixIms
{
    public abstract class ImuPoint : VelreRo
    {
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract double TrackAzimuth { get; set; }
        public abstract double Cant { get; set; }
        public abstract double RefCant { get; set; }
        public abstract double Inclination { get; set; }
        public abstract double Gauge { get; set; }
        public abstract double OdometerMeter { get; set; }
        public abstract Trolley Trolley { get; set; }
        public abstract TrolleyOrientation TrolleyOrientation { get; set; }
        public abstract TrolleyCalibration TrolleyCalibration { get; set; }
        public abstract Imu Imu { get; set; }
        public abstract ImuCalibrationResult ImuCalibration { get; set; }
        public abstract ImuPointUsageType PointUsageType { get; set; }
        public abstract MeasurePoint MeasurePoint { get; set; }
        public abstract void Delete();
        /// <summary>
        /// The timestamp is a long, as in Timestamp, not a DateTime. east, north and elevation are
        /// taken here, though this class declares no such properties. deltaLateral and deltaHeight
        /// sit between refCant and fTrackAzimuth, while their properties are declared after Init.
        /// </summary>
        public abstract void Init(MeasureLine line, double fChainage, double fGlobalChainage, double fEast, double fNorth, double fElevation, double fInclination, double fGauge, double fOdometerMeter, long nTimestamp, double cant, double refCant, double deltaLateral, double deltaHeight, double fTrackAzimuth, Trolley trolley, TrolleyOrientation trolleyOrientation, TrolleyCalibration trolleyCalibration, Imu imu, ImuCalibrationResult calibration, MeasurePoint measurepoint, ImuPointUsageType pUsageType);
        public abstract double DeltaLateral { get; set; }
        public abstract double DeltaHeight { get; set; }
        public abstract long Timestamp { get; set; }
    }
}
