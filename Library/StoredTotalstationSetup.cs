/*
 * Mirrors one stored instrument setup row of an SQLite table in memory and keeps the two in step.
 * An instance starts with the default id and gets a row either through Init, which inserts a new
 * row and takes the id SQLite assigns, or through ReadById and FromReader, which fill the fields
 * from an existing row via InitFromDb. Setters write to the row given by Id, so before either of
 * these they target the default id. All database work goes through the context's DbManager, and
 * the methods shown here open it and close it after their work; one static table descriptor serves
 * every instance. Delete removes the row, then the survey points, records, residuals and error
 * record tied to the setup, then runs a table-wide cleanup of setups left without a total station
 * or job.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.Collections.Generic;
using AlneLor;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;
using Observation = AlneLor.Data.Cylenix.Observation;
using Weather = AlneLor.Data.TrackSurvey.Weather;
using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using static AlneLor.Data.TrackSurvey.Enums;
using Constants = AlneLor.TalvoDor.Constants;

/// <summary>
/// Setup with a total station tachymeter or a gps rover.
/// </summary>
internal class StoredTotalstationSetup : TotalstationSetup, ISetup, IIdentifiable
{
  /// <summary>
  /// Single table descriptor shared by every instance and by the static loaders, cleanup and table
  /// creation below.
  /// </summary>
  private static readonly TableTotalstationSetup setupTable = new TableTotalstationSetup();

  /// <summary>
  /// Source of the DbManager for every query here and of the context handed to the loaders of
  /// related objects.
  /// </summary>
  private DatabaseContext databaseContext;
  private Job job;
  private string name;
  private string code;
  private string timeStamp;
  private double east;
  private double north;
  private double elevation;
  private double scale;
  private EScaleType scaleType;
  private double tachyHeight;
  private Totalstation totalstationOb;
  private Weather weatherOb;
  private ResectionType stationType;
  /// <summary>
  /// Every Init shown writes 0 here; only the Misc setter or a row read from the database gives
  /// another value.
  /// </summary>
  private int misc;
  private double orientation;
  private double projScale;

  /// <summary>
  /// Read from the context on each access, so setters and queries use whatever manager the context
  /// holds at that moment.
  /// </summary>
  private DbManager DbMgr
  {
    get { return databaseContext.DbManager; }
  }

  public static TableTotalstationSetup SetupTable
  {
    get { return setupTable; }
  }

  /// <summary>
  /// Stays DbMisc.DefaultId until Init inserts a row or InitFromDb reads one, and returns to it
  /// after a successful Delete; the setters use it to address the row.
  /// </summary>
  public int Id { get; private set; }

  /// <summary>
  /// Name of the setup.
  /// </summary>
  public string Name
  {
    get { return name; }
    set
    {
      // The setter never assigns the field itself; it hands the field by reference, with Id and
      // the column, to UpdateAttribute, so field and stored value change only through that call.
      // The other scalar setters below follow the same pattern.
      SetupTable.UpdateAttribute(ref name, value,
        Id,
        TableTotalstationSetup.EColumns.Name,
        DbMgr);
    }
  }

  /// <summary>
  /// Job this setup is assigned to.
  /// </summary>
  public Job JobOb
  {
    get { return job; }
    set
    {
      // Both values are cast to JobRecord, so a non-null Job of another concrete type throws
      // InvalidCastException; the field takes whatever UpdateReferenceIfChanged returns.
      job = SetupTable.UpdateReferenceIfChanged((JobRecord)job, (JobRecord)value,
        Id,
        TableTotalstationSetup.EColumns.IdJob,
        DbMgr);
    }
  }

  public string Code
  {
    get { return code; }
    set
    {
      SetupTable.UpdateAttribute(ref code, value,
        Id,
        TableTotalstationSetup.EColumns.Code,
        DbMgr);
    }
  }

  public string TimeStamp
  {
    get { return timeStamp; }
    set
    {
      SetupTable.UpdateAttribute(ref timeStamp, value,
        Id,
        TableTotalstationSetup.EColumns.TimeStamp,
        DbMgr);
    }
  }

  public double East
  {
    get { return east; }
    set
    {
      SetupTable.UpdateAttribute(ref east, value,
        Id,
        TableTotalstationSetup.EColumns.East,
        DbMgr);
    }
  }

  public double North
  {
    get { return north; }
    set
    {
      SetupTable.UpdateAttribute(ref north, value,
        Id,
        TableTotalstationSetup.EColumns.North,
        DbMgr);
    }
  }

  public double Elevation
  {
    get { return elevation; }
    set
    {
      SetupTable.UpdateAttribute(ref elevation, value,
        Id,
        TableTotalstationSetup.EColumns.Elevation,
        DbMgr);
    }
  }

  /// <summary>
  /// Scale factor. Default: 1.0.
  /// </summary>
  public double Scale
  {
    get { return scale; }
    set
    {
      SetupTable.UpdateAttribute(ref scale, value,
        Id,
        TableTotalstationSetup.EColumns.Scale,
        DbMgr);
    }
  }

  /// <summary>
  /// Miscellaneous flags of the setup.
  /// </summary>
  public int Misc
  {
    get { return misc; }
    set
    {
      SetupTable.UpdateAttribute(ref misc, value,
        Id,
        TableTotalstationSetup.EColumns.Misc,
        DbMgr);
    }
  }

  public double TachyHeight
  {
    get { return tachyHeight; }
    set
    {
      SetupTable.UpdateAttribute(ref tachyHeight, value,
        Id,
        TableTotalstationSetup.EColumns.TachyHeight,
        DbMgr);
    }
  }

  public EScaleType ScaleType
  {
    get { return scaleType; }
    set
    {
      SetupTable.UpdateAttribute<EScaleType>(ref scaleType, value,
        Id,
        TableTotalstationSetup.EColumns.ScaleType,
        DbMgr);
    }
  }

  public Totalstation TotalstationOb
  {
    get { return totalstationOb; }
    set
    {
      // Change is detected by database id, not by reference: two different objects with the same
      // id count as equal, and the old object is kept with no write.
      int currentLookUpId = DbMisc.GetObjectId(totalstationOb);
      int newLookUpId = DbMisc.GetObjectId(value);
      if (currentLookUpId == newLookUpId)
      {
        return;
      }

      // The field is set before the row is updated, so if UpdateIdAttribute throws, this object
      // already holds the new value.
      totalstationOb = value;
      SetupTable.UpdateIdAttribute(DbMgr,
        Id,
        TableTotalstationSetup.EColumns.TotalStation, value);
    }
  }

  public Weather WeatherOb
  {
    get { return weatherOb; }
    set
    {
      // Same pattern as JobOb, with both values cast to WeatherEntry.
      weatherOb = SetupTable.UpdateReferenceIfChanged((WeatherEntry)weatherOb, (WeatherEntry)value,
        Id,
        TableTotalstationSetup.EColumns.Weather,
        DbMgr);
    }
  }

  public ResectionType StationType
  {
    get { return stationType; }
    set
    {
      SetupTable.UpdateAttribute<ResectionType>(ref stationType, value,
        Id,
        TableTotalstationSetup.EColumns.StationType,
        DbMgr);
    }
  }

  public double Orientation
  {
    get { return orientation; }
    set
    {
      SetupTable.UpdateAttribute(ref orientation, value,
        Id,
        TableTotalstationSetup.EColumns.Orientation,
        DbMgr);
    }
  }

  public double ProjScale
  {
    get { return projScale; }
    set
    {
      SetupTable.UpdateAttribute(ref projScale, value,
        Id,
        TableTotalstationSetup.EColumns.ProjScale,
        DbMgr);
    }
  }

  /// <summary>
  /// Creates an unsaved object: no row exists and Id is the default until Init or ReadById is
  /// called.
  /// </summary>
  public StoredTotalstationSetup(DatabaseContext databaseContext)
  {
    this.databaseContext = databaseContext;
    Id = DbMisc.DefaultId;
  }

  public void Init(
    string name,
    Job job,
    string code,
    string timeStamp,
    double east,
    double north,
    double elevation,
    double scale,
    EScaleType scaleType,
    double orientation,
    double tachyHeight,
    double projScale,
    Totalstation totalstation,
    Weather weather,
    ResectionType stationType)
  {
    // Both public overloads pass misc 0, so a new setup starts with no flags set.
    Init(name, job, code, timeStamp, east, north, elevation,
    scale, scaleType, orientation, tachyHeight, projScale,
    totalstation, weather, stationType, 0);
  }

  public void Init(
    Job job,
    BasicPoint station0,
    string code,
    string timeStamp,
    double scale,
    EScaleType scaleType,
    double orientation,
    double tachyHeight,
    double projScale,
    Totalstation totalstation,
    Weather weather,
    ResectionType type)
  {
    // Name and the three coordinates are taken from station0, so station0 must not be null.
    Init(station0.Name, job, code, timeStamp, station0.East, station0.North, station0.Elevation,
      scale, scaleType, orientation, tachyHeight, projScale, totalstation, weather,
      type, 0);
  }

  /// <summary>
  /// Initialize from exisiting station in database.
  /// </summary>
  /// <param name="id"></param>
  public void ReadById(int id)
  {
    // ReadEntryById hands the matching row to InitFromDb as a callback; if it never calls back, Id
    // stays at the default.
    setupTable.ReadEntryById(databaseContext.DbManager, id, InitFromDb);
  }

  private void InitFromDb(DbDataReader reader)
  {
    DbReaderHelper<TableTotalstationSetup.EColumns> context
      = new DbReaderHelper<TableTotalstationSetup.EColumns>(reader, SetupTable);
    Id = context.GetInteger(TableTotalstationSetup.EColumns.Id);
    {
      name = context.GetString(TableTotalstationSetup.EColumns.Name);
      // Related objects are rebuilt from their stored ids through the delegates: the job via
      // JobRecord.FetchById here, then the total station and the weather below.
      job = context.GetObject<JobRecord>(TableTotalstationSetup.EColumns.IdJob,
        delegate (int pId) { return JobRecord.FetchById(databaseContext, pId); });
      code = context.GetString(TableTotalstationSetup.EColumns.Code);
      timeStamp = context.GetString(TableTotalstationSetup.EColumns.TimeStamp);
      // The coordinates are treated as a unit: if any one of the three columns is NULL, all three
      // become NaN, e.g. East 5.0 with North NULL reads as NaN, NaN, NaN.
      if (context.IsNull(TableTotalstationSetup.EColumns.East)
         || context.IsNull(TableTotalstationSetup.EColumns.North)
         || context.IsNull(TableTotalstationSetup.EColumns.Elevation))
      {
        east = double.NaN;
        north = double.NaN;
        elevation = double.NaN;
      }
      else
      {
        east = context.GetDouble(TableTotalstationSetup.EColumns.East);
        north = context.GetDouble(TableTotalstationSetup.EColumns.North);
        elevation = context.GetDouble(TableTotalstationSetup.EColumns.Elevation);
      }

      scale = context.GetDouble(TableTotalstationSetup.EColumns.Scale);
      tachyHeight = context.GetDouble(TableTotalstationSetup.EColumns.TachyHeight);
      totalstationOb = context.GetObject<StationRecord>(TableTotalstationSetup.EColumns.TotalStation,
        delegate (int pId) { return StationRecord.Load(pId, databaseContext, false); });

      weatherOb = context.GetObject<WeatherEntry>(TableTotalstationSetup.EColumns.Weather,
        delegate (int pId) { return WeatherEntry.FromDbId(databaseContext, pId); });

      misc = context.GetInteger(TableTotalstationSetup.EColumns.Misc);
      // Enum columns are read as integers and cast, with EScaleType.Unknown here and the enum
      // default for StationType below as the fallback value passed to GetObject.
      scaleType = context.GetObject<EScaleType>(TableTotalstationSetup.EColumns.ScaleType, (int x) => (EScaleType)x,
        EScaleType.Unknown);
    }

    stationType = context.GetObject<ResectionType>(TableTotalstationSetup.EColumns.StationType,
      (int x) => (ResectionType)x, default(ResectionType));

    // Orientation and ProjScale are optional columns; a missing value reads as NaN, which
    // HasEqualValues treats as equal to NaN.
    orientation = context.GetOptional(TableTotalstationSetup.EColumns.Orientation, double.NaN);
    projScale = context.GetOptional(TableTotalstationSetup.EColumns.ProjScale, double.NaN);
  }

  /// <summary>
  /// Builds an instance from the reader's current row without advancing it, so the caller drives
  /// reader.Read().
  /// </summary>
  internal static StoredTotalstationSetup FromReader(DatabaseContext databaseContext, DbDataReader reader)
  {
    StoredTotalstationSetup result = new StoredTotalstationSetup(databaseContext);
    result.InitFromDb(reader);
    return result;
  }

  public static StoredTotalstationSetup FromId(DatabaseContext databaseContext, int id)
  {
    StoredTotalstationSetup result = new StoredTotalstationSetup(databaseContext);
    result.ReadById(id);
    return result;
  }

  private void Init(
    string name,
    Job job,
    string code,
    string timeStamp,
    double east, double north, double elevation,
    double scale,
    EScaleType scaleType,
    double orientation,
    double tachyHeight,
    double projScale,
    Totalstation totalstation,
    Weather weather,
    ResectionType stationType,
    int misc)
  {
    if (Constants.Values.IsNan(east))
    {// Ensure correct detection by isNaN SQLite function, because SQLite return a 
      // invalid Type if double.Nan! Grrrr!
      east = double.NaN;
    }

    if (Constants.Values.IsNan(north))
    { // Ensure correct detection by isNaN SQLite function, because SQLite return a 
      // invalid Type if double.Nan! Grrrr!
      north = double.NaN;
    }

    if (Constants.Values.IsNan(elevation))
    { // Ensure correct detection by isNaN SQLite function, because SQLite return a 
      // invalid Type if double.Nan! Grrrr!
      elevation = double.NaN;
    }

    // Id is reset first and only takes the new row id once Insert returns; the fields are filled
    // beforehand so the object matches what is written.
    Id = DbMisc.DefaultId;
    this.name = name;
    this.job = job;
    this.code = code;
    this.timeStamp = timeStamp;
    this.east = east;
    this.north = north;
    this.elevation = elevation;
    this.scale = scale;
    this.scaleType = scaleType;
    this.tachyHeight = tachyHeight;
    this.totalstationOb = totalstation;
    this.weatherOb = weather;
    this.stationType = stationType;
    this.orientation = orientation;
    this.projScale = projScale;

    this.misc = misc;

    // The insert runs on the command from Open(true); it is disposed in finally, and the manager
    // is closed after a successful insert.
    var command = DbMgr.Open(true);
    try
    {
      // ExecuteScalar yields the result of the appended last_insert_rowid() query, which SQLite
      // returns as a 64-bit integer; it is narrowed to int here.
      Id = (int)Insert(command, name, job, code, timeStamp, east, north, elevation,
        scale, scaleType, orientation, tachyHeight, projScale, totalstation, weather, stationType, misc);
    }
    finally
    {
      command?.Dispose();
    }

    DbMgr.Close();
  }

  private static long Insert(
    DbCommand command,
    string name,
    Job job,
    string code,
    string timeStamp,
    double east,
    double north,
    double elevation,
    double scale,
    EScaleType scaleType,
    double orientation,
    double tachyHeight,
    double projScale,
    Totalstation totalstation,
    Weather weather,
    ResectionType type,
    int misc)
  {
    DbCommand cmd = command;
    // The SELECT is appended to the insert so the same execution returns the new row's id.
    cmd.CommandText = SetupTable.DefaultInsertQuery + " SELECT last_insert_rowid();";
    // Id is bound as null; the key is read back through last_insert_rowid() instead.
    TableBase<TableTotalstationSetup.EColumns>.AddStringParameter(command, TableTotalstationSetup.EColumns.Id, null);
    TableBase<TableTotalstationSetup.EColumns>.AddObjectParameter(command, TableTotalstationSetup.EColumns.IdJob, job);
    TableBase<TableTotalstationSetup.EColumns>.AddStringParameter(command, TableTotalstationSetup.EColumns.Name, name);
    TableBase<TableTotalstationSetup.EColumns>.AddStringParameter(command, TableTotalstationSetup.EColumns.Code, code);
    TableBase<TableTotalstationSetup.EColumns>.AddStringParameter(command, TableTotalstationSetup.EColumns.TimeStamp, timeStamp);
    TableBase<TableTotalstationSetup.EColumns>.AddParameterValue(command, TableTotalstationSetup.EColumns.East, east);
    TableBase<TableTotalstationSetup.EColumns>.AddParameterValue(command, TableTotalstationSetup.EColumns.North, north);
    TableBase<TableTotalstationSetup.EColumns>.AddParameterValue(command, TableTotalstationSetup.EColumns.Elevation, elevation);
    TableBase<TableTotalstationSetup.EColumns>.AddParameterValue(command, TableTotalstationSetup.EColumns.Scale, scale);
    TableBase<TableTotalstationSetup.EColumns>.AddParameterValue(command, TableTotalstationSetup.EColumns.ScaleType, scaleType);
    TableBase<TableTotalstationSetup.EColumns>.AddParameterValue(command, TableTotalstationSetup.EColumns.TachyHeight, tachyHeight);
    TableBase<TableTotalstationSetup.EColumns>.AddObjectParameter(command, TableTotalstationSetup.EColumns.TotalStation, totalstation);
    TableBase<TableTotalstationSetup.EColumns>.AddObjectParameter(command, TableTotalstationSetup.EColumns.Weather, weather);
    TableBase<TableTotalstationSetup.EColumns>.AddParameterValue(command, TableTotalstationSetup.EColumns.StationType, type);
    TableBase<TableTotalstationSetup.EColumns>.AddParameterValue(command, TableTotalstationSetup.EColumns.Orientation, orientation);
    TableBase<TableTotalstationSetup.EColumns>.AddParameterValue(command, TableTotalstationSetup.EColumns.ProjScale, projScale);
    // New rows are always written as not deleted.
    TableBase<TableTotalstationSetup.EColumns>.AddParameterValue(command, TableTotalstationSetup.EColumns.IsDeleted, false);
    TableBase<TableTotalstationSetup.EColumns>.AddParameterValue(command, TableTotalstationSetup.EColumns.Misc, misc);
    SetupTable.CheckParameters(command);
    return (long)command.ExecuteScalar();
  }

  /// <summary>
  /// Deletes this instance from db and resets to DbMisc.DefaultId.
  /// </summary>
  public void Delete()
  {
    var commandDel = DbMgr.Open(true);
    try
    {
      // Foreign key enforcement is off by default in SQLite and is set per connection, so it is
      // switched on here before the delete runs on this connection.
      commandDel.CommandText = "PRAGMA foreign_keys=on";
      commandDel.ExecuteNonQuery();

      // The setup row goes first and the sub-entries after it; Id is still set at this point,
      // because DeleteAllSubEntries finds the related rows through this object.
      setupTable.DeleteEntryWithId(commandDel, Id);
      DeleteAllSubEntries();
    }
    catch (Exception)
    {
      // On any failure the manager is flagged for rollback and closed before rethrowing, so the
      // normal Close and the Id reset below are skipped and the object keeps its Id.
      DbMgr.RollBack = true;
      DbMgr.Close();
      throw;
    }
    finally
    {
      commandDel.Dispose();
    }
    DbMgr.Close();
    Id = DbMisc.DefaultId;
  }

  private void DeleteAllSubEntries()
  {
    // Deletion is more difficult than originally thought.
    // the totalstation setup is related to several toplevel tables. The is no way to delete
    // in an easy way with sqlite. I found to main options: deleteProgram or delete in code manually.
    // The manual delete looks more maintainable due to the delete program can not work very long
    // since it must adapt to column changes. That means that it needs soem decent handcrafted
    // maintainance. Since we do not need the performance boost, we may use the way that for sure
    // shows blindness against removed or added columns as well.
    try
    {
      // The topo records are looked up from this list, so it must be taken while the topo points
      // still exist, before they are deleted two lines below.
      List<SurveyTopoPoint> topoPoints = DbSurveyTopoPoint.LoadBySetup(databaseContext, this);
      DbMisc.DeleteEntriesFromList(() => DbSurveyTopoRecord.LoadByPoints(databaseContext, topoPoints));
      // The remaining kinds are deleted through loader methods that return the rows for this
      // setup; the standard-error record is a single record that may be absent, hence the
      // null-conditional call.
      DbMisc.DeleteEntriesFromList(GetSurveyTopoPoints);
      DbMisc.DeleteEntriesFromList(GetSurveyControlPoints);
      DbMisc.DeleteEntriesFromList(GetSurveyStakeoutPoints);
      DbMisc.DeleteEntriesFromList(GetResectionResiduals);
      ResectionStdErrorsRecord.LoadForSetup(databaseContext, this)?.Delete();
    }
#pragma warning disable CS0168
    catch (Exception e)
#pragma warning restore CS0168
    {
      // A failure of any per-setup delete signals a breakpoint and is rethrown to Delete, which
      // flags the rollback.
      Debugger.Break();
      throw;
    }
    // Table-wide cleanup runs after the per-setup deletes and also affects rows that belong to
    // other setups. Its failure is not passed on, so it cannot undo the delete of this setup.
    try
    {
      ClearAll(databaseContext);
    }
    catch (Exception)
    {
      Debugger.Break();
    }
  }

  private List<SurveyTopoPoint> GetSurveyTopoPoints()
  {
    return DbSurveyTopoPoint.LoadBySetup(databaseContext, this);
  }

  private List<SurveyControlPoint> GetSurveyControlPoints()
  {
    return DbSurveyControlPoint.LoadBySetup(databaseContext, this);
  }

  private List<SurveyStakeoutPoint> GetSurveyStakeoutPoints()
  {
    return DbSurveyStakeoutPoint.LoadBySetup(databaseContext, this);
  }

  private List<ResectionResidual> GetResectionResiduals()
  {
    return ResectionResidualRecord.LoadForSetup(databaseContext, this);
  }

  /// <summary>
  /// Table-wide: removes the rows of every setup, not just one, that fail either check below; each
  /// step opens and closes the manager on its own.
  /// </summary>
  public static void ClearAll(DatabaseContext databaseContext)
  {
    CleanupTotalstationSetup(databaseContext);
    CleanupJobOptions(databaseContext);
  }

  private static void CleanupTotalstationSetup(DatabaseContext databaseContext)
  {
    // Delete sweetpont setups
    try
    {
      using (var commandDel = databaseContext.DbManager.Open(true))
      {
        string tableName = SetupTable.GetTableName();
        string idColName = SetupTable.GetColName(TableTotalstationSetup.EColumns.Id);
        // Keeps only setups whose Id appears in the totalstationsetup column of the totalstation
        // table. Under SQL NOT IN rules, a NULL in that column makes the condition never true, and
        // then no row is deleted.
        commandDel.CommandText = "DELETE FROM " + tableName + " WHERE " + idColName + " NOT in (SELECT totalstationsetup from totalstation)";
        commandDel.ExecuteNonQuery();
      }
    }
    finally
    {
      databaseContext.DbManager.Close();
    }
  }

  private static void CleanupJobOptions(DatabaseContext databaseContext)
  {
    try
    {
      using (var commandDel = databaseContext.DbManager.Open(true))
      {
        string tableName = SetupTable.GetTableName();
        string idJobColName = SetupTable.GetColName(TableTotalstationSetup.EColumns.IdJob);
        // Removes setups whose job id matches no row of the job table; the same NULL rule of NOT
        // IN applies to the job id column.
        commandDel.CommandText = "DELETE FROM " + tableName + " WHERE " + idJobColName + " NOT in (SELECT " + TableJob.IdColumnName + " from " + TableJob.TableNameStatic + ")";
        commandDel.ExecuteNonQuery();
      }
    }
    finally
    {
      databaseContext.DbManager.Close();
    }
  }

  public static void CreateTable(DbCommand command)
  {
    setupTable.CreateTable(command);
  }

  /// <summary>
  /// A null job gives null, not an empty list; a job with no setups gives an empty list.
  /// </summary>
  public static List<TotalstationSetup> LoadForJob(DatabaseContext databaseContext, Job job)
  {
    if (job == null)
    {
      return null;
    }

    List<TotalstationSetup> result = new List<TotalstationSetup>();
    try
    {
      using (var command = databaseContext.DbManager.Open(true))
      {
        int idJob = DbMisc.GetObjectId(job);
        // Selects every setup row with this job id; each row becomes an instance through
        // FromReader while the reader is positioned on it.
        SetupTable.ApplySelectFromWhereIdIsCommand(command, TableTotalstationSetup.EColumns.IdJob, idJob);
        using (DbDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            if (reader != null)
            {
              StoredTotalstationSetup setup = FromReader(databaseContext, reader);
              result.Add(setup);
            }
          }
        }
      }
    }
    catch (Exception)
    {
      // Failures mark the manager for rollback and are rethrown; the manager is closed in every
      // case.
      databaseContext.DbManager.RollBack = true;
      throw;
    }
    finally
    {
      databaseContext.DbManager.Close();
    }

    return result;
  }

  /// <summary>
  /// Returns only the backsight rows that share the Id of this setup's newest backsight, not all of
  /// its backsights.
  /// </summary>
  public List<SetupBacksight> GetBacksights()
  {
    List<SetupBacksight> result = new List<SetupBacksight>();
    try
    {
      using (var command = DbMgr.Open(true))
      {
        string whereId = " WHERE Id = ";
        string tableName = BacksightCore.GetTableName();
        string idColName = "Id";
        // The inner query orders this setup's backsights by epoch, newest first, and LIMIT 0,1
        // (offset 0, one row) keeps that one's Id; the outer query fetches the full rows with that
        // Id. With no backsights the inner query yields NULL, Id = NULL matches nothing, and the
        // list comes back empty.
        command.CommandText = "SELECT * from " + tableName + whereId + "(Select " + idColName + " From "
          + tableName + " WHERE setup_id = @machineId ORDER BY epoch DESC Limit 0,1)";
        command.Parameters.Add(new SQLiteParameter("@machineId", Id));
        using (DbDataReader reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            if (reader != null)
            {
              SetupBacksight setup = BacksightCore.FromReader(reader, databaseContext, false);
              result.Add(setup);
            }
          }
        }
      }
    }
    catch (Exception)
    {
      DbMgr.RollBack = true;
      throw;
    }
    finally
    {
      DbMgr.Close();
    }

    return result;
  }

  /// <summary>
  /// Because GetBacksights returns only the newest backsight, the observations come from that
  /// backsight alone, in the order it returns them.
  /// </summary>
  public List<Observation> GetObservations()
  {
    List<Observation> result = new List<Observation>();

    List<SetupBacksight> setups = GetBacksights();
    foreach (SetupBacksight setup in setups)
    {
      List<Observation> observations = setup.GetObservations();
      foreach (Observation observation in observations)
      {
        result.Add(observation);
      }
    }

    return result;
  }

  /// <summary>
  /// Identity is the runtime type plus Id, not the field values, so two unsaved instances that both
  /// hold the default Id compare equal; HasEqualValues compares the contents.
  /// </summary>
  public override bool Equals(object obj)
  {
    object t = obj;
    if (t == null)
    {
      return false;
    }

    if (!this.GetType().Equals(obj.GetType()))
    {
      return false;
    }
    return Id == ((StoredTotalstationSetup)obj).Id;
  }

  /// <summary>
  /// The non-short-circuit &amp; evaluates every comparison, and == binds tighter, so each line is
  /// eq &amp; (a == b). NaN counts as equal to NaN for East, North, Elevation, Orientation and
  /// ProjScale, but Scale and TachyHeight use plain ==, where NaN never equals NaN. JobOb,
  /// TotalstationOb and WeatherOb call Equals on this side, so a null one here throws
  /// NullReferenceException.
  /// </summary>
  public bool HasEqualValues(TotalstationSetup other)
  {
    bool eq = true;
    eq = eq & Name == other.Name;
    eq = eq & JobOb.Equals(other.JobOb);
    eq = eq & Code == other.Code;
    eq = eq & TimeStamp == other.TimeStamp;
    eq = eq & (East == other.East || (double.IsNaN(East) && double.IsNaN(other.East)));
    eq = eq & (North == other.North || (double.IsNaN(North) && double.IsNaN(other.North)));
    eq = eq & (Elevation == other.Elevation || (double.IsNaN(Elevation) && double.IsNaN(other.Elevation)));
    eq = eq & Scale == other.Scale;
    eq = eq & ScaleType == other.ScaleType;
    eq = eq & (Orientation == other.Orientation || (double.IsNaN(Orientation) && double.IsNaN(other.Orientation)));
    eq = eq & (ProjScale == other.ProjScale || (double.IsNaN(ProjScale) && double.IsNaN(other.ProjScale)));
    eq = eq & TachyHeight == other.TachyHeight;
    eq = eq & StationType == other.StationType;
    eq = eq & TotalstationOb.Equals(other.TotalstationOb);
    eq = eq & WeatherOb.Equals(other.WeatherOb);

    // Extended comparison
    StoredTotalstationSetup otherTotalstation = other as StoredTotalstationSetup;
    // Id and Misc are compared only when the other object is also a stored setup; for a plain
    // TotalstationSetup they are ignored.
    if (otherTotalstation != null)
    {
      eq = eq & Id == otherTotalstation.Id;
      eq = eq & Misc == otherTotalstation.Misc;
    }

    return eq;
  }
}
