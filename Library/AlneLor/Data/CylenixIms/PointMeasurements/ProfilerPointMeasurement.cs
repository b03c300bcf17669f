/*
 * Describes a point measured with a profiler: its alignment position (chainage and global
 * chainage), measured and reference-station coordinates, distance and angle, track values such as
 * gauge, inclination and cant, and the profiler, calibration and target used. Concrete subclasses
 * supply storage through the abstract properties and the many-argument Init. The class itself adds
 * only three things: the derived DeltaCant, the fixed measurement-type tag, and a copy Init that
 * sends every property of another instance through that abstract Init. Name, East, North and
 * Elevation are not declared here but are read from the inherited base.
 */
using System;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    public abstract class ProfilerPointMeasurement : PointMeasurement
    {
        #region Properties
        /// <summary>
        /// Chainage in featurecoded file.
        /// </summary>
        public abstract double Chainage { get; set; }

        /// <summary>
        /// Globale Chainage in featurecoded file.
        /// </summary>
        public abstract double GlobalChainage { get; set; }

        /// <summary>
        /// Punktkennung.
        /// </summary>
        public abstract string Code { get; set; }

        /// <summary>
        ///  Zeitstempel.
        /// </summary>
        public abstract DateTime Timestamp { get; set; }

        /// <summary>
        /// Messlaser.
        /// </summary>
        public abstract Profiler Profiler { get; set; }

        /// <summary>
        /// Kalibrierparameter des Profilers.
        /// </summary>
        public abstract ProfilerCalibration ProfilerCalibration { get; set; }

        /// <summary>
        /// Target.
        /// </summary>
        public abstract Target Target { get; set; }

        /// <summary>
        /// Distanz.
        /// </summary>
        public abstract double Distance { get; set; }

        /// <summary>
        /// Horizontalwinkel.
        /// </summary>
        public abstract double Angle { get; set; }

        /// <summary>
        /// Trolley-Ausrichtung.
        /// </summary>
        public abstract TrolleyOrientation TrolleyOri { get; set; }

        /// <summary>
        /// Rechtswert der Referenzsstation.
        /// </summary>
        public abstract double RefEast { get; set; }

        /// <summary>
        /// Hochwert der Referenzsstation (Northing).
        /// </summary>
        public abstract double RefNorth { get; set; }

        /// <summary>
        /// Höhe der Referenzsstation.
        /// </summary>
        public abstract double RefElevation { get; set; }

        /// <summary>
        /// Lateralabweichung.
        /// </summary>
        public abstract double DeltaLateral { get; set; }

        /// <summary>
        /// Höhendifferenz.
        /// </summary>
        public abstract double DeltaHeight { get; set; }

        /// <summary>
        /// Neigung.
        /// </summary>
        public abstract double Inclination { get; set; }

        /// <summary>
        /// Spurbreite.
        /// </summary>
        public abstract double Gauge { get; set; }

        /// <summary>
        /// Gemessene Überhöhung.
        /// </summary>
        public abstract double CantMeas { get; set; }

        /// <summary>
        /// Referenz-Überhöhung.
        /// </summary>
        public abstract double CantRef { get; set; }

        /// <summary>
        /// Worked out on every read from the two stored cant values, so it is never stored or
        /// passed to Init. For example, CantRef 0.150 and CantMeas 0.145 give 0.005, and the result
        /// turns negative whenever the measured cant exceeds the reference.
        /// </summary>
        public double DeltaCant { get { return this.CantRef - this.CantMeas; } }

        /// <summary>
        /// Constant tag, so a subclass reports Profiler unless it overrides this again; it has no
        /// setter and no Init parameter.
        /// </summary>
        public override ImuPointMeasurement MeasurementType { get { return ImuPointMeasurement.Profiler; } }

        public abstract TargetOffsetOrigin ProfilerOffsetOrigin { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Parameter order differs from the property declarations: the chainages come first, then
        /// name, code and coordinates, then reference coordinates. Most parameters are double, so
        /// swapping two of them still compiles. A new property must be added both here and in the
        /// copy Init below.
        /// </summary>
        public abstract void Init(
            double chainage,
            double globalChainage,
            string name,
            string code,
            double east,
            double north,
            double elevation,
            double refEast,
            double refNorth,
            double refElevation,
            double distance,
            double angle,
            double deltaLateral,
            double deltaHeight,
            double gauge,
            double inclination,
            double cantMeas,
            double cantRef,
            DateTime timestamp,
            TargetOffsetOrigin profilerOffsetOrigin,
            Profiler profiler,
            ProfilerCalibration profilerCalib,
            Target target,
            TrolleyOrientation trolleyOri
        );

        /// <summary>
        /// Copies another measurement by reading each of its properties and handing them to the
        /// abstract Init, so the copy is only as deep as the subclass's Init makes it. A null
        /// argument throws NullReferenceException on the first property read.
        /// </summary>
        public void Init(ProfilerPointMeasurement measurement)
        {
            // Arguments must match the abstract signature position by position; DeltaCant and
            // MeasurementType need none because both are derived.
            this.Init(
                measurement.Chainage,
                measurement.GlobalChainage,
                measurement.Name,
                measurement.Code,
                measurement.East,
                measurement.North,
                measurement.Elevation,
                measurement.RefEast,
                measurement.RefNorth,
                measurement.RefElevation,
                measurement.Distance,
                measurement.Angle,
                measurement.DeltaLateral,
                measurement.DeltaHeight,
                measurement.Gauge,
                measurement.Inclination,
                measurement.CantMeas,
                measurement.CantRef,
                measurement.Timestamp,
                measurement.ProfilerOffsetOrigin,
                measurement.Profiler,
                measurement.ProfilerCalibration,
                measurement.Target,
                measurement.TrolleyOri
            );
        }
        #endregion
    }
}
