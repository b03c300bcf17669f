/*
 * Holds one profiler measurement in private fields behind the overridden VorsysProfilerPoint
 * properties, so each read returns exactly what was last written. The 32-argument and 35-argument
 * Init overloads both assign every value through the property setters; the 35-argument one also
 * links a measurement point. The 6-argument Init and the copy constructor read all values from
 * another point and pass them into the 35-argument overload, taking the point and both
 * calibrations from their own arguments. An instance can be reused, since each Init overwrites all
 * values, and Delete and IsValid do no work against any store.
 */
using System;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;

namespace AlneLor.Data.Vorsys.Mem
{
	/// <summary>
	/// In-memory profiler measurement that keeps every value in a private field, with no storage
	/// behind it. Only the 35-argument Init sets Measurepoint; the 32-argument Init clears it.
	/// </summary>
	public class MemVorsysProfilerPoint : VorsysProfilerPoint
	{
		/// <summary>
		/// Backs Measurepoint. It stays null after the default constructor or the 32-argument Init
		/// until a caller assigns a point.
		/// </summary>
		private VorsysPoint _measurepoint;
		/// <summary>
		/// Chainage and global chainage are independent fields, and no code here derives one from
		/// the other.
		/// </summary>
		private double _chainage;
		private double _globalchainage;
		private string _code;
		private DateTime _timestamp;
		private Profiler _profiler;
		private ProfilerCalibration _profilerCalibration;
		private Trolley _trolley;
		private TrolleyCalibration _trolleyCalibration;
		private RailTrackPosition _railTrackPosition;
		private Target _target;
		private double _distance;
		private double _angle;
		private TrolleyOrientation _trolleyOri;
		/// <summary>
		/// The Ref coordinates are kept apart from East, North and Elevation declared at the end.
		/// Each Init fills both sets from separate arguments.
		/// </summary>
		private double _refEast;
		private double _refNorth;
		private double _refElevation;
		private double _deltaLateral;
		private double _deltaHeight;
		private double _inclination;
		private double _gauge;
		private double _cantMeas;
		private double _cantRef;
		/// <summary>
		/// Backs PointType. The fields behind PointType, ProfilerOffsetOrigin, PointDestination and
		/// RailTrackHeightPosition are named differently from their properties, so trace a value by
		/// its property.
		/// </summary>
		private ProfilerPointType _type;
		private double _refLateral;
		private double _refHeight;
		private double _refChainage;
		private TargetOffsetOrigin _offsetOrigin;
		private ProfilerPointDestination _destination;
		/// <summary>
		/// Name, East, North and Elevation are declared last but are set by each Init like the
		/// rest.
		/// </summary>
		private string _name;
		private double _east;
		private double _north;
		private double _elevation;

		/// <summary>
		/// Every field keeps its default until an Init or a setter fills it: doubles are 0,
		/// references including Measurepoint are null, Timestamp holds DateTime's default, and
		/// enums hold their zero value.
		/// </summary>
		public MemVorsysProfilerPoint()
		{
		}

		/// <summary>
		/// Copies every value of the given point, including its calibrations and Measurepoint. Job
		/// and mast field are passed as null, which the Init overloads shown here never read.
		/// </summary>
		public MemVorsysProfilerPoint(VorsysProfilerPoint point) : base()
		{
			// Every property of point is read here, so a null point throws NullReferenceException
			// before anything is assigned. Init is virtual, so an override in a subclass runs from
			// this constructor.
			this.Init(null, null, point, point.Measurepoint, point.ProfilerCalibration, point.TrolleyCalibration);
		}

		/// <summary>
		/// The public setter lets a caller link a point after the 32-argument Init has cleared it.
		/// </summary>
		public override VorsysPoint Measurepoint
		{
			get
			{
				return this._measurepoint;
			}
			set
			{
				this._measurepoint = value;
			}
		}

		/// <summary>
		/// Copies all values from the given measurement but takes the point and both calibrations
		/// from the arguments. This lets a caller swap calibrations while keeping the raw readings.
		/// </summary>
		public override void Init(Job job, MastField mf, VorsysProfilerPoint measurement, VorsysPoint point, ProfilerCalibration profilerCalib, TrolleyCalibration trolleyCalibration)
		{
			// All 35 arguments are evaluated before the inner Init assigns anything. Passing this
			// instance as measurement therefore changes only the point and the two calibrations.
			// Most parameters are doubles matched by position alone, and swapping two of them, for
			// example RefLateral and RefHeight, still compiles. Keep this order in step with the
			// signature.
			this.Init(job, mf, measurement.Chainage, measurement.GlobalChainage, measurement.Name, measurement.Code, measurement.East, measurement.North, measurement.Elevation, measurement.RefEast, measurement.RefNorth, measurement.RefElevation, measurement.Distance, measurement.Angle, measurement.DeltaLateral, measurement.DeltaHeight, measurement.Gauge, measurement.Inclination, measurement.CantMeas, measurement.CantRef, measurement.RefChainage, measurement.RefLateral, measurement.RefHeight, measurement.Timestamp, measurement.ProfilerOffsetOrigin, measurement.PointType, measurement.PointDestination, measurement.RailTrackHeightPosition, measurement.Profiler, profilerCalib, measurement.Target, measurement.Trolley, trolleyCalibration, measurement.TrolleyOri, point);
		}

		/// <summary>
		/// Job and mf are accepted to match the base signature but are not stored. Every property
		/// is overwritten, so no value from an earlier Init survives.
		/// </summary>
		public override void Init(Job job, MastField mf, double chainage, double globalChainage, string name, string code, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double distance, double angle, double deltaLateral, double deltaHeight, double gauge, double inclination, double cantMeas, double cantRef, double refChainage, double refLateral, double refHeight, DateTime timestamp, TargetOffsetOrigin profilerPlatformType, ProfilerPointType pointType, ProfilerPointDestination profilerDestination, RailTrackPosition railTrackHeightPosition, Profiler profiler, ProfilerCalibration profilerCalib, Target target, Trolley trolley, TrolleyCalibration trolleyCalib, TrolleyOrientation trolleyOri, VorsysPoint measurepoint)
		{
			// Values go through the virtual setters rather than the fields, so a setter override
			// in a subclass also runs here.
			this.Chainage = chainage;
			this.GlobalChainage = globalChainage;
			this.Name = name;
			this.Code = code;
			this.East = east;
			this.North = north;
			this.Elevation = elevation;
			this.RefEast = refEast;
			this.RefNorth = refNorth;
			this.RefElevation = refElevation;
			this.Distance = distance;
			this.Angle = angle;
			this.DeltaLateral = deltaLateral;
			this.DeltaHeight = deltaHeight;
			this.RefLateral = refLateral;
			this.RefHeight = refHeight;
			this.RefChainage = refChainage;
			this.Gauge = gauge;
			this.Inclination = inclination;
			this.CantMeas = cantMeas;
			this.CantRef = cantRef;
			this.Timestamp = timestamp;
			this.Profiler = profiler;
			// The parameter named profilerPlatformType is the value that ends up in
			// ProfilerOffsetOrigin.
			this.ProfilerOffsetOrigin = profilerPlatformType;
			this.PointType = pointType;
			this.PointDestination = profilerDestination;
			this.RailTrackHeightPosition = railTrackHeightPosition;
			// Calibrations are stored as given. A null calibration is accepted and kept as null.
			this.ProfilerCalibration = profilerCalib;
			this.Target = target;
			this.Trolley = trolley;
			this.TrolleyCalibration = trolleyCalib;
			this.TrolleyOri = trolleyOri;
			// This is the only place besides the setter where the linked measurement point is
			// kept.
			this.Measurepoint = measurepoint;
		}

		public override double Chainage
		{
			get
			{
				return this._chainage;
			}
			set
			{
				this._chainage = value;
			}
		}

		public override double GlobalChainage
		{
			get
			{
				return this._globalchainage;
			}
			set
			{
				this._globalchainage = value;
			}
		}

		public override string Code
		{
			get
			{
				return this._code;
			}
			set
			{
				this._code = value;
			}
		}

		public override DateTime Timestamp
		{
			get
			{
				return this._timestamp;
			}
			set
			{
				this._timestamp = value;
			}
		}

		public override Profiler Profiler
		{
			get
			{
				return this._profiler;
			}
			set
			{
				this._profiler = value;
			}
		}

		public override ProfilerCalibration ProfilerCalibration
		{
			get
			{
				return this._profilerCalibration;
			}
			set
			{
				this._profilerCalibration = value;
			}
		}

		public override Trolley Trolley
		{
			get
			{
				return this._trolley;
			}
			set
			{
				this._trolley = value;
			}
		}

		public override TrolleyCalibration TrolleyCalibration
		{
			get
			{
				return this._trolleyCalibration;
			}
			set
			{
				this._trolleyCalibration = value;
			}
		}

		public override RailTrackPosition RailTrackHeightPosition
		{
			get
			{
				return this._railTrackPosition;
			}
			set
			{
				this._railTrackPosition = value;
			}
		}

		public override Target Target
		{
			get
			{
				return this._target;
			}
			set
			{
				this._target = value;
			}
		}

		public override double Distance
		{
			get
			{
				return this._distance;
			}
			set
			{
				this._distance = value;
			}
		}

		public override double Angle
		{
			get
			{
				return this._angle;
			}
			set
			{
				this._angle = value;
			}
		}

		public override TrolleyOrientation TrolleyOri
		{
			get
			{
				return this._trolleyOri;
			}
			set
			{
				this._trolleyOri = value;
			}
		}

		public override double RefEast
		{
			get
			{
				return this._refEast;
			}
			set
			{
				this._refEast = value;
			}
		}

		public override double RefNorth
		{
			get
			{
				return this._refNorth;
			}
			set
			{
				this._refNorth = value;
			}
		}

		public override double RefElevation
		{
			get
			{
				return this._refElevation;
			}
			set
			{
				this._refElevation = value;
			}
		}

		public override double DeltaLateral
		{
			get
			{
				return this._deltaLateral;
			}
			set
			{
				this._deltaLateral = value;
			}
		}

		public override double DeltaHeight
		{
			get
			{
				return this._deltaHeight;
			}
			set
			{
				this._deltaHeight = value;
			}
		}

		public override double Inclination
		{
			get
			{
				return this._inclination;
			}
			set
			{
				this._inclination = value;
			}
		}

		public override double Gauge
		{
			get
			{
				return this._gauge;
			}
			set
			{
				this._gauge = value;
			}
		}

		public override double CantMeas
		{
			get
			{
				return this._cantMeas;
			}
			set
			{
				this._cantMeas = value;
			}
		}

		public override double CantRef
		{
			get
			{
				return this._cantRef;
			}
			set
			{
				this._cantRef = value;
			}
		}

		public override ProfilerPointType PointType
		{
			get
			{
				return this._type;
			}
			set
			{
				this._type = value;
			}
		}

		public override double RefLateral
		{
			get
			{
				return this._refLateral;
			}
			set
			{
				this._refLateral = value;
			}
		}

		public override double RefHeight
		{
			get
			{
				return this._refHeight;
			}
			set
			{
				this._refHeight = value;
			}
		}

		public override double RefChainage
		{
			get
			{
				return this._refChainage;
			}
			set
			{
				this._refChainage = value;
			}
		}

		public override TargetOffsetOrigin ProfilerOffsetOrigin
		{
			get
			{
				return this._offsetOrigin;
			}
			set
			{
				this._offsetOrigin = value;
			}
		}

		public override ProfilerPointDestination PointDestination
		{
			get
			{
				return this._destination;
			}
			set
			{
				this._destination = value;
			}
		}

		/// <summary>
		/// Nothing is persisted, so there is nothing to remove. The properties keep returning their
		/// values after Delete.
		/// </summary>
		public override void Delete() { }

		/// <summary>
		/// Same as the overload with job and point, except that Measurepoint is reset to null.
		/// Reusing an instance through this overload drops any earlier link.
		/// </summary>
		public override void Init(double chainage, double globalChainage, string name, string code, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double distance, double angle, double deltaLateral, double deltaHeight, double gauge, double inclination, double cantMeas, double cantRef, double refChainage, double refLateral, double refHeight, DateTime timestamp, TargetOffsetOrigin profilerPlatformType, ProfilerPointType pointType, ProfilerPointDestination profilerDestination, RailTrackPosition railTrackHeightPosition, Profiler profiler, ProfilerCalibration profilerCalib, Target target, Trolley trolley, TrolleyCalibration trolleyCalib, TrolleyOrientation trolleyOri)
		{
			// These assignments match the 35-argument overload one for one. A property added to
			// only one overload would keep its earlier value when an instance is reused through
			// the other.
			this.Chainage = chainage;
			this.GlobalChainage = globalChainage;
			this.Name = name;
			this.Code = code;
			this.East = east;
			this.North = north;
			this.Elevation = elevation;
			this.RefEast = refEast;
			this.RefNorth = refNorth;
			this.RefElevation = refElevation;
			this.Distance = distance;
			this.Angle = angle;
			this.DeltaLateral = deltaLateral;
			this.DeltaHeight = deltaHeight;
			this.RefLateral = refLateral;
			this.RefHeight = refHeight;
			this.RefChainage = refChainage;
			this.Gauge = gauge;
			this.Inclination = inclination;
			this.CantMeas = cantMeas;
			this.CantRef = cantRef;
			this.Timestamp = timestamp;
			this.Profiler = profiler;
			this.ProfilerOffsetOrigin = profilerPlatformType;
			this.PointType = pointType;
			this.PointDestination = profilerDestination;
			this.RailTrackHeightPosition = railTrackHeightPosition;
			this.ProfilerCalibration = profilerCalib;
			this.Target = target;
			this.Trolley = trolley;
			this.TrolleyCalibration = trolleyCalib;
			this.TrolleyOri = trolleyOri;
			// Explicit reset, so a reused instance never keeps a point from a previous Init.
			this.Measurepoint = null;
		}

		public override string Name
		{
			get
			{
				return this._name;
			}
			set
			{
				this._name = value;
			}
		}
		public override double East
		{
			get
			{
				return this._east;
			}
			set
			{
				this._east = value;
			}
		}
		public override double North
		{
			get
			{
				return this._north;
			}
			set
			{
				this._north = value;
			}
		}
		public override double Elevation
		{
			get
			{
				return this._elevation;
			}
			set
			{
				this._elevation = value;
			}
		}
		/// <summary>
		/// In-memory points carry no validation state and always report valid, whatever values they
		/// hold.
		/// </summary>
		public override bool IsValid
		{
			// There is only a getter, so no caller can mark an in-memory point invalid.
			get
			{
				return true;
			}
		}
	}
}
