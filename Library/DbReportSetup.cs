/*
 * Maps one row of the report-setup table onto a ReportSetup object and keeps the two in step.
 * Every instance is tied to a DatabaseContext, whose DbManager opens commands and tracks rollback
 * for each database operation. A new row is written by one of the Init overloads, and an existing
 * row is read back through LoadById, FromId or FromReader, with a delegate filling the fields.
 * Property setters write each change straight to the row named by Id, so Id must hold a stored row
 * before they are used. Delete removes the row and then the analysis and report entries loaded for
 * this setup.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Data.Common;
using AlneLor.Data.Provider;
using AlneLor.Data.TrackSurvey;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Ado.Tables;
using static AlneLor.Data.TrackSurvey.Enums;

internal class DbReportSetup : ReportSetup, ISetup, IIdentifiable
{
    /// <summary>
    /// One static table description is shared by all instances, and the public table property
    /// returns this same object.
    /// </summary>
    private static readonly TableReportSetup reportSetupTable = new TableReportSetup();

    private DatabaseContext context;

    /// <summary>
    /// Resolved on each access, so it always follows the context's current manager.
    /// </summary>
    private DbManager dbManager => context.DbManager;

    public static TableReportSetup table => reportSetupTable;

    /// <summary>
    /// Holds DbMisc.DefaultId until an insert or a read gives it the row's real key, and again
    /// after a successful Delete.
    /// </summary>
    public int Id { get; private set; }
    public string Name { get => mName; set => SetName(value); }
    public string TimeStamp { get => mTimeStamp; set => SetTimeStamp(value); }
    public Job JobOb { get => mJob; set => SetJob(value); }
    public Qualityreport QualityreportOb { get => mQualityreport; set => SetQualityreport(value); }
    public string TrackName { get => mTrackName; set => SetTrackName(value); }
    public string TrackHash { get => mTrackHash; set => SetTrackHash(value); }
    public EEntrySource EntrySource { get => mEntrySource; set => SetEntrySource(value); }
    public RefPointList RefPoints { get => mRefPoints; set => SetRefPoints(value); }
    /// <summary>
    /// Backed by mMisc and stored in the Misc column.
    /// </summary>
    public int miscValue2 { get => mMisc; set => SetMisc(value); }

    /// <summary>
    /// Each of these setters passes the backing field by ref with the new value, this row's Id and
    /// the column to write, so the change goes straight to the database.
    /// </summary>
    private void SetName(string newValue) => table.UpdateAttribute(ref mName, newValue, Id, TableReportSetup.EColumns.SetupName, dbManager);
    private void SetTimeStamp(string newValue) => table.UpdateAttribute(ref mTimeStamp, newValue, Id, TableReportSetup.EColumns.SetupTime, dbManager);
    private void SetTrackName(string newValue) => table.UpdateAttribute(ref mTrackName, newValue, Id, TableReportSetup.EColumns.TrackName, dbManager);
    private void SetTrackHash(string newValue) => table.UpdateAttribute(ref mTrackHash, newValue, Id, TableReportSetup.EColumns.TrackHash, dbManager);
    private void SetEntrySource(EEntrySource newValue) => table.UpdateAttribute(ref mEntrySource, newValue, Id, TableReportSetup.EColumns.Source, dbManager);
    private void SetMisc(int newValue) => table.UpdateAttribute(ref mMisc, newValue, Id, TableReportSetup.EColumns.Misc, dbManager);
    /// <summary>
    /// The explicit casts throw InvalidCastException when a non-null value is not the record type
    /// the table stores, while null passes through; the field takes whatever the table call
    /// returns.
    /// </summary>
    private void SetQualityreport(Qualityreport newValue) => mQualityreport = table.UpdateReferenceIfChanged((QualityReportRecord)mQualityreport, (QualityReportRecord)newValue, Id, TableReportSetup.EColumns.Qualityreport, dbManager);
    private void SetJob(Job newValue) => mJob = table.UpdateReferenceIfChanged((JobRecord)mJob, (JobRecord)newValue, Id, TableReportSetup.EColumns.Job, dbManager);
    /// <summary>
    /// Writes the list's key to the RefPointList column: only a StoredRefPointList has an Id, so
    /// any other list is stored as null. A null newValue throws at the Equals call.
    /// </summary>
    public void SetRefPoints(RefPointList newValue)
    {
        if(newValue.Equals(mRefPoints))
        {
            return;
        }

        // The field is updated before the database write, so it holds the new list even if that
        // write throws.
        mRefPoints = newValue;
        int? newId = newValue is StoredRefPointList ? ((StoredRefPointList)newValue).Id : (int?)null;

        table.UpdateAttributeWithId(dbManager, Id, TableReportSetup.EColumns.RefPointList, newId);
    }

    private string mName;
    private string mTimeStamp;
    private Qualityreport mQualityreport;
    private Job mJob;
    private string mTrackName;
    private string mTrackHash;
    private EEntrySource mEntrySource;
    private RefPointList mRefPoints;
    private int mMisc;

    /// <summary>
    /// Builds an unsaved setup; nothing reaches the database until Init or a load is called.
    /// </summary>
    public DbReportSetup(DatabaseContext manager)
    {
        context = manager;
        Id = DbMisc.DefaultId;
    }

    /// <summary>
    /// Takes the track's Name and Hash as the track columns, then inserts a new row.
    /// </summary>
    public void Init(string name, string timeStmap, Qualityreport qualityreport, Job job, TrackData track, RefPointList refPoints, EEntrySource entrySource = EEntrySource.FromJob)
    {
        Init(name, timeStmap, qualityreport, job, track.Name, track.Hash, refPoints, entrySource);
    }
    /// <summary>
    /// Passes misc 0, so a setup made from a totalstation setup always starts with Misc at zero.
    /// </summary>
    public void Init(TotalstationSetup totalStationSetup, Qualityreport qReport)
    {
        Init(totalStationSetup, qReport, 0);
    }

    public void LoadById(int id)
    {
        // ReadData runs as the row callback, so the fields are filled only if a row with this id
        // is read.
        reportSetupTable.ReadEntryById(context.DbManager, id, ReadData);
    }

    /// <summary>
    /// Fills the fields straight from the reader without going through the setters, so loading
    /// writes nothing back. Missing track values default to null and a missing source to
    /// EEntrySource.Unknown; job, quality report and reference points are loaded by id through the
    /// ReadObj helpers.
    /// </summary>
    private void ReadData(DbDataReader reader)
    {
        DbReaderHelper<TableReportSetup.EColumns> helper = new DbReaderHelper<TableReportSetup.EColumns>(reader, table);
        int id = helper.GetInteger(TableReportSetup.EColumns.Id);
        Id = id;
        mName = helper.GetString(TableReportSetup.EColumns.SetupName);
        mTimeStamp = helper.GetString(TableReportSetup.EColumns.SetupTime);

        mJob = helper.GetObject(TableReportSetup.EColumns.Job, ReadObjJob);
        mQualityreport = helper.GetObject(TableReportSetup.EColumns.Qualityreport, ReadObjQualityreport);
        mTrackName = helper.GetOptional(TableReportSetup.EColumns.TrackName, null);
        mTrackHash = helper.GetOptional(TableReportSetup.EColumns.TrackHash, null);

        mRefPoints = helper.GetObject(TableReportSetup.EColumns.RefPointList, ReadObjRefPoints);
        mEntrySource = helper.GetOptional(TableReportSetup.EColumns.Source, EEntrySource.Unknown);
        mMisc = helper.GetInteger(TableReportSetup.EColumns.Misc);
    }
    /// <summary>
    /// Builds a setup from the reader's current row; the caller keeps ownership of the reader and
    /// moves it.
    /// </summary>
    internal static DbReportSetup FromReader(DatabaseContext adoOb, DbDataReader reader)
    {
        DbReportSetup result = new DbReportSetup(adoOb);
        result.ReadData(reader);
        return result;
    }

    public static DbReportSetup FromId(DatabaseContext adoOb, int id)
    {
        DbReportSetup result = new DbReportSetup(adoOb);
        result.LoadById(id);
        return result;
    }
    private void Init(TotalstationSetup totalStationSetup, Qualityreport qReport, int misc = 0)
    {
        // Job, track name, track hash and reference points all come from the totalstation setup's
        // JobOb, so that JobOb must not be null.
        Init(totalStationSetup.Name, totalStationSetup.TimeStamp, qReport, totalStationSetup.JobOb, totalStationSetup.JobOb.TrackName, totalStationSetup.JobOb.TrackHash,
            totalStationSetup.JobOb.RefPoints, EEntrySource.FromJob, misc);
    }
    /// <summary>
    /// Sets every field, then inserts a row and takes its key. Id is reset to DefaultId first, so
    /// if the insert throws the object still counts as unsaved while its fields keep the new
    /// values.
    /// </summary>
    private void Init(string name, string timeStmap, Qualityreport qualityreport, Job job, string track, string hash, RefPointList refPoints, EEntrySource entrySource = EEntrySource.FromJob, int misc = 0)
    {
        Id = DbMisc.DefaultId;

        mName = name;
        mTimeStamp = timeStmap;
        mQualityreport = qualityreport;
        mJob = job;
        mTrackName = track;
        mTrackHash = hash;
        mEntrySource = entrySource;
        mRefPoints = refPoints;
        mMisc = misc;

        DbCommand command = context.DbManager.Open(true);
        try
        {
            Id = (int)InsertNewReportSetup(command, name, timeStmap, qualityreport, job, track, hash, refPoints, entrySource, misc);
        }
        catch (Exception)
        {
            // Marks the manager for rollback before the exception goes on, so Close can undo the
            // open work.
            context.DbManager.RollBack = true;
            throw;
        }
        finally
        {
            command?.Dispose();
            // The manager is closed whether or not the insert throws.
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// The Id parameter is null so the database assigns the key. All columns, including IsDeleted
    /// as false, are added before CheckParameters checks the command.
    /// </summary>
    private static long InsertNewReportSetup(DbCommand command, string name, string timeStmap, Qualityreport qualityreport, Job job, string track, string hash, RefPointList refPoints, EEntrySource entrySource, int misc)
    {
        command.CommandText = table.DefaultInsertQuery;
        TableReportSetup.AddStringParameter(command, TableReportSetup.EColumns.Id, null);
        TableReportSetup.AddStringParameter(command, TableReportSetup.EColumns.SetupName, name);
        TableReportSetup.AddStringParameter(command, TableReportSetup.EColumns.SetupTime, timeStmap);
        TableReportSetup.AddObjectParameter(command, TableReportSetup.EColumns.Qualityreport, qualityreport);
        TableReportSetup.AddObjectParameter(command, TableReportSetup.EColumns.Job, job);
        TableReportSetup.AddStringParameter(command, TableReportSetup.EColumns.TrackName, track);
        TableReportSetup.AddStringParameter(command, TableReportSetup.EColumns.TrackHash, hash);
        TableReportSetup.AddParameterValue(command, TableReportSetup.EColumns.Source, entrySource);
        TableReportSetup.AddObjectParameter(command, TableReportSetup.EColumns.RefPointList, refPoints);
        TableReportSetup.AddParameterValue(command, TableReportSetup.EColumns.IsDeleted, false);
        TableReportSetup.AddParameterValue(command, TableReportSetup.EColumns.Misc, misc);
        table.CheckParameters(command);
        // ExecuteScalar returns object, and the cast unboxes it as long, so the insert query must
        // return a 64-bit integer; Init then narrows it to int.
        return (long)command.ExecuteScalar();
    }

    /// <summary>
    /// Runs VACUUM, deletes this row, then the owned entries, all on one opened command; on success
    /// Id returns to DefaultId, on failure it stays and rollback is set.
    /// </summary>
    public void Delete()
    {
        DbCommand command = context.DbManager.Open(true);
        try
        {
            command.CommandText = "VACUUM";
            command.ExecuteNonQuery();
            reportSetupTable.DeleteEntryWithId(command, Id);
            DeleteOwnedEntries();
        }
        catch (Exception)
        {
            context.DbManager.RollBack = true;
            throw;
        }
        finally
        {
            command?.Dispose();
            context.DbManager.Close();
        }
        Id = DbMisc.DefaultId;
    }
    private void DeleteOwnedEntries()
    {
        // The topo points are loaded first because the topo records are looked up from that list;
        // the records are then deleted before the points, stakeout points and report entries.
        try
        {
            List<AnalysisTopoPoint> analysisTopoPoints = GetAnalysisTopoPoints();
            DbMisc.DeleteEntriesFromList(() => DbAnalysisTopoRecord.LoadAll(context, analysisTopoPoints));
            DbMisc.DeleteEntriesFromList(GetAnalysisTopoPoints);
            DbMisc.DeleteEntriesFromList(GetAnalysisStakeoutPoints);
            DbMisc.DeleteEntriesFromList(GetReportEntries);
        }
        catch
        {
            // Stops in an attached debugger, then rethrows so Delete still sees the failure and
            // sets rollback.
            System.Diagnostics.Debugger.Break();
            throw;
        }
    }

    /// <summary>
    /// Create a new ReportSetup entry and add it to the returned List.
    /// The new entry is created for each ReportSetup entry in the database which has the passed qualityreport as reference.
    /// </summary>
    public static List<ReportSetup> ListForQualityReport(DatabaseContext context, Qualityreport qualityreport)
    {
        // A null quality report gives null, not an empty list, so callers must check for both.
        if (qualityreport == null)
        {
            return null;
        }

        List<ReportSetup> resultList = new List<ReportSetup>();
        try
        {
            using (DbCommand command = context.DbManager.Open(true))
            {
                // Rows are matched on the quality report's object id in the Qualityreport column,
                // and each matching row becomes a DbReportSetup sharing this context.
                int userIndex = DbMisc.GetObjectId(qualityreport);
                table.ApplySelectFromWhereIdIsCommand(command, TableReportSetup.EColumns.Qualityreport, userIndex);
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        if (reader != null)
                        {
                            ReportSetup resultRecord = FromReader(context, reader);
                            resultList.Add(resultRecord);
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            context.DbManager.RollBack = true;
            throw;
        }
        finally
        {
            context.DbManager.Close();
        }

        return resultList;
    }

    /// <summary>
    /// Only name and time stamp are compared, the same two values Init copies from a totalstation
    /// setup.
    /// </summary>
    public bool IsDerivedFrom(TotalstationSetup setup)
    {
        return Name == setup.Name && TimeStamp == setup.TimeStamp;
    }

    public void InvalidateDeltas()
    {
        // Stakeout points are invalidated directly, while topo deltas are invalidated through the
        // records loaded for this setup's topo points.
        List<AnalysisStakeoutPoint> analysisStakeoutPoints = DbAnalysisStakeoutPoint.LoadAll(context, this);
        foreach (AnalysisStakeoutPoint analysisStakeoutPoint in analysisStakeoutPoints)
        {
            analysisStakeoutPoint.InvalidateDeltas();
        }
        List<AnalysisTopoPoint> analysisTopoPoints = GetAnalysisTopoPoints();
        List<AnalysisTopoRecord> left = DbAnalysisTopoRecord.LoadAll(context, analysisTopoPoints);
        foreach (AnalysisTopoRecord analysisTopoRecord in left)
        {
            analysisTopoRecord.InvalidateDeltas();
        }
    }

    public static void CreateTable(DbCommand command)
    {
        reportSetupTable.CreateTable(command);
    }

    #region IEquatable

    /// <summary>
    /// Equality rests on runtime type and Id alone, so two unsaved setups, both at DefaultId,
    /// compare equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        if (!GetType().Equals(obj.GetType()))
        {
            return false;
        }

        return Id == ((DbReportSetup)obj).Id;
    }
    /// <summary>
    /// For any other ReportSetup, only name, time stamp, quality report reference and job are
    /// compared; Id and Misc count only when other is a DbReportSetup. JobOb.Equals throws if this
    /// setup's job is null, and track, reference points and source are never compared.
    /// </summary>
    public bool HasEqualValues(ReportSetup other)
    {

        bool result = true;
        result &= Name == other.Name;
        result &= TimeStamp == other.TimeStamp;
        result &= QualityreportOb == other.QualityreportOb;
        result &= JobOb.Equals(other.JobOb);
        if (!(other is DbReportSetup otherSetup))
        {
            return result;
        }

        result &= Id == otherSetup.Id;
        result &= miscValue2 == otherSetup.miscValue2;
        return result;
    }
    #endregion

    #region private database access functions
    /// <summary>
    /// Called by ReadData through GetObject with the id stored in the Job column.
    /// </summary>
    private JobRecord ReadObjJob(int id)
    {
        return JobRecord.FetchById(context, id);
    }

    private QualityReportRecord ReadObjQualityreport(int id)
    {
        return QualityReportRecord.GetById(context, id);
    }
    #endregion

    /// <summary>
    /// Loads the stored root list for the id in the RefPointList column.
    /// </summary>
    private RefPointList ReadObjRefPoints(int id)
    {
        return StoredRefPointList.LoadRootList(context, id);
    }
    /// <summary>
    /// These loaders return the entries tied to this setup, which DeleteOwnedEntries and
    /// InvalidateDeltas use.
    /// </summary>
    private List<AnalysisTopoPoint> GetAnalysisTopoPoints()
    {
        return DbAnalysisTopoPoint.LoadAll(context, this);
    }
    private List<AnalysisStakeoutPoint> GetAnalysisStakeoutPoints()
    {
        return DbAnalysisStakeoutPoint.LoadAll(context, this);
    }
    private List<ReportEntry> GetReportEntries()
    {
        return SurveyReportEntry.LoadAllForSetup(context, this);
    }
}
