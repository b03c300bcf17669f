/*
 * Describes a point measured by a totalstation-based profiler: its alignment position, measured
 * and reference-station coordinates, corrected and raw Hz/V angles with slope distance and
 * orientation, and track values such as gauge, inclination and cant. It also carries the
 * totalstation, its calibration, tribrach, target, weather and trolley orientation. Concrete
 * subclasses provide storage through the abstract properties and the many-argument Init. This
 * class adds the derived DeltaCant, a fixed measurement-type tag, and a copy Init that sends every
 * property of another instance through that abstract Init. Name, East, North and Elevation are
 * inherited rather than declared here.
 */
using System;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    public abstract class TotalstationProfilerPointMeasurement : PointMeasurement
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
        /// Tachymeter
        /// </summary>
        public abstract Totalstation Totalstation { get; set; }

        /// <summary>
        /// Equipment item held next to Totalstation and TotalstationCalibration; Init receives it
        /// after the calibration and before the target.
        /// </summary>
        public abstract Tribrach Tribrach { get; set; }

        /// <summary>
        /// Kalibrierdaten des Tachymeter inklusive Messkopf.
        /// </summary>
        public abstract TotalstationCalibration TotalstationCalibration { get; set; }

        /// <summary>
        /// Target.
        /// </summary>
        public abstract Target Target { get; set; }

        /// <summary>
        /// Wetter.
        /// </summary>
        public abstract Weather Weather { get; set; }

        /// <summary>
        /// Schräge Entfernung.
        /// </summary>
        public abstract double Sd { get; set; }

        /// <summary>
        /// Horizontalwinkel.
        /// </summary>
        public abstract double Hz { get; set; }

        /// <summary>
        /// Zenitwinkel.
        /// </summary>
        public abstract double V { get; set; }

        /// <summary>
        /// Horizontalwinkel roh.
        /// </summary>
        public abstract double RawHz { get; set; }

        /// <summary>
        /// Zenitwinkel roh
        /// </summary>
        public abstract double RawV { get; set; }

        /// <summary>
        /// Tachymeter-Orientierung.
        /// </summary>
        public abstract double OrientationHz { get; set; }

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
        /// Höhenunterschied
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
        /// Derived on each read, never stored and not an Init parameter.
        /// </summary>
        public double DeltaCant
        {
            // Reference minus measured: CantRef 0.120 and CantMeas 0.125 give -0.005, so a
            // negative value means the measured cant exceeds the reference.
            get { return this.CantRef - this.CantMeas; }
        }

        /// <summary>
        /// Fixed tag returned by the getter, so a subclass reports TotalStationProfilerMeasurement
        /// unless it overrides this again.
        /// </summary>
        public override ImuPointMeasurement MeasurementType
        {
            get
            {
                return ImuPointMeasurement.TotalStationProfilerMeasurement;
            }
        }

        /// <summary>
        /// Set through Init right after the timestamp and ahead of the equipment objects.
        /// </summary>
        public abstract TargetOffsetOrigin TotalstationOffsetOrigin { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// The angle block runs hz, v, sd, rawHz, rawV, then oriHz, which fills OrientationHz. All
        /// of these are double, as are the coordinate and track values around them, so a swapped
        /// pair compiles unnoticed. Any property added to the class must also be added here and to
        /// the copy Init.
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
            double hz,
            double v,
            double sd,
            double rawHz,
            double rawV,
            double oriHz,
            double deltaLateral,
            double deltaHeight,
            double gauge,
            double inclination,
            double cantMeas,
            double cantRef,
            DateTime timestamp,
            TargetOffsetOrigin totalstationOffsetOrigin,
            Totalstation totalstation,
            TotalstationCalibration totalStationCalib,
            Tribrach tribrach,
            Target target,
            TrolleyOrientation trolleyOri,
            Weather weather
        );

        /// <summary>
        /// Copies another measurement by reading each property and passing it to the abstract Init,
        /// so the depth of the copy is decided by the subclass's Init. A null argument throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public void Init(TotalstationProfilerPointMeasurement measurement)
        {
            // Order must follow the abstract signature exactly; DeltaCant and MeasurementType are
            // derived and therefore not passed.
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
                measurement.Hz,
                measurement.V,
                measurement.Sd,
                measurement.RawHz,
                measurement.RawV,
                measurement.OrientationHz,
                measurement.DeltaLateral,
                measurement.DeltaHeight,
                measurement.Gauge,
                measurement.Inclination,
                measurement.CantMeas,
                measurement.CantRef,
                measurement.Timestamp,
                measurement.TotalstationOffsetOrigin,
                measurement.Totalstation,
                measurement.TotalstationCalibration,
                measurement.Tribrach,
                measurement.Target,
                measurement.TrolleyOri,
                measurement.Weather
            );
        }
        #endregion
    }
}
