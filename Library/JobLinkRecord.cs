/*
 * Maps one row of a job-link table to an object and writes every property change straight back to
 * the database. A record is built from a reader row through FindById or FromReader, or created
 * empty and then stored through Init, which inserts a row and takes the new row id. Each setter
 * updates its field, opens a command from the shared DbManager, runs a statement keyed by the
 * record's id, disposes the command and closes the manager. The two reversal flags are not stored
 * as columns of their own; they are packed into one integer flags value with bits 0 and 1.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;

using AlneLor;
using AlneLor.Data.CylenixIms;
using AlneLor.Conversions;
using AlneLor.TalvoDor.Constants;


class JobLinkRecord : JobLinkStatistic, IIdentifiable
{
    /// <summary>
    /// Supplies the DbManager that every read and write opens and closes, and the NumberFormat used
    /// to write doubles into command text.
    /// </summary>
    private DatabaseContext context;
    private bool option;

    /// <summary>
    /// Row key used by every statement and by Equals and GetHashCode; it is 0 until Insert gets a
    /// key back and again after Delete.
    /// </summary>
    private int id;

    private string line1;
    private string line2;
    private ImsLineConnectionStatus connectionStatus;
    /// <summary>
    /// Table name used by Delete, the setters and Insert; GetTableName returns a different
    /// string-table entry, and Insert uses both.
    /// </summary>
    private string tableName = StringTable.pao(140305);

    private double deltaAngle;
    private double deltaStation;
    private double deltaLateral;
    private double deltaHeight;
    /// <summary>
    /// Packed form of line1Reversed (bit 0) and line2Reversed (bit 1); ApplyFlags keeps the whole
    /// value read in, including any higher bits.
    /// </summary>
    private int flags;
    private bool line1Reversed;
    private bool line2Reversed;

    private DateTime timestamp;

    /// <summary>
    /// The jobId argument is accepted but not stored. Assigning fields directly skips the setters,
    /// so building from a row writes nothing back to the database.
    /// </summary>
    public JobLinkRecord(int id, int jobId, string line1, string line2, ImsLineConnectionStatus connectionStatus, double deltaAngle, double deltaStation, double deltaLateral, double deltaHeight, DateTime timestamp, int flags, DatabaseContext context, bool option) : this(context, option)
    {
        this.id = id;
        this.line1 = line1;
        this.line2 = line2;
        this.connectionStatus = connectionStatus;
        this.deltaAngle = deltaAngle;
        this.deltaHeight = deltaHeight;
        this.deltaLateral = deltaLateral;
        this.deltaStation = deltaStation;
        // Sets both reversal fields from the bits and keeps the raw value; for example, 2 gives
        // line1Reversed false and line2Reversed true.
        ApplyFlags(flags);
        this.timestamp = timestamp;
    }

    public JobLinkRecord(DatabaseContext context, bool option)
    {
        this.context = context;
        this.option = option;
    }

    #region override
    public override void Delete()
    {
        // The id is joined into the command text, so the statement acts on this record's row only;
        // with id 0 it targets key 0.
        DbCommand command = this.context.DbManager.Open(true);
        try
        {
            command.CommandText = StringTable.pao(140329) + tableName + StringTable.pao(140348) + this.id.ToString() + StringTable.pao(140338);

            command.ExecuteNonQuery();
        }
        finally
        {
            if (command != null)
            {
                ((IDisposable)command).Dispose();
            }
        }
        // Close is reached only when the command completes; the finally block disposes the command
        // even when it throws.
        this.context.DbManager.Close();
        // Marks the object as no longer backed by a row, so it now compares equal to any other
        // record whose id is 0.
        this.id = 0;
    }
    #endregion

    #region IIdentifiable
    public int Id
    {
        get
        {
            return this.id;
        }
    }
    #endregion

    /// <summary>
    /// Identity is the row id alone, so two objects loaded from the same row are equal even if
    /// their fields differ in memory.
    /// </summary>
    public override bool Equals(object obj)
    {
        JobLinkRecord other = obj as JobLinkRecord;
        if (other != null)
        {
            return other.Id == this.id;
        }
        return false;
    }
    public override int GetHashCode()
    {
        return this.id;
    }

    public static string GetTableName()
    {
        return StringTable.pao(140367);
    }

    /// <summary>
    /// Returns null without touching the database when id is 0 or negative, and also when no row
    /// matches. When several rows come back, only the first is read.
    /// </summary>
    public static JobLinkRecord FindById(int id, DatabaseContext context, bool option)
    {
        
        JobLinkRecord result = null;
        
        if (id > 0)
        {
            DbCommand command = context.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.pao(140399) + JobLinkRecord.GetTableName() + StringTable.pao(140391) + id.ToString();

                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            result = JobLinkRecord.FromReader(reader, context, option);
                        }
                    }
                }
                catch (Exception)
                {
                    // On a read failure the manager is flagged for rollback and closed before the
                    // exception is rethrown. The outer finally still disposes the command, and the
                    // Close after it is skipped.
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                if (command != null)
                {
                    ((IDisposable)command).Dispose();
                }
            }
            context.DbManager.Close();
        }
        return result;
    }

    /// <summary>
    /// Reads columns by position, so the query must return them in this order: id, job id, line1,
    /// line2, status as an integer, angle, station, lateral, height, a 64-bit timestamp and flags.
    /// A null reader gives null.
    /// </summary>
    public static JobLinkRecord FromReader(DbDataReader reader, DatabaseContext context, bool option)
    {
        
        if (reader != null)
        {
            return new JobLinkRecord(reader.GetInt32(0), reader.GetInt32(1), reader.GetString(2), reader.GetString(3), (ImsLineConnectionStatus)Enum.ToObject(typeof(ImsLineConnectionStatus), reader.GetInt32(4)), reader.GetDouble(5), reader.GetDouble(6), reader.GetDouble(7), reader.GetDouble(8), TimestampConverter.ConvertTimeStamp(reader.GetInt64(9)), reader.GetInt32(10), context, option);
        }
        return null;
    }

    #region JobLinkStatistic
    public override string Line1
    {
        get
        {
            return line1;
        }
        // Writes only when the value differs. The field is assigned before the command runs, so if
        // the command throws, the object keeps the new value.
        set
        {
            if (value != line1)
            {
                line1 = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.pao(140430) + this.tableName + StringTable.pao(140422) + this.id.ToString();
                    // The line text goes in as a SQLite parameter rather than being joined into
                    // the command text; the parameter name comes from the string table.
                    command.Parameters.Add(new SQLiteParameter(StringTable.pao(140458), this.line1));

                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        ((IDisposable)command).Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    public override string Line2
    {
        get
        {
            return line2;
        }
        set
        {
            if (value != line2)
            {
                line2 = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.pao(140452) + this.tableName + StringTable.pao(140476) + this.id.ToString();
                    command.Parameters.Add(new SQLiteParameter(StringTable.pao(140480), this.line2));

                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        ((IDisposable)command).Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    public override ImsLineConnectionStatus ConnectionStatus
    {
        get
        {
            return connectionStatus;
        }
        set
        {
            if (value != this.connectionStatus)
            {
                connectionStatus = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    // The enum is stored as its underlying integer, the same form FromReader turns
                    // back into the enum with Enum.ToObject.
                    command.CommandText = StringTable.pao(140506) + this.tableName + StringTable.pao(140498) + Convert.ToInt32(this.connectionStatus).ToString() + StringTable.pao(140519) + this.id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        ((IDisposable)command).Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    public override double DeltaAngle
    {
        get
        {
            return deltaAngle;
        }
        set
        {
            // The comparison goes through Values.IsEqual rather than ==, so setting a value that
            // this helper treats as equal to the current one causes no database write.
            bool equal = Values.IsEqual(value, deltaAngle);
            if (!equal)
            {
                deltaAngle = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    // The double is formatted with the context's NumberFormat, not the current
                    // thread culture, before it is placed in the command text.
                    command.CommandText = StringTable.pao(140539) + this.tableName + StringTable.pao(140531) + this.deltaAngle.ToString(this.context.NumberFormat) + StringTable.pao(141064) + this.id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        ((IDisposable)command).Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    public override double DeltaStation
    {
        get
        {
            return deltaStation;
        }
        set
        {
            bool equal = Values.IsEqual(value, deltaStation);
            if (!equal)
            {
                deltaStation = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.pao(141084) + this.tableName + StringTable.pao(141076) + this.deltaStation.ToString(this.context.NumberFormat) + StringTable.pao(141097) + this.id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        ((IDisposable)command).Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    public override double DeltaLateral
    {
        get
        {
            return deltaLateral;
        }
        set
        {
            bool equal = Values.IsEqual(value, deltaLateral);
            if (!equal)
            {
                deltaLateral = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.pao(141117) + this.tableName + StringTable.pao(141109) + this.deltaLateral.ToString(this.context.NumberFormat) + StringTable.pao(141130) + this.id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        ((IDisposable)command).Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    public override double DeltaHeight
    {
        get
        {
            return deltaHeight;
        }
        set
        {
            bool equal = Values.IsEqual(value, deltaHeight);
            if (!equal)
            {
                deltaHeight = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.pao(141150) + this.tableName + StringTable.pao(141142) + this.deltaHeight.ToString(this.context.NumberFormat) + StringTable.pao(141163) + this.id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        ((IDisposable)command).Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }

    public override bool IsLine1Reversed
    {
        get
        {
            return this.line1Reversed;
        }
        // Changing a reversal updates the field and then rebuilds the flags from both fields. The
        // write happens in the Flags setter, and only when the rebuilt integer differs from the
        // stored one.
        set
        {
            bool current = this.line1Reversed;
            bool requested = value;
            if (current != requested)
            {
                this.line1Reversed = value;
                // BuildFlags starts from zero, so any bits above 1 that came from the database are
                // dropped on this write; for example, a stored 6 with line1Reversed set to true
                // becomes 3.
                this.Flags = this.BuildFlags();
            }
        }
    }
    public override bool IsLine2Reversed
    {
        get
        {
            return this.line2Reversed;
        }
        set
        {
            bool current = this.line2Reversed;
            bool requested = value;
            if (current != requested)
            {
                this.line2Reversed = value;
                this.Flags = this.BuildFlags();
            }
        }
    }

    public override DateTime Timestamp
    {
        get
        {
            return timestamp;
        }
        set
        {
            bool changed = value != timestamp;
            if (changed)
            {
                timestamp = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    // The DateTime is written as the long from TimestampConverter.ToLongDB, the
                    // same kind of value FromReader reads back with GetInt64.
                    command.CommandText = StringTable.pao(141183) + this.tableName + StringTable.pao(141175) + TimestampConverter.ToLongDB(this.timestamp).ToString() + StringTable.pao(141196) + this.id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        ((IDisposable)command).Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Creates a new row from the given values by delegating to Insert; it does not check whether
    /// this record already has an id.
    /// </summary>
    public override void Init(Job job, string line1, string line2, ImsLineConnectionStatus connectionStatus, double deltaAngle, double deltaStation, double deltaLateral, double deltaHeight, bool line1Reversed, bool line2Reversed, DateTime timestamp)
    {
        this.Insert(job, line1, line2, connectionStatus, deltaAngle, deltaStation, deltaLateral, deltaHeight, line1Reversed, line2Reversed, timestamp);
    }
    private void Insert(Job job, string line1, string line2, ImsLineConnectionStatus connectionStatus, double deltaAngle, double deltaStation, double deltaLateral, double deltaHeight, bool line1Reversed, bool line2Reversed, DateTime timestamp)
    {
        this.line1 = line1;
        this.line2 = line2;
        this.connectionStatus = connectionStatus;
        this.deltaAngle = deltaAngle;
        this.deltaHeight = deltaHeight;
        this.deltaLateral = deltaLateral;
        this.deltaStation = deltaStation;
        this.line1Reversed = line1Reversed;
        this.line2Reversed = line2Reversed;
        this.timestamp = timestamp;
        // Flags are rebuilt from the two reversal arguments, so both fields and the packed value
        // agree before they are written.
        this.flags = this.BuildFlags();
        int jobId = 0;
        // A job that does not implement IIdentifiable, or a null job, is stored with job id 0.
        IIdentifiable identifiable = job as IIdentifiable;
        if (identifiable != null)
        {
            jobId = identifiable.Id;
        }
        DbCommand command = this.context.DbManager.Open(true);
        try
        {
            // Numeric values are joined into the command text with the context number format, and
            // the same separator entry sits between each pair. The two line strings are bound
            // separately as parameters.
            command.CommandText = StringTable.pao(141184) + this.tableName + StringTable.pao(141203) + JobLinkRecord.GetTableName() + StringTable.pao(141201) + jobId.ToString() + StringTable.pao(141216) + Convert.ToInt32(this.connectionStatus).ToString() + StringTable.pao(141260) + this.deltaAngle.ToString(this.context.NumberFormat) + StringTable.pao(141260) + this.deltaStation.ToString(this.context.NumberFormat) + StringTable.pao(141260) + this.deltaLateral.ToString(this.context.NumberFormat) + StringTable.pao(141260) + this.deltaHeight.ToString(this.context.NumberFormat) + StringTable.pao(141260) + TimestampConverter.ToLongDB(this.timestamp).ToString() + StringTable.pao(141260) + this.flags.ToString() + StringTable.pao(141258);
            command.Parameters.Add(new SQLiteParameter(StringTable.pao(141256), this.line1));
            command.Parameters.Add(new SQLiteParameter(StringTable.pao(141278), this.line2));

            // The second, scalar command runs only when the insert reports affected rows. Its
            // result becomes the record's id; if no rows were affected, id stays as it was.
            if (command.ExecuteNonQuery() != 0)
            {
                command.CommandText = StringTable.pao(141270) + this.tableName + StringTable.pao(141281);
                this.id = Convert.ToInt32(command.ExecuteScalar());
            }
        }
        finally
        {
            if (command != null)
            {
                ((IDisposable)command).Dispose();
            }
        }
        this.context.DbManager.Close();
    }
    /// <summary>
    /// This property is private and is reached only through the reversal setters. Unlike the other
    /// setters it compares the integers directly and writes only on a change.
    /// </summary>
    private int Flags
    {
        get
        {
            return this.flags;
        }
        set
        {
            int newValue = value;
            int oldValue = this.flags;
            if (newValue != oldValue)
            {
                this.flags = value;
                DbCommand command = this.context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.pao(141310) + this.tableName + StringTable.pao(141302) + this.flags.ToString() + StringTable.pao(140812) + this.id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        ((IDisposable)command).Dispose();
                    }
                }
                this.context.DbManager.Close();
            }
        }
    }
    #endregion
    /// <summary>
    /// Decodes a stored flags integer into the two reversal fields; used only when building from
    /// stored values, so it never writes to the database.
    /// </summary>
    private void ApplyFlags(int value)
    {
        this.line1Reversed = this.IsBitSet(value, 0);
        this.line2Reversed = this.IsBitSet(value, 1);
        this.flags = value;
    }
    /// <summary>
    /// Packs the two reversal fields into a fresh integer: both false gives 0, line1 only gives 1,
    /// line2 only gives 2, and both give 3.
    /// </summary>
    private int BuildFlags()
    {
        int value;
        value = 0;

        this.SetBit(ref value, this.line1Reversed, 0);
        this.SetBit(ref value, this.line2Reversed, 1);

        return value;
    }
    private bool IsBitSet(int value, int bit)
    {

        // Tests one bit by masking; for example, value 2 with bit 1 gives 2 & 2, which is nonzero,
        // so the result is true.
        return (value & (1 << bit)) != 0;
    }
    private void SetBit(ref int value, bool set, int bit)
    {

        // Sets the bit with OR, or clears it with AND on the inverted mask; other bits of value
        // are left as they were.
        if (set) value = value | (1 << bit);
        else value = value & ~(1 << bit);
    }

}
