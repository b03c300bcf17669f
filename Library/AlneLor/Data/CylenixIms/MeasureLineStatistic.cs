/*
 * Summary values of one measure line: leveling age and rotations, odometer length and scale,
 * average and maximum velocity, detected switches and a timestamp.
 */
using System;

namespace AlneLor.Data.CylenixIms
{
    public abstract class MeasureLineStatistic
    {
        public abstract int LevelingAgeSeconds { get; set; }
        public abstract double OdometerUnmodifiedLength { get; set; }
        public abstract double OdometerScale { get; set; }
        public abstract double VelocityAverage { get; set; }
        public abstract double VelocityMax { get; set; }
        public abstract double LevelingRotation { get; set; }
        public abstract double VerticalRotation { get; set; }
        public abstract double HorizontalRotation { get; set; }
        public abstract int DetectedSwitches { get; set; }
        public abstract DateTime Timestamp { get; set; }
        /// <summary>
        /// The ten parameters match the ten properties by type in declared order: an int, seven
        /// doubles, an int and a DateTime.
        /// </summary>
        public abstract void Init(int aIdTrack, double aMeterageKM, double aMeterageScale, double aSensorsAverageVelocity, double aSensorsMaxVelocity, double aSensorsElevation, double aSensorsGeometrySide, double aSensorsGeometrySideAngle, int aAlarms, DateTime aTimestamp);
        public abstract void Delete();
    }
}
