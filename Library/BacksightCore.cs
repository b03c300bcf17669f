/*
 * Keeps one backsight point in memory and mirrors it into the cylenix_backsight table through a
 * DatabaseContext. A new point is stored by Setup, which inserts the row and takes its rowid as
 * the id; FindById and FromReader rebuild a point from a row that already exists. Each statement
 * runs on a command opened from DbManager, and the manager is closed after each statement, so no
 * connection stays open between calls. The target is kept as an id and is fetched from the factory
 * only when first read. Observations are read by this point's id, and Delete marks them before it
 * removes the row.
 */
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Helper;
using System;
using System.Data.Common;
using System.Data.SQLite;

/// <summary>
/// Backsight point stored as one row of cylenix_backsight. Every setter that changes a value writes
/// that column at once, keyed by the current id.
/// </summary>
internal class BacksightCore : SetupBacksight, IIdentifiable
{
    /// <summary>
    /// Supplies the command manager, the number format and the factory used by every statement and
    /// by the lazy target load.
    /// </summary>
    private DatabaseContext mDb;
    /// <summary>
    /// Passed unchanged to ObservationRecord.FromReader when observations are read; this class uses
    /// it for nothing else.
    /// </summary>
    protected bool readOnly = false;
    /// <summary>
    /// Row id. It is 0 until Insert reads last_insert_rowid, and Delete sets it back to 0; every
    /// update is keyed by it, and Equals and GetHashCode use it.
    /// </summary>
    private int wId;
    private int wSetupId;
    /// <summary>
    /// Loaded lazily from wTargetId by the Target getter; it stays null while the id is 0 or has
    /// not been read yet.
    /// </summary>
    private Target wTarget;
    /// <summary>
    /// Value written to target_id; it is 0 when the target is null or does not implement
    /// IIdentifiable.
    /// </summary>
    private int wTargetId;
    private Priority wCylenixType;
    private double wRefEast;
    private double wRefNorth;
    private double wRefElevation;
    private PointDimension wPointDim;
    /// <summary>
    /// Bit field stored in the property column. Bit 0 mirrors wEnabled, and the other bits are
    /// carried over as they were read.
    /// </summary>
    private int wProperty;

    private string wName = "";
    private string wCode = "";

    /// <summary>
    /// Holds the same literal that GetTableName returns, so the two must change together.
    /// </summary>
    private readonly string cTableName = "cylenix_backsight";

    private bool wEnabled = true;

    /// <summary>
    /// Builds an unsaved point with id 0 and a zero property; nothing is written until Setup is
    /// called.
    /// </summary>
    public BacksightCore(DatabaseContext db, bool writeToLoggerDb)
    {
        mDb = db;
        readOnly = writeToLoggerDb;
    }

    /// <summary>
    /// Used by FromReader for a row that already exists, so it writes nothing. Enabled comes from
    /// bit 0 of property: for example, property 5 gives Enabled true and keeps 5 as wProperty.
    /// </summary>
    public  BacksightCore(int id, int setupId, Priority cylenixType, string name, string code, double refEast, double refNorth, double refElevation, PointDimension pointDim, int targetId, int property, DatabaseContext db, bool writeToLoggerDb)
    {
        wName = "";
        wCode = "";

        mDb = db;
        readOnly = writeToLoggerDb;

        wId = id;
        wSetupId = setupId;
        wCylenixType = cylenixType;
        wName = name;
        wCode = code;

        wRefEast = refEast;
        wRefNorth = refNorth;
        wRefElevation = refElevation;
        wPointDim = pointDim;

        wTargetId = targetId;

        mUpdateEnabled(property);
    }

    /// <summary>
    /// Stores a new row. Calling it twice on one object inserts a second row and moves wId to that
    /// row.
    /// </summary>
    public void Setup(int setupId, Priority cylenixType, string name, string code, double refEast, double refNorth, double refElevation, PointDimension pointDim, bool enabled, Target target)
    {
        this.Insert(setupId, cylenixType, name, code, refEast, refNorth, refElevation, pointDim, enabled, target);
    }

    private void Insert(int setupId, Priority cylenixType, string name, string code, double refEast, double refNorth, double refElevation, PointDimension pointDim, bool enabled, Target target)
    {
        wEnabled = enabled;
        wSetupId = setupId;
        wCylenixType = cylenixType;

        // Name and code pass through DataChecker before they are stored, so the stored strings can
        // differ from the arguments.
        wName = DataChecker.CreateValidPointName(name);
        wCode = DataChecker.CreateValidCode(code);

        wRefEast = refEast;
        wRefNorth = refNorth;
        wRefElevation = refElevation;
        wPointDim = pointDim;

        // Bit 0 is set from enabled on top of the current wProperty. On an object made with the
        // short constructor wProperty is 0, so enabled true stores 1 and enabled false stores 0.
        wProperty = mGetEnabledInteger();

        wTarget = target;

        wTargetId = 0;

        // A target that does not implement IIdentifiable is kept in memory but is stored as
        // target_id 0.
        IIdentifiable targetData = wTarget as IIdentifiable;
        if (targetData != null)
            wTargetId = targetData.Id;

        DbCommand command = mDb.DbManager.Open(true);
        try
        {
            // Numbers go in as literals formatted with mDb.NumberFormat, and the enums as their
            // integer values; name and code are bound as parameters.
            command.CommandText = "insert into " + cTableName + " (setup_id,typ,east,north,elevation,point_dim,target_id,property,name,code) values("
                                + wSetupId.ToString() + ","
                                + Convert.ToInt32(cylenixType).ToString() + ","
                                + wRefEast.ToString(mDb.NumberFormat) + ","
                                + wRefNorth.ToString(mDb.NumberFormat) + ","
                                + wRefElevation.ToString(mDb.NumberFormat) + ","
                                + Convert.ToInt32(wPointDim).ToString() + ","
                                + wTargetId.ToString() + ","
                                + wProperty.ToString() + ",@name, @code)";

            command.Parameters.Add(new SQLiteParameter("@name", wName));
            command.Parameters.Add(new SQLiteParameter("@code", wCode));

            // The id is read only when a row was inserted; otherwise wId keeps its earlier value.
            // last_insert_rowid is asked on the same command, so it reports this insert.
            if (command.ExecuteNonQuery() != 0)
            {
                command.CommandText = "select last_insert_rowid()";
                wId = Convert.ToInt32(command.ExecuteScalar());
            }
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }

        // The manager is closed only after the command has been disposed.
        mDb.DbManager.Close();

    }

    /// <summary>The name of the target</summary>
    override public string Name
    {
        get
        {
            return wName;
        }
        set
        {
            // The comparison is against the stored name, which is already cleaned, so a value that
            // cleans to the current name still causes a write.
            if (wName == value)
                return;

            // The cleaned name, not the raw value, is both kept and written.
            wName = DataChecker.CreateValidPointName(value);

            DbCommand command = mDb.DbManager.Open(true);

            try
            {
                command.CommandText = "update " + cTableName + " set name=@name where id=" + wId.ToString();
                command.Parameters.Add(new SQLiteParameter("@name", wName));
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            mDb.DbManager.Close();
        }
    }

    /// <summary>The code of the target</summary>
    override public string Code
    {
        get
        {
            return wCode;
        }
        set
        {
            // As with Name, the raw value is compared with the cleaned stored code.
            if (wCode == value)
                return;

            wCode = DataChecker.CreateValidCode(value);

            DbCommand command = mDb.DbManager.Open(true);

            try
            {
                command.CommandText = "update " + cTableName + " set code=@code where id=" + wId.ToString();
                command.Parameters.Add(new SQLiteParameter("@code", wCode));
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            mDb.DbManager.Close();
        }
    }

    /// <summary>The enabled state of the target</summary>
    override public bool Enabled
    {
        get
        {
            return wEnabled;
        }
        set
        {
            if (wEnabled == value)
                return;
            wEnabled = value;
            // The integer holds the enabled state in bit 0. Other bits of the stored value are kept
            // when Enabled changes.
            mUpdateDbEnabled(mGetEnabledInteger());
        }
    }

    override public Target Target        {
        get
        {
            // The target is fetched once through the factory. While wTargetId is 0 the getter
            // returns null and tries again on each read.
            if (wTarget == null)
            {
                if (wTargetId != 0)
                    wTarget = mDb.Factory.GetTarget(wTargetId);
            }
            return wTarget;
        }
        set
        {
            // Reference comparison. Assigning null clears the link and writes target_id 0.
            if (wTarget == value)
                return;

            wTargetId = 0;
            wTarget = value;

            IIdentifiable keyAccessor = value as IIdentifiable;
            // The id is taken at assignment time. A later change of the target's own id is not
            // written to this row.
            if (keyAccessor != null)
                wTargetId = keyAccessor.Id;
            DbCommand command = mDb.DbManager.Open(true);
            try
            {
                command.CommandText = "update " + cTableName + " set target_id=" + wTargetId.ToString() + " where id=" + wId.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            mDb.DbManager.Close();
        }
    }

    /// <summary>The pointdimension of the target</summary>
    override public PointDimension PointDimension
    {
        get
        {
            return wPointDim;
        }
        set
        {
            PointDimension oldValue = wPointDim;
            PointDimension newValue = value;

            // An unchanged dimension returns before any statement runs.
            if (oldValue == newValue)
                return;

            wPointDim = value;

            DbCommand command = mDb.DbManager.Open(true);
            try
            {
                // The enum is stored as its integer value.
                command.CommandText = "update " + cTableName + " set point_dim=" + Convert.ToInt32(wPointDim).ToString() + " where id=" + wId.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            mDb.DbManager.Close();
        }
    }

    override public double RefEast
    {
        get
        {
            return wRefEast;
        }
        set
        {
            // Values.IsEqual decides whether to write. A new value that it treats as equal is
            // dropped, and the old value stays in memory and in the row.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, wRefEast))
                return;

            wRefEast = value;
            DbCommand command = mDb.DbManager.Open(true);
            try
            {
                command.CommandText = "update " + cTableName + " set east=" + wRefEast.ToString(mDb.NumberFormat) + " where id=" + wId.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            mDb.DbManager.Close();
        }
    }

    override public double RefNorth
    {
        get
        {
            return wRefNorth;
        }
        set
        {
            // Same tolerance rule as RefEast.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, wRefNorth))
                return;

            wRefNorth = value;
            DbCommand command = mDb.DbManager.Open(true);
            try
            {
                command.CommandText = "update " + cTableName + " set north=" + wRefNorth.ToString(mDb.NumberFormat) + " where id=" + wId.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            mDb.DbManager.Close();
        }
    }

    override public double RefElevation
    {
        get
        {
            return wRefElevation;
        }
        set
        {
            // Same tolerance rule as RefEast.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, wRefElevation))
                return;

            wRefElevation = value;
            DbCommand command = mDb.DbManager.Open(true);
            try
            {
                command.CommandText = "update " + cTableName + " set elevation=" + wRefElevation.ToString(mDb.NumberFormat) + " where id=" + wId.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }
            mDb.DbManager.Close();
        }
    }

    /// <summary>
    /// Return the observations to this target
    /// </summary>
    override public System.Collections.Generic.List<Observation> GetObservations()
    {
        System.Collections.Generic.List<Observation> observations = new System.Collections.Generic.List<Observation>();

        DbCommand command = mDb.DbManager.Open(true);
        try
        {
            // Observations are matched on target_id against this backsight's own id, not
            // wTargetId, and only those in state Normal are returned. If none match, the list is
            // empty.
            command.CommandText = "select * from " + ObservationRecord.GetTableName() + " where target_id=" + wId.ToString()
                                + " and state= " + Convert.ToInt32(ChannelMode.Normal).ToString();
            using (System.Data.Common.DbDataReader data = command.ExecuteReader())
            {
                while (data.Read())
                    observations.Add(ObservationRecord.FromReader(data, mDb, readOnly));
            }
        }
        catch (Exception)
        {
            // On any failure the manager is flagged for rollback and closed before the exception
            // is rethrown; the finally block then disposes the command.
            mDb.DbManager.RollBack = true;
            mDb.DbManager.Close();
            throw;
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }
        mDb.DbManager.Close();
        return observations;
    }

    /// <summary>
    /// Both statements run on one command while wId still holds the row id. Observations still in
    /// state Normal are marked UserDeleted rather than removed, and observations in any other state
    /// are left as they are.
    /// </summary>
    override public void Delete()
    {
        DbCommand command = mDb.DbManager.Open(true);
        try
        {
            // mark the observations as user deleted
            command.CommandText = "update cylenix_observation set state= " + Convert.ToInt32(ChannelMode.UserDeleted).ToString()
                                + " where target_id=" + wId.ToString()
                                + " and state= " + Convert.ToInt32(ChannelMode.Normal).ToString();
            command.ExecuteNonQuery();

            command.CommandText = "delete from " + cTableName + " where id=" + wId.ToString();
            command.ExecuteNonQuery();
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }
        mDb.DbManager.Close();

        // After this the object has id 0, so later setters update by id 0, and Equals treats it
        // like any other unsaved point.
        wId = 0;
    }

    /// <summary>
    /// Takes a stored property value as it is and derives Enabled from bit 0.
    /// </summary>
    private void mUpdateEnabled(int value)
    {
        wEnabled = mConvertIntEnabledValue(value, 0);
        wProperty = value;
    }

    /// <summary>
    /// Starts from wProperty so that the other bits survive. For example, 6 (binary 110) with
    /// Enabled true gives 7, and with Enabled false it stays 6.
    /// </summary>
    private int mGetEnabledInteger()
    {
        int result = wProperty;
        mConvertBoolEnabledToInt(ref result, wEnabled, 0);
        return result;
    }

    private void mUpdateDbEnabled(int value)
    {
        // No write happens when the integer is unchanged.
        if (wProperty == value)
            return;

        wProperty = value;

        DbCommand command = mDb.DbManager.Open(true);
        try
        {
            command.CommandText = "update " + cTableName + " set property=" + wProperty.ToString() + " where id=" + wId.ToString();
            command.ExecuteNonQuery();
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }
        mDb.DbManager.Close();
    }

    /// <summary>
    /// Tests one bit: at position 0, the value 5 gives true and 4 gives false.
    /// </summary>
    private bool mConvertIntEnabledValue(int enabledValue, int positionIndex)
    {
        return (enabledValue & (1 << positionIndex)) != 0;
    }

    /// <summary>
    /// Sets or clears one bit and leaves the rest unchanged.
    /// </summary>
    private void mConvertBoolEnabledToInt(ref int enabledInt, bool enabledBool, int positionIndex)
    {
        if (enabledBool)
            enabledInt = enabledInt | (1 << positionIndex);
        else
            enabledInt = enabledInt & ~(1 << positionIndex);
    }

    /// <summary>
    /// Two points are equal when their ids match, so any two unsaved points with id 0 compare
    /// equal. Objects of other types are never equal.
    /// </summary>
    override public bool Equals(object obj)
    {
        BacksightCore other = obj as BacksightCore;

        if (other != null)
            return (other.Id == Id);

        return false;
    }

    /// <summary>
    /// Uses the id, as Equals does. Because Setup and Delete change the id, a point already in a
    /// hash-based collection is not found again after either call.
    /// </summary>
    override public int GetHashCode()
    {
        return wId;
    }

    public int Id
    {
        get
        {
            return wId;
        }
    }

    public static string GetTableName()
    {
        return "cylenix_backsight";
    }

    /// <summary>
    /// Reads by ordinal, so columns 0 to 10 must come in the order of FindById's select list: id,
    /// setup_id, typ, name, code, east, north, elevation, point_dim, target_id, property. A null
    /// reader gives null.
    /// </summary>
    public static BacksightCore FromReader(System.Data.Common.DbDataReader data, DatabaseContext db, bool writeToLoggerDb)
    {
        if ( data != null )
        {
            int id = data.GetInt32(0);
            int setupId = data.GetInt32(1);

            // Enum.ToObject also accepts integers that match no defined member, so an unknown typ
            // or point_dim is kept as its number.
            Priority gedotype = (Priority)Enum.ToObject(typeof(Priority), data.GetInt32(2));
            string name = data.GetString(3);
            string code = data.GetString(4);

            double refEast = data.GetDouble(5);
            double refNorth = data.GetDouble(6);
            double refElevation = data.GetDouble(7);

            PointDimension pointDim = (PointDimension)Enum.ToObject(typeof(PointDimension), data.GetInt32(8));
            int targetId = data.GetInt32(9);
            int property = data.GetInt32(10);
            return new BacksightCore(id, setupId, gedotype, name, code, refEast, refNorth, refElevation, pointDim, targetId, property, db, writeToLoggerDb);
        }

        return null;
    }

    /// <summary>
    /// An id of 0 or less returns null without a query, and an id with no row also gives null. On
    /// failure the manager is flagged for rollback and closed, and the exception is rethrown.
    /// </summary>
    public static BacksightCore FindById(int id, DatabaseContext db, bool writeToLoggerDb)
    {
        BacksightCore backsight = null;
        if (id <= 0)
            return backsight;

        DbCommand command = db.DbManager.Open(true);
        try
        {
            command.CommandText = "select id,setup_id,typ,name,code,east,north,elevation,point_dim,target_id,property from " + GetTableName() + " where id=" + id.ToString();
            using (System.Data.Common.DbDataReader data = command.ExecuteReader())
            {
                if (data.Read())
                    backsight = FromReader(data, db, writeToLoggerDb);
            }
        }
        catch (Exception)
        {
            db.DbManager.RollBack = true;
            db.DbManager.Close();
            throw;
        }
        finally
        {
            if (command != null)
                command.Dispose();
        }
        db.DbManager.Close();
        return backsight;
    }
}
