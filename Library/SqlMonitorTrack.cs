/*
 * Maps one monitoring track onto a SQLite row held by a DatabaseContext, including its raw data as
 * a binary blob. Init validates the name, packs the two flags into a rights integer, writes the
 * row and reads its id back. GetById and FromReader rebuild a track from a stored row and unpack
 * the flags from that integer. The Name and Timestamp setters write their change at once, while
 * the two flag setters rebuild rights and write it through the private Rights property; every
 * command is opened and closed through the context's DbManager and addressed by id.
 */
using AlneLor.Conversions;
using AlneLor.Data.Helper;
using AlneLor.Data.Monitoring;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

internal sealed class SqlMonitorTrack : MonitorTrack, IIdentifiable, IEquatable<SqlMonitorTrack>
{
    private readonly DatabaseContext context;
    private readonly string tableName = StringTable.pao(125888);
    private int id;
    private int rights;
    /// <summary>
    /// Bit 0 of rights mirrors this flag and bit 1 mirrors disableInGraphic; BuildRights and
    /// SetRightFromParameter keep the number and the flags in step.
    /// </summary>
    private bool isReferenceTrack;
    private bool disableInGraphic;
    private string name;
    private DateTime timestamp;

    public SqlMonitorTrack(DatabaseContext context, bool flag) : base()
    {
        this.context = context;
    }

    /// <summary>
    /// Loading constructor: SetRightFromParameter unpacks the flags from rights, so for example 2
    /// gives isReferenceTrack false and disableInGraphic true.
    /// </summary>
    public SqlMonitorTrack(int id, string name, DateTime timestamp, int rights, DatabaseContext context, bool flag) : this(context, flag)
    {
        this.id = id;
        this.name = name;
        this.timestamp = timestamp;
        SetRightFromParameter(rights);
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
                // Track names use CreateValidName; the raw value is compared before validation, so
                // a value that validates to the current name still causes a write.
                this.name = DataChecker.CreateValidName(value);
                DbCommand dbCommand = this.context.DbManager.Open(true);
                try
                {
                    dbCommand.CommandText = StringTable.pao(125913) + this.tableName + StringTable.pao(125905) + this.id;
                    dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(125942), this.name));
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

    public override DateTime Timestamp
    {
        get
        {
            return this.timestamp;
        }
        set
        {
            if (value != this.timestamp)
            {
                this.timestamp = value;
                DbCommand dbCommand = this.context.DbManager.Open(true);
                try
                {
                    // TimestampConverter.ToLongDB turns the DateTime into the number stored in the
                    // row; FromReader reverses it with ConvertTimeStamp on the Int64 read from
                    // ordinal 3.
                    dbCommand.CommandText = StringTable.pao(125455) + this.tableName + StringTable.pao(125447) + TimestampConverter.ToLongDB(this.timestamp) + StringTable.pao(125468) + this.id;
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
    /// Returns null when no row matches; if several rows come back, the blob of the last one wins
    /// because each pass overwrites result.
    /// </summary>
    public override byte[] ReadRawTrack()
    {
        byte[] result = null;
        using (DbCommand dbCommand = this.context.DbManager.Open(true))
        {
            dbCommand.CommandText = StringTable.pao(125456) + this.tableName + StringTable.pao(125503) + this.id;
            using (DbDataReader dbDataReader = dbCommand.ExecuteReader())
            {
                while (dbDataReader.Read())
                {
                    result = BlobReader.ReadBlob(dbDataReader);
                }
            }
        }
        this.context.DbManager.Close();
        return result;
    }

    public override void WriteRawTrack(byte[] array)
    {
        using (DbCommand dbCommand = this.context.DbManager.Open(true))
        {
            dbCommand.CommandText = StringTable.pao(125491) + this.tableName + StringTable.pao(125515) + this.id;
            // The array goes in as a Binary parameter, so the bytes are stored as a blob rather
            // than as text.
            var sqLiteParameter = new SQLiteParameter(StringTable.pao(125521), DbType.Binary);
            sqLiteParameter.Value = array;
            dbCommand.Parameters.Add(sqLiteParameter);
            dbCommand.ExecuteNonQuery();
        }
        this.context.DbManager.Close();
    }

    public override bool IsReferenceTrack
    {
        get
        {
            return this.isReferenceTrack;
        }
        set
        {
            // Changing the flag rebuilds rights from both flags and hands it to Rights, which
            // writes to the database only if the packed number differs.
            if (value != this.isReferenceTrack)
            {
                this.isReferenceTrack = value;
                this.Rights = this.BuildRights();
            }
        }
    }

    public override bool DisableInGraphic
    {
        get
        {
            return this.disableInGraphic;
        }
        set
        {
            if (value != this.disableInGraphic)
            {
                this.disableInGraphic = value;
                this.Rights = this.BuildRights();
            }
        }
    }

    public override void Init(MonitorTrackJob monitorTrackJob, string name, DateTime timestamp)
    {
        InitInternal(monitorTrackJob, name, timestamp);
    }

    private void InitInternal(MonitorTrackJob monitorTrackJob, string name, DateTime timestamp)
    {
        // Rights are packed before the row is written, so flags set on the object beforehand are
        // stored with the new row.
        this.rights = this.BuildRights();
        this.name = DataChecker.CreateValidName(name);
        this.timestamp = timestamp;
        int jobId = 0;
        var identifiable = monitorTrackJob as IIdentifiable;
        if (identifiable != null)
        {
            jobId = identifiable.Id;
        }
        DbCommand dbCommand = this.context.DbManager.Open(true);
        try
        {
            dbCommand.CommandText = StringTable.pao(125547) + this.tableName + StringTable.pao(125566) + SqlMonitorTrack.Columns() + StringTable.pao(125564) + jobId + StringTable.pao(125575) + TimestampConverter.ToLongDB(this.timestamp) + StringTable.pao(125599) + this.rights + StringTable.pao(125597);
            dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(125590), this.name));
            // The id is read back only when the first statement affected a row; otherwise id stays
            // at its earlier value.
            if (dbCommand.ExecuteNonQuery() != 0)
            {
                dbCommand.CommandText = StringTable.pao(125584) + this.tableName + StringTable.pao(125627);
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

    /// <summary>
    /// Private write path shared by both flag setters: an equal value is ignored, anything else is
    /// stored and written to the row addressed by id.
    /// </summary>
    private int Rights
    {
        get
        {
            return this.rights;
        }
        set
        {
            if (value != this.rights)
            {
                this.rights = value;
                DbCommand dbCommand = this.context.DbManager.Open(true);
                try
                {
                    dbCommand.CommandText = StringTable.pao(125624) + this.tableName + StringTable.pao(125616) + this.rights + StringTable.pao(125638) + this.id;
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
    /// The whole incoming number is kept, including bits above 1, but only bits 0 and 1 become
    /// flags.
    /// </summary>
    private void SetRightFromParameter(int rights)
    {
        this.isReferenceTrack = this.GetRight(rights, 0);
        this.disableInGraphic = this.GetRight(rights, 1);
        this.rights = rights;
    }

    /// <summary>
    /// Builds from zero, so bits other than 0 and 1 are dropped: a row loaded with rights 6 (bits 1
    /// and 2) that then gets IsReferenceTrack set ends up with rights 3.
    /// </summary>
    private int BuildRights()
    {
        int rights = 0;
        this.SetRight(ref rights, this.isReferenceTrack, 0);
        this.SetRight(ref rights, this.disableInGraphic, 1);
        return rights;
    }

    /// <summary>
    /// Example: rights 3 with bit 1 gives 3 &amp; 2 = 2, so true; rights 1 with bit 1 gives 0, so
    /// false.
    /// </summary>
    private bool GetRight(int rights, int bit)
    {
        return (rights & 1 << bit) != 0;
    }

    /// <summary>
    /// Sets or clears one bit in place: flag true with bit 1 turns 1 into 3, and flag false turns 3
    /// back into 1.
    /// </summary>
    private void SetRight(ref int rights, bool flag, int bit)
    {
        if (flag)
        {
            rights |= 1 << bit;
            return;
        }
        rights &= ~(1 << bit);
    }

    /// <summary>
    /// Acts only for a stored track; afterwards id is 0, so a second call does nothing.
    /// </summary>
    public override void Delete()
    {
        if (this.id > 0)
        {
            using (DbCommand dbCommand = this.context.DbManager.Open(true))
            {
                dbCommand.CommandText = StringTable.pao(125658) + this.tableName + StringTable.pao(125677) + this.id + StringTable.pao(125667);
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
    /// Equality is by id alone, so two unsaved tracks (both id 0) are equal, and null is never
    /// equal.
    /// </summary>
    public bool Equals(SqlMonitorTrack other)
    {
        return other != null && this.id == other.Id;
    }

    /// <summary>
    /// Applies the same id rule to any object; arguments that are not SqlMonitorTrack give false.
    /// </summary>
    public override bool Equals(object obj)
    {
        var other = obj as SqlMonitorTrack;
        if (other != null)
        {
            return this.id == other.Id;
        }
        return false;
    }

    /// <summary>
    /// Shared by Init and GetById; FromReader reads ordinals 0, 2, 3 and 4, so the list must keep
    /// id first, name third, timestamp fourth and rights fifth.
    /// </summary>
    public static string Columns()
    {
        return StringTable.pao(125664);
    }

    /// <summary>
    /// Returns null for num 0 or below without touching the database, and null when no row matches;
    /// only the first row is read.
    /// </summary>
    public static SqlMonitorTrack GetById(int num, DatabaseContext context, bool flag)
    {
        SqlMonitorTrack result = null;
        if (num > 0)
        {
            DbCommand dbCommand = context.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = StringTable.pao(125685) + SqlMonitorTrack.Columns() + StringTable.pao(126221) + num;
                try
                {
                    using (DbDataReader dbDataReader = dbCommand.ExecuteReader())
                    {
                        if (dbDataReader.Read())
                        {
                            result = SqlMonitorTrack.FromReader(dbDataReader, context, flag);
                        }
                    }
                }
                catch (Exception)
                {
                    // A failed read marks the manager for rollback and closes it before
                    // rethrowing; the finally block still disposes the command.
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
            context.DbManager.Close();
        }
        return result;
    }

    /// <summary>
    /// Expects the reader to be positioned on a row already; ordinal 1 is not read.
    /// </summary>
    public static SqlMonitorTrack FromReader(DbDataReader dbDataReader, DatabaseContext context, bool flag)
    {
        if (dbDataReader == null)
        {
            return null;
        }
        int trackId = dbDataReader.GetInt32(0);
        string trackName = dbDataReader.GetString(2);
        DateTime dateTime = TimestampConverter.ConvertTimeStamp(dbDataReader.GetInt64(3));
        int trackRights = dbDataReader.GetInt32(4);
        return new SqlMonitorTrack(trackId, trackName, dateTime, trackRights, context, flag);
    }
}
