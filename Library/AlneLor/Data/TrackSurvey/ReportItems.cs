using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Diagnostics;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using AlneLor.Data.Misc.Ado.Tables;
using AlneLor.Data.Provider;

namespace AlneLor.Data.TrackSurvey
{
  #region diverse track classes, struct, enums

  #region non-interface classes
  #region classes for electronic report
  internal class ReportEntryMainPointItem : ReportEntryMainPoint, IDeletable, IIdentifiable
  {

    #region private fields

    private readonly DatabaseContext m_DbMaster;

    private int m_id;
    private ReportEntry m_Entry;
    private MainPointType m_Type = MainPointType.NONE;
    private int m_Index = MainpointWithIndex.InvalidIndex;
    #endregion // private fields

    #region private properties

    private DbManager Db
    {
      get => m_DbMaster.DbManager;
    }
    #endregion // private properties

    #region public properties

    public static TableReportEntryMainPoints Table
    {
      get => DbMasterTable;
    }

    public int Id
    {
      get => m_id;
      private set => m_id = value;
    }

    public ReportEntry Entry
    {
      get => m_Entry;
      set => SetReportEntry(value);
    }

    public MainPointType MainPointType
    {
      get => m_Type;
      set => SetMainPointType(value);
    }

    public int MainPointIndex
    {
      get => m_Index;
      set => SetMainPointIndex(value);
    }

    public Enums.EElementClass MainpointKind
    {
      get => Enums.GetMainpointKind(m_Type);
    }

    #endregion // public properties

    #region construction

    public ReportEntryMainPointItem(DatabaseContext dbma)
    {

      m_DbMaster = dbma;
      Id = DbMisc.DefaultId; // id will be set by database when the first insert happens

    }

    #endregion // construction

    #region public methods

    /// <summary>
    /// Writes all attributes of the ReportEntryMainPointItem ob to the database; all those attributes have to
    /// have a valid value. The attribute internal field
    /// Id will be updated when successfully written to db, otherwise it will be DbMisc.DefaultId
    /// </summary>
    /// <param name="entry">the ReportEntry</param>
    /// <param name="type">MainPointType</param>
    /// <param name="index">MainPoint index</param>
    public void Init(ReportEntry entry, MainPointType type, int index)
    {
      DoInit(entry, type, index);
    }

    /// <summary>
    /// Writes all current attributes of the report entry main point ob to the database as a new entry.
    /// </summary>
    public void Init()
    {
      DoInit(Entry, MainPointType, MainPointIndex);
    }

    #endregion // public methods

    #region DbManager dependent methods

    /// <summary>
    /// Reads the entry with the given id from db into this ob
    /// </summary>
    /// <param name="id">id of the entry</param>
    public void FillById(int id)
    {
      DbMasterTable.ReadEntryById(m_DbMaster.DbManager, id, ReadSingle);
    }

    private void ReadSingle(DbDataReader reader)
    {

      DbReaderHelper<TableReportEntryMainPoints.EColumns> readerHelper = new DbReaderHelper<TableReportEntryMainPoints.EColumns>(reader, Table);

      // get integer attributes
      int i_id = readerHelper.GetInteger(TableReportEntryMainPoints.EColumns.Id);
      Id = i_id;

      // get more complex attributes
      m_Entry = readerHelper.GetObject(TableReportEntryMainPoints.EColumns.ReportEntry, x => SurveyReportEntry.LoadEntry(m_DbMaster, x));
      // A missing type or index reads as NONE or MainpointWithIndex.InvalidIndex, not as an error.
      m_Type = readerHelper.GetOptional(TableReportEntryMainPoints.EColumns.MainPointType, MainPointType.NONE);

      m_Index = readerHelper.GetOptional(TableReportEntryMainPoints.EColumns.MainPointIndex, MainpointWithIndex.InvalidIndex);
    }

    /// <summary>
    /// this is the real setter, all the setter methods share this docu:
    /// immediately writes to database and updates member data
    /// </summary>
    /// <param name="value">the value to set</param>
    private void SetMainPointType(MainPointType value)
    {
      // Each setter writes to the database at once through UpdateAttribute using the current Id,
      // so setting a property before Init or after Delete works against DbMasterTable.DefaultId.
      Table.UpdateAttribute(ref m_Type, value, Id, TableReportEntryMainPoints.EColumns.MainPointType, Db);
    }
    private void SetMainPointIndex(int value)
    {
      Table.UpdateAttribute(ref m_Index, value, Id, TableReportEntryMainPoints.EColumns.MainPointIndex, Db);
    }
    protected void SetReportEntry(ReportEntry value)
    {
      // Both the old and the new value are cast to SurveyReportEntry, so any other ReportEntry
      // type throws InvalidCastException here.
      m_Entry = Table.UpdateReferenceIfChanged((SurveyReportEntry)m_Entry, (SurveyReportEntry)value, Id, TableReportEntryMainPoints.EColumns.ReportEntry, Db);
    }

    #region low level DbManager dependent methods

    internal static ReportEntryMainPointItem FromReader(DatabaseContext dbma, DbDataReader reader)
    {
      ReportEntryMainPointItem retob = new ReportEntryMainPointItem(dbma);
      retob.ReadSingle(reader);
      return retob;
    }

    public static ReportEntryMainPointItem LoadById(DatabaseContext dbma, int id)
    {
      ReportEntryMainPointItem retob = new ReportEntryMainPointItem(dbma);
      retob.FillById(id);
      return retob;
    }

    /// <summary>
    /// Writes all attributes of the ReportEntryMainPointItem ob to the database; all those attributes have to
    /// have a valid value. The attribute internal field
    /// Id will be updated when successfully written to db, otherwise it will be DbMisc.DefaultId
    /// </summary>
    /// <param name="entry">the ReportEntry</param>
    /// <param name="type">MainPointType</param>
    /// <param name="index">MainPoint index</param>
    private void DoInit(ReportEntry entry, MainPointType type, int index)
    {
      // Fields are assigned before the insert, so if the insert throws the ob keeps the new values
      // while Id stays DbMisc.DefaultId.
      Id = DbMisc.DefaultId;
      m_Entry = entry;
      m_Type = type;
      m_Index = index;

      using (DbCommand com = m_DbMaster.DbManager.Open(true))
      {
        // ExecuteScalar returns the new row id as a long; it is narrowed to int here, so ids above
        // int.MaxValue would not fit.
        Id = (int)DoInsert(com, entry, type, index);
      }
      // Close is called outside the using block and is skipped if the insert throws; the list
      // methods close in a finally block instead.
      m_DbMaster.DbManager.Close();
    }

    /// <summary>
    /// Low level method;
    /// Writes all attributes of the ReportEntryMainPointItem ob to the database; all those attributes have to
    /// have a valid value.
    /// </summary>
    /// <param name="cmd">DbCommand to use</param>
    /// <param name="entry">the ReportEntry</param>
    /// <param name="type">MainPointType</param>
    /// <param name="index">MainPoint index</param>
    /// <returns>id of the inserted entry</returns>
    private static long DoInsert(DbCommand cmd, ReportEntry entry, MainPointType type, int index)
    {
      cmd.CommandText = Table.DefaultInsertQuery;
      // The Id parameter is passed as null so the database assigns the id on insert.
      TableBase<TableReportEntryMainPoints.EColumns>.AddStringParameter(cmd, TableReportEntryMainPoints.EColumns.Id, null);
      TableBase<TableReportEntryMainPoints.EColumns>.AddObjectParameter(cmd, TableReportEntryMainPoints.EColumns.ReportEntry, entry);
      TableBase<TableReportEntryMainPoints.EColumns>.AddParameterValue(cmd, TableReportEntryMainPoints.EColumns.MainPointType, type);
      TableBase<TableReportEntryMainPoints.EColumns>.AddParameterValue(cmd, TableReportEntryMainPoints.EColumns.MainPointIndex, index);
      Table.CheckParameters(cmd);
      // The returned value must box a long; any other type makes this cast throw.
      return (long)cmd.ExecuteScalar();
    }

    /// <summary>
    /// Read all ReportEntryMainPoint obs for a given Qualityreport ob from db
    /// </summary>
    /// <param name="dbma"></param>
    /// <param name="qr"></param>
    /// <returns></returns>
    public static List<ReportEntryMainPoint> ListByQualityReport(DatabaseContext dbma, Qualityreport qr)
    {
      // A null quality report yields null, not an empty list; callers must check for null before
      // iterating.
      if (qr == null)
      {
        return null;
      }

      List<ReportEntryMainPoint> retList = new List<ReportEntryMainPoint>();
      try
      {
        using (DbCommand cmd = dbma.DbManager.Open(true))
        {
          int qrId = DbMisc.GetObjectId(qr);
          TableQualityreport Tqr = new TableQualityreport();
          TableReportSetup TrSetup = new TableReportSetup();
          TableReportEntry Tentry = new TableReportEntry();
          TableReportEntryMainPoints T = Table;
          string tn_qr = Tqr.GetTableName();
          string tn_setup = TrSetup.GetTableName();
          string tn_entry = Tentry.GetTableName();
          string tn_mp = Table.GetTableName();

          string ci_qr_q = TrSetup.GetColNameVerbose(TableReportSetup.EColumns.Qualityreport);
          string ci_setup_e = Tentry.GetColNameVerbose(TableReportEntry.EColumns.ReportSetup);
          string ci_entry_mp = T.GetColNameVerbose(TableReportEntryMainPoints.EColumns.ReportEntry);
          string ci_qr_qid = Tqr.GetColNameVerbose(TableQualityreport.EColumns.Id);
          string ci_setup_id = TrSetup.GetColNameVerbose(TableReportSetup.EColumns.Id);
          string ci_entry_id = Tentry.GetColNameVerbose(TableReportEntry.EColumns.Id);

          // Walks main point -> report entry -> report setup -> quality report, so only main
          // points whose entry belongs to a setup of this quality report are returned.
          string queryStr = // no editor localization required, addresses tables and their columns
            "SELECT " +
            Table.QueryOrderVerbose +
            " FROM " + tn_mp +
            " INNER JOIN " + tn_entry + " ON " + ci_entry_id + " = " + ci_entry_mp +
            " INNER JOIN " + tn_setup + " ON " + ci_setup_id + " = " + ci_setup_e +
            " INNER JOIN " + tn_qr + " ON " + ci_qr_qid + " = " + ci_qr_q +
            " WHERE " + ci_qr_qid + " = @QID";
          cmd.CommandText = queryStr;
          // The quality report id is bound as a parameter, while table and column names come from
          // the table classes.
          cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@QID", qrId));
          using (DbDataReader reader = cmd.ExecuteReader())
          {
            while (reader.Read())
            {
              if (reader != null)
              {
                ReportEntryMainPointItem repEntry = ReportEntryMainPointItem.FromReader(dbma, reader);
                retList.Add(repEntry);
              }
            }
          }
        }
      }
      catch (Exception)
      {
        // RollBack is flagged before the exception is rethrown, so the Close in finally sees the
        // flag.
        dbma.DbManager.RollBack = true;
        throw;
      }
      finally
      {
        dbma.DbManager.Close();
      }
      return retList;
    }

    /// <summary>
    /// Read all ReportEntryMainPoint obs for a given ReportEntry ob from db
    /// </summary>
    /// <param name="dbma"></param>
    /// <param name="entry"></param>
    /// <returns></returns>
    public static List<ReportEntryMainPoint> ListByReportEntry(DatabaseContext dbma, ReportEntry entry)
    {
      if (entry == null)
      {
        return null;
      }

      List<ReportEntryMainPoint> retList = new List<ReportEntryMainPoint>();

      try
      {
        using (DbCommand cmd = dbma.DbManager.Open(true))
        {
          int enId = DbMisc.GetObjectId(entry);
          Table.ApplySelectFromWhereIdIsCommand(cmd, TableReportEntryMainPoints.EColumns.ReportEntry, enId);
          using (DbDataReader reader = cmd.ExecuteReader())
          {
            while (reader.Read())
            {
              if (reader != null)
              {
                ReportEntryMainPointItem repEntry = ReportEntryMainPointItem.FromReader(dbma, reader);
                retList.Add(repEntry);
              }
            }
          }
        }
      }
      catch (Exception)
      {
        dbma.DbManager.RollBack = true;
        throw;
      }
      finally
      {
        dbma.DbManager.Close();
      }
      return retList;
    }

    public static void DeleteByReportEntry(DatabaseContext dbma, ReportEntry entry)
    {
      // A null entry is ignored here and in AddMainPoint and SaveMainPoints; Debugger.Break only
      // has an effect when a debugger is attached.
      if (entry == null)
      {
        // just to have an entry point for a breakpoint
        Debugger.Break();
        return;
      }
      // Each main point is deleted on its own through Delete, so its dependent track elements are
      // removed as well, which a single bulk delete by entry would skip.
      List<ReportEntryMainPoint> repMps = ListByReportEntry(dbma, entry);
      foreach (ReportEntryMainPoint reportEntryMainPoint in repMps)
      {
        reportEntryMainPoint.Delete();
      }
    }

    /// <summary>
    /// Adds a new main point entry for the given report entry to the database.
    /// </summary>
    /// <param name="dbma">db</param>
    /// <param name="entry">the report entry</param>
    /// <param name="mp">the main point</param>
    public static void AddMainPoint(DatabaseContext dbma,
                                       ReportEntry entry,
                                       MainpointWithIndex mp)
    {
      if (entry == null)
      {
        // just to cover all cases
        Debugger.Break();
        return;
      }

      ReportEntryMainPointItem delegMainPoint = new ReportEntryMainPointItem(dbma);
      // Each call inserts a new row; calling it twice with the same main point stores two rows.
      delegMainPoint.Init(entry, mp.MainpointType, mp.MainpointIndex);

    }

    /// <summary>
    /// replaces all mainpoints of report entry with those in the mainpoint list
    /// in this context invalid mainpoints are NONE-mainpoints which are ignored
    /// </summary>
    /// <param name="dbma"></param>
    /// <param name="entry"></param>
    /// <param name="mainpointsWithIndex">in this context invalid mainpoints are NONE-mainpoints which are ignored</param>
    public static void SaveMainPoints(DatabaseContext dbma,
                                       ReportEntry entry,
                                       List<MainpointWithIndex> mainpointsWithIndex)
    {
      if (entry == null)
      {
        // just to cover all cases
        Debugger.Break();
        return;
      }

      // Replacement order matters: all stored main points of the entry are removed first, so a
      // null list leaves the entry with no main points at all.
      DeleteByReportEntry(dbma, entry);

      if (mainpointsWithIndex == null)
        return;
      foreach (MainpointWithIndex item in mainpointsWithIndex)
      {
        // NONE entries are skipped, so a list such as [NONE, A, NONE] stores only one row for A.
        if (item.MainpointType == MainPointType.NONE)
          continue;
        AddMainPoint(dbma, entry, item);
      }

    }

    /// <summary>
    /// returns the MainpointWithIndex obs of all main point entries of the given report entry
    /// as they are stored; missing values are read as NONE type and
    /// MainpointWithIndex.InvalidIndex. The list can also be empty.
    /// </summary>
    /// <param name="dbma"></param>
    /// <param name="entry"></param>
    /// <returns></returns>
    public static List<MainpointWithIndex> GetMainPointIndexes(DatabaseContext dbma,
      ReportEntry entry)
    {
      // The list is created before the null check, but a null entry still returns null.
      List<MainpointWithIndex> retMps = new List<MainpointWithIndex>();
      if (entry == null)
      {
        return null;
      }
      try
      {
        using (DbCommand cmd = dbma.DbManager.Open(true))
        {
          int enId = DbMisc.GetObjectId(entry);
          Table.ApplySelectFromWhereIdIsCommand(cmd, TableReportEntryMainPoints.EColumns.ReportEntry, enId);
          using (DbDataReader reader = cmd.ExecuteReader())
          {
            while (reader.Read())
            {
              if (reader != null)
              {
                DbReaderHelper<TableReportEntryMainPoints.EColumns> readerHelper =
                  new DbReaderHelper<TableReportEntryMainPoints.EColumns>(reader, Table);
                // Missing column values fall back to NONE and MainpointWithIndex.InvalidIndex, so
                // rows come back even when their stored values are incomplete.
                MainPointType mpType = readerHelper.GetOptional(TableReportEntryMainPoints.EColumns.MainPointType,
                  MainPointType.NONE);
                int mpIndex = readerHelper.GetOptional(TableReportEntryMainPoints.EColumns.MainPointIndex,
                  MainpointWithIndex.InvalidIndex);
                retMps.Add(new MainpointWithIndex(mpType, mpIndex));
              }
            }
          }
        }
      }
      catch (Exception)
      {
        dbma.DbManager.RollBack = true;
        throw;
      }
      finally
      {
        dbma.DbManager.Close();
      }
      return retMps;
    }

    /// <summary>
    /// delete this ReportEntryMainPoint from db
    /// </summary>
    public void Delete()
    {
      using (DbCommand cmd = m_DbMaster.DbManager.Open(true))
      {
        DbMasterTable.DeleteEntryWithId(cmd, Id);
        // Runs while the command from Open(true) is still held, so the dependent track elements
        // are looked up and removed in the same open session as the row delete.
        DeleteDependand();
      }
      m_DbMaster.DbManager.Close();
      // Id is reset only after Close, so the ob no longer refers to a row; later setters would use
      // DbMisc.DefaultId as the id.
      Id = DbMisc.DefaultId;
    }

    private void DeleteDependand()
    {
      // Any failure while removing dependent track elements is swallowed here; the main point row
      // is already deleted and Delete still resets Id afterwards.
      try
      {
        DbMisc.DeleteEntriesFromList<ITrackElementBase>(() => DbTrackElementBase.GetAllByMainpoints(m_DbMaster, this));
      }
      catch
      {
        Debugger.Break();
      }
    }

    /// <summary>
    /// Create the table belonging to this class (db dependend)
    /// </summary>
    public static void CreateTable(DbCommand cmd)
    {
      DbMasterTable.CreateTable(cmd);
    }

    #endregion // low level DbManager dependent methods

    #endregion // DbManager dependent methods

    #region override methods

    /// <summary>
    /// Simple object equal
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
      // Equality rests only on Id and the exact runtime type, so two unsaved obs (both
      // DbMisc.DefaultId) compare equal.
      if (obj is null || GetType() != obj.GetType())
        return false;

      return Id == ((ReportEntryMainPointItem) obj).Id;
    }

    #endregion // override methods

    /// <summary>
    /// value equal
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool HasEqualValues(ReportEntryMainPoint other)
    {
      bool retVal = true;
      retVal &= MainPointType == other.MainPointType;
      retVal &= MainPointIndex == other.MainPointIndex;
      // Entry must not be null here, otherwise this call throws.
      retVal &= Entry.HasEqualValues(other.Entry);
      // Ids are compared only when the other ob is also a database item; plain
      // ReportEntryMainPoint values are compared by fields only.
      ReportEntryMainPointItem db = other as ReportEntryMainPointItem;
      if (db == null)
        return retVal;
      retVal &= Id == db.Id;
      return retVal;
    }


    /// <summary>
    /// One table descriptor is shared by every instance and by the static methods.
    /// </summary>
    private static readonly TableReportEntryMainPoints DbMasterTable = new TableReportEntryMainPoints();

  }

  internal class ReportSettingItem : ReportSetting, IIdentifiable
  {
    #region private fields

    private readonly DatabaseContext m_DbMaster;

    private int m_id;
    private Qualityreport m_Qualityreport;
    private Enums.EReportSettings m_Key;

    /// <summary>
    /// if anything needs to be added later which this class can not cover by the db field mapping,
    /// use this attribute to flag the ReportSettingItem ob to calculate this before throwing it out.
    /// </summary>
    private int m_Misc;

    /// <summary>
    /// NaN marks a value that was neither read nor set.
    /// </summary>
    private double m_Value = double.NaN;
    #endregion // private fields

    #region private properties

    private DbManager Db
    {
      get => m_DbMaster.DbManager;
    }

    #endregion // private properties

    #region public properties

    public static TableReportSetting Table
    {
      get => DbMasterTable;
    }

    public int Id
    {
      get => m_id;
      private set => m_id = value;
    }

    public Qualityreport QualityreportOb
    {
      get => m_Qualityreport;
      set => SetQualityreport(value);
    }

    public Enums.EReportSettings Key
    {
      get => m_Key;
      set => SetKey(value);
    }

    public double Value
    {
      get => m_Value;
      set => SetValue(value);
    }

    public int MiscValue
    {
      get => m_Misc;
      set => SetMisc(value);
    }

    #endregion // public properties

    #region construction

    public ReportSettingItem(DatabaseContext dbma)
    {
      m_DbMaster = dbma;
      Id = DbMisc.DefaultId; // id will be set by database when the first insert happens

    }

    #endregion // construction

    #region public methods

    /// <summary>
    /// Writes all attributes of the ReportSettingItem ob to the database; all those attributes have to
    /// have a valid value. The attribute internal field
    /// Id will be updated when successfully written to db, otherwise it will be DbMisc.DefaultId
    /// </summary>
    /// <param name="qualityreportOb"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    public void Init(Qualityreport qualityreportOb, Enums.EReportSettings key, double value)
    {
      // A setting created this way always stores 0 as its misc value.
      Init(qualityreportOb, key, value, 0);
    }

    /// <summary>
    /// Writes the current qualityreport, key and value of the ob to the database as a new entry.
    /// </summary>
    public void Init()
    {
      // Uses the current field values but always writes 0 for misc, not m_Misc.
      Init(m_Qualityreport, m_Key, m_Value, 0);
    }

    #endregion // public methods

    #region DbManager dependent methods

    /// <summary>
    /// Reads the entry with the given id from db into this ob
    /// </summary>
    /// <param name="id">id of the entry</param>
    public void FillById(int id)
    {
      DbMasterTable.ReadEntryById(m_DbMaster.DbManager, id, ReadSingle);
    }

    private void ReadSingle(DbDataReader reader)
    {

      DbReaderHelper<TableReportSetting.EColumns> readerHelper = new DbReaderHelper<TableReportSetting.EColumns>(reader, Table);
      // get integer attributes
      int i_id = readerHelper.GetInteger(TableReportSetting.EColumns.Id);
      Id = i_id;

      // get more complex attributes
      m_Qualityreport = readerHelper.GetObject(TableReportSetting.EColumns.Qualityreport, x => QualityReportRecord.GetById(m_DbMaster, x));
      m_Key = readerHelper.GetOptional(TableReportSetting.EColumns.Key, Enums.EReportSettings.Unknown);
      // Value and misc are read as required columns, unlike Key, which falls back to Unknown when
      // absent.
      m_Value = readerHelper.GetDouble(TableReportSetting.EColumns.Value);

      m_Misc = readerHelper.GetInteger(TableReportSetting.EColumns.Misc);
    }

    /// <summary>
    /// this is the real setter, all the setter methods share this docu:
    /// immediately writes to database and updates member data
    /// </summary>
    /// <param name="value">the value to set</param>
    private void SetKey(Enums.EReportSettings value)
    {
      Table.UpdateAttribute(ref m_Key, value, Id, TableReportSetting.EColumns.Key, Db);
    }
    private void SetValue(double value)
    {
      Table.UpdateAttribute(ref m_Value, value, Id, TableReportSetting.EColumns.Value, Db);
    }
    private void SetMisc(int value)
    {
      Table.UpdateAttribute(ref m_Misc, value, Id, TableReportSetting.EColumns.Misc, Db);
    }
    private void SetQualityreport(Qualityreport value)
    {
      // Only QualityReportRecord instances are accepted; other Qualityreport types make the cast
      // throw.
      m_Qualityreport = Table.UpdateReferenceIfChanged((QualityReportRecord)m_Qualityreport, (QualityReportRecord)value, Id, TableReportSetting.EColumns.Qualityreport, Db);
    }

    /// <summary>
    /// Writes all attributes of the ReportSettingItem ob to the database; all those attributes have to
    /// have a valid value. The attribute internal field
    /// Id will be updated when successfully written to db, otherwise it will be DbMisc.DefaultId
    /// </summary>
    /// <param name="qualityreportOb"></param>
    /// <param name="key"></param>
    /// <param name="value"></param>
    /// <param name="misc"></param>
    private void Init(Qualityreport qualityreportOb, Enums.EReportSettings key, double value, int misc)
    {
      Id = DbMisc.DefaultId;
      m_Qualityreport = qualityreportOb;
      m_Key = key;
      m_Value = value;
      m_Misc = misc;

      using (DbCommand com = m_DbMaster.DbManager.Open(true))
      {
        // Same narrowing from long to int as for main points; Close below is skipped when the
        // insert throws.
        Id = (int)DoInsert(com, qualityreportOb, key, value, misc);
      }
      m_DbMaster.DbManager.Close();
    }

    #region low level DbManager dependent methods

    internal static ReportSettingItem FromReader(DatabaseContext dbma, DbDataReader reader)
    {
      ReportSettingItem retob = new ReportSettingItem(dbma);
      retob.ReadSingle(reader);
      return retob;
    }

    public static ReportSettingItem LoadById(DatabaseContext dbma, int id)
    {
      ReportSettingItem retob = new ReportSettingItem(dbma);
      retob.FillById(id);
      return retob;
    }

    /// <summary>
    /// Low level method;
    /// Writes all attributes of the ReportSettingItem ob to the database; all those attributes have to
    /// have a valid value.
    /// </summary>
    /// <param name="cmd">DbCommand to use</param>
    /// <param name="qualityreportOb">ready to use</param>
    /// <param name="key">ready to use</param>
    /// <param name="value">ready to use</param>
    /// <param name="misc">ready to use</param>
    /// <returns>id of the inserted entry</returns>
    private static long DoInsert(DbCommand cmd, Qualityreport qualityreportOb, Enums.EReportSettings key, double value, int misc)
    {
      cmd.CommandText = Table.DefaultInsertQuery;
      TableBase<TableReportSetting.EColumns>.AddStringParameter(cmd, TableReportSetting.EColumns.Id, null);
      TableBase<TableReportSetting.EColumns>.AddObjectParameter(cmd, TableReportSetting.EColumns.Qualityreport, qualityreportOb);
      TableBase<TableReportSetting.EColumns>.AddParameterValue(cmd, TableReportSetting.EColumns.Key, key);
      TableBase<TableReportSetting.EColumns>.AddParameterValue(cmd, TableReportSetting.EColumns.Value, value);
      TableBase<TableReportSetting.EColumns>.AddParameterValue(cmd, TableReportSetting.EColumns.Misc, misc);
      Table.CheckParameters(cmd);
      return (long)cmd.ExecuteScalar();
    }

    /// <summary>
    /// delete this ReportSetting from db
    /// </summary>
    public void Delete()
    {
      using (DbCommand cmd = m_DbMaster.DbManager.Open(true))
      {
        // Settings have no dependent rows, so only the row itself is removed.
        DbMasterTable.DeleteEntryWithId(cmd, Id);
      }
      m_DbMaster.DbManager.Close();
      Id = DbMisc.DefaultId;
    }

    /// <summary>
    /// Retrieve all ReportSettingItem obs of a certain qualityreport
    /// </summary>
    /// <param name="dbma"></param>
    /// <param name="qualityreportOb"></param>
    /// <returns></returns>
    public static List<ReportSetting> ListByQualityReport(DatabaseContext dbma, Qualityreport qualityreportOb)
    {
      if (qualityreportOb == null)
      {
        return null;
      }

      List<ReportSetting> retList = new List<ReportSetting>();
      try
      {
        using (DbCommand cmd = dbma.DbManager.Open(true))
        {
          int id = DbMisc.GetObjectId(qualityreportOb);
          Table.ApplySelectFromWhereIdIsCommand(cmd, TableReportSetting.EColumns.Qualityreport, id);
          using (DbDataReader reader = cmd.ExecuteReader())
          {
            while (reader.Read())
            {
              if (reader != null)
              {
                ReportSettingItem repSett = ReportSettingItem.FromReader(dbma, reader);
                retList.Add(repSett);
              }
            }
          }
        }
      }
      catch (Exception)
      {
        dbma.DbManager.RollBack = true;
        throw;
      }
      finally
      {
        dbma.DbManager.Close();
      }
      return retList;
    }

    public static Dictionary<Enums.EReportSettings, double> GetSettingsDictionary(DatabaseContext dbma, Qualityreport qualityreportOb)
    {
      Dictionary<Enums.EReportSettings, double> retVal = new Dictionary<Enums.EReportSettings, double>();

      // A null quality report makes ListByQualityReport return null, and the foreach then throws
      // NullReferenceException.
      foreach (ReportSetting item in ListByQualityReport(dbma, qualityreportOb))
      {
        // The indexer is used so a duplicate key does not throw; the last row read wins, e.g. two
        // rows with the same key holding 1.0 then 2.0 give 2.0.
        retVal[item.Key] = item.Value;
      }

      return retVal;
    }

    /// <summary>
    /// Create the table belonging to this class (db dependend)
    /// </summary>
    public static void CreateTable(DbCommand cmd)
    {
      DbMasterTable.CreateTable(cmd);
    }

    #endregion // low level DbManager dependent methods

    #endregion // DbManager dependent methods

    #region override methods

    /// <summary>
    /// If Ids are equal so are the objects on the db!
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public override bool Equals(object obj)
    {
      if (obj is null || GetType() != obj.GetType())
        return false;

      // As for main points, two unsaved settings with the default id compare equal.
      return Id == ((ReportSettingItem) obj).Id;
    }

    #endregion // override methods

    /// <summary>
    /// Value equal
    /// </summary>
    /// <param name="other"></param>
    /// <returns></returns>
    public bool HasEqualValues(ReportSetting other)
    {
      bool retVal = true;
      // The quality report is compared by reference, so an equal report loaded separately counts
      // as different.
      retVal &= ReferenceEquals(QualityreportOb, other.QualityreportOb);
      retVal &= Key == other.Key;
      // Exact double comparison; a NaN value never equals itself, so two unset settings are never
      // value equal.
      retVal &= Value == other.Value;
      ReportSettingItem db = other as ReportSettingItem;
      if (db == null)
        return retVal;
      retVal &= Id == db.Id;
      // MiscValue is compared only when both sides are database items.
      retVal &= MiscValue == db.MiscValue;
      return retVal;
    }

    private static readonly TableReportSetting DbMasterTable = new TableReportSetting();

  }

  #endregion // classes for electronic report
  #endregion // non-interface classes
  #endregion // diverse track classes, struct, enums
}
