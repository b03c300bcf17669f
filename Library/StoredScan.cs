/*
 * Keeps one scan row in a database table in step with the Scan base type. A scan is either created
 * through one of the Init overloads, which insert a row and read its new id, or loaded by id in
 * the second constructor. Each property setter writes its change straight to that row, keyed by
 * mId. Trolley, orientation and profiler are held as ids and fetched lazily from the context
 * factory. The ids of the scan points are read into an array that GetScanPoint indexes into. Every
 * database step opens a command through DbManager and calls Close after the command is disposed.
 */
using System.Collections.Generic;
using System.Data.Common;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.CylenixRec;

internal class StoredScan : Scan
{
    /// <summary>
    /// Shared connection and factory source; every read, write and lazy lookup in this class goes
    /// through it.
    /// </summary>
    private DatabaseContext mDataBase;
    /// <summary>
    /// Row id of this scan; -1 until a row is created or loaded, and the key for every update and
    /// scan-point query.
    /// </summary>
    private int mId;
    private int mTrolleyOrientationId;
    private int mTrolleyId;
    private int mProfilerId;
    private int mMeasurePointId;
    /// <summary>
    /// Cached number of scan points; -1 means the count has not been read yet, which makes
    /// ScanPointCount load it.
    /// </summary>
    private int mScanPointCount;
    /// <summary>
    /// Set in SetDefaults from the same string-table entry as sm_ScanTable, and used as the table
    /// name in all row commands.
    /// </summary>
    private string mTableName;
    internal static readonly string sm_ScanTable = StringTable.pao(134257);
    /// <summary>
    /// Not used by this class itself; it is passed on to DbLinePoint.LoadById when MeasurePoint is
    /// read.
    /// </summary>
    private bool mAlignmentOwner;
    /// <summary>
    /// Scan-point ids in reader order, filled by LoadScanPointIds; null until then, or when the
    /// count is zero.
    /// </summary>
    private int[] mScanPointIds;
    /// <summary>
    /// Objects cached by the lazy getters or kept from Init and the setters; a null here with a
    /// nonzero id makes the getter fetch again.
    /// </summary>
    private TrolleyOrientation mLoadedTrolleyOrientation;
    private Trolley mLoadedTrolley;
    private Profiler mLoadedProfiler;

    /// <summary>
    /// Builds an unsaved scan with default values; Init must be called to give it a row before the
    /// setters can update anything.
    /// </summary>
    public StoredScan(DatabaseContext lDataBase, bool AlignmentOwner)
    {
        mDataBase = lDataBase;
        mAlignmentOwner = AlignmentOwner;
        SetDefaults();
    }

    /// <summary>
    /// Loads an existing row; if no row matches lId, the defaults stay and mId remains -1, so
    /// IsSaved is false.
    /// </summary>
    public StoredScan(int lId, DatabaseContext lDataBase, bool AlignmentOwner): this(lDataBase, AlignmentOwner)
    {
        ILoad(lId);
    }

    public override void Init(Job mJob, System.DateTime Timestamp, Trolley mTrolley,
                              TrolleyOrientation mTrolleyOrientation, Profiler mProfiler,
                              double Inclination, double Gauge, double TrueChainage)
    {
        // This overload has no measure point, so the stored point id becomes 0.
        Create(mJob, Timestamp, null, mTrolley, mTrolleyOrientation, mProfiler, Inclination, Gauge, TrueChainage);
    }

    public override void Init(Job mJob, System.DateTime Timestamp, LineMeasurePoint mMeasurePoint,
                              Trolley mTrolley, TrolleyOrientation mTrolleyOrientation, Profiler mProfiler)
    {
        // Inclination, gauge and true chainage take the defaults of 0 in Create.
        Create(mJob, Timestamp, mMeasurePoint, mTrolley, mTrolleyOrientation, mProfiler);
    }

    private void Create(Job mJob, System.DateTime Timestamp, LineMeasurePoint mMeasurePoint, Trolley mTrolley,
                        TrolleyOrientation mTrolleyOrientation, Profiler mProfiler, double Inclination = 0,
                        double Gauge = 0, double TrueChainage = 0)
    {
        using (var command = mDataBase.DbManager.Open(true))
        {
            // Only a MeasurementJob supplies a database id; any other job, or null, is stored as
            // 0.
            int JobId = (mJob is MeasurementJob nJob) ? nJob.DbId : 0;
            int IncomingWheelId = 0;

            // Cached objects and ids are cleared first, so an argument that is not IIdentifiable
            // is stored as 0 and the lazy getters then return null for it.
            mLoadedTrolleyOrientation = null;
            mTrolleyId = 0;
            mLoadedTrolley = null;
            mTrolleyOrientationId = 0;
            mLoadedProfiler = null;
            mProfilerId = 0;

            if (mMeasurePoint != null)
            {
                IncomingWheelId = (mMeasurePoint is DbLinePoint nMeasurePoint) ? nMeasurePoint.Id : 0;
            }

            if (mTrolley is IIdentifiable mTrolleyClass)
            {
                mLoadedTrolley = mTrolley;
                mTrolleyId = mTrolleyClass.Id;
            }

            if (mTrolleyOrientation is IIdentifiable mTrolleyOrientationClass)
            {
                mLoadedTrolleyOrientation = mTrolleyOrientation;
                mTrolleyOrientationId = mTrolleyOrientationClass.Id;
            }

            if (mProfiler is IIdentifiable mProfilerClass)
            {
                mLoadedProfiler = mProfiler;
                mProfilerId = mProfilerClass.Id;
            }

            // Doubles are formatted with the database's NumberFormat, so the decimal separator
            // does not depend on the current culture.
            string tTimestamp = TimestampConverter.ToDB(Timestamp);

            command.CommandText = StringTable.pao(134595) + mTableName +
                                  StringTable.pao(134614) + JobId.ToString() + StringTable.pao(134165) + IncomingWheelId.ToString() + StringTable.pao(134165) + tTimestamp + StringTable.pao(134165) + TrueChainage.ToString(mDataBase.NumberFormat) + StringTable.pao(134165) + Gauge.ToString(mDataBase.NumberFormat) + StringTable.pao(134165) + Inclination.ToString(mDataBase.NumberFormat) + StringTable.pao(134165) + mTrolleyId.ToString() + StringTable.pao(134165) + mTrolleyOrientationId.ToString() + StringTable.pao(134165) + mProfilerId.ToString() + StringTable.pao(134163);

            // The in-memory fields change only when the first command reports affected rows; the
            // second command's scalar result becomes mId, so IsSaved turns true only here.
            if (command.ExecuteNonQuery() != 0)
            {
                command.CommandText = StringTable.pao(134161) + mTableName + StringTable.pao(134203);
                mId = System.Convert.ToInt32(command.ExecuteScalar());
                mMeasurePointId = IncomingWheelId;
                m_Timestamp = Timestamp;
                m_Inclination = Inclination;
                m_Gauge = Gauge;
                m_TrueChainage = TrueChainage;
            }
        }

        // Close runs after the using block has disposed the command, matching the Open above.
        mDataBase.DbManager.Close();
    }

    private void ILoad(int lId)
    {
        using (var command = mDataBase.DbManager.Open(true))
        {
            // The id is concatenated into the command text, and columns are read by position 0 to
            // 7, so the select order must match the reads below.
            command.CommandText = StringTable.pao(134200) + mTableName + StringTable.pao(134241) + lId.ToString() + StringTable.pao(134260);

            using (DbDataReader rdr = command.ExecuteReader())
            {
                if (rdr.Read())
                {
                    mId = lId;
                    mMeasurePointId = rdr.GetInt32(0);
                    // The timestamp column is read as text and parsed by Convert.ToDateTime, which
                    // uses the current culture's date format.
                    m_Timestamp = System.Convert.ToDateTime(rdr.GetString(1));
                    m_TrueChainage = rdr.GetDouble(2);
                    m_Inclination = rdr.GetDouble(3);
                    m_Gauge = rdr.GetDouble(4);
                    mTrolleyId = rdr.GetInt32(5);
                    mTrolleyOrientationId = rdr.GetInt32(6);
                    mProfilerId = rdr.GetInt32(7);
                }
            }
        }

        mDataBase.DbManager.Close();

        // Runs even when no row was read, and in that case queries with the current mId of -1.
        LoadScanPointIds();
    }

    private void SetDefaults()
    {
        // The sentinel 1e8 marks values that have not been set; ids start at -1, not 0, so IsSaved
        // is false.
        m_TrueChainage = m_Gauge = m_Inclination = 1e8;
        mId = mMeasurePointId = mTrolleyId = mTrolleyOrientationId = mProfilerId = mScanPointCount = -1;
        mScanPointIds = null;
        mTableName = StringTable.pao(134257);
        m_Timestamp = TimestampConverter.DefaultDateTime;
    }


    public override double Inclination
    {
        get
        {
            return m_Inclination;
        }
        set
        {
            // The database is written only when IsEqual reports a change; for example, setting
            // Gauge to its current value sends no command.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_Inclination))
            {
                // The field is updated before the command runs, so a failed update still leaves
                // the new value in memory.
                m_Inclination = value;
                using (var command = mDataBase.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(134284) + mTableName + StringTable.pao(134276) + m_Inclination.ToString(mDataBase.NumberFormat) + StringTable.pao(134295) + mId.ToString();
                    command.ExecuteNonQuery();
                }
                mDataBase.DbManager.Close();
            }
        }
    }

    public override double Gauge
    {
        get
        {
            return m_Gauge;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_Gauge))
            {
                m_Gauge = value;
                using (var command = mDataBase.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(134314) + mTableName + StringTable.pao(134306) + m_Gauge.ToString(mDataBase.NumberFormat) + StringTable.pao(134324) + mId.ToString();
                    command.ExecuteNonQuery();
                }
                mDataBase.DbManager.Close();
            }
        }
    }

    public override double TrueChainage
    {
        get
        {
            return m_TrueChainage;
        }
        set
        {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_TrueChainage))
            {
                m_TrueChainage = value;
                using (var command = mDataBase.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(134343) + mTableName + StringTable.pao(134367) + m_TrueChainage.ToString(mDataBase.NumberFormat) + StringTable.pao(134383) + mId.ToString();
                    command.ExecuteNonQuery();
                }
                mDataBase.DbManager.Close();
            }
        }
    }

    public override Trolley Trolley
    {
        get
        {
            // Fetches from the factory on first read; only an id of 0 counts as no trolley.
            if (mLoadedTrolley == null)
            {
                if (mTrolleyId != 0)
                {
                    mLoadedTrolley = mDataBase.Factory.GetTrolley(mTrolleyId);
                }
            }

            return mLoadedTrolley;
        }
        set
        {
            // A null or non-IIdentifiable value, or one with the same id, is ignored, and nothing
            // is written.
            if ((value is IIdentifiable ntvalue) && ntvalue.Id != mTrolleyId)
            {
                mLoadedTrolley = value;
                mTrolleyId = ntvalue.Id;

                using (var command = mDataBase.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(134370) + mTableName + StringTable.pao(134394) + mTrolleyId.ToString() + StringTable.pao(134927) + mId.ToString();
                    command.ExecuteNonQuery();
                }

                mDataBase.DbManager.Close();
            }
        }
    }

    
    public override TrolleyOrientation TrolleyOrientation
    {
        get
        {
            if (mLoadedTrolleyOrientation == null)
            {
                if (mTrolleyOrientationId != 0)
                {
                    mLoadedTrolleyOrientation = mDataBase.Factory.GetTrolleyOrientation(mTrolleyOrientationId);
                }
            }

            return mLoadedTrolleyOrientation;
        }
        set
        {
            // Follows the same rule as the Trolley setter: only an IIdentifiable value with a new
            // id is cached and written.
            if ((value is IIdentifiable ntvalue) && ntvalue.Id != mTrolleyOrientationId)
            {
                mLoadedTrolleyOrientation = value;
                mTrolleyOrientationId = ntvalue.Id;

                using (var command = mDataBase.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(134914) + mTableName + StringTable.pao(134938) + mTrolleyOrientationId.ToString() + StringTable.pao(134957) + mId.ToString();
                    command.ExecuteNonQuery();
                }

                mDataBase.DbManager.Close();
            }
        }
    }

    
    public override Profiler Profiler
    {
        get
        {
            if (mLoadedProfiler == null)
            {
                if (mProfilerId != 0)
                {
                    mLoadedProfiler = mDataBase.Factory.GetProfiler(mProfilerId);
                }
            }

            return mLoadedProfiler;
        }
        set
        {
            // Follows the same rule as the Trolley setter: only an IIdentifiable value with a new
            // id is cached and written.
            if ((value is IIdentifiable ntvalue) && ntvalue.Id != mProfilerId)
            {
                mLoadedProfiler = value;
                mProfilerId = ntvalue.Id;

                using (var command = mDataBase.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(134944) + mTableName + StringTable.pao(134968) + mProfilerId.ToString() + StringTable.pao(134989) + mId.ToString();
                    command.ExecuteNonQuery();
                }

                mDataBase.DbManager.Close();
            }
        }
    }

    public override int ScanPointCount
    {
        get
        {
            // A negative count means no load yet; LoadScanPointIds reloads both the count and the
            // id array.
            if (mScanPointCount < 0)
            {
                LoadScanPointIds();
            }

            return mScanPointCount;
        }
    }

    public override ScanPoint GetScanPoint(int Index)
    {
        // Only Index below the cached count is read, and mScanPointIds is filled when a scan is
        // loaded by id or its count is first read, with at least one point. Until then a scan
        // built with the first constructor keeps the count at -1, so every Index returns null
        // here. A negative Index is not caught by this check.
        if (Index < mScanPointCount)
        {
            // Each call builds a new record from the cached id, so it reflects the database at
            // call time.
            var sp = new ScanPointRecord(mScanPointIds[Index], mDataBase);
            if (sp.IsPersisted)
            {
                return sp;
            }
        }

        return null;
    }

    public override Station Station
    {
        get
        {
            // Always null for this scan type.
            return null;
        }
    }

    public override LineMeasurePoint MeasurePoint
    {
        get
        {
            // The point is loaded again on every read and not cached; only ids above 0 are looked
            // up, and an unsaved result gives null.
            if (mMeasurePointId > 0)
            {
                var mp = DbLinePoint.LoadById(mMeasurePointId, mDataBase, mAlignmentOwner);
                if (mp.IsSaved)
                {
                    return mp;
                }
            }

            return null;
        }
    }

    public override List<ScanPoint> ScanPoints
    {
        get
        {
            // Builds a fresh list on every read from the rows matching mId; nothing is cached, and
            // ScanPointCount and mScanPointIds are left unchanged.
            List<ScanPoint> nTS = new List<ScanPoint>();
            using (var command = mDataBase.DbManager.Open(true))
            {
                command.CommandText =
                    StringTable.pao(134976) + mId.ToString() +
                    StringTable.pao(135092);
                try
                {
                    using (var rdr = command.ExecuteReader())
                    {
                        while (rdr.Read())
                        {
                            // Reader columns 4 and 5 are passed in the order 5, then 4, so the
                            // constructor receives them swapped relative to their column
                            // positions.
                            ScanPoint tScanPoint = new ScanPointRecord(
                                rdr.GetInt32(0),
                                rdr.GetString(1),
                                rdr.GetDouble(2),
                                rdr.GetDouble(3),
                                rdr.GetDouble(5),
                                rdr.GetDouble(4),
                                rdr.GetDouble(6),
                                rdr.GetDouble(7),
                                rdr.GetDouble(8),
                                rdr.GetDouble(9),
                                rdr.GetDouble(10),
                                rdr.GetDouble(11),
                                rdr.GetDouble(12),
                                rdr.GetDouble(13),
                                mDataBase);
                            nTS.Add(tScanPoint);
                        }
                    }
                }
                catch (System.Exception)
                {
                    // On any read error the transaction is marked for rollback and closed before
                    // rethrowing, so the Close below is skipped.
                    mDataBase.DbManager.RollBack = true;
                    mDataBase.DbManager.Close();
                    throw;
                }
            }

            mDataBase.DbManager.Close();

            return nTS;
        }
    }

    private int LoadScanPointCount()
    {
        using (var command = mDataBase.DbManager.Open(true))
        {
            command.CommandText = StringTable.pao(135089) + mId.ToString() + StringTable.pao(135140);
            // Overwrites the cached count with the scalar result; the callers rely on this field,
            // not only on the return value.
            mScanPointCount = System.Convert.ToInt32(command.ExecuteScalar());
        }

        mDataBase.DbManager.Close();

        return mScanPointCount;
    }

    private void LoadScanPointIds()
    {
        // Cleared first, so a count of 0 leaves the array null.
        mScanPointIds = null;
        LoadScanPointCount();

        if (mScanPointCount > 0)
        {
            mScanPointIds = new int[mScanPointCount];

            using (var command = mDataBase.DbManager.Open(true))
            {
                command.CommandText = StringTable.pao(135138) + mId.ToString() + StringTable.pao(134683);

                using (var rdr = command.ExecuteReader())
                {
                    // Stops at whichever ends first, the rows or the count; for example, a count
                    // of 3 with only 2 rows leaves the last entry at 0.
                    for (int i = 0; rdr.Read() && i < mScanPointCount; i++)
                    {
                        // The id is read by column name from the string table, not by position.
                        mScanPointIds[i] = System.Convert.ToInt32(rdr[StringTable.pao(134681)]);
                    }
                }
            }

            mDataBase.DbManager.Close();
        }
    }

    public override System.DateTime Date
    {
        get
        {
            // Before a load or Init this is TimestampConverter.DefaultDateTime.
            return m_Timestamp;
        }
    }

    public int ScanId
    {
        get
        {
            return mId;
        }
    }

    public bool IsSaved
    {
        get
        {
            // True only for positive ids; -1 from SetDefaults, or a failed insert, gives false.
            return (mId > 0);
        }
    }
}
