using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Conversions;
using AlneLor.Data.Common;
using AlneLor.Data.Specials.Psr;
using AlneLor.Data.Undo.Ado;

/// <summary>
/// Implements ado.net data layer operations with a transaction stack for psr jobs
/// </summary>
internal partial class SqlitePsrJob : PsrJob, IIdentifiable
{
    /// <summary>
    /// Database layer
    /// </summary>
    private DatabaseContext _database;
    /// <summary>
    /// Whether changes are recorded on the undo stack
    /// </summary>
    protected bool         RecordUndo;
    /// <summary>
    /// Instance of an undo stack
    /// </summary>
    protected DbUndoStack  UndoStack;
    /// <summary>
    /// The database table id
    /// </summary>
    private int            _id;
    /// <summary>
    /// The sub id of the row
    /// </summary>
    private int            _refTrackId;
    /// <summary>
    /// The name of the database table
    /// </summary>
    private string         _tableName = TableName;
    /// <summary>
    /// The name of the job
    /// </summary>
    private string         _name;
    /// <summary>
    /// The 1st reference track id
    /// </summary>
    private int            _refTrackId1;
    /// <summary>
    /// The 2nd reference track id
    /// </summary>
    private int            _refTrackId2;
    /// <summary>
    /// Additional settings
    /// </summary>
    private string         _settinngs;
    /// <summary>
    /// Timestamp
    /// </summary>
    private DateTime       _timestamp = DateTime.MinValue;
    /// <summary>
    /// The 1st reference track object
    /// </summary>
    private ReferenceTrack _refTrack1 = null;
    /// <summary>
    /// The 2nd reference track object
    /// </summary>
    private ReferenceTrack _refTrack2 = null;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="enableUndo"></param>
    /// <param name="database"></param>
    public SqlitePsrJob(bool enableUndo, DatabaseContext database) : base()
    {
        // The context is kept for the lifetime of the job; every property setter opens and closes
        // its connection through it.
        _database = database;
        RecordUndo = enableUndo;

        // The undo stack only exists when undo is enabled, so every PushBack call must stay
        // guarded by RecordUndo or it dereferences null.
        if (enableUndo)
            UndoStack = new DbUndoStack(_database.DbManager);

        // A new job starts with row id 0, so property writes before Init target no existing row
        // and UPDATE OR IGNORE leaves the table unchanged.
        Reset();
    }

    /// <summary>
    /// Constructor for an existing table row
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="refTrackId1"></param>
    /// <param name="refTrackId2"></param>
    /// <param name="settings"></param>
    /// <param name="timestamp"></param>
    /// <param name="subId"></param>
    /// <param name="enableUndo"></param>
    /// <param name="database"></param>
    public SqlitePsrJob(int id, string name, int refTrackId1, int refTrackId2, string settings, DateTime timestamp, int subId, bool enableUndo, DatabaseContext database) : this(enableUndo, database)
    {
        // Fields are assigned directly, without going through the setters, so loading a row
        // neither writes back to the database nor pushes undo entries.
        _id = id;
        _name = name;
        _refTrackId1 = refTrackId1;
        _refTrackId2 = refTrackId2;
        _settinngs = settings;
        _timestamp = timestamp;
        // SetSubId only stores the value in memory; UpdateSubId is the variant that writes it.
        SetSubId(subId);
    }

    /// <summary>
    /// Resets the row id
    /// </summary>
    private void Reset()
    {
        // Id 0 marks a job that has not been inserted yet; Init replaces it with the rowid of the
        // inserted row.
        _id = 0;
    }

    /// <summary>
    /// Name of the psr calibration job
    /// </summary>
    public override string Name
    {
        get { return _name; }
        set
        {
            // Equal values are skipped so that an unchanged assignment costs no database round
            // trip and leaves no undo entry.
            if (value != _name)
            {
                // The undo statement is pushed before _name changes, so it captures the old name;
                // undoing restores that value for this row id.
                if (RecordUndo) UndoStack.PushBack($"UPDATE OR IGNORE {_tableName} SET {NameColumnName}=@{NameColumnName} WHERE {IdColumnName}={_id.ToString()}", new SQLiteParameter($"@{NameColumnName}", _name));
                _name = value;
                
                // The name is bound as a parameter rather than formatted into the SQL, so quotes
                // or other characters in it cannot break the statement.
                using (var command = _database.DbManager.Open(true))
                {
                    command.CommandText = $"UPDATE OR IGNORE {_tableName} SET {NameColumnName}=@{NameColumnName} WHERE {IdColumnName}={_id.ToString()}";
                    command.Parameters.Add(new SQLiteParameter($"@{NameColumnName}", _name));
                    command.ExecuteNonQuery();
                }
                // Close runs after the using block, so an exception from ExecuteNonQuery skips it
                // and leaves the manager open.
                _database.DbManager.Close();
            }
        }
    }

    /// <inheritdoc />
    public override ReferenceTrack ReferenceTrack1
    {
        get
        {
            ReferenceTrack value = _refTrack1;
            // The track object is loaded lazily on first access; an id of 0 means no track is
            // assigned, and the getter then returns null.
            if (value == null)
                if (_refTrackId1 != 0) _refTrack1 = _database.Factory.GetReferenceTrack(_refTrackId1);
            return _refTrack1;
        }
        set
        {
            IIdentifiable identifiable = value as IIdentifiable;
            // Only values that expose an Id are stored; null or a track that is not IIdentifiable
            // is silently ignored, so this setter cannot clear the reference.
            if (identifiable != null && identifiable.Id != _refTrackId1)
            {
                // The undo entry holds the previous id, so it must be pushed before _refTrackId1
                // is overwritten.
                if (RecordUndo)
                    UndoStack.PushBack($"UPDATE OR IGNORE {_tableName} SET {RefTrackId1ColumName}={_refTrackId1.ToString()} WHERE {IdColumnName}={_id.ToString()}");

                _refTrack1 = value;
                _refTrackId1 = identifiable.Id;
                
                using (var command = _database.DbManager.Open(true))
                {
                    // The ids are integers and are formatted into the SQL directly; no parameter
                    // is needed for them.
                    command.CommandText = $"UPDATE OR IGNORE {_tableName} SET {RefTrackId1ColumName}={_refTrackId1.ToString()} WHERE {IdColumnName}={_id.ToString()}";
                    command.ExecuteNonQuery();
                }
                _database.DbManager.Close();
            }
        }
    }

    /// <inheritdoc />
    public override ReferenceTrack ReferenceTrack2
    {
        get
        {
            ReferenceTrack value = _refTrack2;
            if (value == null)
                if (_refTrackId2 != 0) _refTrack2 = _database.Factory.GetReferenceTrack(_refTrackId2);
            return _refTrack2;
        }
        set
        {
            IIdentifiable identifiable = value as IIdentifiable;
            // As with ReferenceTrack1, null or a track without an Id leaves the current reference
            // unchanged.
            if (identifiable != null && identifiable.Id != _refTrackId2)
            {
                // The previous id is captured for undo before the fields are updated.
                if (RecordUndo)
                    UndoStack.PushBack($"UPDATE OR IGNORE {_tableName} SET {RefTrackId2ColumnName}={_refTrackId2.ToString()} WHERE {IdColumnName}={_id.ToString()}");

                _refTrack2 = value;
                _refTrackId2 = identifiable.Id;
                
                using (var command = _database.DbManager.Open(true))
                {
                    command.CommandText = $"UPDATE OR IGNORE {_tableName} SET {RefTrackId2ColumnName}={_refTrackId2.ToString()} WHERE {IdColumnName}={_id.ToString()}";
                    command.ExecuteNonQuery();
                }
                _database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// External settings
    /// </summary>
    public override string Settings
    {
        get { return _settinngs; }
        set
        {
            if (value != _settinngs)
            {
                // The old settings string is bound as the undo parameter before _settinngs is
                // replaced.
                if (RecordUndo) UndoStack.PushBack($"UPDATE OR IGNORE {_tableName} SET {SettingsColumnName}=@{SettingsColumnName} WHERE {IdColumnName}={_id.ToString()}", new SQLiteParameter($"@{SettingsColumnName}", _settinngs));
                _settinngs = value;
                
                using (DbCommand command = _database.DbManager.Open(true))
                {
                    command.CommandText = $"UPDATE OR IGNORE {_tableName} SET {SettingsColumnName}=@{SettingsColumnName} WHERE {IdColumnName}={_id.ToString()}";
                    command.Parameters.Add(new SQLiteParameter($"@{SettingsColumnName}", _settinngs));
                    command.ExecuteNonQuery();
                }

                _database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Timestamp
    /// </summary>
    public override DateTime Timestamp
    {
        get { return _timestamp; }
        set
        {
            // Unlike the other setters, a timestamp change pushes no undo entry, so undoing an
            // edit never restores the previous time.
            if (value != _timestamp)
            {
                _timestamp = value;
                
                using (DbCommand command = _database.DbManager.Open(true))
                {
                    // The timestamp is stored as the integer produced by
                    // TimestampConverter.ToLongDB; CreateFromReader reads it back with GetInt64
                    // and ConvertTimeStamp.
                    command.CommandText = $"UPDATE OR IGNORE {_tableName} SET {TimestampColumnName}={TimestampConverter.ToLongDB(_timestamp).ToString()} WHERE {IdColumnName}={_id.ToString()}";
                    command.ExecuteNonQuery();
                }
                _database.DbManager.Close();
            }
        }
    }

    /// <inheritdoc />
    public override void Init(string name, ReferenceTrack refTrack1, ReferenceTrack refTrack2, string settings, DateTime timestamp)
    {
        _name = name;
        _refTrack1 = refTrack1;
        _refTrack2 = refTrack2;
        _settinngs = settings;
        _timestamp = timestamp;
        // SubId always returns 0, so every newly inserted job gets a sub id of 0.
        _refTrackId = SubId();
        // Ids are reset first so that a null track, or one without an Id, is stored as 0, which
        // the getters treat as "no track".
        _refTrackId1 = 0;
        _refTrackId2 = 0;
        
        {
            IIdentifiable identifiable = _refTrack1 as IIdentifiable;
            if (identifiable != null)
                _refTrackId1 = identifiable.Id;
        }

        {
            IIdentifiable identifiable = _refTrack2 as IIdentifiable;
            if (identifiable != null)
                _refTrackId2 = identifiable.Id;
        }
        
        using (DbCommand command = _database.DbManager.Open(true))
        {
            // The VALUES order must match the column list: name, track 1,
            // track 2, timestamp, sub id, settings. INSERT OR REPLACE overwrites a row that
            // collides on a unique key.
            command.CommandText = $"INSERT OR REPLACE INTO {_tableName} ({NameColumnName}, {RefTrackId1ColumName}, {RefTrackId2ColumnName}, {TimestampColumnName}, {RefTrackIdColumnName}, {SettingsColumnName}) VALUES (@{NameColumnName}, {_refTrackId1.ToString()}, {_refTrackId2.ToString()}, {TimestampConverter.ToLongDB(_timestamp).ToString()}, {_refTrackId.ToString()}, @{SettingsColumnName})";
            command.Parameters.Add(new SQLiteParameter($"@{NameColumnName}", _name));
            command.Parameters.Add(new SQLiteParameter($"@{SettingsColumnName}", _settinngs));
            command.ExecuteNonQuery();
            // This runs on the same command and connection as the insert, so last_insert_rowid
            // reports the row just written; that value becomes this job's Id.
            command.CommandText = $"SELECT last_insert_rowid() FROM {_tableName}";
            _id = Convert.ToInt32(command.ExecuteScalar());
        }
        _database.DbManager.Close();
    }

    /// <inheritdoc />
    public override void Delete()
    {
        using (DbCommand command = _database.DbManager.Open(true))
        {
            // The child records are deleted before the job row, so no records are left pointing at
            // a job id that no longer exists.
            command.CommandText = $"DELETE FROM {PsrDataRecord.PsrDataRecordLogic.TableName} WHERE {PsrDataRecord.PsrDataRecordLogic.ForeignColumnName}={_id.ToString()}";
            command.ExecuteNonQuery();
            command.CommandText = $"DELETE FROM {TableName} WHERE {IdColumnName}={_id.ToString()}";
            command.ExecuteNonQuery();
        }
        _database.DbManager.Close();
    }

    /// <inheritdoc />
    public override void ClearRecords()
    {
        using (DbCommand command = _database.DbManager.Open(true))
        {
            // Only the records are removed; the job row itself remains.
            command.CommandText = $"DELETE FROM {PsrDataRecord.PsrDataRecordLogic.TableName} WHERE {PsrDataRecord.PsrDataRecordLogic.ForeignColumnName}={_id.ToString()}";
            command.ExecuteNonQuery();
        }
        _database.DbManager.Close();
    }

    /// <inheritdoc />
    public override List<PsrDataRecord> GetRecords()
    {
        List<PsrDataRecord> list = new List<PsrDataRecord>();
        DbCommand dbCommand = _database.DbManager.Open(true);
        try
        {
            // The ORDER BY argument is a quoted string literal, so it is a constant for every row;
            // the record order is whatever SQLite returns.
            dbCommand.CommandText = $"SELECT {PsrDataRecord.PsrDataRecordLogic.ColumnNames()} FROM {PsrDataRecord.PsrDataRecordLogic.TableName} WHERE {PsrDataRecord.PsrDataRecordLogic.ForeignColumnName}={_id.ToString()} ORDER BY 'chainage' ASC";
            using (DbDataReader reader = dbCommand.ExecuteReader())
            {
                while (reader.Read())
                    list.Add(DbPsrDataRecord.FromReader(reader, _database, RecordUndo));
            }
        }
        catch (Exception)
        {
            // On failure the manager is marked for rollback and closed before the exception is
            // rethrown, so the normal Close below runs only on success.
            _database.DbManager.RollBack = true;
            _database.DbManager.Close();
            throw;
        }
        finally
        {
            ((IDisposable)dbCommand)?.Dispose();
        }
        _database.DbManager.Close();
        return list;
    }

    /// <summary>
    /// Database row id
    /// </summary>
    public int Id
    {
        get { return _id; }
    }

    /// <summary>
    /// Sets the subId of the entry without writing it to the database
    /// </summary>
    /// <param name="subId"></param>
    private void SetSubId(int subId)
    {
        _refTrackId = subId;
    }

    /// <summary>
    /// Gets the subId of the table row
    /// </summary>
    /// <returns></returns>
    private int SubId()
    {
        // Always 0; Init stores this as the sub id of every new row.
        return 0;
    }

    /// <summary>
    /// Updates the subId of the entry
    /// </summary>
    /// <param name="subId"></param>
    private void UpdateSubId(int subId)
    {
        int num = subId;
        int reference = _refTrackId;
        if (num != reference)
        {
            // The previous sub id is pushed for undo before it is overwritten.
            if (RecordUndo)
                UndoStack.PushBack($"UPDATE {_tableName} SET {RefTrackIdColumnName}={_refTrackId.ToString()} WHERE {IdColumnName}={_id.ToString()}");
            _refTrackId = subId;
            DbCommand command = _database.DbManager.Open(true);
            try
            {
                command.CommandText =
                    $"UPDATE {_tableName} SET {RefTrackIdColumnName}={_refTrackId.ToString()} WHERE {IdColumnName}={_id.ToString()}";
                command.ExecuteNonQuery();
            }
            finally
            {
                ((IDisposable)command)?.Dispose();
            }

            _database.DbManager.Close();
        }
    }

    /// <summary>
    /// Checks if the flag is set
    /// </summary>
    /// <param name="flag"></param>
    /// <param name="field"></param>
    /// <returns></returns>
    private bool GetFlag32(int flag, int field)
    {
        // A shift of 1 << field is defined for field 0 to 31; C# masks larger shift counts to
        // their low five bits. For example, flag 5 (binary 101) with field 2 returns true.
        return (flag & 1 << field) != 0;
    }

    /// <summary>
    /// Set a flag in a 32bit bool field
    /// </summary>
    /// <param name="flag"></param>
    /// <param name="val"></param>
    /// <param name="field"></param>
    private void SetFlag32(ref int flag, bool val, int field)
    {
        // For example, flag 0 with val true and field 3 becomes 8, and setting it false again
        // returns it to 0.
        if (val)
            flag |= 1 << field;
        else
            flag &= ~(1 << field);
    }

    /// <summary>
    /// Returns the name of the database table
    /// </summary>
    /// <returns></returns>
    public static string GetTableName()
    {
        return TableName;
    }

    /// <summary>
    /// Create a dummy object form data reader
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="database"></param>
    /// <param name="enableUndo"></param>
    /// <returns></returns>
    public static SqlitePsrJob CreateFromReader(DbDataReader reader, DatabaseContext database, bool enableUndo)
    {
        if (reader == null)
            return null;
        // Columns are read by position: id, name, track 1, track 2, settings, timestamp, sub id.
        // The SELECT column order must match this. A NULL name or settings value makes GetString
        // throw.
        return new SqlitePsrJob(reader.GetInt32(0), reader.GetString(1), reader.GetInt32(2), reader.GetInt32(3), reader.GetString(4), TimestampConverter.ConvertTimeStamp(reader.GetInt64(5)), reader.GetInt32(6), enableUndo, database);
    }
}
