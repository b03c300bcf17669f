/*
 * Mirrors one setup point of a total station setup between memory and its table. The public Init
 * overloads insert a new row and capture the id SQLite assigns to it, while ReadPoint rebuilds an
 * instance from a row that has already been selected. After that, the row id keys every UPDATE and
 * the DELETE. Target and observation are persisted only as ids and are turned into objects lazily
 * by their getters. Each database step opens a command through context.DbManager and closes the
 * manager straight afterwards, so nothing stays open between calls.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.CylenixIms.PointMeasurements;
using AlneLor.Data.Helper;

using AlneLor.TalvoDor.Constants;

/// <summary>
/// Setup point of a total station station setup, one row in the table named by
/// SetupPointTable.LocalTable; each property setter writes its column straight to the database.
/// </summary>
internal class TotalstationSetupPointMeasurement : TotalstationSetupMeasurementPoint, IIdentifiable
{
    /// <summary>
    /// Every statement in this class targets this table.
    /// </summary>
    private string Table = SetupPointTable.LocalTable;

    private DatabaseContext context;

    /// <summary>
    /// Holds the cache flag given to the constructor. It is forwarded to ObservationRecord.FindById
    /// and to SingleObservationAdapter.
    /// </summary>
    protected bool isLoaded;

    /// <summary>
    /// Stays 0 until Init inserts a row or ReadPoint supplies one, and Delete resets it to 0. Every
    /// UPDATE and DELETE uses it in its WHERE clause.
    /// </summary>
    private int mId;
    private int mSetupId;
    private string mName;
    private string mCode;
    private double mEast;
    private double mNorth;
    private double mElevation;
    private double mRefEast;
    private double mRefNorth;
    private double mRefElevation;
    private double mMeasuredRefEast;
    private double mMeasuredRefNorth;
    private double mMeasuredRefElevation;
    private RwPointType mPointType;

    private Observation mObservation;
    /// <summary>
    /// The ids are what the table stores. mObservation and mTarget are only caches that the getters
    /// fill on demand, or that Init and the setters fill directly.
    /// </summary>
    private int mObservationId;
    private Target mTarget;
    private int mTargetId;

    /// <summary>
    /// Creates an object without a row; mId stays 0 until one of the Init overloads inserts it.
    /// </summary>
    public TotalstationSetupPointMeasurement( DatabaseContext a_cylenixIms, bool a_useCache )
    {
        context = a_cylenixIms;
        isLoaded = a_useCache;
    }

    /// <summary>
    /// Rebuilds an object from stored column values for ReadPoint without touching the database.
    /// Target and observation arrive as ids only and are loaded later by their getters.
    /// </summary>
    public TotalstationSetupPointMeasurement( int a_id, int a_setupId, string a_name, string a_code, double a_east, double a_north, double a_elevation, double a_refEast, double a_refNorth, double a_refElevation, double a_measuredRefEast, double a_measuredRefNorth, double a_measuredRefElevation, int a_targetId, int a_obsId, RwPointType a_pointType, int a_e, DatabaseContext a_cylenixIms, bool a_useCache ) 
        : this( a_cylenixIms, a_useCache )
    {
        mId = a_id;
        mName = a_name;
        mCode = a_code;
        mEast = a_east;
        mNorth = a_north;
        mElevation = a_elevation;
        mRefEast = a_refEast;
        mRefNorth = a_refNorth;
        mRefElevation = a_refElevation;
        mMeasuredRefEast = a_measuredRefEast;
        mMeasuredRefNorth = a_measuredRefNorth;
        mMeasuredRefElevation = a_measuredRefElevation;
        mTargetId = a_targetId;
        mObservationId = a_obsId;
        mPointType = a_pointType;
    }

    public override string Name
    {
        get => mName;
        set
        {
            // The comparison uses the raw value, but the field and the column receive the
            // DataChecker-cleaned name, which can differ from what was assigned.
            if( value != mName )
            {
                mName = DataChecker.CreateValidPointName( value );

                using( DbCommand dbCommand = context.DbManager.Open( true ) )
                {
                    dbCommand.CommandText = $"UPDATE {Table} SET {SetupPointTable.Name}=@parameter WHERE {SetupPointTable.Id}={mId}";
                    // The name travels as a SQLite parameter instead of being spliced into the SQL
                    // text.
                    dbCommand.Parameters.Add( new SQLiteParameter( "parameter", mName ) );
                    dbCommand.ExecuteNonQuery();
                }

                // The command is disposed first, then the manager is closed. Every setter repeats
                // this pair, so each property write is its own open/close cycle.
                context.DbManager.Close();
            }
        }
    }

    public override string Code
    {
        get => mCode;
        set
        {
            if( value != mCode )
            {
                // Same pattern as Name: the stored code is the CreateValidCode form of the value,
                // bound as a parameter.
                mCode = DataChecker.CreateValidCode( value );

                using( DbCommand dbCommand = context.DbManager.Open( true ) )
                {
                    dbCommand.CommandText = $"UPDATE {Table} SET {SetupPointTable.Code}=@parameter WHERE {SetupPointTable.Id}={mId}";
                    dbCommand.Parameters.Add( new SQLiteParameter( "parameter", mCode ) );
                    dbCommand.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }

    public override Observation Observation
    {
        get
        {
            // Loads only when nothing is cached and a positive id exists. If FindById yields null,
            // mObservation stays null and the lookup repeats on the next read.
            if( mObservation == null && mObservationId > 0 )
                mObservation = ObservationRecord.FindById( mObservationId, context, isLoaded );
            return mObservation;
        }

        set
        {
            if( value != mObservation )
            {
                mObservation = value;
                // A null value, or one that is not IIdentifiable, stores id 0, so the column no
                // longer links any observation. The previously linked observation is left in
                // place, not deleted.
                mObservationId = ( mObservation as IIdentifiable )?.Id ?? 0;

                using( DbCommand dbCommand = context.DbManager.Open( true ) )
                {
                    dbCommand.CommandText = $"UPDATE {Table} SET {SetupPointTable.ObservationId}={mObservationId} WHERE {SetupPointTable.Id}={mId}";
                    dbCommand.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }

    public override double East
    {
        get => mEast;
        set
        {
            // The UPDATE runs only when IsEqual does not report the new value equal to the stored
            // one.
            if( !value.IsEqual( mEast ) )
            {
                mEast = value;

                using( DbCommand dbCommand = context.DbManager.Open( true ) )
                {
                    // The number is spliced into the SQL text through context.NumberFormat, so
                    // that format decides how SQLite parses the literal. The same holds for every
                    // coordinate setter below.
                    dbCommand.CommandText = $"UPDATE {Table} SET {SetupPointTable.East}=" + mEast.ToString( context.NumberFormat ) + $" WHERE {SetupPointTable.Id}={mId}";
                    dbCommand.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }

    public override double North
    {
        get => mNorth;
        set
        {
            if( !value.IsEqual( mNorth ) )
            {
                mNorth = value;

                using( DbCommand dbCommand = context.DbManager.Open( true ) )
                {
                    dbCommand.CommandText = $"UPDATE {Table} SET {SetupPointTable.North}=" + mNorth.ToString( context.NumberFormat ) + $" WHERE {SetupPointTable.Id}={mId}";
                    dbCommand.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }

    public override double Elevation
    {
        get => mElevation;
        set
        {
            if( !value.IsEqual( mElevation ) )
            {
                mElevation = value;

                using( DbCommand dbCommand = context.DbManager.Open( true ) )
                {
                    dbCommand.CommandText = $"UPDATE {Table} SET {SetupPointTable.Elevation}=" + mElevation.ToString( context.NumberFormat ) + $" WHERE {SetupPointTable.Id}={mId}";
                    dbCommand.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }

    public override double RefEast
    {
        get => mRefEast;
        set
        {
            // The Ref setters change only the reference columns. The three measured reference
            // columns written by Init have no setter in this class.
            if( !value.IsEqual( mRefEast ) )
            {
                mRefEast = value;

                using( DbCommand dbCommand = context.DbManager.Open( true ) )
                {
                    dbCommand.CommandText = $"UPDATE {Table} SET {SetupPointTable.RefEast}=" + mRefEast.ToString( context.NumberFormat ) + $" WHERE {SetupPointTable.Id}={mId}";
                    dbCommand.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }

    public override double RefNorth
    {
        get => mRefNorth;
        set
        {
            if( !value.IsEqual( mRefNorth ) )
            {
                mRefNorth = value;

                using( DbCommand dbCommand = context.DbManager.Open( true ) )
                {
                    dbCommand.CommandText = $"UPDATE {Table} SET {SetupPointTable.RefNorth}=" + mRefNorth.ToString( context.NumberFormat ) + $" WHERE {SetupPointTable.Id}={mId}";
                    dbCommand.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }

    public override double RefElevation
    {
        get => mRefElevation;
        set
        {
            if( !value.IsEqual( mRefElevation ) )
            {
                mRefElevation = value;

                using( DbCommand dbCommand = context.DbManager.Open( true ) )
                {
                    dbCommand.CommandText = $"UPDATE {Table} SET {SetupPointTable.RefElevation}=" + mRefElevation.ToString( context.NumberFormat ) + $" WHERE {SetupPointTable.Id}={mId}";
                    dbCommand.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }

    public override RwPointType PointType
    {
        get => mPointType;
        set
        {
            if( mPointType != value )
            {
                mPointType = value;

                using( DbCommand dbCommand = context.DbManager.Open( true ) )
                {
                    // The enum is stored as its integer value. ReadPoint turns it back with
                    // Enum.ToObject.
                    dbCommand.CommandText = $"UPDATE {Table} SET {SetupPointTable.PointType}=" + Convert.ToInt32( mPointType ).ToString() + $" WHERE {SetupPointTable.Id}={mId}";
                    dbCommand.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }

    public override Target Target
    {
        get
        {
            // Same lazy scheme as Observation: a target is fetched from the factory by id only
            // when none is cached and the id is positive.
            if( mTarget == null && mTargetId > 0 )
                mTarget = context.Factory.GetTarget( mTargetId );

            return mTarget;
        }

        set
        {
            if( value != mTarget )
            {
                mTarget = value;
                // A null or non-IIdentifiable target stores id 0 while the object itself stays
                // cached in mTarget.
                mTargetId = ( mTarget as IIdentifiable )?.Id ?? 0;

                using( DbCommand dbCommand = context.DbManager.Open( true ) )
                {
                    dbCommand.CommandText = $"UPDATE {Table} SET {SetupPointTable.TargetId}={mTargetId} WHERE {SetupPointTable.Id}={mId}";
                    dbCommand.ExecuteNonQuery();
                }

                context.DbManager.Close();
            }
        }
    }

    public override void Delete()
    {
        // Acts only on stored rows. Because mId is 0 afterwards, a second call does nothing.
        if( mId > 0 )
        {
            // Going through the Observation getter lets an observation that has not been read yet
            // be loaded from its id and deleted before the row itself.
            if( Observation != null )
            {
                Observation.Delete();
                mObservationId = 0;
            }

            using( DbCommand dbCommand = context.DbManager.Open( true ) )
            {
                dbCommand.CommandText = $"DELETE FROM {Table} WHERE {SetupPointTable.Id}={mId}";
                dbCommand.ExecuteNonQuery();
            }

            context.DbManager.Close();
            mId = 0;
        }
    }

    /// <summary>
    /// Equality rests on Id alone, against any IIdentifiable. So two instances with Id 0 are equal,
    /// and so are this point and an object of another type that has the same Id.
    /// </summary>
    public override bool Equals( object a_other )
    {
        if( a_other is IIdentifiable other )
            return mId == other.Id;
        return false;
    }

    public override int GetHashCode()
    {
        // Returns the row id, which keeps hashing consistent with Equals.
        return mId;
    }

    public int Id { get => mId; }

    public override void Init( TotalstationSetupMeasurement a_parentSetup, string a_name, string a_code, double a_east, double a_north, double a_elevation, double a_refEast, double a_refNorth, double a_refElevation, Target a_measuredTarget, Observation a_observation, RwPointType a_pointType )
    {
        // Passes 1e8 for each of the three measured reference values.
        Init( a_parentSetup, a_name, a_code, a_east, a_north, a_elevation, a_refEast, a_refNorth, a_refElevation, 1e8, 1e8, 1e8, a_measuredTarget, a_observation, a_pointType );
    }

    public override void Init( TotalstationSetupMeasurement a_parentSetup, TotalstationSetupMeasurementPoint a_point )
    {
        // Builds a new observation adapter and a new target from the source point's objects
        // instead of reusing them. When the source has none, null is passed and the stored id
        // becomes 0.
        SingleObservation observation = null;

        if( a_point.Observation != null )
        {
            observation = new SingleObservationAdapter( context, isLoaded );
            observation.Init( a_point.Observation );
        }

        Target measuredTarget = null;
        if( a_point.Target != null )
        {
            measuredTarget = context.Factory.GetTarget();
            measuredTarget.Init( a_point.Target );
        }

        // The source point's measured reference values are not read; all three columns get this
        // value.
        double measurementThreshold = 1e8;

        Init( a_parentSetup, a_point.Name, a_point.Code, a_point.East, a_point.North, a_point.Elevation, a_point.RefEast, a_point.RefNorth, a_point.RefElevation, measurementThreshold, measurementThreshold, measurementThreshold, measuredTarget, observation, a_point.PointType );
    }

    private void Init( TotalstationSetupMeasurement a_parentSetup, string a_name, string a_code, double a_east, double a_north, double a_elevation, double a_refEast, double a_refNorth, double a_refElevation, double a_measuredRefEast, double a_measuredRefNorth, double a_measuredRefElevation, Target a_measuredTarget, Observation a_observation, RwPointType a_pointType )
    {
        // mSetupId is written to column E. The parent's id reaches the SetupId column through the
        // local setupId below.
        mSetupId = 0;
        mName = DataChecker.CreateValidPointName( a_name );
        mCode = DataChecker.CreateValidCode( a_code );
        mEast = a_east;
        mNorth = a_north;
        mElevation = a_elevation;
        mRefEast = a_refEast;
        mRefNorth = a_refNorth;
        mRefElevation = a_refElevation;
        mMeasuredRefEast = a_measuredRefEast;
        mMeasuredRefNorth = a_measuredRefNorth;
        mMeasuredRefElevation = a_measuredRefElevation;
        mPointType = a_pointType;

        int setupId = 0;

        // A parent that is not IIdentifiable yields setup id 0.
        if( a_parentSetup is IIdentifiable tSetup )
            setupId = tSetup.Id;

        mTarget = a_measuredTarget;

        // The target object is cached whether or not it has an id. Only an IIdentifiable target
        // gives a non-zero TargetId.
        if( a_measuredTarget is IIdentifiable measuredTarget )
            mTargetId = measuredTarget.Id;
        else
            mTargetId = 0;

        mObservation = a_observation;
        if( a_observation is IIdentifiable observation )
            mObservationId = observation.Id;
        else
            mObservationId = 0;

        using( DbCommand dbCommand = context.DbManager.Open( true ) )
        {
            // The values must stay in the same order as the columns listed here; ReadPoint reads
            // the GetColumnPrefix order instead.
            dbCommand.CommandText = "INSERT INTO " + Table + " (" + $"{SetupPointTable.SetupId}, {SetupPointTable.East}, {SetupPointTable.North}, {SetupPointTable.Elevation}, {SetupPointTable.RefEast}, {SetupPointTable.RefNorth}, {SetupPointTable.RefElevation}, {SetupPointTable.MeasuredRefEast}, {SetupPointTable.MeasuredRefNorth}, {SetupPointTable.MeasuredRefElevation}, {SetupPointTable.TargetId}, {SetupPointTable.ObservationId}, {SetupPointTable.PointType}, {SetupPointTable.E}, {SetupPointTable.Name}, {SetupPointTable.Code}" + ") VALUES (" + setupId.ToString() +  "," + mEast.ToString( context.NumberFormat ) + "," + mNorth.ToString( context.NumberFormat ) + "," + mElevation.ToString( context.NumberFormat) + "," + mRefEast.ToString( context.NumberFormat ) + "," + mRefNorth.ToString( context.NumberFormat ) + "," + mRefElevation.ToString( context.NumberFormat ) + "," + mMeasuredRefEast.ToString( context.NumberFormat ) + "," + mMeasuredRefNorth.ToString( context.NumberFormat ) + "," + mMeasuredRefElevation.ToString( context.NumberFormat) + "," + mTargetId.ToString() + "," + mObservationId.ToString() + "," + Convert.ToInt32( mPointType ).ToString() + "," + mSetupId.ToString() + ",@name" + ",@code" + ")";
            // Name and code are the only values bound as parameters; the numbers and ids are
            // spliced into the SQL text above.
            dbCommand.Parameters.Add( new SQLiteParameter( "name", mName ) );
            dbCommand.Parameters.Add( new SQLiteParameter( "code", mCode ) );

            // The id is read on the same command before DbManager.Close, so it belongs to this
            // insert. If no row was inserted, mId keeps its previous value, which is 0 for a new
            // object.
            if( dbCommand.ExecuteNonQuery() != 0 )
            {
                // With the FROM clause, this query returns the value once per table row, and
                // ExecuteScalar takes the first. The table holds at least the row just inserted,
                // so a value is always returned.
                dbCommand.CommandText = "SELECT last_insert_rowid() FROM " + Table;
                mId = Convert.ToInt32( dbCommand.ExecuteScalar() );
            }
        }

        context.DbManager.Close();
    }

    /// <summary>
    /// Reads ordinals 0 to 16 from the current row, so the query must select exactly
    /// GetColumnPrefix's columns in that order. The reader is not advanced here; the caller must
    /// already have moved it onto a row.
    /// </summary>
    public static TotalstationSetupPointMeasurement ReadPoint( DbDataReader a_dataReader, DatabaseContext a_cylenixIms, bool a_useCache )
    {
        if( a_dataReader != null )
        {
            // Enum.ToObject does not check the integer, so a stored value not defined in
            // RwPointType still becomes an RwPointType.
            return new TotalstationSetupPointMeasurement(
                    a_dataReader.GetInt32( 0 ),     // Id
                    a_dataReader.GetInt32( 1 ),     // SetupId
                    a_dataReader.GetString( 2 ),    // aName
                    a_dataReader.GetString( 3 ),    // aCode
                    a_dataReader.GetDouble( 4 ),    // aEast
                    a_dataReader.GetDouble( 5 ),    // aNorth
                    a_dataReader.GetDouble( 6 ),    // aElevation
                    a_dataReader.GetDouble( 7 ),    // aRefEast
                    a_dataReader.GetDouble( 8 ),    // aRefNorth
                    a_dataReader.GetDouble( 9 ),    // aRefElevation
                    a_dataReader.GetDouble( 10 ),    // aMeasuredRefEast
                    a_dataReader.GetDouble( 11 ),    // aMeasuredRefNorth
                    a_dataReader.GetDouble( 12 ),    // aMeasuredRefElevation
                    a_dataReader.GetInt32( 13 ),    // aTargetId
                    a_dataReader.GetInt32( 14 ),    // aObsId
                    (RwPointType)Enum.ToObject( typeof( RwPointType ), a_dataReader.GetInt32( 15 ) ),    // aPointType
                    a_dataReader.GetInt32( 16 ),    // e
                    a_cylenixIms,
                    a_useCache
                    );
        }
        // A null reader yields null instead of throwing.
        return null;
    }

    /// <summary>
    /// Supplies the SELECT column list that ReadPoint's ordinals depend on. Adding a column means
    /// changing this list, those ordinals and the INSERT in Init together.
    /// </summary>
    internal static string GetColumnPrefix()
    {
        return $"{SetupPointTable.Id}, {SetupPointTable.SetupId}, {SetupPointTable.Name}, {SetupPointTable.Code}, {SetupPointTable.East}, {SetupPointTable.North}, {SetupPointTable.Elevation}, {SetupPointTable.RefEast}, {SetupPointTable.RefNorth}, {SetupPointTable.RefElevation}, {SetupPointTable.MeasuredRefEast}, {SetupPointTable.MeasuredRefNorth}, {SetupPointTable.MeasuredRefElevation}, {SetupPointTable.TargetId}, {SetupPointTable.ObservationId}, {SetupPointTable.PointType}, {SetupPointTable.E}";
    }
}
