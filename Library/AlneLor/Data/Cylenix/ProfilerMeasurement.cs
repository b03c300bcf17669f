/*
 * Declares the abstract profiler measurement taken at a track chainage. It holds the measured
 * distance and angle, reference coordinates and offsets, gauge, inclination, and measured versus
 * reference cant. It also holds the point's type, destination and rail height position, and the
 * profiler, trolley, target and calibration objects used. Name and the east, north and elevation
 * values come from VelreRo. A shorter Init and a copy Init both forward to the abstract one, and
 * DeltaCant is computed from the two cant values.
 */
using System;
using AlneLor.Data.Basic;
using AlneLor.Data.Basic.Interface;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.Cylenix {
    public abstract class ProfilerMeasurement : VelreRo, IChainage {
        public abstract double Chainage { get; set; }

        public abstract double GlobalChainage { get; set; }

        public abstract string Code { get; set; }

        public abstract DateTime Timestamp { get; set; }
        public abstract Profiler Profiler { get; set; }
        public abstract ProfilerCalibration ProfilerCalibration { get; set; }
        public abstract Target Target { get; set; }
        public abstract double Distance { get; set; }
        public abstract double Angle { get; set; }
        public abstract Trolley Trolley { get; set; }
        public abstract TrolleyCalibration TrolleyCalibration { get; set; }
        public abstract TrolleyOrientation TrolleyOri { get; set; }

        public abstract double RefEast { get; set; }
        
        public abstract double RefNorth { get; set; }

        public abstract double RefElevation { get; set; }

        public abstract double DeltaLateral { get; set; }

        public abstract double DeltaHeight { get; set; }
        
        public abstract double Inclination { get; set; }

        public abstract double Gauge { get; set; }

        public abstract double CantMeas { get; set; }
        
        public abstract double CantRef { get; set; }

        public abstract ProfilerPointType PointType { get; set; }
        public abstract double RefLateral { get; set; }
        public abstract double RefHeight { get; set; }
        public abstract double RefChainage { get; set; }
        public abstract TargetOffsetOrigin ProfilerOffsetOrigin { get; set; }
        public abstract ProfilerPointDestination PointDestination { get; set; }
        public abstract RailTrackPosition RailTrackHeightPosition { get; set; }


        /// <summary>
        /// Shorter initializer without reference chainage, lateral, height or point classification.
        /// Those three doubles are passed as 1e8 each, and PointType, PointDestination and
        /// RailTrackHeightPosition are passed as Unknown. profilerPlatformType fills the
        /// TargetOffsetOrigin slot, the same slot the copy overload fills from
        /// ProfilerOffsetOrigin.
        /// </summary>
        public void Init(double chainage, double globalChainage, string name, string code, double east, double north, double elevation,
                         double refEast, double refNorth, double refElevation,
                         double distance, double angle,
                         double deltaLateral, double deltaHeight,
                         double gauge, double inclination,
                         double cantMeas, double cantRef,

                         DateTime timestamp,
                         TargetOffsetOrigin profilerPlatformType,
                         Profiler profiler, ProfilerCalibration profilerCalib,
                         Target target,
                         Trolley trolley, TrolleyCalibration trolleyCalibration,
                         TrolleyOrientation trolleyOri) {
            this.Init(chainage, globalChainage, name, code, east, north, elevation,
                      refEast, refNorth, refElevation,
                      distance, angle, 
                      deltaLateral, deltaHeight, 
                      gauge, inclination, cantMeas, cantRef,
                      1e8, 1e8, 1e8,
                      timestamp,
                      profilerPlatformType,
                      ProfilerPointType.Unknown,
                      ProfilerPointDestination.Unknown,
                      RailTrackPosition.Unknown,
                      profiler, profilerCalib, target, trolley, trolleyCalibration, trolleyOri);
        }

        /// <summary>
        /// Full initializer. Its positional order differs from the property order: refChainage,
        /// refLateral, refHeight here against RefLateral, RefHeight, RefChainage as declared, and
        /// gauge before inclination. All are doubles, so a swap compiles and stores the wrong
        /// value.
        /// </summary>
        public abstract void Init(double chainage, double globalChainage, string name, string code, double east, double north, double elevation,
                         double refEast, double refNorth, double refElevation,
                         double distance, double angle,
                         double deltaLateral, double deltaHeight,
                         double gauge, double inclination,
                         double cantMeas, double cantRef,
                         double refChainage, double refLateral, double refHeight,

                         DateTime timestamp,
                         TargetOffsetOrigin profilerPlatformType,
                         ProfilerPointType pointType, ProfilerPointDestination profilerDestination, RailTrackPosition railTrackHeightPosition,
                         Profiler profiler, ProfilerCalibration profilerCalib,
                         Target target,
                         Trolley trolley, TrolleyCalibration trolleyCalibration,
                         TrolleyOrientation trolleyOri);

        public abstract void Delete();

        /// <summary>
        /// Reference minus measured cant. For example, CantRef 0.120 and CantMeas 0.115 give 0.005,
        /// which is positive because the measured cant is below the reference. It is computed on
        /// each read and never stored, so it always follows the two cant properties.
        /// </summary>
        public double DeltaCant {
            get { return this.CantRef - this.CantMeas; }
        }

        /// <summary>
        /// Copies every property declared here, plus Name, East, North and Elevation, from another
        /// measurement in the abstract Init's order. This keeps the source's RefChainage,
        /// RefLateral and RefHeight rather than the 1e8 values of the shorter overload. The source
        /// must not be null, and its related objects are passed on as references.
        /// </summary>
        public void Init(ProfilerMeasurement measurement) {
            this.Init(measurement.Chainage, measurement.GlobalChainage, measurement.Name, measurement.Code, measurement.East, measurement.North, measurement.Elevation,
                        measurement.RefEast, measurement.RefNorth, measurement.RefElevation,
                        measurement.Distance, measurement.Angle, 
                        measurement.DeltaLateral, measurement.DeltaHeight, 
                        measurement.Gauge, measurement.Inclination, 
                        measurement.CantMeas, measurement.CantRef,
                        measurement.RefChainage, measurement.RefLateral, measurement.RefHeight,
                        measurement.Timestamp, 
                        measurement.ProfilerOffsetOrigin,
                        measurement.PointType, measurement.PointDestination, measurement.RailTrackHeightPosition,
                        measurement.Profiler, measurement.ProfilerCalibration,
                        measurement.Target, 
                        measurement.Trolley, measurement.TrolleyCalibration, 
                        measurement.TrolleyOri);
        }
    }
}
