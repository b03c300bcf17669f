/*
 * Keeps one survey platform row in step with a SQLite table: each property setter writes its own
 * column at once and, when RecordUndo is set, first pushes an UPDATE restoring the old value onto
 * this instance's DbUndoStack. New rows are created through Init, which funnels into InsertRecord
 * to run one INSERT, read back the new row id and record undo. Rows are read back through FindById
 * and FromReader, which map reader columns by position onto the long constructor. Linked records
 * (back sight, trolley, tribrach, orientation, calibration) are held as integer ids and the cached
 * objects are filled on first get. The deleted state lives in bit 0 of an integer flags column.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Text;

using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;
using AlneLor.Data.Vorsys;
using AlneLor.Undo;
using AlneLor.TalvoDor.Constants;

internal class SurveyPoint : Platform, IIdentifiable
{
	#region Fields
	/// <summary>
	/// Database row id; 0 means no row yet, so IsPersisted is false, and Delete sets it back to 0.
	/// Every UPDATE built by the setters uses it in the WHERE clause.
	/// </summary>
	protected int PointId;
	/// <summary>
	/// Whole integer read from or written to the _Deleted column; bit 0 mirrors m_Deleted.
	/// </summary>
	private int m_DeletedFlags;
	private DatabaseContext databaseContext;
	/// <summary>
	/// The cached linked objects start null. They are filled on first get from their id fields, or
	/// directly by the setters and InsertRecord.
	/// </summary>
	private BackSightRecord m_BackSight;
	private PointProjectionSystem m_ProjectionSystem;
	private Trolley m_Trolley;
	private TrolleyCalibration m_TrolleyCalibration;
	private Tribrach m_Tribrach;
	private TrolleyOrientation m_TrolleyOri;
	private string _Name;
	private double m_Chainage;
	private double m_GlobalChainage;
	private double m_Lateral;
	private double m_Height;
	private double m_DeltaLateral;
	private double m_DeltaCant;
	private double m_DeltaHeight;
	private double m_East;
	private double m_North;
	private double m_Elevation;
	private double m_Cant;
	private double m_Gauge;
	private bool m_Deleted;

	/// <summary>
	/// Stored ids of the linked records. An id of 0 makes the lazy getters return null, except
	/// BackSight, which still calls LoadById.
	/// </summary>
	protected int BackSightId;
	protected int TrolleyOrientationId;
	protected int TrolleyId;
	private int m_TribrachId;
	protected int TrolleyCalibrationId;
	private Side m_Side;
	/// <summary>
	/// When true, each change pushes an inverse statement onto UndoStack before writing. The
	/// constructor sets it to true.
	/// </summary>
	protected bool RecordUndo;
	protected DbUndoStack UndoStack;

	/// <summary>
	/// Table targeted by every UPDATE here and by the INSERT. GetTableName supplies a second name
	/// that the INSERT text also includes.
	/// </summary>
	protected string TableName = "tblSurvPlatforms";
	#endregion Fields

	#region Initial Setup
	/// <summary>
	/// Constructor for new points: it binds the context and a fresh undo stack, then resets state;
	/// callers then call Init to create the row. InitializeDefaults is virtual and runs here, so a
	/// subclass override executes before that subclass's constructor body.
	/// </summary>
	public SurveyPoint(DatabaseContext adoInfo)
	{
		databaseContext = adoInfo;
		RecordUndo = true;
		UndoStack = new DbUndoStack(databaseContext.DbManager);

		InitializeDefaults();
	}

	/// <summary>
	/// Rehydrating constructor used by FromReader; it first runs the minimal constructor, then
	/// overwrites the reset fields. Linked objects are left null so the getters load them by id
	/// only when first read.
	/// </summary>
	public SurveyPoint(int a_Id, string a_Name, double Chainage, double GlobalChainage, double Lateral, double Cant, double Gauge, double Height, double DeltaLateral, double DeltaCant, double DeltaHeight, double East, double North, double Elevation, PointProjectionSystem ProjectionSystem, Side side, int deleted, int Tid, int TRid, int TOid, int CLBid, int BSID, DatabaseContext adoInfo) : this(adoInfo)
	{
		PointId = a_Id;
		m_Chainage = Chainage;
		m_GlobalChainage = GlobalChainage;
		_Name = a_Name;
		m_Lateral = Lateral;
		m_Height = Height;
		m_DeltaLateral = DeltaLateral;
		m_DeltaHeight = DeltaHeight;

		m_East = East;
		m_Gauge = Gauge;
		m_Cant = Cant;

		// Decodes bit 0 into m_Deleted while keeping the whole integer, so _SetDeletedFlag can
		// compare against it later.
		LoadDeletedFlags(deleted);

		BackSightId = BSID;
		m_BackSight = null;

		TrolleyOrientationId = TOid;
		m_TrolleyOri = null;

		TrolleyId = Tid;
		m_Trolley = null;

		TrolleyCalibrationId = CLBid;
		m_TrolleyCalibration = null;

		m_TribrachId = TRid;
		m_Tribrach = null;

		m_DeltaCant = DeltaCant;
		m_North = North;
		m_Elevation = Elevation;

		m_ProjectionSystem = ProjectionSystem;
		m_Side = side;
	}

	/// <summary>
	/// Creates a new row from explicit values; the work is done in InsertRecord.
	/// </summary>
	public override void Init(Job job, string name, double chainage, double globalChainage, double lateral, double cant, double gauge, double height, double deltaLateral, double deltaCant, double deltaHeight, double east, double north, double elevation, PointProjectionSystem projectionSystem, Side side, Trolley trolley, Tribrach tribrach, TrolleyOrientation trolleyOri, TrolleyCalibration calibration, BackSight backSight)
	{
		InsertRecord(job, name, chainage, globalChainage, lateral, cant, gauge, height, deltaLateral, deltaCant, deltaHeight, east, north, elevation, projectionSystem, side, trolley, tribrach, trolleyOri, calibration, backSight);
	}

	private void InsertRecord(Job job, string name, double chainage, double globalChainage, double lateral, double cant, double gauge, double height, double deltaLateral, double deltaCant, double deltaHeight, double east, double north, double elevation, PointProjectionSystem projectionSystem, Side side, Trolley trolley, Tribrach tribrach, TrolleyOrientation trolleyOri, TrolleyCalibration calibration, BackSight backSight)
	{
		// The name is passed through DataChecker before it is stored or inserted, so Name may
		// differ from the argument.
		_Name = DataChecker.CreateValidPointName(name);
		m_ProjectionSystem = projectionSystem;
		m_Side = side;

		// Each linked object contributes its id only if it matches the identifiable type; anything
		// else, including null, stores 0 and leaves the cached field as it was.
		BackSightId = 0;
		if (backSight is BackSightRecord backSightRecord)
		{
			BackSightId = backSightRecord.RecordId;
			m_BackSight = backSightRecord;
		}

		TrolleyOrientationId = 0;
		if (trolleyOri is IIdentifiable oriKey)
		{
			TrolleyOrientationId = oriKey.Id;
			m_TrolleyOri = trolleyOri;
		}

		TrolleyId = 0;
		if (trolley is IIdentifiable trolleyKey)
		{
			TrolleyId = trolleyKey.Id;
			m_Trolley = trolley;
		}

		m_TribrachId = 0;
		if (tribrach is IIdentifiable tribrachKey)
		{
			m_TribrachId = tribrachKey.Id;
			m_Tribrach = tribrach;
		}

		TrolleyCalibrationId = 0;
		if (calibration is IIdentifiable calibrationKey)
		{
			TrolleyCalibrationId = calibrationKey.Id;
			m_TrolleyCalibration = calibration;
		}

		// The job id is 0 unless the job is a SqliteJob.
		int jobId = 0;
		if (job is SqliteJob sqliteJob) jobId = sqliteJob.Id;

		// On a freshly constructed point m_Deleted is false, so this yields 0.
		m_DeletedFlags = SaveDeletedFlag();

		DbCommand command = databaseContext.DbManager.Open(true);
		try
		{
			// Doubles are formatted with the context's number format rather than the thread
			// culture; under a comma culture, 12.5 would otherwise become 12,5 inside the SQL
			// text.
			IFormatProvider numbers = databaseContext.NumberFormat;
			// This order fixes the column order; FromReader reads columns 3 to 22 in the same
			// sequence.
			string[] values =
			{
				chainage.ToString(numbers),
				globalChainage.ToString(numbers),
				lateral.ToString(numbers),
				cant.ToString(numbers),
				gauge.ToString(numbers),
				height.ToString(numbers),
				deltaLateral.ToString(numbers),
				deltaCant.ToString(numbers),
				deltaHeight.ToString(numbers),
				east.ToString(numbers),
				north.ToString(numbers),
				elevation.ToString(numbers),
				Convert.ToInt32(m_ProjectionSystem).ToString(),
				Convert.ToInt32(m_Side).ToString(),
				m_DeletedFlags.ToString(),
				TrolleyId.ToString(),
				m_TribrachId.ToString(),
				TrolleyOrientationId.ToString(),
				TrolleyCalibrationId.ToString(),
				BackSightId.ToString()
			};
			// Numeric values are concatenated into the statement text, while the name alone goes
			// in as a parameter.
			command.CommandText = StringTable.Get(20493) + TableName + StringTable.Get(20480) + GetTableName() + StringTable.Get(20510) + jobId.ToString() + StringTable.Get(20525) + string.Join(StringTable.Get(20512), values) + StringTable.Get(20542);
			command.Parameters.Add(new SQLiteParameter(StringTable.Get(20540), _Name));

			// Only when a row was inserted is the new id fetched and the numeric fields copied.
			// Otherwise PointId stays 0 and those fields keep their old values. Name, side,
			// projection and link ids were already set above in either case.
			if (command.ExecuteNonQuery() != 0)
			{
				command.CommandText = StringTable.Get(20529) + TableName + StringTable.Get(20571);
				// The second statement reuses the same command, and its scalar result becomes the
				// new row id.
				PointId = Convert.ToInt32(command.ExecuteScalar());

				// Save undo info
				if (RecordUndo) UndoStack.PushBack(StringTable.Get(20568) + TableName + StringTable.Get(20587) + PointId.ToString());

				m_Chainage = chainage;
				m_GlobalChainage = globalChainage;
				m_Lateral = lateral;
				m_Cant = cant;
				m_Gauge = gauge;
				m_Height = height;
				m_DeltaLateral = deltaLateral;
				m_DeltaCant = deltaCant;
				m_DeltaHeight = deltaHeight;
				m_East = east;
				m_North = north;
				m_Elevation = elevation;
			}
		}
		finally { if (command != null) command.Dispose(); }
		// Close is called after the command is disposed, pairing with the Open above.
		databaseContext.DbManager.Close();
	}

	/// <summary>
	/// Resets the id, the back-sight link and the deleted state. Trolley, tribrach, orientation and
	/// calibration ids are not touched here.
	/// </summary>
	protected virtual void InitializeDefaults()
	{
		PointId = 0;
		BackSightId = 0;
		m_DeletedFlags = 0;
		m_BackSight = null;
		m_Deleted = false;
	}
	#endregion Initial Setup

	#region Public Properties
	public override string Name
	{
		get
		{
			return _Name;
		}
		set
		{
			// Compares against the stored, already validated name. The undo entry captures the old
			// name as a parameter before _Name changes, and the new value is validated before it
			// is written.
			if (value != _Name)
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Name=@_Name WHERE _ID={PointId}", new SQLiteParameter("@_Name", _Name));
				_Name = DataChecker.CreateValidPointName(value);

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Name=@_Name WHERE _ID={PointId}";
					command.Parameters.Add(new SQLiteParameter("@_Name", _Name));

					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double Chainage
	{
		get
		{
			return m_Chainage;
		}
		set
		{
			// The undo statement must be built before m_Chainage is overwritten, because it
			// formats the current value. Example: with m_Chainage 120.5 and PointId 7, setting 130
			// pushes UPDATE ... SET _Ch_L=120.5 WHERE _ID=7, then writes _Ch_L=130. The numeric
			// setters below repeat this pattern, each on its own column.
			if (!value.IsEqual(m_Chainage))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Ch_L={m_Chainage.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_Chainage = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Ch_L={m_Chainage.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double GlobalChainage
	{
		get
		{
			return m_GlobalChainage;
		}
		set
		{
			// Same pattern as Chainage on column _Ch_G; equality goes through the IsEqual
			// extension rather than ==.
			if (!value.IsEqual(m_GlobalChainage))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Ch_G={m_GlobalChainage.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_GlobalChainage = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Ch_G={m_GlobalChainage.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double Cant
	{
		get
		{
			return m_Cant;
		}
		set
		{
			if (!value.IsEqual(m_Cant))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Ca0={m_Cant.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_Cant = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Ca0={m_Cant.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double Gauge
	{
		get
		{
			return m_Gauge;
		}
		set
		{
			if (!value.IsEqual(m_Gauge))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Sp={m_Gauge.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_Gauge = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Sp={m_Gauge.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double Lateral
	{
		get
		{
			return m_Lateral;
		}
		set
		{
			if (!value.IsEqual(m_Lateral))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Ofs={m_Lateral.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_Lateral = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Ofs={m_Lateral.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double Height
	{
		get
		{
			return m_Height;
		}
		set
		{
			if (!value.IsEqual(m_Height))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Hs={m_Height.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_Height = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Hs={m_Height.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double DeltaLateral
	{
		get
		{
			return m_DeltaLateral;
		}
		set
		{
			if (!value.IsEqual(m_DeltaLateral))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Ofs_d={m_DeltaLateral.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_DeltaLateral = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Ofs_d={m_DeltaLateral.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double DeltaCant
	{
		get
		{
			return m_DeltaCant;
		}
		set
		{
			if (!value.IsEqual(m_DeltaCant))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Ca1={m_DeltaCant.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_DeltaCant = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Ca1={m_DeltaCant.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double DeltaHeight
	{
		get
		{
			return m_DeltaHeight;
		}
		set
		{
			if (!value.IsEqual(m_DeltaHeight))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Hs_d={m_DeltaHeight.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_DeltaHeight = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Hs_d={m_DeltaHeight.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double East
	{
		get
		{
			return m_East;
		}
		set
		{
			if (!value.IsEqual(m_East))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _E={m_East.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_East = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _E={m_East.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double North
	{
		get
		{
			return m_North;
		}
		set
		{
			if (!value.IsEqual(m_North))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _N={m_North.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_North = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _N={m_North.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override double Elevation
	{
		get
		{
			return m_Elevation;
		}
		set
		{
			if (!value.IsEqual(m_Elevation))
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Z={m_Elevation.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}");
				m_Elevation = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Z={m_Elevation.ToString(databaseContext.NumberFormat)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	// BackSight
	public override BackSight BackSight
	{
		get
		{
			// Unlike the other links, the back sight is loaded even when BackSightId is 0.
			// Whatever LoadById returns is cached, and the getter returns null unless that object
			// reports IsStored.
			if (m_BackSight == null) m_BackSight = BackSightRecord.LoadById(BackSightId, databaseContext, RecordUndo);
			if (m_BackSight.IsStored) return m_BackSight;
			return null;
		}
		set
		{
			// Only a BackSightRecord is accepted; other values, including null, leave the link
			// unchanged. The undo entry records the previous id.
			if (value is BackSightRecord backSight)
			{
				//Undo
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _BsId={BackSightId.ToString()} WHERE _ID={PointId}");
				m_BackSight = backSight;
				BackSightId = m_BackSight.RecordId;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _BsId={BackSightId.ToString()} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	// PlatformOrientation
	public override TrolleyOrientation TrolleyOri
	{
		get
		{
			// Loaded once through the Factory when an id is set. With id 0 the getter keeps
			// returning null and checks again on each call.
			if (m_TrolleyOri == null)
			{
				if (TrolleyOrientationId != 0) m_TrolleyOri = databaseContext.Factory.GetTrolleyOrientation(TrolleyOrientationId);
			}
			return m_TrolleyOri;
		}
		set
		{
			// There is no equality check, so assigning the same orientation again still pushes an
			// undo entry and rewrites the column. The trolley, tribrach and calibration setters
			// work the same way.
			if (value is IIdentifiable to)
			{
				//Undo
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _OTid={TrolleyOrientationId.ToString()} WHERE _ID={PointId}");
				TrolleyOrientationId = to.Id;
				m_TrolleyOri = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _OTid={TrolleyOrientationId.ToString()} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override TrolleyCalibration TrolleyCalibration
	{
		get
		{
			if (m_TrolleyCalibration == null)
			{
				if (TrolleyCalibrationId != 0) m_TrolleyCalibration = databaseContext.Factory.GetTrolleyCalibration(TrolleyCalibrationId);
			}
			return m_TrolleyCalibration;
		}
		set
		{
			if (value is IIdentifiable tc)
			{
				//Undo
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _CalT={TrolleyCalibrationId.ToString()} WHERE _ID={PointId}");
				TrolleyCalibrationId = tc.Id;
				m_TrolleyCalibration = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _CalT={TrolleyCalibrationId.ToString()} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override Trolley Trolley
	{
		get
		{
			if (m_Trolley == null)
				if (TrolleyId != 0) m_Trolley = databaseContext.Factory.GetTrolley(TrolleyId);
			return m_Trolley;
		}
		set
		{
			if (value is IIdentifiable trolley)
			{
				//Undo
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _TrId={TrolleyId.ToString()} WHERE _ID={PointId}");
				TrolleyId = trolley.Id;
				m_Trolley = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _TrId={TrolleyId.ToString()} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override Tribrach Tribrach
	{
		get
		{
			if (m_Tribrach == null)
				if (m_TribrachId != 0) m_Tribrach = databaseContext.Factory.GetTribrach(m_TribrachId);
			return m_Tribrach;
		}
		set
		{
			if (value is IIdentifiable tribrach)
			{
				//Undo
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _TbId={m_TribrachId.ToString()} WHERE _ID={PointId}");
				m_TribrachId = tribrach.Id;
				m_Tribrach = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _TbId={m_TribrachId.ToString()} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override PointProjectionSystem ProjectionSystem
	{
		get
		{
			return m_ProjectionSystem;
		}
		set
		{
			// Enums are stored as their integer value via Convert.ToInt32, both in the undo text
			// and in the update.
			if (value != m_ProjectionSystem)
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _PrjTy={Convert.ToInt32(m_ProjectionSystem)} WHERE _ID={PointId}");
				m_ProjectionSystem = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _PrjTy={Convert.ToInt32(m_ProjectionSystem)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	public override Side PlatformSide
	{
		get
		{
			return m_Side;
		}
		set
		{
			if (value != m_Side)
			{
				// Save undo info
				if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Side={Convert.ToInt32(m_Side)} WHERE _ID={PointId}");
				m_Side = value;

				DbCommand command = databaseContext.DbManager.Open(true);
				try
				{
					command.CommandText = $"UPDATE {TableName} SET _Side={Convert.ToInt32(m_Side)} WHERE _ID={PointId}";
					command.ExecuteNonQuery();
				}
				finally { if (command != null) command.Dispose(); }
				databaseContext.DbManager.Close();
			}
		}
	}

	// Deleted
	public override bool Deleted
	{
		get { return m_Deleted; }
		set
		{
			// Only a real change reaches _SetDeletedFlag, which writes the recomputed flags word
			// and records undo.
			bool b = value;
			bool b0 = m_Deleted;
			if (b != b0)
			{
				m_Deleted = value;
				_SetDeletedFlag(SaveDeletedFlag());
			}
		}
	}
	#endregion Public Properties

	#region Private Functions
	private void LoadDeletedFlags(int a_DeletedFlags)
	{
		m_Deleted = GetBitState(a_DeletedFlags, 0);
		m_DeletedFlags = a_DeletedFlags;
	}

	/// <summary>
	/// Builds the column value from m_Deleted alone: true gives 1, false gives 0. Other bits of a
	/// previously loaded value are not carried over, so a stored 5 becomes 0 after undeleting.
	/// </summary>
	private int SaveDeletedFlag()
	{
		int flags = 0;
		SetBitState(ref flags, m_Deleted, 0);
		return flags;
	}

	private void _SetDeletedFlag(int a_FlagValue)
	{
		int t = a_FlagValue;
		int t0 = m_DeletedFlags;
		// Skips the write when the word is unchanged; the undo entry holds the old word.
		if (t != t0)
		{
			// Save undo info
			if (RecordUndo) UndoStack.PushBack($"UPDATE {TableName} SET _Deleted={m_DeletedFlags.ToString()} WHERE _ID={PointId}");
			m_DeletedFlags = a_FlagValue;

			DbCommand command = databaseContext.DbManager.Open(true);
			try
			{
				command.CommandText = $"UPDATE {TableName} SET _Deleted={m_DeletedFlags.ToString()} WHERE _ID={PointId}";
				command.ExecuteNonQuery();
			}
			finally { if (command != null) command.Dispose(); }
			databaseContext.DbManager.Close();
		}
	}

	/// <summary>
	/// Example: for flags 5, bit 0 gives 5 &amp; 1 = 1, so true; bit 1 gives 5 &amp; 2 = 0, so
	/// false.
	/// </summary>
	private bool GetBitState(int a_FlagValue, int bitIndex)
	{
		return (a_FlagValue & (1 << bitIndex)) != 0;
	}

	private void SetBitState(ref int a_FlagValue, bool value, int bitIndex)
	{
		// Sets or clears one bit without touching the others; clearing bit 0 of 5 gives 4.
		if (value) a_FlagValue |= (1 << bitIndex);
		else a_FlagValue &= ~(1 << bitIndex);
	}
	#endregion Private Functions

	#region Public Functions
	/// <summary>
	/// Soft delete: the row stays and its _Deleted column is set to 1. The linked back sight is
	/// deleted first, through the BackSight getter, which may load it. Afterwards m_Deleted is true
	/// and PointId is 0, so Key, Equals and IsPersisted treat the object as unsaved. Exceptions are
	/// rethrown; otherwise the result is always true.
	/// </summary>
	public override bool Delete()
	{
		bool b_Result = true;
		using (DbCommand command = databaseContext.DbManager.Open(true))
		{
			try
			{
				if (BackSight != null) BackSight.Delete();
				command.CommandText = $"UPDATE {TableName} SET _Deleted=1 WHERE _ID={PointId}";
				command.ExecuteNonQuery();
				LoadDeletedFlags(1);
				// The id is reset last, because the UPDATE above needs it.
				PointId = 0;
			}
			catch (Exception)
			{
				throw;
			}
		}
		databaseContext.DbManager.Close();
		return b_Result;
	}

	/// <summary>
	/// Exposes this instance's own stack, which holds every inverse statement pushed by the setters
	/// and the insert.
	/// </summary>
	public override IUndoContainer UndoContainer
	{
		get
		{
			return UndoStack;
		}
	}

	public int Key
	{
		get { return PointId; }
	}

	/// <summary>
	/// True only after an insert or a load that produced a positive id.
	/// </summary>
	public bool IsPersisted { get { return PointId > 0; } }

	int IIdentifiable.Id
	{
		get { return PointId; }
	}

	/// <summary>
	/// Identity is the row id alone, so two unsaved or deleted points (id 0) compare equal.
	/// </summary>
	public override bool Equals(object obj)
	{
		return obj is SurveyPoint other && other.Key == this.PointId;
	}

	public override int GetHashCode()
	{
		// The hash uses the row id alone, matching Equals.
		return PointId.GetHashCode();
	}

	/// <summary>
	/// Returns null for a deleted point. Otherwise it writes a new row in the given job. The back
	/// sight is duplicated through BackSight.Clone, while the trolley, tribrach, orientation and
	/// calibration objects are passed as they are, so the clone stores the same ids.
	/// </summary>
	public override Platform Clone(Job job)
	{
		SurveyPoint clone = null;
		if (!Deleted)
		{
			clone = new SurveyPoint(databaseContext);
			BackSight bs = null;
			if (BackSight != null) bs = BackSight.Clone();
			clone.Init(job, Name, Chainage, GlobalChainage, Lateral, Cant, Gauge, Height, DeltaLateral, DeltaCant, DeltaHeight, East, North, Elevation, ProjectionSystem, PlatformSide, Trolley, Tribrach, TrolleyOri, TrolleyCalibration, bs);
		}
		return clone;
	}

	/// <summary>
	/// Copies from another platform. A null or deleted source leaves this point without a row.
	/// Orientation, trolley and tribrach are recreated from the factory and the back sight as a new
	/// BackSightRecord, each initialised from the source's. The calibration is taken from
	/// srcCalibration, not from the source.
	/// </summary>
	public override void Init(Job job, Platform SrcSurvey, TrolleyCalibration srcCalibration)
	{
		if (SrcSurvey != null)
		{
			if (SrcSurvey.Deleted) return;

			TrolleyOrientation SrcOri = null;
			if (SrcSurvey.TrolleyOri != null)
			{
				SrcOri = databaseContext.Factory.GetTrolleyOrientation();
				SrcOri.Init(SrcSurvey.TrolleyOri);
			}

			Trolley SrcTrolley = null;
			if (SrcSurvey.Trolley != null)
			{
				SrcTrolley = databaseContext.Factory.GetTrolley();
				SrcTrolley.Init(SrcSurvey.Trolley);
			}

			Tribrach SrcTribrach = null;
			if (SrcSurvey.Tribrach != null)
			{
				SrcTribrach = databaseContext.Factory.GetTribrach();
				SrcTribrach.Init(SrcSurvey.Tribrach);
			}

			BackSight SrcBackSight = null;
			if (SrcSurvey.BackSight != null)
			{
				SrcBackSight = new BackSightRecord(databaseContext);
				// The back sight copy is initialised with a null station setup.
				SrcBackSight.Init((BasicStationSetup)null, SrcSurvey.BackSight);
			}

			Init(job, SrcSurvey.Name, SrcSurvey.Chainage, SrcSurvey.GlobalChainage, SrcSurvey.Lateral, SrcSurvey.Cant, SrcSurvey.Gauge, SrcSurvey.Height, SrcSurvey.DeltaLateral, SrcSurvey.DeltaCant, SrcSurvey.DeltaHeight, SrcSurvey.East, SrcSurvey.North, SrcSurvey.Elevation, SrcSurvey.ProjectionSystem, SrcSurvey.PlatformSide, SrcTrolley, SrcTribrach, SrcOri, srcCalibration, SrcBackSight);
		}
	}
	#endregion Public Functions

	#region Static
	/// <summary>
	/// Static name from StringTable; InsertRecord embeds it in the INSERT text next to TableName.
	/// </summary>
	public static string GetTableName()
	{
		return StringTable.Get(21838);
	}

	/// <summary>
	/// Returns null without touching the database when id is 0 or negative, and also when no row
	/// matches.
	/// </summary>
	public static SurveyPoint FindById(int id, DatabaseContext context)
	{
		SurveyPoint point = null;
		if (id > 0)
		{
			DbCommand command = context.DbManager.Open(true);
			try
			{
				command.CommandText = StringTable.Get(21898) + GetTableName() + StringTable.Get(21890) + id.ToString();
				try
				{
					using (DbDataReader reader = command.ExecuteReader())
					{
						if (reader.Read()) point = FromReader(reader, context);
					}
				}
				catch (Exception)
				{
					// On a read failure the manager is flagged for rollback and closed before
					// rethrowing; the finally block still disposes the command.
					context.DbManager.RollBack = true;
					context.DbManager.Close();
					throw;
				}
			}
			finally { if (command != null) command.Dispose(); }
			context.DbManager.Close();
		}
		return point;
	}

	/// <summary>
	/// Maps columns by position: 0 is the id, 1 is not read, 2 is the name, 3 to 14 are the twelve
	/// doubles in InsertRecord's order, 15 and 16 the enum integers, 17 the deleted flags, and 18
	/// to 22 the trolley, tribrach, orientation, calibration and back-sight ids. A null reader
	/// gives null. Enum.ToObject accepts integers outside the defined enum values.
	/// </summary>
	public static SurveyPoint FromReader(DbDataReader reader, DatabaseContext context)
	{
		if (reader != null)
		{
			return new SurveyPoint(reader.GetInt32(0), reader.GetString(2), reader.GetDouble(3), reader.GetDouble(4), reader.GetDouble(5), reader.GetDouble(6), reader.GetDouble(7), reader.GetDouble(8), reader.GetDouble(9), reader.GetDouble(10), reader.GetDouble(11), reader.GetDouble(12), reader.GetDouble(13), reader.GetDouble(14),
				(PointProjectionSystem)Enum.ToObject(typeof(PointProjectionSystem), reader.GetInt32(15)),
				(Side)Enum.ToObject(typeof(Side), reader.GetInt32(16)),
				reader.GetInt32(17), reader.GetInt32(18), reader.GetInt32(19), reader.GetInt32(20), reader.GetInt32(21), reader.GetInt32(22), context);
		}
		return null;
	}
	#endregion Static
}
