/*
 * The state of one fix point within a ResultProject: the measure line it lies on, how it was
 * measured and whether it enters the final calculation. It also holds the odometer scale, the
 * offsets, the IMU calibration date and the fit method recorded for it.
 */
using System;

namespace AlneLor.Data.CylenixIms
{
    public abstract class ImsResultFixPointStatus
    {
        /// <summary>
        /// After parent, the parameters give one value per property, in the order the properties
        /// are declared.
        /// </summary>
        public abstract void Init(ResultProject parent, string name, int measLineIndex, bool autonomousEndPoint, bool reverseMeasured, bool coordinatesAvailable, bool useInFinalCalc, double odometerScale, double lateralDeltaValue, double deltaHeight, DateTime imuCalibrationDate, ImuAnalysisFitMethod fitMethod);
        public abstract string Name { get; set; }
        public abstract int MeasLineIndex { get; set; }
        public abstract bool AutonomousEndPoint { get; set; }
        public abstract bool ReverseMeasured { get; set; }
        public abstract bool CoordinatesAvailable { get; set; }
        public abstract bool UsePointInFinalCalculation { get; set; }
        public abstract double OdometerScale { get; set; }
        public abstract double DeltaLateral { get; set; }
        public abstract double DeltaHeight { get; set; }
        public abstract DateTime ImuCalibrationDate { get; set; }
        public abstract ImuAnalysisFitMethod FitMethod { get; set; }
        public abstract void Delete();
    }
}
