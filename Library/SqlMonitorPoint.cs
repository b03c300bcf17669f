/*
 * Maps one monitoring point onto a row of a SQLite table held by a DatabaseContext. A new point
 * gets its row through Init, which validates the text fields, writes them with the job id and
 * coordinates, and then reads back the row id. A stored point is rebuilt by GetById or FromReader
 * from a reader whose columns follow Columns(). Each property setter writes its own change
 * straight to the row addressed by id, opening and closing the context's DbManager around that
 * single command. Delete removes the row and resets id to 0.
 */
using AlneLor.Data.Helper;
using AlneLor.Data.Monitoring;
using AlneLor.TalvoDor.Constants;
using System;
using System.Data.Common;
using System.Data.SQLite;

/// <summary>
/// Identity is the database id: Equals and Id both read it, and it stays 0 until Init reads back a
/// row id or the loading constructor sets it.
/// </summary>
internal sealed class SqlMonitorPoint : MonitorPoint, IIdentifiable, IEquatable<MonitorPoint>
{
    private readonly DatabaseContext context;
    /// <summary>
    /// Read once per instance from StringTable.pao and spliced into every instance command; the
    /// static GetById cannot reach this field, so its command text comes only from the string table
    /// and Columns().
    /// </summary>
    private readonly string tableName = StringTable.pao(124940);
    /// <summary>
    /// Zero while no row is known; Delete skips the row when this is 0 or below and sets it back to
    /// 0 after deleting.
    /// </summary>
    private int id;
    /// <summary>
    /// Text fields start empty rather than null, so the getters return a string even before Init or
    /// a load.
    /// </summary>
    private string name = "";
    private string code = "";
    private string code2 = "";
    private double east;
    private double north;
    private double elevation;
    /// <summary>
    /// Stored as given and written into Init's command; no property exposes it.
    /// </summary>
    private int rights;

    public SqlMonitorPoint(DatabaseContext context, bool flag): base()
    {
        this.context = context;
    }

    /// <summary>
    /// Used by FromReader to rebuild a point from a stored row; the values are kept exactly as
    /// stored and do not pass through DataChecker, unlike Init and the setters.
    /// </summary>
    public SqlMonitorPoint(int id, string name, string code, string code2, double east, double north, double elevation, int extra, int rights, DatabaseContext context, bool flag): this(context, flag)
    {
        this.id = id;
        this.name = name;
        this.code = code;
        this.code2 = code2;
        this.east = east;
        this.north = north;
        this.elevation = elevation;
        SetRightFromParameter(rights);
    }

    public override void Init(MonitorTrackJob monitorTrackJob, string name, string code, string code2, double east, double north, double elevation)
    {
        Init_imp(monitorTrackJob, name, code, code2, east, north, elevation);
    }

    private void Init_imp(MonitorTrackJob monitorTrackJob, string name, string code, string code2, double east, double north, double elevation)
    {
        this.name = DataChecker.CreateValidPointName(name);
        this.code = DataChecker.CreateValidCode(code);
        this.code2 = DataChecker.CreateValidCode(code2);
        this.east = east;
        this.north = north;
        this.elevation = elevation;
        // A job that is null or does not implement IIdentifiable leaves jobId at 0, and that 0 is
        // still written into the command.
        int jobId = 0;
        var identifiable = monitorTrackJob as IIdentifiable;
        if (identifiable != null)
        {
            jobId = identifiable.Id;
        }
        // Open(true) hands back the command to fill; the finally block disposes it, and Close
        // follows once that block has run.
        DbCommand dbCommand = this.context.DbManager.Open(true);
        try
        {
            // Numbers are formatted with the context's NumberFormat, so the number text follows
            // the format the context chooses rather than the current thread culture.
            dbCommand.CommandText = StringTable.pao(124932) + this.tableName + StringTable.pao(124951) + SqlMonitorPoint.Columns() + StringTable.pao(124949) + jobId + StringTable.pao(124964) + this.east.ToString(this.context.NumberFormat) + StringTable.pao(125002) + this.north.ToString(this.context.NumberFormat) + StringTable.pao(125002) + this.elevation.ToString(this.context.NumberFormat) + StringTable.pao(125000) + this.rights + StringTable.pao(124996);
            // Name and both codes travel as SQLite parameters instead of being spliced into the
            // text, so quotes or other characters in them are passed as data.
            dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(124994), this.name));
            dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(125017), this.code));
            dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(125010), this.code2));
            // Only when the first statement affected a row is the same command reused for a second
            // text whose scalar result becomes id; with no affected row, id keeps its earlier
            // value.
            if (dbCommand.ExecuteNonQuery() != 0)
            {
                dbCommand.CommandText = StringTable.pao(125034) + this.tableName + StringTable.pao(125045);
                // Convert.ToInt32 accepts whatever numeric type the scalar comes back as.
                this.id = Convert.ToInt32(dbCommand.ExecuteScalar());
            }
        }
        finally
        {
            if (dbCommand != null)
            {
                dbCommand.Dispose();
            }
        }
        this.context.DbManager.Close();
    }

    public override string Code
    {
        get
        {
            return this.code;
        }
        set
        {
            // The raw value is compared before validation while the stored value is the validated
            // one, so a value that validates to the current code still causes a write.
            if (value != this.code)
            {
                this.code = DataChecker.CreateValidCode(value);
                // The update is addressed by id alone, so it reaches a stored row only after Init
                // or a load has set id.
                DbCommand dbCommand = this.context.DbManager.Open(true);
                try
                {
                    dbCommand.CommandText = StringTable.pao(125042) + this.tableName + StringTable.pao(125066) + this.id;
                    dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(125102), this.code));
                    dbCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (dbCommand != null)
                    {
                        dbCommand.Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    public override string Code2
    {
        get
        {
            return this.code2;
        }
        set
        {
            // Same compare, validate and write sequence as Code, applied to the second code field.
            if (value != this.code2)
            {
                this.code2 = DataChecker.CreateValidCode(value);
                DbCommand dbCommand = this.context.DbManager.Open(true);
                try
                {
                    dbCommand.CommandText = StringTable.pao(125095) + this.tableName + StringTable.pao(125119) + this.id;
                    dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(125122), this.code2));
                    dbCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (dbCommand != null)
                    {
                        dbCommand.Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    public override string Name
    {
        get
        {
            return this.name;
        }
        set
        {
            if (value != this.name)
            {
                // Names go through CreateValidPointName rather than CreateValidCode.
                this.name = DataChecker.CreateValidPointName(value);
                DbCommand dbCommand = this.context.DbManager.Open(true);
                try
                {
                    dbCommand.CommandText = StringTable.pao(125147) + this.tableName + StringTable.pao(125139) + this.id;
                    dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(125176), this.name));
                    dbCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (dbCommand != null)
                    {
                        dbCommand.Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    public override double East
    {
        get
        {
            return this.east;
        }
        set
        {
            // Values.IsEqual decides whether the new coordinate counts as a change; when it
            // reports equal, neither the field nor the row is touched.
            if (!Values.IsEqual(value, this.east))
            {
                this.east = value;
                DbCommand dbCommand = this.context.DbManager.Open(true);
                try
                {
                    // The number is spliced into the text with the context's NumberFormat, as in
                    // Init.
                    dbCommand.CommandText = StringTable.pao(125169) + this.tableName + StringTable.pao(125705) + this.east.ToString(this.context.NumberFormat) + StringTable.pao(125726) + this.id;
                    dbCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (dbCommand != null)
                    {
                        dbCommand.Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    public override double North
    {
        get
        {
            return this.north;
        }
        set
        {
            // Same compare-then-write sequence as East, for the north coordinate.
            if (!Values.IsEqual(value, this.north))
            {
                this.north = value;
                DbCommand dbCommand = this.context.DbManager.Open(true);
                try
                {
                    dbCommand.CommandText = StringTable.pao(125714) + this.tableName + StringTable.pao(125738) + this.north.ToString(this.context.NumberFormat) + StringTable.pao(125759) + this.id;
                    dbCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (dbCommand != null)
                    {
                        dbCommand.Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    public override double Elevation
    {
        get
        {
            return this.elevation;
        }
        set
        {
            // Same compare-then-write sequence as East, for the elevation.
            if (!Values.IsEqual(value, this.elevation))
            {
                this.elevation = value;
                DbCommand dbCommand = this.context.DbManager.Open(true);
                try
                {
                    dbCommand.CommandText = StringTable.pao(125747) + this.tableName + StringTable.pao(125771) + this.elevation.ToString(this.context.NumberFormat) + StringTable.pao(125760) + this.id;
                    dbCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (dbCommand != null)
                    {
                        dbCommand.Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Keeps the whole value unchanged; no bits are decoded from it here.
    /// </summary>
    private void SetRightFromParameter(int rights)
    {
        this.rights = rights;
    }

    /// <summary>
    /// Acts only for a stored point; afterwards id is 0, so a second call does nothing and the
    /// setters no longer address the former row.
    /// </summary>
    public override void Delete()
    {
        if (this.id > 0)
        {
            using (DbCommand dbCommand = this.context.DbManager.Open(true))
            {
                dbCommand.CommandText = StringTable.pao(125814) + this.tableName + StringTable.pao(125833) + this.id + StringTable.pao(125855);
                dbCommand.ExecuteNonQuery();
            }
            this.context.DbManager.Close();
            this.id = 0;
        }
    }

    public int Id
    {
        get
        {
            return this.id;
        }
    }

    /// <summary>
    /// Compares only database ids, so two points never stored (both id 0) compare equal, and any
    /// argument that is not a SqlMonitorPoint, including null, gives false.
    /// </summary>
    public bool Equals(MonitorPoint monitorPoint)
    {
        var other = monitorPoint as SqlMonitorPoint;
        if (other != null)
        {
            return this.id == other.Id;
        }
        return false;
    }

    /// <summary>
    /// One column list shared by Init's command and GetById's query; FromReader reads by ordinal,
    /// so the list's order must match positions 0 and 2 through 9 used there.
    /// </summary>
    public static string Columns()
    {
        return StringTable.pao(125852);
    }

    /// <summary>
    /// Returns null for num 0 or below without opening the database, and null when no row comes
    /// back; only the first row is read.
    /// </summary>
    public static SqlMonitorPoint GetById(int num, DatabaseContext context, bool flag)
    {
        SqlMonitorPoint result = null;
        if (num > 0)
        {
            DbCommand dbCommand = context.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = StringTable.pao(125857) + SqlMonitorPoint.Columns() + StringTable.pao(125881) + num;
                try
                {
                    using (DbDataReader dbDataReader = dbCommand.ExecuteReader())
                    {
                        if (dbDataReader.Read())
                        {
                            result = SqlMonitorPoint.FromReader(dbDataReader, context, flag);
                        }
                    }
                }
                catch (Exception)
                {
                    // On a read failure the manager is marked for rollback and closed before the
                    // exception is rethrown; the finally block still disposes the command.
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if (dbCommand != null)
                {
                    dbCommand.Dispose();
                }
            }
            // Reached only when the read succeeded, closing the manager opened above.
            context.DbManager.Close();
        }
        return result;
    }

    /// <summary>
    /// Expects the reader to be positioned on a row already; ordinal 1 is not read, and ordinal 8
    /// is handed on as extra.
    /// </summary>
    public static SqlMonitorPoint FromReader(DbDataReader dbDataReader, DatabaseContext context, bool flag)
    {
        if (dbDataReader == null)
        {
            return null;
        }
        int pointId = dbDataReader.GetInt32(0);
        string pointName = dbDataReader.GetString(2);
        string pointCode = dbDataReader.GetString(3);
        string pointCode2 = dbDataReader.GetString(4);
        double pointEast = dbDataReader.GetDouble(5);
        double pointNorth = dbDataReader.GetDouble(6);
        double pointElevation = dbDataReader.GetDouble(7);
        int extra = dbDataReader.GetInt32(8);
        int pointRights = dbDataReader.GetInt32(9);
        return new SqlMonitorPoint(pointId, pointName, pointCode, pointCode2, pointEast, pointNorth, pointElevation, extra, pointRights, context, flag);
    }
}
