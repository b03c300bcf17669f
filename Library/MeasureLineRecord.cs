/*
 * Maps one row of the measureLineStatistic table onto the MeasureLineStatistic base type, with
 * each overridden property backed by a field and a column. The static loaders run a SELECT and
 * turn the first matching row into an instance through FromReader. The value constructor fills the
 * fields without writing to the database. Init inserts a new row and reads back its generated
 * idKey; after that, each property setter issues a single-column UPDATE keyed on idKey, and Delete
 * removes the row. Every statement gets its command from the shared DatabaseContext's DbManager
 * and calls Close afterwards, so idKey must come from a load or from Init before setters or Delete
 * can reach the intended row.
 */
using AlneLor.Conversions;
using System;
using System.Data.Common;

class MeasureLineRecord : AlneLor.Data.CylenixIms.MeasureLineStatistic, IIdentifiable
{
  /// <summary>
  /// Set once by the constructor; supplies DbManager for every statement and NumberFormat for
  /// writing doubles into SQL text.
  /// </summary>
  private DatabaseContext context;
  protected bool isLoaded;

  /// <summary>
  /// Primary key used in every WHERE clause; it keeps the constructor's value until Init reads the
  /// generated key back, and Delete sets it to 0.
  /// </summary>
  int idKey;
  int idTrack;

  double meterageKM;
  double meterageScale;

  double sensorsAverageVelocity;
  double sensorsMaxVelocity;
  double sensorsElevation;
  double sensorsGeometrySide;
  double sensorsGeometrySideAngle;

  int alarms;

  DateTime timestamp;
  /// <summary>
  /// Bit set persisted in the sgpStatus column; SgpStatusGet and SgpStatusSet read and change
  /// single bits of such a value.
  /// </summary>
  int mSgpStatus;
  /// <summary>
  /// Used by the setters, Init and Delete; the two loaders write the table name literally in their
  /// SELECT text.
  /// </summary>
  private string tableName = "measureLineStatistic";
  /// <summary>
  /// These fragments are concatenated, and their spaces supply the separators, so UPDATE_OP +
  /// tableName + SET_OP yields "UPDATE measureLineStatistic SET ".
  /// </summary>
  private const string UPDATE_OP = "UPDATE ";
  private const string SET_OP = " SET ";
  private const string EQUAL_OP = "=";
  private const string COND_OP = " WHERE ";
  private const string INSERT_OP = "INSERT INTO ";
  private const string ITEMS_OP = " ";
  private const string VALUES_OP = " VALUES ";
  private const string DELETE_OP = "DELETE FROM ";

  /// <summary>
  /// Stores the context and the flag only; all data fields keep their defaults, so idKey is 0 until
  /// a value constructor, a load or Init sets it.
  /// </summary>
  public MeasureLineRecord(DatabaseContext aConnector, bool aReadOnly)
  {
    context = aConnector;
    isLoaded = aReadOnly;

  }

  /// <summary>
  /// Fills every field from the arguments in memory only; FromReader uses it to build loaded
  /// records, and no statement runs here.
  /// </summary>
  public MeasureLineRecord(
    int aIdKey,
    int aIdTrack,
    double aMeterageKM,
    double aMeterageScale,
    double aSensorsAverageVelocity,
    double aSensorsMaxVelocity,
    double aSensorsElevation,
    double aSensorsGeometrySide,
    double aSensorsGeometrySideAngle,
    int aAlarms,
    DateTime aTimestamp,
    int aSgpStatus,
    DatabaseContext aConnector, bool aReadOnly)
    : this(aConnector, aReadOnly)
  {
    idKey = aIdKey;
    idTrack = aIdTrack;
    meterageKM = aMeterageKM;
    meterageScale = aMeterageScale;
    sensorsAverageVelocity = aSensorsAverageVelocity;
    sensorsMaxVelocity = aSensorsMaxVelocity;
    sensorsElevation = aSensorsElevation;
    sensorsGeometrySide = aSensorsGeometrySide;
    sensorsGeometrySideAngle = aSensorsGeometrySideAngle;
    alarms = aAlarms;
    timestamp = aTimestamp;
    // Assigns the status field directly, unlike SgpStatusValue, so building a record never issues
    // an UPDATE.
    SgpStatusInit(aSgpStatus);
  }

  public int Id
  {
    get { return idKey; }
  }

  /// <summary>
  /// Identity is the key alone: records with the same idKey are equal, which includes two records
  /// that both still hold 0.
  /// </summary>
  public override bool Equals(object obj)
  {
    if (obj is MeasureLineRecord sobject)
    {
      return sobject != null && sobject.Id == idKey;
    }
    return false;
    
  }

  /// <summary>
  /// Returns the same key Equals compares, so equal records always share a hash code.
  /// </summary>
  public override int GetHashCode()
  {
    return idKey;
  }

  /// <summary>
  /// The order here fixes the reader ordinals in FromReader, which reads idKey at 0 and these
  /// columns at 1 to 11, and the INSERT column list in doInit; reordering means changing both.
  /// </summary>
  public static string SelectColumns()
  {
    return @"idTrack,
  meterageKM,
  meterageScale,
  sensorsAverageVelocity,
  sensorsMaxVelocity,
  sensorsElevation,
  sensorsGeometrySide,
  sensorsGeometrySideAngle,
  alarms,
  timestamp,
  sgpStatus";
  }

  public static MeasureLineRecord LoadById(int aKey, DatabaseContext aConnector, bool aReadOnly)
  {
    MeasureLineRecord res = null;
    // A key of zero or less returns null without opening a command.
    if (aKey > 0)
    {
      using (DbCommand command = aConnector.DbManager.Open(true))
      {
        try
        {
          command.CommandText = "SELECT idKey, " + SelectColumns() + " FROM measureLineStatistic WHERE idKey=" + aKey.ToString();
          using (DbDataReader reader = command.ExecuteReader())
          {
            // Only the first row is read; with no match the result stays null.
            if (reader.Read())
              res = FromReader(reader, aConnector, aReadOnly);
          }
        }
        catch (Exception)
        {
          // On any failure the manager is told to roll back and is closed before the exception is
          // rethrown; the success path closes after the using block has disposed the command.
          aConnector.DbManager.RollBack = true;
          aConnector.DbManager.Close();
          throw;
        }
      }
      aConnector.DbManager.Close();
    }
    return res;
  }

  public static MeasureLineRecord LoadByKey(int aKmKey, DatabaseContext aConnector, bool aReadOnly)
  {
    MeasureLineRecord res = null;
    if (aKmKey > 0)
    {
      using (DbCommand command = aConnector.DbManager.Open(true))
      {
        try
        {
          // Matches on the idTrack column, not the primary key, so when several rows share that
          // value only the first one returned becomes the record.
          command.CommandText = "SELECT idKey, " + SelectColumns() + " FROM measureLineStatistic WHERE idTrack=" + aKmKey.ToString();
          using (DbDataReader reader = command.ExecuteReader())
          {
            if (reader.Read())
              res = FromReader(reader, aConnector, aReadOnly);
          }
        }
        catch (Exception)
        {
          aConnector.DbManager.RollBack = true;
          aConnector.DbManager.Close();
          throw;
        }
      }
      aConnector.DbManager.Close();
    }
    return res;
  }

  /// <summary>
  /// Column ordinals follow the SELECT built in the loaders; the timestamp column is read as a
  /// 64-bit integer and converted back into a DateTime.
  /// </summary>
  public static MeasureLineRecord FromReader(DbDataReader aReader, DatabaseContext aConnector, bool aReadOnly)
  {
    if (aReader != null)
      return new MeasureLineRecord(
        aReader.GetInt32(0),
        aReader.GetInt32(1),
        aReader.GetDouble(2),
        aReader.GetDouble(3),
        aReader.GetDouble(4),
        aReader.GetDouble(5),
        aReader.GetDouble(6),
        aReader.GetDouble(7),
        aReader.GetDouble(8),
        aReader.GetInt32(9),
        TimestampConverter.ConvertTimeStamp(aReader.GetInt64(10)),
        aReader.GetInt32(11),
        aConnector, aReadOnly);
    else
      return null;
  }

  /// <summary>
  /// Backed by the idTrack field and column.
  /// </summary>
  public override int LevelingAgeSeconds
  {
    get { return idTrack; }
    set
    {
      // An unchanged value issues no SQL at all; otherwise the field is assigned before the UPDATE
      // runs.
      if (value != idTrack)
      {
        idTrack = value;
        DbCommand command = context.DbManager.Open(true);
        try
        {
          command.CommandText = UPDATE_OP + tableName + SET_OP + "idTrack" + EQUAL_OP +
            idTrack.ToString() + COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        context.DbManager.Close();
      }
    }
  }

  public override double OdometerUnmodifiedLength
  {
    get { return meterageKM; }
    set
    {
      // Doubles are compared through Values.IsEqual rather than with !=, so an UPDATE runs only
      // when that helper reports a difference.
      if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, meterageKM))
      {
        meterageKM = value;
        DbCommand command = context.DbManager.Open(true);
        try
        {
          // Formatting with the context's NumberFormat keeps the decimal separator in the SQL text
          // consistent with what the database parses, independent of the thread culture.
          command.CommandText = UPDATE_OP + tableName + SET_OP + "meterageKM" + EQUAL_OP +
            meterageKM.ToString(context.NumberFormat)
              + COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        context.DbManager.Close();
      }
    }
  }

  public override double OdometerScale
  {
    get { return meterageScale; }
    set
    {
      if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, meterageScale))
      {
        meterageScale = value;
        DbCommand command = context.DbManager.Open(true);
        try
        {
          command.CommandText = UPDATE_OP + tableName + SET_OP + "meterageScale" + EQUAL_OP +
            meterageScale.ToString(context.NumberFormat)
              + COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        context.DbManager.Close();
      }
    }
  }

  public override double VelocityAverage
  {
    get { return sensorsAverageVelocity; }
    set
    {
      if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sensorsAverageVelocity))
      {
        sensorsAverageVelocity = value;
        DbCommand command = context.DbManager.Open(true);
        try
        {
          command.CommandText = UPDATE_OP + tableName + SET_OP + "sensorsAverageVelocity" + EQUAL_OP +
            sensorsAverageVelocity.ToString(context.NumberFormat) + COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        context.DbManager.Close();
      }
    }
  }

  public override double VelocityMax
  {
    get { return sensorsMaxVelocity; }
    set
    {
      if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sensorsMaxVelocity))
      {
        sensorsMaxVelocity = value;
        DbCommand command = context.DbManager.Open(true);
        try
        {
          command.CommandText = UPDATE_OP + tableName + SET_OP + "sensorsMaxVelocity" + EQUAL_OP +
            sensorsMaxVelocity.ToString(context.NumberFormat) + COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        context.DbManager.Close();
      }
    }
  }

  public override double LevelingRotation
  {
    get { return sensorsElevation; }
    set
    {
      if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sensorsElevation))
      {
        sensorsElevation = value;
        DbCommand command = context.DbManager.Open(true);
        try
        {
          command.CommandText = UPDATE_OP + tableName + SET_OP + "sensorsElevation" + EQUAL_OP +
            sensorsElevation.ToString(context.NumberFormat) + COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        context.DbManager.Close();
      }
    }
  }

  public override double VerticalRotation
  {
    get { return sensorsGeometrySide; }
    set
    {
      if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sensorsGeometrySide))
      {
        sensorsGeometrySide = value;
        DbCommand command = context.DbManager.Open(true);
        try
        {
          command.CommandText = UPDATE_OP + tableName + SET_OP + "sensorsGeometrySide" + EQUAL_OP +
            sensorsGeometrySide.ToString(context.NumberFormat) + COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        context.DbManager.Close();
      }
    }
  }

  public override double HorizontalRotation
  {
    get { return sensorsGeometrySideAngle; }
    set
    {
      if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, sensorsGeometrySideAngle))
      {
        sensorsGeometrySideAngle = value;
        DbCommand command = context.DbManager.Open(true);
        try
        {
          command.CommandText = UPDATE_OP + tableName + SET_OP + "sensorsGeometrySideAngle" + EQUAL_OP +
            sensorsGeometrySideAngle.ToString(context.NumberFormat) + COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        context.DbManager.Close();
      }
    }
  }

  public override int DetectedSwitches
  {
    get { return alarms; }
    set
    {
      if (value != alarms)
      {
        alarms = value;
        DbCommand command = context.DbManager.Open(true);
        try
        {
          command.CommandText = UPDATE_OP + tableName + SET_OP + "alarms" + EQUAL_OP +
            alarms.ToString() + COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        context.DbManager.Close();
      }
    }
  }

  public override DateTime Timestamp
  {
    get { return timestamp; }
    set
    {
      if (value != timestamp)
      {
        timestamp = value;
        DbCommand command = context.DbManager.Open(true);
        try
        {
          // Stored as the long produced by ToLongDB, the counterpart of ConvertTimeStamp used when
          // reading the column in FromReader.
          command.CommandText = UPDATE_OP + tableName + SET_OP +
            "timestamp" + EQUAL_OP + TimestampConverter.ToLongDB(timestamp).ToString() + COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        context.DbManager.Close();
      }
    }
  }


  /// <summary>
  /// Creates the row for this record; it delegates to doInit, which also resets the status bits.
  /// </summary>
  public override void Init(
    int aIdTrack,
     double aMeterageKM,
    double aMeterageScale,
    double aSensorsAverageVelocity,
    double aSensorsMaxVelocity,
    double aSensorsElevation,
    double aSensorsGeometrySide,
    double aSensorsGeometrySideAngle,
    int aAlarms,
    DateTime aTimestamp)
  {
    doInit(
      aIdTrack,
      aMeterageKM,
      aMeterageScale,
      aSensorsAverageVelocity,
      aSensorsMaxVelocity,
      aSensorsElevation,
      aSensorsGeometrySide,
      aSensorsGeometrySideAngle,
      aAlarms,
      aTimestamp);
  }

  void doInit(
    int aIdTrack,
    double aMeterageKM,
    double aMeterageScale,
    double aSensorsAverageVelocity,
    double aSensorsMaxVelocity,
    double aSensorsElevation,
    double aSensorsGeometrySide,
    double aSensorsGeometrySideAngle,
    int aAlarms,
    DateTime aTimestamp)
  {
    // SgpStatus returns 0, so a freshly inserted row starts with every status bit cleared.
    mSgpStatus = SgpStatus();
    idTrack = aIdTrack;
    meterageKM = aMeterageKM;
    meterageScale = aMeterageScale;
    sensorsAverageVelocity = aSensorsAverageVelocity;
    sensorsMaxVelocity = aSensorsMaxVelocity;
    sensorsElevation = aSensorsElevation;
    sensorsGeometrySide = aSensorsGeometrySide;
    sensorsGeometrySideAngle = aSensorsGeometrySideAngle;
    alarms = aAlarms;
    timestamp = aTimestamp;
    
    DbCommand command = context.DbManager.Open(true);
    try
    {
      // Column list and values follow the same order, e.g. "INSERT INTO measureLineStatistic
      // (idTrack, meterageKM, ...) VALUES (7, 12.5, ...)"; idKey is left to the database.
      command.CommandText = INSERT_OP + tableName + 
        ITEMS_OP + "(" + SelectColumns() + ")"
        + VALUES_OP + "(" +
        idTrack.ToString() + ", " +
        meterageKM.ToString(context.NumberFormat) + ", " +
        meterageScale.ToString(context.NumberFormat) + ", " +
        sensorsAverageVelocity.ToString(context.NumberFormat) + ", " +
        sensorsMaxVelocity.ToString(context.NumberFormat) + ", " +
        sensorsElevation.ToString(context.NumberFormat) + ", " +
        sensorsGeometrySide.ToString(context.NumberFormat) + ", " +
        sensorsGeometrySideAngle.ToString(context.NumberFormat) + ", " +
        alarms.ToString() + ", " +
        TimestampConverter.ToLongDB(timestamp).ToString() + ", " +
        mSgpStatus.ToString() + ")";

      // Only when the insert reports an affected row is the generated key fetched; with zero rows
      // idKey keeps its previous value.
      if (command.ExecuteNonQuery() != 0)
      {
        // Runs on the same command before Close, so last_insert_id() refers to the insert just
        // executed.
        command.CommandText = "SELECT idKey FROM " + tableName + " WHERE oid = last_insert_id();";
        idKey = System.Convert.ToInt32(command.ExecuteScalar());
      }
    }
    finally
    {
      command.Dispose();
    }
    context.DbManager.Close();
  }

  /// <summary>
  /// Removes the row whose idKey matches this record's key.
  /// </summary>
  public override void Delete()
  {
    DbCommand command = context.DbManager.Open(true);
    try
    {
      command.CommandText = DELETE_OP + tableName +
        COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
      command.ExecuteNonQuery();
    }
    finally
    {
      command.Dispose();
    }
    context.DbManager.Close();
    // Zeroed after the delete, so later setters and Delete calls use key 0 in their WHERE clause.
    idKey = 0;
  }

  /// <summary>
  /// Writes the whole status word to the sgpStatus column when it changes, following the same
  /// compare, assign and UPDATE pattern as the public setters.
  /// </summary>
  int SgpStatusValue
  {
    get { return mSgpStatus; }
    set
    {
      if (value != mSgpStatus)
      {
        mSgpStatus = value;
        DbCommand command = context.DbManager.Open(true);
        try
        {
          command.CommandText = UPDATE_OP + tableName + SET_OP + "sgpStatus" + EQUAL_OP +
            mSgpStatus.ToString() + COND_OP + "idKey" + EQUAL_OP + idKey.ToString();
          command.ExecuteNonQuery();
        }
        finally
        {
          command.Dispose();
        }
        context.DbManager.Close();
      }
    }
  }

  void SgpStatusInit(int aStatus)
  {
    mSgpStatus = aStatus;
  }

  int SgpStatus()
  {
    return 0;
  }

  bool SgpStatusGet(int aStatus, int aIndex)
  {
    // Shift binds tighter than &, so this tests bit aIndex: with aStatus 5 (binary 101), index 2
    // gives true and index 1 gives false.
    return (aStatus & 1 << aIndex) != 0;
  }

  void SgpStatusSet(ref int aStatus, bool aValue, int aIndex)
  {
    // Sets or clears one bit in place: starting from 5, setting index 1 gives 7, and clearing
    // index 0 gives 4.
    if (aValue)
      aStatus |= 1 << aIndex;
    else
      aStatus &=~ (1 << aIndex);
  }
}
