/*
 * Maps one mast field to one row of the ajoinmeas table through SQLite commands opened on
 * context.DbManager. FromReader fills a field from a row selected with SelectColumns. Init fills
 * the fields and calls InsertRecord, which stores the row and takes the new row id. Once a field
 * has that id, each setter writes its column at once. Referenced objects are kept as ids and
 * loaded on the first get. Every database call opens the manager and closes it again. A write that
 * fails sets RollBack before the exception is rethrown. Clone copies a field, its masts and its
 * points into another job.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;

using AlneLor;
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;
using AlneLor.Data.Vorsys;
using AlneLor.Undo;

/// <summary>
/// Mast field backed by one row of the ajoinmeas table, the field between two masts of a job.
/// An id of 0 means the field has no row yet; setters of a stored field write their column at once.
/// </summary>
internal class DbMastField : MastField, IIdentifiable
{
    private DatabaseContext context;
    /// <summary>
    /// Each field has its own undo stack, made on the manager of its context and returned by
    /// UndoContainer.
    /// </summary>
    private DbUndoStack undoStack;
    /// <summary>
    /// The value is 0 until InsertRecord runs or FromReader reads a row, and Delete sets it back to
    /// 0. IsStored and every write depend on it.
    /// </summary>
    private int recordId;
    /// <summary>
    /// Only FromReader and Init set this id. No setter changes it, so a stored field stays in its
    /// job.
    /// </summary>
    private int jobId;
    private string name = "";
    private string guid = "";
    /// <summary>
    /// These ids mirror the object fields below and are the values written to the table. An id of 0
    /// means no reference, because every getter loads only for an id above 0.
    /// </summary>
    private int referenceTrackId;
    private int mastAId;
    private int mastBId;
    private int tribrachId;
    private int prismTrolleyId;
    private int tachyTrolleyId;
    private int prismTrolleyOriId;
    private int tachyCalibrationId;
    private int prismCalibrationId;
    private int backSightId;
    /// <summary>
    /// These hold null until a getter loads them from their id, or until a setter or Init assigns
    /// them.
    /// </summary>
    private ReferenceTrack referenceTrack;
    private Mast mastA;
    private Mast mastB;
    private Tribrach tribrach;
    private Trolley prismTrolley;
    private Trolley tachyTrolley;
    private TrolleyOrientation prismTrolleyOri;
    private TrolleyCalibration tachyCalibration;
    private TrolleyCalibration prismCalibration;
    private BackSight backSight;
    /// <summary>
    /// This list is held in memory only and has no column.
    /// </summary>
    private AlignmentLineList alignmentLines;

    public DbMastField(DatabaseContext context)
    {
        // The context must not be null, because the next line reads its DbManager.
        this.context = context;
        undoStack = new DbUndoStack(context.DbManager);
    }

    /// <summary>
    /// Column list read by FromReader, in its index order.
    /// </summary>
    public static string SelectColumns()
    {
        return "ajoinmeasid, ametasurveyid, aname, aguid, areftrackid, ameasaid, ameasbid, adistance, aazimuth, ascale, ainitgap, aendgap, agridwidth, " +
               "ainverted, alength, aorientation, ahzanglecorr, avanglecorr, ahcorr, atribrachid, aprismtrolleyid, atachytrolleyid, aprismtrolleyoriid, " +
               "atachycalibid, aprismcalibid, abacksightid, aerrorstatus, astarteast, astartnorth, astartelevation, astartchainage, astartglobalchainage, " +
               "aendeast, aendnorth, aendelevation, aendchainage, aendglobalchainage";
    }

    public static DbMastField FromReader(DbDataReader rd, DatabaseContext context)
    {
        // Values are read by position, so the reader must come from a select of SelectColumns in
        // that order. For example, index 13 is ainverted, and any nonzero value reads as true.
        // Only the ids of referenced objects are read, and the objects load later.
        DbMastField field = new DbMastField(context);
        field.recordId = rd.GetInt32(0);
        field.jobId = rd.GetInt32(1);
        field.name = rd.GetString(2);
        field.guid = rd.GetString(3);
        field.referenceTrackId = rd.GetInt32(4);
        field.mastAId = rd.GetInt32(5);
        field.mastBId = rd.GetInt32(6);
        field.m_Distance = rd.GetDouble(7);
        field.m_Azimuth = rd.GetDouble(8);
        field.m_Scale = rd.GetDouble(9);
        field.m_InitGap = rd.GetDouble(10);
        field.m_EndGap = rd.GetDouble(11);
        field.m_GridWidth = rd.GetDouble(12);
        field.m_Inverted = rd.GetInt32(13) != 0;
        field.m_Length = rd.GetDouble(14);
        field.m_Orientation = rd.GetDouble(15);
        field.m_HzAngleCorr = rd.GetDouble(16);
        field.m_VAngleCorr = rd.GetDouble(17);
        field.m_HCorr = rd.GetDouble(18);
        field.tribrachId = rd.GetInt32(19);
        field.prismTrolleyId = rd.GetInt32(20);
        field.tachyTrolleyId = rd.GetInt32(21);
        field.prismTrolleyOriId = rd.GetInt32(22);
        field.tachyCalibrationId = rd.GetInt32(23);
        field.prismCalibrationId = rd.GetInt32(24);
        field.backSightId = rd.GetInt32(25);
        field.m_ErrorStatus = (ErrorStatus)rd.GetInt32(26);
        // Columns 27 to 31 are passed in table order: east, north, elevation, chainage and global
        // chainage. The point has an empty name.
        field.m_StartPoint = new GlobalChainagePoint("", rd.GetDouble(27), rd.GetDouble(28), rd.GetDouble(29), rd.GetDouble(30), rd.GetDouble(31));
        field.m_EndPoint = new GlobalChainagePoint("", rd.GetDouble(32), rd.GetDouble(33), rd.GetDouble(34), rd.GetDouble(35), rd.GetDouble(36));
        return field;
    }

    /// <summary>
    /// Number of mast fields, added ones included, that join the given mast on either side.
    /// A mast without an id is used by none.
    /// </summary>
    public static int UsageCount(Mast mast, DatabaseContext context)
    {
        // A mast that is not IIdentifiable has no row to point to, so it returns 0 without a
        // query.
        IIdentifiable identifiable = mast as IIdentifiable;
        if (identifiable == null)
        {
            return 0;
        }
        int count;
        using (DbCommand cmd = context.DbManager.Open(true))
        {
            try
            {
                // Both sides use the same @id, and count(*) counts rows. A field with this mast on
                // both sides therefore counts once.
                cmd.CommandText = "select count(*) from ajoinmeas where ameasaid=@id or ameasbid=@id";
                cmd.Parameters.Add(new SQLiteParameter("@id", identifiable.Id));
                count = Convert.ToInt32(cmd.ExecuteScalar());
            }
            catch (Exception)
            {
                // The catch block marks a rollback and closes the manager itself, because the
                // rethrow skips the Close after the using block.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
        }
        context.DbManager.Close();
        return count;
    }

    public int Id
    {
        get { return recordId; }
    }

    public bool IsStored
    {
        get { return recordId > 0; }
    }

    /// <summary>
    /// Writes one column of this field's row; an unsaved field writes nothing.
    /// </summary>
    private void Update(string column, object value)
    {
        // On a field that is not stored, a setter changes only memory. Those values reach the
        // database only when InsertRecord writes the whole row.
        if (!IsStored)
        {
            return;
        }
        using (DbCommand cmd = context.DbManager.Open(true))
        {
            try
            {
                // Each call is a separate command with its own open and close, so every setter
                // costs one database round.
                cmd.CommandText = "update ajoinmeas set " + column + "=@value where ajoinmeasid=@id";
                cmd.Parameters.Add(new SQLiteParameter("@value", value));
                cmd.Parameters.Add(new SQLiteParameter("@id", recordId));
                cmd.ExecuteNonQuery();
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

    private static int IdOf(object value)
    {
        // A value that is null or not IIdentifiable gives 0, and the getters then treat it as no
        // reference.
        IIdentifiable identifiable = value as IIdentifiable;
        return identifiable != null ? identifiable.Id : 0;
    }

    public override string Name
    {
        get { return name; }
        // The name passes through DataChecker.CreateValidName first, so the stored value may
        // differ from the one given.
        set { name = DataChecker.CreateValidName(value); Update("aname", name); }
    }

    public override string Guid
    {
        get { return guid; }
        // A null guid is stored as an empty string, since the column is read back with GetString.
        set { guid = value ?? ""; Update("aguid", guid); }
    }

    public override ReferenceTrack ReferenceTrack
    {
        get
        {
            // The track loads once through the factory and is then cached. A setter that gives
            // null also sets the id to 0, so the getter does not reload the old one. A value
            // without an id stays in memory but is stored as 0, so it is lost after a reload.
            if (referenceTrack == null && referenceTrackId > 0)
            {
                referenceTrack = context.Factory.GetReferenceTrack(referenceTrackId);
            }
            return referenceTrack;
        }
        set { referenceTrack = value; referenceTrackId = IdOf(value); Update("areftrackid", referenceTrackId); }
    }

    public override Mast MastA
    {
        get
        {
            if (mastA == null && mastAId > 0)
            {
                // Masts are built as TrackMast from the id and not through the factory.
                mastA = new TrackMast(mastAId, context);
            }
            return mastA;
        }
        set { mastA = value; mastAId = IdOf(value); Update("ameasaid", mastAId); }
    }

    public override Mast MastB
    {
        get
        {
            if (mastB == null && mastBId > 0)
            {
                mastB = new TrackMast(mastBId, context);
            }
            return mastB;
        }
        set { mastB = value; mastBId = IdOf(value); Update("ameasbid", mastBId); }
    }

    public override double Distance
    {
        get { return m_Distance; }
        set { m_Distance = value; Update("adistance", value); }
    }

    public override double Azimuth
    {
        get { return m_Azimuth; }
        set { m_Azimuth = value; Update("aazimuth", value); }
    }

    public override double ObservationScale
    {
        get { return m_Scale; }
        set { m_Scale = value; Update("ascale", value); }
    }

    public override double InitGap
    {
        get { return m_InitGap; }
        set { m_InitGap = value; Update("ainitgap", value); }
    }

    public override double EndGap
    {
        get { return m_EndGap; }
        set { m_EndGap = value; Update("aendgap", value); }
    }

    public override double GridWidth
    {
        get { return m_GridWidth; }
        set { m_GridWidth = value; Update("agridwidth", value); }
    }

    public override bool Inverted
    {
        get { return m_Inverted; }
        // The bool is stored as 0 or 1, which matches the != 0 test in FromReader.
        set { m_Inverted = value; Update("ainverted", Convert.ToInt32(value)); }
    }

    public override double Length
    {
        get { return m_Length; }
        set { m_Length = value; Update("alength", value); }
    }

    public override GlobalChainagePoint StartPoint
    {
        get { return m_StartPoint; }
        set { m_StartPoint = value; UpdatePoint("astart", value); }
    }

    public override GlobalChainagePoint EndPoint
    {
        get { return m_EndPoint; }
        set { m_EndPoint = value; UpdatePoint("aend", value); }
    }

    private void UpdatePoint(string prefix, GlobalChainagePoint point)
    {
        // For a null point, the values of a default GlobalChainagePoint are written, while the
        // property itself keeps null.
        if (point == null)
        {
            point = new GlobalChainagePoint();
        }
        // Each column name is the prefix plus a suffix, so "astart" plus "east" gives astarteast.
        // The five columns are written in five separate updates.
        Update(prefix + "east", point.East);
        Update(prefix + "north", point.North);
        Update(prefix + "elevation", point.Elevation);
        Update(prefix + "chainage", point.Chainage);
        Update(prefix + "globalchainage", point.GlobalChainage);
    }

    /// <summary>
    /// The line between the field's global points; it is not stored.
    /// </summary>
    public override SgLine GlobalLine
    {
        get { return m_GlobalLine; }
        set { m_GlobalLine = value; }
    }

    public override double Orientation
    {
        get { return m_Orientation; }
        set { m_Orientation = value; Update("aorientation", value); }
    }

    public override double HzAngleCorr
    {
        get { return m_HzAngleCorr; }
        set { m_HzAngleCorr = value; Update("ahzanglecorr", value); }
    }

    public override double VAngleCorr
    {
        get { return m_VAngleCorr; }
        set { m_VAngleCorr = value; Update("avanglecorr", value); }
    }

    public override double HCorr
    {
        get { return m_HCorr; }
        set { m_HCorr = value; Update("ahcorr", value); }
    }

    public override Tribrach Tribrach
    {
        get
        {
            if (tribrach == null && tribrachId > 0)
            {
                tribrach = context.Factory.GetTribrach(tribrachId);
            }
            return tribrach;
        }
        set { tribrach = value; tribrachId = IdOf(value); Update("atribrachid", tribrachId); }
    }

    public override Trolley PrismTrolley
    {
        get
        {
            if (prismTrolley == null && prismTrolleyId > 0)
            {
                prismTrolley = context.Factory.GetTrolley(prismTrolleyId);
            }
            return prismTrolley;
        }
        set { prismTrolley = value; prismTrolleyId = IdOf(value); Update("aprismtrolleyid", prismTrolleyId); }
    }

    public override Trolley TachyTrolley
    {
        get
        {
            if (tachyTrolley == null && tachyTrolleyId > 0)
            {
                tachyTrolley = context.Factory.GetTrolley(tachyTrolleyId);
            }
            return tachyTrolley;
        }
        set { tachyTrolley = value; tachyTrolleyId = IdOf(value); Update("atachytrolleyid", tachyTrolleyId); }
    }

    public override TrolleyOrientation PrismTrolleyOri
    {
        get
        {
            if (prismTrolleyOri == null && prismTrolleyOriId > 0)
            {
                prismTrolleyOri = context.Factory.GetTrolleyOrientation(prismTrolleyOriId);
            }
            return prismTrolleyOri;
        }
        set { prismTrolleyOri = value; prismTrolleyOriId = IdOf(value); Update("aprismtrolleyoriid", prismTrolleyOriId); }
    }

    public override TrolleyCalibration TachyTrolleyCalibration
    {
        get
        {
            if (tachyCalibration == null && tachyCalibrationId > 0)
            {
                tachyCalibration = context.Factory.GetTrolleyCalibration(tachyCalibrationId);
            }
            return tachyCalibration;
        }
        set { tachyCalibration = value; tachyCalibrationId = IdOf(value); Update("atachycalibid", tachyCalibrationId); }
    }

    public override TrolleyCalibration PrismTrolleyCalibration
    {
        get
        {
            if (prismCalibration == null && prismCalibrationId > 0)
            {
                prismCalibration = context.Factory.GetTrolleyCalibration(prismCalibrationId);
            }
            return prismCalibration;
        }
        set { prismCalibration = value; prismCalibrationId = IdOf(value); Update("aprismcalibid", prismCalibrationId); }
    }

    public override BackSight BackSight
    {
        get
        {
            if (backSight == null && backSightId > 0)
            {
                // The back sight loads through BackSightRecord and not through the factory. Its id
                // is RecordId, not an IIdentifiable id.
                backSight = BackSightRecord.LoadById(backSightId, context, false);
            }
            return backSight;
        }
        set
        {
            backSight = value;
            BackSightRecord record = value as BackSightRecord;
            // A back sight that is not a BackSightRecord is kept in memory but stored as id 0.
            backSightId = record != null ? record.RecordId : 0;
            Update("abacksightid", backSightId);
        }
    }

    /// <summary>
    /// The alignment lines worked out for this field; they are not stored.
    /// </summary>
    public override AlignmentLineList AlignmentLinesList
    {
        get { return alignmentLines; }
        set { alignmentLines = value; }
    }

    public override ErrorStatus ErrorStatus
    {
        get { return m_ErrorStatus; }
        set { m_ErrorStatus = value; Update("aerrorstatus", Convert.ToInt32(value)); }
    }

    public override bool Deleted
    {
        get { return m_Deleted; }
        // This flag is held in memory only and is set by Delete.
        set { m_Deleted = value; }
    }

    private List<VorsysPoint> ReadPoints(string condition, params int[] pointTypes)
    {
        List<VorsysPoint> points = new List<VorsysPoint>();
        // A field without a row has no points, so the method returns an empty list without a
        // query.
        if (!IsStored)
        {
            return points;
        }
        using (DbCommand cmd = context.DbManager.Open(true))
        {
            try
            {
                // The condition is added after the id filter and may refer to @type0, @type1 and
                // so on. These are bound in the order of pointTypes. MeasurePointsTrack passes
                // LINE as @type0 and CONTINOUS as @type1.
                cmd.CommandText = "select " + SqlVorsysPoint.SelectColumns() + " from avorsyspoint where ajoinmeasid=@id" + condition;
                cmd.Parameters.Add(new SQLiteParameter("@id", recordId));
                for (int i = 0; i < pointTypes.Length; i++)
                {
                    cmd.Parameters.Add(new SQLiteParameter("@type" + i, pointTypes[i]));
                }
                using (DbDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        points.Add(SqlVorsysPoint.FromReader(rd, context, false));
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
        return points;
    }

    public override List<VorsysPoint> MeasurePoints(VorsysPointType type)
    {
        // The enum is converted to its int value to compare with aobjectcodeid.
        return ReadPoints(" and aobjectcodeid=@type0", Convert.ToInt32(type));
    }

    public override List<VorsysPoint> MeasurePoints()
    {
        return ReadPoints("");
    }

    /// <summary>
    /// The points measured along the track: line and continuous points, as in Job.LinePoints.
    /// </summary>
    public override List<VorsysPoint> MeasurePointsTrack()
    {
        return ReadPoints(" and (aobjectcodeid=@type0 or aobjectcodeid=@type1)", Convert.ToInt32(VorsysPointType.LINE), Convert.ToInt32(VorsysPointType.CONTINOUS));
    }

    public override List<VorsysProfilerPoint> VorsysProfilerPoints()
    {
        List<VorsysProfilerPoint> points = new List<VorsysProfilerPoint>();
        if (!IsStored)
        {
            return points;
        }
        using (DbCommand cmd = context.DbManager.Open(true))
        {
            try
            {
                // The rows are ordered by ameasid, so the list comes back in that order.
                cmd.CommandText = "select " + ProfilerPoint.SelectColumns() + " from aprofilerpoint where ajoinmeasid=@id order by ameasid";
                cmd.Parameters.Add(new SQLiteParameter("@id", recordId));
                using (DbDataReader rd = cmd.ExecuteReader())
                {
                    while (rd.Read())
                    {
                        points.Add(new ProfilerPointAdapter(ProfilerPoint.FromReader(rd, context, false), context, false));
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
        return points;
    }

    public override List<VorsysProfilerPoint> VorsysProfilerPoints(ProfilerPointType pointType)
    {
        // All profiler points are read first and then filtered in memory by type.
        return VorsysProfilerPoints().FindAll(point => point.PointType == pointType);
    }

    /// <summary>
    /// Deletes the field's row; its masts and points stay. Always true.
    /// </summary>
    public override bool Delete()
    {
        // On an unsaved field, Delete only sets the flag. After the row is deleted, recordId is 0,
        // so later setters write nothing.
        if (IsStored)
        {
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                try
                {
                    cmd.CommandText = "delete from ajoinmeas where ajoinmeasid=@id";
                    cmd.Parameters.Add(new SQLiteParameter("@id", recordId));
                    cmd.ExecuteNonQuery();
                }
                catch (Exception)
                {
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            context.DbManager.Close();
            recordId = 0;
        }
        m_Deleted = true;
        return true;
    }

    /// <summary>
    /// Inserts the field as a new row of the job and keeps the given values.
    /// </summary>
    public override void Init(Job job, string name, string guid, Mast mastA, Mast mastB, GlobalChainagePoint startPoint,
        GlobalChainagePoint endPoint, double gridwidth, double initgap, double endgap, double orientation, bool inverted, double length,
        double scale, double hCorr, double hzAngleCorr, double vzAngleCorr, Trolley tachyTrolley, Tribrach tribrach, Trolley prismTrolley,
        TrolleyOrientation prismTrolleyOri, TrolleyCalibration tachyTrolleyCalibration, TrolleyCalibration prismTrolleyCalibration, BackSight backSight)
    {
        // A job without an id gives jobId 0. Distance, azimuth, error status and the reference
        // track are not parameters, so the insert writes their current values.
        jobId = IdOf(job);
        this.name = DataChecker.CreateValidName(name);
        this.guid = guid ?? "";
        this.mastA = mastA;
        mastAId = IdOf(mastA);
        this.mastB = mastB;
        mastBId = IdOf(mastB);
        // A null point is replaced so that InsertRecord can read its coordinates.
        m_StartPoint = startPoint ?? new GlobalChainagePoint();
        m_EndPoint = endPoint ?? new GlobalChainagePoint();
        m_GridWidth = gridwidth;
        m_InitGap = initgap;
        m_EndGap = endgap;
        m_Orientation = orientation;
        m_Inverted = inverted;
        m_Length = length;
        m_Scale = scale;
        m_HCorr = hCorr;
        m_HzAngleCorr = hzAngleCorr;
        m_VAngleCorr = vzAngleCorr;
        this.tachyTrolley = tachyTrolley;
        tachyTrolleyId = IdOf(tachyTrolley);
        this.tribrach = tribrach;
        tribrachId = IdOf(tribrach);
        this.prismTrolley = prismTrolley;
        prismTrolleyId = IdOf(prismTrolley);
        this.prismTrolleyOri = prismTrolleyOri;
        prismTrolleyOriId = IdOf(prismTrolleyOri);
        tachyCalibration = tachyTrolleyCalibration;
        tachyCalibrationId = IdOf(tachyTrolleyCalibration);
        prismCalibration = prismTrolleyCalibration;
        prismCalibrationId = IdOf(prismTrolleyCalibration);
        this.backSight = backSight;
        BackSightRecord record = backSight as BackSightRecord;
        backSightId = record != null ? record.RecordId : 0;
        InsertRecord();
    }

    private void InsertRecord()
    {
        using (DbCommand cmd = context.DbManager.Open(true))
        {
            try
            {
                // The column list is SelectColumns without its leading "ajoinmeasid, ", which
                // leaves the id to the database, and aisadded is fixed at 0. The 36 values below
                // must follow the same order: ids and name, the measures, the ids of the gear, the
                // error status, then five start and five end coordinates.
                cmd.CommandText = "insert into ajoinmeas (" + SelectColumns().Substring("ajoinmeasid, ".Length) + ", aisadded) values (" +
                                  "@p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10, @p11, @p12, @p13, @p14, @p15, @p16, @p17, @p18, @p19, @p20, " +
                                  "@p21, @p22, @p23, @p24, @p25, @p26, @p27, @p28, @p29, @p30, @p31, @p32, @p33, @p34, @p35, @p36, 0)";
                object[] values =
                {
                    jobId, name, guid, referenceTrackId, mastAId, mastBId, m_Distance, m_Azimuth, m_Scale, m_InitGap, m_EndGap, m_GridWidth,
                    Convert.ToInt32(m_Inverted), m_Length, m_Orientation, m_HzAngleCorr, m_VAngleCorr, m_HCorr, tribrachId, prismTrolleyId,
                    tachyTrolleyId, prismTrolleyOriId, tachyCalibrationId, prismCalibrationId, backSightId, Convert.ToInt32(m_ErrorStatus),
                    m_StartPoint.East, m_StartPoint.North, m_StartPoint.Elevation, m_StartPoint.Chainage, m_StartPoint.GlobalChainage,
                    m_EndPoint.East, m_EndPoint.North, m_EndPoint.Elevation, m_EndPoint.Chainage, m_EndPoint.GlobalChainage
                };
                for (int i = 0; i < values.Length; i++)
                {
                    cmd.Parameters.Add(new SQLiteParameter("@p" + (i + 1), values[i]));
                }
                cmd.ExecuteNonQuery();
                // last_insert_rowid runs on the same command, so it returns the id of this insert.
                // recordId is set only after the insert succeeds, so until then the setters do not
                // write.
                cmd.CommandText = "SELECT last_insert_rowid();";
                recordId = Convert.ToInt32(cmd.ExecuteScalar());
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

    /// <summary>
    /// Makes this field a stored copy of mf in the job, with copies of its masts.
    /// </summary>
    public override void Init(Job job, MastField mf)
    {
        // The masts and the back sight are cloned into the new job. Trolleys, tribrach,
        // orientation and calibrations are shared, and only their ids are copied.
        Mast newMastA = mf.MastA != null ? mf.MastA.Clone(job) : null;
        Mast newMastB = mf.MastB != null ? mf.MastB.Clone(job) : null;
        BackSight newBackSight = mf.BackSight != null ? mf.BackSight.Clone() : null;
        Init(job, mf.Name, mf.Guid, newMastA, newMastB, mf.StartPoint, mf.EndPoint, mf.GridWidth, mf.InitGap, mf.EndGap, mf.Orientation,
            mf.Inverted, mf.Length, mf.ObservationScale, mf.HCorr, mf.HzAngleCorr, mf.VAngleCorr, mf.TachyTrolley, mf.Tribrach,
            mf.PrismTrolley, mf.PrismTrolleyOri, mf.TachyTrolleyCalibration, mf.PrismTrolleyCalibration, newBackSight);
        // These three are not parameters of Init, so they are set after the insert through the
        // setters. Each one writes its own column.
        Distance = mf.Distance;
        Azimuth = mf.Azimuth;
        ErrorStatus = mf.ErrorStatus;
    }

    /// <summary>
    /// Stores a copy of this field, its masts, measure points and profiler points in the job.
    /// </summary>
    public override MastField Clone(Job job)
    {
        DbMastField clone = new DbMastField(context);
        // The clone is inserted first so that the copied points can refer to a stored field.
        clone.Init(job, this);
        // Only points of type SqlVorsysPoint are duplicated, and other kinds are skipped. An
        // unsaved source reads no points, so its copy has none.
        foreach (VorsysPoint point in MeasurePoints())
        {
            SqlVorsysPoint sqlPoint = point as SqlVorsysPoint;
            if (sqlPoint != null)
            {
                sqlPoint.Duplicate(job, clone);
            }
        }
        foreach (VorsysProfilerPoint profilerPoint in VorsysProfilerPoints())
        {
            // Each profiler point becomes a new ProfilerPoint, initialised from the source point
            // in the job and the clone. The profiler and trolley calibrations are shared.
            new ProfilerPointAdapter(new ProfilerPoint(context, false), context, false).Init(job, clone, profilerPoint, null,
                profilerPoint.ProfilerCalibration, profilerPoint.TrolleyCalibration);
        }
        return clone;
    }

    public override IUndoContainer UndoContainer
    {
        get { return undoStack; }
    }
}
