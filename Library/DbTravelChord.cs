/*
 * DbTravelChord keeps one set of chord-check parameters as a single row of the TravelChord table
 * in a SQLite database reached through DatabaseContext.DbManager. An instance is built in one of
 * two ways. The first constructor followed by an Init overload inserts a new row and reads back
 * its Id. FromReader instead wraps a row that is already stored. Each property setter compares the
 * new value with the cached field, pushes an update that restores the old value onto the undo
 * stack when undo is on, stores the new value, runs a matching update, and then calls Close. Every
 * statement targets the row whose Id equals _id, so Init or FromReader must run before any setter
 * or delete.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Undo.Ado;
using AlneLor.TalvoDor;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// Implements IIdentifiable through Id, which returns _id. This lets other objects read the row key
/// through a cast, the same way the ReferenceTrack setter reads a track's key.
/// </summary>
internal class DbTravelChord : TravelChord, IIdentifiable
{
    /// <summary>
    /// Shared by every database step in this class. It supplies DbManager for commands,
    /// NumberFormat for writing doubles into SQL text, and Factory for loading the reference track.
    /// </summary>
    private DatabaseContext databaseContext;

    /// <summary>
    /// Decides whether setters record the statement that would restore the previous value.
    /// UndoStack is created only when this is true, so every use of UndoStack sits behind this
    /// flag.
    /// </summary>
    protected bool UndoEnabled;
    /// <summary>
    /// Each instance gets its own stack on the context's DbManager. Its entries are complete update
    /// statements that write back the value a setter is about to replace.
    /// </summary>
    protected DbUndoStack UndoStack;

    /// <summary>
    /// DBの主キー.
    /// </summary>
    private int _id;

    /// <summary>
    /// 状態.
    /// </summary>
    private int _property;

    /// <summary>
    /// 名称.
    /// </summary>
    private string _name;

    /// <summary>
    /// データソース.
    /// </summary>
    private string _dataSourceString;

    /// <summary>
    /// 参照曲線.
    /// </summary>
    private ReferenceTrack _referenceTrack;

    /// <summary>
    /// 参照曲線のDBの主キー.
    /// </summary>
    private int _referenceTrackId;

    /// <summary>
    /// 後続長.
    /// </summary>
    private double _subLength;

    /// <summary>
    /// 水平曲線に含まれる直線の短い方の割合.
    /// </summary>
    private double _shortHorChordRatio;

    /// <summary>
    /// 水平曲線に含まれる直線の長い方の割合.
    /// </summary>
    private double _longHorChordRatio;

    /// <summary>
    /// 水平曲線の含まれる直線の短い直線の弦長.
    /// </summary>
    private double _shortHorChordLength;

    /// <summary>
    /// 縦断線形.
    /// </summary>
    private double _shortVertChordRatio;

    /// <summary>
    /// 縦断線形.
    /// </summary>
    private double _longVertChordRatio;

    /// <summary>
    /// 縦断線形.
    /// </summary>
    private double _shortVertChordLength;

    /// <summary>
    /// ねじれ率.
    /// </summary>
    private double _twistRatio;

    /// <summary>
    /// ねじれ率(4枚版).
    /// </summary>
    private double _twistRatio2;

    /// <summary>
    /// 水平曲線.
    /// </summary>
    private double _longHorChordLength;

    /// <summary>
    /// 水平曲線.
    /// </summary>
    private double _shortHorChordRatio2;

    /// <summary>
    /// 水平曲線.
    /// </summary>
    private double _longHorChordRatio2;

    /// <summary>
    /// 縦断線形.
    /// </summary>
    private double _shortVertChordRatio2;

    /// <summary>
    /// 縦断線形.
    /// </summary>
    private double _longVertChordRatio2;

    /// <summary>
    /// 縦断線形.
    /// </summary>
    private double _longVertChordLength;

    /// <summary>
    /// テーブル名.
    /// </summary>
    private string _tableName = "TravelChord";

    /// <summary>
    /// 新規作成用のコンストラクタ.
    /// </summary>
    /// <param name="undoEnabled">Undo enabled.</param>
    /// <param name="database">Database.</param>
    public DbTravelChord(
        bool undoEnabled,
        DatabaseContext database)
    {
        // Store the context before anything else, because the undo stack below is built from
        // databaseContext.DbManager.
        databaseContext = database;
        UndoEnabled = undoEnabled;
        if (undoEnabled)
        {
            // Only created when undo is on; otherwise UndoStack stays null.
            UndoStack = new DbUndoStack(databaseContext.DbManager);
        }

        // Leaves the object unsaved, with _id 0. Name, lengths and the other ratios keep their
        // type defaults until an Init overload inserts the row.
        InitDefaults();
    }

    /// <summary>
    /// DBから読み込んだ値によるコンストラクタ.
    /// </summary>
    public DbTravelChord(
        int id,
        string name,
        string dataSourceString,
        int referenceTrackId,
        double shortHorChordLength,
        double longHorChordLength,
        double shortHorChordRatio,
        double shortHorChordRatio2,
        double longHorChordRatio,
        double longHorChordRatio2,
        double shortVertChordLength,
        double longVertChordLength,
        double shortVertChordRatio,
        double shortVertChordRatio2,
        double longVertChordRatio,
        double longVertChordRatio2,
        double twistRatio,
        double twistRatio2,
        double subLength,
        int property,
        bool undoEnabled,
        DatabaseContext database)
    {
        // Every statement this class builds concatenates this table name.
        _tableName = "TravelChord";
        databaseContext = database;
        UndoEnabled = undoEnabled;
        if (undoEnabled)
        {
            // Same rule as the first constructor: with undo off, UndoStack remains null.
            UndoStack = new DbUndoStack(databaseContext.DbManager);
        }

        // The key comes straight from the stored row, so setters and Delete can use it at once
        // without an insert.
        _id = id;
        _name = name;
        _dataSourceString = dataSourceString;
        _referenceTrackId = referenceTrackId;
        // Left empty on purpose. The ReferenceTrack getter loads the track lazily through the
        // Factory using _referenceTrackId, so no lookup happens while rows are being read.
        _referenceTrack = null;
        _shortHorChordLength = shortHorChordLength;
        _longHorChordLength = longHorChordLength;
        _shortHorChordRatio = shortHorChordRatio;
        _longHorChordRatio = longHorChordRatio;
        _shortHorChordRatio2 = shortHorChordRatio2;
        _longHorChordRatio2 = longHorChordRatio2;
        _shortVertChordLength = shortVertChordLength;
        _longVertChordLength = longVertChordLength;
        _shortVertChordRatio = shortVertChordRatio;
        _longVertChordRatio = longVertChordRatio;
        _shortVertChordRatio2 = shortVertChordRatio2;
        _longVertChordRatio2 = longVertChordRatio2;
        _twistRatio = twistRatio;
        _twistRatio2 = twistRatio2;
        _subLength = subLength;
        // Only assigns the field. SetProperty would write an update and push an undo entry, which
        // is not wanted for a value just read from the database.
        SetState(property);
    }

    /// <summary>
    /// 既定値で初期化.
    /// </summary>
    private void InitDefaults()
    {
        // An unsaved object has state 0 and key 0. Key 0 is the value Delete also leaves behind.
        _property = 0;
        _id = 0;
        // Both horizontal ratio fields start at 0.4. Every Init overload overwrites them with its
        // own arguments.
        _longHorChordRatio = 0.4;
        _shortHorChordRatio = 0.4;
    }

    /// <summary>
    /// Fills every field from the arguments and inserts one new row. It then reads back the
    /// generated key into _id, after which setters and Delete act on that row.
    /// </summary>
    private void Init(string strName,
        ReferenceTrack strReferenceTrack,
        string strDataSourceString,
        double dShortHorChordLength,
        double dLongHorChordLength,
        double dShortHorChordRatio,
        double dShortHorChordRatio2,
        double dLongHorChordRatio,
        double dLongHorChordRatio2,
        double dShortVertChordLength,
        double dLongVertChordLength,
        double dShortVertChordRatio,
        double dShortVertChordRatio2,
        double dLongVertChordRatio,
        double dLongVertChordRatio2,
        double dTwistRatio,
        double dTwistRatio2)
    {
        // The stored name is whatever DataChecker.CreateValidName returns, so it can differ from
        // strName.
        _name = DataChecker.CreateValidName(strName);
        _referenceTrack = strReferenceTrack;
        _dataSourceString = strDataSourceString;
        _shortHorChordLength = dShortHorChordLength;
        _longHorChordLength = dLongHorChordLength;
        _longHorChordRatio = dLongHorChordRatio;
        _longHorChordRatio2 = dLongHorChordRatio2;
        _shortHorChordRatio = dShortHorChordRatio;
        _shortHorChordRatio2 = dShortHorChordRatio2;
        _shortVertChordLength = dShortVertChordLength;
        _longVertChordLength = dLongVertChordLength;
        _longVertChordRatio = dLongVertChordRatio;
        _longVertChordRatio2 = dLongVertChordRatio2;
        _shortVertChordRatio = dShortVertChordRatio;
        _shortVertChordRatio2 = dShortVertChordRatio2;
        _twistRatio = dTwistRatio;
        _twistRatio2 = dTwistRatio2;
        // SubLength is not among the arguments; every new row gets 1e8 here.
        _subLength = 1e8;
        // A key of 0 means no reference track. The getter treats 0 the same way and skips the
        // Factory lookup.
        _referenceTrackId = 0;
        // A track that does not implement IIdentifiable, or a null track as passed by the public
        // overload, leaves the key at 0.
        IIdentifiable identifiable = _referenceTrack as IIdentifiable;
        if (identifiable != null)
        {
            _referenceTrackId = identifiable.Id;
        }

        // Open(true) hands back a command on the managed connection. The matching Close below
        // releases it once the insert and key read are done.
        DbCommand insertCommand = databaseContext.DbManager.Open(true);
        try
        {
            // The values follow exactly the column order of GetColumnList. Doubles are formatted
            // with the context's NumberFormat so that the SQL text does not depend on the current
            // thread culture. The two strings are bound as parameters instead.
            insertCommand.CommandText = "insert into " +
                                        _tableName +
                                        " (" +
                                        GetColumnList() +
                                        ") values (@Name, @DataSourceString, " +
                                        _referenceTrackId +
                                        ", " +
                                        _shortHorChordLength.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _longHorChordLength.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _shortHorChordRatio.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _shortHorChordRatio2.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _longHorChordRatio.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _longHorChordRatio2.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _shortVertChordLength.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _longVertChordLength.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _shortVertChordRatio.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _shortVertChordRatio2.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _longVertChordRatio.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _longVertChordRatio2.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _twistRatio.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _twistRatio2.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _subLength.ToString(databaseContext.NumberFormat) +
                                        ", " +
                                        _property + ")";
            // Name is user text, so it is passed through a parameter rather than concatenated into
            // the statement.
            insertCommand.Parameters.Add(
                new SQLiteParameter(
                    "@Name",
                    _name));
            // The data source string is bound the same way. The public Init overloads pass an
            // empty string here.
            insertCommand.Parameters.Add(
                new SQLiteParameter(
                    "@DataSourceString",
                    _dataSourceString));

            insertCommand.ExecuteNonQuery();
            // SQLite's last_insert_rowid() returns the rowid of the latest insert on this
            // connection. The key must therefore be read with the same command, right after
            // ExecuteNonQuery.
            insertCommand.CommandText = "select Id from " +
                                        _tableName +
                                        " where rowid=last_insert_rowid()";
            // From here on, every setter, ClearRecords and Delete use this key in their where
            // clauses.
            _id = Convert.ToInt32(insertCommand.ExecuteScalar());
        }
        finally
        {
            // The command is disposed whether or not the insert or key read throws.
            insertCommand?.Dispose();
        }

        databaseContext.DbManager.Close();
    }

    /// <summary>
    /// レコードの削除.
    /// </summary>
    public override void ClearRecords()
    {
        // Removes only the child TravelChordRecord rows that point at this row. The TravelChord
        // row itself and _id stay, and no undo entry is recorded.
        using (DbCommand command = databaseContext.DbManager.Open(true))
        {
            command.CommandText = "delete from TravelChordRecord where TravelChord=" + _id;
            command.ExecuteNonQuery();
        }

        databaseContext.DbManager.Close();
    }

    /// <summary>
    /// チェック要素レコードの削除.
    /// </summary>
    public override void Delete()
    {
        // Child records are deleted first and the owning row second, in the same command before a
        // single Close.
        using (DbCommand command = databaseContext.DbManager.Open(true))
        {
            command.CommandText = "delete from TravelChordRecord where TravelChord=" +
                                  _id;

            command.ExecuteNonQuery();
            // Deletes this object's own row, identified by the current key.
            command.CommandText = "delete from " +
                                  _tableName +
                                  " where Id=" +
                                  _id;
            command.ExecuteNonQuery();
        }

        databaseContext.DbManager.Close();

        // After deletion Id reports 0, so later setters would target Id 0 instead of the removed
        // row.
        _id = 0;
    }

    /// <summary>
    /// 名称を取得・設定する.
    /// </summary>
    public override string Name
    {
        get => _name;

        set
        {
            // The raw value is compared before validation. A value that differs from _name but
            // validates to the same text still causes a write and an undo entry.
            if (value != _name)
            {
                if (UndoEnabled)
                {
                    // The undo entry is built before _name is overwritten, so its parameter holds
                    // the old name that restores the row.
                    UndoStack.PushBack(
                        "update " + _tableName + " set Name=@Name where Id=" + _id,
                        new SQLiteParameter(
                            "@Name",
                            _name));
                }

                // The getter then returns the validated name, which may not equal the value that
                // was assigned.
                _name = DataChecker.CreateValidName(value);

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    // Same statement text as the undo entry, but bound to the new validated name.
                    command.CommandText = "update " + _tableName + " set Name=@Name where Id=" + _id;
                    command.Parameters.Add(
                        new SQLiteParameter(
                            "@Name",
                            _name));
                    command.ExecuteNonQuery();
                }

                // Close follows the using block, so it runs after the command has been disposed.
                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="strName">Name.</param>
    public override void Init(string strName)
    {
        // Calls the public overload with these values in order: short/long horizontal lengths 10.0
        // and 40.0, four horizontal ratios of 1.0, short/long vertical lengths 10.0 and 40.0, four
        // vertical ratios of 1.0, and twist values 3.0 and 3.0.
        Init(strName,
            10.0,
            40.0,
            1.0,
            1.0,
            1.0,
            1.0,
            10.0,
            40.0,
            1.0,
            1.0,
            1.0,
            1.0,
            3.0,
            3.0);
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    /// <param name="strName">Name.</param>
    /// <param name="dShortHorChordLength">Short hor chord length.</param>
    /// <param name="dLongHorChordLength">Long hor chord length.</param>
    /// <param name="dShortHorChordRatio">Short hor chord ratio.</param>
    /// <param name="dShortHorChordRatio2">Short hor chord ratio 2.</param>
    /// <param name="dLongHorChordRatio">Long hor chord ratio.</param>
    /// <param name="dLongHorChordRatio2">Long hor chord ratio 2.</param>
    /// <param name="dShortVertChordLength">Short Vert chord length.</param>
    /// <param name="dLongVertChordLength">Long Vert chord length.</param>
    /// <param name="dShortVertChordRatio">Short Vert chord ratio.</param>
    /// <param name="dShortVertChordRatio2">Short Vert chord ratio 2.</param>
    /// <param name="dLongVertChordRatio">Long Vert chord ratio.</param>
    /// <param name="dLongVertChordRatio2">Long Vert chord ratio 2.</param>
    /// <param name="dTwistRatio">Twist ratio.</param>
    /// <param name="dTwistRatio2">Twist ratio 2.</param>
    public override void Init(
        string strName,
        double dShortHorChordLength,
        double dLongHorChordLength,
        double dShortHorChordRatio,
        double dShortHorChordRatio2,
        double dLongHorChordRatio,
        double dLongHorChordRatio2,
        double dShortVertChordLength,
        double dLongVertChordLength,
        double dShortVertChordRatio,
        double dShortVertChordRatio2,
        double dLongVertChordRatio,
        double dLongVertChordRatio2,
        double dTwistRatio,
        double dTwistRatio2)
    {
        // Passes no reference track and an empty data source string. The inserted row therefore
        // has ReferenceTrack 0 and DataSourceString "".
        Init(strName,
            null,
            "",
            dShortHorChordLength,
            dLongHorChordLength,
            dShortHorChordRatio,
            dShortHorChordRatio2,
            dLongHorChordRatio,
            dLongHorChordRatio2,
            dShortVertChordLength,
            dLongVertChordLength,
            dShortVertChordRatio,
            dShortVertChordRatio2,
            dLongVertChordRatio,
            dLongVertChordRatio2,
            dTwistRatio,
            dTwistRatio2);
    }

    /// <summary>
    /// 平面線形.
    /// </summary>
    public override Alignment Alignment =>
        ReferenceTrack?.Alignment;

    // 参照曲線.
    /// <summary>
    /// 参照曲線を取得・設定する.
    /// </summary>
    public override ReferenceTrack ReferenceTrack
    {
        get
        {
            // A track already set or already loaded is returned without touching the database.
            if (_referenceTrack != null)
            {
                return _referenceTrack;
            }

            // Key 0 means no track, so the getter returns null without a lookup.
            if (_referenceTrackId != 0)
            {
                // The result is cached in _referenceTrack. If the Factory returns null, the next
                // get asks it again, because the cache test above fails.
                _referenceTrack = databaseContext.Factory.GetReferenceTrack(_referenceTrackId);
            }

            return _referenceTrack;
        }

        set
        {
            // Only tracks that implement IIdentifiable can be stored, since the row keeps just the
            // track's key.
            IIdentifiable identifiable = value as IIdentifiable;
            // A null or non-identifiable value is ignored, so this setter cannot clear the track.
            // A different object with the same key is also ignored and does not replace the cached
            // instance.
            if (identifiable == null || identifiable.Id == _referenceTrackId)
            {
                return;
            }

            if (UndoEnabled)
            {
                // Records the previous key, which may be 0, so undo can point the row back at the
                // old track.
                UndoStack.PushBack(
                    "update " +
                    _tableName +
                    " set ReferenceTrack=" +
                    _referenceTrackId +
                    " where Id=" +
                    _id);
            }

            // The object and its key are updated together, so the getter returns this instance
            // without a Factory lookup.
            _referenceTrack = value;
            _referenceTrackId = identifiable.Id;
            using (DbCommand command = databaseContext.DbManager.Open(true))
            {
                command.CommandText = "update " +
                                      _tableName +
                                      " set ReferenceTrack=" +
                                      _referenceTrackId +
                                      " where Id=" +
                                      _id;
                command.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary>
    /// データソース.
    /// </summary>
    public override string DataSource
    {
        get => _dataSourceString;

        set
        {
            // Plain string comparison. Unlike Name, the new value is stored without validation.
            if (value != _dataSourceString)
            {
                if (UndoEnabled)
                {
                    // Built before _dataSourceString changes, so the undo parameter carries the
                    // old text.
                    UndoStack.PushBack(
                        "update " + _tableName + " set DataSourceString=@DataSourceString where Id=" + _id,
                        new SQLiteParameter(
                            "@DataSourceString",
                            _dataSourceString));
                }

                _dataSourceString = value;
                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    // Writes the new text through a parameter, the same way the insert does.
                    command.CommandText = "update " + _tableName + " set DataSourceString=@DataSourceString where Id=" +
                                          _id;
                    command.Parameters.Add(
                        new SQLiteParameter(
                            "@DataSourceString",
                            _dataSourceString));

                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 移動体の弦の曲線分類.情報の取得（通常クエリーで標準パラメータを使うときはこちらを使う）
    /// </summary>
    /// <value>The travel chord records.</value>
    public override List<TravelChordRecord> TravelChordRecords
    {
        get
        {
            // The list is rebuilt from the database on every get; nothing is cached. An object
            // with no child rows yields an empty list.
            var result = new List<TravelChordRecord>();
            using (DbCommand command = databaseContext.DbManager.Open(true))
            {
                // Selects the child records whose TravelChord column equals this row's key, sorted
                // by Sta.
                command.CommandText = TravelChordEntry.GetSelectPrefix() + " where TravelChord=" + _id + " order by Sta";
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each record is built with the same context and undo flag as this
                            // object, so edits to it follow the same undo setting.
                            result.Add(TravelChordEntry.ReadFromReader(reader, databaseContext, UndoEnabled));
                        }
                    }
                }
                catch (Exception)
                {
                    // On a read failure the manager is told to roll back and is closed, then the
                    // original exception is rethrown unchanged.
                    databaseContext.DbManager.RollBack = true;
                    databaseContext.DbManager.Close();
                    throw;
                }
            }

            // Reached only when every row was read.
            databaseContext.DbManager.Close();

            return result;
        }
    }

    /// <summary>
    /// 短形式水平曲線長.
    /// </summary>
    public override double ShortHorChordLength
    {
        get => _shortHorChordLength;

        set
        {
            // Values.IsEqual decides whether anything happens. When it reports the values equal,
            // no undo entry is pushed and no SQL runs.
            if (!Values.IsEqual(value, _shortHorChordLength))
            {
                if (UndoEnabled)
                {
                    // The old value is written into the undo statement as a literal with the
                    // context's NumberFormat. For example, an old value of 10 yields an update
                    // that sets ShortHorChordLength back to 10 for this Id.
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set ShortHorChordLength=" +
                        _shortHorChordLength.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                // The field changes before the update runs, so the update text below picks up the
                // new value.
                _shortHorChordLength = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    // Writes the new value into the row identified by _id, formatted the same way
                    // as the insert.
                    command.CommandText = "update " +
                                          _tableName +
                                          " set ShortHorChordLength=" +
                                          _shortHorChordLength.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 長形式水平曲線長.
    /// </summary>
    public override double LongHorChordLength
    {
        get => _longHorChordLength;

        set
        {
            // Same sequence as ShortHorChordLength, applied to the LongHorChordLength column:
            // compare, push the old value, assign, update, close.
            if (!Values.IsEqual(value, _longHorChordLength))
            {
                if (UndoEnabled)
                {
                    // Captures the old long horizontal length before it is overwritten.
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set LongHorChordLength=" +
                        _longHorChordLength.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _longHorChordLength = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set LongHorChordLength=" +
                                          _longHorChordLength.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 最小水平弦比.
    /// </summary>
    public override double ShortHorChordRatio
    {
        get => _shortHorChordRatio;

        set
        {
            // Same sequence, applied to the ShortHorChordRatio column.
            if (!Values.IsEqual(value, _shortHorChordRatio))
            {
                if (UndoEnabled)
                {
                    // Captures the old ratio before it is overwritten.
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set ShortHorChordRatio=" +
                        _shortHorChordRatio.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _shortHorChordRatio = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set ShortHorChordRatio=" +
                                          _shortHorChordRatio.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 最小水平弦比.
    /// </summary>
    public override double ShortHorChordRatio2
    {
        get => _shortHorChordRatio2;

        set
        {
            // Same sequence, applied to the ShortHorChordRatio2 column, which is separate from
            // ShortHorChordRatio.
            if (!Values.IsEqual(value, _shortHorChordRatio2))
            {
                if (UndoEnabled)
                {
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set ShortHorChordRatio2=" +
                        _shortHorChordRatio2.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _shortHorChordRatio2 = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set ShortHorChordRatio2=" +
                                          _shortHorChordRatio2.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 最大水平弦比.
    /// </summary>
    public override double LongHorChordRatio
    {
        get => _longHorChordRatio;

        set
        {
            // Same sequence, applied to the LongHorChordRatio column.
            if (!Values.IsEqual(value, _longHorChordRatio))
            {
                if (UndoEnabled)
                {
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set LongHorChordRatio=" +
                        _longHorChordRatio.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _longHorChordRatio = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set LongHorChordRatio=" +
                                          _longHorChordRatio.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 最大水平弦比.
    /// </summary>
    public override double LongHorChordRatio2
    {
        get => _longHorChordRatio2;

        set
        {
            // Same sequence, applied to the LongHorChordRatio2 column.
            if (!Values.IsEqual(value, _longHorChordRatio2))
            {
                if (UndoEnabled)
                {
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set LongHorChordRatio2=" +
                        _longHorChordRatio2.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _longHorChordRatio2 = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set LongHorChordRatio2=" +
                                          _longHorChordRatio2.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 最小垂直弦長.
    /// </summary>
    public override double ShortVertChordLength
    {
        get => _shortVertChordLength;

        set
        {
            // Same sequence, applied to the ShortVertChordLength column.
            if (!Values.IsEqual(value, _shortVertChordLength))
            {
                if (UndoEnabled)
                {
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set ShortVertChordLength=" +
                        _shortVertChordLength.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _shortVertChordLength = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set ShortVertChordLength=" +
                                          _shortVertChordLength.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 最大垂直弦長.
    /// </summary>
    public override double LongVertChordLength
    {
        get => _longVertChordLength;

        set
        {
            // Same sequence, applied to the LongVertChordLength column.
            if (!Values.IsEqual(value, _longVertChordLength))
            {
                if (UndoEnabled)
                {
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set LongVertChordLength=" +
                        _longVertChordLength.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _longVertChordLength = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set LongVertChordLength=" +
                                          _longVertChordLength.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 最小垂直弦比.
    /// </summary>
    public override double ShortVertChordRatio
    {
        get => _shortVertChordRatio;

        set
        {
            // Same sequence, applied to the ShortVertChordRatio column.
            if (!Values.IsEqual(value, _shortVertChordRatio))
            {
                if (UndoEnabled)
                {
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set ShortVertChordRatio=" +
                        _shortVertChordRatio.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _shortVertChordRatio = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set ShortVertChordRatio=" +
                                          _shortVertChordRatio.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 最小垂直弦比.
    /// </summary>
    public override double ShortVertChordRatio2
    {
        get => _shortVertChordRatio2;

        set
        {
            // Same sequence, applied to the ShortVertChordRatio2 column.
            if (!Values.IsEqual(value, _shortVertChordRatio2))
            {
                if (UndoEnabled)
                {
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set ShortVertChordRatio2=" +
                        _shortVertChordRatio2.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _shortVertChordRatio2 = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set ShortVertChordRatio2=" +
                                          _shortVertChordRatio2.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 最大垂直弦比.
    /// </summary>
    public override double LongVertChordRatio
    {
        get => _longVertChordRatio;

        set
        {
            // Same sequence, applied to the LongVertChordRatio column.
            if (!Values.IsEqual(value, _longVertChordRatio))
            {
                if (UndoEnabled)
                {
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set LongVertChordRatio=" +
                        _longVertChordRatio.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _longVertChordRatio = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set LongVertChordRatio=" +
                                          _longVertChordRatio.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 最大垂直弦比.
    /// </summary>
    public override double LongVertChordRatio2
    {
        get => _longVertChordRatio2;

        set
        {
            // Same sequence, applied to the LongVertChordRatio2 column.
            if (!Values.IsEqual(value, _longVertChordRatio2))
            {
                if (UndoEnabled)
                {
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set LongVertChordRatio2=" +
                        _longVertChordRatio2.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _longVertChordRatio2 = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set LongVertChordRatio2=" +
                                          _longVertChordRatio2.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// ねじれ率.
    /// </summary>
    public override double TwistRangeLength
    {
        // This property is backed by _twistRatio and writes the TwistRatio column, not a column
        // with its own name.
        get => _twistRatio;

        set
        {
            // Same sequence as the other numeric setters. Changes smaller than what Values.IsEqual
            // accepts as different are dropped.
            if (!Values.IsEqual(value, _twistRatio))
            {
                if (UndoEnabled)
                {
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set TwistRatio=" +
                        _twistRatio.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _twistRatio = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set TwistRatio=" +
                                          _twistRatio.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// ねじれ率(4枚版).
    /// </summary>
    public override double Twist2RangeLength
    {
        // Backed by _twistRatio2 and writes the TwistRatio2 column.
        get => _twistRatio2;

        set
        {
            // Same sequence, applied to TwistRatio2.
            if (!Values.IsEqual(value, _twistRatio2))
            {
                if (UndoEnabled)
                {
                    UndoStack.PushBack(
                        "update " +
                        _tableName +
                        " set TwistRatio2=" +
                        _twistRatio2.ToString(databaseContext.NumberFormat) +
                        " where Id=" +
                        _id);
                }

                _twistRatio2 = value;

                using (DbCommand command = databaseContext.DbManager.Open(true))
                {
                    command.CommandText = "update " +
                                          _tableName +
                                          " set TwistRatio2=" +
                                          _twistRatio2.ToString(databaseContext.NumberFormat) +
                                          " where Id=" +
                                          _id;
                    command.ExecuteNonQuery();
                }

                databaseContext.DbManager.Close();
            }
        }
    }

    // 状態
    /// <summary>
    /// 状態ステート.
    /// </summary>
    /// <param name="iState">State.</param>
    private void SetState(int iState)
    {
        // Sets the cached state only. The constructor uses it because the value already came from
        // the row.
        _property = iState;
    }

    /// <summary>
    /// ステート取得.
    /// </summary>
    /// <returns>The state.</returns>
    private int GetState()
    {
        // Returns 0 whatever _property holds.
        return 0;
    }

    /// <summary>
    /// 状態設定.
    /// </summary>
    /// <param name="iState">I state.</param>
    private void SetProperty(int iState)
    {
        // An unchanged state is a no-op: no undo entry and no SQL.
        if (iState == _property)
        {
            return;
        }

        if (UndoEnabled)
        {
            // The previous state is written as an integer literal so undo can restore it.
            UndoStack.PushBack(
                "update " +
                _tableName +
                " set Property=" +
                _property +
                " where Id=" +
                _id);
        }

        // The field is assigned first, so the update below writes the new state.
        _property = iState;

        using (DbCommand command2 = databaseContext.DbManager.Open(true))
        {
            command2.CommandText = "update " +
                                   _tableName +
                                   " set Property=" +
                                   _property +
                                   " where Id=" +
                                   _id;
            command2.ExecuteNonQuery();
        }

        databaseContext.DbManager.Close();
    }

    /// <summary>
    /// マスク.
    /// </summary>
    /// <returns><c>true</c>, if mask was gotten, <c>false</c> otherwise.</returns>
    /// <param name="iState">State.</param>
    /// <param name="iPos">Position.</param>
    private bool GetMask(int iState, int iPos)
    {
        // Tests one bit. With iState 5 (binary 101), iPos 2 gives 5 & 4 = 4, which is true. iPos 1
        // gives 5 & 2 = 0, which is false.
        return (iState & (1 << iPos)) != 0;
    }

    /// <summary>
    /// マスク設定.
    /// </summary>
    /// <param name="iProperty">Property.</param>
    /// <param name="bFlag">If set to <c>true</c> b flag.</param>
    /// <param name="iPos">Position.</param>
    private void SetMask(ref int iProperty,
        bool bFlag,
        int iPos)
    {
        // Changes one bit of the caller's variable in place through ref. With iProperty 5, setting
        // bit 1 gives 7. Clearing bit 0 gives 5 & ~1 = 4.
        if (bFlag)
        {
            // C# masks an int shift count to its low five bits, so an iPos of 32 acts on bit 0.
            iProperty |= 1 << iPos;
        }
        else
        {
            iProperty &= ~(1 << iPos);
        }
    }

    /// <summary>
    /// Gets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public int Id => _id;

    /// <summary>
    /// 列名一覧取得.
    /// </summary>
    /// <returns>The column list.</returns>
    public static string GetColumnList() =>
        "Name, DataSourceString, ReferenceTrack, " +
        "ShortHorChordLength, LongHorChordLength, " +
        "ShortHorChordRatio, ShortHorChordRatio2, " +
        "LongHorChordRatio, LongHorChordRatio2, " +
        "ShortVertChordLength, LongVertChordLength, " +
        "ShortVertChordRatio, ShortVertChordRatio2, " +
        "LongVertChordRatio, LongVertChordRatio2, " +
        "TwistRatio, TwistRatio2, SubLength, Property";

    /// <summary>
    /// DBの読み込み結果からインスタンスを生成する.
    /// </summary>
    /// <returns>The travel chord.</returns>
    /// <param name="reader">Reader.</param>
    /// <param name="dataBaseArg">Data base arg.</param>
    /// <param name="isOnUndo">Is on undo.</param>
    public static DbTravelChord FromReader(
        DbDataReader reader,
        DatabaseContext dataBaseArg,
        bool isOnUndo)
    {
        // A null reader yields null instead of an exception.
        if (reader != null)
        {
            // Expects column 0 to be Id, followed by the columns of GetColumnList in order. That
            // means Name at 1, DataSourceString at 2, ReferenceTrack at 3, fifteen doubles at 4
            // through 18 ending with SubLength, and Property at 19. Only DataSourceString is
            // checked for NULL. isOnUndo becomes the undo flag of the new object.
            return new DbTravelChord(
                reader.GetInt32(0),
                reader.GetString(1),
                reader.IsDBNull(2) ? null : reader.GetString(2),
                reader.GetInt32(3),
                reader.GetDouble(4),
                reader.GetDouble(5),
                reader.GetDouble(6),
                reader.GetDouble(7),
                reader.GetDouble(8),
                reader.GetDouble(9),
                reader.GetDouble(10),
                reader.GetDouble(11),
                reader.GetDouble(12),
                reader.GetDouble(13),
                reader.GetDouble(14),
                reader.GetDouble(15),
                reader.GetDouble(16),
                reader.GetDouble(17),
                reader.GetDouble(18),
                reader.GetInt32(19),
                isOnUndo,
                dataBaseArg);
        }

        // Callers must handle a null result when they pass no reader.
        return null;
    }
}
