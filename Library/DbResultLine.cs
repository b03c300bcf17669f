/*
 * Maps a result line to one row of the table named by ResultLineFieldKeys.Table. Find and
 * CreateInstance read rows, and Init inserts one. The name, sort and source setters update the row
 * and then memory. The point, topo and measure line lists are read again on every get and are not
 * cached. Execute and ReadIds bind the line's id to @id and open and close the manager for each
 * statement. Delete removes the child rows before the line's own row.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using AlneLor;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Ado;

/// <summary>
/// A result line kept as a row of the resultline table. Its points (StoredLinePoint), topo points
/// (StoredTopoPoint) and measure lines (resmeasline) are the rows of their tables that carry its id.
/// </summary>
internal class DbResultLine : ResultLine, IIdentifiable
{
    private readonly DatabaseContext m_Db;
    /// <summary>
    /// This flag is passed on to each StoredLinePoint the line creates.
    /// </summary>
    private readonly bool m_DoUndoStack;
    private int m_Id;
    private bool m_Sorted;
    private RecMeasDataSource m_Source;
    /// <summary>
    /// This value is held in memory only and is false after a load.
    /// </summary>
    private bool m_TrackCenterCoord;

    public DbResultLine(bool doUndoStack, DatabaseContext db)
    {
        m_Db = db;
        m_DoUndoStack = doUndoStack;
        m_Name = "";
    }

    public int Id { get { return m_Id; } }

    /// <summary>
    /// False for a line that has no row, such as one Find did not find.
    /// </summary>
    public bool IsValid { get { return m_Id > 0; } }

    public static string SelectWhere()
    {
        // The filter leaves out rows whose id is 0 or below.
        return " WHERE id > 0";
    }

    /// <summary>
    /// Reads a row selected with DbSqlList.GetSelectResultLine (id, name, sort, source).
    /// </summary>
    public static DbResultLine CreateInstance(DbDataReader dr, bool doUndoStack, DatabaseContext db)
    {
        DbResultLine line = new DbResultLine(doUndoStack, db);
        // Values are read by position: id, name, sort as 0 or 1, and source as the int of the
        // enum.
        line.m_Id = dr.GetInt32(0);
        line.m_Name = dr.GetString(1);
        line.m_Sorted = dr.GetInt32(2) != 0;
        line.m_Source = (RecMeasDataSource)dr.GetInt32(3);
        return line;
    }

    /// <summary>
    /// Loads the line with this id; without a row the line returned is not valid.
    /// </summary>
    public static DbResultLine Find(int id, bool doUndoStack, DatabaseContext db)
    {
        DbResultLine line = null;
        using (DbCommand cmd = db.DbManager.Open(true))
        {
            cmd.CommandText = DbSqlList.GetSelectResultLine() + " WHERE id = @id";
            cmd.Parameters.Add(new SQLiteParameter("@id", id));
            using (DbDataReader dr = cmd.ExecuteReader())
            {
                if (dr.Read())
                    line = CreateInstance(dr, doUndoStack, db);
            }
        }
        db.DbManager.Close();
        // Find never returns null. When no row is found, the result is a new line with id 0 and
        // IsValid false.
        return line ?? new DbResultLine(doUndoStack, db);
    }

    public override void Init(string name, RecMeasDataSource recMeasData, bool sorted)
    {
        using (DbCommand cmd = m_Db.DbManager.Open(true))
        {
            cmd.CommandText = "INSERT INTO " + ResultLineFieldKeys.Table + " (name, sort, source) VALUES (@name, @sort, @source)";
            cmd.Parameters.Add(new SQLiteParameter("@name", name));
            cmd.Parameters.Add(new SQLiteParameter("@sort", Convert.ToInt32(sorted)));
            cmd.Parameters.Add(new SQLiteParameter("@source", (int)recMeasData));
            // The id, name, sort and source are taken only when the insert changed a row.
            // Otherwise the line keeps id 0 and an empty name.
            if (cmd.ExecuteNonQuery() != 0)
            {
                cmd.CommandText = "SELECT last_insert_rowid()";
                m_Id = Convert.ToInt32(cmd.ExecuteScalar());
                m_Name = name;
                m_Sorted = sorted;
                m_Source = recMeasData;
            }
        }
        m_Db.DbManager.Close();
    }

    public override string Name
    {
        get { return m_Name; }
        set
        {
            // The row is written before memory, so a failing update leaves the old value in the
            // object. On a line without a row, @id is 0.
            Execute("UPDATE " + ResultLineFieldKeys.Table + " SET name = @value WHERE id = @id", new SQLiteParameter("@value", value));
            m_Name = value;
        }
    }

    public override bool Sorted
    {
        get { return m_Sorted; }
        set
        {
            Execute("UPDATE " + ResultLineFieldKeys.Table + " SET sort = @value WHERE id = @id", new SQLiteParameter("@value", Convert.ToInt32(value)));
            m_Sorted = value;
        }
    }

    public override RecMeasDataSource MeasDataSource
    {
        get { return m_Source; }
        set
        {
            Execute("UPDATE " + ResultLineFieldKeys.Table + " SET source = @value WHERE id = @id", new SQLiteParameter("@value", (int)value));
            m_Source = value;
        }
    }

    /// <summary>
    /// Kept with the object only; the table has no column for it.
    /// </summary>
    public override bool IsTrackCenterCoord
    {
        get { return m_TrackCenterCoord; }
        set { m_TrackCenterCoord = value; }
    }

    public override int MaxLineId
    {
        get
        {
            // The query covers the whole table, not just this line. On an empty table, MAX returns
            // NULL, which is read as DBNull and gives 0.
            object max;
            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                cmd.CommandText = "SELECT MAX(id) FROM " + ResultLineFieldKeys.Table;
                max = cmd.ExecuteScalar();
            }
            m_Db.DbManager.Close();
            return max is DBNull ? 0 : Convert.ToInt32(max);
        }
    }

    /// <summary>
    /// Completed when no end of a measure line still needs a fit.
    /// </summary>
    public override bool FitCompleted
    {
        // Each call reads the measure lines again. With no measure lines, All returns true, so the
        // fit counts as completed.
        get { return MeasureLines.All(l => l.MinFitStatus != FitStatus.FIT_REQUIRED && l.MaxFitStatus != FitStatus.FIT_REQUIRED); }
    }

    public override List<ResultLinePoint> ResultLinePoints
    {
        get
        {
            // A StoredLinePoint is built from each id, ordered by CylenixId.
            return ReadIds("SELECT CylenixId FROM ResultLinePoint WHERE ResultLine_Id = @id ORDER BY CylenixId")
                .Select(id => (ResultLinePoint)new StoredLinePoint(id, m_DoUndoStack, m_Db)).ToList();
        }
    }

    public override List<ResultLineTopoPoint> TopoPoints
    {
        get
        {
            // Each topo point is loaded by its own FindById call, one query per id.
            return ReadIds("SELECT id FROM " + EtablesConstants.T_RESULT_LINE + " WHERE " + EtablesConstants.STR_LINE_ID + " = @id ORDER BY id")
                .Select(id => (ResultLineTopoPoint)StoredTopoPoint.FindById(id, m_Db, false)).ToList();
        }
    }

    public override List<ResultMeasureLine> MeasureLines
    {
        get
        {
            var rows = new List<object[]>();
            using (DbCommand cmd = m_Db.DbManager.Open(true))
            {
                cmd.CommandText = "SELECT id, statid, sort, lineId, name, mnc, mxc, mnix, mxi, mnf, mxf, lmi, lfl, lew, hmi, hfl, hew, lff, hff FROM "
                    + ResMeasLineFieldKeys.Table + " WHERE resid = @id ORDER BY sort";
                cmd.Parameters.Add(new SQLiteParameter("@id", m_Id));
                using (DbDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Rows are buffered as object arrays so that the reader and the manager
                        // can be closed first.
                        var row = new object[dr.FieldCount];
                        dr.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            m_Db.DbManager.Close();

            // The stations are looked up after the reader is closed.
            return rows.Select(r => (ResultMeasureLine)new PersistentMeasureLine(Convert.ToInt32(r[0]), Convert.ToInt32(r[0]),
                DbStation.FindById(Convert.ToInt32(r[1]), m_Db), Convert.ToInt32(r[2]), Convert.ToInt32(r[3]), Convert.ToString(r[4]),
                Convert.ToDouble(r[5]), Convert.ToDouble(r[6]), Convert.ToInt32(r[7]), Convert.ToInt32(r[8]),
                (FitStatus)Convert.ToInt32(r[9]), (FitStatus)Convert.ToInt32(r[10]),
                Convert.ToInt32(r[11]), Convert.ToDouble(r[12]), (LineFitWeighting)Convert.ToInt32(r[13]),
                Convert.ToInt32(r[14]), Convert.ToDouble(r[15]), (LineFitWeighting)Convert.ToInt32(r[16]),
                Convert.ToDouble(r[17]), Convert.ToDouble(r[18]), m_Db)).ToList();
        }
    }

    public override bool HasMeasureLine(MeasureLine line)
    {
        // Lines are matched by station id and name, not by an id of the measure line.
        return HasMeasureLine(line.Station, line.Name);
    }

    public override bool HasMeasureLine(Station station, string lineName)
    {
        // A station that is not IIdentifiable gives id 0.
        return ReadIds("SELECT id FROM " + ResMeasLineFieldKeys.Table + " WHERE resid = @id AND statid = @station AND name = @name",
            new SQLiteParameter("@station", StationId(station)), new SQLiteParameter("@name", lineName)).Count > 0;
    }

    public override void RemoveMeasureLine(MeasureLine line)
    {
        RemoveMeasureLine(line.Station, line.Name);
    }

    public override void RemoveMeasureLine(Station station, string lineName)
    {
        Execute("DELETE FROM " + ResMeasLineFieldKeys.Table + " WHERE resid = @id AND statid = @station AND name = @name",
            new SQLiteParameter("@station", StationId(station)), new SQLiteParameter("@name", lineName));
    }

    /// <summary>
    /// Moves stored points to this line.
    /// </summary>
    public override void AddResultLinePoints(List<ResultLinePoint> points)
    {
        // Items that are not StoredLinePoint are skipped. Each stored point gets its own update,
        // which moves it from any line it was on before.
        foreach (StoredLinePoint point in points.OfType<StoredLinePoint>())
            Execute("UPDATE ResultLinePoint SET ResultLine_Id = @id WHERE CylenixId = @point", new SQLiteParameter("@point", point.Id));
    }

    public override void ClearTopoPoints()
    {
        // The statement is built from a DbSqlList prefix, the @id placeholder and a DbSqlList
        // suffix, which is the same pattern Delete uses.
        Execute(DbSqlList.GetDeleteResultLineTopo() + "@id" + DbSqlList.GetDeleteMeasPoint10_3());
    }

    /// <summary>
    /// Deletes the line with its measure point copies, points, topo points and measure lines.
    /// </summary>
    public override void Delete()
    {
        // The child rows go first and the line's row last, each in its own statement. Afterwards
        // the id is 0, so IsValid is false.
        Execute(DbSqlList.GetDeleteMeasPoint10_1() + "@id" + DbSqlList.GetDeleteMeasPoint10_3());
        Execute(DbSqlList.GetDeleteResultLinePoint() + "@id" + DbSqlList.GetDeleteMeasPoint10_3());
        ClearTopoPoints();
        Execute(DbSqlList.GetDeleteResultLineProf() + "@id" + DbSqlList.GetDeleteMeasPoint10_3());
        Execute(DbSqlList.GetDeleteResultLine() + "@id" + DbSqlList.GetDeleteMeasPoint10_3());
        m_Id = 0;
    }

    private static int StationId(Station station)
    {
        // A station that is not IIdentifiable gives 0.
        IIdentifiable identifiable = station as IIdentifiable;
        return identifiable != null ? identifiable.Id : 0;
    }

    /// <summary>
    /// Runs a statement with this line's id bound to @id.
    /// </summary>
    private void Execute(string sql, params SQLiteParameter[] parameters)
    {
        using (DbCommand cmd = m_Db.DbManager.Open(true))
        {
            cmd.CommandText = sql;
            // @id is always added first, so the parameters a caller passes must use other names.
            cmd.Parameters.Add(new SQLiteParameter("@id", m_Id));
            cmd.Parameters.AddRange(parameters);
            cmd.ExecuteNonQuery();
        }
        m_Db.DbManager.Close();
    }

    private List<int> ReadIds(string sql, params SQLiteParameter[] parameters)
    {
        var ids = new List<int>();
        using (DbCommand cmd = m_Db.DbManager.Open(true))
        {
            cmd.CommandText = sql;
            cmd.Parameters.Add(new SQLiteParameter("@id", m_Id));
            cmd.Parameters.AddRange(parameters);
            using (DbDataReader dr = cmd.ExecuteReader())
            {
                // Only the first column is read, as an int.
                while (dr.Read())
                    ids.Add(dr.GetInt32(0));
            }
        }
        m_Db.DbManager.Close();
        return ids;
    }
}
