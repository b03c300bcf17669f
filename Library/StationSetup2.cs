/*
 * Keeps a station setup entirely in memory, with each overridden property backed by its own
 * private field. AssignValues sets all the scalar values at once and is shared by the full
 * constructor. Backsights are collected in a list that MemBackSight.Init appends to when it is
 * given a StationSetup2 as its station, so that call links a setup to its backsights rather than
 * anything in this class.
 */
using System;
using System.Collections.Generic;
using AlneLor;
using AlneLor.Data.Cylenix;

class StationSetup2 : BasicStationSetup
{
	private string _stationName;
	private string _stationCode;
	private double _instrHeight;
	private double _stationEast;
	private double _stationNorth;
	private double _stationElevation;
	private double _hzOrientation;
	private bool _elevComp;
	private ScaleFactorType _scaleDefType;
	private ResectionType _resType;
	private Tribrach _tribrach;
	private Weather _weather;
	private DateTime _date;
	/// <summary>
	/// Created with the object and exposed through the getter-only BackSights, so callers add and
	/// remove through the returned list itself; nothing here replaces or clears it.
	/// </summary>
	private List<BackSight> _backsighs = new List<BackSight>();
	private string _name;
	private double _east;
	private double _north;
	private double _elevation;
	private double _scaleFactor;
	private double _projorScale;
	private double _rawElevation;
	private Totalstation _totalStation;

	/// <summary>
	/// Leaves strings and references null, numbers zero and the backsight list empty until
	/// properties are set or AssignValues is called.
	/// </summary>
	public StationSetup2() { }
	public StationSetup2(string stationName, string stationCode, DateTime date, double instrumentHeight, ResectionType resectionType, bool elevationComp, ScaleFactorType scaleType, double scaleFactor, double projectionScale, double hzOrientation, double easting, double northing, double elevation, double rawElevation, Weather weather)
	{
		this.AssignValues(stationName, stationCode, date, instrumentHeight, resectionType, elevationComp, scaleType, scaleFactor, projectionScale, hzOrientation, easting, northing, elevation, rawElevation, weather);
	}

	public void AssignValues(string stationName, string stationCode, DateTime date, double instrumentHeight, ResectionType resectionType, bool elevationComp, ScaleFactorType scaleType, double scaleFactor, double projectionScale, double hzOrientation, double easting, double northing, double elevation, double rawElevation, Weather weather)
	{
		this.StationName = stationName;
		this.StationCode = stationCode;
		// Name starts as a copy of the station name but is a separate field, so later changes to
		// one do not follow the other.
		this.Name = stationName;
		this.InstrumentHeight = instrumentHeight;
		this.ScaleFactor = scaleFactor;
		this.ProjectionScale = projectionScale;
		this.HzOrientation = hzOrientation;
		this.RawElevation = rawElevation;
		this.ElevComp = elevationComp;
		this.East = easting;
		this.North = northing;
		this.Elevation = elevation;
		// Stores the caller's Weather reference directly, so changes made through that object
		// later are seen by this setup.
		this.Weather = weather;
		this.ResecType = resectionType;
		this.ScaleType = scaleType;
		this.Date = date;
		// Tribrach and TotalStation have no parameters here and are reset to null on every call,
		// so calling AssignValues again on a configured setup drops them, while the backsight list
		// is kept.
		this.Tribrach = null;
		this.TotalStation = null;
	}

	public override string StationName
	{
		get { return this._stationName; }
		set { this._stationName = value; }
	}

	public override string StationCode
	{
		get { return this._stationCode; }
		set { this._stationCode = value; }
	}

	public override double InstrumentHeight
	{
		get { return this._instrHeight; }
		set { this._instrHeight = value; }
	}

	public override double ScaleFactor
	{
		get { return this._scaleFactor; }
		set { this._scaleFactor = value; }
	}
	public override double ProjectionScale
	{
		get { return this._projorScale; }
		set { this._projorScale = value; }
	}

	public override double HzOrientation
	{
		get { return this._hzOrientation; }
		set { this._hzOrientation = value; }
	}

	public override double RawElevation
	{
		get { return this._rawElevation; }
		set { this._rawElevation = value; }
	}

	public override bool ElevComp
	{
		get { return this._elevComp; }
		set { this._elevComp = value; }
	}

	public override ScaleFactorType ScaleType
	{
		get { return this._scaleDefType; }
		set { this._scaleDefType = value; }
	}

	public override ResectionType ResecType
	{
		get { return this._resType; }
		set { this._resType = value; }
	}

	public override Tribrach Tribrach
	{
		get { return this._tribrach; }
		set { this._tribrach = value; }
	}

	public override Weather Weather
	{
		get { return this._weather; }
		set { this._weather = value; }
	}

	public override DateTime Date
	{
		get { return this._date; }
		set { this._date = value; }
	}

	public override List<BackSight> BackSights
	{
		get { return this._backsighs; }
	}

	public override string Name
	{
		get { return this._name; }
		set { this._name = value; }
	}

	public override double East
	{
		get { return this._east; }
		set { this._east = value; }
	}

	public override double North
	{
		get { return this._north; }
		set { this._north = value; }
	}

	public override double Elevation
	{
		get { return this._elevation; }
		set { this._elevation = value; }
	}

	public override Totalstation TotalStation
	{
		get { return _totalStation; }
		set { _totalStation = value; }
	}
}
