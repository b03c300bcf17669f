/*
 * Keeps one transformation job as a row in a SQLite table, read and written through the context's
 * DbManager. A new job is built with the short constructor and written once by Init, which inserts
 * the row and takes its row id; a stored job is read by FindById, which selects the columns of
 * SelectPrefix and hands them to FromReader and the full constructor. After that, each setter that
 * sees a changed value writes only its own column, keyed by id. Linked tracks and point lists are
 * held as an id plus an object loaded on first use. Measure and result points live in other tables
 * and are found through the job id.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.Helper;
using AlneLor.Data.Transformation;
using AlneLor.TalvoDor.Constants;

/// <summary>
/// Equality and hash code both come from id alone, so the hash changes when Init assigns the row id
/// or Delete resets it to 0. Keep a record out of hash-based collections across those calls.
/// </summary>
internal class TrafoJobRecord : TrafoJob, IIdentifiable
{
    private int id;
    /// <summary>
    /// Supplies the DbManager that each command opens and closes, the NumberFormat used to write
    /// doubles into SQL text, and the pur value used to build table names.
    /// </summary>
    private DatabaseContext context;
    private string tableName;
    /// <summary>
    /// Passed unchanged to every loader and to every stored object this class creates; its meaning
    /// is not used here.
    /// </summary>
    private bool flag;
    private int measurementSplineTrackId;
    private AlneLor.Data.Common.SplineTrack measurementSplineTrack;
    private int referenceTrackId;
    private AlneLor.Data.Common.ReferenceTrack referenceTrack;
    private double rasterWidth;
    private double startChainage;
    private double endChainage;

    /// <summary>
    /// Used by FromReader to rebuild a stored row. Fields are assigned directly instead of through
    /// the setters, so building the object writes nothing back to the database.
    /// </summary>
    public TrafoJobRecord( int jobId, string jobName, int splineTrackId, int trackId, int pointListId, int chainageListId, double raster, double start,
        double end, double headWidth, TrafoGridInterpolationMethod method, string jobGuid, DateTime jobTimestamp, int jobOptions,
        DatabaseContext databaseContext, bool jobFlag )
        : this( databaseContext, jobFlag )
    {
        id = jobId;
        name = jobName;
        referencePointListId = pointListId;
        referencePointsChainageId = chainageListId;
        rasterWidth = raster;
        startChainage = start;
        endChainage = end;
        gridInterpolationMethod = method;
        measurementSplineTrackId = splineTrackId;
        referenceTrackId = trackId;
        railHeadWidth = headWidth;
        guid = jobGuid;
        timestamp = jobTimestamp;

        // Splits the stored option bits into the two flags. The raw value is also kept so that
        // UpdateOptions can later tell whether anything changed.
        SetOptions( jobOptions );
    }

    /// <summary>
    /// Touches no database; id stays 0 until Init inserts the row. Setters called before that run
    /// UPDATE statements with xOFD_ID = 0.
    /// </summary>
    public TrafoJobRecord( DatabaseContext databaseContext, bool jobFlag )
    {
        context = databaseContext;
        flag = jobFlag;
        // Built once, from the context's pur value and ok.Twh joined by a dot. All job-row
        // statements use it, so a record stays tied to the table of the context it was built with.
        tableName = databaseContext.pur + "." + ok.Twh;
    }

    private string name = "";

    public override string Name
    {
        get
        {
            return name;
        }
        set
        {
            // The raw value is compared before CreateValidName cleans it. Setting a name that
            // differs only in what the cleaning removes still runs an UPDATE with the cleaned
            // name.
            if( value != name )
            {
                name = DataChecker.CreateValidName( value );

                var command = context.DbManager.Open( true );
                try
                {
                    command.CommandText = "UPDATE " + tableName + @" SET xOFD_NAME = @NA WHERE xOFD_ID = " + id.ToString();
                    // The name goes in as a parameter rather than as SQL text, so quotes or other
                    // characters in it cannot break the statement.
                    command.Parameters.Add( new SQLiteParameter( "@NA", name ) );
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    private string guid = "";

    public override string Guid
    {
        get
        {
            return guid;
        }
        set
        {
            if( value != guid )
            {
                guid = value;

                var command = context.DbManager.Open( true );
                try
                {
                    var guidParameter = new SQLiteParameter( "@gu", guid );

                    command.CommandText = "UPDATE " + tableName + @" SET xOFD_GUID = @gu WHERE xOFD_ID = " + id.ToString();
                    command.Parameters.Add( guidParameter );
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    private DateTime timestamp = DateTime.MinValue;

    public override DateTime Timestamp
    {
        get
        {
            return timestamp;
        }
        set
        {
            if( value != timestamp )
            {
                timestamp = value;

                var command = context.DbManager.Open( true );
                try
                {
                    // Stored as the long integer from TimestampConverter.ToLongDB. FromReader
                    // reads it back with GetInt64 and ConvertTimeStamp, so these two conversions
                    // must stay paired.
                    command.CommandText = "UPDATE " + tableName + @" SET xOFD_TIMESTAMP = " + TimestampConverter.ToLongDB( timestamp ).ToString() + " WHERE xOFD_ID = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    private double railHeadWidth = 0.0;

    public override double RailHeadWidth
    {
        get
        {
            return railHeadWidth;
        }
        set
        {
            // Values.IsEqual decides what counts as a change for doubles. When it reports the two
            // values equal, no UPDATE is run.
            if( !Values.IsEqual( value, railHeadWidth ) )
            {
                railHeadWidth = value;

                var command = context.DbManager.Open( true );
                try
                {
                    // Formatting with the context's NumberFormat, and not the thread culture,
                    // keeps the decimal separator written into the SQL text the same on every
                    // machine.
                    command.CommandText = "UPDATE " + tableName + @" SET xOFD_RAILHEADWIDTH = " + railHeadWidth.ToString( context.NumberFormat ) + " WHERE xOFD_ID = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    private bool useBackEdgeToBackEdgeCalculation = false;

    public override bool UseBackEdgeToBackEdgeCalculation
    {
        get
        {
            return useBackEdgeToBackEdgeCalculation;
        }
        set
        {
            bool newValue = value;
            bool oldValue = useBackEdgeToBackEdgeCalculation;
            if( newValue != oldValue )
            {
                // The field is set before GetOptions runs, because GetOptions rebuilds the whole
                // bit field from both flags. UpdateOptions then writes only if the result differs
                // from the cached options.
                useBackEdgeToBackEdgeCalculation = value;

                UpdateOptions( GetOptions() );
            }
        }
    }

    private bool useHRefMeasData = false;

    public override bool UseHRefMeasData
    {
        get
        {
            return useHRefMeasData;
        }
        set
        {
            bool newValue = value;
            bool oldValue = useHRefMeasData;
            if( newValue != oldValue )
            {
                useHRefMeasData = value;

                UpdateOptions( GetOptions() );
            }
        }
    }

    public override AlneLor.Data.Common.ReferenceTrack ReferenceTrack
    {
        get
        {
            // Loaded lazily and only once. If FindById returns null, the field stays null and the
            // next read tries again.
            if( referenceTrack == null && referenceTrackId != 0 )
            {
                referenceTrack = SqliteReferenceTrack.FindById( referenceTrackId, context, flag );
            }
            return referenceTrack;
        }
        set
        {
            // Only unlinks the old track. Unlike the measurement spline track, a reference track
            // is never deleted here, since a copied job shares it with its source.
            ClearReferenceTrack();
            AlneLor.Data.Common.ReferenceTrack track = value;
            // A null value, or one that does not implement IIdentifiable, leaves id 0 and no
            // object. The row is then written with 0, which the getter treats as "no track". The
            // UPDATE runs even when the same track is assigned again.
            if( track != null )
            {
                IIdentifiable identifiable = track as IIdentifiable;
                if( identifiable != null )
                {
                    referenceTrackId = identifiable.Id;
                    referenceTrack = value;
                }
            }

            var command = context.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + tableName + @" SET xOFD_REFERENCETRACKID = " + referenceTrackId.ToString() + " WHERE xOFD_ID = " + id.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Dispose();
            }
            context.DbManager.Close();
        }
    }

    public override AlneLor.Data.Common.SplineTrack MeasurementSplineTrack
    {
        get
        {
            if( measurementSplineTrack == null && measurementSplineTrackId != 0 )
            {
                // Looked up by id only when nothing is cached. Before Init, a track passed in is
                // already cached and needs no lookup.
                measurementSplineTrack = StoredSplineTrack.FindById( measurementSplineTrackId, context, flag );
            }
            return measurementSplineTrack;
        }
        set
        {
            // The measurement spline track is owned by this job: the previous one is removed from
            // the database before the new link is written. Reassigning the linked track keeps it.
            if( value is IIdentifiable linked && measurementSplineTrackId != 0 && linked.Id == measurementSplineTrackId )
                return;
            // Runs only after the early return above, so the old track is deleted only when it is
            // being replaced or cleared. A value that is not IIdentifiable still deletes the old
            // track and stores 0.
            DeleteMeasurementSplineTrack();
            AlneLor.Data.Common.SplineTrack splineTrack = value;
            if( splineTrack != null )
            {
                IIdentifiable identifiable = splineTrack as IIdentifiable;
                if( identifiable != null )
                {
                    measurementSplineTrackId = identifiable.Id;
                    measurementSplineTrack = value;
                }
            }

            var command = context.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + tableName + @" SET xOFD_MEASUREMENTSPLINETRACKID = " + measurementSplineTrackId.ToString() + " WHERE xOFD_ID = " + id.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Dispose();
            }
            context.DbManager.Close();
        }
    }

    private int referencePointListId = 0;
    private AlneLor.Data.Common.RefPointList referencePointList = null;
    public override AlneLor.Data.Common.RefPointList ReferencePointList
    {
        get
        {
            // A positive id is needed here. The spline track and reference track getters accept
            // any id other than zero.
            if( referencePointList == null && referencePointListId > 0 )
            {
                referencePointList = new StoredRefPointList( referencePointListId, false, context );
            }
            return referencePointList;
        }
        set
        {
            // Reading through the getter loads a list known only by its id, so its IsHidden flag
            // can be checked. Hidden lists are treated as owned by this job and deleted. Visible
            // lists are only unlinked.
            var current = ReferencePointList;
            if( current != null && current.IsHidden )
            {
                ReferencePointList.Delete();
            }
            referencePointListId = 0;
            referencePointList = null;
            AlneLor.Data.Common.RefPointList newList = value;
            if( newList != null )
            {
                IIdentifiable identifiable = newList as IIdentifiable;
                if( identifiable != null )
                {
                    referencePointListId = identifiable.Id;
                    referencePointList = value;
                }
            }

            var command = context.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + tableName + @" SET xOFD_REFPOINTLISTID = " + referencePointListId.ToString() + " WHERE xOFD_ID = " + id.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Dispose();
            }
            context.DbManager.Close();
        }
    }

    private int referencePointsChainageId = 0;
    private AlneLor.Data.Common.RefPointList referencePointsChainage = null;

    public override AlneLor.Data.Common.RefPointList ReferencePointsChainage
    {
        get
        {
            if( referencePointsChainage == null && referencePointsChainageId > 0 )
            {
                referencePointsChainage = new StoredRefPointList( referencePointsChainageId, false, context );
            }
            return referencePointsChainage;
        }
        set
        {
            // Follows the same rule as ReferencePointList: a hidden current list is deleted, a
            // visible one is only unlinked, and the new id, or 0, is written even when it has not
            // changed.
            var current = ReferencePointsChainage;
            if( current != null && current.IsHidden )
            {
                current.Delete();
            }
            referencePointsChainageId = 0;
            referencePointsChainage = null;
            AlneLor.Data.Common.RefPointList newList = value;
            if( newList != null )
            {
                IIdentifiable identifiable = newList as IIdentifiable;
                if( identifiable != null )
                {
                    referencePointsChainageId = identifiable.Id;
                    referencePointsChainage = value;
                }
            }

            var command = context.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + tableName + @" SET xOFD_REFPOINTSCHAINAGEID = " + referencePointsChainageId.ToString() + " WHERE xOFD_ID = " + id.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Dispose();
            }
            context.DbManager.Close();
        }
    }

    public override void Init( string jobName, AlneLor.Data.Common.SplineTrack splineTrack, AlneLor.Data.Common.ReferenceTrack track, AlneLor.Data.Common.RefPointList pointList, AlneLor.Data.Common.RefPointList chainageList, double raster, double start,
        double end, double headWidth, TrafoGridInterpolationMethod method, bool backEdge, bool hRefMeas, string jobGuid, DateTime jobTimestamp )
    {
        // The public entry for a new job. Call it once, after the short constructor, to create the
        // row. The other setters assume the row already exists.
        InitInternal( jobName, splineTrack, track, pointList, chainageList, raster, start, end, headWidth, method, backEdge, hRefMeas, jobGuid, jobTimestamp );
    }

    /// <summary>
    /// Sets every field from the arguments, caching each linked object that is IIdentifiable, and
    /// then inserts a single row. Fields are assigned directly, so no per-column UPDATE runs before
    /// the INSERT.
    /// </summary>
    private void InitInternal( string jobName, AlneLor.Data.Common.SplineTrack splineTrack, AlneLor.Data.Common.ReferenceTrack track, AlneLor.Data.Common.RefPointList pointList, AlneLor.Data.Common.RefPointList chainageList, double raster, double start,
        double end, double headWidth, TrafoGridInterpolationMethod method, bool backEdge, bool hRefMeas, string jobGuid, DateTime jobTimestamp )
    {
        measurementSplineTrackId = 0;
        referenceTrackId = 0;
        referencePointListId = 0;
        rasterWidth = raster;
        startChainage = start;
        endChainage = end;
        gridInterpolationMethod = method;
        guid = jobGuid;
        timestamp = jobTimestamp;
        name = DataChecker.CreateValidName( jobName );
        railHeadWidth = headWidth;
        useBackEdgeToBackEdgeCalculation = backEdge;
        useHRefMeasData = hRefMeas;
        // options is derived from the two flags just set. For example, backEdge true and hRefMeas
        // false gives 1, and both true gives 3, which is the value the INSERT stores.
        options = GetOptions();
        if( splineTrack != null )
        {
            IIdentifiable identifiable = splineTrack as IIdentifiable;
            if( identifiable != null )
            {
                measurementSplineTrackId = identifiable.Id;
                measurementSplineTrack = splineTrack;
            }
        }
        if( track != null )
        {
            IIdentifiable identifiable = track as IIdentifiable;
            if( identifiable != null )
            {
                referenceTrackId = identifiable.Id;
                referenceTrack = track;
            }
        }
        if( pointList != null )
        {
            IIdentifiable identifiable = pointList as IIdentifiable;
            if( identifiable != null )
            {
                referencePointListId = identifiable.Id;
                referencePointList = pointList;
            }
        }
        if( chainageList != null )
        {
            IIdentifiable identifiable = chainageList as IIdentifiable;
            if( identifiable != null )
            {
                referencePointsChainageId = identifiable.Id;
                referencePointsChainage = chainageList;
            }
        }

        var command = context.DbManager.Open( true );
        try
        {
            // The column list here pairs by position with the values that follow. Doubles use the
            // context's NumberFormat, the enum is stored as its integer, and the timestamp as its
            // long form; name and guid go in as parameters.
            command.CommandText = "INSERT INTO " + tableName + @" (xOFD_MEASUREMENTSPLINETRACKID, xOFD_REFERENCETRACKID, xOFD_REFPOINTLISTID, xOFD_REFPOINTSCHAINAGEID, xOFD_RASTERWIDTH, xOFD_STARTCHAINAGE, xOFD_ENDCHAINAGE, xOFD_RAILHEADWIDTH, xOFD_GRIDINTERPOLATIONMETHOD, xOFD_TIMESTAMP, xOFD_OPTION, xOFD_NAME, xOFD_GUID) VALUES (" +
                measurementSplineTrackId.ToString() + "," +
                referenceTrackId.ToString() + "," +
                referencePointListId.ToString() + "," +
                referencePointsChainageId.ToString() + "," +
                rasterWidth.ToString( context.NumberFormat ) + "," +
                startChainage.ToString( context.NumberFormat ) + "," +
                endChainage.ToString( context.NumberFormat ) + "," +
                railHeadWidth.ToString( context.NumberFormat ) + "," +
                Convert.ToInt32( gridInterpolationMethod ).ToString() + "," +
                TimestampConverter.ToLongDB( timestamp ).ToString() + "," +
                options.ToString() + ", @NA, @GU)";
            command.Parameters.Add( new SQLiteParameter( "@NA", name ) );
            command.Parameters.Add( new SQLiteParameter( "@GU", guid ) );

            // The id is taken only when a row was inserted. last_insert_rowid reads the row id
            // SQLite gave the insert on this connection. If nothing was inserted, id keeps its
            // previous value.
            if( command.ExecuteNonQuery() != 0 )
            {
                command.CommandText = "SELECT last_insert_rowid() FROM " + tableName;
                id = Convert.ToInt32( command.ExecuteScalar() );
            }
        }
        finally
        {
            command.Dispose();
        }
        context.DbManager.Close();
    }

    /// <summary>
    /// Order matters. The owned spline track and the point rows are removed while id still holds
    /// the row id, because the two clear methods find points by it. Only then is the job row
    /// deleted and id reset to 0.
    /// </summary>
    public override void Delete()
    {
        DeleteMeasurementSplineTrack();
        ClearMeasurePoints();
        ClearResultPoints();

        var command = context.DbManager.Open( true );
        try
        {
            command.CommandText = "DELETE FROM " + tableName + " WHERE xOFD_ID = " + id.ToString() + @" ";
            command.ExecuteNonQuery();
        }
        finally
        {
            command.Dispose();
        }
        context.DbManager.Close();
        id = 0;
    }

    public int Id
    {
        get
        {
            return id;
        }
    }

    public override bool Equals( object obj )
    {
        TrafoJobRecord other = obj as TrafoJobRecord;
        if( other != null )
        {
            // Two records are equal when their ids match, whatever their other fields hold. Two
            // records that were never inserted both have id 0 and so compare equal.
            return other.Id == id;
        }
        return false;
    }

    public override int GetHashCode()
    {
        return id;
    }

    /// <summary>
    /// Bit 0 is the back-edge flag and bit 1 is the HRefMeasData flag. For example, a stored 2
    /// gives false and true. Other bits are kept in options but are dropped the next time
    /// GetOptions rebuilds the value.
    /// </summary>
    private void SetOptions( int value )
    {
        useBackEdgeToBackEdgeCalculation = IsBitSet( value, 0 );
        useHRefMeasData = IsBitSet( value, 1 );
        options = value;
    }

    private int GetOptions()
    {
        int value = 0;
        SetBit( ref value, useBackEdgeToBackEdgeCalculation, 0 );
        SetBit( ref value, useHRefMeasData, 1 );
        return value;
    }

    private bool IsBitSet( int value, int bit )
    {
        // For bit 1 the mask is 2, so the value 3 gives true and the value 1 gives false.
        return ( value & ( 1 << bit ) ) != 0;
    }

    private void SetBit( ref int value, bool set, int bit )
    {
        if( set )
        {
            value |= ( 1 << bit );
        }
        else
        {
            // Clearing uses the inverted mask. For example, value 3 with bit 0 cleared becomes 3 &
            // ~1, which is 2.
            value &= ~( 1 << bit );
        }
    }

    /// <summary>
    /// Returns null without querying when jobId is 0 or negative, and also when no row matches. The
    /// flag is passed on to the record and to everything it loads later.
    /// </summary>
    public static TrafoJobRecord FindById( int jobId, DatabaseContext databaseContext, bool jobFlag )
    {
        TrafoJobRecord job = null;

        if( jobId > 0 )
        {
            var command = databaseContext.DbManager.Open( true );
            try
            {
                command.CommandText = "SELECT " + SelectPrefix() + @" FROM " + databaseContext.pur + "." + ok.Twh + @" WHERE xOFD_ID = " + jobId.ToString();
                using( var reader = command.ExecuteReader() )
                {
                    if( reader.Read() )
                    {
                        job = FromReader( reader, databaseContext, jobFlag );
                    }
                }
            }
            catch( Exception )
            {
                // On a failed read, the DbManager is marked for rollback and closed before the
                // exception is rethrown. The Close after the try block is then skipped, so it runs
                // only on success.
                databaseContext.DbManager.RollBack = true;
                databaseContext.DbManager.Close();
                throw;
            }
            finally
            {
                command.Dispose();
            }
            databaseContext.DbManager.Close();
        }

        return job;
    }

    public static string SelectPrefix()
    {
        // The insert in InitInternal names its own columns in the order of its values, starting
        // with the spline track id and ending with name and guid. Any change here must be
        // matched there and in FromReader.
        return @"
                xOFD_ID,
                xOFD_NAME,
                xOFD_MEASUREMENTSPLINETRACKID,
                xOFD_REFERENCETRACKID,
                xOFD_REFPOINTLISTID,
                xOFD_REFPOINTSCHAINAGEID,
                xOFD_RASTERWIDTH,
                xOFD_STARTCHAINAGE,
                xOFD_ENDCHAINAGE,
                xOFD_RAILHEADWIDTH,
                xOFD_GRIDINTERPOLATIONMETHOD,
                xOFD_GUID,
                xOFD_TIMESTAMP,
                xOFD_OPTION ";
    }

    /// <summary>
    /// Reads columns by position, in the order SelectPrefix lists them: id, name, the four link
    /// ids, the four doubles, the method, guid, timestamp and option. The stored method integer is
    /// turned back into the enum with Enum.ToObject. A null reader gives null.
    /// </summary>
    public static TrafoJobRecord FromReader( System.Data.Common.DbDataReader reader, DatabaseContext databaseContext, bool jobFlag )
    {
        if( reader != null )
        {
            return new TrafoJobRecord( reader.GetInt32( 0 ), reader.GetString( 1 ), reader.GetInt32( 2 ), reader.GetInt32( 3 ), reader.GetInt32( 4 ), reader.GetInt32( 5 ), reader.GetDouble( 6 ),
                reader.GetDouble( 7 ), reader.GetDouble( 8 ), reader.GetDouble( 9 ), (TrafoGridInterpolationMethod)Enum.ToObject( typeof( TrafoGridInterpolationMethod ), reader.GetInt32( 10 ) ), reader.GetString( 11 ),
                TimestampConverter.ConvertTimeStamp( reader.GetInt64( 12 ) ), reader.GetInt32( 13 ), databaseContext, jobFlag );
        }
        return null;
    }

    /// <summary>
    /// Queries the table on every read and returns a new list each time. Changing the returned list
    /// changes nothing in the database.
    /// </summary>
    public override List<TrafoMeasurePoint> TrafoMeasurePointList
    {
        get
        {
            var points = new List<TrafoMeasurePoint>();
            var command = context.DbManager.Open( true );
            try
            {
                // Measure points are linked to the job only through jobId, so a job with
                // id 0 returns an empty list.
                command.CommandText = "SELECT " + StoredMeasurePoint.GetSelectSql() + @" FROM " + context.pur + "." + ok.Tws + @" WHERE jobId = " + id.ToString();
                using( var reader = command.ExecuteReader() )
                {
                    while( reader.Read() )
                    {
                        points.Add( (TrafoMeasurePoint)StoredMeasurePoint.FromReader( reader, context, flag ) );
                    }
                }
            }
            catch( Exception )
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                command.Dispose();
            }
            context.DbManager.Close();
            return points;
        }
    }

    public override List<TrafoResultPoint> TrafoResultPointList
    {
        get
        {
            var points = new List<TrafoResultPoint>();
            var command = context.DbManager.Open( true );
            try
            {
                // Uses SELECT *, so TrackPoint.FromReader depends on the column layout of that
                // table and not on a named column list. Each point it returns is cast to
                // TrafoResultPoint.
                command.CommandText = "SELECT * FROM " + context.pur + "." + ok.Twt + @" WHERE trafo_job_id = " + id.ToString();
                using( var reader = command.ExecuteReader() )
                {
                    while( reader.Read() )
                    {
                        points.Add( (TrafoResultPoint)TrackPoint.FromReader( reader, context, flag ) );
                    }
                }
            }
            catch( Exception )
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                command.Dispose();
            }
            context.DbManager.Close();
            return points;
        }
    }

    /// <summary>
    /// Deletes every measure point row whose jobId matches this job, in one statement. With id 0,
    /// it removes the rows stored under job id 0.
    /// </summary>
    public override void ClearMeasurePoints()
    {
        var command = context.DbManager.Open( true );
        try
        {
            command.CommandText = @"DELETE FROM " + context.pur + "." + ok.Tws + @" WHERE jobId = " + id.ToString() + @" ";
            command.ExecuteNonQuery();
        }
        finally
        {
            command.Dispose();
        }

        context.DbManager.Close();
    }

    /// <summary>
    /// Same as ClearMeasurePoints, but for the result point table, which links rows to the job
    /// through its trafo_job_id column instead of jobId.
    /// </summary>
    public override void ClearResultPoints()
    {
        var command = context.DbManager.Open( true );
        try
        {
            command.CommandText = @"DELETE FROM " + context.pur + "." + ok.Twt + @" WHERE trafo_job_id = " + id.ToString() + @" ";
            command.ExecuteNonQuery();
        }
        finally
        {
            command.Dispose();
        }

        context.DbManager.Close();
    }

    public override double RasterWidth
    {
        get
        {
            return rasterWidth;
        }
        set
        {
            // The change check runs before the clamp. With a stored width of 0.01 and a new value
            // of 0.005, the check sees a change, and 0.01 is written again.
            if( !Values.IsEqual( value, rasterWidth ) )
            {
                rasterWidth = value;
                // Widths below 0.01 are raised to 0.01. For example, assigning 0 or -2 stores 0.01
                // in both the field and the row.
                if( rasterWidth < 0.01 )
                {
                    rasterWidth = 0.01;
                }

                var command = context.DbManager.Open( true );
                try
                {
                    command.CommandText = "UPDATE " + tableName + @" SET xOFD_RASTERWIDTH = " + rasterWidth.ToString( context.NumberFormat ) + " WHERE xOFD_ID = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double StartChainage
    {
        get
        {
            return startChainage;
        }
        set
        {
            // Start and end chainage are stored on their own. Nothing here checks that start is
            // below end.
            if( !Values.IsEqual( value, startChainage ) )
            {
                startChainage = value;

                var command = context.DbManager.Open( true );
                try
                {
                    command.CommandText = "UPDATE " + tableName + @" SET xOFD_STARTCHAINAGE = " + startChainage.ToString( context.NumberFormat ) + " WHERE xOFD_ID = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    public override double EndChainage
    {
        get
        {
            return endChainage;
        }
        set
        {
            if( !Values.IsEqual( value, endChainage ) )
            {
                endChainage = value;

                var command = context.DbManager.Open( true );
                try
                {
                    command.CommandText = "UPDATE " + tableName + @" SET xOFD_ENDCHAINAGE = " + endChainage.ToString( context.NumberFormat ) + " WHERE xOFD_ID = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    private TrafoGridInterpolationMethod gridInterpolationMethod;

    public override TrafoGridInterpolationMethod GridInterpolationMethod
    {
        get
        {
            return gridInterpolationMethod;
        }
        set
        {
            TrafoGridInterpolationMethod newValue = value;
            TrafoGridInterpolationMethod oldValue = gridInterpolationMethod;
            // Enum values are compared directly, and the new value is written as its integer,
            // matching the INSERT and FromReader.
            if( newValue != oldValue )
            {
                gridInterpolationMethod = value;

                var command = context.DbManager.Open( true );
                try
                {
                    command.CommandText = "UPDATE " + tableName + @" SET xOFD_GRIDINTERPOLATIONMETHOD = " + Convert.ToInt32( gridInterpolationMethod ).ToString() + " WHERE xOFD_ID = " + id.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    private int options = 0;

    /// <summary>
    /// The only writer of xOFD_OPTION after the insert. Both flag setters send the full rebuilt
    /// value, so one UPDATE carries both bits.
    /// </summary>
    private void UpdateOptions( int value )
    {
        int newValue = value;
        int oldValue = options;
        if( newValue != oldValue )
        {
            options = value;

            var command = context.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + tableName + @" SET xOFD_OPTION = " + options.ToString()
                    + " WHERE xOFD_ID = " + id.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                command.Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// Unlinks in memory only. The ReferenceTrack setter writes the new id right after calling
    /// this.
    /// </summary>
    private void ClearReferenceTrack()
    {
        referenceTrackId = 0;
        referenceTrack = null;
    }

    /// <summary>
    /// A track that is only known by id is loaded first, so it is deleted as well before it is
    /// unlinked.
    /// </summary>
    private void DeleteMeasurementSplineTrack()
    {
        // The getter runs first, so a track not yet loaded is read and can then be deleted.
        if( measurementSplineTrackId != 0 && MeasurementSplineTrack != null )
        {
            MeasurementSplineTrack.Delete();
        }
        measurementSplineTrackId = 0;
        measurementSplineTrack = null;
    }

    public override void DeleteMeasurePoint( TrafoResultPoint point )
    {
        var command = context.DbManager.Open( true );
        try
        {
            // A row is matched by job id, timestamp and point type together. Every measure point
            // sharing all three values is deleted. The point's name takes no part in the match.
            command.CommandText = "DELETE FROM " + context.pur + "." + ok.Tws
                + " WHERE jobId = " + Convert.ToInt32( id ).ToString()
                + @" AND timestamp = " + TimestampConverter.ToLongDB( point.Timestamp )
                + @" AND pointtype = " + Convert.ToInt32( point.PointType ).ToString();
            command.Parameters.Add( new SQLiteParameter( "@NA", point.Name ) );
            command.ExecuteNonQuery();
        }
        finally
        {
            command.Dispose();
        }
        context.DbManager.Close();
    }

    /// <summary>
    /// Builds this job as a copy of source. A null source leaves the record untouched, and the copy
    /// argument does not change what is done.
    /// </summary>
    public override void Init( TrafoJob source, bool copy )
    {
        if( source == null )
        {
            return;
        }
        AlneLor.Data.Common.SplineTrack splineTrack = null;
        if( source.MeasurementSplineTrack != null )
        {
            // The spline track and both point lists are copied into new stored objects, so this
            // job owns its own copies. The reference track below is shared with source.
            splineTrack = new StoredSplineTrack( context, flag );
            splineTrack.Init( source.MeasurementSplineTrack );
        }
        AlneLor.Data.Common.ReferenceTrack track = null;
        if( source.ReferenceTrack != null )
        {
            track = source.ReferenceTrack;
        }
        AlneLor.Data.Common.RefPointList pointList = null;
        if( source.ReferencePointList != null )
        {
            pointList = new StoredRefPointList( flag, context );
            pointList.Init( source.ReferencePointList, true );
        }
        AlneLor.Data.Common.RefPointList chainageList = null;
        if( source.ReferencePointsChainage != null )
        {
            chainageList = new StoredRefPointList( flag, context );
            chainageList.Init( source.ReferencePointsChainage, true );
        }
        // The row must exist before the points are copied, because each stored point is
        // initialised with this job and so takes its id. Running the loops before this call would
        // attach the points to job id 0.
        Init( source.Name, splineTrack, track, pointList, chainageList, source.RasterWidth, source.StartChainage, source.EndChainage, source.RailHeadWidth, source.GridInterpolationMethod, source.UseBackEdgeToBackEdgeCalculation, source.UseHRefMeasData, source.Guid, source.Timestamp );
        // The source lists are read from the database at this point. The copies are stored one by
        // one through StoredMeasurePoint and TrackPoint.
        foreach( var measurePoint in source.TrafoMeasurePointList )
        {
            var storedPoint = new StoredMeasurePoint( context, flag );
            storedPoint.Init( this, measurePoint );
        }
        foreach( var resultPoint in source.TrafoResultPointList )
        {
            var storedPoint = new TrackPoint( context, flag );
            storedPoint.Init( this, resultPoint );
        }
    }
}
