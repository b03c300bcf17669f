/*
 * Stores one IMU measure point as a row of its table and keeps the instance in step with that row.
 * An Init overload fills the fields and inserts the row through Persist, which reads back the new
 * pointId; FindById and FromDataReader rebuild instances from rows read with SELECT *. After that
 * each property setter writes its own column through UpdateColumn keyed by pointId, so setters
 * called before the insert target id 0. Measurement, GNSS measurement and instrument links are
 * stored as ids from SqliteMeasureLine.IdOf and loaded on first read. Delete removes the
 * measurement before the row.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.CylenixIms;
using AlneLor.Data.CylenixIms.PointMeasurements;
using AlneLor.Data.Helper;

/// <summary>
/// IMU measure point backed by one row of the IMU_MEASUREPOINT table, keyed by pointId. A point
/// belongs to a job and, when lineId is not NULL, to one of its measure lines. The measurement and
/// the instruments are kept as ids and loaded on first access; every setter writes its column.
/// </summary>
internal class StoredMeasurePoint3 : MeasurePoint, IIdentifiable
{
	/// <summary>
	/// GetTableName exposes this name so SqliteMeasureLine can select a line's points.
	/// </summary>
	private const string TableName = "IMU_MEASUREPOINT";

	private const string Columns = "jobId, lineId, pointType, name, code, number, east, north, elevation, refEast, refNorth, refElevation, " +
		"inclination, gauge, odometerRaw, measurementId, measurementType, gnssMeasurementId, adapterPosition, trolleyId, trolleyOrientationId, " +
		"trolleyCalibrationId, imuId, imuCalibrationId, embeddedTS, disabled, chordPoint, timestamp";

	private DatabaseContext _database;
	protected bool readOnly;
	/// <summary>
	/// Value of the pointId column: 0 before the insert and after Delete, and the only field Equals
	/// and GetHashCode look at.
	/// </summary>
	private int _id;
	private int _jobId;
	/// <summary>
	/// 0 for a point that belongs to no line; the insert writes NULL in that case.
	/// </summary>
	private int _lineId;
	private ImuPointType _pointType;
	private string _name;
	private string _code;
	private int _number;
	private double _east;
	private double _north;
	private double _elevation;
	private double _refEast;
	private double _refNorth;
	private double _refElevation;
	private double _inclination;
	private double _gauge;
	private int _odometerRaw;
	private int _measurementId;
	/// <summary>
	/// Together with _measurementId, this tells MeasurementFactory which kind of record to load.
	/// </summary>
	private ImuPointMeasurement _measurementType;
	private int _gnssMeasurementId;
	private TrolleyAdapterPosition _adapterPosition;
	private int _trolleyId;
	private int _trolleyOrientationId;
	private int _trolleyCalibrationId;
	private int _imuId;
	private int _imuCalibrationId;
	private long _embeddedTS;
	/// <summary>
	/// Persist takes no parameter for this flag, so a new instance inserts 0, and only the setter
	/// or FromDataReader changes it.
	/// </summary>
	private bool _disabled;
	private bool _chordPoint;
	private DateTime _timestamp;
	private PointMeasurement _measurement;
	private GnssMeasurement _gnssMeasurement;
	private Trolley _trolley;
	private TrolleyOrientation _trolleyOrientation;
	private TrolleyCalibration _trolleyCalibration;
	private Imu _imu;
	private ImuCalibrationResult _imuCalibration;

	public StoredMeasurePoint3(DatabaseContext database, bool readOnly)
	{
		this._database = database;
		this.readOnly = readOnly;
	}

	public static string GetTableName()
	{
		return TableName;
	}

	public int Id => this._id;

	/// <summary>
	/// Only Name is validated, and the raw value is compared before validation, so a value that
	/// CreateValidPointName turns into the stored name still causes a write.
	/// </summary>
	public override string Name { get => this._name; set { if (value != this._name) { this._name = DataChecker.CreateValidPointName(value); this.UpdateColumn("name", this._name); } } }
	/// <summary>
	/// Unlike Persist, which turns a null code into an empty one, this setter writes null as given.
	/// </summary>
	public override string Code { get => this._code; set { if (value != this._code) { this._code = value; this.UpdateColumn("code", value); } } }
	public override int PointId { get => this._number; set { if (value != this._number) { this._number = value; this.UpdateColumn("number", value); } } }
	public override long EmbeddedTS { get => this._embeddedTS; set { if (value != this._embeddedTS) { this._embeddedTS = value; this.UpdateColumn("embeddedTS", value); } } }
	/// <summary>
	/// The comparison is on DateTime, and the write is the ToLongDB long that FromDataReader turns
	/// back with ConvertTimeStamp.
	/// </summary>
	public override DateTime Timestamp { get => this._timestamp; set { if (value != this._timestamp) { this._timestamp = value; this.UpdateColumn("timestamp", TimestampConverter.ToLongDB(value)); } } }
	public override ImuPointType PointType { get => this._pointType; set { if (value != this._pointType) { this._pointType = value; this.UpdateColumn("pointType", (int)value); } } }
	/// <summary>
	/// Because NaN != NaN is true, setting NaN on a double property writes the column on every
	/// call.
	/// </summary>
	public override double East { get => this._east; set { if (value != this._east) { this._east = value; this.UpdateColumn("east", value); } } }
	public override double North { get => this._north; set { if (value != this._north) { this._north = value; this.UpdateColumn("north", value); } } }
	public override double Elevation { get => this._elevation; set { if (value != this._elevation) { this._elevation = value; this.UpdateColumn("elevation", value); } } }
	public override double RefEast { get => this._refEast; set { if (value != this._refEast) { this._refEast = value; this.UpdateColumn("refEast", value); } } }
	public override double RefNorth { get => this._refNorth; set { if (value != this._refNorth) { this._refNorth = value; this.UpdateColumn("refNorth", value); } } }
	public override double RefElevation { get => this._refElevation; set { if (value != this._refElevation) { this._refElevation = value; this.UpdateColumn("refElevation", value); } } }
	public override double Inclination { get => this._inclination; set { if (value != this._inclination) { this._inclination = value; this.UpdateColumn("inclination", value); } } }
	public override double Gauge { get => this._gauge; set { if (value != this._gauge) { this._gauge = value; this.UpdateColumn("gauge", value); } } }
	public override int OdometerRaw { get => this._odometerRaw; set { if (value != this._odometerRaw) { this._odometerRaw = value; this.UpdateColumn("odometerRaw", value); } } }
	public override TrolleyAdapterPosition TrolleyAdapterPosition { get => this._adapterPosition; set { if (value != this._adapterPosition) { this._adapterPosition = value; this.UpdateColumn("adapterPosition", (int)value); } } }
	/// <summary>
	/// Booleans are written as 0 or 1 and read back by testing for nonzero.
	/// </summary>
	public override bool Disabled { get => this._disabled; set { if (value != this._disabled) { this._disabled = value; this.UpdateColumn("disabled", Convert.ToInt32(value)); } } }
	public override bool IsChordPoint { get => this._chordPoint; set { if (value != this._chordPoint) { this._chordPoint = value; this.UpdateColumn("chordPoint", Convert.ToInt32(value)); } } }

	public override PointMeasurement Measurement
	{
		get
		{
			// With measurementId 0 no lookup is made; otherwise the stored type picks the record
			// kind that MeasurementFactory creates.
			if (this._measurement == null && this._measurementId > 0)
				this._measurement = MeasurementFactory.CreateMeasurement(this._measurementId, this._measurementType, this._database, this.readOnly);
			return this._measurement;
		}
		set
		{
			// Unlike the value setters, this one writes both columns on every call, even for the
			// same measurement; null gives id 0 and type 0.
			this._measurement = value;
			this._measurementId = SqliteMeasureLine.IdOf(value);
			this._measurementType = value != null ? value.MeasurementType : 0;
			this.UpdateColumn("measurementId", this._measurementId);
			this.UpdateColumn("measurementType", (int)this._measurementType);
		}
	}

	public override GnssMeasurement GnssMeasurement
	{
		get
		{
			// Loaded by id on first read, through StoredGnssMeasurement instead of the database
			// factory; id 0 skips the lookup.
			if (this._gnssMeasurement == null && this._gnssMeasurementId > 0)
				this._gnssMeasurement = StoredGnssMeasurement.LoadById(this._gnssMeasurementId, this._database, this.readOnly);
			return this._gnssMeasurement;
		}
		set
		{
			this._gnssMeasurement = value;
			this._gnssMeasurementId = SqliteMeasureLine.IdOf(value);
			this.UpdateColumn("gnssMeasurementId", this._gnssMeasurementId);
		}
	}

	public override Trolley Trolley
	{
		get
		{
			if (this._trolley == null && this._trolleyId > 0)
				this._trolley = this._database.Factory.GetTrolley(this._trolleyId);
			return this._trolley;
		}
		set
		{
			// The link setters cache the object and write its id on every call; null or an object
			// that is not IIdentifiable links as 0.
			this._trolley = value;
			this._trolleyId = SqliteMeasureLine.IdOf(value);
			this.UpdateColumn("trolleyId", this._trolleyId);
		}
	}

	public override TrolleyOrientation TrolleyOrientation
	{
		get
		{
			if (this._trolleyOrientation == null && this._trolleyOrientationId > 0)
				this._trolleyOrientation = this._database.Factory.GetTrolleyOrientation(this._trolleyOrientationId);
			return this._trolleyOrientation;
		}
		set
		{
			this._trolleyOrientation = value;
			this._trolleyOrientationId = SqliteMeasureLine.IdOf(value);
			this.UpdateColumn("trolleyOrientationId", this._trolleyOrientationId);
		}
	}

	public override TrolleyCalibration TrolleyCalibration
	{
		get
		{
			if (this._trolleyCalibration == null && this._trolleyCalibrationId > 0)
				this._trolleyCalibration = this._database.Factory.GetTrolleyCalibration(this._trolleyCalibrationId);
			return this._trolleyCalibration;
		}
		set
		{
			this._trolleyCalibration = value;
			this._trolleyCalibrationId = SqliteMeasureLine.IdOf(value);
			this.UpdateColumn("trolleyCalibrationId", this._trolleyCalibrationId);
		}
	}

	public override Imu Imu
	{
		get
		{
			if (this._imu == null && this._imuId > 0)
				this._imu = this._database.Factory.GetImu(this._imuId);
			return this._imu;
		}
		set
		{
			this._imu = value;
			this._imuId = SqliteMeasureLine.IdOf(value);
			this.UpdateColumn("imuId", this._imuId);
		}
	}

	public override ImuCalibrationResult ImuCalibration
	{
		get
		{
			// The calibration id is passed to GetPrism and the result is wrapped as
			// DbImuCalibrationResult, as SqliteMeasureLine does for its calibration.
			if (this._imuCalibration == null && this._imuCalibrationId > 0)
				this._imuCalibration = new DbImuCalibrationResult(this._database.Factory.GetPrism(this._imuCalibrationId), this._database, this.readOnly);
			return this._imuCalibration;
		}
		set
		{
			this._imuCalibration = value;
			this._imuCalibrationId = SqliteMeasureLine.IdOf(value);
			this.UpdateColumn("imuCalibrationId", this._imuCalibrationId);
		}
	}

	public override void Init(MeasureLine line, MeasurePoint point)
	{
		// Copies the source point's values into a new row under the line; Disabled is not among
		// them, and the source's lazy getters may load its measurement and instruments to supply
		// them.
		this.Init(line, point.PointType, point.Name, point.Code, point.PointId, point.East, point.North, point.Elevation, point.RefEast, point.RefNorth, point.RefElevation, point.Inclination, point.Gauge, point.OdometerRaw, point.Measurement, point.GnssMeasurement, point.TrolleyAdapterPosition, point.Trolley, point.TrolleyOrientation, point.TrolleyCalibration, point.Imu, point.ImuCalibration, point.EmbeddedTS, point.IsChordPoint, point.Timestamp);
	}

	public override void Init(Job job, MeasurePoint point)
	{
		// Same copy, but the new row belongs to the job alone.
		this.Init(job, point.PointType, point.Name, point.Code, point.PointId, point.East, point.North, point.Elevation, point.RefEast, point.RefNorth, point.RefElevation, point.Inclination, point.Gauge, point.OdometerRaw, point.Measurement, point.GnssMeasurement, point.TrolleyAdapterPosition, point.Trolley, point.TrolleyOrientation, point.TrolleyCalibration, point.Imu, point.ImuCalibration, point.EmbeddedTS, point.IsChordPoint, point.Timestamp);
	}

	/// <summary>
	/// A point of a line belongs to the line's job as well.
	/// </summary>
	public override void Init(MeasureLine line, ImuPointType pointType, string name, string code, int pointId, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double inclination, double gauge, int odometer, PointMeasurement measurement, GnssMeasurement gnssMeasurement, TrolleyAdapterPosition adapterPosition, Trolley trolley, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalibration, Imu imu, ImuCalibrationResult imuCalibration, long embeddedTS, bool isChordPoint, DateTime timestamp)
	{
		// Set before Persist because the insert reads it.
		this._lineId = SqliteMeasureLine.IdOf(line);
		// Only a SqliteMeasureLine can supply its job id; any other line gives jobId 0.
		this.Persist(line is SqliteMeasureLine storedLine ? storedLine.JobId : 0, pointType, name, code, pointId, east, north, elevation, refEast, refNorth, refElevation, inclination, gauge, odometer, measurement, gnssMeasurement, adapterPosition, trolley, trolleyOri, trolleyCalibration, imu, imuCalibration, embeddedTS, isChordPoint, timestamp);
	}

	/// <summary>
	/// A point of the job alone: its lineId stays NULL.
	/// </summary>
	public override void Init(Job job, ImuPointType pointType, string name, string code, int pointId, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double inclination, double gauge, int odometer, PointMeasurement measurement, GnssMeasurement gnssMeasurement, TrolleyAdapterPosition adapterPosition, Trolley trolley, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalibration, Imu imu, ImuCalibrationResult imuCalibration, long embeddedTS, bool isChordPoint, DateTime timestamp)
	{
		// Reset so that an instance that held a line id does not keep it; 0 is inserted as NULL.
		this._lineId = 0;
		this.Persist(SqliteMeasureLine.IdOf(job), pointType, name, code, pointId, east, north, elevation, refEast, refNorth, refElevation, inclination, gauge, odometer, measurement, gnssMeasurement, adapterPosition, trolley, trolleyOri, trolleyCalibration, imu, imuCalibration, embeddedTS, isChordPoint, timestamp);
	}

	private void Persist(int jobId, ImuPointType pointType, string name, string code, int pointId, double east, double north, double elevation, double refEast, double refNorth, double refElevation, double inclination, double gauge, int odometer, PointMeasurement measurement, GnssMeasurement gnssMeasurement, TrolleyAdapterPosition adapterPosition, Trolley trolley, TrolleyOrientation trolleyOri, TrolleyCalibration trolleyCalibration, Imu imu, ImuCalibrationResult imuCalibration, long embeddedTS, bool isChordPoint, DateTime timestamp)
	{
		this._jobId = jobId;
		this._pointType = pointType;
		// A null or empty name is stored as an empty name; any other name passes through
		// CreateValidPointName.
		this._name = string.IsNullOrEmpty(name) ? "" : DataChecker.CreateValidPointName(name);
		this._code = code ?? "";
		this._number = pointId;
		this._east = east;
		this._north = north;
		this._elevation = elevation;
		this._refEast = refEast;
		this._refNorth = refNorth;
		this._refElevation = refElevation;
		this._inclination = inclination;
		this._gauge = gauge;
		this._odometerRaw = odometer;
		this._measurement = measurement;
		// The objects are cached alongside their ids, so the getters return them without a lookup.
		this._measurementId = SqliteMeasureLine.IdOf(measurement);
		// A missing measurement is stored with type 0, as the Measurement setter writes it.
		this._measurementType = measurement != null ? measurement.MeasurementType : 0;
		this._gnssMeasurement = gnssMeasurement;
		this._gnssMeasurementId = SqliteMeasureLine.IdOf(gnssMeasurement);
		this._adapterPosition = adapterPosition;
		this._trolley = trolley;
		this._trolleyId = SqliteMeasureLine.IdOf(trolley);
		this._trolleyOrientation = trolleyOri;
		this._trolleyOrientationId = SqliteMeasureLine.IdOf(trolleyOri);
		this._trolleyCalibration = trolleyCalibration;
		this._trolleyCalibrationId = SqliteMeasureLine.IdOf(trolleyCalibration);
		this._imu = imu;
		this._imuId = SqliteMeasureLine.IdOf(imu);
		this._imuCalibration = imuCalibration;
		this._imuCalibrationId = SqliteMeasureLine.IdOf(imuCalibration);
		this._embeddedTS = embeddedTS;
		this._chordPoint = isChordPoint;
		this._timestamp = timestamp;

		DbCommand command = this._database.DbManager.Open(true);
		try
		{
			// A lineId of 0 goes in as DBNull so the column holds NULL, which FromDataReader reads
			// back as 0; the two flags go in as 0 or 1 and the timestamp as a ToLongDB long.
			object[] values = { this._jobId, this._lineId > 0 ? (object)this._lineId : DBNull.Value, (int)this._pointType, this._name, this._code,
				this._number, this._east, this._north, this._elevation, this._refEast, this._refNorth, this._refElevation, this._inclination, this._gauge,
				this._odometerRaw, this._measurementId, (int)this._measurementType, this._gnssMeasurementId, (int)this._adapterPosition, this._trolleyId,
				this._trolleyOrientationId, this._trolleyCalibrationId, this._imuId, this._imuCalibrationId, this._embeddedTS, Convert.ToInt32(this._disabled),
				Convert.ToInt32(this._chordPoint), TimestampConverter.ToLongDB(this._timestamp) };
			string[] names = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				names[i] = "@p" + i.ToString();
				command.Parameters.Add(new SQLiteParameter(names[i], values[i]));
			}
			command.CommandText = "INSERT INTO " + TableName + "(" + Columns + ") VALUES(" + string.Join(", ", names) + ")";
			// The new pointId is read only when the insert reported a row; the parameters are
			// cleared first so the id query runs without them.
			if (command.ExecuteNonQuery() != 0)
			{
				command.Parameters.Clear();
				command.CommandText = DatabaseContext.SELECT_LAST_INSERTED_ID;
				this._id = Convert.ToInt32(command.ExecuteScalar());
			}
		}
		finally
		{
			command?.Dispose();
		}
		this._database.DbManager.Close();
	}

	/// <summary>
	/// Removes the point's row; its measurement record goes with it.
	/// </summary>
	public override void Delete()
	{
		// Reading Measurement loads the record if only its id is known, so a point read from the
		// database also deletes its measurement; a point without one skips this.
		this.Measurement?.Delete();
		DbCommand command = this._database.DbManager.Open(true);
		try
		{
			command.CommandText = "DELETE FROM " + TableName + " WHERE pointId=@id";
			command.Parameters.Add(new SQLiteParameter("@id", this._id));
			command.ExecuteNonQuery();
		}
		finally
		{
			command?.Dispose();
		}
		this._database.DbManager.Close();
		// The instance keeps its other fields, but Equals, GetHashCode and any later setter now
		// use id 0.
		this._id = 0;
	}

	public override bool Equals(object obj)
	{
		return obj is StoredMeasurePoint3 other && other._id == this._id;
	}

	public override int GetHashCode()
	{
		return this._id;
	}

	/// <summary>
	/// Zero or less, or an id without a row, gives null.
	/// </summary>
	public static StoredMeasurePoint3 FindById(int id, DatabaseContext database, bool readOnly)
	{
		StoredMeasurePoint3 point = null;
		// A zero or negative id skips the database entirely.
		if (id > 0)
		{
			DbCommand command = database.DbManager.Open(true);
			try
			{
				command.CommandText = "SELECT * FROM " + TableName + " WHERE pointId=@id";
				command.Parameters.Add(new SQLiteParameter("@id", id));
				using (DbDataReader reader = command.ExecuteReader())
				{
					// Only the first matching row is read.
					if (reader.Read())
						point = FromDataReader(reader, database, readOnly);
				}
			}
			catch (Exception)
			{
				// A failed query marks the manager for rollback and closes it before rethrowing,
				// because the Close below runs only on success.
				database.DbManager.RollBack = true;
				database.DbManager.Close();
				throw;
			}
			finally
			{
				command?.Dispose();
			}
			database.DbManager.Close();
		}
		return point;
	}

	/// <summary>
	/// Reads a row selected with "SELECT *"; a NULL lineId reads as 0.
	/// </summary>
	public static StoredMeasurePoint3 FromDataReader(DbDataReader reader, DatabaseContext database, bool readOnly)
	{
		if (reader == null)
			return null;
		// lineId is tested for DBNull first, because Convert.ToInt32 throws on DBNull.Value.
		object lineId = reader["lineId"];
		// Every other column is converted directly, so a NULL in any of them throws; the related
		// objects stay unloaded until their getters run.
		return new StoredMeasurePoint3(database, readOnly)
		{
			_id = Convert.ToInt32(reader["pointId"]),
			_jobId = Convert.ToInt32(reader["jobId"]),
			_lineId = lineId is DBNull ? 0 : Convert.ToInt32(lineId),
			_pointType = (ImuPointType)Convert.ToInt32(reader["pointType"]),
			_name = Convert.ToString(reader["name"]),
			_code = Convert.ToString(reader["code"]),
			_number = Convert.ToInt32(reader["number"]),
			_east = Convert.ToDouble(reader["east"]),
			_north = Convert.ToDouble(reader["north"]),
			_elevation = Convert.ToDouble(reader["elevation"]),
			_refEast = Convert.ToDouble(reader["refEast"]),
			_refNorth = Convert.ToDouble(reader["refNorth"]),
			_refElevation = Convert.ToDouble(reader["refElevation"]),
			_inclination = Convert.ToDouble(reader["inclination"]),
			_gauge = Convert.ToDouble(reader["gauge"]),
			_odometerRaw = Convert.ToInt32(reader["odometerRaw"]),
			_measurementId = Convert.ToInt32(reader["measurementId"]),
			_measurementType = (ImuPointMeasurement)Convert.ToInt32(reader["measurementType"]),
			_gnssMeasurementId = Convert.ToInt32(reader["gnssMeasurementId"]),
			_adapterPosition = (TrolleyAdapterPosition)Convert.ToInt32(reader["adapterPosition"]),
			_trolleyId = Convert.ToInt32(reader["trolleyId"]),
			_trolleyOrientationId = Convert.ToInt32(reader["trolleyOrientationId"]),
			_trolleyCalibrationId = Convert.ToInt32(reader["trolleyCalibrationId"]),
			_imuId = Convert.ToInt32(reader["imuId"]),
			_imuCalibrationId = Convert.ToInt32(reader["imuCalibrationId"]),
			_embeddedTS = Convert.ToInt64(reader["embeddedTS"]),
			_disabled = Convert.ToInt32(reader["disabled"]) != 0,
			_chordPoint = Convert.ToInt32(reader["chordPoint"]) != 0,
			_timestamp = TimestampConverter.ConvertTimeStamp(Convert.ToInt64(reader["timestamp"])),
		};
	}

	private void UpdateColumn(string column, object value)
	{
		DbCommand command = this._database.DbManager.Open(true);
		try
		{
			// The row is found by pointId, so before the insert or after Delete the statement
			// targets id 0.
			command.CommandText = "UPDATE " + TableName + " SET " + column + "=@value WHERE pointId=@id";
			command.Parameters.Add(new SQLiteParameter("@id", this._id));
			command.Parameters.Add(new SQLiteParameter("@value", value));
			command.ExecuteNonQuery();
		}
		finally
		{
			command?.Dispose();
		}
		this._database.DbManager.Close();
	}
}
