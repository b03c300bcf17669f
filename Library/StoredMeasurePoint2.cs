/*
 * Represents one profile measure point that is backed by a row in the profile measure point table.
 * It keeps a copy of each column in a field and writes every change straight back to the database.
 * New rows come from the public Init overloads, which all lead into a private Init; that method
 * inserts the row and then reads back the largest key as the point's id. Existing rows are read by
 * LoadPoint, which selects the row by key and passes the reader to ReadPoint, which calls the full
 * constructor. Each property setter skips unchanged values, updates its field and issues a
 * one-column UPDATE keyed on that id, while the measure point, profiler and target are loaded
 * lazily from their stored ids. Each database step opens a command through the context's
 * DbManager, disposes it and then closes the manager.
 */
using System;
using System.Data.Common;

using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor.Constants;
using AlneLor.Conversions;

/// <summary>
/// Besides the inherited profile point members, the class exposes its row key as Id, uses it for
/// IsPersisted and equality, and provides Weight, which simply returns the station id.
/// </summary>
internal class StoredMeasurePoint2 : ProfileMeasurePoint, IPointWeight, IIdentifiable
{
  #region constructors

  /// <summary>
  /// Only stores the context and the default-init flag and then resets the fields through priInit.
  /// An object built this way has id 0, so IsPersisted stays false until an Init call inserts a
  /// row.
  /// </summary>
  public StoredMeasurePoint2(DatabaseContext dbContext, bool defaultInit)
  {
    _dbContext = dbContext;
    _defaultInit = defaultInit;

    priInit();
  }

  /// <summary>
  /// Rebuilds a point from stored column values without touching the database. It first runs the
  /// context constructor so that the defaults and the table name are set, then overwrites the
  /// fields with the row values. ReadPoint is its caller in this file.
  /// </summary>
  public StoredMeasurePoint2(int profileMeasurePointId, int stationId, int measurePointId, int profilerId, string name,
    string code, string lineName, DateTime dateTime, double chainage, double globalChainage, double inclination,
    double gauge, double verticalCircle, double edmDistance, double localEast, double localNorth, double localElevation,
    double deltaLateral, double deltaElevation, double deltaCant, DBNormRail dbNorm, bool deleted, int targetId, int flags,
    DatabaseContext dbContext, bool defaultInit) :
    this(dbContext, defaultInit)
  {
    _stationId = stationId;
    _id = profileMeasurePointId;
    _measurePointId = measurePointId;
    _profilerId = profilerId;
    _name = name;
    _code = code;
    _lineName = lineName;
    _recordingTime = dateTime;
    _chainage = chainage;
    _globalChainage = globalChainage;
    _inclination = inclination;
    _gauge = gauge;
    _localEast = localEast;
    _localNorth = localNorth;
    _localElevation = localElevation;
    _edmDistance = edmDistance;
    _verticalCircle = verticalCircle;
    _deltaLateral = deltaLateral;
    _deltaElevation = deltaElevation;
    _deltaCant = deltaCant;
    _dbNorm = dbNorm;
    _deleted = deleted;
    _targetId = targetId;
  }

  /// <summary>
  /// This variant takes a line measure point but no local north and no deltas. Those four values
  /// are passed as 0.0 to the overload below, which then takes gauge and inclination from the
  /// measure point.
  /// </summary>
  public override void Init(Station station, LineMeasurePoint measurePoint, Profiler profiler, Target target, string name,
    string code, string lineName, DateTime recordingTime, double verticalCircle, double edmDistance, double localEast,
    double localElevation, DBNormRail dbNorm, bool deleted)
  {
    Init(station, measurePoint, profiler, target, name, code, lineName, recordingTime, verticalCircle, edmDistance,
      localEast, 0.0, localElevation, 0.0, 0.0, 0.0, dbNorm, deleted);
  }

  /// <summary>
  /// This variant has no measure point. Local north and the three deltas are passed as 0.0, and the
  /// call goes on to the full overload that inserts with a null measure point.
  /// </summary>
  public override void Init(Station station, Profiler profiler, Target target, string name, string code, string lineName, 
    DateTime recordingTime, double chainage, double globalChainage, double inclination, double gauge, double verticalCircle, 
    double edmDistance, double localEast, double localElevation, DBNormRail dbNorm, bool deleted)
  {
    Init(station, profiler, target, name, code, lineName, recordingTime, chainage, globalChainage, inclination, gauge,
      verticalCircle, edmDistance, localEast, 0.0, localElevation, 0.0, 0.0, 0.0, dbNorm, deleted);
  }

  /// <summary>
  /// This is the full overload for a given line measure point. The reference gauge and inclination
  /// are copied from that point, and chainage and global chainage are stored as C_NO_VALUE because
  /// the caller supplies none.
  /// </summary>
  public override void Init(Station station, LineMeasurePoint measurePoint, Profiler profiler, Target target, string name,
    string code, string lineName, DateTime recordingTime, double verticalCircle, double edmDistance, double localEast, double localNorth,
    double localElevation, double deltaLateral, double deltaElevation, double deltaCant, DBNormRail dbNorm, bool deleted)
  {
    double refGauge;
    double refInclination;

    // Without a measure point both reference values fall back to the marker. For example, a null
    // measurePoint inserts 1e+08 for both gauge and inclination.
    if (measurePoint == null)
    {
      refGauge = C_NO_VALUE;
      refInclination = C_NO_VALUE;
    }
    else
    {
      refGauge = measurePoint.Gauge;
      refInclination = measurePoint.Inclination;
    }

    Init(station, measurePoint, profiler, target, name, code, lineName, recordingTime, C_NO_VALUE, C_NO_VALUE,
      refInclination, refGauge, verticalCircle, edmDistance, localEast, localNorth, localElevation, deltaLateral,
      deltaElevation, deltaCant, dbNorm, deleted);
  }

  /// <summary>
  /// This is the full overload with explicit chainage, inclination and gauge. It forwards a null
  /// measure point, so the stored FKID_MP becomes 0.
  /// </summary>
  public override void Init(Station station, Profiler profiler, Target target, string name, string code, string lineName, DateTime recordingTime,
    double chainage, double globalChainage, double inclination, double gauge, double verticalCircle, double edmDistance, double localEast,
    double localNorth, double localElevation, double deltaLateral, double deltaElevation, double deltaCant, DBNormRail dbNorm, bool deleted)
  {
    Init(station, null, profiler, target, name, code, lineName, recordingTime, chainage, globalChainage, inclination, gauge,
      verticalCircle, edmDistance, localEast, localNorth, localElevation, deltaLateral, deltaElevation, deltaCant, dbNorm, deleted);
  }

  /// <summary>
  /// Creates the database row and fills the fields. The ids are reset to 0 first, so any station,
  /// measure point, profiler or target that is null or not identifiable is stored as 0. The new key
  /// and the numeric values are kept only if the insert reports an affected row.
  /// </summary>
  private void Init(Station station, LineMeasurePoint measurePoint, Profiler profiler, Target target, string name,
    string code, string lineName, DateTime recordingTime, double chainage, double globalChainage, double inclination, double gauge,
    double verticalCircle, double edmDistance, double localEast, double localNorth, double localElevation,
    double deltaLateral, double deltaElevation, double deltaCant, DBNormRail dbNorm, bool deleted)
  {
    _measurePointId = 0;
    _stationId = 0;
    _profilerId = 0;
    _targetId = 0;
    _target = target;
    // _pri_getTieIn returns 0, so new rows are written with Flags 0.
    _flags = _pri_getTieIn();

    IIdentifiable recTarget = target as IIdentifiable;
    if (recTarget != null)
      _targetId = recTarget.Id;

    // Only a DbStation supplies an id here. Any other station type leaves _stationId at 0, and
    // that value is written into the FKID_PROFILE column.
    if (station != null && station is AlneLor.Data.CylenixRec.Ado.DbStation)
      _stationId = (station as AlneLor.Data.CylenixRec.Ado.DbStation).Id;

    // The measure point reference is cached before the insert, so the MeasurePoint getter does not
    // have to reload it.
    _measurePoint = measurePoint;

    IIdentifiable recObj = _measurePoint as IIdentifiable;
    if (recObj != null)
      _measurePointId = recObj.Id;

    IIdentifiable profObj = profiler as IIdentifiable;
    if (profObj != null)
      _profilerId = profObj.Id;

    // Open(true) returns a command. The command is disposed in the finally block and the manager
    // is closed afterwards; every setter in this class uses the same pairing.
    DbCommand command = _dbContext.DbManager.Open(true);

    try
    {
      // The three strings are normalised before the insert. The fields keep the normalised form
      // even when the insert affects no row.
      _name = DataChecker.CreateValidPointName(name);
      _code = DataChecker.CreateValidCode(code);
      _lineName = DataChecker.CreateValidPointName(lineName);

      //command to insert the new data into the database
      command.CommandText = "INSERT INTO " + _tableName + "(" + GetTableName() + ") " +
                   "VALUES (" + _stationId.ToString() + "," + _measurePointId.ToString() + "," + _profilerId.ToString() + ",@nm,@cd,@ld," +
                   TimestampConverter.ToDB(recordingTime) + "," + chainage.ToString(_dbContext.NumberFormat) + "," + 
                   globalChainage.ToString(_dbContext.NumberFormat) + "," + inclination.ToString(_dbContext.NumberFormat) + "," + 
                   gauge.ToString(_dbContext.NumberFormat) + "," + localEast.ToString(_dbContext.NumberFormat) + "," + 
                   localNorth.ToString(_dbContext.NumberFormat) + "," + localElevation.ToString(_dbContext.NumberFormat) + "," +
                   edmDistance.ToString(_dbContext.NumberFormat) + "," + verticalCircle.ToString(_dbContext.NumberFormat) + "," +
                   deltaLateral.ToString(_dbContext.NumberFormat) + "," + deltaElevation.ToString(_dbContext.NumberFormat) + "," +
                   deltaCant.ToString(_dbContext.NumberFormat) + "," + Convert.ToInt32(dbNorm).ToString() + "," + 
                   Convert.ToInt32(deleted).ToString() + "," + _targetId.ToString() + "," + _flags.ToString() + ")";
      //add the 3 identifier
      command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@nm", _name));
      // These parameter names match the @nm, @cd and @ld placeholders in the VALUES list. That
      // list follows the column order of GetTableName: numbers are written with the context's
      // NumberFormat, and booleans and the norm enum are written as integers.
      command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@cd", _code));
      command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@ld", _lineName));
      //execute the command and check the return value
      //this value will tell us how many lines in the database were modified
      if (command.ExecuteNonQuery() != 0)
      {
        //item was successful added to the database
        //now read the items max id and fill the local variables
        command.CommandText = "SELECT max(FKID_PROFILE_MP) FROM " + _tableName;
        // The new key is taken as the largest FKID_PROFILE_MP in the table after the insert. Id,
        // IsPersisted, equality and every later UPDATE depend on this value.
        _id = Convert.ToInt32(command.ExecuteScalar());

        // These fields change only on success. If no row was affected, they keep their previous
        // values and _id is left unchanged.
        _recordingTime = recordingTime;
        _chainage = chainage;
        _globalChainage = globalChainage;
        _inclination = inclination;
        _gauge = gauge;
        _localEast = localEast;
        _localNorth = localNorth;
        _localElevation = localElevation;
        _edmDistance = edmDistance;
        _verticalCircle = verticalCircle;
        _deltaLateral = deltaLateral;
        _deltaElevation = deltaElevation;
        _deltaCant = deltaCant;
        _dbNorm = dbNorm;
        _deleted = deleted;
      }
    }
    finally
    {
      command.Dispose();
    }

    // The manager is closed only after the command has been disposed in the finally block.
    _dbContext.DbManager.Close();
  }

  /// <summary>
  /// Puts the object into its unset state: ids are 0, the main measurement fields hold C_NO_VALUE,
  /// the timestamp is the converter's default and no references are cached. It also sets
  /// _tableName, which all instance SQL in this class uses.
  /// </summary>
  private void priInit()
  {
    _id = 0;
    _measurePointId = 0;
    _profilerId = 0;
    _chainage = C_NO_VALUE;
    _globalChainage = C_NO_VALUE;
    _inclination = C_NO_VALUE;
    _gauge = C_NO_VALUE;
    _verticalCircle = C_NO_VALUE;
    _localEast = C_NO_VALUE;
    _localElevation = C_NO_VALUE;
    _edmDistance = C_NO_VALUE;
    _recordingTime = TimestampConverter.DefaultDateTime;
    _tableName = CYLENIX_Object.C_TABLE_PROFILEMEASUREPOINT;
    _measurePoint = null;
    _profiler = null;
    _target = null;
    _targetId = 0;
    _flags = 0;
  }

  #endregion

  #region internal parameters
  /// <summary>
  /// Marker stored in place of a missing measurement. For example, the Init overload that takes a
  /// line measure point writes this value for chainage and global chainage.
  /// </summary>
  private const double C_NO_VALUE = 1e+08;

  // the item data
  private double _inclination;
  private double _gauge;
  private double _chainage;
  private double _globalChainage;
  private string _name;
  private string _code;
  private string _lineName;
  private DateTime _recordingTime;
  private double _localEast;
  private double _localNorth;
  private double _localElevation;
  private double _deltaLateral;
  private double _deltaElevation;
  private double _deltaCant;
  private double _edmDistance;
  private double _verticalCircle;
  private bool _deleted;
  private DBNormRail _dbNorm;
  /// <summary>
  /// _id is the FKID_PROFILE_MP key of the row. Every UPDATE filters on it, and Equals and
  /// GetHashCode are based on it.
  /// </summary>
  private int _id;
  /// <summary>
  /// The ids of referenced objects use 0 for none. The matching getters load the object from these
  /// ids on demand.
  /// </summary>
  private int _measurePointId;
  private int _stationId;
  private int _targetId;
  private int _flags;
  //the table where to read/write from/to
  private string _tableName;
  /// <summary>
  /// These cached references are filled by Init, by the setters or by the lazy getters.
  /// </summary>
  private LineMeasurePoint _measurePoint;
  private Target _target;
  private int _profilerId;
  private Profiler _profiler;
  private DatabaseContext _dbContext;
  /// <summary>
  /// Passed on to DbLinePoint.LoadById when the measure point is loaded lazily.
  /// </summary>
  private bool _defaultInit;
  #endregion

  #region public functions & properties

  #region name
  public override string Name
  {
    get
    {
      return _name;
    }
    set
    {
      // The raw value is compared with the stored, already normalised name. A value that becomes
      // equal only after CreateValidPointName therefore still causes a write.
      if (value == _name)
        return;

      // The field is updated before the database write, so it already holds the new name when the
      // UPDATE runs.
      _name = DataChecker.CreateValidPointName(value);

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        // The name goes in as a parameter, while the key is appended as text. The UPDATE targets
        // the row whose key equals _id.
        command.CommandText = "UPDATE " + _tableName + " SET Name=@nm WHERE FKID_PROFILE_MP=" + _id.ToString();
        //add the out value to sql-parameter
        command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@nm", _name));
        //execute SQL
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region code
  public override string Code
  {
    get
    {
      return _code;
    }
    set
    {
      if (value == _code)
        return;

      // Follows the same sequence as Name, but normalises with CreateValidCode instead.
      _code = DataChecker.CreateValidCode(value);

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        // The @nm parameter name is reused here to carry the code value.
        command.CommandText = "UPDATE " + _tableName + " SET Code=@nm WHERE FKID_PROFILE_MP=" + _id.ToString();
        //add the out value to sql-parameter
        command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@nm", _code));
        //execute SQL
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region lineName
  public override string LineName
  {
    get
    {
      return _lineName;
    }
    set
    {
      if (value == _lineName)
        return;

      // Line names go through the same point-name normalisation as Name.
      _lineName = DataChecker.CreateValidPointName(value);

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET LineName=@nm WHERE FKID_PROFILE_MP=" + _id.ToString();
        //add the out value to sql-parameter
        command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@nm", _lineName));
        //execute SQL
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region chainage
  public override double Chainage
  {
    get
    {
      return _chainage;
    }
    set
    {
      // IsEqual decides whether the new value differs from the stored one. An equal value leaves
      // both the field and the row untouched.
      if (value.IsEqual(_chainage))
        return;

      _chainage = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        // The number is inlined with the context's NumberFormat, matching how Init writes it, so
        // the column is stored in the same form.
        command.CommandText = "UPDATE " + _tableName + " SET Chainage=" + _chainage.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region globalChainage
  public override double GlobalChainage
  {
    get
    {
      return _globalChainage;
    }
    set
    {
      // Uses the same compare, assign and write sequence as Chainage, but for the GlobalChainage
      // column.
      if (value.IsEqual(_globalChainage))
        return;

      _globalChainage = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET GlobalChainage=" + _globalChainage.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region inclination
  public override double Inclination
  {
    get
    {
      return _inclination;
    }
    set
    {
      // Gauge, inclination and the following numeric properties all use this same sequence, each
      // writing only its own column.
      if (value.IsEqual(_inclination))
        return;

      _inclination = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET Inclination=" + _inclination.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region gauge
  public override double Gauge
  {
    get
    {
      return _gauge;
    }
    set
    {
      if (value.IsEqual(_gauge))
        return;

      _gauge = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET Gauge=" + _gauge.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region localEast
  public override double LocalEast
  {
    get
    {
      return _localEast;
    }
    set
    {
      if (value.IsEqual(_localEast))
        return;

      _localEast = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET LocalEast=" + _localEast.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region localNorth
  public override double LocalNorth
  {
    get
    {
      return _localNorth;
    }
    set
    {
      if (value.IsEqual(_localNorth))
        return;

      _localNorth = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET LocalNorth=" + _localNorth.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region localElevation
  public override double LocalElevation
  {
    get
    {
      return _localElevation;
    }
    set
    {
      // Only the LocalElevation column of this row changes; the other columns keep their stored
      // values.
      if (value.IsEqual(_localElevation))
        return;

      _localElevation = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET LocalElevation=" + _localElevation.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region deltaLateral
  public override double DeltaLateral
  {
    get
    {
      return _deltaLateral;
    }
    set
    {
      // The three delta properties are written only through their setters or Init; priInit does
      // not touch them.
      if (value.IsEqual(_deltaLateral))
        return;

      _deltaLateral = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET DeltaLateral=" + _deltaLateral.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region deltaElevation
  public override double DeltaElevation
  {
    get
    {
      return _deltaElevation;
    }
    set
    {
      if (value.IsEqual(_deltaElevation))
        return;

      _deltaElevation = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET DeltaElevation=" + _deltaElevation.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region deltaCant
  public override double DeltaCant
  {
    get
    {
      return _deltaCant;
    }
    set
    {
      if (value.IsEqual(_deltaCant))
        return;

      _deltaCant = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET DeltaCant=" + _deltaCant.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region edmDistance
  public override double EdmDistance
  {
    get
    {
      return _edmDistance;
    }
    set
    {
      // EDM distance and vertical circle are written to separate columns, and ReadPoint reads them
      // back as columns 15 and 16.
      if (value.IsEqual(_edmDistance))
        return;

      _edmDistance = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET EdmDistance=" + _edmDistance.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region verticalCircle
  public override double VerticalCircle
  {
    get
    {
      return _verticalCircle;
    }
    set
    {
      if (value.IsEqual(_verticalCircle))
        return;

      _verticalCircle = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET VerticalCircle=" + _verticalCircle.ToString(_dbContext.NumberFormat) + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region deleted
  public override bool Deleted
  {
    get
    {
      return _deleted;
    }
    set
    {
      if (value == _deleted)
        return;

      _deleted = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        // Stored as 0 or 1 through Convert.ToInt32, the same form Init writes and ReadPoint reads
        // back with Convert.ToBoolean.
        command.CommandText = "UPDATE " + _tableName + " SET Deleted=" + Convert.ToInt32(_deleted).ToString() + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region dbNorm
  public override DBNormRail DBNorm
  {
    get
    {
      return _dbNorm;
    }
    set
    {
      if (value == _dbNorm)
        return;

      _dbNorm = value;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        // The enum is stored as its integer value, and ReadPoint turns it back with Enum.ToObject.
        command.CommandText = "UPDATE " + _tableName + " SET DBNorm=" + Convert.ToInt32(_dbNorm).ToString() + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region date
  /// <summary>
  /// There is no setter, so the recording time is set only through Init or the row constructor.
  /// </summary>
  public override DateTime Date
  {
    get
    {
      return _recordingTime;
    }
  }
  #endregion

  #region measurePoint
  public override LineMeasurePoint MeasurePoint
  {
    get
    {
      // The point is loaded only when a stored id above 0 exists. A null result is not cached, so
      // each later call tries to load it again.
      if (_measurePoint == null)
        #region try to read the element
      {
        //the referenced item does not exist or was not extracted before
        if (_measurePointId > 0)
          _measurePoint = DbLinePoint.LoadById(_measurePointId, _dbContext, _defaultInit);
      }
        #endregion

      return _measurePoint;
    }
  }
  #endregion

  #region profiler
  public override Profiler Profiler
  {
    get
    {
      // The profiler is looked up through the context factory only for a nonzero id; otherwise the
      // getter returns null.
      if (_profiler == null)
        #region try to read the element
        if (_profilerId != 0)
          _profiler = _dbContext.Factory.GetProfiler(_profilerId);
      #endregion

      return _profiler;
    }
    set
    {
      // Values that are null or not IIdentifiable are ignored, as is a value with the current
      // profiler id. In those cases neither the field nor the row changes.
      IIdentifiable identifiable = value as IIdentifiable;
      if (identifiable == null)
        return;

      if (_profilerId == identifiable.Id)
        return;

      _profiler = value;
      _profilerId = identifiable.Id;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET FKID_PROFILER=" + _profilerId.ToString() + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region target
  public override Target Target
  {
    get
    {
      // With no stored target id, a new MemTarget is created and cached. Callers then get a
      // non-null target and the same instance on later calls, and nothing is written to the
      // database.
      if (_target == null)
        #region try to read the element
        if (_targetId != 0)
      {
        _target = _dbContext.Factory.GetTarget(_targetId);
      }
      else // no target id
      {
        _target = new AlneLor.Data.Cylenix.Mem.MemTarget();
      }
      #endregion

      return _target;
    }
    set
    {
      // Uses the same rules as the Profiler setter: null, non-IIdentifiable and same-id values are
      // ignored, and any other value rewrites FKID_TARGET.
      IIdentifiable identifiable = value as IIdentifiable;
      if (identifiable == null)
        return;

      if (_targetId == identifiable.Id)
        return;

      _target = value;
      _targetId = identifiable.Id;

      DbCommand command = _dbContext.DbManager.Open(true);

      try
      {
        command.CommandText = "UPDATE " + _tableName + " SET FKID_TARGET=" + _targetId.ToString() + " WHERE FKID_PROFILE_MP=" + _id.ToString();
        command.ExecuteNonQuery();
      }
      finally
      {
        command.Dispose();
      }

      _dbContext.DbManager.Close();
    }
  }
  #endregion

  #region ID
  public int Id
  {
    get
    {
      return _id;
    }
  }
  #endregion

  #region IsPersisted
  /// <summary>
  /// True once Init has stored a key read from the database, or once the row constructor received a
  /// key above 0.
  /// </summary>
  public bool IsPersisted
  {
    get
    {
      return (_id > 0);
    }
  }
  #endregion

  #region StationId
  /// <summary>The station id, by which the record data finds the station.</summary>
  public int Weight => StationId;

  /// <summary>
  /// This value is also returned by Weight to satisfy IPointWeight.
  /// </summary>
  public int StationId
  {
    get
    {
      return _stationId;
    }
  }
  #endregion

  /// <summary>
  /// Equality rests only on the row key, so two points that were never inserted (both with id 0)
  /// are equal. Objects of any other type are never equal to a point.
  /// </summary>
  public override bool Equals(object obj)
  {
    StoredMeasurePoint2 mp = obj as StoredMeasurePoint2;

    if (mp != null)
      return (_id == mp.Id);

    return false;
  }

  /// <summary>
  /// Returns the key, so the hash code agrees with Equals.
  /// </summary>
  public override int GetHashCode()
  {
    return _id;
  }

  #endregion

  #region internal functions

  #region _pri_getTieIn
  /// <summary>
  /// Always returns 0, which Init writes as the Flags column.
  /// </summary>
  private int _pri_getTieIn()
  {
    return 0;
  }
  #endregion

  #region GetTableName
  /// <summary>
  /// This column list is shared by the INSERT in Init and by the SELECT in LoadPoint. ReadPoint's
  /// indexes follow this order shifted by one, because FKID_PROFILE_MP is selected first.
  /// </summary>
  internal static string GetTableName()
  {
    return "FKID_PROFILE, FKID_MP, FKID_PROFILER, Name, Code, LineName, RecordingTime, Chainage, GlobalChainage, Inclination, " +
      "Gauge, LocalEast, LocalNorth, LocalElevation, EdmDistance, VerticalCircle, DeltaLateral, DeltaElevation, DeltaCant, DBNorm, " +
      "Deleted, FKID_TARGET, Flags";
  }
  #endregion

  #region LoadPoint
  /// <summary>
  /// Returns null when the key is 0 or below, or when no row has that key.
  /// </summary>
  internal static StoredMeasurePoint2 LoadPoint(int id, DatabaseContext dbContext, bool init)
  {
    //the return value
    StoredMeasurePoint2 pmp = null;

    if (id <= 0)
      return pmp;

    DbCommand command = dbContext.DbManager.Open(true);

    try
    {
      command.CommandText = "SELECT FKID_PROFILE_MP, " + GetTableName() +
        " FROM " + CYLENIX_Object.C_TABLE_PROFILEMEASUREPOINT + " WHERE FKID_PROFILE_MP=" + id.ToString();

      try
      {
        //make the SQL-Query
        using (DbDataReader reader = command.ExecuteReader())
        {
          //read the data
          if (reader.Read())
            pmp = ReadPoint(reader, dbContext, init);
        }
      }
      catch (Exception)
      {
        // If the query fails, the manager is marked for rollback and closed before the exception
        // is rethrown. The outer finally block still disposes the command.
        dbContext.DbManager.RollBack = true;
        dbContext.DbManager.Close();
        throw;
      }
    }
    finally
    {
      command.Dispose();
    }

    dbContext.DbManager.Close();

    return pmp;
  }
  #endregion

  #region ReadPoint
  /// <summary>
  /// Expects the reader to sit on a row shaped like the SELECT in LoadPoint: the key at index 0,
  /// followed by the columns of GetTableName.
  /// </summary>
  internal static StoredMeasurePoint2 ReadPoint(DbDataReader reader, DatabaseContext dbContext, bool init)
  {
    if (reader == null)
      return null;

    // DBNorm is read from column 20. Enum.ToObject accepts any integer, including values that
    // DBNormRail does not name.
    DBNormRail ldbNorm = (DBNormRail)Enum.ToObject(typeof(DBNormRail), reader.GetInt32(20));

    // The constructor takes verticalCircle before edmDistance, so columns 16 and 15 are passed in
    // that order. RecordingTime is stored as text and parsed with Convert.ToDateTime.
    return new StoredMeasurePoint2(//int profileMeasurePointId, int stationId, int measurePointId, int profilerId, 
      reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2), reader.GetInt32(3),
      //string name, string code, string lineName, DateTime dateTime,
      reader.GetString(4), reader.GetString(5), reader.GetString(6), Convert.ToDateTime(reader.GetString(7)),
      //double chainage, double globalChainage, double inclination, double gauge,
      reader.GetDouble(8), reader.GetDouble(9), reader.GetDouble(10), reader.GetDouble(11),
      //double verticalCircle, double edmDistance,
      reader.GetDouble(16), reader.GetDouble(15),
      //double localEast, double localNorth, double localElevation,
      reader.GetDouble(12), reader.GetDouble(13), reader.GetDouble(14),
      //double deltaLateral, double deltaElevation, double deltaCant,
      reader.GetDouble(17), reader.GetDouble(18), reader.GetDouble(19),
      //DBNormRail dbNorm, bool deleted, int targetId, int flags
      ldbNorm, Convert.ToBoolean(reader.GetInt32(21)), reader.GetInt32(22), reader.GetInt32(23),
      //DatabaseContext dbContext, bool defaultInit
      dbContext, init);
  }
  #endregion

  #endregion
}
