/*
 * Stores a measurement job as one row of the IMU_JOB SQLite table and keeps that row in step with
 * the object. A job is either created empty and written by Persist, which inserts the row and
 * reads back its id, or rebuilt from a query row by LoadById and FromReader. Most property setters
 * write a changed value at once with an UPDATE keyed by _id, so the row must exist first. Linked
 * objects (reference track, refpoint list, spline) are held as an id plus a cache filled on first
 * read. Lines, points and link statistics are queried again on every access. Database work follows
 * the DbManager pattern: Open(true) returns a command, the command is disposed, then Close runs; a
 * failed read sets RollBack, closes and rethrows.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Common;
using AlneLor.Data.CylenixIms;
using AlneLor.Data.Helper;

/// <summary>
/// Задание на измерение
/// </summary>
internal class JobRecord2 : Job, IIdentifiable
{
	/// <summary>
	/// Supplies the DbManager used for every query and the Factory used to load reference tracks.
	/// </summary>
	private DatabaseContext _database;
	/// <summary>
	/// Passed on to every child record this job creates or loads, so children share the job's
	/// access mode.
	/// </summary>
	protected bool readOnly;
	/// <summary>
	/// Row key of this job in IMU_JOB; it is 0 until Persist succeeds and again after Delete, and
	/// every UPDATE and child query filters on it.
	/// </summary>
	private int _id;
	/// <summary>
	/// Each linked object is kept as a stored id plus a cached instance; id 0 means no link, and
	/// the getters fill the cache from the id on first read.
	/// </summary>
	private int _referenceTrackId;
	private ReferenceTrack _referenceTrack;
	private int _refpointListId;
	private RefPointList _refpointList;
	private int _splineId;
	private SplineTrack _spline;
	private int _version;
	private int _mineId;
	private ImuAnalysisStatus _status;
	private ImuAnalysisType _analysisType;
	private string _name;
	private string _guid;
	private int _pointTypes;
	private int _source;
	/// <summary>
	/// Starts at DateTime.MinValue so that any real timestamp passed to the setter counts as a
	/// change.
	/// </summary>
	private DateTime _timestamp = DateTime.MinValue;
	private string _tableName = "IMU_JOB";

	#region Конструкторы

	/// <summary>
	/// Builds an unsaved job with id 0; Persist or the overriding Init must run before any setter,
	/// because setters update the row by id.
	/// </summary>
	public JobRecord2(DatabaseContext database, bool readOnly)
	{
		this._database = database;
		this.readOnly = readOnly;
		this.ResetFields();
	}

	/// <summary>
	/// The chained constructor runs first, so ResetFields has already zeroed the id and flags
	/// before Init is called.
	/// </summary>
	public JobRecord2(string name, string guid, DatabaseContext database, bool readOnly) : this(database, readOnly)
	{
		this.Init(name, guid);
	}

	/// <summary>
	/// Создание объекта из базы данных
	/// </summary>
	public JobRecord2(int id, string name, string guid, int alignmentId, int referenceTrackId, int refpointListId, int splineId,
		DateTime timestamp, int mineId, ImuAnalysisStatus status, ImuAnalysisType type, int version, int pointTypes, int source,
		DatabaseContext database, bool readOnly) : this(database, readOnly)
	{
		// Only copies the row values into fields and issues no SQL; linked objects stay null and
		// are loaded from their ids when first read.
		this._id = id;
		this._name = name;
		this._guid = guid;
		this._referenceTrackId = referenceTrackId;
		this._refpointListId = refpointListId;
		this._splineId = splineId;
		this._timestamp = timestamp;
		this._mineId = mineId;
		this._version = version;
		this._status = status;
		this._analysisType = type;
		// Goes through SetPointTypesField, which only sets the field, so no UPDATE is sent the way
		// the PointTypes property setter would send one.
		this.SetPointTypesField(pointTypes);
	}

	private void ResetFields()
	{
		this._id = 0;
		this._pointTypes = 0;
		this._source = 0;
	}

	/// <summary>
	/// Inserts a new row for this object and takes the new id. Linked objects count only if they
	/// implement IIdentifiable; otherwise their column is 0. Example: a track with Id 7 whose
	/// Alignment has Id 3 stores referenceTrackId 7 and referenceAlignmentId 3.
	/// </summary>
	internal void Persist(string name, string guid, ReferenceTrack refTrack, RefPointList refPointList, SplineTrack splineTrack, DateTime time, ImuAnalysisStatus status, ImuAnalysisType type, int source)
	{
		// ReadPointTypesField returns 0, so a persisted job starts with no point-type bits set.
		this._pointTypes = this.ReadPointTypesField();
		this._referenceTrackId = 0;
		this._guid = guid;
		// A null or empty name is stored as an empty string; any other name goes through
		// DataChecker.CreateValidName first.
		this._name = string.IsNullOrEmpty(name) ? "" : DataChecker.CreateValidName(name);
		this._version = 0;
		this._mineId = 0;
		this._analysisType = type;
		this._timestamp = time;
		this._status = status;
		this._source = source;
		int alignmentId = 0;

		// A blank guid is replaced here, so the inserted row always has a guid value.
		if (string.IsNullOrEmpty(this._guid))
		{
			this._guid = System.Guid.NewGuid().ToString();
		}

		if (refTrack != null)
		{
			if (refTrack.Alignment is IIdentifiable alignment)
			{
				alignmentId = alignment.Id;
			}

			if (refTrack is IIdentifiable referenceTrack)
			{
				this._referenceTrackId = referenceTrack.Id;
				this._referenceTrack = refTrack;
			}
		}

		this._refpointListId = 0;

		if (refPointList is IIdentifiable dataObject)
		{
			this._refpointListId = dataObject.Id;
			this._refpointList = refPointList;
		}

		this._splineId = 0;
		if (splineTrack is IIdentifiable spline)
		{
			this._splineId = spline.Id;
			this._spline = splineTrack;
		}

		DbCommand command = this._database.DbManager.Open(true);

		try
		{
			// The values must follow the 13 columns of GetColumnList in order. Name and guid are
			// bound as parameters, and the rest are integers written into the text, with the
			// timestamp converted by TimestampConverter.ToLongDB.
			command.CommandText = "INSERT INTO " + this._tableName + "(" + GetColumnList() + ")" +
			                      "   VALUES(@name, @guid, " + alignmentId.ToString() + ", "
			                                             + this._referenceTrackId.ToString() + ", "
			                                             + this._refpointListId.ToString() + ", "
			                                             + this._splineId.ToString() + ", " +
			                                             TimestampConverter.ToLongDB(this._timestamp).ToString() + ", " +
			                                             this._mineId.ToString() + ", "
			                                             + Convert.ToInt32(this._status).ToString() + ", "
			                                             + Convert.ToInt32(this._analysisType).ToString() +
			                                             ", " + this._version.ToString() + ", "
			                                             + this._pointTypes.ToString() +
			                                             ", " + source.ToString() + ")";
			command.Parameters.Add(new SQLiteParameter("@name", this._name));
			command.Parameters.Add(new SQLiteParameter("@guid", this._guid));
			
			// The id is read back only when the insert reports affected rows; it is taken as the
			// largest id in the table, and otherwise _id keeps its earlier value.
			if (command.ExecuteNonQuery() != 0)
			{
				command.CommandText = "SELECT MAX(id) FROM " + this._tableName;
				this._id = Convert.ToInt32(command.ExecuteScalar());
			}
		}
		finally
		{
			command?.Dispose();
		}

		_database.DbManager.Close();
	}
	#endregion

	public override string Name
	{
		get => this._name;
	
		set
		{
			// The raw value is compared with the stored normalized name, so a value that differs
			// only before normalization still causes an UPDATE.
			if (this._name != value)
			{
				this._name = DataChecker.CreateValidName(value);

				DbCommand command = this._database.DbManager.Open(true);

				try
				{
					command.CommandText = "UPDATE " + this._tableName + " SET name=@name WHERE id=" + this._id.ToString();
					command.Parameters.Add(new SQLiteParameter("@name", this._name));
					command.ExecuteNonQuery();
				}
				finally
				{
					command?.Dispose();
				}

				_database.DbManager.Close();
			}
		}
	}
	
	public override string Guid
	{
		get
		{
			// Reading Guid can write to the database: a job with an empty guid gets a new one that
			// is saved at once.
			if (string.IsNullOrEmpty(_guid))
			{
				NewGuid();
			}

			return this._guid;
		}
	}

	/// <summary>
	/// Makes a new guid and saves it to the guid column of the row with the current id.
	/// </summary>
	private void NewGuid()
	{
		this._guid = System.Guid.NewGuid().ToString();

		DbCommand command = this._database.DbManager.Open(true);
		try
		{
			command.CommandText = "UPDATE " + this._tableName + " SET guid=@guid WHERE id=" + this._id.ToString();
			command.Parameters.Add(new SQLiteParameter("@guid", this._guid));
			command.ExecuteNonQuery();
		}
		finally
		{
			command?.Dispose();
		}

		_database.DbManager.Close();
	}
			
	public override DateTime Timestamp
	{
		get { return this._timestamp; }
	
		set
		{
			if (value != this._timestamp)
			{
				this._timestamp = value;

				DbCommand command = this._database.DbManager.Open(true);

				try
				{
					// The DateTime is stored as the long from TimestampConverter.ToLongDB;
					// FromReader turns it back with ConvertTimeStamp.
					command.CommandText = "UPDATE " + this._tableName + " SET timestamp=" +
					                      TimestampConverter.ToLongDB(this._timestamp).ToString() + " WHERE id=" + this._id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command?.Dispose();
				}

				_database.DbManager.Close();
			}
		}
	}
			
	public override ReferenceTrack ReferenceTrack
	{
		get
		{
			// Loads the track through the Factory only when an id is stored and nothing is cached
			// yet; with id 0 the getter returns null.
			if(this._referenceTrack == null && this._referenceTrackId != 0)
			{
				this._referenceTrack = this._database.Factory.GetReferenceTrack(this._referenceTrackId);
			}

			return this._referenceTrack;
		}
		set
		{
			// A value that is not IIdentifiable, null included, clears both the id and the cache,
			// so the row stores 0 and the getter then returns null.
			if (this._referenceTrack != value)
			{
				int alignmentId = 0;
				this._referenceTrackId = 0;
				this._referenceTrack = null;
				
				if (value is IIdentifiable referenceTrack)
				{
					this._referenceTrackId = referenceTrack.Id;
					this._referenceTrack = value;

					if (value.Alignment is IIdentifiable alignment)
					{
						alignmentId = alignment.Id;		
					}
				}

				DbCommand command = this._database.DbManager.Open(true);

				try
				{
					// The track id and the alignment id are written by two UPDATEs on the same
					// command; the alignment id stays 0 when the new track has no identifiable
					// alignment.
					command.CommandText = "UPDATE " + this._tableName + " SET referenceTrackId=" + this._referenceTrackId.ToString() + " WHERE id=" +
					                      this._id.ToString();
					command.ExecuteNonQuery();

					command.CommandText = "UPDATE " + this._tableName + " SET referenceAlignmentId=" + alignmentId.ToString() + " WHERE id=" +
					                      this._id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command?.Dispose();
				}

				_database.DbManager.Close();
			}
		}
	}
	
	public override RefPointList RefpointList
	{
		get
		{
			// A stored list is wrapped in a new StoredRefPointList built from the id and this
			// job's access mode.
			if (this._refpointList == null && this._refpointListId != 0)
			{
				this._refpointList = new StoredRefPointList(this._refpointListId, this.readOnly, this._database);
			}

			return this._refpointList;
		}

		set
		{
			if (this._refpointList != value)
			{
				this._refpointListId = 0;
				// Unlike ReferenceTrack, a value that is not IIdentifiable stays cached while
				// refpointListId is saved as 0, so it is gone after a reload.
				this._refpointList = value;
				if (value is IIdentifiable dataObject)
				{
					this._refpointListId = dataObject.Id;
				}

				DbCommand command = _database.DbManager.Open(true);

				try
				{
					command.CommandText = "UPDATE " + this._tableName + " SET refpointListId=" + this._refpointListId.ToString() + " WHERE id=" +
					                      this._id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command?.Dispose();
				}
				
				_database.DbManager.Close();
			}
		}
	}
	
	public override ImuAnalysisStatus Status
	{
		get { return this._status; }
	
		set
		{
			if (value != this._status)
			{
				this._status = value;

				DbCommand command = this._database.DbManager.Open(true);

				try
				{
					// The enum is stored as its integer value; FromReader maps it back with
					// Enum.ToObject.
					command.CommandText = "UPDATE " + this._tableName + " SET status=" +
					                      ((int) this._status).ToString() + " WHERE id=" + this._id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command?.Dispose();
				}

				_database.DbManager.Close();
			}
		}
	}
	
	public override ImuAnalysisType AnalysisType
	{
		get { return this._analysisType; }
	
		set
		{
			if (value != this._analysisType)
			{
				this._analysisType = value;

				DbCommand command = this._database.DbManager.Open(true);

				try
				{
					command.CommandText = "UPDATE " + this._tableName + " SET type=" +
					                      ((int) this._analysisType).ToString() + " WHERE id=" + this._id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command?.Dispose();
				}

				_database.DbManager.Close();
			}
		}
	}
	
	public override List<JobLinkStatistic> LinkStatistic
	{
		get
		{
			// A new list is built from the link table on each read, so callers get a snapshot and
			// changes to it are not saved.
			List<JobLinkStatistic> linkStatistic = new List<JobLinkStatistic>();
			
			DbCommand command = this._database.DbManager.Open(true);

			try
			{
				command.CommandText = "SELECT * FROM " + JobLinkRecord.GetTableName() + " WHERE jobId=" +
				                      this._id.ToString();

				using (DbDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						linkStatistic.Add((JobLinkStatistic)JobLinkRecord.FromReader(reader, this._database, this.readOnly));
					}
				}
			}
			catch (Exception)
			{
				this._database.DbManager.RollBack = true;
				this._database.DbManager.Close();
				throw;
			}
			finally
			{
				command?.Dispose();
			}

			_database.DbManager.Close();
			return linkStatistic;
		}
	}
	
	#region Контейнер данных

	public override void Init(string name, string guid, ReferenceTrack refTrack, RefPointList refPointList, SplineTrack splineTrack,
		DateTime time, ImuAnalysisStatus status, ImuAnalysisType type, bool isTemporary)
	{
		// The isTemporary flag is saved in the source column as 1 or 0.
		this.Persist(name, guid, refTrack, refPointList, splineTrack, time, status, type, Convert.ToInt32(isTemporary));
	}
	
	/// <summary>
	/// Removes dependents before the job row: measure lines, line-related points, points without a
	/// line of all types, the spline if this job alone uses it, then link statistics. The job's id
	/// is cleared at the end.
	/// </summary>
	public override void Delete()
	{
		foreach (MeasureLine line in this.MeasureLines)
		{
			line.Delete();
		}

		foreach (MeasurePoint point in this.MeasurePointsAtLine)
		{
			point.Delete();
		}

		foreach (MeasurePoint point in this.GetMeasurePoints(false, ImuPointType.All))
		{
			point.Delete();
		}

		this.DeleteSpline();
		
		this.ClearLinkStatistic();

		DbCommand command = this._database.DbManager.Open(true);

		try
		{
			command.CommandText = "DELETE FROM " + this._tableName + " WHERE id=" + this._id.ToString();
			command.ExecuteNonQuery();
		}
		finally
		{
			command?.Dispose();
		}

		_database.DbManager.Close();

		this._id = 0;
	}

	#endregion

	/// <summary>
	/// Setting this property writes the pointTypes column, while SetPointTypesField changes only
	/// the field.
	/// </summary>
	private int PointTypes
	{
		get { return this._pointTypes; }
		set
		{
			if (value != this._pointTypes)
			{
				this._pointTypes = value;

				DbCommand command = this._database.DbManager.Open(true);

				try
				{
					command.CommandText = "UPDATE " + this._tableName + " SET pointTypes=" + this._pointTypes.ToString() +
					                      " WHERE id=" + this._id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command?.Dispose();
				}

				_database.DbManager.Close();
			}
		}
	}

	private void SetPointTypesField(int value)
	{
		this._pointTypes = value;
	}

	private int ReadPointTypesField()
	{
		return 0;
	}

	/// <summary>
	/// Tests bit k of v. Example: v = 5 (binary 101) gives true for k = 2 and false for k = 1.
	/// </summary>
	private bool IsPointTypesField(int v, int k)
	{
		return (v & (1 << k)) != 0;
	}

	/// <summary>
	/// Sets or clears bit k in v in place. Example: v = 5 with k = 1 and value true becomes 7; v =
	/// 5 with k = 0 and value false becomes 4.
	/// </summary>
	private void SetPointTypesField(ref int v, bool value, int k)
	{
		if (value)
		{
			v |= (1 << k);
		}
		else
		{
			v &= ~(1 << k);
		}
	}

	public override SplineTrack Spline
	{
		get
		{
			// Loads only for a positive id, while the other linked getters test for any non-zero
			// id.
			if (this._spline == null && this._splineId > 0)
			{
				this._spline = StoredSplineTrack.FindById(this._splineId, this._database, this.readOnly);
			}

			return this._spline;
		}

		set
		{
			if (this._spline != value)
			{
				// The old spline is released first; DeleteSpline removes it from the database only
				// when no other job row refers to it.
				this.DeleteSpline();

				this._splineId = 0;
				this._spline = null;

				if (value is IIdentifiable spline)
				{
					this._splineId = spline.Id;
					this._spline = value;
				}

				DbCommand command = _database.DbManager.Open(true);

				try
				{
					command.CommandText = "UPDATE " + this._tableName + " SET splineId=" + this._splineId.ToString() +
					                      " WHERE id=" + this._id.ToString();
					command.ExecuteNonQuery();
				}
				finally
				{
					command?.Dispose();
				}

				_database.DbManager.Close();
			}
		}
	}

	public override List<MeasureLine> MeasureLines
	{
		get
		{
			List<MeasureLine> measureLines = new List<MeasureLine>();

			DbCommand command = this._database.DbManager.Open(true);
			
			try
			{
				// Lines are returned in descending id order.
				command.CommandText = "SELECT * FROM " + SqliteMeasureLine.GetTableName() + " WHERE jobId=" + this._id.ToString() + " ORDER BY id DESC";

				using (DbDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						measureLines.Add((MeasureLine)SqliteMeasureLine.FromReader(reader, this._database, this.readOnly));
					}
				}
			}
			catch (Exception)
			{
				this._database.DbManager.RollBack = true;
				this._database.DbManager.Close();
				throw;
			}
			finally
			{
				command?.Dispose();
			}

			_database.DbManager.Close();
			return measureLines;
		}
	}

	public override List<MeasurePoint> MeasurePointsAtLine
	{
		get
		{
			List<MeasurePoint> points = new List<MeasurePoint>();

			DbCommand command = this._database.DbManager.Open(true);

			try
			{
				// Only platform and topo points are returned; there is no lineId filter, so points
				// with or without a line both appear.
				command.CommandText = "SELECT * FROM " + StoredMeasurePoint3.GetTableName() + " WHERE jobId=" + this._id.ToString() +
				                      " AND pointType IN (" +
				                      Convert.ToInt32(ImuPointType.PlatformPoint).ToString()
				                      + ","
				                      + Convert.ToInt32(ImuPointType.Topo).ToString() + ")";

				using (DbDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						points.Add((MeasurePoint)StoredMeasurePoint3.FromDataReader(reader, this._database, this.readOnly));
					}
				}
			}
			catch (Exception)
			{
				this._database.DbManager.RollBack = true;
				this._database.DbManager.Close();
				throw;
			}
			finally
			{
				command?.Dispose();
			}

			_database.DbManager.Close();
			return points;
		}
	}

	public override List<MeasurePoint> MeasurePointsWithoutLine
	{
		get
		{
			List<MeasurePoint> points = new List<MeasurePoint>();

			DbCommand command = this._database.DbManager.Open(true);

			try
			{
				// Same filter as MeasurePointsAtLine, plus lineId IS NULL.
				command.CommandText = "SELECT * FROM " + StoredMeasurePoint3.GetTableName() + " WHERE jobId=" + this._id.ToString() +
				                      " AND lineId IS NULL AND pointType IN (" +
				                      Convert.ToInt32(ImuPointType.PlatformPoint).ToString()
				                      + ","
				                      + Convert.ToInt32(ImuPointType.Topo).ToString() + ")";

				using (DbDataReader reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						points.Add((MeasurePoint)StoredMeasurePoint3.FromDataReader(reader, this._database, this.readOnly));
					}
				}
			}
			catch (Exception)
			{
				this._database.DbManager.RollBack = true;
				this._database.DbManager.Close();
				throw;
			}
			finally
			{
				command?.Dispose();
			}

			_database.DbManager.Close();
			return points;
		}
	}

	/// <summary>
	/// Builds the WHERE clause from the two arguments. ImuPointType.All adds no type filter.
	/// isAtLine false adds lineId IS NULL, while true adds no line filter. Example: (false, Topo)
	/// for job 5 gives WHERE jobId=5 AND pointType=&lt;Topo as int&gt; AND lineId IS NULL.
	/// </summary>
	private List<MeasurePoint> QueryMeasurePoints(bool isAtLine, ImuPointType pointType)
	{
		List<MeasurePoint> points = new List<MeasurePoint>();

		DbCommand command = this._database.DbManager.Open(true);

		try
		{
			string typeStr = "";

			switch(pointType)
			{
				case ImuPointType.All:
					break;

				default:
					typeStr = " AND pointType=" + Convert.ToInt32(pointType).ToString();
					break;
			}

			string lineStr = "";

			if (!isAtLine)
			{
				lineStr = " AND lineId IS NULL ";
			}

			command.CommandText = "SELECT * FROM " + StoredMeasurePoint3.GetTableName() + " WHERE jobId=" + this._id.ToString() +
			                      typeStr + lineStr;

			using (DbDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					points.Add((MeasurePoint)StoredMeasurePoint3.FromDataReader(reader, this._database, this.readOnly));
				}
			}
		}
		catch (Exception)
		{
			this._database.DbManager.RollBack = true;
			this._database.DbManager.Close();
			throw;
		}
		finally
		{
			command?.Dispose();
		}

		_database.DbManager.Close();
		return points;
	}

	public override List<MeasurePoint> GetMeasurePoints(bool isAtLine, ImuPointType pointType)
	{
		return this.QueryMeasurePoints(isAtLine, pointType);
	}

	/// <summary>
	/// Counts the job rows that point at this spline. The spline is deleted only when the count is
	/// exactly 1, meaning this job's own row is its only user. The id and cache are cleared either
	/// way, but the splineId column is not written; callers do that.
	/// </summary>
	private void DeleteSpline()
	{
		int id = this._splineId;

		if (id > 0)
		{
			DbCommand command = _database.DbManager.Open(true);

			bool isJobSpline;

			try
			{
				command.CommandText = "SELECT count() from " + this._tableName + " where splineId=" + this._splineId.ToString();
				isJobSpline = Convert.ToInt32(command.ExecuteScalar()) == 1;
			}
			finally
			{
				command?.Dispose();
			}

			_database.DbManager.Close();

			if (isJobSpline)
			{
				// Goes through the Spline getter, so a spline not loaded yet is fetched by id
				// before Delete is called on it.
				this.Spline.Delete();
			}

			this._splineId = 0;
			this._spline = null;
		}
	}
	
	public override void ClearLinkStatistic()
	{
		DbCommand command = this._database.DbManager.Open(true);

		try
		{
			command.CommandText = "DELETE FROM " + JobLinkRecord.GetTableName() + " WHERE jobId=" + this._id.ToString() + ";";
			command.ExecuteNonQuery();
		}
		finally
		{
			command?.Dispose();
		}

		_database.DbManager.Close();
	}

	/// <summary>
	/// Returns other points of this job with exactly the same timestamp, leaving out the given
	/// point by its id. A null point, or one that is not IIdentifiable, gives an empty list with no
	/// query.
	/// </summary>
	public override List<MeasurePoint> GetRelatedPoints(MeasurePoint point)
	{
		List<MeasurePoint> points = new List<MeasurePoint>();

		if (point != null)
		{
			if (point is IIdentifiable dataObject)
			{
				DbCommand command = this._database.DbManager.Open(true);

				try
				{
					command.CommandText = "SELECT * FROM " + StoredMeasurePoint3.GetTableName() + " WHERE jobId=" +
					                      this._id.ToString() + " AND timestamp=" + TimestampConverter.ToLongDB(point.Timestamp).ToString()
					                      + " AND pointId!=" + dataObject.Id.ToString();

					using (DbDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							points.Add((MeasurePoint)StoredMeasurePoint3.FromDataReader(reader, this._database, this.readOnly));
						}
					}
				}
				catch (Exception)
				{
					this._database.DbManager.RollBack = true;
					this._database.DbManager.Close();
					throw;
				}
				finally
				{
					command?.Dispose();
				}

				_database.DbManager.Close();
			}
		}

		return points;
	}

	/// <summary>
	/// Makes a new job row with the same fields. The spline is copied into a new StoredSplineTrack,
	/// so a later DeleteSpline on one job cannot remove the other's. The reference track and
	/// refpoint list are shared by id. Measure lines and link statistics are re-created through
	/// Init with the new job.
	/// </summary>
	public override Job Clone(bool isTemporary)
	{
		JobRecord2 newJob = null;

		try
		{
			// The command returned by Open is disposed when the using block ends, and the finally
			// block calls Close whether copying succeeds or throws.
			using (this._database.DbManager.Open(true))
			{
				newJob = new JobRecord2(_database, this.readOnly);
				
				SplineTrack spline = null;
				if (this.Spline != null)
				{
					spline = new StoredSplineTrack(_database, this.readOnly);
					spline.Init(this.Spline);
				}

				newJob.Persist(this.Name, this.Guid, this.ReferenceTrack, this.RefpointList, spline, this._timestamp, this._status, 
					this._analysisType, Convert.ToInt32(isTemporary));

				foreach (MeasureLine line in this.MeasureLines)
				{
					new SqliteMeasureLine(this._database, this.readOnly).Init(newJob, line);
				}

				foreach (JobLinkStatistic statistic in this.LinkStatistic)
				{
					JobLinkRecord newStatistic = new JobLinkRecord(this._database, this.readOnly);
					newStatistic.Init(newJob, statistic);
				}
			}
		}
		finally
		{
			_database.DbManager.Close();
		}

		return newJob;
	}
	#region Идентификатор

	/// <summary>
	/// Id
	/// </summary>
	public int Id
	{
		get => this._id;
	}

	#endregion

	/// <summary>
	/// Сравнивает два объекта на равенство (по идентификатору
	/// задания на измерение)
	/// </summary>
	/// <param name="obj">
	/// Объект, с которым проходит сравнение
	/// </param>
	/// <returns></returns>
	public override bool Equals(object obj)
	{
		// Equality uses only the row id, so two unsaved jobs, both with id 0, compare equal.
		if (obj is JobRecord2 other)
		{
			return other.Id == this._id;
		}
		return false;
	}

	/// <summary>
	/// This column order sets the order of the INSERT values in Persist and the reader ordinals in
	/// FromReader, which come after id at ordinal 0.
	/// </summary>
	public static string GetColumnList()
	{
		return "name, guid, referenceAlignmentId, referenceTrackId, refpointListId, splineId, timestamp, mineId, status, type, version, pointTypes, source";
	}
	
	public static JobRecord2 LoadById(int id, DatabaseContext database, bool readOnly)
	{
		JobRecord2 job = null;

		// A non-positive id returns null without a query; a missing row also gives null.
		if (id > 0)
		{
			DbCommand command = database.DbManager.Open(true);

			try
			{
				// Selects id first and then the columns of GetColumnList, the layout FromReader
				// expects.
				command.CommandText = "SELECT id, " + JobRecord2.GetColumnList() + " FROM IMU_JOB WHERE id=" +
				                      id.ToString();

				try
				{
					using (DbDataReader reader = command.ExecuteReader())
					{
						if (reader.Read())
						{
							job = JobRecord2.FromReader(reader, database, readOnly);
						}
					}
				}
				catch (Exception)
				{
					database.DbManager.RollBack = true;
					database.DbManager.Close();
					throw;
				}
			}
			finally
			{
				command?.Dispose();
			}

			database.DbManager.Close();
		}

		return job;
	}
	
	/// <summary>
	/// Reads ordinals 0 to 13 as id, name, guid, alignment, track, refpoint list, spline,
	/// timestamp, mine, status, type, version, point types and source. Status and type are
	/// converted from integers to their enums. A null reader returns null.
	/// </summary>
	public static JobRecord2 FromReader(DbDataReader reader, DatabaseContext database, bool readOnly)
	{
		if (reader != null)
		{
			return new JobRecord2(
				reader.GetInt32(0),
				reader.GetString(1),
				reader.GetString(2),
				reader.GetInt32(3),
				reader.GetInt32(4),
				reader.GetInt32(5),
				reader.GetInt32(6),
				TimestampConverter.ConvertTimeStamp(reader.GetInt64(7)),
				reader.GetInt32(8),
				(ImuAnalysisStatus)Enum.ToObject(typeof(ImuAnalysisStatus), reader.GetInt32(9)),
				(ImuAnalysisType)Enum.ToObject(typeof(ImuAnalysisType), reader.GetInt32(10)),
				reader.GetInt32(11),
				reader.GetInt32(12), 
				reader.GetInt32(13),
				database,
				readOnly);
		}

		return null;
	}
}
