/*
 * Describes a totalstation setup measured at a track position: chainage, track geometry with
 * gauge, inclination, gradient and cant, a set of X/Y/Z and rotation values each paired with a
 * sigma, plus scale, its sigma and a mean error rate. It also holds the totalstation, calibration,
 * tribrach and weather. Backsights and measure points are obtained through the two list methods,
 * and their own Init methods take a setup measurement as parent. This class implements only
 * DeltaCant and the measurement-type tag.
 */
using System;
using System.Collections.Generic;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    public abstract class TotalstationSetupMeasurement : PointMeasurement
    {
        #region Properties
        public abstract double Chainage { get; set; }

        public abstract double GlobalChainage { get; set; }

        public abstract string Code { get; set; }

        public abstract DateTime Timestamp { get; set; }

        public abstract Totalstation Totalstation { get; set; }

        public abstract Tribrach Tribrach { get; set; }

        public abstract TotalstationCalibration TotalstationCalibration { get; set; }

        public abstract Weather Weather { get; set; }

        public abstract double DeltaLateral { get; set; }
        public abstract double DeltaHeight { get; set; }
        public abstract double Inclination { get; set; }
        public abstract double Gradient { get; set; }
        public abstract double Gauge { get; set; }
        public abstract double CantMeas { get; set; }
        public abstract double CantRef { get; set; }
        /// <summary>
        /// Computed on every read as reference minus measured cant; CantRef 0.100 and CantMeas
        /// 0.090 give 0.010.
        /// </summary>
        public double DeltaCant
        {
            get { return this.CantRef - this.CantMeas; }
        }

        /// <summary>
        /// Constant tag; it has no setter and is not an Init parameter.
        /// </summary>
        public override ImuPointMeasurement MeasurementType
        {
            get
            {
                return ImuPointMeasurement.TotalstationSetupMeasurement;
            }
        }
        public abstract double X { get; set; }
        public abstract double Y { get; set; }
        public abstract double Z { get; set; }
        public abstract double RotX { get; set; }
        public abstract double RotY { get; set; }
        public abstract double RotZ { get; set; }
        public abstract double SigmaX { get; set; }
        public abstract double SigmaY { get; set; }
        public abstract double SigmaZ { get; set; }
        public abstract double SigmaRotX { get; set; }
        public abstract double SigmaRotY { get; set; }
        public abstract double SigmaRotZ { get; set; }
        public abstract double MeanErrorRate { get; set; }
        public abstract double Scale { get; set; }
        public abstract double SigmaScale { get; set; }

        #endregion

        #region Methods
        /// <summary>
        /// The list contents come from the subclass; the SetupBacksight and point types in this
        /// namespace take a setup measurement as parent in their Init.
        /// </summary>
        public abstract List<SetupBacksight> GetBacksights();

        public abstract List<TotalstationSetupMeasurementPoint> GetMeasurepoints();

        /// <summary>
        /// In this order, scale and sigmaScale come before meanErrorRate, unlike the property
        /// declarations. Nearly all parameters are double, so a swapped pair compiles unnoticed.
        /// </summary>
        public abstract void Init(
            double chainage,
            double globalChainage,
            string name,
            string code,
            double east,
            double north,
            double elevation,
            double deltaLateral,
            double deltaHeight,
            double gauge,
            double inclination,
            double gradient,
            double cantMeas,
            double cantRef,
            double x,
            double y,
            double z,
            double rotX,
            double rotY,
            double rotZ,
            double sigmaX,
            double sigmaY,
            double sigmaZ,
            double sigmaRotX,
            double sigmaRotY,
            double sigmaRotZ,
            double scale,
            double sigmaScale,
            double meanErrorRate,
            DateTime timestamp,
            Totalstation totalstation,
            TotalstationCalibration totalStationCalib,
            Tribrach tribrach,
            Weather weather
        );

        /// <summary>
        /// Unlike the profiler types, the copy Init is abstract here, so each subclass decides what
        /// is copied, including whether backsights and points come along.
        /// </summary>
        public abstract void Init(TotalstationSetupMeasurement measurement);
        #endregion
    }
}
