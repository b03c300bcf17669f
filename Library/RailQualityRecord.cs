/*
 * Keeps one row of a SQLite table of rail measurement values as an in-memory object and writes
 * every change straight back to the database. A new row is made by building the object with a
 * DatabaseContext and then calling Init or SaveRecord, which inserts the row and reads back its
 * generated id. An existing row is loaded by FindById, which selects the columns listed by
 * GetTableName and hands the reader to FromReader, which calls the full constructor. Each public
 * setter compares the new value with its field, and only on a change runs a one-column UPDATE
 * keyed by _id. Because of that key, setters used before the row is saved or loaded target Id 0.
 */
using System;
using AlneLor;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Helper;

using AlneLor.TalvoDor.Constants;


using System.Data.Common;
using System.Data.SQLite;

/// <summary>
/// Identity comes from the database id only: Id, Equals and GetHashCode all read _id, so the
/// object's identity changes when SaveRecord assigns the generated id.
/// </summary>
internal class RailQualityRecord : AlneLor.Data.QualityReport.IsvProRailRecord, IIdentifiable
{
	#region Members

	//general
	private int _id;
	/// <summary>
	/// Shared by every setter, SaveRecord and the static loaders; each database step asks its
	/// DbManager for a command and closes the manager again after disposing that command.
	/// </summary>
	private DatabaseContext databaseContext;

	//MvIsvpr param
	private double _chainage;
	/// <summary>
	/// Each double below mirrors one column of the table; the getters return the field and never
	/// query the database, so the values are only as fresh as the last load, save or set made
	/// through this object.
	/// </summary>
	private double _globalChainage;
	private double _refEast;
	private double _refNorth;
	private double _refElevation;
	private double _east;
	private double _north;
	private double _elevation;
	private double _deltaLateral;
	private double _deltaHeight;
	private double _measCant;
	private double _refCant;
	private double _refGauge;
	private double _measGauge;
	private double _refChordHorizontal;
	private double _refChordVertical;
	private double _measChordHorizontal;
	private double _measChordVertical;
	private double _radiusHorizontal;
	private double _radiusVertical;
	private double _designSpeed;
	private double _twist;
	/// <summary>
	/// Not stored in a column of its own; it lives in bit 0 of _status and is rebuilt from it by
	/// SetStatus.
	/// </summary>
	private bool _isTransistionCurve;
	/// <summary>
	/// Packed flag word; bit 0 holds the transition-curve flag, and this is the value written to
	/// the status column.
	/// </summary>
	private int _status;
	/// <summary>
	/// Written to the side column as the enum's underlying integer and turned back into the enum by
	/// FromReader.
	/// </summary>
	private Side _hRef;
	/// <summary>
	/// Every UPDATE and INSERT in this class targets this table name; FindById and GetTableName
	/// read the same constant directly.
	/// </summary>
	private string _tableName = DbTableStructure.SISVPR;
	/// <summary>
	/// Start empty so a record built with only the context has non-null name and code before
	/// anything is saved.
	/// </summary>
	private string _name = "";
	private string _code = "";

	#endregion

	//####################################################################

	#region Constructors

	public RailQualityRecord(DatabaseContext dataManager, bool isReadOnly)
	{
		// A record built through this constructor alone keeps id 0 and default values until
		// SaveRecord inserts it or the full constructor fills it.
		databaseContext = dataManager;
	}
	/// <summary>
	/// Used by FromReader to rebuild a loaded row; it assigns fields directly, so building an
	/// object this way writes nothing to the database.
	/// </summary>
	public RailQualityRecord(int id, int version, string name, string code, double chainage, double globalChainage, double refEast, double refNorth, double refElevation, double east, double north, double elevation, double deltaLateral, double deltaHeight, double refGauge, double measGauge, double refCant, double measCant, double refChordHorizontal, double measChordHorizontal, double refChordVertical, double measChordVertical, double radiusHorizontal, double radiusVertical, double designSpeed, double twist, Side side, int status, DatabaseContext dataManager, bool isReadOnly)
		: this(dataManager, isReadOnly)
	{
		_id = id;
		_name = name;
		_code = code;
		_chainage = chainage;
		_globalChainage = globalChainage;
		_refEast = refEast;
		_refNorth = refNorth;
		_refElevation = refElevation;
		_east = east;
		_north = north;
		_elevation = elevation;
		_deltaLateral = deltaLateral;
		_deltaHeight = deltaHeight;
		_refGauge = refGauge;
		_measGauge = measGauge;
		_refCant = refCant;
		_measCant = measCant;
		_refChordHorizontal = refChordHorizontal;
		_refChordVertical = refChordVertical;
		_measChordHorizontal = measChordHorizontal;
		_measChordVertical = measChordVertical;
		_radiusHorizontal = radiusHorizontal;
		_radiusVertical = radiusVertical;
		_designSpeed = designSpeed;
		_twist = twist;
		_hRef = side;
		// Goes through SetStatus rather than the Status property, so the loaded word is decoded
		// into the transition flag without issuing an UPDATE.
		SetStatus(status);
	}

	#endregion

	//####################################################################

	#region Properties

	public override string Name
	{
		set
		{
			// An unchanged name causes no database round trip; a changed one is stored as given,
			// without the point-name check that SaveRecord applies.
			if (_name != value)
			{
				_name = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// The name travels as the @NAME parameter, while the table, column and id are
					// spliced into the SQL text.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_NAME} = @NAME WHERE Id = {_id}";
					argCommand.Parameters.Add(new SQLiteParameter("@NAME", _name));
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				// The manager is closed only after the command has been disposed, which matches
				// the order used everywhere else in this class.
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _name;
		}
	}

	public override string Code
	{
		set
		{
			// The incoming raw value is compared with the stored, already normalised code, so a
			// value that normalises to the current code still causes an UPDATE.
			if (_code != value)
			{
				// The code is normalised before it is stored, so the getter and the database hold
				// the normalised form, not the text that was assigned.
				_code = DataChecker.CreateValidCode(value);
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_CODE} = @CODE WHERE Id = {_id}";
					argCommand.Parameters.Add(new SQLiteParameter("@CODE", _code));
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _code;
		}
	}

	public override double Chainage
	{
		set
		{
			// Same pattern as every double setter below: if Values.IsEqual reports the values
			// equal nothing happens; otherwise the field is set first and then one column is
			// updated.
			if (!Values.IsEqual(value, _chainage))
			{
				_chainage = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// The number is formatted with the context's NumberFormat rather than the
					// thread culture, because it becomes a literal inside the SQL text.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_CHAINAGE} = {_chainage.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _chainage;
		}
	}

	public override double GlobalChainage
	{
		set
		{
			if (!Values.IsEqual(value, _globalChainage))
			{
				_globalChainage = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// Global chainage goes to its own column, separate from the local chainage
					// above; setting one never touches the other.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_GLOBAL_CHAINAGE} = {_globalChainage.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _globalChainage;
		}
	}

	public override double RefEast
	{
		set
		{
			if (!Values.IsEqual(value, _refEast))
			{
				_refEast = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// The reference coordinates go to the REFERENCE_E, _N and _EL columns, while
					// East, North and Elevation below go to the CENTER and ELEVATION columns.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_REFERENCE_E} = {_refEast.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _refEast;
		}
	}

	public override double RefNorth
	{
		set
		{
			if (!Values.IsEqual(value, _refNorth))
			{
				_refNorth = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_REFERENCE_N} = {_refNorth.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _refNorth;
		}
	}

	public override double RefElevation
	{
		set
		{
			if (!Values.IsEqual(value, _refElevation))
			{
				_refElevation = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_REFERENCE_EL} = {_refElevation.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _refElevation;
		}
	}

	public override double East
	{
		set
		{
			if (!Values.IsEqual(value, _east))
			{
				_east = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// East is stored in the CENTER_E column, not in a column named after east.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_CENTER_E} = {_east.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _east;
		}
	}

	public override double North
	{
		set
		{
			if (!Values.IsEqual(value, _north))
			{
				_north = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// North likewise is stored in the CENTER_N column.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_CENTER_N} = {_north.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _north;
		}
	}

	public override double Elevation
	{
		set
		{
			if (!Values.IsEqual(value, _elevation))
			{
				_elevation = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_ELEVATION} = {_elevation.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _elevation;
		}
	}

	public override double DeltaLateral
	{
		set
		{
			if (!Values.IsEqual(value, _deltaLateral))
			{
				_deltaLateral = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// The lateral and height deltas go to the columns named DELTA_..._POSITION.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_DELTA_LATERAL_POSITION} = {_deltaLateral.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _deltaLateral;
		}
	}

	public override double DeltaHeight
	{
		set
		{
			if (!Values.IsEqual(value, _deltaHeight))
			{
				_deltaHeight = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_DELTA_HEIGHT_POSITION} = {_deltaHeight.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _deltaHeight;
		}
	}

	public override double MeasCant
	{
		set
		{
			if (!Values.IsEqual(value, _measCant))
			{
				_measCant = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// Cant, gauge and chord values each come as a measured and a reference pair,
					// and every member of a pair has its own column and its own setter.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_MEASURED_CANT} = {_measCant.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _measCant;
		}
	}

	public override double RefCant
	{
		set
		{
			if (!Values.IsEqual(value, _refCant))
			{
				_refCant = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_REFERENCE_CANT} = {_refCant.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _refCant;
		}
	}

	public override double RefGauge
	{
		set
		{
			if (!Values.IsEqual(value, _refGauge))
			{
				_refGauge = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_REFERENCE_GAUGE} = {_refGauge.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _refGauge;
		}
	}

	public override double MeasGauge
	{
		set
		{
			if (!Values.IsEqual(value, _measGauge))
			{
				_measGauge = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_MEASURED_GAUGE} = {_measGauge.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _measGauge;
		}
	}

	public override double RefChordHorizontal
	{
		set
		{
			if (!Values.IsEqual(value, _refChordHorizontal))
			{
				_refChordHorizontal = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// Chord values are split into horizontal and vertical, giving four chord
					// columns in all.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_REFERENCE_CHORD_HORIZONTAL} = {_refChordHorizontal.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _refChordHorizontal;
		}
	}

	public override double RefChordVertical
	{
		set
		{
			if (!Values.IsEqual(value, _refChordVertical))
			{
				_refChordVertical = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_REFERENCE_CHORD_VERTICAL} = {_refChordVertical.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _refChordVertical;
		}
	}

	public override double MeasChordHorizontal
	{
		set
		{
			if (!Values.IsEqual(value, _measChordHorizontal))
			{
				_measChordHorizontal = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_MEASURED_CHORD_HORIZONTAL} = {_measChordHorizontal.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _measChordHorizontal;
		}
	}

	public override double MeasChordVertical
	{
		set
		{
			if (!Values.IsEqual(value, _measChordVertical))
			{
				_measChordVertical = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_MEASURED_CHORD_VERTICAL} = {_measChordVertical.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _measChordVertical;
		}
	}

	public override double RadiusHorizontal
	{
		set
		{
			if (!Values.IsEqual(value, _radiusHorizontal))
			{
				_radiusHorizontal = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// The radius setters follow the same single-column pattern, one column per
					// direction.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_RADIUS_HORIZONTAL} = {_radiusHorizontal.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _radiusHorizontal;
		}
	}

	public override double RadiusVertical
	{
		set
		{
			if (!Values.IsEqual(value, _radiusVertical))
			{
				_radiusVertical = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_RADIUS_VERTICAL} = {_radiusVertical.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _radiusVertical;
		}
	}

	public override double DesignSpeed
	{
		set
		{
			if (!Values.IsEqual(value, _designSpeed))
			{
				_designSpeed = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// The design speed is saved as a plain double; nothing here checks its range.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_DESIGN_SPEED} = {_designSpeed.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _designSpeed;
		}
	}

	public override double Twist
	{
		set
		{
			if (!Values.IsEqual(value, _twist))
			{
				_twist = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// Twist is the last of the double columns; like the others it is written only
					// when Values.IsEqual reports a change.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_DOUBLE_TWIST} = {_twist.ToString(databaseContext.NumberFormat)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _twist;
		}
	}

	public override bool IsTransisionCurve
	{
		set
		{
			// Nothing is written here directly; the change reaches the database through the Status
			// property below.
			var changed = value != _isTransistionCurve;
			if (changed)
			{
				_isTransistionCurve = value;
				// GetStatus starts from 0 and sets only bit 0, so any higher bits that SetStatus
				// loaded into _status are not carried into the new value.
				Status = GetStatus();
			}
		}
		get
		{
			return _isTransistionCurve;
		}
	}

	public override Side HRef
	{
		set
		{
			// Enums compare exactly, so no tolerance check is needed here, unlike the double
			// setters.
			var changed = value != _hRef;
			if (changed)
			{
				_hRef = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					// Convert.ToInt32 stores the enum's underlying number; FromReader turns column
					// 26 back into a Side.
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_INT_SIDE} = {Convert.ToInt32(_hRef)} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _hRef;
		}
	}

	/// <summary>
	/// Private because it is only driven by the IsTransisionCurve setter; it writes the whole flag
	/// word to the status column.
	/// </summary>
	private int Status
	{
		set
		{
			var changed = value != _status;
			if (changed)
			{
				_status = value;
				DbCommand argCommand = databaseContext.DbManager.Open(true);
				try
				{
					argCommand.CommandText = $@"UPDATE {_tableName} SET {DbTableStructure.SISVPR_INT_STATUS} = {_status} WHERE Id = {_id}";
					argCommand.ExecuteNonQuery();
				}
				finally
				{
					if (argCommand != null)
						((IDisposable)argCommand).Dispose();
				}
				databaseContext.DbManager.Close();
			}
		}
		get
		{
			return _status;
		}
	}

	#endregion

	//####################################################################

	#region Methods
	public override void Init(IsvProRailJob job, string name, string code, double pChainage, double pGlobalChainage, double pRefEast,
		double pRefNorth, double pRefElevation, double pEast, double pNorth, double pElevation, double deltaLateral, double deltaHeight,
		double pRefGauge, double pMeasGauge, double pRefCant, double pMeasCant, double pRefChordHorizontal, double pMeasChordHorizontal,
		double pRefChordVertical, double pMeasChordVertical, double radiusHorizontal, double radiusVertical, double designSpeed, double twist,
		bool pIsTransistionCurve, Side pHRef)
	{
		// Init adds nothing of its own; every call inserts a new row through SaveRecord and
		// replaces _id with that row's id.
		SaveRecord(job, name, code, pChainage, pGlobalChainage, pRefEast, pRefNorth, pRefElevation, pEast, pNorth, pElevation, deltaLateral,
			deltaHeight, pRefGauge, pMeasGauge, pRefCant, pMeasCant, pRefChordHorizontal, pMeasChordHorizontal, pRefChordVertical,
			pMeasChordVertical, radiusHorizontal, radiusVertical, designSpeed, twist, pIsTransistionCurve, pHRef);
	}

	public void SaveRecord(IsvProRailJob job, string name, string code, double pChainage, double pGlobalChainage, double pRefEast,
		double pRefNorth, double pRefElevation, double pEast, double pNorth, double pElevation, double deltaLateral, double deltaHeight,
		double pRefGauge, double pMeasGauge, double pRefCant, double pMeasCant, double pRefChordHorizontal, double pMeasChordHorizontal,
		double pRefChordVertical, double pMeasChordVertical, double radiusHorizontal, double radiusVertical, double designSpeed, double twist,
		bool pIsTransistionCurve, Side pHRef)
	{
		// Stays 0 when no job is given or the job is not IIdentifiable, so the row is then
		// inserted with 0 as its job key.
		int jobId = 0;

		// Name and code are normalised before they are cached and inserted, so the getters return
		// the checked forms.
		_name = DataChecker.CreateValidPointName(name);
		_code = DataChecker.CreateValidCode(code);

		_isTransistionCurve = pIsTransistionCurve;
		_chainage = pChainage;
		_globalChainage = pGlobalChainage;
		_refEast = pRefEast;
		_refNorth = pRefNorth;
		_refElevation = pRefElevation;
		_east = pEast;
		_north = pNorth;
		_elevation = pElevation;
		_deltaLateral = deltaLateral;
		_deltaHeight = deltaHeight;
		_measCant = pMeasCant;
		_refCant = pRefCant;
		_measGauge = pMeasGauge;
		_refGauge = pRefGauge;
		_refChordHorizontal = pRefChordHorizontal;
		_refChordVertical = pRefChordVertical;
		_measChordHorizontal = pMeasChordHorizontal;
		_measChordVertical = pMeasChordVertical;
		_radiusHorizontal = radiusHorizontal;
		_radiusVertical = radiusVertical;
		_designSpeed = designSpeed;
		_twist = twist;
		_hRef = pHRef;
		// The status word is built only from the transition flag, so it is either 0 or 1 at insert
		// time.
		_status = GetStatus();
		// The null check is covered by the pattern match as well, since 'is' fails for null; the
		// job's id becomes the foreign key of the new row.
		if (job != null && job is IIdentifiable identifiable)
		{
			jobId = identifiable.Id;
		}

		DbCommand argCommand = databaseContext.DbManager.Open(true);
		try
		{
			// The column order of this INSERT does not matter, because each value is paired with a
			// column by name; only name and code are passed as parameters.
			argCommand.CommandText =
				$@"INSERT INTO {_tableName} ({DbTableStructure.SISVPR_ISVPRJOB_FK}, {DbTableStructure.SISVPR_NAME}, {DbTableStructure.SISVPR_CODE}, {DbTableStructure.SISVPR_DOUBLE_CHAINAGE}, {DbTableStructure.SISVPR_DOUBLE_GLOBAL_CHAINAGE}, {DbTableStructure.SISVPR_DOUBLE_REFERENCE_E}, {DbTableStructure.SISVPR_DOUBLE_REFERENCE_N}, {DbTableStructure.SISVPR_DOUBLE_REFERENCE_EL}, {DbTableStructure.SISVPR_DOUBLE_CENTER_E}, {DbTableStructure.SISVPR_DOUBLE_CENTER_N}, {DbTableStructure.SISVPR_DOUBLE_ELEVATION}, {DbTableStructure.SISVPR_DOUBLE_DELTA_LATERAL_POSITION}, {DbTableStructure.SISVPR_DOUBLE_DELTA_HEIGHT_POSITION}, {DbTableStructure.SISVPR_DOUBLE_REFERENCE_GAUGE}, {DbTableStructure.SISVPR_DOUBLE_MEASURED_GAUGE}, {DbTableStructure.SISVPR_DOUBLE_REFERENCE_CANT}, {DbTableStructure.SISVPR_DOUBLE_MEASURED_CANT}, {DbTableStructure.SISVPR_DOUBLE_REFERENCE_CHORD_HORIZONTAL}, {DbTableStructure.SISVPR_DOUBLE_MEASURED_CHORD_HORIZONTAL}, {DbTableStructure.SISVPR_DOUBLE_REFERENCE_CHORD_VERTICAL}, {DbTableStructure.SISVPR_DOUBLE_MEASURED_CHORD_VERTICAL}, {DbTableStructure.SISVPR_DOUBLE_RADIUS_HORIZONTAL}, {DbTableStructure.SISVPR_DOUBLE_RADIUS_VERTICAL}, {DbTableStructure.SISVPR_DOUBLE_DESIGN_SPEED}, {DbTableStructure.SISVPR_DOUBLE_TWIST}, {DbTableStructure.SISVPR_INT_SIDE}, {DbTableStructure.SISVPR_INT_STATUS}) VALUES ({jobId}, @NAME, @CODE, {pChainage.ToString(databaseContext.NumberFormat)}, {pGlobalChainage.ToString(databaseContext.NumberFormat)}, {pRefEast.ToString(databaseContext.NumberFormat)}, {pRefNorth.ToString(databaseContext.NumberFormat)}, {pRefElevation.ToString(databaseContext.NumberFormat)}, {pEast.ToString(databaseContext.NumberFormat)}, {pNorth.ToString(databaseContext.NumberFormat)}, {pElevation.ToString(databaseContext.NumberFormat)}, {deltaLateral.ToString(databaseContext.NumberFormat)}, {deltaHeight.ToString(databaseContext.NumberFormat)}, {pRefGauge.ToString(databaseContext.NumberFormat)}, {pMeasGauge.ToString(databaseContext.NumberFormat)}, {pRefCant.ToString(databaseContext.NumberFormat)}, {pMeasCant.ToString(databaseContext.NumberFormat)}, {pRefChordHorizontal.ToString(databaseContext.NumberFormat)}, {pMeasChordHorizontal.ToString(databaseContext.NumberFormat)}, {pRefChordVertical.ToString(databaseContext.NumberFormat)}, {pMeasChordVertical.ToString(databaseContext.NumberFormat)}, {radiusHorizontal.ToString(databaseContext.NumberFormat)}, {radiusVertical.ToString(databaseContext.NumberFormat)}, {designSpeed.ToString(databaseContext.NumberFormat)}, {twist.ToString(databaseContext.NumberFormat)}, {Convert.ToInt32(_hRef)}, {_status})";
			// The parameter names must match the @NAME and @CODE placeholders in the INSERT text.
			argCommand.Parameters.Add(new SQLiteParameter("@NAME", _name));
			argCommand.Parameters.Add(new SQLiteParameter("@CODE", _code));
			//Hier noch gerade die Autoincrement id holen.
			if (argCommand.ExecuteNonQuery() != 0)
			{
				// last_insert_rowid() gives the rowid of the latest insert on the connection; the
				// FROM clause repeats that value once per table row, and ExecuteScalar takes the
				// first.
				argCommand.CommandText = $"SELECT last_insert_rowid() FROM {_tableName}";
				// SQLite returns the rowid as a 64-bit number, which Convert.ToInt32 narrows; if
				// the INSERT reported 0 rows, _id keeps its earlier value.
				_id = Convert.ToInt32(argCommand.ExecuteScalar());
			}
		}
		finally
		{
			if (argCommand != null)
				((IDisposable)argCommand).Dispose();
		}
		// The manager is closed after every save, so each SaveRecord call opens and closes it
		// once.
		databaseContext.DbManager.Close();
	}

	public override bool Equals(object obj)
	{
		// Only the id counts: two records with the same id are equal even if their cached values
		// differ, and two unsaved records with id 0 are also equal.
		return obj is RailQualityRecord record ? record.Id == _id : false;
	}

	public override int GetHashCode()
	{
		// Matches Equals, but because _id changes when SaveRecord runs, a record placed in a
		// hashed collection before saving will not be found under its new hash.
		return _id;
	}

	/// <summary>
	/// Decodes the transition flag from bit 0 but keeps the full word, so for a loaded status of 5
	/// the flag is true and _status stays 5.
	/// </summary>
	private void SetStatus(int statusNumber)
	{
		_isTransistionCurve = GetBinaryFlagStatus(statusNumber, 0);
		_status = statusNumber;
	}

	/// <summary>
	/// Rebuilds the word from the flag alone: true gives 1 and false gives 0.
	/// </summary>
	private int GetStatus()
	{
		int status = 0;
		SetBinaryFlagStatus(ref status, _isTransistionCurve, 0);
		return status;
	}

	/// <summary>
	/// Tests one bit; for statusNumber 6 at position 1 the mask is 2 and 6 &amp; 2 = 2, so the
	/// result is true, while at position 0 the mask is 1 and 6 &amp; 1 = 0, giving false.
	/// </summary>
	private bool GetBinaryFlagStatus(int statusNumber, int position)
	{
		//In order for the methodology that statuses with binary numbers, the 10-Format of numbers is read and distributed to binary statuses
		//by position. The right has the low values, thus the majority numbers.
		//In this function, the number of the status is not 10 and therefore the binary bit is broken out according to the position.
		return ((statusNumber & (1 << position)) != 0);
	}

	/// <summary>
	/// Sets or clears one bit and leaves the rest; for statusNumber 4 at position 0, true gives 4 |
	/// 1 = 5 and false gives 4 &amp; ~1 = 4.
	/// </summary>
	private void SetBinaryFlagStatus(ref int statusNumber, bool value, int position)
	{
		//In order for the methodology that statuses with binary numbers, the 10-Format of numbers is read and distributed to binary statuses
		//by position. The right has the low values, thus the majority numbers.
		//In this function, the bit of the binary status seat is converted into the 10-Format and then condensed into one number.
		if (value)
			statusNumber |= 1 << position;
		else
			statusNumber &= ~(1 << position);
	}
	#endregion

	/// <summary>
	/// 0 until SaveRecord reads back a generated id or the full constructor receives one.
	/// </summary>
	public int Id => _id;

	#region Produce from DB

	/// <summary>
	/// Returns null without touching the database when id is 0 or negative, and also returns null
	/// when no row matches.
	/// </summary>
	public static RailQualityRecord FindById(int id, DatabaseContext dataManager, bool isReadOnly)
	{
		RailQualityRecord isvProRailRecord = null;
		int tempId = id;
		if (tempId > 0)
		{
			DbCommand command = dataManager.DbManager.Open(true);
			try
			{
				// GetTableName already ends with the FROM clause, so prefixing SELECT and adding
				// WHERE forms the whole query.
				command.CommandText = $"SELECT {GetTableName()} WHERE Id = {id}";
				try
				{
					using (DbDataReader reader = command.ExecuteReader())
					{
						// Only the first matching row is read; Id is expected to be unique, so
						// there should be no more.
						if (reader.Read())
						{
							isvProRailRecord = FromReader(reader, dataManager, isReadOnly);
						}
					}
				}
				catch (Exception)
				{
					// On a failed read the manager is flagged for rollback and closed before the
					// exception is rethrown; the finally block still disposes the command.
					dataManager.DbManager.RollBack = true;
					dataManager.DbManager.Close();
					throw;
				}
			}
			finally
			{
				if (command != null)
					((IDisposable)command).Dispose();
			}
			// Reached only on success; the failure path has already closed the manager inside the
			// catch.
			dataManager.DbManager.Close();
		}
		return isvProRailRecord;
	}

	/// <summary>
	/// Returns the column list followed by the FROM clause rather than only a table name, and its
	/// order fixes the reader indexes that FromReader uses.
	/// </summary>
	public static string GetTableName()
	{
		string s = DbTableStructure.SISVPR_ID + ", " +
			DbTableStructure.SISVPR_ISVPRJOB_FK + ", " +
			DbTableStructure.SISVPR_NAME + ", " +
			DbTableStructure.SISVPR_CODE + ", " +
			DbTableStructure.SISVPR_DOUBLE_CHAINAGE + ", " +
			DbTableStructure.SISVPR_DOUBLE_GLOBAL_CHAINAGE + ", " +
			DbTableStructure.SISVPR_DOUBLE_REFERENCE_E + ", " +
			DbTableStructure.SISVPR_DOUBLE_REFERENCE_N + ", " +
			DbTableStructure.SISVPR_DOUBLE_REFERENCE_EL + ", " +
			DbTableStructure.SISVPR_DOUBLE_CENTER_E + ", " +
			DbTableStructure.SISVPR_DOUBLE_CENTER_N + ", " +
			DbTableStructure.SISVPR_DOUBLE_ELEVATION + ", " +
			DbTableStructure.SISVPR_DOUBLE_DELTA_LATERAL_POSITION + ", " +
			DbTableStructure.SISVPR_DOUBLE_DELTA_HEIGHT_POSITION + ", " +
			DbTableStructure.SISVPR_DOUBLE_REFERENCE_GAUGE + ", " +
			DbTableStructure.SISVPR_DOUBLE_MEASURED_GAUGE + ", " +
			DbTableStructure.SISVPR_DOUBLE_REFERENCE_CANT + ", " +
			DbTableStructure.SISVPR_DOUBLE_MEASURED_CANT + ", " +
			DbTableStructure.SISVPR_DOUBLE_REFERENCE_CHORD_HORIZONTAL + ", " +
			DbTableStructure.SISVPR_DOUBLE_MEASURED_CHORD_HORIZONTAL + ", " +
			DbTableStructure.SISVPR_DOUBLE_REFERENCE_CHORD_VERTICAL + ", " +
			DbTableStructure.SISVPR_DOUBLE_MEASURED_CHORD_VERTICAL + ", " +
			DbTableStructure.SISVPR_DOUBLE_RADIUS_HORIZONTAL + ", " +
			DbTableStructure.SISVPR_DOUBLE_RADIUS_VERTICAL + ", " +
			DbTableStructure.SISVPR_DOUBLE_DESIGN_SPEED + ", " +
			DbTableStructure.SISVPR_DOUBLE_TWIST + ", " +
			DbTableStructure.SISVPR_INT_SIDE + ", " +
			DbTableStructure.SISVPR_INT_STATUS +
			" FROM " + DbTableStructure.SISVPR;
		return s;
	}

	/// <summary>
	/// Reads by position, so this mapping must follow GetTableName: 0 is the id, 1 is the job key,
	/// 2 and 3 are name and code, 4 to 25 are the doubles, 26 is the side and 27 is the status.
	/// </summary>
	public static RailQualityRecord FromReader(DbDataReader reader, DatabaseContext dataManager, bool isReadOnly)
	{
		if (reader == null)
			return null;
		// Enum.ToObject accepts any integer, including one that is not a named Side member, so the
		// stored number comes back unchanged.
		Side side = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(26));
		return new RailQualityRecord(
			reader.GetInt32(0),
			reader.GetInt32(1),
			reader.GetString(2),
			reader.GetString(3),
			reader.GetDouble(4),
			reader.GetDouble(5),
			reader.GetDouble(6),
			reader.GetDouble(7),
			reader.GetDouble(8),
			reader.GetDouble(9),
			reader.GetDouble(10),
			reader.GetDouble(11),
			reader.GetDouble(12),
			reader.GetDouble(13),
			reader.GetDouble(14),
			reader.GetDouble(15),
			reader.GetDouble(16),
			reader.GetDouble(17),
			reader.GetDouble(18),
			reader.GetDouble(19),
			reader.GetDouble(20),
			reader.GetDouble(21),
			reader.GetDouble(22),
			reader.GetDouble(23),
			reader.GetDouble(24),
			reader.GetDouble(25),
			side,
			reader.GetInt32(27),
			dataManager,
			isReadOnly);
	}
	#endregion
}
