/*
 * Keeps one relative travel-chord job as a row in a SQLite table reached through a
 * DatabaseContext, mirroring every column in a field so that getters never query. Each setter
 * skips equal values, pushes an undo entry unless undo is disabled, updates the field, then opens
 * a command through DbManager, runs the statement and closes the manager. Init goes through
 * CreateRecord, which writes the job and reads back the id that keys every later statement; the
 * first constructor wraps an existing row by its id instead. Records rereads the record rows on
 * each access, and ClearRecords and Delete run statements keyed on that id.
 */
using AlneLor.TalvoDor.Constants;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;

namespace AlneLor.Data.QualityReport
{
    /// <summary>
    /// Id exposes mId through IIdentifiable: it holds the row id after the first constructor or
    /// CreateRecord, -1 after the database-update constructor, and 0 after Delete.
    /// </summary>
    class SqlRelativeTravelChord : RelativeTravelChord, IIdentifiable
    {
        #region Class RelativeTravelChord

        /// <summary>
        /// This context supplies the DbManager that opens a command for each statement and is
        /// closed after it, and the NumberFormat that formats every double placed into command
        /// text.
        /// </summary>
        DatabaseContext mDatabase;
        /// <summary>
        /// Protected, so derived classes can switch it on. While it is false, every setter and
        /// SetRecsOptions push an undo entry before writing.
        /// </summary>
        protected bool IsUndoDisabled;
        /// <summary>
        /// A setter dereferences this whenever IsUndoDisabled is false, so it has to be assigned
        /// before the first change made with undo enabled.
        /// </summary>
        protected AlneLor.Data.Undo.Ado.DbUndoStack UndoStack;
        /// <summary>
        /// Every statement appends this id to its text as its key, so it must match the row before
        /// any setter, Records, ClearRecords or Delete runs.
        /// </summary>
        int mId;
        /// <summary>
        /// The default table name is a string-table entry. The database-update constructor replaces
        /// it with a different entry before anything reads it.
        /// </summary>
        string mTableName = StringTable.pao(14095);
        string mDataSource = "";
        string mName = "";
        double mShortChordLength;
        double mLongChordLength;
        double mShortChordRatioStart;
        double mLongChordRatioStart;
        double mShortChordRatioEnd;
        double mLongChordRatioEnd;
        double mTwistRangeLength;
        /// <summary>
        /// A bit field that IsBitSet and SetBit read and change. CreateRecord starts it at
        /// DefaultRecsOptions, which is 0, and the first constructor leaves it at the int default
        /// of 0.
        /// </summary>
        int mRecsOptions;

        /// <summary>
        /// Wraps a row that already exists. All values come from the caller and nothing is written
        /// to the database, so the arguments must match what the row holds.
        /// </summary>
        public SqlRelativeTravelChord(int id, string name, string dataSource, double shortChordLength, double longChordLength
            , double shortChordRatioStart, double shortChordRatioEnd
            , double longChordRatioStart, double longChordRatioEnd, double twistRangeLength, int IsReference, DatabaseContext quality)
        {
            mId = id;
            mName = name;
            mDataSource = dataSource;
            mShortChordLength = shortChordLength;
            mLongChordLength = longChordLength;
            mShortChordRatioStart = shortChordRatioStart;
            mLongChordRatioStart = longChordRatioStart;
            mShortChordRatioEnd = shortChordRatioEnd;
            mLongChordRatioEnd = longChordRatioEnd;
            mTwistRangeLength = twistRangeLength;
            IsUndoDisabled = false;
            mDatabase = quality;
        }
        /// <summary>
        /// Use this constructor only when updating database
        /// </summary>
        public SqlRelativeTravelChord(DatabaseContext quality)
        {
            // The table name is swapped first, so every statement built later on this object uses
            // this entry.
            mTableName = StringTable.pao(14089);
            mDataSource = "";
            mName = "";
            // ResetFields sets mId to -1, so the object points at no row until CreateRecord
            // assigns one.
            ResetFields();
            IsUndoDisabled = false;
            mDatabase = quality;
        }
        /// <summary>
        /// Clears only the id, name and data source; the chord values keep their double defaults of
        /// 0.
        /// </summary>
        void ResetFields()
        {
            mId = -1;
            mName = "";
            mDataSource = "";
        }
        public override string Name
        {
            get
            { return mName; }
            set
            {
                // The check compares the value as passed, while the field receives
                // CreateValidName's output. A value that differs from mName only before that
                // conversion still leads to a write and an undo entry.
                if (value != mName)
                {
                    // The undo entry is the same command text paired with the old name as its
                    // parameter. It is pushed before mName changes, so it still captures the
                    // previous value.
                    if (!IsUndoDisabled)
                        UndoStack.PushBack(StringTable.pao(14083) + mTableName + StringTable.pao(14107) + mId, new SQLiteParameter(StringTable.pao(14143), mName));
                    mName = Data.Helper.DataChecker.CreateValidName(value);
                    // Open(true) hands back a command for the manager. The command is disposed in
                    // finally and the manager is closed after that, the same sequence every writer
                    // in this class follows.
                    DbCommand dbCommand = mDatabase.DbManager.Open(true);
                    try
                    {
                        dbCommand.CommandText = StringTable.pao(14083) + mTableName + StringTable.pao(14107) + mId;
                        // The name goes in as a SQLite parameter rather than as literal text, so
                        // quotes in a name cannot alter the statement.
                        dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(14143), mName));
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }
                    mDatabase.DbManager.Close();
                }
            }
        }
        public override void Init(string name)
        {
            // Defaults, traced through CreateRecord's parameter order: empty data source, short
            // chord 10, long chord 40, all four ratios 1, and twist range 3.
            CreateRecord(name, "", 10, 40, 1, 1, 1, 1, 3);
        }
        /// <summary>
        /// The arguments pass straight through. CreateRecord takes the short start and end before
        /// the long start and end, matching this signature.
        /// </summary>
        public override void Init(string name, double shortC, double longC, double shortStart, double shortEnd, double longStart, double longEnd, double twist)
        {
            CreateRecord(name, "", shortC, longC, shortStart, shortEnd, longStart, longEnd, twist);
        }
        public override void Delete()
        {
            // Both statements run on one command, in order, before the manager is closed.
            DbCommand dbCommand = mDatabase.DbManager.Open(true);
            try
            {
                // The first statement is built from the id alone, without mTableName. The second,
                // which includes mTableName, runs only after it.
                dbCommand.CommandText = StringTable.pao(14136) + mId + StringTable.pao(14169);
                dbCommand.ExecuteNonQuery();
                dbCommand.CommandText = StringTable.pao(14166) + mTableName + StringTable.pao(14185) + mId + StringTable.pao(14169);
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }
            mDatabase.DbManager.Close();
            // After the row is removed, mId becomes 0. Any later setter or query on this object
            // would then key on 0.
            mId = 0;
        }
        public override void ClearRecords()
        {
            // The using block disposes the command, and Close follows it. The statement is keyed
            // on mId and does not include mTableName, and the job's fields and mId stay as they
            // are.
            using (DbCommand dbCommand = mDatabase.DbManager.Open(true))
            {
                dbCommand.CommandText = StringTable.pao(14206) + mId + StringTable.pao(14239);
                dbCommand.ExecuteNonQuery();
            }
            mDatabase.DbManager.Close();
        }
        public override string DataSource
        {
            get { return mDataSource; }
            set
            {
                if (value != mDataSource)
                {
                    if (!IsUndoDisabled)
                        UndoStack.PushBack(StringTable.pao(14236) + mTableName + StringTable.pao(14228) + mId, new SQLiteParameter(StringTable.pao(14264), mDataSource));
                    mDataSource = value;
                    DbCommand dbCommand = mDatabase.DbManager.Open(true);
                    try
                    {
                        dbCommand.CommandText = StringTable.pao(14236) + mTableName + StringTable.pao(14228) + mId;
                        dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(14264), mDataSource));
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }
                    mDatabase.DbManager.Close();
                }
            }
        }
        public override List<RelativeTravelChordRecord> Records
        {
            get
            {
                // A new list is built on each read. Adding to it or removing from it writes
                // nothing back, and every access queries the database again.
                List<RelativeTravelChordRecord> retVal = new List<RelativeTravelChordRecord>();
                DbCommand dbCommand = mDatabase.DbManager.Open(true);
                try
                {
                    // The query is keyed on mId. The column positions read below depend on the
                    // column order this text selects.
                    dbCommand.CommandText = StringTable.pao(14257) + mId + StringTable.pao(13852);
                    try
                    {
                        using (DbDataReader reader = dbCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Column 16 holds an integer turned into a Side with
                                // Enum.ToObject. Enum.ToObject accepts an integer with no matching
                                // member without raising an error.
                                Side side = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(16));
                                // Column 1 is not read; this job's mId is passed in its place.
                                // Columns 2 and 3 are read as strings and 4 through 15 as doubles,
                                // in that order, with the Side last before the context.
                                retVal.Add(new DbTravelChordRecord(
                                      reader.GetInt32(0)
                                    , mId
                                    , reader.GetString(2)
                                    , reader.GetString(3)
                                    , reader.GetDouble(4)
                                    , reader.GetDouble(5)
                                    , reader.GetDouble(6)
                                    , reader.GetDouble(7)
                                    , reader.GetDouble(8)
                                    , reader.GetDouble(9)
                                    , reader.GetDouble(10)
                                    , reader.GetDouble(11)
                                    , reader.GetDouble(12)
                                    , reader.GetDouble(13)
                                    , reader.GetDouble(14)
                                    , reader.GetDouble(15)
                                    , side
                                    , mDatabase
                                    ));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // If reading fails, the manager is flagged for rollback and closed before
                        // the exception is rethrown. The finally still disposes the command, but
                        // the Close below runs only after a successful read.
                        mDatabase.DbManager.RollBack = true;
                        mDatabase.DbManager.Close();
                        throw;
                    }
                }
                finally
                {
                    if (dbCommand != null)
                        dbCommand.Dispose();
                }
                mDatabase.DbManager.Close();
                return retVal;
            }
        }
        /// <summary>
        /// RelativeTravelChords_Id must be set or retreived.
        /// </summary>
        void CreateRecord(string name, string ds, double shortLen, double longLen
            , double shortRatioStart, double shortRatioEnd, double longRatioStart, double longRatioEnd, double twistRangeLength)
        {
            // The name is normalised before it is stored, as in the Name setter, so the written
            // row and mName agree.
            mName = Data.Helper.DataChecker.CreateValidName(name);
            mDataSource = ds;
            mShortChordLength = shortLen;
            mLongChordLength = longLen;
            mLongChordRatioStart = longRatioStart;
            mShortChordRatioStart = shortRatioStart;
            mLongChordRatioEnd = longRatioEnd;
            mShortChordRatioEnd = shortRatioEnd;
            mTwistRangeLength = twistRangeLength;
            // New records always start with every option bit clear.
            mRecsOptions = DefaultRecsOptions();

            DbCommand dbCommand = mDatabase.DbManager.Open(true);
            try
            {
                // The eight numbers go into the text as literals, in this order: short length,
                // long length, short start, short end, long start, long end, twist range and
                // options, separated by the same string-table entry. For Init(name) that gives 10,
                // 40, 1, 1, 1, 1, 3, 0. Name and data source go in as parameters.
                dbCommand.CommandText = StringTable.pao(13848) + mTableName
                    + StringTable.pao(13867) + mShortChordLength.ToString(mDatabase.NumberFormat)
                    + StringTable.pao(13911) + mLongChordLength.ToString(mDatabase.NumberFormat)
                    + StringTable.pao(13911) + mShortChordRatioStart.ToString(mDatabase.NumberFormat)
                    + StringTable.pao(13911) + mShortChordRatioEnd.ToString(mDatabase.NumberFormat)
                    + StringTable.pao(13911) + mLongChordRatioStart.ToString(mDatabase.NumberFormat)
                    + StringTable.pao(13911) + mLongChordRatioEnd.ToString(mDatabase.NumberFormat)
                    + StringTable.pao(13911) + mTwistRangeLength.ToString(mDatabase.NumberFormat)
                    + StringTable.pao(13911) + mRecsOptions
                    + StringTable.pao(13909);
                dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(13904), mName));
                dbCommand.Parameters.Add(new SQLiteParameter(StringTable.pao(13929), mDataSource));
                dbCommand.ExecuteNonQuery();

                // The second statement runs on the same command while the manager is still open.
                // Its scalar is converted to int and becomes mId, the key for every later
                // statement.
                dbCommand.CommandText = StringTable.pao(13922) + mTableName + StringTable.pao(13964);
                mId = Convert.ToInt32(dbCommand.ExecuteScalar());
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }
            mDatabase.DbManager.Close();
        }
        public override double ShortChordLength
        {
            get { return mShortChordLength; }
            set
            {
                // Values.IsEqual decides equality instead of ==. An equal value writes nothing and
                // pushes no undo entry.
                if (!Values.IsEqual(value, mShortChordLength))
                {
                    // Unlike Name, the old value is embedded as a formatted literal in the undo
                    // text, with no parameter, so the entry alone can restore it.
                    if (!IsUndoDisabled)
                        UndoStack.PushBack(StringTable.pao(13961) + mTableName + StringTable.pao(13953) + mShortChordLength.ToString(mDatabase.NumberFormat) + StringTable.pao(13975) + mId);
                    mShortChordLength = value;
                    DbCommand dbCommand1 = mDatabase.DbManager.Open(true);
                    try
                    {
                        // The command text is rebuilt from the new field value using the same
                        // string-table entries as the undo text, so the two statements differ only
                        // in the number.
                        dbCommand1.CommandText = StringTable.pao(13961) + mTableName + StringTable.pao(13953) + mShortChordLength.ToString(mDatabase.NumberFormat) + StringTable.pao(13975) + mId;
                        dbCommand1.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand1 != null)
                            dbCommand1.Dispose();
                    }
                    mDatabase.DbManager.Close();
                }
            }
        }
        public override double LongChordLength
        {
            get { return mLongChordLength; }
            set
            {
                // This follows the same undo-then-write sequence as ShortChordLength, with its own
                // string-table entries.
                if (!Values.IsEqual(value, mLongChordLength))
                {
                    if (!IsUndoDisabled)
                        UndoStack.PushBack(StringTable.pao(13994) + mTableName + StringTable.pao(13986) + mLongChordLength.ToString(mDatabase.NumberFormat) + StringTable.pao(14008) + mId);
                    mLongChordLength = value;
                    DbCommand dbCommand = mDatabase.DbManager.Open(true);
                    try
                    {
                        dbCommand.CommandText = StringTable.pao(13994) + mTableName + StringTable.pao(13986) + mLongChordLength.ToString(mDatabase.NumberFormat) + StringTable.pao(14008) + mId;
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }
                    mDatabase.DbManager.Close();
                }
            }
        }
        public override double ShortChordRatioStart
        {
            get { return mShortChordRatioStart; }
            set
            {
                // This follows the same sequence, with its own string-table entries. The
                // constructor assigns this field from shortChordRatioStart, not from its position
                // in the parameter list.
                if (!Values.IsEqual(value, mShortChordRatioStart))
                {
                    if (!IsUndoDisabled)
                        UndoStack.PushBack(StringTable.pao(14027) + mTableName + StringTable.pao(14019) + mShortChordRatioStart.ToString(mDatabase.NumberFormat) + StringTable.pao(14041) + mId);
                    mShortChordRatioStart = value;
                    DbCommand dbCommand = mDatabase.DbManager.Open(true);
                    try
                    {
                        dbCommand.CommandText = StringTable.pao(14027) + mTableName + StringTable.pao(14019) + mShortChordRatioStart.ToString(mDatabase.NumberFormat) + StringTable.pao(14041) + mId;
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }
                    mDatabase.DbManager.Close();
                }
            }
        }
        public override double ShortChordRatioEnd
        {
            get { return mShortChordRatioEnd; }
            set
            {
                // This follows the same sequence as the other ratio setters, with its own
                // string-table entries.
                if (!Values.IsEqual(value, mShortChordRatioEnd))
                {
                    if (!IsUndoDisabled)
                        UndoStack.PushBack(StringTable.pao(14060) + mTableName + StringTable.pao(14052) + mShortChordRatioEnd.ToString(mDatabase.NumberFormat) + StringTable.pao(14074) + mId);
                    mShortChordRatioEnd = value;
                    DbCommand dbCommand = mDatabase.DbManager.Open(true);
                    try
                    {
                        dbCommand.CommandText = StringTable.pao(14060) + mTableName + StringTable.pao(14052) + mShortChordRatioEnd.ToString(mDatabase.NumberFormat) + StringTable.pao(14074) + mId;
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }
                    mDatabase.DbManager.Close();
                }
            }
        }
        public override double LongChordRatioStart
        {
            get { return mLongChordRatioStart; }
            set
            {
                // This follows the same sequence, with its own string-table entries.
                if (!Values.IsEqual(value, mLongChordRatioStart))
                {
                    if (!IsUndoDisabled)
                        UndoStack.PushBack(StringTable.pao(51469) + mTableName + StringTable.pao(51461) + mLongChordRatioStart.ToString(mDatabase.NumberFormat) + StringTable.pao(51483) + mId);
                    mLongChordRatioStart = value;
                    DbCommand dbCommand = mDatabase.DbManager.Open(true);
                    try
                    {
                        dbCommand.CommandText = StringTable.pao(51469) + mTableName + StringTable.pao(51461) + mLongChordRatioStart.ToString(mDatabase.NumberFormat) + StringTable.pao(51483) + mId;
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }
                    mDatabase.DbManager.Close();
                }
            }
        }
        public override double LongChordRatioEnd
        {
            get { return mLongChordRatioEnd; }
            set
            {
                // This follows the same sequence, with its own string-table entries.
                if (!Values.IsEqual(value, mLongChordRatioEnd))
                {
                    if (!IsUndoDisabled)
                        UndoStack.PushBack(StringTable.pao(51502) + mTableName + StringTable.pao(51494) + mLongChordRatioEnd.ToString(mDatabase.NumberFormat) + StringTable.pao(51516) + mId);
                    mLongChordRatioEnd = value;
                    DbCommand dbCommand = mDatabase.DbManager.Open(true);
                    try
                    {
                        dbCommand.CommandText = StringTable.pao(51502) + mTableName + StringTable.pao(51494) + mLongChordRatioEnd.ToString(mDatabase.NumberFormat) + StringTable.pao(51516) + mId;
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }
                    mDatabase.DbManager.Close();
                }
            }
        }
        public override double TwistRangeLength
        {
            get { return mTwistRangeLength; }
            set
            {
                // This follows the same sequence, with its own string-table entries; the value
                // keeps the tolerance comparison used by the other doubles.
                if (!Values.IsEqual(value, mTwistRangeLength))
                {
                    if (!IsUndoDisabled)
                        UndoStack.PushBack(StringTable.pao(51535) + mTableName + StringTable.pao(51527) + mTwistRangeLength.ToString(mDatabase.NumberFormat) + StringTable.pao(51549) + mId);
                    mTwistRangeLength = value;
                    DbCommand dbCommand = mDatabase.DbManager.Open(true);
                    try
                    {
                        dbCommand.CommandText = StringTable.pao(51535) + mTableName + StringTable.pao(51527) + mTwistRangeLength.ToString(mDatabase.NumberFormat) + StringTable.pao(51549) + mId;
                        dbCommand.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (dbCommand != null)
                            dbCommand.Dispose();
                    }
                    mDatabase.DbManager.Close();
                }
            }
        }
        /// <summary>
        /// Read-only here; only CreateRecord, the constructors, ResetFields and Delete change the
        /// value behind it.
        /// </summary>
        public int Id
        { get { return mId; } }

        #endregion

        #region Implementation

        /// <summary>
        /// Returns 0, so every bit tested by IsBitSet starts false.
        /// </summary>
        int DefaultRecsOptions()
        {
            return 0;
        }
        /// <summary>
        /// The integer goes into the command text as a literal. As with the other writers, it is
        /// skipped when unchanged, and the old value goes into the undo entry first.
        /// </summary>
        void SetRecsOptions(int recsOptions)
        {
            if (recsOptions != mRecsOptions)
            {
                if (!IsUndoDisabled)
                    UndoStack.PushBack(StringTable.pao(51536)
                        + mTableName + StringTable.pao(51560) + mRecsOptions + StringTable.pao(51582) + mId);
                mRecsOptions = recsOptions;
                DbCommand dbCommand = mDatabase.DbManager.Open(true);
                try
                {
                    dbCommand.CommandText = StringTable.pao(51536)
                        + mTableName + StringTable.pao(51560) + mRecsOptions + StringTable.pao(51582) + mId;
                    dbCommand.ExecuteNonQuery();
                }
                finally
                {
                    if (dbCommand != null)
                        dbCommand.Dispose();
                }
                mDatabase.DbManager.Close();
            }
        }
        /// <summary>
        /// Tests one bit, for example IsBitSet(5, 2): 5 &amp; (1 &lt;&lt; 2) = 5 &amp; 4 = 4, which
        /// is not 0, so the result is true. C# masks an int shift count to its low five bits, so
        /// ndx 32 tests bit 0.
        /// </summary>
        bool IsBitSet(int options, int ndx)
        {
            return (0 != (options & (1 << ndx)));
        }
        /// <summary>
        /// Changes only the local value passed by ref and writes nothing. For example, SetBit(ref
        /// 5, false, 0) gives 5 &amp; ~1 = 4, and SetBit(ref 4, true, 1) gives 4 | 2 = 6.
        /// </summary>
        void SetBit(ref int options, bool val, int ndx)
        {
            if (val)
                options |= (1 << ndx);
            else
                options &= ~(1 << ndx);
        }
        #endregion
    }
}
