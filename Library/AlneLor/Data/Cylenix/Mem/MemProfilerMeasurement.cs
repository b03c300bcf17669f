/*
 * Holds one profiler measurement entirely in memory, with a private field behind each overridden
 * property of ProfilerMeasurement. Both constructors call Init with their arguments unchanged. The
 * full Init below pushes every value through the property setters, and the getters return whatever
 * was last stored. Measured values, reference values and the deltas between them are kept side by
 * side with no link between them, so keeping them consistent is left to whoever fills them. Delete
 * has an empty body, so the object keeps its values after it is called.
 */
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.Cylenix.Mem
{
    /// <summary>
    /// In-memory profiler measurement pairing measured coordinates and track geometry with their
    /// reference values, plus the profiler, calibration, target and trolley context it was taken
    /// with.
    /// </summary>
    public class MemProfilerMeasurement : ProfilerMeasurement
    {
       
        
        /// <summary>
        /// Backing fields are touched only inside the property accessors, since Init also goes
        /// through the setters; a subclass that overrides a property therefore decides what these
        /// fields end up holding.
        /// </summary>
        private double _Chainage;
        private double _GlobalChainage;
        private string _Code;
        private System.DateTime _Timestamp;
        private Profiler _Profiler;
        private ProfilerCalibration _ProfilerCalibration;
        private Target _Target;
        private double _Distance;
        private double _Angle;
        /// <summary>
        /// Set through TrolleyOri, independently of _Trolley, so replacing the trolley leaves the
        /// orientation as it was.
        /// </summary>
        private TrolleyOrientation _TrolleyOri;
        private double _RefEast;
        private double _RefNorth;
        private double _RefElevation;
        /// <summary>
        /// The deltas are stored as given and never computed from the measured and reference
        /// fields: setting East to 100 and RefEast to 99.5 leaves DeltaLateral at whatever it held
        /// before.
        /// </summary>
        private double _DeltaLateral;
        private double _DeltaHeight;
        private double _Inclination;
        private double _Gauge;
        /// <summary>
        /// The measured and reference cant are kept apart, and no difference between them is
        /// derived here.
        /// </summary>
        private double _CantMeas;
        private double _CantRef;
        private string _Name;
        private double _East;
        private double _North;
        private double _Elevation;
        private TargetOffsetOrigin _ProfilerOffsetOrigin;
        private ProfilerPointType _PointType;
        private ProfilerPointDestination _PointDestination;
        private RailTrackPosition _RailTrackHeightPosition;
        /// <summary>
        /// These reference values, together with the point type, destination and rail height
        /// position fields, are the ones the shorter constructor does not take as arguments.
        /// </summary>
        private double _RefLateral;
        private double _RefHeight;
        private double _RefChainage;
        /// <summary>
        /// Trolley and its calibration are separate references with no check that they belong
        /// together.
        /// </summary>
        private Trolley _Trolley;
        private TrolleyCalibration _TrolleyCalibration;

        /// <summary>
        /// Shorter form without reference chainage, lateral, height, point type, destination or
        /// rail height position. It forwards to an Init overload with fewer arguments that this
        /// class does not override, so how those fields are filled comes from the base.
        /// </summary>
        public MemProfilerMeasurement(double chainage, double globalChainage, string name, string code, double east,
            double north, double elevation,
            double refEast, double refNorth, double refElevation, double distance, double angle,
            double deltaLateral, double deltaHeight, double gauge, double inclination,
            double cantMeas, double cantRef, System.DateTime timestamp, TargetOffsetOrigin offsetOrigin, Profiler profiler,
            ProfilerCalibration profilerCalib, Target target, Trolley trolley, TrolleyCalibration trolleyCalibration, TrolleyOrientation trolleyOri)
        {
            // Arguments pass straight through in parameter order, with nothing computed or
            // validated first.
            Init(chainage, globalChainage, name, code, east, north, elevation, refEast, refNorth, refElevation, distance, angle, deltaLateral, deltaHeight, gauge,
                inclination, cantMeas, cantRef, timestamp, offsetOrigin, profiler, profilerCalib, target, trolley, trolleyCalibration, trolleyOri);
        }

        /// <summary>
        /// Full form; every field of the class is set through the Init below.
        /// </summary>
        public MemProfilerMeasurement(double chainage, double globalChainage, string name, string code, double east,
            double north, double elevation,
            double refEast, double refNorth, double refElevation, double distance, double angle,
            double deltaLateral, double deltaHeight, double gauge, double inclination, double cantMeas, double cantRef,
            double refChainage, double refLateral, double refHeight, System.DateTime timestamp,
            TargetOffsetOrigin offsetOrigin, ProfilerPointType pointType, ProfilerPointDestination pointDestination,
            RailTrackPosition railTrackHeightPosition, Profiler profiler,
            ProfilerCalibration profilerCalib, Target target, Trolley trolley, TrolleyCalibration trolleyCalibration, TrolleyOrientation trolleyOri)
        {
            // Because Init is virtual and runs inside the constructor, a subclass override of Init
            // or of any setter runs before that subclass's own constructor body, while its own
            // fields still hold their defaults.
            Init(chainage, globalChainage, name, code, east, north, elevation, refEast, refNorth, refElevation, distance,
                angle, deltaLateral, deltaHeight, gauge, inclination, cantMeas, cantRef, refChainage, refLateral, refHeight, timestamp,
                offsetOrigin, pointType, pointDestination, railTrackHeightPosition, profiler, profilerCalib, target, trolley, trolleyCalibration, trolleyOri);
        }



        /// <summary>
        /// The setter checks nothing, so negative, NaN or infinite values are stored as given; the
        /// same holds for every double property in this class.
        /// </summary>
        public override double Chainage
        {
            get
            {
                return _Chainage;
            }
            set
            {
                _Chainage = value;
            }
        }

        /// <summary>
        /// Chainage and GlobalChainage have separate fields, so setting one never updates the
        /// other.
        /// </summary>
        public override double GlobalChainage
        {
            get { return _GlobalChainage; }
            set { _GlobalChainage = value; }
        }
        
        /// <summary>
        /// Null is accepted and returned unchanged; the same applies to Name.
        /// </summary>
        public override string Code
        {
            get
            {
                return _Code;
            }
            set
            {
                _Code = value;
            }
        }

        /// <summary>
        /// DateTime is a value type, so the stored timestamp is a copy whose Kind is kept exactly
        /// as passed in.
        /// </summary>
        public override System.DateTime Timestamp
        {
            get
            {
                return _Timestamp;
            }
            set
            {
                _Timestamp = value;
            }
        }
        
        /// <summary>
        /// Null is accepted here and by the other reference-typed properties, so callers reading
        /// Profiler, the calibrations, Target or Trolley must allow for it.
        /// </summary>
        public override Profiler Profiler
        {
            get
            {
                return _Profiler;
            }
            set
            {
                _Profiler = value;
            }
        }
        
        public override ProfilerCalibration ProfilerCalibration
        {
            get
            {
                return _ProfilerCalibration;
            }
            set
            {
                _ProfilerCalibration = value;
            }
        }
        
        public override Target Target
        {
            get
            {
                return _Target;
            }
            set
            {
                _Target = value;
            }
        }


        /// <summary>
        /// Distance and Angle are stored as raw numbers with no unit conversion or normalisation,
        /// so an angle outside one turn stays as given.
        /// </summary>
        public override double Distance
        {
            get
            {
                return _Distance;
            }
            set
            {
                _Distance = value;
            }
        }

        public override double Angle
        {
            get
            {
                return _Angle;
            }
            set
            {
                _Angle = value;
            }
        }

        /// <summary>
        /// Declared among the profiler properties but describes the trolley; its value comes from
        /// the trolleyOri argument.
        /// </summary>
        public override TrolleyOrientation TrolleyOri
        {
            get
            {
                return _TrolleyOri;
            }
            set
            {
                _TrolleyOri = value;
            }
        }


        /// <summary>
        /// The reference coordinates are plain stores, like the measured East, North and Elevation
        /// further down.
        /// </summary>
        public override double RefEast
        {
            get
            {
                return _RefEast;
            }
            set
            {
                _RefEast = value;
            }
        }
        
        public override double RefNorth
        {
            get
            {
                return _RefNorth;
            }
            set
            {
                _RefNorth = value;
            }
        }
        
        public override double RefElevation
        {
            get
            {
                return _RefElevation;
            }
            set
            {
                _RefElevation = value;
            }
        }
        
        /// <summary>
        /// No derivation from RefLateral or RefHeight happens in either accessor.
        /// </summary>
        public override double DeltaLateral
        {
            get
            {
                return _DeltaLateral;
            }
            set
            {
                _DeltaLateral = value;
            }
        }
        
        public override double DeltaHeight
        {
            get
            {
                return _DeltaHeight;
            }
            set
            {
                _DeltaHeight = value;
            }
        }


        public override double Inclination
        {
            get
            {
                return _Inclination;
            }
            set
            {
                _Inclination = value;
            }
        }
        
        public override double Gauge
        {
            get
            {
                return _Gauge;
            }
            set
            {
                _Gauge = value;
            }
        }
        
        /// <summary>
        /// Setting CantMeas leaves CantRef untouched, and the reverse is also true.
        /// </summary>
        public override double CantMeas
        {
            get
            {
                return _CantMeas;
            }
            set
            {
                _CantMeas = value;
            }
        }
        
        public override double CantRef
        {
            get
            {
                return _CantRef;
            }
            set
            {
                _CantRef = value;
            }
        }


        /// <summary>
        /// Name and Code are two distinct strings with separate fields, and they may hold equal
        /// values.
        /// </summary>
        public override string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        public override double East
        {
            get
            {
                return _East;
            }
            set
            {
                _East = value;
            }
        }

        public override double North
        {
            get
            {
                return _North;
            }
            set
            {
                _North = value;
            }
        }

        public override double Elevation
        {
            get
            {
                return _Elevation;
            }
            set
            {
                _Elevation = value;
            }
        }

        /// <summary>
        /// The property is named ProfilerOffsetOrigin, but Init fills it from its offsetOrigin
        /// parameter.
        /// </summary>
        public override TargetOffsetOrigin ProfilerOffsetOrigin
        {
            get
            {
                return _ProfilerOffsetOrigin;
            }
            set
            {
                _ProfilerOffsetOrigin = value;
            }
        }

        /// <summary>
        /// Enum values are stored without range checks, so a cast integer that matches no named
        /// member is kept as is.
        /// </summary>
        public override ProfilerPointType PointType
        {
            get
            {
                return _PointType;
            }
            set
            {
                _PointType = value;
            }
        }

        public override ProfilerPointDestination PointDestination
        {
            get
            {
                return _PointDestination;
            }
            set
            {
                _PointDestination = value;
            }
        }

        public override RailTrackPosition RailTrackHeightPosition
        {
            get
            {
                return _RailTrackHeightPosition;
            }
            set
            {
                _RailTrackHeightPosition = value;
            }
        }

        public override double RefLateral
        {
            get
            {
                return _RefLateral;
            }
            set
            {
                _RefLateral = value;
            }
        }

        public override double RefHeight
        {
            get
            {
                return _RefHeight;
            }
            set
            {
                _RefHeight = value;
            }
        }

        /// <summary>
        /// RefChainage is separate from both Chainage and GlobalChainage.
        /// </summary>
        public override double RefChainage
        {
            get
            {
                return _RefChainage;
            }
            set
            {
                _RefChainage = value;
            }
        }

        /// <summary>
        /// The getter returns the same reference that was set, not a copy.
        /// </summary>
        public override Trolley Trolley
        {
            get
            {
                return _Trolley;
            }
            set
            {
                _Trolley = value;
            }
        }

        public override TrolleyCalibration TrolleyCalibration
        {
            get
            {
                return _TrolleyCalibration;
            }
            set
            {
                _TrolleyCalibration = value;
            }
        }

        /// <summary>
        /// The body is empty, so a call changes no field and removes nothing.
        /// </summary>
        public override void Delete() { }

        /// <summary>
        /// Every value goes through its virtual setter, so overrides of those setters run here too.
        /// Many parameters are adjacent doubles of the same kind, such as east, north and
        /// elevation, or refEast, refNorth and refElevation, so a reordering at a call site
        /// compiles and silently corrupts the record.
        /// </summary>
        public override void Init(double chainage, double globalChainage, string name, string code, double east, double north, double elevation, double refEast, double refNorth,
            double refElevation, double distance, double angle, double deltaLateral, double deltaHeight, double gauge, double inclination, double cantMeas,
            double cantRef, double refChainage, double refLateral, double refHeight, System.DateTime timestamp, TargetOffsetOrigin offsetOrigin, 
            ProfilerPointType pointType, ProfilerPointDestination pointDestination,  RailTrackPosition railTrackHeightPosition, Profiler profiler, 
            ProfilerCalibration profilerCalib, Target target, Trolley trolley, TrolleyCalibration trolleyCalibration, TrolleyOrientation trolleyOri)
        {
            // Each assignment calls the overridden setter, so a subclass can intercept any one of
            // them.
            Chainage = chainage;
            GlobalChainage = globalChainage;
            Name = name;
            Code = code;
            East = east;
            North = north;
            Elevation = elevation;
            RefEast = refEast;
            RefNorth = refNorth;
            RefElevation = refElevation;
            // Angle and distance, and height and lateral, are assigned in the opposite order to
            // the parameter list. Each setter only stores its own field, so the order has no
            // effect.
            Angle = angle;
            Distance = distance;
            // Height is set before lateral, which is the reverse of the parameter order; this
            // matches the existing note on angle and distance.
            DeltaHeight = deltaHeight;
            DeltaLateral = deltaLateral;
            Inclination = inclination;
            // Timestamp is set here between Inclination and Gauge, away from its place in the
            // parameter list; the setters are independent, so this order has no effect.
            Timestamp = timestamp;
            Gauge = gauge;
            CantMeas = cantMeas;
            CantRef = cantRef;
            // Of these six values and the three that follow, none is set by the shorter
            // constructor's argument list.
            RefChainage = refChainage;
            RefLateral = refLateral;
            RefHeight = refHeight;
            // The three enum values are copied unchanged, with no check that they agree with one
            // another.
            PointType = pointType;
            PointDestination = pointDestination;
            RailTrackHeightPosition = railTrackHeightPosition;
            // The offsetOrigin parameter feeds ProfilerOffsetOrigin; the names differ.
            ProfilerOffsetOrigin = offsetOrigin;
            // Object references are stored as given, so later changes to the profiler,
            // calibrations, target or trolley show through this measurement.
            Profiler = profiler;
            ProfilerCalibration = profilerCalib;
            Target = target;
            // Orientation is assigned before the trolley it refers to; nothing reads Trolley
            // during this step, so the order does not matter.
            TrolleyOri = trolleyOri;
            Trolley = trolley;
            TrolleyCalibration = trolleyCalibration;
        }
        
    }
}
