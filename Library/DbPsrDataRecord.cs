/*
 * Backs a PSR data record with a row in an SQLite table. It keeps each value in a field and writes
 * it through to the database whenever a setter changes it. Init creates the row by inserting all
 * values and then reading back the generated id. Every later setter and Delete addresses the row
 * by that id, so Init must run before them. FromReader turns stored rows into objects through the
 * full constructor, which writes nothing back. Each database step opens a command from the
 * context's DbManager and calls Close afterwards.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Specials.Psr;
using AlneLor.Data.Undo.Ado;

internal partial class DbPsrDataRecord : PsrDataRecord, IIdentifiable
{
    private DatabaseContext mDatabaseContext;
    /// <summary>
    /// Set from the undoable flag. An undo stack is created only when it is true, and SaveFlags
    /// pushes undo statements only in that case.
    /// </summary>
    protected bool isPersistent;
    protected DbUndoStack undoStack;
    /// <summary>
    /// Row id in the table and the key for every UPDATE and DELETE. It stays 0 until InitInternal
    /// inserts the row or the full constructor supplies it.
    /// </summary>
    private int mId;
    private int mFlags;
    private string mName;

    private double mChainage;
    private double mGlobalChainage;
    private double mDeltaHeight;
    private double mDeltaLateral;
    private double mDeltaCant;
    private double mGauge;
    private VorsysPointType mPointType;
    private string mTableName = TABLE;

    public DbPsrDataRecord(bool undoable, DatabaseContext databaseContext)
    {
        mDatabaseContext = databaseContext;
        isPersistent = undoable;
        if (undoable)
        {
            undoStack = new DbUndoStack(mDatabaseContext.DbManager);
        }
        Init();
    }

    /// <summary>
    /// Rebuilds a record from stored column values. Fields are assigned directly rather than
    /// through the setters, so no UPDATE statements run.
    /// </summary>
    public DbPsrDataRecord(int id, int jobId, string name, double chainage, double globalChainage, double deltaHeight, double deltaLateral,
        double deltaCant, double gauge, VorsysPointType pointType, int flags, bool undoable, DatabaseContext databaseContext) : this(undoable, databaseContext)
    {
        mId = id;
        mName = name;
        mChainage = chainage;
        mGlobalChainage = globalChainage;
        mDeltaHeight = deltaHeight;
        mDeltaLateral = deltaLateral;
        mDeltaCant = deltaCant;
        mGauge = gauge;
        mPointType = pointType;
        SetFlags(flags);
    }

    private void Init()
    {
        mId = 0;
    }

    public override string Name
    {
        get => mName;
        set
        {
            // An unchanged name is skipped, so no write happens. The field is assigned before the
            // UPDATE, so the object already holds the new value even if the statement then throws.
            if (value == mName) return;
            mName = value;
            using (var command = mDatabaseContext.DbManager.Open(true))
            {
                // The name is bound as the @recordName parameter rather than concatenated, so
                // quotes or other characters in it do not change the SQL text.
                command.CommandText = CommandUpdate + mTableName + CommandUpdateName + CommandWhereId + mId;
                command.Parameters.Add(
                    new SQLiteParameter("@recordName", mName));
                command.ExecuteNonQuery();
            }
            mDatabaseContext.DbManager.Close();
        }
    }

    public override double Chainage
    {
        get => mChainage;
        set
        {
            // Doubles are compared with Values.IsEqual instead of ==. A value that IsEqual counts
            // as equal to the stored one changes neither the field nor the row.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, mChainage)) return;
            mChainage = value;
            using (var command = mDatabaseContext.DbManager.Open(true))
            {
                // The number goes straight into the SQL text, formatted with the context's
                // NumberFormat. The same formatting is used for the insert in InitInternal,
                // independent of the thread's culture.
                command.CommandText = CommandUpdate + mTableName + CommandUpdateChainage + CommandWhereValue +
                                      mChainage.ToString(mDatabaseContext.NumberFormat) + CommandWhereId + mId;
                command.ExecuteNonQuery();
            }
            mDatabaseContext.DbManager.Close();
        }
    }

    public override double GlobalChainage
    {
        get => mGlobalChainage;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, mGlobalChainage)) return;
            mGlobalChainage = value;
            using (var command = mDatabaseContext.DbManager.Open(true))
            {
                command.CommandText = CommandUpdate + mTableName + CommandUpdateGlobalChainage + CommandWhereValue +
                                      mGlobalChainage.ToString(mDatabaseContext.NumberFormat) + CommandWhereId + mId;
                command.ExecuteNonQuery();
            }
            mDatabaseContext.DbManager.Close();
        }
    }

    public override double DeltaHeight
    {
        get => mDeltaHeight;
        set
        {
            // Same pattern as Chainage: return on IsEqual, store the field, then issue a
            // single-column UPDATE keyed by mId.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, mDeltaHeight)) return;
            mDeltaHeight = value;
            using (var command = mDatabaseContext.DbManager.Open(true))
            {
                command.CommandText = CommandUpdate + mTableName + CommandUpdateDeltaHeight + CommandWhereValue +
                                      mDeltaHeight.ToString(mDatabaseContext.NumberFormat) + CommandWhereId + mId;
                command.ExecuteNonQuery();
            }
            mDatabaseContext.DbManager.Close();
        }
    }

    public override double DeltaLateral
    {
        get => mDeltaLateral;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, mDeltaLateral)) return;
            mDeltaLateral = value;
            using (var command = mDatabaseContext.DbManager.Open(true))
            {
                command.CommandText = CommandUpdate + mTableName + CommandUpdateDeltaLateral + CommandWhereValue +
                                      mDeltaLateral.ToString(mDatabaseContext.NumberFormat) + CommandWhereId + mId;
                command.ExecuteNonQuery();
            }
            mDatabaseContext.DbManager.Close();
        }
    }
    
    public override double DeltaCant
    {
        get => mDeltaCant;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, mDeltaCant)) return;
            mDeltaCant = value;
            using (var command = mDatabaseContext.DbManager.Open(true))
            {
                command.CommandText = CommandUpdate + mTableName + CommandUpdateDeltaCant + CommandWhereValue +
                                      mDeltaCant.ToString(mDatabaseContext.NumberFormat) + CommandWhereId + mId;
                command.ExecuteNonQuery();
            }
            mDatabaseContext.DbManager.Close();
        }
    }

    public override double Gauge
    {
        get => mGauge;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, mGauge))
            {
                return;
            }
            mGauge = value;
            using (var command = mDatabaseContext.DbManager.Open(true))
            {
                command.CommandText = CommandUpdate + mTableName + CommandUpdateGauge + CommandWhereValue +
                                      mGauge.ToString(mDatabaseContext.NumberFormat) + CommandWhereId + mId;
                command.ExecuteNonQuery();
            }
            mDatabaseContext.DbManager.Close();
        }
    }

    public override VorsysPointType PointType
    {
        get => mPointType;
        set
        {
            // Enum values are compared exactly. The point type is written as its underlying
            // integer via Convert.ToInt32, the form that FromReader turns back into the enum.
            if (value == mPointType) return;
            mPointType = value;
            using (var command = mDatabaseContext.DbManager.Open(true))
            {
                command.CommandText = CommandUpdate + mTableName + CommandUpdatePointType + CommandWhereValue +
                                      Convert.ToInt32(mPointType) + CommandWhereId + mId;
                command.ExecuteNonQuery();
            }
            mDatabaseContext.DbManager.Close();
        }
    }

    public override void Init(PsrJob job, string name, double chainage, double globalChainage, double deltaHeight, double deltaLateral,
        double deltaCant, double gauge, VorsysPointType pointType)
    {
        InitInternal(job, name, chainage, globalChainage, deltaHeight, deltaLateral, deltaCant, gauge, pointType);
    }

    private void InitInternal(PsrJob job, string name, double chainage, double globalChainage, double deltaHeight, double deltaLateral,
        double deltaCant, double gauge, VorsysPointType pointType)
    {
        // A job that does not implement IIdentifiable, including null, is stored with job id 0.
        var jobId = 0;
        if (job is IIdentifiable identifiable)
        {
            jobId = identifiable.Id;
        }
        // Fields are assigned directly, not through the setters, so no UPDATE runs against a row
        // that does not exist yet.
        mName = name;
        mChainage = chainage;
        mGlobalChainage = globalChainage;
        mDeltaHeight = deltaHeight;
        mDeltaLateral = deltaLateral;
        mDeltaCant = deltaCant;
        mGauge = gauge;
        mPointType = pointType;
        // BuildFlags returns 0, so a newly inserted row starts with all flag bits cleared.
        mFlags = BuildFlags();
        using (var command = mDatabaseContext.DbManager.Open(true))
        {
            // The VALUES list is positional. Job id, name, the six doubles, point type and flags
            // must appear in the same order as the column names GetTableName emits. Only the name
            // is a parameter; the numbers are formatted into the text.
            command.CommandText = CommandInsert + mTableName + @"(" + GetTableName() + @") VALUES (" + 
                                   jobId.ToString() + @", " +
                                   @"@recordName" + @", " +
                                   Chainage.ToString(mDatabaseContext.NumberFormat) + @", " +
                                   GlobalChainage.ToString(mDatabaseContext.NumberFormat) + @", " +
                                   DeltaHeight.ToString(mDatabaseContext.NumberFormat) + @", " +
                                   DeltaLateral.ToString(mDatabaseContext.NumberFormat) + @", " +
                                   DeltaCant.ToString(mDatabaseContext.NumberFormat) + @", " +
                                   Gauge.ToString(mDatabaseContext.NumberFormat) + @", " +
                                   Convert.ToInt32(mPointType) + @", " +
                                   mFlags.ToString() + @")";
            command.Parameters.Add(
                new SQLiteParameter("@recordName", mName));
            command.ExecuteNonQuery();
            // Reuses the same command to fetch the identity generated by the insert, so that mId
            // refers to the row just written.
            command.CommandText = CommandSelectLastInsertedIdentity + mTableName;
            mId = Convert.ToInt32(command.ExecuteScalar());
        }
        mDatabaseContext.DbManager.Close();
    }

    public override void Delete()
    {
        using (var command = mDatabaseContext.DbManager.Open(true))
        {
            // Removes only the row with this id. The field values remain in the object.
            command.CommandText = CommandDeleteFrom + TABLE + CommandWhereId + mId;
            command.ExecuteNonQuery();
        }
        mDatabaseContext.DbManager.Close();
    }

    public int Id => mId;

    private void SetFlags(int flags)
    {
        mFlags = flags;
    }

    private int BuildFlags()
    {
        return 0;
    }

    /// <summary>
    /// Returns early if the flag word is unchanged. For an undoable record it first pushes an
    /// UPDATE that restores the old value onto the undo stack. It then stores the new value and
    /// writes it to the flags column.
    /// </summary>
    private void SaveFlags(int flags)
    {
        if (flags == mFlags) return;
        if (isPersistent)
        {
            undoStack.PushBack("UPDATE " + mTableName + " SET " + PsrRecordKeys.ColP + " = " + mFlags + " WHERE id = " + mId);
        }
        mFlags = flags;
        using (var command = mDatabaseContext.DbManager.Open(true))
        {
            command.CommandText = "UPDATE " + mTableName + " SET " + PsrRecordKeys.ColP + " = " + mFlags + " WHERE id = " + mId;
            command.ExecuteNonQuery();
        }
        mDatabaseContext.DbManager.Close();
    }

    /// <summary>
    /// Tests one bit. For flags 5 (binary 101), bitPos 0 and 2 give true and bitPos 1 gives false.
    /// </summary>
    private bool StateFlagSet(int flags, int bitPos)
    {
        return (flags & (1 << bitPos)) != 0;
    }

    /// <summary>
    /// Sets or clears one bit in place. Starting from flags 5, clearing bitPos 0 gives 4; setting
    /// bitPos 1 instead gives 7.
    /// </summary>
    private void SetFlag(ref int flags, bool state, int bitPos)
    {
        if (state)
        {
            flags |= (1 << bitPos);
        }
        else
        {
            flags &= ~(1 << bitPos);
        }
    }

    /// <summary>
    /// Builds the bracketed column list for the INSERT; column names a and b become [a], [b].
    /// </summary>
    public static string GetTableName()
    {
        return "[" + string.Join("], [", GetColumnNames()) + "]";
    }

    /// <summary>
    /// Maps the reader's current row to a record by ordinal: id, job id, name, the six doubles in
    /// property order, point type as an integer, then flags. The SELECT that fed the reader must
    /// return its columns in exactly this order. A null reader yields null.
    /// </summary>
    public static DbPsrDataRecord FromReader(DbDataReader reader, DatabaseContext databaseContext, bool undoable)
    {
        if (reader == null) return null;
        return new DbPsrDataRecord(
            reader.GetInt32(0), 
            reader.GetInt32(1),
            reader.GetString(2), 
            reader.GetDouble(3), 
            reader.GetDouble(4), 
            reader.GetDouble(5),
            reader.GetDouble(6), 
            reader.GetDouble(7), 
            reader.GetDouble(8),
            (VorsysPointType) Enum.ToObject(typeof(VorsysPointType), reader.GetInt32(9)),
            reader.GetInt32(10),
            undoable, databaseContext);
    }
}
