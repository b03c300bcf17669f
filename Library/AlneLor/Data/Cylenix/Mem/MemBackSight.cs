using System;

namespace AlneLor.Data.Cylenix.Mem
{
	/// <summary>
	/// Backsight kept only in memory. Delete and UndoContainer throw NotSupportedException because
	/// there is no database row or undo history behind it.
	/// </summary>
	public class MemBackSight : BackSight
	{
		#region Private members
		private DateTime _date;
		private string _name;
		private int _face;
		private int _dimension;
		private bool _enabled;
		private double _east;
		private double _north;
		private double _elevation;
		private double _horCircle;
		private double _vertCircle;
		private double _edmDistance;
		private double _localEast;
		private double _localNorth;
		private double _localElevation;
		private double _gauge;
		private double _alpha;
		private Weather _weather;
		private Target _target;
		#endregion

		#region Constructors
		public MemBackSight() : base() { }
		/// <summary>
		/// Copy constructor: passes a null station, so the copy is not added to any setup's
		/// backsight list.
		/// </summary>
		public MemBackSight(BackSight deepClone) : base() { this.Init(null, deepClone); }
		#endregion

		#region BackSight Members

		/// <summary>
		/// Gets or sets Name of the backsight
		/// </summary>
		public override string Name
		{
			get { return this._name; }
			set { this._name = value; }
		}

		/// <summary>
		/// Gets or sets face of the backsight observation
		/// </summary>
		public override int Face
		{
			get { return this._face; }
			set { this._face = value; }
		}

		/// <summary>
		/// Gets dimension applied on (1 or 2 or 3)
		/// </summary>
		public override int Dimension
		{
			get { return this._dimension; }
			set { this._dimension = value; }
		}

		/// <summary>
		/// Gets last modified date of this backsight by User
		/// </summary>
		public override DateTime Date
		{
			get { return this._date; }
		}

		/// <summary>
		/// Gets or sets enabled property of the backsight observation
		/// </summary>
		public override bool Enabled
		{
			get { return this._enabled; }
			set { this._enabled = value; }
		}

		/// <summary>
		/// Gets or sets original load easting of backsight
		/// </summary>
		public override double East
		{
			get { return this._east; }
			set { this._east = value; }
		}

		/// <summary>
		/// Gets or sets original load northing of backsight
		/// </summary>
		public override double North
		{
			get { return this._north; }
			set { this._north = value; }
		}

		/// <summary>
		/// Gets or sets original load elevation of backsight
		/// </summary>
		public override double Elevation
		{
			get { return this._elevation; }
			set { this._elevation = value; }
		}
		/// <summary>
		/// Gets or sets horizontal circle of the backsight observation
		/// </summary>
		public override double HorCircle
		{
			get { return this._horCircle; }
			set { this._horCircle = value; }
		}

		/// <summary>
		/// Gets or sets vertical circle of the backsight observation
		/// </summary>
		public override double VertCircle
		{
			get { return this._vertCircle; }
			set { this._vertCircle = value; }
		}

		/// <summary>
		/// Gets or sets edm distance of the backsight observation
		/// </summary>
		public override double EdmDist
		{
			get { return this._edmDistance; }
			set { this._edmDistance = value; }
		}

		/// <summary>
		/// Gets or sets easting that is found in single station or resecion using backsights
		/// </summary>
		public override double LocalEast
		{
			get { return this._localEast; }
			set { this._localEast = value; }
		}

		/// <summary>
		/// Gets or sets northing that is found in single station or resecion using backsights
		/// </summary>
		public override double LocalNorth
		{
			get { return this._localNorth; }
			set { this._localNorth = value; }
		}
		/// <summary>
		/// Gets or sets elevation that is found in single station or resecion using backsights
		/// </summary>
		public override double LocalElevation
		{
			get { return this._localElevation; }
			set { this._localElevation = value; }
		}
		/// <summary>
		/// Gets or sets calculated ending gauge in station setup
		/// </summary>
		public override double Gauge
		{
			get { return this._gauge; }
			set { this._gauge = value; }
		}

		/// <summary>
		/// Gets or sets alpha horizontal angle subtending station and backsight
		/// </summary>
		public override double Alpha
		{
			get { return this._alpha; }
			set { this._alpha = value; }
		}

		/// <summary>
		/// Removes this object from the main database
		/// </summary>
		public override void Delete()
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Gets or sets the atmospheric corrections of the backsight
		/// </summary>
		public override Weather Weather
		{
			get { return this._weather; }
			set { this._weather = value; }
		}

		/// <summary>
		/// Gets or sets the target object of the backsight
		/// </summary>
		public override Target Target
		{
			get { return this._target; }
			set { this._target = value; }
		}

		/// <summary>
		/// Throws on access, so callers must not touch UndoContainer on an in-memory backsight.
		/// </summary>
		public override AlneLor.Undo.IUndoContainer UndoContainer => throw new NotSupportedException();

		/// <summary>
		/// Initializes an object
		/// </summary>
		public override void Init(string name, DateTime timestamp, BasicStationSetup station, Target target, Weather weather, int face, double horCircle, double vertCircle, double edmDistance, int dimension, bool enabled,
			double east, double north, double elevation, double localEast, double localNorth, double localElevation, double gauge, double alpha)
		{
			this.Name = name;
			// Date has no setter, and Init is the only place it is assigned.
			this._date = timestamp;
			// Target and weather are wrapped in new Mem objects, so later edits to the source's
			// target or weather do not show up in this backsight.
			this.Target = new MemTarget(target);
			this.Weather = new MemWeather(weather);
			this.Face = face;
			this.HorCircle = horCircle;
			this.VertCircle = vertCircle;
			this.EdmDist = edmDistance;
			this.Dimension = dimension;
			this.Enabled = enabled;
			this.East = east;
			this.North = north;
			this.Elevation = elevation;
			this.LocalEast = localEast;
			this.LocalNorth = localNorth;
			this.LocalElevation = localElevation;
			this.Gauge = gauge;
			this.Alpha = alpha;

			// All fields are assigned before this point, so a null or foreign station still yields
			// a fully initialised backsight.
			if (station == null) return;

			StationSetup2 mem = station as StationSetup2;
			if (mem == null) return;
			// Only a StationSetup2 station gets the backsight added to its list, and no duplicate
			// check is made, so calling Init twice with the same station adds it twice.
			mem.BackSights.Add(this);
		}

		public override void Init(BasicStationSetup station, BackSight backsight)
		{
			// A null backsight throws here. Its Date is carried over unchanged, not replaced with
			// the current time.
			this.Init(backsight.Name, backsight.Date, station, backsight.Target, backsight.Weather, backsight.Face, backsight.HorCircle, backsight.VertCircle, backsight.EdmDist, backsight.Dimension, backsight.Enabled, backsight.East, backsight.North, backsight.Elevation, backsight.LocalEast,
				backsight.LocalNorth, backsight.LocalElevation, backsight.Gauge, backsight.Alpha);
		}
		public override BackSight Clone()
		{
            // Makes a copy with its own target and weather objects that is not attached to any
            // station.
            return new MemBackSight(this);
        }

		#endregion
	}
}
