/*
 * Keeps one row of the ImuPoint table in step with an in-memory ImuPoint. Values are held in
 * fields, and each property setter updates its field and writes only that one column with an
 * UPDATE keyed by the row Id. A row comes into being either through Init, which INSERTs all 24
 * columns and then reads back the new Id, or through CreateFromReader, which rebuilds a record
 * from a query row laid out as Id followed by the GetInsertColumns order. Related objects are kept
 * as foreign-key ids and are loaded through the DatabaseContext only the first time their getter
 * runs. Every write opens a command from context.DbManager, executes it, disposes it and then
 * closes the manager, so the context must be set before any property is assigned.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.CylenixIms;
using AlneLor.Data.Helper;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Cylenix.Calibration;
using Values = AlneLor.TalvoDor.Constants.Values;

/// <summary>
/// Database-backed ImuPoint whose identity is its row Id. Equals, GetHashCode and the WHERE clause
/// of every write all depend on mnId alone.
/// </summary>
class ImuPointRecord : ImuPoint, IIdentifiable
{
    /// <summary>
    /// Supplies the command manager used for every write, the Factory that resolves related
    /// objects, and the NumberFormat used to render doubles into SQL text.
    /// </summary>
    private DatabaseContext context;
    /// <summary>
    /// Passed on unchanged to the DbImuCalibrationResult and the measure point that the getters
    /// build.
    /// </summary>
    protected bool isReadOnly;
    /// <summary>
    /// Primary key of the row. It is 0 until Init stores a row or CreateFromReader supplies one,
    /// and Delete sets it back to 0.
    /// </summary>
    private int mnId;
    /// <summary>
    /// Written as the MTstate column by Init, which always sets it to 0 first.
    /// </summary>
    private int mnState;
    private double mfChainage;
    private double mfGlobalChainage;
    private string mstrName;
    private double mfEast;
    private double mfNorth;
    private double mfElevation;
    private double mfInclination;
    private double mfGauge;
    private double mfOdometerMeter;
    private long mnTimestamp;
    private double mfTrackAzimuth;
    private double mfDeltaLateral;
    private double mfDeltaHeight;
    private double mfCant;
    private double mfRefCant;


    /// <summary>
    /// Foreign keys of the related objects. A value of 0 means there is no link, and the getters
    /// only ask the Factory when the id is greater than 0.
    /// </summary>
    private int mnTrolleyId;
    private int mnTrolleyOrientationId;
    private int mnTrolleyCalibrationId;
    private int mnImuId;
    private int mnImuCalibrationId;
    private int mnMeasurepointId;
    private ImuPointUsageType mpointUsageType;

    /// <summary>
    /// Lazily filled caches for the ids above. Once a cache is non-null, its getter returns it
    /// without querying again.
    /// </summary>
    private Trolley mTrolley;
    private TrolleyOrientation mTrolleyOrientation;
    private TrolleyCalibration mTrolleyCalibration;
    private Imu mImu;
    private ImuCalibrationResult mImuCalibration;
    private MeasurePoint mMeasurepoint;

    /// <summary>
    /// Table named by every INSERT, UPDATE, DELETE and SELECT in this class.
    /// </summary>
    private string strTableName = "ImuPoint";

    /// <summary>
    /// Stores only the context and the read-only flag, leaving every value at its default and mnId
    /// at 0. A caller is expected to follow this with Init, which inserts the row and obtains its
    /// Id.
    /// </summary>
    public ImuPointRecord(DatabaseContext storage, bool bReadOnly)
    {
        context = storage;
        isReadOnly = bReadOnly;
    }

    /// <summary>
    /// Rebuilds a record from already stored values without touching the database. Related objects
    /// are resolved later, on demand, from the id arguments.
    /// </summary>
    public ImuPointRecord(
        int id, int nMeasureLineId, double chainage, double globalChainage,
        string name, double east, double north, double elevation,
        double inclination, double gauge, double odometerMeter, long timestamp,
        double cant, double refCant, double deltaLateral, double deltaHeight, double trackAzimuth,
        int nTrolleyId, int nTrolleyOrientationId, int trolleyCalibrationId, int nImuId,
        int nImuCalibrationId, int measurepointId, ImuPointUsageType pointUsageType, int nState,
        DatabaseContext storage, bool bReadOnly)
        : this(storage, bReadOnly)
    {
        mnId = id;
        mfChainage = chainage;
        mfGlobalChainage = globalChainage;
        mstrName = name;
        mfEast = east;
        mfNorth = north;
        mfElevation = elevation;
        mfInclination = inclination;
        mfGauge = gauge;
        mfOdometerMeter = odometerMeter;
        mnTimestamp = timestamp;
        mfTrackAzimuth = trackAzimuth;
        mfDeltaLateral = deltaLateral;
        mfDeltaHeight = deltaHeight;
        mfCant = cant;
        mfRefCant = refCant;
        mnTrolleyId = nTrolleyId;
        mnTrolleyOrientationId = nTrolleyOrientationId;
        mnTrolleyCalibrationId = trolleyCalibrationId;
        mnImuId = nImuId;
        mnImuCalibrationId = nImuCalibrationId;
        mnMeasurepointId = measurepointId;
        mpointUsageType = pointUsageType;
    }

    public override double Chainage
    {
        get
        {
            return mfChainage;
        }
        set
        {
            // Values.IsEqual decides whether anything changed. If it treats the new value as equal
            // to the current one, neither the field nor the database is touched, so assigning the
            // current chainage again causes no UPDATE.
            if (false == Values.IsEqual(value, mfChainage))
            {
                mfChainage = value;

                // The using block disposes the command before DbManager.Close runs. The same open,
                // execute, dispose and close order is repeated by every write below.
                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    // The double is rendered with context.NumberFormat rather than the thread
                    // culture, so the numeric literal in the SQL text does not depend on the
                    // machine's regional settings.
                    cmd.CommandText = "UPDATE " + strTableName + " SET Chainage = " +
									mfChainage.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double GlobalChainage
    {
        get
        {
            return mfGlobalChainage;
        }
        set
        {
            if (false == Values.IsEqual(value, mfGlobalChainage))
            {
                // Only the GlobalChainage column changes. Chainage is a separate column and is
                // left as it is.
                mfGlobalChainage = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET GlobalChainage = " +
									mfGlobalChainage.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double TrackAzimuth
    {
        get
        {
            return mfTrackAzimuth;
        }
        set
        {
            // Follows the same compare-then-UPDATE pattern as Chainage, for the TrackAzimuth
            // column.
            if (false == Values.IsEqual(value, mfTrackAzimuth))
            {
                mfTrackAzimuth = value;
                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET TrackAzimuth = " +
                                mfTrackAzimuth.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double Cant
    {
        get
        {
            return mfCant;
        }
        set
        {
            // Cant and RefCant are stored in separate columns, and setting one never changes the
            // other.
            if (false == Values.IsEqual(value, mfCant))
            {
                mfCant = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET Cant = " +
									   mfCant.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double RefCant
    {
        get
        {
            return mfRefCant;
        }
        set
        {
            if (false == Values.IsEqual(value, mfRefCant))
            {
                mfRefCant = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET RefCant = " +
									mfRefCant.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double Inclination
    {
        get
        {
            return mfInclination;
        }
        set
        {
            // Inclination, Gauge and OdometerMeter below each update only their own column
            // whenever Values.IsEqual reports a difference.
            if (false == Values.IsEqual(value, mfInclination))
            {
                mfInclination = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET Inclination = " +
                                        mfInclination.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double Gauge
    {
        get
        {
            return mfGauge;
        }
        set
        {
            if (false == Values.IsEqual(value, mfGauge))
            {
                mfGauge = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET Gauge = " +
								mfGauge.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double OdometerMeter
    {
        get
        {
            return mfOdometerMeter;
        }
        set
        {
            if (false == Values.IsEqual(value, mfOdometerMeter))
            {
                mfOdometerMeter = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET OdometerMeter = " +
								mfOdometerMeter.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override Trolley Trolley
    {
        get
        {
            // Loads the trolley only when there is no cached object and a positive id. With id 0,
            // every call returns null, and a null result from the Factory is retried on the next
            // call.
            if( null == mTrolley )
            {
                if (mnTrolleyId > 0)
                    mTrolley = context.Factory.GetTrolley(mnTrolleyId);
            }

            return mTrolley;
        }
        set
        {
            // The change check uses != against the cached object. Assigning the same object again
            // therefore writes nothing.
            if ( value != mTrolley )
            {
                mTrolley = value;

                // The id is reset to 0 before the cast, so assigning null or an object that is not
                // IIdentifiable stores Trolley_Id 0. For example, assigning a trolley whose Id is
                // 7 writes 7, while assigning null writes 0 and the getter then returns null.
                mnTrolleyId = 0;
                IIdentifiable pId = mTrolley as IIdentifiable;
                if( null != pId )
                {
                    mnTrolleyId = pId.Id;
                }

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET Trolley_Id = " +
                                        mnTrolleyId.ToString() + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override TrolleyOrientation TrolleyOrientation
    {
        get
        {
            // Uses the same lazy load as Trolley, keyed by mnTrolleyOrientationId.
            if( null == mTrolleyOrientation )
            {
                if (mnTrolleyOrientationId > 0)
                    mTrolleyOrientation = context.Factory.GetTrolleyOrientation(mnTrolleyOrientationId);
            }

            return mTrolleyOrientation;
        }
        set
        {
            if ( value != mTrolleyOrientation )
            {
                mTrolleyOrientation = value;

                // Assigning null or an object that is not IIdentifiable writes
                // TrolleyOrientation_Id 0.
                mnTrolleyOrientationId = 0;
                IIdentifiable pId = mTrolleyOrientation as IIdentifiable;
                if( null != pId )
                {
                    mnTrolleyOrientationId = pId.Id;
                }

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET TrolleyOrientation_Id = " +
                                        mnTrolleyOrientationId.ToString() + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override TrolleyCalibration TrolleyCalibration
    {
        get
        {
            if( null == mTrolleyCalibration )
            {
                // The calibration is resolved through Factory.GetTrolleyCalibration only for a
                // positive id.
                if( mnTrolleyCalibrationId > 0 )
                    mTrolleyCalibration = context.Factory.GetTrolleyCalibration(mnTrolleyCalibrationId);
            }

            return mTrolleyCalibration;
        }
        set
        {
            if ( value != mTrolleyCalibration )
            {
                mTrolleyCalibration = value;

                // Reset before the cast, so an unidentifiable or null calibration stores 0.
                mnTrolleyCalibrationId = 0;
                IIdentifiable pId = mTrolleyCalibration as IIdentifiable;
                if( null != pId )
                {
                    mnTrolleyCalibrationId = pId.Id;
                }

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET TrolleyCalibration_Id = " +
									mnTrolleyCalibrationId.ToString() + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override Imu Imu
    {
        get
        {
            if( null == mImu )
            {
                // The IMU is fetched through the Factory only when the stored id is positive.
                if (mnImuId > 0)
                    mImu = context.Factory.GetImu(mnImuId);
            }

            return mImu;
        }
        set
        {
            if ( value != mImu )
            {
                mImu = value;

                // Imu_Id becomes 0 unless the new IMU exposes an Id through IIdentifiable.
                mnImuId = 0;
                IIdentifiable pId = mImu as IIdentifiable;
                if( null != pId )
                {
                    mnImuId = pId.Id;
                }

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET Imu_Id = " +
					mnImuId.ToString() + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override ImuCalibrationResult ImuCalibration
    {
        get
        {
            if( null == mImuCalibration )
            {
                if (mnImuCalibrationId > 0)
                {
                    // Wraps the object that Factory.GetPrism returns for the stored id in a new
                    // DbImuCalibrationResult, passing on this record's context and read-only flag.
                    // The wrapper is cached, so only the first get builds it.
                    mImuCalibration = new DbImuCalibrationResult(context.Factory.GetPrism(mnImuCalibrationId), context, isReadOnly);
                }
            }

            return mImuCalibration;
        }
        set
        {
            // Unlike most setters here, there is no change check. Every assignment, including one
            // of the same object, rewrites ImuCalibration_Id.
            mImuCalibration = value;

            // A calibration that is not IIdentifiable, or null, is linked as id 0.
            mnImuCalibrationId = 0;
            if( null != (mImuCalibration as IIdentifiable) )
            {
                mnImuCalibrationId = (mImuCalibration as IIdentifiable).Id;
            }

            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = "UPDATE " + strTableName + " SET ImuCalibration_Id = " +
					mnImuCalibrationId.ToString() + " WHERE Id = " + mnId.ToString();
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override ImuPointUsageType PointUsageType
    {
        get
        {
            return mpointUsageType;
        }
        set
        {
            // Enum values are compared directly, so only a different member causes a write.
            if( mpointUsageType != value )
            {
                mpointUsageType = value; 

                using ( DbCommand cmd = context.DbManager.Open(true) )
                {
                    // The enum is stored as its underlying integer. A member whose value is 2
                    // writes 2, and CreateFromReader turns that integer back into the enum.
                    cmd.CommandText = "UPDATE " + strTableName + " SET PointUsageType = " + 
                                        Convert.ToInt32(mpointUsageType).ToString() + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override MeasurePoint MeasurePoint
    {
        get
        {
            if( null == mMeasurepoint )
            {
                // The measure point is looked up with StoredMeasurePoint3.FindById using this
                // record's context and read-only flag, and only for a positive id.
                if (mnMeasurepointId > 0)
                {
                    mMeasurepoint = StoredMeasurePoint3.FindById(mnMeasurepointId, context, isReadOnly);
                }
            }

            return mMeasurepoint;
        }
        set
        {
            // Like ImuCalibration, this setter always writes, even when the same object is
            // assigned again.
            mMeasurepoint = value;

            // A measure point without an Id, or null, stores Measurepoint_Id 0.
            mnMeasurepointId = 0;
            if( null != (mMeasurepoint as IIdentifiable) )
            {
                mnMeasurepointId = (mMeasurepoint as IIdentifiable).Id;
            }

            using ( DbCommand cmd = context.DbManager.Open(true) )
            {
                cmd.CommandText = "UPDATE " + strTableName + " SET Measurepoint_Id = " + 
					mnMeasurepointId.ToString() + " WHERE Id = " + mnId.ToString();
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override string Name
    {
        get
        {
            return mstrName;
        }
        set
        {
            // The raw incoming value is compared, but the value stored and written is whatever
            // DataChecker.CreateValidPointName returns for it. If that differs from the input,
            // assigning the same raw name again writes again.
            if (value != mstrName)
            {
                mstrName = DataChecker.CreateValidPointName(value);
                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    // The name goes in as the @zName parameter rather than being concatenated into
                    // the text, so any quote characters in it cannot break the statement.
                    cmd.CommandText = "UPDATE " + strTableName + " SET Name = @zName WHERE Id = " + mnId.ToString();
                    cmd.Parameters.Add(new SQLiteParameter("@zName", mstrName));
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double East
    {
        get
        {
            return mfEast;
        }
        set
        {
            // East, North and Elevation below share the compare-then-UPDATE pattern, each touching
            // only its own column.
            if (false == Values.IsEqual(value, mfEast))
            {
                mfEast = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET East = " +
								mfEast.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double North
    {
        get
        {
            return mfNorth;
        }
        set
        {
            if (false == Values.IsEqual(value, mfNorth))
            {
                mfNorth = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET North = " +
					mfNorth.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double Elevation
    {
        get
        {
            return mfElevation;
        }
        set
        {
            if (false == Values.IsEqual(value, mfElevation))
            {
                mfElevation = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET Elevation = " +
					mfElevation.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    public override void Delete()
    {
        // Only a record with a positive Id issues a DELETE. An unsaved or already deleted record
        // does nothing.
        if (mnId > 0)
        {
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                // The row is removed only when its MTstate is 1. For a row that Init inserted with
                // MTstate 0, this DELETE matches nothing.
                cmd.CommandText = "DELETE FROM " + strTableName + " WHERE Id = " + mnId.ToString() + " AND MTstate = 1";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
            // mnId is cleared whether or not a row was actually removed. Afterwards Id, Equals and
            // GetHashCode all work with 0.
            mnId = 0;
        }
    }

    /// <summary>
    /// Any IIdentifiable with the same Id counts as equal, whatever its concrete type. Two unsaved
    /// records, both with Id 0, also compare equal.
    /// </summary>
    public override bool Equals(object other)
    {
        IIdentifiable pId = (other as IIdentifiable);
        if (null != pId)
            return mnId == pId.Id;
        return false;
    }

    /// <summary>
    /// Returns the Id so that objects equal under Equals share a hash code.
    /// </summary>
    public override int GetHashCode()
    {
        return mnId;
    }

    /// <summary>
    /// Read-only. The Id changes only through Init, Delete or construction.
    /// </summary>
    public int Id
    {
        get
        {
            return mnId;
        }
    }

    override public void Init(MeasureLine line, double fChainage, double fGlobalChainage,
        double fEast, double fNorth, double fElevation, double fInclination, double fGauge, double fOdometerMeter, long nTimestamp,
        double cant, double refCant, double deltaLateral, double deltaHeight, double fTrackAzimuth,
        Trolley trolley, TrolleyOrientation trolleyOrientation, TrolleyCalibration trolleyCalibration, Imu imu,
        ImuCalibrationResult calibration, MeasurePoint measurepoint, ImuPointUsageType pUsageType)
    {
        // Delegates to the full Init with an empty name, so the stored name is whatever
        // CreateValidPointName makes of "".
        Init(line, fChainage, fGlobalChainage,
         "", fEast, fNorth, fElevation, fInclination, fGauge, fOdometerMeter, nTimestamp, 
         cant, refCant, deltaLateral, deltaHeight, fTrackAzimuth, 
         trolley, trolleyOrientation, trolleyCalibration, imu, calibration, measurepoint, pUsageType);
    }

    /// <summary>
    /// Sets every field from the arguments and inserts a new row holding all of them. This is how a
    /// record built with the two-argument constructor gets its Id, and it must run before any
    /// setter, since setters update by Id.
    /// </summary>
    public void Init(MeasureLine line, double fChainage, double fGlobalChainage, string strName,
        double fEast, double fNorth, double fElevation, double fInclination, double fGauge, double fOdometerMeter, long nTimestamp,
        double cant, double refCant, double deltaLateral, double deltaHeight, double fTrackAzimuth,
        Trolley trolley, TrolleyOrientation trolleyOrientation, TrolleyCalibration trolleyCalibration, Imu imu,
        ImuCalibrationResult calibration, MeasurePoint measurepoint, ImuPointUsageType pUsageType)
    {
        // New rows always start with state 0, and this value is written as MTstate.
        mnState = 0;
        mfChainage = fChainage;
        mfGlobalChainage = fGlobalChainage;
        mstrName = DataChecker.CreateValidPointName(strName);
        mfEast = fEast;
        mfNorth = fNorth;
        mfElevation = fElevation;
        mfInclination = fInclination;
        mfGauge = fGauge;
        mfOdometerMeter = fOdometerMeter;
        mfTrackAzimuth = fTrackAzimuth;
        mfDeltaLateral = deltaLateral;
        mfDeltaHeight = deltaHeight;
        mfCant = cant;
        mfRefCant = refCant;
        mpointUsageType = pUsageType;

        // The measure line contributes only its Id to the row and is not kept on this record. A
        // line that is not IIdentifiable, or null, is written as 0.
        int nLineId = 0;
        if( null != (line as IIdentifiable) )
        {
            nLineId = (line as IIdentifiable).Id;
        }

        // Each related object is cached as given and its key is extracted in the same way. Null or
        // non-IIdentifiable objects give 0, which the getters treat as no link.
        mTrolley = trolley;
        IIdentifiable pId = trolley as IIdentifiable;
        mnTrolleyId = 0;
        if( null != pId )
        {
            mnTrolleyId = pId.Id;
        }            
        
        mTrolleyOrientation = trolleyOrientation;
        pId = trolleyOrientation as IIdentifiable;
        mnTrolleyOrientationId = 0;
        if( null != pId )
        {
            mnTrolleyOrientationId = pId.Id;
        }

        mTrolleyCalibration = trolleyCalibration;
        pId = trolleyCalibration as IIdentifiable;
        mnTrolleyCalibrationId = 0;
        if( null != pId )
        {
            mnTrolleyCalibrationId = pId.Id;
        }

        mImu = imu;
        pId = imu as IIdentifiable;
        mnImuId = 0;
        if( null != pId )
        {
            mnImuId = pId.Id;
        }

        mImuCalibration = calibration;
        pId = calibration as IIdentifiable;
        mnImuCalibrationId = 0;
        if( null != pId )
        {
            mnImuCalibrationId = pId.Id;
        }

        mMeasurepoint = measurepoint;
        pId = measurepoint as IIdentifiable;
        mnMeasurepointId = 0;
        if (null != pId)
        {
            mnMeasurepointId = pId.Id;
        }

        mnTimestamp = nTimestamp;

        using ( DbCommand cmd = context.DbManager.Open(true) )
        {
            // The VALUES list must follow GetInsertColumns exactly, 24 entries in the same order:
            // the line id, fifteen measured values with the name in fourth place, six foreign
            // keys, the usage type as an integer and the state. Reordering one side without the
            // other would put values into the wrong columns.
            cmd.CommandText = "INSERT INTO " + strTableName + " (" + GetInsertColumns() + ") VALUES ( " +
                                nLineId.ToString() + " , " +
                                mfChainage.ToString(context.NumberFormat) + ", " +
                                mfGlobalChainage.ToString(context.NumberFormat) + ", " +
                                "@zName, " +
                                mfEast.ToString(context.NumberFormat) + ", " +
                                mfNorth.ToString(context.NumberFormat) + ", " +
                                mfElevation.ToString(context.NumberFormat) + ", " +
                                mfInclination.ToString(context.NumberFormat) + ", " +
                                mfGauge.ToString(context.NumberFormat) + ", " +
                                mfOdometerMeter.ToString(context.NumberFormat) + ", " +
                                mnTimestamp.ToString() + ", " +
                                mfCant.ToString(context.NumberFormat) + ", " +
                                mfRefCant.ToString(context.NumberFormat) + ", " +
                                mfDeltaLateral.ToString(context.NumberFormat) + ", " +
                                mfDeltaHeight.ToString(context.NumberFormat) + ", " +
                                mfTrackAzimuth.ToString(context.NumberFormat) + ", " +
                                mnTrolleyId.ToString() + ", " +
                                mnTrolleyOrientationId.ToString() + ", " +
                                mnTrolleyCalibrationId.ToString() + ", " +
                                mnImuId.ToString() + ", " +
                                mnImuCalibrationId.ToString() + ", " +
				                mnMeasurepointId.ToString() + ", " +
                                Convert.ToInt32(mpointUsageType).ToString() + ", " +
                                mnState.ToString() +")";
            // Binds the validated name to the @zName placeholder in the VALUES list.
            cmd.Parameters.Add(new SQLiteParameter("@zName", mstrName));

            // The new Id is read only when the INSERT reports affected rows. Otherwise mnId keeps
            // its previous value.
            if (cmd.ExecuteNonQuery() != 0)
            {
                // Reuses the same command to take the largest Id in the table as the key of the
                // row just inserted.
                cmd.CommandText = "SELECT MAX(Id) FROM " + strTableName;
                mnId = Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        context.DbManager.Close();
    }

    /// <summary>
    /// Expects a row whose column 0 is Id and whose columns 1 to 24 follow GetInsertColumns. For
    /// example, column 11 is the Timestamp, read as Int64, and column 23 is the usage type integer.
    /// </summary>
    static public ImuPointRecord CreateFromReader(DbDataReader reader, DatabaseContext storage, bool bReadOnly)
    {
        if (null != reader)
        {
            return new ImuPointRecord(reader.GetInt32(0), reader.GetInt32(1), reader.GetDouble(2), reader.GetDouble(3), reader.GetString(4),
                     reader.GetDouble(5), reader.GetDouble(6), reader.GetDouble(7), reader.GetDouble(8), reader.GetDouble(9), reader.GetDouble(10), reader.GetInt64(11),
                    reader.GetDouble(12), reader.GetDouble(13), reader.GetDouble(14), reader.GetDouble(15), reader.GetDouble(16),
                    reader.GetInt32(17), reader.GetInt32(18), reader.GetInt32(19), reader.GetInt32(20), reader.GetInt32(21), reader.GetInt32(22),
                    (ImuPointUsageType)Enum.ToObject(typeof(ImuPointUsageType), reader.GetInt32(23)), reader.GetInt32(24), storage, bReadOnly);
        }
        // A null reader produces a null record rather than an exception.
        return null;
    }

    override public double DeltaLateral
    {
        get
        {
            return mfDeltaLateral;
        }
        set
        {
            // DeltaLateral and DeltaHeight use the same compare-then-UPDATE pattern as the other
            // doubles.
            if (false == Values.IsEqual(value, mfDeltaLateral))
            {
                mfDeltaLateral = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET DeltaLateral = " +
									mfDeltaLateral.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    override public double DeltaHeight
    {
        get
        {
            return mfDeltaHeight;
        }
        set
        {
            if (false == Values.IsEqual(value, mfDeltaHeight))
            {
                mfDeltaHeight = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET DeltaHeight = " +
									mfDeltaHeight.ToString(context.NumberFormat) + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    override public long Timestamp
    {
        get
        {
            return mnTimestamp;
        }
        set
        {
            // A long is compared exactly, so any change, even by 1, triggers an UPDATE.
            if (value != mnTimestamp)
            {
                mnTimestamp = value;

                using (DbCommand cmd = context.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTableName + " SET Timestamp = " +
									mnTimestamp.ToString() + " WHERE Id = " + mnId.ToString();
                    cmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Single source of the column order. Init's VALUES list and CreateFromReader's column indexes
    /// (shifted by one for the leading Id) both depend on it.
    /// </summary>
    internal static string GetInsertColumns()
    {
        return "MeasureLine_Id, Chainage, GlobalChainage, Name, East, North, Elevation, " +
               "Inclination, Gauge, OdometerMeter, Timestamp, Cant, RefCant, DeltaLateral, DeltaHeight, TrackAzimuth, " +
               "Trolley_Id, TrolleyOrientation_Id, TrolleyCalibration_Id, " +
               "Imu_Id, ImuCalibration_Id, Measurepoint_Id, PointUsageType, MTstate";
    }
}
