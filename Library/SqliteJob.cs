/*
 * Stores one survey job as a row in the ametasurvey SQLite table and reads or deletes the rows
 * that hang off it: survey points, masts, mast fields, profiler points, platforms and gauges. All
 * of these are linked to the job by its row id. Each database step gets a command from the
 * context's DbManager and calls Close when done, and many set RollBack before closing when a step
 * throws. A job counts as stored only once its row id is positive. Until then most members do
 * nothing and return empty lists or null. The reference track and the measurement spline are kept
 * as ids and loaded on first use. Clone, Delete, AppendMastField, VacantMasts and
 * GenerateFitToGridPointList are built from the simpler queries.
 */
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Helper;
using AlneLor.Data.Vorsys;
using AlneLor.Data.Vorsys.Comparer;
using AlneLor.Data.Vorsys.Mem;
using AlneLor.TalvoDor.Constants;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Data.Common;

/// <summary>
/// Job backed by a SQLite row; identity, equality and hashing all rest on the row id held in
/// recordId.
/// </summary>
internal class SqliteJob : Job, IIdentifiable
{
    /// <summary>
    /// Row id in the job table; 0 means not yet stored, and IsStored tests it for being above 0.
    /// </summary>
    protected int recordId;
    /// <summary>
    /// Set from JobTableName in Reset; used by the Guid, Name and MeasSpline setters and by
    /// ReleaseMeasSpline to build their SQL.
    /// </summary>
    protected string tableName;
    /// <summary>
    /// Shared database context; gives access to DbManager for every query and to Factory for
    /// loading the reference track.
    /// </summary>
    private DatabaseContext context;
    protected bool hidden;
    protected string jobName;
    /// <summary>
    /// Cache for the reference track; stays null until the ReferenceTrack getter loads it from
    /// referenceTrackId.
    /// </summary>
    private ReferenceTrack referenceTrack;
    private int referenceTrackId;
    /// <summary>
    /// Cache for the measurement spline; the MeasSpline getter fills it only when measSplineId is
    /// above 0.
    /// </summary>
    private SplineTrack measSpline;
    private int measSplineId;
    /// <summary>
    /// Only set through FromReader's object initializer; it is passed on to every point reader and
    /// to spline creation so that they all read data the same way.
    /// </summary>
    private bool transform;

    private string guid = "";

    /// <summary>
    /// Builds an unsaved job: Reset leaves recordId at 0, so every IsStored-guarded member is a
    /// no-op until a row exists.
    /// </summary>
    public SqliteJob(DatabaseContext databaseContext)
    {
        context = databaseContext;
        Reset();
    }

    /// <summary>
    /// Wraps a row that already exists without touching the database; this(...) runs Reset first,
    /// then the row's values overwrite the defaults, and the track and spline are loaded later on
    /// demand.
    /// </summary>
    public SqliteJob(int id, string name, string guid, int referenceTrackId, int mebSplineId, bool isHidden, DatabaseContext databaseContext) : this(databaseContext)
    {
        recordId = id;
        this.guid = guid;
        this.referenceTrackId = referenceTrackId;
        measSplineId = mebSplineId;
        jobName = name;
        hidden = isHidden;
    }

    /// <summary>
    /// Creates the row right away with no reference track or spline, so after construction recordId
    /// holds the new row id and IsStored is true.
    /// </summary>
    public SqliteJob(string name, string guid, bool isHidden, DatabaseContext databaseContext) : this(databaseContext)
    {
        InsertRecord(name, guid, null, null, false, isHidden);
    }

    /// <summary>
    /// Restores the unsaved state; it runs from the first constructor before any other field is
    /// set, so the other constructors override these defaults.
    /// </summary>
    private void Reset()
    {
        recordId = 0;
        tableName = JobTableName();
        referenceTrackId = 0;
        measSplineId = 0;
        jobName = "";
        hidden = false;
        guid = "";
        measSpline = null;
        referenceTrack = null;
    }

    /// <summary>
    /// Writes a new job row and takes its id. Callers are the creating constructor and Clone, each
    /// on a fresh job whose recordId is still 0.
    /// </summary>
    private void InsertRecord(string name, string jobGuid, ReferenceTrack refTrack, SplineTrack spline, bool performTransform, bool isHidden)
    {
        guid = jobGuid;
        // The name is normalised through DataChecker.CreateValidName before it is kept, as in the
        // Name setter, so the stored name can differ from the one passed in.
        jobName = DataChecker.CreateValidName(name);
        // A track that is null or not IIdentifiable is stored as id 0; ReferenceTrack later
        // reloads from that id.
        if (refTrack is IIdentifiable track)
        {
            referenceTrackId = track.Id;
        }
        else
        {
            referenceTrackId = 0;
        }

        // The alignment id stays 0 when refTrack is null (the ?. yields null) or when its
        // alignment is not IIdentifiable.
        int alignId = 0;
        if (refTrack?.Alignment is IIdentifiable alignment)
        {
            alignId = alignment.Id;
        }

        // The spline object is cached only when it carries an id; otherwise only the id is reset
        // to 0 and measSpline keeps whatever Reset left, normally null.
        if (spline is IIdentifiable identifiable)
        {
            measSpline = spline;
            measSplineId = identifiable.Id;
        }
        else
        {
            measSplineId = 0;
        }

        var cmd = context.DbManager.Open(true);
        try
        {
            // Numbers and flags go straight into the SQL text, with the two booleans written as 0
            // or 1 through Convert.ToInt32; the name and guid are bound as parameters.
            cmd.CommandText = "insert into " + JobTableName() + " (ajobname, ajobguid, abreakevalgeneratingtype, aalignmentid, areftrackid, ameassplineid, aishidden)" +
                              " values (@jobname," +
                              " @jobguid," +
                              Convert.ToInt32(performTransform) + "," +
                              alignId + "," +
                              referenceTrackId + "," +
                              measSplineId + ',' +
                              Convert.ToInt32(isHidden) + ");";
            cmd.Parameters.Add(new SQLiteParameter("@jobname", jobName));
            cmd.Parameters.Add(new SQLiteParameter("@jobguid", guid));
            cmd.ExecuteNonQuery();

            // last_insert_rowid returns the rowid of the latest insert on this connection, so it
            // has to run on the same command right after the insert; for example, inserting into a
            // table whose largest id is 4 gives 5.
            cmd.CommandText = "SELECT last_insert_rowid();";
            // SQLite returns a 64-bit integer here; Convert.ToInt32 narrows it to the int id
            // field.
            recordId = Convert.ToInt32(cmd.ExecuteScalar());
            hidden = isHidden;
        }
        finally
        {
            // The command is disposed in finally even if the insert throws; Close below runs only
            // on success.
            cmd.Dispose();
        }

        context.DbManager.Close();
    }

    /// <summary>
    /// Unlike Name, the setter does not check IsStored, so it issues its update whatever recordId
    /// holds.
    /// </summary>
    public override string Guid
    {
        get
        {
            return guid;
        }

        set
        {
            // String != compares by value, so assigning an equal guid does no database work.
            if (value != guid)
            {
                guid = value;
                var cmd = context.DbManager.Open(true);
                try
                {
                    var updateParam = new SQLiteParameter("@jobguid", guid);
                    cmd.CommandText = "update " + tableName + " set ajobguid=@jobguid where ajobid=" + recordId;
                    cmd.Parameters.Add(updateParam);
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Returns the normalised name kept in memory; the setter writes the database only for a stored
    /// job.
    /// </summary>
    public override string Name
    {
        get
        {
            return jobName;
        }

        set
        {
            // The comparison uses the raw value while the stored value is the normalised one, so a
            // name that normalisation changes is written again on each assignment.
            if (value != jobName && IsStored)
            {
                jobName = DataChecker.CreateValidName(value);

                var cmd = context.DbManager.Open(true);
                try
                {
                    DbCommand dbCommand = cmd;
                    var commandText = "update " + tableName + " set ajobname=@jobname where ajobid=" + recordId;
                    {
                        dbCommand.CommandText = commandText;
                        cmd.Parameters.Add(new SQLiteParameter("@jobname", jobName));
                        cmd.ExecuteNonQuery();
                    }
                }
                finally
                {
                    cmd.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Fixed at construction or insert; there is no setter, so changing it needs a new row.
    /// </summary>
    public override bool IsHidden
    {
        get
        {
            return hidden;
        }
    }

    /// <summary>
    /// Reads every avorsyspoint row of this job with no type filter. Each access runs a fresh query
    /// and builds new point objects through SqlVorsysPoint.FromReader, passing the job's transform
    /// flag.
    /// </summary>
    public override List<VorsysPoint> MeasPoints
    {
        get
        {
            var measPoints = new List<VorsysPoint>();
            if (IsStored)
            {
                // The using block disposes the command; Close runs after it. When an error occurs,
                // the catch closes first and rethrows without setting RollBack.
                using (var cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "select " + SqlVorsysPoint.SelectColumns() + " from avorsyspoint where ametasurveyid=" + recordId;
                    try
                    {
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                measPoints.Add(SqlVorsysPoint.FromReader(rd, context, transform));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        context.DbManager.Close();
                        throw;
                    }
                }

                context.DbManager.Close();
            }
            return measPoints;
        }
    }

    /// <summary>
    /// Same query as MeasPoints, narrowed to one type by comparing aobjectcodeid with the enum's
    /// integer value.
    /// </summary>
    public override List<VorsysPoint> MeasurePoints(VorsysPointType pointType)
    {
        var measPoints = new List<VorsysPoint>();
        if (IsStored)
        {
            using (var cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = "select " + SqlVorsysPoint.SelectColumns() + " from avorsyspoint where ametasurveyid=" + recordId + " and aobjectcodeid="
                                                   + Convert.ToInt32(pointType);
                try
                {
                    using (var rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            measPoints.Add(SqlVorsysPoint.FromReader(rd, context, transform));
                        }
                    }
                }
                catch (Exception)
                {
                    context.DbManager.Close();
                    throw;
                }
            }

            context.DbManager.Close();
        }
        return measPoints;
    }

    /// <summary>
    /// Equal in effect to MeasurePoints(VorsysPointType.CODED).
    /// </summary>
    public override List<VorsysPoint> CodedPoints
    {
        get
        {
            var measPoints = new List<VorsysPoint>();
            if (IsStored)
            {
                using (var cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "select " + SqlVorsysPoint.SelectColumns() + " from avorsyspoint where ametasurveyid=" + recordId + " and aobjectcodeid="
                                                       + Convert.ToInt32(VorsysPointType.CODED);
                    try
                    {
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                measPoints.Add(SqlVorsysPoint.FromReader(rd, context, transform));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        context.DbManager.Close();
                        throw;
                    }
                }

                context.DbManager.Close();
            }
            return measPoints;
        }
    }

    /// <summary>
    /// Returns both LINE and CONTINOUS points in one query, joined with OR.
    /// </summary>
    public override List<VorsysPoint> LinePoints
    {
        get
        {
            var measPoints = new List<VorsysPoint>();
            if (IsStored)
            {
                using (var cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "select " + SqlVorsysPoint.SelectColumns() + " from avorsyspoint where ametasurveyid=" + recordId + " and (aobjectcodeid="
                                                       + Convert.ToInt32(VorsysPointType.LINE) + " or aobjectcodeid=" + Convert.ToInt32(VorsysPointType.CONTINOUS) + ")";
                    try
                    {
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                measPoints.Add(SqlVorsysPoint.FromReader(rd, context, transform));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        context.DbManager.Close();
                        throw;
                    }
                }

                context.DbManager.Close();
            }
            return measPoints;
        }
    }

    /// <summary>
    /// Equal in effect to MeasurePoints(VorsysPointType.PLATFORM).
    /// </summary>
    public override List<VorsysPoint> PlatformPoints
    {
        get
        {
            var measPoints = new List<VorsysPoint>();
            if (IsStored)
            {
                using (var cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "select " + SqlVorsysPoint.SelectColumns() + " from avorsyspoint where ametasurveyid=" + recordId + " and aobjectcodeid="
                                                       + Convert.ToInt32(VorsysPointType.PLATFORM);
                    try
                    {
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                measPoints.Add(SqlVorsysPoint.FromReader(rd, context, transform));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        context.DbManager.Close();
                        throw;
                    }
                }

                context.DbManager.Close();
            }
            return measPoints;
        }
    }

    /// <summary>
    /// Reads this job's ameas rows with no ORDER BY, so their order is left to SQLite. Each call
    /// builds new TrackMast objects, and GetMast, VacantMasts, AppendMastField and
    /// GenerateFitToGridPointList each trigger a full read.
    /// </summary>
    public override List<Mast> Masts
    {
        get
        {
            var mastList = new List<Mast>();
            if (IsStored)
            {
                using (var cmd = context.DbManager.Open(true))
                {
                    try
                    {
                        cmd.CommandText = "select " + TrackMast.GetColumnList() + " from ameas where ametasurveyid=" + recordId;
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                mastList.Add(TrackMast.FromReader(rd, context));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // On a read error the manager is flagged for rollback before closing, so
                        // work done in the same transaction is not committed.
                        context.DbManager.RollBack = true;
                        context.DbManager.Close();
                        throw;
                    }
                }

                context.DbManager.Close();
            }
            return mastList;
        }
    }

    /// <summary>
    /// DISTINCT drops only rows identical in every selected column, and the result is ordered by
    /// ameasid, unlike Masts.
    /// </summary>
    public override List<Mast> MastsUnique
    {
        get
        {
            var mastList = new List<Mast>();
            if (IsStored)
            {
                using (var cmd = context.DbManager.Open(true))
                {
                    try
                    {
                        cmd.CommandText = "select distinct " + TrackMast.GetColumnList() + " from ameas where ametasurveyid=" + recordId + " order by ameasid";
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                mastList.Add(TrackMast.FromReader(rd, context));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        context.DbManager.RollBack = true;
                        context.DbManager.Close();
                        throw;
                    }
                }

                context.DbManager.Close();
            }
            return mastList;
        }
    }

    /// <summary>
    /// Only fields with aisadded = 0 are returned, ordered by ajoinmeasid; GaugeList and Delete
    /// work on every ajoinmeas row instead.
    /// </summary>
    public override List<MastField> MastFields
    {
        get
        {
            var mastFields = new List<MastField>();
            if (IsStored)
            {
                using (var cmd = context.DbManager.Open(true))
                {
                    try
                    {
                        cmd.CommandText = "select " + DbMastField.SelectColumns() + " from ajoinmeas where aisadded=" + Convert.ToInt32(false) +
                                          " and ametasurveyid=" + recordId + " order by ajoinmeasid";
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                mastFields.Add(DbMastField.FromReader(rd, context));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        context.DbManager.RollBack = true;
                        context.DbManager.Close();
                        throw;
                    }
                }

                context.DbManager.Close();
            }
            return mastFields;
        }
    }

    /// <summary>
    /// Loads lazily through the factory using referenceTrackId; while the cache stays null, each
    /// get asks the factory again.
    /// </summary>
    public override ReferenceTrack ReferenceTrack
    {
        get
        {
            if (referenceTrack == null)
            {
                referenceTrack = context.Factory.GetReferenceTrack(referenceTrackId);
            }
            return referenceTrack;
        }
        set
        {
            // The update runs only for a stored job and only when the new value differs: null to
            // non-null, or a different track as judged by the current track's Equals.
            if (IsStored && ((referenceTrack == null && value != null) || (referenceTrack != null && !referenceTrack.Equals(value))))
            {
                referenceTrack = value;
                // A value without IIdentifiable is cached in memory but gives no id to write, so
                // the row keeps its previous areftrackid.
                if (value is IIdentifiable track)
                {
                    referenceTrackId = track.Id;

                    var cmd = context.DbManager.Open(true);
                    try
                    {
                        // Names ametasurvey directly instead of tableName; both hold the same
                        // value because JobTableName returns that literal.
                        cmd.CommandText = "update ametasurvey set areftrackid=" + referenceTrackId + " where ajobid=" + recordId;
                        cmd.ExecuteNonQuery();
                    }
                    catch (Exception)
                    {
                        context.DbManager.Close();
                        throw;
                    }
                    finally
                    {
                        cmd.Dispose();
                    }

                    context.DbManager.Close();
                }
            }
        }
    }

    /// <summary>
    /// Public lookup by name; it throws away the position that the private overload reports.
    /// </summary>
    public override Mast GetMast(string masterName)
    {
        var i = 0;
        return GetMast(masterName, ref i);
    }

    /// <summary>
    /// Scans every mast of the job and does not stop at a match, so the last mast with that name
    /// wins; e.g. masts A, B, A searched for A give index 2. The name comparison is ordinal and
    /// case-sensitive. index becomes -1 when nothing matches and is left alone when the job is not
    /// stored.
    /// </summary>
    private Mast GetMast(string masterName, ref int index)
    {
        var i = 0;
        Mast mast = null;
        if (IsStored)
        {
            index = -1;
            foreach (var candidate in Masts)
            {
                if (candidate.Name.Equals(masterName))
                {
                    index = i;
                    mast = candidate;
                }
                i++;
            }
        }
        return mast;
    }

    /// <summary>
    /// Finds the non-added field joining two masts in the given order: master1 is matched to
    /// ameasaid and master2 to ameasbid, so swapping the arguments looks up a different row.
    /// </summary>
    public override MastField GetMastField(Mast master1, Mast master2)
    {
        if (IsStored)
        {
            var mastField = new DbMastField(context);

            var m1Id = 0;
            var m2Id = 0;

            // Only TrackMast instances give an id; any other mast type counts as 0.
            if (master1 is TrackMast m1)
            {
                m1Id = m1.Id;
            }
            if (master2 is TrackMast m2)
            {
                m2Id = m2.Id;
            }
            // The query is skipped only when both ids are 0; if one is 0 it still runs and matches
            // rows whose mast column holds 0.
            if (m1Id != 0 || m2Id != 0)
            {
                var cmd = context.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "select " + DbMastField.SelectColumns() + " from ajoinmeas where ametasurveyid=" + recordId +
                                      " and ameasaid=" + m1Id + " and ameasbid=" + m2Id + " and aisadded=" +
                                      Convert.ToInt32(false);
                    using (var rd = cmd.ExecuteReader())
                    {
                        if (rd.Read())
                        {
                            mastField = DbMastField.FromReader(rd, context);
                        }
                    }
                }
                catch (Exception)
                {
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                context.DbManager.Close();
            }
            // The field is returned only if a row was read into it; otherwise, per its IsStored,
            // the method returns null.
            if (mastField.IsStored)
            {
                return mastField;
            }
        }
        return null;
    }

    /// <summary>
    /// First resolves each name to an ameasid within this job, then looks up the non-added field
    /// for that ordered pair; a name that is not found leaves its id at 0.
    /// </summary>
    public override MastField GetMastField(string masterName1, string masterName2)
    {
        if (IsStored)
        {
            var mastField = new DbMastField(context);
            var m1Id = 0;
            var m2Id = 0;
            var cmd = context.DbManager.Open(true);
            try
            {
                // When several masts in the job share a name, the first row SQLite returns is
                // used.
                cmd.CommandText = "select ameasid from ameas where ametasurveyid=" + recordId + " and aname=@name";
                cmd.Parameters.Add(new SQLiteParameter("@name", masterName1));
                using (var rd1 = cmd.ExecuteReader())
                {
                    if (rd1.Read())
                    {
                        m1Id = rd1.GetInt32(0);
                    }
                }
                cmd.CommandText = "select ameasid from ameas where ametasurveyid=" + recordId + " and aname=@name";
                cmd.Parameters.Add(new SQLiteParameter("@name", masterName2));
                using (var rd2 = cmd.ExecuteReader())
                {
                    if (rd2.Read())
                    {
                        m2Id = rd2.GetInt32(0);
                    }
                }
                cmd.CommandText = "select " + DbMastField.SelectColumns() + " from ajoinmeas where ametasurveyid=" + recordId + " and ameasaid=" + m1Id
                                                   + " and ameasbid=" + m2Id + " and aisadded=" + Convert.ToInt32(false);
                using (var rd = cmd.ExecuteReader())
                {
                    if (rd.Read())
                    {
                        mastField = DbMastField.FromReader(rd, context);
                    }
                }

            }
            catch (Exception)
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                cmd.Dispose();
            }
            context.DbManager.Close();
            if (mastField.IsStored)
            {
                return mastField;
            }
        }
        return null;
    }

    /// <summary>
    /// The double is concatenated into the SQL as the ajoinmeasid to look up; its mast pair is read
    /// in two separate queries on the same row.
    /// </summary>
    public override MastField GetMastField(double index)
    {
        if (IsStored)
        {
            var mastField = new DbMastField(context);
            var m1Id = 0;
            var m2Id = 0;
            var cmd = context.DbManager.Open(true);
            try
            {
                cmd.CommandText = "select ameasaid from ajoinmeas where ametasurveyid=" + recordId + " and ajoinmeasid=" +
                                  index;
                using (var rd1 = cmd.ExecuteReader())
                {
                    if (rd1.Read())
                    {
                        m1Id = rd1.GetInt32(0);
                    }
                }
                cmd.CommandText = "select ameasbid from ajoinmeas where ametasurveyid=" + recordId + " and ajoinmeasid=" + index;
                using (var rd2 = cmd.ExecuteReader())
                {
                    if (rd2.Read())
                    {
                        m2Id = rd2.GetInt32(0);
                    }
                }
                // Both mast ids must be non-zero here, unlike the Mast overload, which needs only
                // one.
                if (m1Id != 0 && m2Id != 0)
                {
                    // Looks up again by mast pair with aisadded = 0, so the result is the first
                    // non-added field with the same pair, which need not be the row given by
                    // index.
                    cmd.CommandText = "select " + DbMastField.SelectColumns() + " from ajoinmeas" +
                                      " where ametasurveyid=" + recordId + " and ameasaid=" + m1Id +
                                      " and ameasbid=" + m2Id + " and aisadded=" + Convert.ToInt32(false);
                    using (var rd = cmd.ExecuteReader())
                    {
                        if (rd.Read())
                        {
                            mastField = DbMastField.FromReader(rd, context);
                        }
                    }
                }
            }
            catch (Exception)
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                cmd.Dispose();
            }

            context.DbManager.Close();
            if (mastField.IsStored)
            {
                return mastField;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first non-added field of this job in which either mast has the given name; a
    /// null or empty name skips the query, and the method returns null.
    /// </summary>
    public override MastField GetMastField(string name)
    {
        if (IsStored)
        {
            var mastField = new DbMastField(context);
            var cmd = context.DbManager.Open(true);
            try
            {
                if (!string.IsNullOrEmpty(name))
                {
                    // The name subqueries over ameas are not limited to this job; the outer
                    // ametasurveyid condition limits the result to this job's fields.
                    cmd.CommandText = "select " + DbMastField.SelectColumns() + " from ajoinmeas where ametasurveyid=" +
                                      recordId + " and aisadded=" + Convert.ToInt32(false) + " and (ameasaid in (select ameasid from ameas where aname=@name) or ameasbid in (select ameasid from ameas where aname=@name))";
                    cmd.Parameters.Add(new SQLiteParameter("@name", name));
                    using (var rd = cmd.ExecuteReader())
                    {
                        if (rd.Read())
                        {
                            mastField = DbMastField.FromReader(rd, context);
                        }
                    }
                }
            }
            catch (Exception)
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                cmd.Dispose();
            }

            context.DbManager.Close();
            if (mastField.IsStored)
            {
                return mastField;
            }
        }
        return null;
    }

    /// <summary>
    /// Removes only this job's ameas rows; ajoinmeas rows that point at those masts are left as
    /// they are.
    /// </summary>
    public override void DeleteMasts()
    {
        if (IsStored)
        {
            var cmd = context.DbManager.Open(true);
            try
            {
                cmd.CommandText = "delete from ameas where ametasurveyid=" + recordId;
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                cmd.Dispose();
            }

            context.DbManager.Close();
        }
    }

    /// <summary>
    /// Removes every ajoinmeas row of the job, including rows with aisadded set that MastFields
    /// does not show.
    /// </summary>
    public override void DeleteMastFields()
    {
        if (IsStored)
        {
            var cmd = context.DbManager.Open(true);
            try
            {
                cmd.CommandText = "delete from ajoinmeas where ametasurveyid=" + recordId;
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                cmd.Dispose();
            }

            context.DbManager.Close();
        }
    }

    /// <summary>
    /// Removes all survey points of the job whatever their type; the overload below limits the
    /// delete to one type.
    /// </summary>
    public override void DeleteMeasPoints()
    {
        if (IsStored)
        {
            var cmd = context.DbManager.Open(true);
            try
            {
                cmd.CommandText = "delete from avorsyspoint where ametasurveyid=" + recordId;
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                cmd.Dispose();
            }

            context.DbManager.Close();
        }
    }

    public override void DeleteMeasPoints(VorsysPointType pointType)
    {
        if (IsStored)
        {
            var cmd = context.DbManager.Open(true);
            try
            {
                cmd.CommandText = "delete from avorsyspoint where ametasurveyid=" + recordId + " and aobjectcodeid="
                                                       + Convert.ToInt32(pointType);
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                cmd.Dispose();
            }

            context.DbManager.Close();
        }
    }

    /// <summary>
    /// Row id of the job; 0 while unsaved.
    /// </summary>
    public int Id
    {
        get { return recordId; }
    }

    /// <summary>
    /// Copies a stored job into a new row and returns the copy, or null when this job is not
    /// stored. The copy gets the same name, guid and reference track, a duplicate of the
    /// measurement spline, and the abreakevalgeneratingtype column written as 0. The new job's
    /// transform flag stays at its default false.
    /// </summary>
    public override Job Clone(bool isHidden)
    {
        SqliteJob job = null;
        if (IsStored)
        {
            try
            {
                using (context.DbManager.Open(true))
                {
                    SplineTrack spline = null;
                    // The spline is duplicated into a new StoredSplineTrack rather than shared, so
                    // the copy's spline id differs from the source's.
                    if (MeasSpline != null)
                    {
                        spline = new StoredSplineTrack(context, transform);
                        spline.Init(MeasSpline);
                    }

                    job = new SqliteJob(context);

                    // The row must exist before any children are cloned, because each child clone
                    // gets the new job and needs its row id.
                    job.InsertRecord(jobName, guid, ReferenceTrack, spline, false, isHidden);

                    // Only DbMastField instances can be cloned; other field types are skipped.
                    foreach (var mastField in MastFields)
                    {
                        if (mastField is DbMastField field)
                        {
                            field.Clone(job);
                        }
                    }

                    foreach (var profilerPoint in VorsysProfilerPointsJob())
                    {
                        VorsysPoint point = null;
                        new ProfilerPointAdapter(new ProfilerPoint(context, transform), context, transform).Init
                            (job, null, profilerPoint, point, profilerPoint.ProfilerCalibration, profilerPoint.TrolleyCalibration);
                    }

                    foreach (var pl in Platform)
                    {
                        pl.Clone(job);
                    }

                    // VacantMasts holds only masts that no mast field names, so these masts are
                    // cloned here directly.
                    foreach (var mast in VacantMasts)
                    {
                        mast.Clone(job);
                    }
                }
            }
            finally
            {
                // Close runs in finally, so it also runs when a clone step throws.
                context.DbManager.Close();
            }
        }
        return job;
    }

    /// <summary>
    /// Removes the job and everything linked to it, children first and the job row last, so no step
    /// leaves a child pointing at a missing job.
    /// </summary>
    public override void Delete()
    {
        if (IsStored)
        {
            var cmd = context.DbManager.Open(true);
            try
            {
                // If any step fails, RollBack is set before the connection is closed.
                try
                {
                    // Clears the spline id and the cached spline in memory; the job row carrying
                    // the spline column is deleted at the end.
                    ReleaseMeasSpline();
                    // Fields and masts are deleted through their own Delete methods before the
                    // bulk SQL deletes that follow.
                    foreach (var field in MastFields)
                    {
                        field.Delete();
                    }

                    foreach (var mast in Masts)
                    {
                        mast.Delete();
                    }

                    cmd.CommandText = "delete from avorsyspoint where ametasurveyid=" + recordId + ";";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "delete from aprofilerpoint where ametasurveyid=" + recordId + ";";
                    cmd.ExecuteNonQuery();
                    // This also removes join rows with aisadded set, which the MastFields loop
                    // above does not return.
                    cmd.CommandText = "delete from ajoinmeas where ametasurveyid=" + recordId + ";";
                    cmd.ExecuteNonQuery();
                    cmd.CommandText = "delete from " + JobTableName() + " where ajobid=" + recordId + ";";
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    // Any failure flags rollback and closes before rethrowing; the outer finally
                    // still disposes the command.
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                cmd.Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// Points that describe the track: LINE, CODED, CONTINOUS and CONSTRAINT types in one OR query.
    /// </summary>
    public override List<VorsysPoint> TrackMeasPoints
    {
        get
        {
            var measPoints = new List<VorsysPoint>();
            if (IsStored)
            {
                using (var cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "select " + SqlVorsysPoint.SelectColumns() + " from avorsyspoint where ametasurveyid=" +
                                      recordId + " and (aobjectcodeid="
                                      + Convert.ToInt32(VorsysPointType.LINE) + " or aobjectcodeid=" + Convert.ToInt32(VorsysPointType.CODED) + " or aobjectcodeid=" + Convert.ToInt32(VorsysPointType.CONTINOUS) + " or aobjectcodeid=" + Convert.ToInt32(VorsysPointType.CONSTRAINT) + ")";
                    try
                    {
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                measPoints.Add(SqlVorsysPoint.FromReader(rd, context, transform));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        context.DbManager.Close();
                        throw;
                    }
                }

                context.DbManager.Close();
            }
            return measPoints;
        }
    }

    /// <summary>
    /// Only the stored-job check involves this job; the query has no ametasurveyid condition, so it
    /// returns TEMPPLATFORM points of every job.
    /// </summary>
    public override List<VorsysPoint> TempPlatformPoints
    {
        get
        {
            var measPoints = new List<VorsysPoint>();
            if (IsStored)
            {
                using (var cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "select " + SqlVorsysPoint.SelectColumns() + " from avorsyspoint where aobjectcodeid="
                                                       + Convert.ToInt32(VorsysPointType.TEMPPLATFORM);
                    try
                    {
                        using (var rd = cmd.ExecuteReader())
                        {
                            while (rd.Read())
                            {
                                measPoints.Add(SqlVorsysPoint.FromReader(rd, context, transform));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        context.DbManager.Close();
                        throw;
                    }
                }

                context.DbManager.Close();
            }
            return measPoints;
        }
    }

    /// <summary>
    /// Like TempPlatformPoints, the delete has no ametasurveyid condition, so it removes
    /// TEMPPLATFORM points across all jobs.
    /// </summary>
    public override void DeleteTempPlatformPoints()
    {
        if (IsStored)
        {
            var cmd = context.DbManager.Open(true);
            try
            {
                cmd.CommandText = "delete from avorsyspoint where aobjectcodeid="
                                                       + Convert.ToInt32(VorsysPointType.TEMPPLATFORM);
                cmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                cmd.Dispose();
            }

            context.DbManager.Close();
        }
    }

    /// <summary>
    /// Returns the masts that no mast field names as MastA or MastB, keyed by mast name. Example:
    /// masts M1, M2, M3 and a single field joining M1 with M2 give just M3.
    /// </summary>
    public override List<Mast> VacantMasts
    {
        get
        {
            var vacantMasts = Masts;
            var vacantMastDictionary = new Dictionary<string, Mast>();
            // The loop runs from the end, so the first name seen is the last one in Masts order,
            // and that mast is kept when names repeat.
            for (var i = vacantMasts.Count - 1; i >= 0; i--)
            {
                if (!vacantMastDictionary.ContainsKey(vacantMasts[i].Name))
                {
                    vacantMastDictionary.Add(vacantMasts[i].Name, vacantMasts[i]);
                }
            }
            // Names are removed by exact string match; removing a name leaves every other mast
            // with a different name in place.
            foreach (var mastField in MastFields)
            {
                if (vacantMastDictionary.ContainsKey(mastField.MastA.Name))
                {
                    vacantMastDictionary.Remove(mastField.MastA.Name);
                }
                if (!vacantMastDictionary.ContainsKey(mastField.MastB.Name))
                {
                    continue;
                }
                vacantMastDictionary.Remove(mastField.MastB.Name);
            }
            return new List<Mast>(vacantMastDictionary.Values);
        }
    }

    /// <summary>
    /// Uses SELECT * on the survey point table, so SurveyPoint.FromReader depends on that table's
    /// column order; rows come ordered by ajoinmeasid.
    /// </summary>
    public override List<Platform> Platform
    {
        get
        {
            var platforms = new List<Platform>();
            if (IsStored)
            {
                using (var cmd = context.DbManager.Open(true))
                {
                    try
                    {
                        cmd.CommandText = "select * from " + SurveyPoint.GetTableName() + " where ametasurveyid=" + recordId +
                                          " order by ajoinmeasid";
                        using (var rd2 = cmd.ExecuteReader())
                        {
                            while (rd2.Read())
                            {
                                platforms.Add(SurveyPoint.FromReader(rd2, context));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        context.DbManager.RollBack = true;
                        context.DbManager.Close();
                        throw;
                    }
                }
                context.DbManager.Close();
            }
            return platforms;
        }
    }

    /// <summary>
    /// Moves an existing stored mast field into this job. The field must be IIdentifiable,
    /// otherwise nothing happens. Each mast resolves to a mast id in this job: an equal clone
    /// already present wins, a mast used by at least one field is copied into the job, and any
    /// other mast keeps its own id.
    /// </summary>
    public override void AppendMastField(MastField mastField)
    {
        if (IsStored)
        {
            if (mastField is IIdentifiable idm)
            {
                var id = idm.Id;
                var mastA = mastField.MastA;
                var mastB = mastField.MastB;

                var p = mastA as IIdentifiable;
                var p2 = mastB as IIdentifiable;
                var mastList = Masts;
                var a = 0;
                var b2 = 0;
                if (mastA != null)
                {
                    // IsClone matches a mast of this job that is equal to the field's mast; that
                    // mast's id is used instead of the field's own.
                    var mast = mastList.Find(candidate => candidate.IsClone(mastA));
                    if (mast != null)
                    {
                        p = mast as IIdentifiable;
                    }
                    else if (DbMastField.UsageCount(mastA, context) >= 1)
                    {
                        var newMastA = new TrackMast(context);
                        newMastA.Init(this, mastA);
                        p = newMastA as IIdentifiable;
                    }
                }
                if (mastB != null)
                {
                    var mast2 = mastList.Find(candidate => candidate.IsClone(mastB));
                    if (mast2 != null)
                    {
                        p2 = mast2 as IIdentifiable;
                    }
                    else if (DbMastField.UsageCount(mastB, context) >= 1)
                    {
                        var newMastB = new TrackMast(context);
                        newMastB.Init(this, mastB);
                        p2 = newMastB as IIdentifiable;
                    }
                }
                // A null mast or one without an id leaves its id at 0; e.g. MastA mapped to id 7
                // and MastB missing give a = 7 and b2 = 0.
                if (p != null)
                {
                    a = p.Id;
                }
                if (p2 != null)
                {
                    b2 = p2.Id;
                }

                var cmd = context.DbManager.Open(true);
                try
                {
                    // Removes any other field of this job joining the same pair; the
                    // ajoinmeasid<>id condition keeps the field being moved.
                    cmd.CommandText = "delete from ajoinmeas where ametasurveyid=" + recordId + " and ameasaid=" + a
                                                           + " and ameasbid=" + b2 + " and ajoinmeasid<>" + id;
                    cmd.ExecuteNonQuery();
                    // Ids of 0 skip the mast delete, so no ameas row with id 0 is targeted.
                    if (a != 0)
                    {
                        cmd.CommandText = "delete from ameas where ametasurveyid=" + recordId + " and ameasid=" + a;
                        cmd.ExecuteNonQuery();
                    }
                    if (b2 != 0)
                    {
                        cmd.CommandText = "delete from ameas where ametasurveyid=" + recordId + " and ameasid=" + b2;
                        cmd.ExecuteNonQuery();
                    }
                    // The field joins this job with its mapped masts, and its profiler points follow it.
                    cmd.CommandText = "update ajoinmeas set ametasurveyid=@job, ameasaid=@a, ameasbid=@b where ajoinmeasid=@id";
                    cmd.Parameters.Add(new SQLiteParameter("@job", recordId));
                    cmd.Parameters.Add(new SQLiteParameter("@a", a));
                    cmd.Parameters.Add(new SQLiteParameter("@b", b2));
                    cmd.Parameters.Add(new SQLiteParameter("@id", id));
                    cmd.ExecuteNonQuery();
                    // The command still holds the @job and @id parameters added above, which this
                    // statement reuses.
                    cmd.CommandText = "update aprofilerpoint set ametasurveyid=@job where ajoinmeasid=@id";
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
                finally
                {
                    cmd.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Builds one gauge per ajoinmeas row of the job, added or not, in ajoinmeasid order. Column 2,
    /// aplatformmastid, is selected but not passed on.
    /// </summary>
    public override List<Gauge> GaugeList
    {
        get
        {
            var gaugeDataCollection = new List<Gauge>();
            if (IsStored)
            {
                using (var cmd = context.DbManager.Open(true))
                {
                    try
                    {
                        cmd.CommandText = "select ajoinmeasid,ameasbid,aplatformmastid,aforeground,aground,amiddle from ajoinmeas" +
                                          " where ametasurveyid=" + recordId + " order by ajoinmeasid";
                        using (var rd2 = cmd.ExecuteReader())
                        {
                            while (rd2.Read())
                            {
                                // Arguments come from the field id, the MastB id and the
                                // foreground, ground and middle columns, read by position.
                                gaugeDataCollection.Add(new TrackGauge(rd2.GetInt32(0), rd2.GetInt32(1), rd2.GetDouble(3), rd2.GetDouble(4),
                                                               rd2.GetDouble(5), context));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        context.DbManager.RollBack = true;
                        context.DbManager.Close();
                        throw;
                    }
                }
                context.DbManager.Close();
            }
            return gaugeDataCollection;
        }
    }

    /// <summary>
    /// Resamples the job onto a regular chainage grid. Valid survey points and a point for each
    /// valid mast are merged and sorted by chainage. Each grid position from the first point's
    /// floored chainage up to the last chainage then gets either an exact copy or a linear
    /// interpolation between its neighbours. gridLength must be positive so that the loop advances.
    /// An unsaved job returns an empty list.
    /// </summary>
    public override List<VorsysPoint> GenerateFitToGridPointList(double gridLength)
    {
        var pointList = new List<VorsysPoint>();
        var measPoints = MeasPoints;
        var gridPoints = new List<VorsysPoint>();
        // Fill value for every numeric field the synthetic points do not set.
        var undefinedValue = 100000000.0;
        if (IsStored)
        {
            foreach (var point in measPoints)
            {
                // TOPO, POLENOCHORD and POLE points are dropped, as are points whose chainage or
                // deltas are NaN.
                if (point.PointType != VorsysPointType.TOPO && point.PointType != VorsysPointType.POLENOCHORD && point.PointType != VorsysPointType.POLE && !Values.IsNan(point.Chainage)
                    && !Values.IsNan(point.DeltaCant) && !Values.IsNan(point.DeltaLateral) && !Values.IsNan(point.DeltaElevation))
                {
                    pointList.Add(point);
                }
            }
            var masts = Masts;
            // Declared outside the loop, so a mast without a backsight takes the date of the
            // latest earlier mast that had one, or DateTime.MinValue if none did.
            var minValue = DateTime.MinValue;
            for (var j = 0; j < masts.Count; j++)
            {
                var mast = masts[j];
                if (!Values.IsNan(mast.Chainage) && !Values.IsNan(mast.DeltaLateral) && !Values.IsNan(mast.DeltaHeight))
                {
                    var gaugeValue = undefinedValue;
                    Target target = null;
                    // Without a backsight, the mast point's gauge stays at the fill value and its
                    // target stays null.
                    if (mast.BackSight != null)
                    {
                        gaugeValue = mast.BackSight.Gauge;
                        target = mast.BackSight.Target;
                        minValue = mast.BackSight.Date;
                    }
                    var mastPoint = new MemVorsysPoint();
                    // Each valid mast becomes a CONTINOUS point carrying its name, chainages,
                    // deltas, cant and trolley data.
                    mastPoint.Init(this, null, VorsysPointType.CONTINOUS, mast.Name, mast.Chainage, mast.GlobalChainage, "", gaugeValue, mast.DeltaLateral, mast.DeltaHeight, mast.DeltaCant, undefinedValue, undefinedValue, undefinedValue, undefinedValue, undefinedValue, undefinedValue, undefinedValue, mast.Cant, undefinedValue, minValue, mast.TrolleyOri, mast.TrolleyCalibration, target);
                    pointList.Add(mastPoint);
                }
            }
            pointList.Sort(new VorsysPointSortByChainage());
            if (pointList.Count > 0)
            {
                // The grid starts at the first chainage rounded down to a multiple of gridLength;
                // e.g. a first chainage of 12.3 with gridLength 5 starts at 10.
                var gridChainage = pointList[0].Chainage / gridLength;
                gridChainage = Math.Floor(gridChainage) * gridLength;
                var lastChainage = pointList[pointList.Count - 1].Chainage;
                while (gridChainage <= lastChainage)
                {
                    VorsysPoint previousPoint = null;
                    VorsysPoint nextPoint = null;
                    // Finds the first valid point beyond the grid position and takes the entry
                    // just before it as the previous point; an exact chainage match sets both
                    // neighbours to the same point.
                    for (var k = 0; k < pointList.Count; k++)
                    {
                        if (pointList[k].PointType != VorsysPointType.TOPO && pointList[k].PointType != VorsysPointType.POLENOCHORD
                            && !Values.IsNan(pointList[k].DeltaCant) && !Values.IsNan(pointList[k].DeltaLateral) && !Values.IsNan(pointList[k].DeltaElevation))
                        {
                            nextPoint = pointList[k];
                            if (nextPoint.Chainage > gridChainage)
                            {
                                // If even the first point lies beyond the grid position, there is
                                // no left neighbour and this position gets no output; with the
                                // example above, position 10 is skipped.
                                if (k <= 0)
                                {
                                    break;
                                }
                                previousPoint = pointList[k - 1];
                                break;
                            }
                            if (Values.IsEqual(nextPoint.Chainage, gridChainage))
                            {
                                previousPoint = nextPoint;
                                break;
                            }
                        }
                    }
                    VorsysPoint copy;
                    // A position with no valid point beyond it and no exact match leaves
                    // previousPoint null and is skipped.
                    if (previousPoint != null && nextPoint != null)
                    {
                        // On an exact match, the point is copied with its own type rather than
                        // interpolated.
                        if (previousPoint == nextPoint)
                        {
                            copy = new MemVorsysPoint();
                            copy.Init(previousPoint, previousPoint.PointType);
                            gridPoints.Add(copy);
                        }
                        else
                        {
                            // Lateral and elevation are negated, interpolated and negated back
                            // when the point is built, which amounts to plain linear interpolation
                            // of the deltas.
                            var lateral1 = -previousPoint.DeltaLateral;
                            var lateral2 = -nextPoint.DeltaLateral;
                            var previousChainage = previousPoint.Chainage;
                            var nextChainage = nextPoint.Chainage;
                            // Fraction of the way from the previous to the next chainage; e.g.
                            // previous at 10, next at 20 and grid at 15 give 0.5, so laterals 2
                            // and 4 give 3.
                            var ratio = (gridChainage - previousChainage) / (nextChainage - previousChainage);
                            var lateral = lateral1 + (lateral2 - lateral1) * ratio;
                            var elevation1 = -previousPoint.DeltaElevation;
                            var elevation2 = -nextPoint.DeltaElevation;
                            var elevation = elevation1 + (elevation2 - elevation1) * ratio;
                            var deltaCant = previousPoint.DeltaCant;
                            var deltaCant2 = nextPoint.DeltaCant;
                            var interpolatedDeltaCant = deltaCant + (deltaCant2 - deltaCant) * ratio;
                            var gauge = previousPoint.Gauge;
                            var gauge2 = nextPoint.Gauge;
                            var interpolatedGauge = gauge + (gauge2 - gauge) * ratio;
                            var cant = previousPoint.Cant;
                            var cant2 = nextPoint.Cant;
                            var interpolatedCant = cant + (cant2 - cant) * ratio;
                            var trolleyOri = previousPoint.TrolleyOri;
                            var trolleyCalibration = previousPoint.TrolleyCalibration;
                            var target2 = previousPoint.Target;
                            var pointType = previousPoint.PointType;
                            var name = previousPoint.Name;
                            var code = previousPoint.Code;
                            var date = previousPoint.Date;
                            // Non-numeric attributes come from the nearer neighbour; at exactly
                            // 0.5 the previous point's attributes are kept.
                            if (ratio > 0.5)
                            {
                                trolleyOri = nextPoint.TrolleyOri;
                                trolleyCalibration = nextPoint.TrolleyCalibration;
                                target2 = nextPoint.Target;
                                pointType = nextPoint.PointType;
                                name = nextPoint.Name;
                                code = nextPoint.Code;
                                date = nextPoint.Date;
                            }
                            var interpolated = new MemVorsysPoint();
                            // The interpolated point has no owning job, and both its chainage and
                            // its global chainage are set to the grid chainage.
                            interpolated.Init(null, null, pointType, name, gridChainage, gridChainage, code, interpolatedGauge, -lateral, -elevation, interpolatedDeltaCant, undefinedValue, undefinedValue, undefinedValue, undefinedValue, undefinedValue, undefinedValue, undefinedValue, interpolatedCant, undefinedValue, date, trolleyOri, trolleyCalibration, target2);
                            gridPoints.Add(interpolated);
                        }
                    }
                    // Positions run up to and including the last chainage, in steps of gridLength.
                    gridChainage += gridLength;
                }
            }
        }
        return gridPoints;
    }

    /// <summary>
    /// Delegates the count to DbMastField.UsageCount for the given mast.
    /// </summary>
    public override int UsedInMastFields(Mast mast)
    {
        return DbMastField.UsageCount(mast, context);
    }

    /// <summary>
    /// True once the job has a row id; guards almost every database member.
    /// </summary>
    private bool IsStored
    {
        get
        {
            return recordId > 0;
        }
    }

    /// <summary>
    /// Static so that FromReader, LoadById and other code can build SQL without an instance.
    /// </summary>
    public static string JobTableName()
    {
        return "ametasurvey";
    }

    /// <summary>
    /// Returns null without touching the database when id is 0 or negative, and null when no row
    /// has that id.
    /// </summary>
    public static SqliteJob LoadById(int id, DatabaseContext databaseContext, bool forceTransform)
    {
        SqliteJob point = null;
        if (id > 0)
        {
            var cmd = databaseContext.DbManager.Open(true);
            try
            {
                // SELECT * ties FromReader to the table's column order.
                cmd.CommandText = "SELECT * from " + JobTableName() + " where ajobid=" + id;
                try
                {
                    using (var rd = cmd.ExecuteReader())
                    {
                        if (rd.Read())
                        {
                            point = FromReader(rd, databaseContext, forceTransform);
                        }
                    }
                }
                catch (Exception)
                {
                    databaseContext.DbManager.RollBack = true;
                    databaseContext.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                cmd.Dispose();
            }
            databaseContext.DbManager.Close();
        }
        return point;
    }

    /// <summary>
    /// Reads columns by position: 0 is the id, 1 the name, 2 the guid, 5 the reference track id, 6
    /// the spline id and 7 the hidden flag as 0 or 1; columns 3 and 4 are not read. The initializer
    /// sets transform after the constructor has run.
    /// </summary>
    public static SqliteJob FromReader(DbDataReader rd, DatabaseContext databaseContext, bool forceTransform)
    {
        if (rd == null)
        {
            return null;
        }

        return new SqliteJob(rd.GetInt32(0), rd.GetString(1), rd.GetString(2), rd.GetInt32(5),
                                 rd.GetInt32(6), Convert.ToBoolean(rd.GetInt32(7)), databaseContext) { transform = forceTransform };
    }

    /// <summary>
    /// Jobs are equal when their row ids match, so two unsaved jobs, both with id 0, compare equal.
    /// </summary>
    public override bool Equals(object o)
    {
        if (o is SqliteJob job)
        {
            return job.Id == Id;
        }
        return false;
    }

    /// <summary>
    /// Uses the same row id as Equals, so equal jobs hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return recordId;
    }

    /// <summary>
    /// Wraps each profiler row of the job in a ProfilerPointAdapter, ordered by ameasid; Clone
    /// re-creates points from this list.
    /// </summary>
    public override List<VorsysProfilerPoint> VorsysProfilerPointsJob()
    {
        var profilerPointList = new List<VorsysProfilerPoint>();
        if (IsStored)
        {
            using (var cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = "select " + ProfilerPoint.SelectColumns() + " from aprofilerpoint where ametasurveyid=" +
                                  recordId +
                                  " order by ameasid";
                try
                {
                    using (var rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            var profilerPoint = new ProfilerPointAdapter(ProfilerPoint.FromReader(rd, context, transform), context, transform);
                            profilerPointList.Add(profilerPoint);
                        }
                    }
                }
                catch (Exception)
                {
                    context.DbManager.Close();
                    throw;
                }
            }
            context.DbManager.Close();
        }
        return profilerPointList;
    }

    /// <summary>
    /// Runs the same query as VorsysProfilerPointsJob and wraps the rows the same way.
    /// </summary>
    public override List<VorsysProfilerPoint> VorsysProfilerPointsAll()
    {
        var profilerPointList = new List<VorsysProfilerPoint>();
        if (IsStored)
        {
            using (var cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = "SELECT " + ProfilerPoint.SelectColumns() + " from aprofilerpoint where ametasurveyid=" + recordId +
                                  " order by ameasid";
                try
                {
                    using (var rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            var profilerPoint = new ProfilerPointAdapter(ProfilerPoint.FromReader(rd, context, transform), context, transform);
                            profilerPointList.Add(profilerPoint);
                        }
                    }
                }
                catch (Exception)
                {
                    context.DbManager.Close();
                    throw;
                }
            }
            context.DbManager.Close();
        }
        return profilerPointList;
    }

    /// <summary>
    /// Same as the overload above, narrowed to one profiler point type through the enum's integer
    /// value.
    /// </summary>
    public override List<VorsysProfilerPoint> VorsysProfilerPointsAll(ProfilerPointType type)
    {
        var profilerPointList = new List<VorsysProfilerPoint>();
        if (IsStored)
        {
            using (var cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = "SELECT " + ProfilerPoint.SelectColumns() + " from aprofilerpoint where ametasurveyid=" + recordId +
                                  " and aprofilepointtypeid=" + Convert.ToInt32(type) + " order by ameasid";
                try
                {
                    using (var rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            var profilerPoint = new ProfilerPointAdapter(ProfilerPoint.FromReader(rd, context, transform), context, transform);
                            profilerPointList.Add(profilerPoint);
                        }
                    }
                }
                catch (Exception)
                {
                    context.DbManager.Close();
                    throw;
                }
            }
            context.DbManager.Close();
        }
        return profilerPointList;
    }

    public override SplineTrack MeasSpline
    {
        get
        {
            // Loads lazily by id; an id of 0 never triggers a lookup and returns null.
            if (measSpline == null && measSplineId > 0)
            {
                measSpline = StoredSplineTrack.FindById(measSplineId, context, transform);
            }
            return measSpline;
        }
        set
        {
            var splineTrack = value;
            var splineTrack2 = measSpline;
            // The comparison is by the != operator on SplineTrack; assigning the current spline
            // does nothing.
            if (splineTrack != splineTrack2)
            {
                // The old spline is released before the new one is adopted, so the id is zeroed
                // and then replaced.
                ReleaseMeasSpline();
                measSpline = null;
                // Only a spline with an id is cached; any other value, including null, stores 0 in
                // the column.
                if (value != null && value is IIdentifiable dm)
                {
                    measSplineId = dm.Id;
                    measSpline = value;
                }
                else
                {
                    measSplineId = 0;
                }
                var cmd = context.DbManager.Open(true);
                try
                {
                    // Unlike ReferenceTrack, there is no IsStored check, so the update runs
                    // whatever recordId holds.
                    cmd.CommandText = "update " + tableName + " set ameassplineid=" + measSplineId + " where ajobid=" + recordId;
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Drops the job's link to its measurement spline in memory by zeroing the id and the cache; it
    /// does not write the job row, which the MeasSpline setter or Delete handles.
    /// </summary>
    private void ReleaseMeasSpline()
    {
        if (measSplineId > 0)
        {
            bool isShared;
            var cmd = context.DbManager.Open(true);
            try
            {
                cmd.CommandText = "select ajobid from " + tableName + " where ameassplineid=" + measSplineId;
                isShared = Convert.ToInt32(cmd.ExecuteScalar()) == 1;
            }
            finally
            {
                cmd.Dispose();
            }

            context.DbManager.Close();
            measSplineId = 0;
            measSpline = null;
        }
    }
}
