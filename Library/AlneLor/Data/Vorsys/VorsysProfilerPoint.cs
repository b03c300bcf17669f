using System;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.Vorsys
{
    /// <summary>
    /// <para>
    /// Diese Klasse stellt einen Punkt dar, der zeitgleich mit der Trolley-Messung aufgenommen wurde.
    /// Dieser Punkt wird in Vorsys als zusätzliche Information (Querabstand zur Ref-Achse, Cant) gebraucht.
    /// Die klassischen Calc-Methoden in VORSYS werden auch auf diese 'Nebenpunkte' angewandt.
    /// </para>
    /// <para>Da bei der Messung bei Vorsys Tageskorrekturen anzuwenden sind und anderes,
    /// muss dieser Punkt geändert oder anders belegt werden, als die reine Profiler-Messung</para>
    /// </summary>
    public abstract class VorsysProfilerPoint : ProfilerMeasurement
    {
        /// <summary>
        /// The lateral offset with the delta removed. For example, RefLateral 1.500 and
        /// DeltaLateral 0.020 give 1.480.
        /// </summary>
        public double Lateral { get { return RefLateral - DeltaLateral; } }
        /// <summary>
        /// Same rule as Lateral: RefHeight 0.300 with DeltaHeight -0.010 gives 0.310.
        /// </summary>
        public double Height { get { return RefHeight - DeltaHeight; } }
        /// <summary>
        /// The trolley point that was measured at the same moment as this side point.
        /// </summary>
        public abstract VorsysPoint Measurepoint { get; set; }

        /// <summary>
        /// This copy overload may replace the calibrations, so the daily corrections can be applied
        /// to a copy without changing the raw profiler measurement.
        /// </summary>
        public abstract void Init(Job job,MastField mf, VorsysProfilerPoint measurement, VorsysPoint point, ProfilerCalibration profilerCalib, TrolleyCalibration trolleyCalib);
        public abstract void Init(Job job, MastField mf, double chainage, double globalChainage, string name, string code, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double distance, double angle, double deltaLateral, double deltaHeight, double gauge, double inclination, double cantMeas, double cantRef, double refChainage, double refLateral, double refHeight, DateTime timestamp, TargetOffsetOrigin profilerPlatformType, ProfilerPointType pointType, ProfilerPointDestination profilerDestination, RailTrackPosition railTrackHeightPosition, Profiler profiler, ProfilerCalibration profilerCalib, Target target, Trolley trolley, TrolleyCalibration trolleyCalib, TrolleyOrientation trolleyOri, VorsysPoint measurepoint);
        public abstract bool IsValid { get; }
    }
}
