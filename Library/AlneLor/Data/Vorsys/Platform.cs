/*
 * Declares the abstract shape of a platform measurement: position along and across the track,
 * height, cant, gauge, their deltas, the platform side and the trolley setup used. Concrete
 * classes supply the storage and the abstract Init and Clone members. The only shared logic is a
 * convenience Init that copies another platform together with that platform's own calibration.
 */
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using AlneLor.Interfaces.Common;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Undo;

namespace AlneLor.Data.Vorsys
{
    ///<summary>
    ///Das Platform Interface is für Plattformmessungen, hierbei macht es sinn von der VelreRo 
    ///Schnittstelle abzukapseln. Es wird hierbei von einem virtuellem Anhalte Punkt Gerüst ausgegangen.
    ///</summary>
    public abstract class Platform : VelreRo
    {
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract double Lateral { get; set; }
        public abstract double Height { get; set; }
        public abstract double Cant { get; set; }
        public abstract double Gauge { get; set; }
        public abstract BackSight BackSight { get; set; }
        public abstract double DeltaLateral { get; set; }
        public abstract double DeltaCant { get; set; }
        public abstract double DeltaHeight { get; set; }
        public abstract PointProjectionSystem ProjectionSystem { get; set; }
        public abstract Side PlatformSide { get; set; }
        public abstract Tribrach Tribrach { get; set; }
        public abstract TrolleyOrientation TrolleyOri { get; set; }
        public abstract TrolleyCalibration TrolleyCalibration { get; set; }
        public abstract Trolley Trolley { get; set; }
        public abstract bool Deleted { get; set; }
        public abstract bool Delete();
        public abstract IUndoContainer UndoContainer { get; }

        public abstract void Init(Job job, string name, double chainage, double globalChainage, double lateral, double cant, double gauge, double height, double deltaLateral, double deltaCamber, double deltaHeight, double east, double north, double elevation, PointProjectionSystem projectionSystem, Side platformSide, Trolley trolley, Tribrach tribrach, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalib, BackSight backSight);
        /// <summary>
        /// Copies from another platform but takes the calibration separately, so the copy can be
        /// bound to a different TrolleyCalibration.
        /// </summary>
        public abstract void Init(Job job, Platform platform, TrolleyCalibration calib);
        /// <summary>
        /// Copies using the source platform's own TrolleyCalibration. A null platform throws
        /// NullReferenceException before the abstract Init runs.
        /// </summary>
        public void Init(Job job, Platform platform) { Init(job, platform, platform.TrolleyCalibration); }

        /// <summary>
        /// Produces a platform copy for the given job.
        /// </summary>
        public abstract Platform Clone(Job tampingrun);
    }
}
