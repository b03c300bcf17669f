/*
 * Keeps one topographic point of a result line as a row of a SQLite table, holding a copy of each
 * column in fields so that getters never touch the database. Each setter writes a changed value
 * straight to that row, keyed by the row id. Init inserts a new row and takes the highest id in
 * the table as its own. FindById and FromReader rebuild an instance from a stored row, and Delete
 * removes it. Every operation gets a command from the context's DbManager and then calls Close on
 * it; failures in Delete and FindById first set the manager's RollBack flag.
 */
using System;
using System.Data.SQLite;
using System.Runtime.CompilerServices;
using System.Text;
using AlneLor.Conversions;
using AlneLor.Data.CylenixRec;
using AlneLor.TalvoDor;

internal class StoredTopoPoint : ResultLineTopoPoint, IIdentifiable
{
    #region Fields
    /// <summary>
    /// Row id in the result table, which every UPDATE and DELETE is keyed on; it is 0 on a
    /// context-only instance until Init succeeds, and it goes back to 0 after Delete.
    /// </summary>
    protected int pointId;
    private DatabaseContext databaseContext;
    /// <summary>
    /// Exposed through Name and written to point_name; Init fills it from its n argument, and
    /// FromReader fills it from column 2.
    /// </summary>
    protected string nameValue;
    protected string codeValue;
    /// <summary>
    /// Exposed through LineName and written to line_name; Init fills it from its p argument, and
    /// FromReader fills it from column 4.
    /// </summary>
    protected string lineLabel;
    protected double chainageValue;
    protected double globalChainageValue;
    protected double eastValue;
    protected double northValue;
    protected double elevationValue;
    protected double deltaElevationValue;
    protected double deltaLateralValue;
    protected DateTime dateValue;
    /// <summary>
    /// Comes from column 13 when a row is loaded, and is always 0 when Init inserts a row, because
    /// the parameterless Calculatable returns 0.
    /// </summary>
    protected int sequence;
    /// <summary>
    /// Used by every instance query, whereas FindById names T_RESULT_LINE directly, so a subclass
    /// that changes this field does not change the table that FindById reads.
    /// </summary>
    protected string tableName = EtablesConstants.T_RESULT_LINE;
    #endregion

    #region Constructors
    /// <summary>
    /// Leaves all values at their defaults and pointId at 0; Init then inserts the row and fills
    /// the fields.
    /// </summary>
    public StoredTopoPoint(DatabaseContext rdbr)
    {
        databaseContext = rdbr;
    }
    /// <summary>
    /// Builds an instance from values that are already stored, without touching the database; the
    /// argument order follows the column order that FromReader reads.
    /// </summary>
    public StoredTopoPoint(int line_id, int point_id, string line_name, string code, string point_name, double chainage, double glob_chainage, double east, double north, double elevation, double delta_l, double delta_h, DateTime timestamp, int points, DatabaseContext rdbr)
    {
        tableName = EtablesConstants.T_RESULT_LINE;
        databaseContext = rdbr;

        // pointId takes the first argument. FromReader passes column 0, the row id, here.
        this.pointId = line_id;
        this.nameValue = line_name;
        this.codeValue = code;
        this.lineLabel = point_name;
        this.chainageValue = chainage;
        this.globalChainageValue = glob_chainage;
        this.eastValue = east;
        this.northValue = north;
        this.elevationValue = elevation;
        this.deltaElevationValue = delta_h;
        this.deltaLateralValue = delta_l;
        this.dateValue = timestamp;
        // Stores the loaded point count as sequence.
        Calculatable(points);
    }
    #endregion

    #region Public Properties
    public override string LineName
    {
        get
        {
            return this.lineLabel;
        }
        set
        {
            // Assigning a value equal to the current one does no database work; the string
            // comparison also handles null on either side.
            if (value != this.lineLabel)
            {
                this.lineLabel = value;
                // This Open is paired with the Close below, which runs only after the command has
                // been disposed and only if the UPDATE did not throw; the field already holds the
                // new value before the write.
                System.Data.Common.DbCommand dbcmd = this.databaseContext.DbManager.Open(true);
                try
                {
                    // The text goes in as a parameter, while the id is put into the SQL text as a
                    // number.
                    dbcmd.CommandText = "UPDATE " + tableName + " SET line_name=@LineName WHERE id=" + pointId.ToString();
                    dbcmd.Parameters.Add(new SQLiteParameter("@LineName", lineLabel));
                    dbcmd.ExecuteNonQuery();
                }
                finally
                {
                    dbcmd?.Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
    }
    public override string Code
    {
        get
        {
            return this.codeValue;
        }
        set
        {
            if (value != this.codeValue)
            {
                this.codeValue = value;
                System.Data.Common.DbCommand dbcmd = this.databaseContext.DbManager.Open(true);
                try
                {
                    dbcmd.CommandText = "UPDATE " + tableName + " SET code=@Code WHERE id=" + pointId.ToString();
                    dbcmd.Parameters.Add(new SQLiteParameter("@Code", codeValue));
                    dbcmd.ExecuteNonQuery();
                }
                finally
                {
                    dbcmd?.Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
    }
    public override DateTime Date
    {
        // There is no setter, so the timestamp changes only through Init or when a row is loaded.
        get { return dateValue; }
    }
    public override double DeltaLateral
    {
        get
        {
            return deltaLateralValue;
        }
        set
        {
            // Doubles are compared with TalvoDor's tolerance. A change smaller than that tolerance
            // is neither stored in the field nor written to the row.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, deltaLateralValue))
            {
                deltaLateralValue = value;
                System.Data.Common.DbCommand dbcmd = this.databaseContext.DbManager.Open(true);
                try
                {
                    // The double is written as a literal formatted with the context's NumberFormat
                    // rather than the thread culture, so the SQL text depends on that format
                    // provider.
                    dbcmd.CommandText = "UPDATE " + tableName + " SET delta_l=" + deltaLateralValue.ToString(databaseContext.NumberFormat) + " WHERE id=" + pointId.ToString();
                    dbcmd.ExecuteNonQuery();
                }
                finally
                {
                    dbcmd?.Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
    }
    public override double DeltaElevation
    {
        get
        {
            return deltaElevationValue;
        }
        set
        {
            // Uses the same tolerance rule as DeltaLateral: a change within TalvoDor's tolerance
            // leaves both the field and the delta_h column as they are.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, deltaElevationValue))
            {
                deltaElevationValue = value;
                System.Data.Common.DbCommand dbcmd = this.databaseContext.DbManager.Open(true);
                try
                {
                    dbcmd.CommandText = "UPDATE " + tableName + " SET delta_h=" + deltaElevationValue.ToString(databaseContext.NumberFormat) + " WHERE id=" + pointId.ToString();
                    dbcmd.ExecuteNonQuery();
                }
                finally
                {
                    dbcmd?.Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
    }
    #endregion

    #region Public Methods
    public override void Init(ResultLine l, string n, string c, string p, double aChainage, double aGlobChainage, double aEast, double aNorth, double aElevation, double aDeltaL, double aDeltaH, DateTime t)
    {
        // The public override only forwards to the private InitInternal.
        InitInternal(l, n, c, p, aChainage, aGlobChainage, aEast, aNorth, aElevation, aDeltaL, aDeltaH, t);
    }
    private void InitInternal(ResultLine l, string n, string c, string p, double aChainage, double aGlobChainage, double aEast, double aNorth, double aElevation, double aDeltaL, double aDeltaH, DateTime t)
    {
        // The line id stays 0 when l is null or does not implement IIdentifiable, because the
        // pattern match fails in both cases.
        int tlp_id = 0;
        // Calculatable() returns 0, so every row inserted here stores 0 in the point count column.
        sequence = Calculatable();
        if (l is IIdentifiable identifiable)
        {
            tlp_id = identifiable.Id;
        }
        System.Data.Common.DbCommand dbcmd = databaseContext.DbManager.Open(true);
        try
        {
            // Values line up with GetTableName's column order. For example, with l.Id 7, chainage
            // 12.5 and a NumberFormat that uses a dot, the text begins "VALUES(7, @Line, @Code,
            // @Point,12.5," and ends with the timestamp and then 0.
            dbcmd.CommandText = "INSERT INTO " + tableName + " (" + GetTableName() + ") VALUES(" + tlp_id.ToString() + ", @Line, @Code, @Point,"
                + aChainage.ToString(databaseContext.NumberFormat) + "," + aGlobChainage.ToString(databaseContext.NumberFormat) + "," + aEast.ToString(databaseContext.NumberFormat) + "," + aNorth.ToString(databaseContext.NumberFormat) + "," + aElevation.ToString(databaseContext.NumberFormat)
                + "," + aDeltaL.ToString(databaseContext.NumberFormat) + "," + aDeltaH.ToString(databaseContext.NumberFormat) + "," + TimestampConverter.ToLongDB(t).ToString()
                + "," + sequence.ToString() + ")";
            dbcmd.Parameters.Add(new SQLiteParameter("@Line", n));
            dbcmd.Parameters.Add(new SQLiteParameter("@Code", c));
            dbcmd.Parameters.Add(new SQLiteParameter("@Point", p));
            // The new id and all the fields are taken over only when the INSERT reports an
            // affected row; otherwise the instance keeps its previous values and id.
            if (dbcmd.ExecuteNonQuery() != 0)
            {
                // The largest id in the table is taken as this row's id, which holds only if no
                // row with a larger id is inserted between these two commands.
                dbcmd.CommandText = "SELECT id FROM " + tableName + " ORDER BY id DESC LIMIT 1";
                object obj = dbcmd.ExecuteScalar();
                // A NULL result gives an id of 0, which is the same state as before Init.
                pointId = obj is System.DBNull ? 0 : Convert.ToInt32(obj);
                nameValue = n;
                codeValue = c;
                lineLabel = p;
                chainageValue = aChainage;
                globalChainageValue = aGlobChainage;
                eastValue = aEast;
                northValue = aNorth;
                elevationValue = aElevation;
                deltaLateralValue = aDeltaL;
                deltaElevationValue = aDeltaH;
                dateValue = t;
            }
            // Close is inside the try, so it runs after both commands succeed or after an insert
            // that affected no rows, but not when a command throws.
            databaseContext.DbManager.Close();
        }
        finally
        {
            dbcmd?.Dispose();
        }
    }

    public override void Delete()
    {
        // The using block disposes the command before the Close on the success path below.
        using (System.Data.Common.DbCommand dbcmd = databaseContext.DbManager.Open(true))
        {
            try
            {
                dbcmd.CommandText = "DELETE FROM " + tableName + " WHERE id=" + pointId.ToString();
                dbcmd.ExecuteNonQuery();
                // After this the Id is 0, so Equals matches this point with any other deleted
                // point or any point not yet inserted.
                pointId = 0;
            }
            catch (Exception)
            {
                // On failure the manager is marked for rollback and closed before the exception is
                // rethrown; the using block still disposes the command, and the Close after the
                // block is skipped.
                databaseContext.DbManager.RollBack = true;
                databaseContext.DbManager.Close();
                throw;
            }
        }
        databaseContext.DbManager.Close();
    }
    public override string Name
    {
        get
        {
            return nameValue;
        }
        set
        {
            if (value != nameValue)
            {
                nameValue = value;
                System.Data.Common.DbCommand dbcmd = this.databaseContext.DbManager.Open(true);
                try
                {
                    // Name writes nameValue to the point_name column, while LineName writes
                    // lineLabel to line_name.
                    dbcmd.CommandText = "UPDATE " + tableName + " SET point_name=@PointName WHERE id=" + pointId.ToString();
                    dbcmd.Parameters.Add(new SQLiteParameter("@PointName", nameValue));
                    dbcmd.ExecuteNonQuery();
                }
                finally
                {
                    dbcmd?.Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
    }
    public override double Chainage
    {
        get
        {
            return chainageValue;
        }
        set
        {
            // A change within TalvoDor's tolerance is ignored here too, so chainage is only stored
            // when it differs by more than that tolerance.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, chainageValue))
            {
                chainageValue = value;
                System.Data.Common.DbCommand dbcmd = this.databaseContext.DbManager.Open(true);
                try
                {
                    dbcmd.CommandText = "UPDATE " + tableName + " SET chainage=" + chainageValue.ToString(databaseContext.NumberFormat) + " WHERE id=" + pointId.ToString();
                    dbcmd.ExecuteNonQuery();
                }
                finally
                {
                    dbcmd?.Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
    }
    public override double GlobalChainage
    {
        get
        {
            return globalChainageValue;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, globalChainageValue))
            {
                globalChainageValue = value;
                System.Data.Common.DbCommand dbcmd = this.databaseContext.DbManager.Open(true);
                try
                {
                    dbcmd.CommandText = "UPDATE " + tableName + " SET glob_chainage=" + globalChainageValue.ToString(databaseContext.NumberFormat) + " WHERE id=" + pointId.ToString();
                    dbcmd.ExecuteNonQuery();
                }
                finally
                {
                    dbcmd?.Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
    }
    public override double East
    {
        get
        {
            return eastValue;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, eastValue))
            {
                eastValue = value;
                System.Data.Common.DbCommand dbcmd = this.databaseContext.DbManager.Open(true);
                try
                {
                    dbcmd.CommandText = "UPDATE " + tableName + " SET east=" + eastValue.ToString(databaseContext.NumberFormat) + " WHERE id=" + pointId.ToString();
                    dbcmd.ExecuteNonQuery();
                }
                finally
                {
                    dbcmd?.Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
    }
    public override double North
    {
        get
        {
            return northValue;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, northValue))
            {
                northValue = value;
                System.Data.Common.DbCommand dbcmd = this.databaseContext.DbManager.Open(true);
                try
                {
                    dbcmd.CommandText = "UPDATE " + tableName + " SET north=" + northValue.ToString(databaseContext.NumberFormat) + " WHERE id=" + pointId.ToString();
                    dbcmd.ExecuteNonQuery();
                }
                finally
                {
                    dbcmd?.Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
    }
    public override double Elevation
    {
        get
        {
            return elevationValue;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, elevationValue))
            {
                elevationValue = value;
                System.Data.Common.DbCommand dbcmd = this.databaseContext.DbManager.Open(true);
                try
                {
                    dbcmd.CommandText = "UPDATE " + tableName + " SET elevation=" + elevationValue.ToString(databaseContext.NumberFormat) + " WHERE id=" + pointId.ToString();
                    dbcmd.ExecuteNonQuery();
                }
                finally
                {
                    dbcmd?.Dispose();
                }
                databaseContext.DbManager.Close();
            }
        }
    }
    #endregion

    #region Topo point values
    /// <summary>
    /// Called by the loading constructor to keep the point count read from column 13.
    /// </summary>
    private void Calculatable(int v)
    {
        sequence = v;
    }

    /// <summary>
    /// Always returns 0; InitInternal stores this as the new row's point count.
    /// </summary>
    private int Calculatable()
    {
        return 0;
    }
    #endregion

    #region Public override
    /// <summary>
    /// Equality depends only on the row id: two instances with different coordinates are equal if
    /// they share an id, and anything that is not a StoredTopoPoint is never equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj is StoredTopoPoint iRL)
            return iRL.Id == pointId;
        return false;
    }
    #endregion

    #region IDatabaseActionFindById Members
    public int Id
    {
        get
        {
            return pointId;
        }
    }
    #endregion

    #region IResultRecorder
    /// <summary>
    /// Despite its name, this returns the ordered column list shared by INSERT and SELECT.
    /// FromReader reads the row id at index 0 and these columns at 1 to 13 in this same order, so
    /// the three must change together.
    /// </summary>
    public static string GetTableName()
    {
        // In INSERT, STR_POINT_NAME receives Init's n and STR_NAME receives its p; FromReader
        // reads them back at indexes 2 and 4 into nameValue and lineLabel.
        return EtablesConstants.STR_LINE_ID + ", " + EtablesConstants.STR_POINT_NAME + ", " + EtablesConstants.STR_CODE + ", " + EtablesConstants.STR_NAME + ", " + EtablesConstants.STR_CHAINAGE + ", "
            + EtablesConstants.STR_GLEB_CHAINAGE + ", " + EtablesConstants.STR_EAST + ", " + EtablesConstants.STR_NORTH + ", " + EtablesConstants.STR_ELEVATION + ", " + EtablesConstants.STR_DL + ", "
            + EtablesConstants.STR_DH + ", " + EtablesConstants.STR_TIMESTAMP + ", " + EtablesConstants.STR_POINT_COUNT;
    }
    /// <summary>
    /// Returns null without opening a command when id is zero or negative, and also when no row has
    /// that id.
    /// </summary>
    public static StoredTopoPoint FindById(int id, DatabaseContext aResultDBRefs, bool criticalLoading)
    {
        StoredTopoPoint retVal = null;
        if (id > 0)
        {
            System.Data.Common.DbCommand dbcmd = aResultDBRefs.DbManager.Open(true);
            try
            {

                // Prefixing id makes it column 0, which shifts GetTableName's columns to indexes 1
                // to 13 as FromReader expects.
                dbcmd.CommandText = "SELECT id, " + GetTableName() + " FROM " + EtablesConstants.T_RESULT_LINE + " WHERE id=" + id.ToString();
                try
                {
                    using (System.Data.Common.DbDataReader dr = dbcmd.ExecuteReader())
                    {
                        // Only the first matching row is read.
                        if (dr.Read())
                            retVal = FromReader(dr, aResultDBRefs, criticalLoading);
                    }
                }
                catch (Exception)
                {
                    // A failure while reading marks the manager for rollback and closes it before
                    // rethrowing; the finally block still disposes the command.
                    aResultDBRefs.DbManager.RollBack = true;
                    aResultDBRefs.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                dbcmd?.Dispose();
            }
            // Close also runs when no row was found and retVal stays null.
            aResultDBRefs.DbManager.Close();
        }
        return retVal;
    }
    /// <summary>
    /// Expects a reader positioned on a row selected with id and GetTableName's column list. A null reader
    /// gives null. A NULL in any column makes the typed Get calls throw.
    /// </summary>
    public static StoredTopoPoint FromReader(System.Data.Common.DbDataReader dataReader, DatabaseContext aResultDBRefs, bool criticalLoading)
    {
        // Column 0 becomes pointId, column 12 is read as the 64-bit value that Init writes through
        // ToLongDB, and column 13 becomes sequence.
        if (dataReader != null)
            return new StoredTopoPoint(dataReader.GetInt32(0), dataReader.GetInt32(1),
                dataReader.GetString(2), dataReader.GetString(3)
                , dataReader.GetString(4), dataReader.GetDouble(5), dataReader.GetDouble(6), dataReader.GetDouble(7)
                , dataReader.GetDouble(8), dataReader.GetDouble(9), dataReader.GetDouble(10), dataReader.GetDouble(11)
                , TimestampConverter.ConvertTimeStamp(dataReader.GetInt64(12)), dataReader.GetInt32(13), aResultDBRefs);
        return null;
    }
    #endregion
}
