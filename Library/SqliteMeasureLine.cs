/*
 * Maps one measure line to a row of its table through the shared DbManager. Init inserts the row
 * and reads back its id, and FromReader rebuilds an instance from a selected row. The setters,
 * WriteRawImsData and Delete each open the manager, run one parameterized statement keyed by that
 * id and close it again. Instruments and calibrations are stored as ids taken with IdOf and
 * fetched through the database factory on first read. Points are selected from the point table by
 * lineId, so GetPointList and Delete only find them once the line's id is set.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.CylenixIms;
using AlneLor.Data.Helper;

/// <summary>
/// Measure line backed by one row of the IMU_MEASURELINE table. Instruments and calibrations are
/// kept as ids and loaded on first access; the raw IMS data stays in the row and is read on demand.
/// </summary>
internal class SqliteMeasureLine : MeasureLine, IIdentifiable
{
	private const string TableName = "IMU_MEASURELINE";

	/// <summary>
	/// The insert column order; FromReader reads "id, " followed by these columns.
	/// </summary>
	private const string Columns = "jobId, name, startChainage, statisticId, startTime, endTime, trolleyId, trolleyOrientationId, " +
		"trolleyCalibrationId, imuId, imuCalibrationId, timestamp, status, surveyType, source";

	private DatabaseContext _database;
	protected bool readOnly;
	/// <summary>
	/// 0 until Init inserts the row or FromReader reads it, and again after Delete; Equals and
	/// GetHashCode use only this, so two unsaved lines compare equal.
	/// </summary>
	private int _id;
	private int _jobId;
	private string _name;
	private double _startChainage;
	private int _statisticId;
	private DateTime _startTime;
	private DateTime _endTime;
	private DateTime _timestamp;
	private ImuMeasLineStatus _status;
	private ImsSurveyType _surveyType;
	/// <summary>
	/// An id of 0 stands for no related object, and the lazy getters then return the cached object
	/// or null without asking the factory.
	/// </summary>
	private int _trolleyId;
	private int _trolleyOrientationId;
	private int _trolleyCalibrationId;
	private int _imuId;
	private int _imuCalibrationId;
	private Trolley _trolley;
	private TrolleyOrientation _trolleyOrientation;
	private TrolleyCalibration _trolleyCalibration;
	private Imu _imu;
	private ImuCalibrationResult _imuCalibration;

	public SqliteMeasureLine(DatabaseContext database, bool readOnly)
	{
		this._database = database;
		this.readOnly = readOnly;
	}

	public static string GetTableName()
	{
		return TableName;
	}

	internal int JobId => this._jobId;

	public int Id => this._id;

	public override string Name
	{
		get => this._name;
		set
		{
			// The raw value is compared before validation, so a value that differs only in what
			// CreateValidName changes still writes the unchanged stored name.
			if (this._name != value)
			{
				this._name = DataChecker.CreateValidName(value);
				this.UpdateColumn("name", this._name);
			}
		}
	}

	public override double StartChainage => this._startChainage;
	public override DateTime StartTime => this._startTime;
	public override DateTime EndTime => this._endTime;
	public override DateTime Timestamp => this._timestamp;
	public override ImsSurveyType SurveyType => this._surveyType;

	/// <summary>
	/// A line is complete once its run has been stopped, i.e. it has an end time after its start.
	/// </summary>
	public override bool IsComplete => this._endTime > this._startTime;

	public override ImuMeasLineStatus Status
	{
		get => this._status;
		set
		{
			if (value != this._status)
			{
				this._status = value;
				// Written as the enum's integer, which FromReader casts back.
				this.UpdateColumn("status", (int)this._status);
			}
		}
	}

	public override Trolley Trolley
	{
		get
		{
			// A null result from the factory leaves the cache empty, so the next read asks the
			// factory again.
			if (this._trolley == null && this._trolleyId > 0)
				this._trolley = this._database.Factory.GetTrolley(this._trolleyId);
			return this._trolley;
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
	}

	public override TrolleyCalibration TrolleyCalibration
	{
		get
		{
			if (this._trolleyCalibration == null && this._trolleyCalibrationId > 0)
				this._trolleyCalibration = this._database.Factory.GetTrolleyCalibration(this._trolleyCalibrationId);
			return this._trolleyCalibration;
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
	}

	public override ImuCalibrationResult ImuCalibration
	{
		get
		{
			// Loaded the way the IMU point records load theirs.
			if (this._imuCalibration == null && this._imuCalibrationId > 0)
				this._imuCalibration = new DbImuCalibrationResult(this._database.Factory.GetPrism(this._imuCalibrationId), this._database, this.readOnly);
			return this._imuCalibration;
		}
	}

	/// <summary>
	/// Stores the line under the job; objects that are not IIdentifiable are stored as id 0.
	/// isTemporary goes into the source column as the job does with its own flag.
	/// </summary>
	public override void Init(Job job, string name, double startChainage, MeasureLineStatistic statistic, byte[] rawImsData,
		DateTime startTime, DateTime endTime, Trolley trolley, TrolleyOrientation trolleyOrientation, TrolleyCalibration trolleyCalibration,
		Imu imu, ImuCalibrationResult imuCalibration, DateTime timestamp, ImuMeasLineStatus status, ImsSurveyType surveyType, bool isTemporary)
	{
		// Fields are set before the insert because the values array below reads them back; the
		// objects are cached as given, so the getters return them without a factory call.
		this._jobId = IdOf(job);
		// A null name is stored as an empty name; any other name passes through CreateValidName.
		this._name = string.IsNullOrEmpty(name) ? "" : DataChecker.CreateValidName(name);
		this._startChainage = startChainage;
		this._statisticId = IdOf(statistic);
		this._startTime = startTime;
		this._endTime = endTime;
		this._timestamp = timestamp;
		this._status = status;
		this._surveyType = surveyType;
		this._trolley = trolley;
		this._trolleyId = IdOf(trolley);
		this._trolleyOrientation = trolleyOrientation;
		this._trolleyOrientationId = IdOf(trolleyOrientation);
		this._trolleyCalibration = trolleyCalibration;
		this._trolleyCalibrationId = IdOf(trolleyCalibration);
		this._imu = imu;
		this._imuId = IdOf(imu);
		this._imuCalibration = imuCalibration;
		this._imuCalibrationId = IdOf(imuCalibration);

		DbCommand command = this._database.DbManager.Open(true);
		try
		{
			// The fifteen values follow Columns one for one: the three times go in as ToLongDB
			// longs, the enums as integers and isTemporary as 0 or 1.
			object[] values = { this._jobId, this._name, this._startChainage, this._statisticId, TimestampConverter.ToLongDB(this._startTime),
				TimestampConverter.ToLongDB(this._endTime), this._trolleyId, this._trolleyOrientationId, this._trolleyCalibrationId, this._imuId,
				this._imuCalibrationId, TimestampConverter.ToLongDB(this._timestamp), (int)this._status, (int)this._surveyType, Convert.ToInt32(isTemporary) };
			string[] names = new string[values.Length];
			for (int i = 0; i < values.Length; i++)
			{
				// Names run @p0 to @p14, so the VALUES list lines up with the column list by
				// position.
				names[i] = "@p" + i.ToString();
				command.Parameters.Add(new SQLiteParameter(names[i], values[i]));
			}
			command.CommandText = "INSERT INTO " + TableName + "(" + Columns + ") VALUES(" + string.Join(", ", names) + ")";
			// The last inserted id is read only when a row was inserted, on the same command;
			// otherwise _id stays 0.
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

		// Raw data can only be written after the insert, because UpdateColumn finds the row by
		// _id.
		if (rawImsData != null)
			this.WriteRawImsData(rawImsData);
	}

	public override byte[] ReadRawImsData()
	{
		byte[] data = null;
		DbCommand command = this._database.DbManager.Open(true);
		try
		{
			command.CommandText = "SELECT rawImsData FROM " + TableName + " WHERE id=@id";
			command.Parameters.Add(new SQLiteParameter("@id", this._id));
			// A NULL column and a missing row both come back as null through the as cast.
			data = command.ExecuteScalar() as byte[];
		}
		finally
		{
			command?.Dispose();
		}
		this._database.DbManager.Close();
		return data;
	}

	public override void WriteRawImsData(byte[] data)
	{
		this.UpdateColumn("rawImsData", data);
	}

	public override List<MeasurePoint> GetPointList()
	{
		List<MeasurePoint> points = new List<MeasurePoint>();
		DbCommand command = this._database.DbManager.Open(true);
		try
		{
			command.CommandText = "SELECT * FROM " + StoredMeasurePoint3.GetTableName() + " WHERE lineId=@id ORDER BY timestamp";
			command.Parameters.Add(new SQLiteParameter("@id", this._id));
			using (DbDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					points.Add(StoredMeasurePoint3.FromDataReader(reader, this._database, this.readOnly));
				}
			}
		}
		catch (Exception)
		{
			// On failure the manager is marked for rollback and closed before rethrowing, since
			// the Close after the block is skipped.
			this._database.DbManager.RollBack = true;
			this._database.DbManager.Close();
			throw;
		}
		finally
		{
			command?.Dispose();
		}
		this._database.DbManager.Close();
		return points;
	}

	/// <summary>
	/// The line's points go first, then the line row.
	/// </summary>
	public override void Delete()
	{
		// GetPointList builds the whole list before any point is deleted, and it needs _id, which
		// is cleared only at the end.
		foreach (MeasurePoint point in this.GetPointList())
		{
			point.Delete();
		}
		DbCommand command = this._database.DbManager.Open(true);
		try
		{
			command.CommandText = "DELETE FROM " + TableName + " WHERE id=@id";
			command.Parameters.Add(new SQLiteParameter("@id", this._id));
			command.ExecuteNonQuery();
		}
		finally
		{
			command?.Dispose();
		}
		this._database.DbManager.Close();
		// From here on the instance has id 0 for Equals, GetHashCode and any later UpdateColumn
		// call.
		this._id = 0;
	}

	public override bool Equals(object obj)
	{
		return obj is SqliteMeasureLine other && other._id == this._id;
	}

	public override int GetHashCode()
	{
		return this._id;
	}

	/// <summary>
	/// The reader must return the table's columns as created: id, then the insert columns, then rawImsData.
	/// </summary>
	public static SqliteMeasureLine FromReader(DbDataReader reader, DatabaseContext database, bool readOnly)
	{
		if (reader == null)
			return null;
		// Values are read by column name, so their order does not matter; rawImsData stays in the
		// row for ReadRawImsData, and the related objects stay unloaded.
		return new SqliteMeasureLine(database, readOnly)
		{
			_id = Convert.ToInt32(reader["id"]),
			_jobId = Convert.ToInt32(reader["jobId"]),
			_name = Convert.ToString(reader["name"]),
			_startChainage = Convert.ToDouble(reader["startChainage"]),
			_statisticId = Convert.ToInt32(reader["statisticId"]),
			_startTime = TimestampConverter.ConvertTimeStamp(Convert.ToInt64(reader["startTime"])),
			_endTime = TimestampConverter.ConvertTimeStamp(Convert.ToInt64(reader["endTime"])),
			_trolleyId = Convert.ToInt32(reader["trolleyId"]),
			_trolleyOrientationId = Convert.ToInt32(reader["trolleyOrientationId"]),
			_trolleyCalibrationId = Convert.ToInt32(reader["trolleyCalibrationId"]),
			_imuId = Convert.ToInt32(reader["imuId"]),
			_imuCalibrationId = Convert.ToInt32(reader["imuCalibrationId"]),
			_timestamp = TimestampConverter.ConvertTimeStamp(Convert.ToInt64(reader["timestamp"])),
			_status = (ImuMeasLineStatus)Convert.ToInt32(reader["status"]),
			_surveyType = (ImsSurveyType)Convert.ToInt32(reader["surveyType"]),
		};
	}

	internal static int IdOf(object item)
	{
		// Any IIdentifiable supplies its Id; null and every other object give 0, which the lazy
		// getters here and in StoredMeasurePoint3 treat as no link.
		return item is IIdentifiable identifiable ? identifiable.Id : 0;
	}

	private void UpdateColumn(string column, object value)
	{
		DbCommand command = this._database.DbManager.Open(true);
		try
		{
			// Only the column name is concatenated, and each caller passes a literal; the value
			// and id go in as parameters.
			command.CommandText = "UPDATE " + TableName + " SET " + column + "=@value WHERE id=@id";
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
