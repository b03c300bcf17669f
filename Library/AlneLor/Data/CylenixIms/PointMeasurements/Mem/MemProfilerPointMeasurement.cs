/*
 * Holds one profiler point measurement entirely in memory. Each of the 24 overridden properties is
 * backed by its own private field, with a plain get and set and no checks. Both constructors lead
 * into Init, which writes each value through its property setter, so construction,
 * re-initialization and copying share one assignment path. Clone builds a copy by handing this
 * instance to the copy constructor, which reads the source's properties back out. Delete is the
 * only member here that refuses to do its job.
 */
using System;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.CylenixIms.PointMeasurements.Mem
{
    /// <summary>
    /// Profiler measurement held only in fields, with no storage behind it. Delete is not
    /// supported.
    /// </summary>
    public class MemProfilerPointMeasurement : ProfilerPointMeasurement
    {
        #region Data-members
        /// <summary>
        /// Chainage and GlobalChainage are stored independently, and nothing here keeps one in step
        /// with the other, so a caller who changes one must set the other itself.
        /// </summary>
        private double chainage;
        private double globalChainage;
        private string code;
        private DateTime timestamp;
        /// <summary>
        /// Profiler, calibration and target are references held as given; the copy constructor and
        /// Clone pass the same instances on rather than new ones.
        /// </summary>
        private Profiler profiler;
        private ProfilerCalibration profilerCalibration;
        private Target target;
        private double distance;
        private double angle;
        private TrolleyOrientation trolleyOri;
        private double refEast;
        private double refNorth;
        private double refElevation;
        private double deltaLateral;
        private double deltaHeight;
        private double inclination;
        private double gauge;
        /// <summary>
        /// Measured and reference cant sit side by side, and no difference between them is computed
        /// or stored by this class.
        /// </summary>
        private double cantMeas;
        private double cantRef;
        private string name;
        private double east;
        private double north;
        private double elevation;
        /// <summary>
        /// Filled from the offsetOrigin argument of Init, the only value Init takes under a name
        /// that differs from its property.
        /// </summary>
        private TargetOffsetOrigin profilerOffsetOrigin;
        #endregion

        #region Constructors
        /// <summary>
        /// Sets every field through Init, so the constructor and re-initialization assign the same
        /// values.
        /// </summary>
        public MemProfilerPointMeasurement(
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
            TargetOffsetOrigin offsetOrigin,
            Profiler profiler,
            ProfilerCalibration profilerCalib,
            Target target,
            TrolleyOrientation trolleyOri
        )
        {
            // Init and the property setters are overrides, so in a subclass that overrides them
            // again, those overrides run here, before that subclass's own constructor body.
            this.Init(
                chainage,
                globalChainage,
                name,
                code,
                east,
                north,
                elevation,
                refEast,
                refNorth,
                refElevation,
                distance,
                angle,
                deltaLateral,
                deltaHeight,
                gauge,
                inclination,
                cantMeas,
                cantRef,
                timestamp,
                offsetOrigin,
                profiler,
                profilerCalib,
                target,
                trolleyOri
            );
        }

        /// <summary>
        /// Copy constructor. It chains to the full constructor with every value of meas.
        /// Reference-type members are shared, not cloned.
        /// </summary>
        public MemProfilerPointMeasurement(ProfilerPointMeasurement meas) : this(
                meas.Chainage,
                meas.GlobalChainage,
                meas.Name, 
                meas.Code,
                meas.East,
                meas.North,
                meas.Elevation,
                meas.RefEast,
                meas.RefNorth,
                meas.RefElevation,
                meas.Distance,
                meas.Angle,
                meas.DeltaLateral,
                meas.DeltaHeight,
                meas.Gauge,
                meas.Inclination,
                meas.CantMeas,
                meas.CantRef,
                meas.Timestamp,
                meas.ProfilerOffsetOrigin,
                meas.Profiler,
                meas.ProfilerCalibration,
                meas.Target,
                meas.TrolleyOri
        )
        {}
        #endregion

        #region Properties
        /// <summary>
        /// Setters store the value exactly as passed, with no range check, rounding or
        /// notification, so NaN, a negative chainage or null come back unchanged from the getter.
        /// </summary>
        public override double Chainage
        {
            get
            {
                return this.chainage;
            }
            set
            {
                // Example: after copy = original.Clone(), setting copy.Chainage to 20.0 leaves
                // original.Chainage at, say, 12.5, because the double lives in each instance's own
                // field.
                this.chainage = value;
            }
        }
        public override double GlobalChainage
        {
            get
            {
                return this.globalChainage;
            }
            set
            {
                this.globalChainage = value;
            }
        }
        public override string Code
        {
            get
            {
                return this.code;
            }
            set
            {
                this.code = value;
            }
        }
        /// <summary>
        /// The DateTime is stored as passed, including its Kind; no conversion to UTC or local time
        /// happens here.
        /// </summary>
        public override DateTime Timestamp
        {
            get
            {
                return this.timestamp;
            }
            set
            {
                this.timestamp = value;
            }
        }
        public override Profiler Profiler
        {
            get
            {
                return this.profiler;
            }
            set
            {
                // Replacing Profiler does not touch ProfilerCalibration, and nothing here checks
                // that the two still match each other.
                this.profiler = value;
            }
        }
        public override ProfilerCalibration ProfilerCalibration
        {
            get
            {
                return this.profilerCalibration;
            }
            set
            {
                this.profilerCalibration = value;
            }
        }
        public override Target Target
        {
            get
            {
                return this.target;
            }
            set
            {
                // Assigning a new Target on a clone leaves the original's Target alone, but
                // changing state inside a Target object both instances share shows through both.
                this.target = value;
            }
        }
        /// <summary>
        /// Distance and Angle are kept as two separate stored values; neither is converted into
        /// coordinates or checked against East, North or Elevation here.
        /// </summary>
        public override double Distance
        {
            get
            {
                return this.distance;
            }
            set
            {
                this.distance = value;
            }
        }
        public override double Angle
        {
            get
            {
                return this.angle;
            }
            set
            {
                this.angle = value;
            }
        }
        public override TrolleyOrientation TrolleyOri
        {
            get
            {
                return this.trolleyOri;
            }
            set
            {
                this.trolleyOri = value;
            }
        }
        /// <summary>
        /// The reference coordinates are separate from East, North and Elevation, and neither set
        /// is derived from the other in this class.
        /// </summary>
        public override double RefEast
        {
            get
            {
                return this.refEast;
            }
            set
            {
                this.refEast = value;
            }
        }
        public override double RefNorth
        {
            get
            {
                return this.refNorth;
            }
            set
            {
                this.refNorth = value;
            }
        }
        public override double RefElevation
        {
            get
            {
                return this.refElevation;
            }
            set
            {
                this.refElevation = value;
            }
        }
        /// <summary>
        /// DeltaLateral and DeltaHeight are stored as supplied, not recomputed from the measured
        /// and reference coordinates, so updating a coordinate leaves them unchanged.
        /// </summary>
        public override double DeltaLateral
        {
            get
            {
                return this.deltaLateral;
            }
            set
            {
                this.deltaLateral = value;
            }
        }
        public override double DeltaHeight
        {
            get
            {
                return this.deltaHeight;
            }
            set
            {
                this.deltaHeight = value;
            }
        }
        public override double Inclination
        {
            get
            {
                return this.inclination;
            }
            set
            {
                this.inclination = value;
            }
        }
        /// <summary>
        /// Gauge is a stored value like the others, with no link to CantMeas or CantRef.
        /// </summary>
        public override double Gauge
        {
            get
            {
                return this.gauge;
            }
            set
            {
                this.gauge = value;
            }
        }
        public override double CantMeas
        {
            get
            {
                return this.cantMeas;
            }
            set
            {
                this.cantMeas = value;
            }
        }
        public override double CantRef
        {
            get
            {
                return this.cantRef;
            }
            set
            {
                this.cantRef = value;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Assigns every property, so no value from an earlier Init survives. Name, East, North and
        /// Elevation are stored in this class's own fields.
        /// </summary>
        public override void Init(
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
            TargetOffsetOrigin offsetOrigin, 
            Profiler profiler, 
            ProfilerCalibration profilerCalib, 
            Target target, 
            TrolleyOrientation trolleyOri)
        {
            // Each assignment goes through the property, not the field, so a derived class that
            // overrides a setter also sees the values Init writes.
            this.Chainage = chainage;
            this.GlobalChainage = globalChainage;
            // Name and the three coordinates are set here even though their properties are
            // declared after the Methods region; a null name is stored as null.
            this.Name = name;
            this.Code = code;
            this.East = east;
            this.North = north;
            this.Elevation = elevation;
            this.RefEast = refEast;
            this.RefNorth = refNorth;
            this.RefElevation = refElevation;
            // Angle before Distance and DeltaHeight before DeltaLateral differ from the parameter
            // order, which does no harm because each setter writes only its own field.
            this.Angle = angle;
            this.Distance = distance;
            this.DeltaHeight = deltaHeight;
            this.DeltaLateral = deltaLateral;
            this.Inclination = inclination;
            this.Timestamp = timestamp;
            this.Gauge = gauge;
            this.CantMeas = cantMeas;
            this.CantRef = cantRef;
            this.Profiler = profiler;
            this.ProfilerCalibration = profilerCalib;
            this.Target = target;
            this.TrolleyOri = trolleyOri;
            // Set last, but moving it would change nothing, since no setter reads another field.
            this.ProfilerOffsetOrigin = offsetOrigin;
        }

        /// <summary>
        /// Always throws NotSupportedException, because there is nothing stored to delete for a
        /// memory-only entity.
        /// </summary>
        public override void Delete()
        {
            // Callers that delete measurements through the base type get this exception for a
            // memory-only instance, so they must catch it or not call Delete here.
            throw new NotSupportedException();
        }
        #endregion

        /// <summary>
        /// Works like the properties in the Properties region; Init and the copy constructor both
        /// pass Name through this setter.
        /// </summary>
        public override string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// East, North and Elevation are plain stored doubles, with no link to the Ref values or
        /// the deltas.
        /// </summary>
        public override double East
        {
            get
            {
                return this.east;
            }

            set
            {
                this.east = value;
            }
        }

        public override double North
        {
            get
            {
                return this.north;
            }

            set
            {
                this.north = value;
            }
        }

        public override double Elevation
        {
            get
            {
                return this.elevation;
            }

            set
            {
                this.elevation = value;
            }
        }

        /// <summary>
        /// The copy constructor reads this from the source and hands it to Init as offsetOrigin, so
        /// a clone keeps the same offset origin value.
        /// </summary>
        public override TargetOffsetOrigin ProfilerOffsetOrigin
        {
            get
            {
                return profilerOffsetOrigin;
            }

            set
            {
                profilerOffsetOrigin = value;
            }
        }

        /// <summary>
        /// Builds a new instance through the copy constructor. The scalar values are independent,
        /// but Profiler, ProfilerCalibration and Target are the same instances as in the original.
        /// </summary>
        public override PointMeasurement Clone()
        {
            // The cast picks the copy constructor rather than the full-argument one.
            return new MemProfilerPointMeasurement((ProfilerPointMeasurement)this);
        }
    }
}
