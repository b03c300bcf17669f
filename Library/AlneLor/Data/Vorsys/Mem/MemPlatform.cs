/*
 * Holds a survey platform entirely in memory as plain auto-properties over the abstract Platform,
 * with nothing persisted and no undo support. The two Init overloads fill the fields either from
 * separate values or from another Platform, and Clone creates a fresh instance and passes the job
 * and itself to Init. Neither Init overload shown here reads its Job argument, so the stored
 * values do not depend on which job is passed. Delete and UndoContainer change no state: one
 * returns false, the other throws.
 */
using AlneLor.Undo;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.Vorsys.Mem
{
    public class MemPlatform : AlneLor.Data.Vorsys.Platform
    {
        public override double Chainage { get; set; }
        public override double GlobalChainage { get; set; }
        public override double Lateral { get; set; }
        public override double Height { get; set; }
        public override double Cant { get; set; }
        public override double Gauge { get; set; }
        public override BackSight BackSight { get; set; }
        public override double DeltaLateral { get; set; }
        public override double DeltaCant { get; set; }
        public override double DeltaHeight { get; set; }
        public override PointProjectionSystem ProjectionSystem { get; set; }
        public override Side PlatformSide { get; set; }
        public override Tribrach Tribrach { get; set; }
        public override TrolleyOrientation TrolleyOri { get; set; }
        public override TrolleyCalibration TrolleyCalibration { get; set; }
        public override Trolley Trolley { get; set; }
        /// <summary>
        /// A plain flag. Delete below does not set it, so it changes only when it is assigned
        /// directly.
        /// </summary>
        public override bool Deleted { get; set; }

        /// <summary>
        /// Returns false and leaves Deleted and every other property as they were.
        /// </summary>
        public override bool Delete()
        {
            return false;
        }

        /// <summary>
        /// Stores each argument straight into its property, with no checks or unit conversion. The
        /// deltaCamber argument is stored as DeltaCant, and job is not used.
        /// </summary>
        public override void Init(Job job, string name, double chainage, double globalChainage, double lateral, double cant, double gauge, double height, double deltaLateral, double deltaCamber, double deltaHeight, double east, double north, double elevation, PointProjectionSystem projectionSystem, Side platformSide, Trolley trolley, Tribrach tribrach, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalib, BackSight backSight)
        {
            Chainage = chainage;
            GlobalChainage = globalChainage;
            Gauge = gauge;
            Cant = cant;
            Lateral = lateral;
            Height = height;
            DeltaCant = deltaCamber;
            DeltaHeight = deltaHeight;
            DeltaLateral = deltaLateral;
            East = east;
            North = north;
            Elevation = elevation;
            Name = name;
            ProjectionSystem = projectionSystem;
            PlatformSide = platformSide;
            TrolleyOri = trolleyOri;
            TrolleyCalibration = trolleyCalib;
            Trolley = trolley;
            Tribrach = tribrach;
            BackSight = backSight;
        }

        /// <summary>
        /// Copies every field from platform except the calibration, which comes from trolleyCalib.
        /// A copy can therefore point at a different calibration while keeping the source's
        /// position, geometry and equipment. platform must be non-null, because every line reads
        /// from it.
        /// </summary>
        public override void Init(Job job, Platform platform, TrolleyCalibration trolleyCalib)
        {
            Chainage = platform.Chainage;
            GlobalChainage = platform.GlobalChainage;
            Gauge = platform.Gauge;
            Cant = platform.Cant;
            Lateral = platform.Lateral;
            Height = platform.Height;
            DeltaCant = platform.DeltaCant;
            DeltaHeight = platform.DeltaHeight;
            DeltaLateral = platform.DeltaLateral;
            East = platform.East;
            North = platform.North;
            Elevation = platform.Elevation;
            Name = platform.Name;
            ProjectionSystem = platform.ProjectionSystem;
            PlatformSide = platform.PlatformSide;
            TrolleyOri = platform.TrolleyOri;
            TrolleyCalibration = trolleyCalib;
            Trolley = platform.Trolley;
            Tribrach = platform.Tribrach;
            BackSight = platform.BackSight;
        }

        public override string Name { get; set; }
        public override double East { get; set; }
        public override double North { get; set; }
        public override double Elevation { get; set; }

        /// <summary>
        /// Any read throws NotSupportedException, so callers cannot use undo tracking with an
        /// in-memory platform.
        /// </summary>
        public override IUndoContainer UndoContainer { get { throw new System.NotSupportedException(); } }

        /// <summary>
        /// Builds a separate MemPlatform and passes it the given job and this instance through
        /// Init. Later assignments to the clone's properties do not change this one.
        /// </summary>
        public override Platform Clone(Job tampingrun)
        {
            MemPlatform platform = new MemPlatform();
            platform.Init(tampingrun, this);
            return platform;
        }
    }
}
