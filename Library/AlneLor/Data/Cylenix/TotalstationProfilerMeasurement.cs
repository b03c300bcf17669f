/*
 * Declares the abstract profiler measurement taken with a total station. It holds Hz, V and raw
 * angles, the distance standard deviation, orientation Hz, reference coordinates, offsets, gauge,
 * inclination and cant. It also holds the instrument, calibration, tribrach, target, trolley
 * orientation and weather used. Name and the east, north and elevation values come from VelreRo. A
 * copy Init forwards to the single abstract Init, and DeltaCant is computed from the two cant
 * values.
 */
using System;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.Cylenix {
    public abstract class TotalstationProfilerMeasurement : VelreRo {

        public abstract double Chainage { get; set; }

        public abstract double GlobalChainage { get; set; }

        public abstract string Code { get; set; }

        public abstract DateTime Timestamp { get; set; }

        public abstract Tribrach Tribrach { get; set; }

        public abstract Totalstation TotalStation { get; set; }

        public abstract TotalstationCalibration TotalStationCalibration { get; set; }

        public abstract Target Target { get; set; }

        public abstract Weather Weather { get; set; }

        public abstract double DistanceStdDev { get; set; }

        public abstract double HorizontalAngle { get; set; }

        public abstract double VerticalAngle { get; set; }

        public abstract double RawHz { get; set; }

        public abstract double RawV { get; set; }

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

        public abstract double OrientationHz { get; set; }
        public abstract TargetOffsetOrigin TotalstationOffsetOrigin { get; set; }

        /// <summary>
        /// Full initializer. The angle group runs hz, v, sd, rawHz, rawV and then oriHz, the slot
        /// the copy overload fills from OrientationHz. All are doubles, so a reordering compiles
        /// and stores wrong values.
        /// </summary>
        public abstract void Init(double chainage, double globalChainage, string name, string code, double east, double north, double elevation,
                         double refEast, double refNorth, double refElevation,
                         double hz, double v, double sd, double rawHz, double rawV,
                         double oriHz,
                         double deltaLateral, double deltaHeight,
                         double gauge, double inclination,
                         double cantMeas, double cantRef,
                         DateTime timestamp,
                         TargetOffsetOrigin offsetOrigin,
                         Totalstation totalstation, TotalstationCalibration totalStationCalib,
                         Tribrach tribrach,
                         Target target,
                         TrolleyOrientation trolleyOri,
                         Weather weather);

        public abstract void Delete();

        /// <summary>
        /// Reference minus measured cant, as in ProfilerMeasurement. For example, CantRef 0.100 and
        /// CantMeas 0.104 give -0.004, which is negative when the measured cant exceeds the
        /// reference. It is computed on each read and never stored.
        /// </summary>
        public double DeltaCant {
            get { return this.CantRef - this.CantMeas; }
        }

        /// <summary>
        /// Copies every property declared here, plus Name and the VelreRo coordinates, from another
        /// measurement. The hz, v and sd slots are filled from HorizontalAngle, VerticalAngle and
        /// DistanceStdDev. The source must not be null.
        /// </summary>
        public void Init(TotalstationProfilerMeasurement measurement) {
            this.Init(measurement.Chainage, measurement.GlobalChainage, measurement.Name, measurement.Code, measurement.East, measurement.North, measurement.Elevation,
                      measurement.RefEast, measurement.RefNorth, measurement.RefElevation,
                      measurement.HorizontalAngle, measurement.VerticalAngle, measurement.DistanceStdDev, measurement.RawHz, measurement.RawV,
                      measurement.OrientationHz,
                      measurement.DeltaLateral, measurement.DeltaHeight,
                      measurement.Gauge, measurement.Inclination,
                      measurement.CantMeas, measurement.CantRef,
                      measurement.Timestamp,
                      measurement.TotalstationOffsetOrigin,
                      measurement.TotalStation, measurement.TotalStationCalibration,
                      measurement.Tribrach,
                      measurement.Target,
                      measurement.TrolleyOri,
                      measurement.Weather);
        }
    }
}
