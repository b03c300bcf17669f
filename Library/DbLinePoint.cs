/*
 * Maps one measured line point onto a row of the MEAU_LIST SQLite table and keeps the object and
 * that row in step. Rows come in through LoadById, which runs a SELECT and hands the reader to
 * ReadPoint. New rows are made by Init and CreateCopy, which both end in InsertRecord and take the
 * new row id from last_insert_rowid(). Once a row exists, each property setter that sees a changed
 * value rewrites its one column at once, and first pushes an UPDATE restoring the old value onto
 * UndoStack when RecordUndo is set. Related weather, target, trolley and orientation objects are
 * kept as integer keys and fetched through context.Factory the first time they are read. Each load
 * and write opens a command from context.DbManager and calls Close on the manager afterwards.
 */
using System;
using System.Text;
using AlneLor;
using AlneLor.Data.CylenixRec;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Data.Helper;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.CylenixRec.Ado;
using AlneLor.Undo;
using AlneLor.Data.Undo.Ado;

/// <summary>
/// Adds storage to the base measure-point type: the base m_ fields and the fields declared here
/// form the in-memory copy of one row, and that row is found by PointId in column NUM_MEAU. A point
/// counts as stored only once PointId is positive.
/// </summary>
internal class DbLinePoint : AlneLor.Data.CylenixRec.LineMeasurePoint , IPointWeight, IIdentifiable
{
    /// <summary>
    /// Returns the point whose NUM_MEAU equals id, or null when no row matches. A zero or negative
    /// id returns null without opening a command at all. Only the first row the reader yields is
    /// used. If the query or ReadPoint throws, the manager is flagged for rollback and closed
    /// before the exception is rethrown; on success it is closed once, after the command has been
    /// disposed.
    /// </summary>
    internal static DbLinePoint LoadById(int id, DatabaseContext context, bool loadReferences)
    {
        if (id > 0)
        {
            // Open(true) hands back a command on the manager's connection. The matching Close sits
            // both in the catch block and after the finally block, so the failing path and the
            // succeeding path each close the manager once.
            DbCommand
                command = context.DbManager.Open(true);
            // Static code has no TableName field to use, so the table comes from GetTableName. The
            // id is an int, so its text holds only digits here, as the check above lets through
            // positive values only.
            command.CommandText = "SELECT * FROM " + GetTableName() + " WHERE NUM_MEAU = " + id.ToString();

            DbLinePoint point;

            try
            {
                using (DbDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                        point = ReadPoint(reader, context, loadReferences);
                    else
                        point = null;
                }
            }
            catch (Exception)
            {
                // RollBack is set before Close, so the manager already carries the failure flag
                // when it closes; the bare throw then rethrows the original exception with its
                // stack trace intact.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
            finally
            {
                // Runs on both paths; on failure it runs after the catch block has already closed
                // the manager.
                if (command != null)
                    command.Dispose();
            }

            context.DbManager.Close();

            return point;
        }

        return null;
    }


    /// <summary>
    /// Builds a point from the reader's current row by ordinal, so it depends on the table's
    /// physical column order as SELECT * returns it, not on column names. Ordinals 0 and 1 are the
    /// row id and line row id, 2 to 4 the name, code and line name, 5 the timestamp text, 6 the
    /// invalid flag, 7 to 27 the 21 doubles in constructor order, 28 the point type, and 29 to 35
    /// the kind, weather, target, second target, trolley, orientation and profiler flags. A null
    /// reader gives null.
    /// </summary>
    internal static DbLinePoint ReadPoint(DbDataReader reader, DatabaseContext context, bool loadReferences)
    {
        if (reader != null)
        {
            // Enum.ToObject does not check that the stored integer names a defined LinePointType
            // member, so an unknown number is carried into the object as it is instead of failing
            // here.
            var pointType = (LinePointType)Enum.ToObject(typeof(LinePointType), reader.GetInt32(28));

            // Convert.ToDateTime parses the stored timestamp text with the current culture's
            // rules, and Convert.ToBoolean turns any nonzero invalid value into true, so 1 and 2
            // both read as deleted and only 0 reads as live.
            return new DbLinePoint(reader.GetInt32(0), reader.GetInt32(1),
                reader.GetString(2),
                reader.GetString(3), reader.GetString(4), Convert.ToDateTime(reader.GetString(5)), Convert.ToBoolean(reader.GetInt32(6)),
                reader.GetDouble(7), reader.GetDouble(8), reader.GetDouble(9), reader.GetDouble(10), reader.GetDouble(11), reader.GetDouble(12), 
                reader.GetDouble(13), reader.GetDouble(14), reader.GetDouble(15), reader.GetDouble(16), reader.GetDouble(17),
                reader.GetDouble(18), reader.GetDouble(19), reader.GetDouble(20), reader.GetDouble(21), reader.GetDouble(22), 
                reader.GetDouble(23), reader.GetDouble(24), reader.GetDouble(25), reader.GetDouble(26), reader.GetDouble(27),
                pointType ,reader.GetInt32(29), reader.GetInt32(30), reader.GetInt32(31), reader.GetInt32(32), reader.GetInt32(33), 
                reader.GetInt32(34), reader.GetInt32(35),
                context);
        }

        return null;
    }

    #region private variables

    /// <summary>
    /// Row id matched against NUM_MEAU by every UPDATE and undo statement; -1 until the point is
    /// loaded or inserted.
    /// </summary>
    protected int PointId;
    protected int LineRowId;
    /// <summary>
    /// Keys of the related rows. They start at -1, hold 0 when an insert had no usable object for
    /// that slot, and drive the lazy getters further down.
    /// </summary>
    protected int WeatherKey;
    protected int TrolleyKey;
    protected int TrolleyOrientationKey;
    protected int TargetKey;
    protected int Target2Key;

    /// <summary>
    /// Kind code read from ordinal 29; exposed as KindCode and passed on by CreateCopy.
    /// </summary>
    protected int PointKind;
    /// <summary>
    /// Stored in column OBSER_9 as its integer value.
    /// </summary>
    private LinePointType pointType;


    /// <summary>
    /// Stored in OBSER_14 and OBSER_7 respectively.
    /// </summary>
    private double railIncFix;
    private double railIncMove;


    /// <summary>
    /// Gives every command its DbManager, the NumberFormat used to write doubles into SQL text, and
    /// the Factory that resolves related objects from their keys.
    /// </summary>
    private DatabaseContext context;
    /// <summary>
    /// PointName, EastValue, NorthValue and ElevationValue back Name, East, North and Elevation and
    /// map to the columns NAME, OBSER_8, OBSER_11 and OBSER_10.
    /// </summary>
    protected string PointName;

    protected double EastValue;

    protected double NorthValue;

    protected double ElevationValue;
    

    /// <summary>
    /// Cached related objects. Null means not fetched yet; the getters fill them from the matching
    /// key on first read and the setters replace them together with the key.
    /// </summary>
    private Trolley trolley;
    private TrolleyOrientation trolleyOrientation;
    
    private Target target;
    private Target target2;

    /// <summary>
    /// Second observation set, written to OLD_HOR_CIRCLE for edmDist2, OLD_STA_POINT for horCircle2
    /// and OLD_VERT_CIRC for vertCircle2.
    /// </summary>
    private double edmDist2;
    private double vertCircle2;
    
    private double horCircle2;
    private Weather weather;

    /// <summary>
    /// Raw integer of column PROFILER_POINT. Bit 0 mirrors profilerPointAttached; the flag is read
    /// from it on load and the integer is rebuilt from the flag when written.
    /// </summary>
    private int profilerFlags;
    private bool profilerPointAttached;

    /// <summary>
    /// Table used by instance statements. SetDefaults sets it to the same text that GetTableName
    /// returns for the static loader.
    /// </summary>
    protected string TableName;

    /// <summary>
    /// When RecordUndo is true, each setter pushes an inverse UPDATE onto UndoStack before it
    /// writes; the UndoContainer property hands the stack out and replaces it with an empty one.
    /// </summary>
    protected bool RecordUndo;
    protected DbUndoStack UndoStack;
    #endregion


    /// <summary>
    /// Creates an unsaved point with default values; it gets a row of its own only when Init
    /// inserts one, or when CreateCopy on another point uses it as the copy.
    /// </summary>
    public DbLinePoint(DatabaseContext context)
    {
        this.context = context;
        SetDefaults();
    }

    /// <summary>
    /// Wraps values already read from a row. this(context) applies the defaults first, and the body
    /// then overwrites them; no database call is made. The related objects stay null so each getter
    /// fetches by key on first read.
    /// </summary>
    public DbLinePoint(int id, int lineRowId, string name, string code, string lineName, DateTime timestamp, bool deleted, double east, double north, double elevation, double edmDist,
              double horCircle, double vertCircle, double edmDist2, double horCircle2, double vertCircle2, double inclination, double gauge, double trueChainage, double globalChainage,
              double localEast, double localNorth, double localElevation, double deltaLateral, double deltaElevation, double deltaCant, double railIncFix, double railIncMove, LinePointType pointType,
              int pointKind, int weatherId, int targetId, int target2Id, int trolleyId, int trolleyOrientationId, int profilerFlags, DatabaseContext context) : this(context)
    {
        PointId = id;
        LineRowId = lineRowId;
        PointName = name;
        m_Code = code;
        m_LineName = lineName;
        m_Timestamp = timestamp;
        m_Deleted = deleted;
        
        EastValue = east;
        NorthValue = north;
        ElevationValue = elevation;
        m_EdmDist = edmDist;
        m_VertCircle = vertCircle;
        m_HorCircle = horCircle;
        this.edmDist2 = edmDist2;
        this.vertCircle2 = vertCircle2;
        this.horCircle2 = horCircle2;
        m_Inclination = inclination;
        m_Gauge = gauge;
        m_TrueChainage = trueChainage;
        m_GlobalChainage = globalChainage;
        m_LocalEast = localEast;
        m_LocalNorth = localNorth;
        m_LocalElevation = localElevation;
        m_DeltaLateral = deltaLateral;
        m_DeltaElevation = deltaElevation;
        m_DeltaCant = deltaCant;
        this.railIncFix = railIncFix;
        this.railIncMove = railIncMove;
        this.pointType = pointType;

        PointKind = pointKind;
        WeatherKey = weatherId;
        TargetKey = targetId;
        Target2Key = target2Id;
        TrolleyKey = trolleyId;
        TrolleyOrientationKey = trolleyOrientationId;
        // Sets both the raw flags and profilerPointAttached from bit 0; a stored 5 gives attached
        // true and keeps 5 as profilerFlags.
        SetProfilerFlags(profilerFlags);

        trolley = null;
        trolleyOrientation = null;
        target = null;
        target2 = null;
        weather = null;

    }

    /// <summary>
    /// Writes a new row from the given values through InsertPoint. Each call inserts another row,
    /// and on success PointId then names the newest row, even on a point that was loaded or saved
    /// before.
    /// </summary>
    public override void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOrientation, 
                              Target target, Target target2, Alignment alignment, string name, string code,
                              string lineName, DateTime timestamp, bool deleted, 
                              double east, double north, double elevation, double edmDist, double horCircle, double vertCircle, double edmDist2, double horCircle2, 
                              double vertCircle2, double trueChainage, double globalChainage, double inclination, double gauge, double localEast, double localNorth, double localElevation,
                              double deltaLateral, double deltaElevation, double deltaCant, double railIncFix, double railIncMove, LinePointType pointType)
    {
        InsertPoint(station, weather, trolley, trolleyOrientation, target, target2, alignment, name, code, lineName, timestamp, deleted, east, north, elevation, edmDist, horCircle, vertCircle, edmDist2, horCircle2, vertCircle2, trueChainage, globalChainage, inclination, gauge, localEast, localNorth, localElevation, deltaLateral, deltaElevation, 
            deltaCant, railIncFix, railIncMove, pointType);

    }

    /// <summary>
    /// Turns the related objects into row ids before the insert. The station counts only when it is
    /// a DbStation and the alignment only when it is an AlignmentRecord; the other four count when
    /// they implement IIdentifiable. Null, or an object of any other type, is written as 0.
    /// </summary>
    private void InsertPoint(Station station, Weather weather, Trolley trolley, TrolleyOrientation trolleyOrientation,
                     Target target, Target target2, Alignment alignment, string name, string code,
                     string lineName, DateTime timestamp, bool deleted, double east, double north,
                     double elevation, double edmDist, double horCircle, double vertCircle, double edmDist2, double horCircle2, double vertCircle2, double trueChainage, double globalChainage,
                     double inclination, double gauge, double localEast, double localNorth, double localElevation, double deltaLateral, double deltaElevation, double deltaCant,
                     double railIncFix, double railIncMove, LinePointType pointType)
    {
        // Each id starts at 0, which is the value written when the matching object is missing or
        // of another type.
        int stationId = 0;
        int weatherId = 0;
        int trolleyId = 0;
        int orientationId = 0;
        int targetId = 0;
        int target2Id = 0;
        int alignmentId = 0;

        if (station is DbStation)
            stationId = ((DbStation) station).Id;

        var weatherItem = weather as IIdentifiable;

        if (weatherItem != null)
            weatherId = weatherItem.Id;

        var trolleyItem = trolley as IIdentifiable;

        if (trolleyItem != null)
            trolleyId = trolleyItem.Id;

        var orientationItem = trolleyOrientation as IIdentifiable;

        if (orientationItem != null)
            orientationId = orientationItem.Id;

        var targetItem = target as IIdentifiable;

        if (targetItem != null)
            targetId = targetItem.Id;

        var target2Item = target2 as IIdentifiable;

        if (target2Item != null)
            target2Id = target2Item.Id;

        if (alignment is AlignmentRecord)
            alignmentId = ((AlignmentRecord) alignment).Id;

        // Passes 0 as lineId, so rows made through Init carry 0 in NUM_ALIGN.
        InsertRecord(stationId, weatherId, trolleyId, orientationId, targetId, target2Id, alignmentId, name, code, lineName, timestamp, deleted, east, north, elevation, edmDist, horCircle, vertCircle, edmDist2, horCircle2, vertCircle2, trueChainage, globalChainage, inclination, gauge, localEast, localNorth, localElevation, deltaLateral, deltaElevation,
            deltaCant, railIncFix, railIncMove, pointType, 0);
    }

    /// <summary>
    /// Writes one row holding every value and, if the insert reports a nonzero row count, reads
    /// back its row id and copies the values into the fields. The names, code and second
    /// observation set are assigned before the insert runs, so those fields change even when no row
    /// is written.
    /// </summary>
    private void InsertRecord(int stationId, int weatherId, int trolleyId, int trolleyOrientationId, int targetId, int target2Id, int alignmentId, string name, string code,
                     string lineName, DateTime timestamp, bool deleted, double east, double north,
                     double elevation, double edmDist, double horCircle, double vertCircle, double edmDist2, double horCircle2, double vertCircle2, double trueChainage, double globalChainage,
                     double inclination, double gauge, double localEast, double localNorth, double localElevation, double deltaLateral, double deltaElevation, double deltaCant,
                     double railIncFix, double railIncMove, LinePointType pointType, int lineId)
    {
        // New rows always start detached: the flag is cleared here and GetProfilerFlags then
        // yields 0, which is the value written to PROFILER_POINT.
        profilerPointAttached = false;
        profilerFlags = GetProfilerFlags();

        // Both names pass through CreateValidPointName and the code through CreateValidCode; the
        // results, not the raw arguments, are bound as parameters below.
        PointName = DataChecker.CreateValidPointName(name);
        m_Code = DataChecker.CreateValidCode(code);
        m_LineName = DataChecker.CreateValidPointName(lineName);
        
        this.vertCircle2 = vertCircle2;
        this.horCircle2 = horCircle2;
        this.edmDist2 = edmDist2;

        // The using block disposes the command before the manager is closed after it.
        using (DbCommand
            command = context.DbManager.Open(true))
        {
            // The converter's output is placed into the SQL text as it is, with no quotes or
            // parameter added around it.
            string
                dbTimestamp = TimestampConverter.ToDB(timestamp);
        
            // Columns and values are matched by position, 36 of each: the first column is named by
            // GetTableName(), then measureTimestamp, invalid, the coordinate and observation
            // columns, OBSER_9 for the point type, NUM_PJ for the alignment id, the five reference
            // keys, NUM_ALIGN for the line id and PROFILER_POINT. Adding or moving a column means
            // changing both lists at the same position. Doubles go in through
            // context.NumberFormat, so its output has to be a valid SQL number.
            command.CommandText = "INSERT INTO " + TableName + " (" + GetTableName() + ", measureTimestamp, invalid, OBSER_8, OBSER_11, OBSER_10, OLD_EDM_DIST, " +
                             "OBSER_4, CODE_POINT, OLD_HOR_CIRCLE, OLD_STA_POINT, OLD_VERT_CIRC, LOCAL_T_2, LOCAL_T_3, T, T4, LOCAL_EAST, LOCAL_NORTH, LOCAL_ELEVATION, " +
                             "DELTA_LATERAL, DELTA_ELEVATION, DELTA_CANT, OBSER_14, OBSER_7, OBSER_9, NUM_PJ, NUM_WEATHER, NUM_DEVICE_POS, NUM_ALIGN_2, PRO_EDM_DIST, " +
                             "NUM_TROOR_TABLE, NUM_ALIGN, PROFILER_POINT, CODE, NAME, LINE_NAME) " +
                             "VALUES(" + stationId.ToString() + ", " + dbTimestamp + ", " + Convert.ToInt32(deleted).ToString() + ", " +
                             east.ToString(context.NumberFormat) + ", " +
                             north.ToString(context.NumberFormat) + ", " + elevation.ToString(context.NumberFormat) + ", " + edmDist.ToString(context.NumberFormat) + ", " +
                             horCircle.ToString(context.NumberFormat) + ", " + vertCircle.ToString(context.NumberFormat) + ", " + this.edmDist2.ToString(context.NumberFormat) + ", " +
                             this.horCircle2.ToString(context.NumberFormat) + ", " + this.vertCircle2.ToString(context.NumberFormat) + ", " + inclination.ToString(context.NumberFormat) + ", " +
                             gauge.ToString(context.NumberFormat) + ", " + trueChainage.ToString(context.NumberFormat) + ", " + globalChainage.ToString(context.NumberFormat) + ", " +
                             localEast.ToString(context.NumberFormat) + ", " + localNorth.ToString(context.NumberFormat) + ", " + localElevation.ToString(context.NumberFormat) + ", " +
                             deltaLateral.ToString(context.NumberFormat) + ", " + deltaElevation.ToString(context.NumberFormat) + ", " + deltaCant.ToString(context.NumberFormat) + ", " +
                             railIncFix.ToString(context.NumberFormat) + ", " + railIncMove.ToString(context.NumberFormat) + ", " + Convert.ToInt32(pointType).ToString() + ", " +
                             alignmentId.ToString() + ", " + weatherId.ToString() + ", " + targetId.ToString() + ", " +
                             target2Id.ToString() + ", " + trolleyId.ToString() + ", " + trolleyOrientationId.ToString() + ", " +
                             lineId.ToString() + ", " + profilerFlags.ToString() + ", @CODE, @NAME, @LINE_NAME)";

            // Only the three strings are bound as SQLite parameters, so quotes or commas inside a
            // name or code cannot change the statement text.
            IDbDataParameter
                parameter1 = new SQLiteParameter("@NAME", PointName),
                parameter2 = new SQLiteParameter("@CODE", m_Code);

            IDbDataParameter
                parameter3 = new SQLiteParameter("@LINE_NAME", m_LineName);

            command.Parameters.Add(parameter1);
            command.Parameters.Add(parameter2);
            command.Parameters.Add(parameter3);
        


            // A zero row count leaves PointId at its earlier value, -1 for a new point, and leaves
            // the coordinate, key and observation fields as they were.
            if (command.ExecuteNonQuery() != 0)
            {
                // last_insert_rowid() reports the last insert on this connection, so it must run
                // on the same command before anything else inserts. FROM with LIMIT 1 only limits
                // the result to one row, and that row exists because the insert just succeeded.
                command.CommandText = "SELECT last_insert_rowid() FROM " + TableName + " LIMIT 1";
                // Convert.ToInt32 narrows SQLite's 64-bit row id to int.
                PointId = Convert.ToInt32(command.ExecuteScalar());

                EastValue = east;
                NorthValue = north;
            
                ElevationValue = elevation;
                m_EdmDist = edmDist;
                m_HorCircle = horCircle;
                m_VertCircle = vertCircle;
                WeatherKey = weatherId;
                TargetKey = targetId;
                Target2Key = target2Id;
                TrolleyKey = trolleyId;
                TrolleyOrientationKey = trolleyOrientationId;
            
                m_Deleted = deleted;
                m_Timestamp = timestamp;
                m_Gauge = gauge;
                m_Inclination = inclination;
                m_TrueChainage = trueChainage;

                m_GlobalChainage = globalChainage;
                m_LocalEast = localEast;
                m_LocalNorth = localNorth;
                m_LocalElevation = localElevation;

                m_DeltaLateral = deltaLateral;
                m_DeltaElevation = deltaElevation;
                m_DeltaCant = deltaCant;
                this.railIncFix = railIncFix;
                this.railIncMove = railIncMove;
                this.pointType = pointType;
            }
        }

        // Called after the using block has already disposed the command.
        context.DbManager.Close();
    }

    /// <summary>
    /// Puts a point into its unsaved state: empty name and code, not deleted, each numeric value
    /// here at 1e8, each id and key at -1, point type Normal and no cached objects. The line name,
    /// local values and delta values are base fields and are not touched here.
    /// </summary>
    private void SetDefaults()
    {
        PointName = "";
        m_Code = "";
        m_Deleted = false;

        EastValue = 1e8;
        NorthValue = 1e8;
        m_EdmDist = 1e8;
        ElevationValue = 1e8;

        m_HorCircle = 1e8;
        m_VertCircle = 1e8;

        edmDist2 = 1e8;
        horCircle2 = 1e8;
        vertCircle2 = 1e8;

        m_TrueChainage = 1e8;
        m_GlobalChainage = 1e8;

        m_Inclination = 1e8;
        m_Gauge = 1e8;

        railIncFix = 1e8;
        railIncMove = 1e8;

        // Must match GetTableName, since LoadById queries by that name while the instance
        // statements use this field.
        TableName = "MEAU_LIST";

        PointId = -1;
        LineRowId = -1;

        WeatherKey = -1;
        TrolleyKey = -1;
        TrolleyOrientationKey = -1;
        PointKind = -1;

        TargetKey = -1;
        Target2Key = -1;

        pointType = LinePointType.Normal;

        trolley = null;
        trolleyOrientation = null;

        target = null;

        target2 = null;

        weather = null;
    }

    /// <summary>
    /// The getter returns the field only. The setter compares by string equality, pushes an undo
    /// UPDATE that binds the old name as a parameter, then stores the new name and writes it to
    /// NAME.
    /// </summary>
    public override string Name
    {
        get
        {
            return PointName;
        }

        set
        {
            // An unchanged value skips both the undo entry and the database write, so assigning
            // the same name again costs nothing.
            if (value != PointName)
            {
                // The undo statement is built before PointName is overwritten, so its parameter
                // holds the old name; swapping these steps would make undo write the new value
                // again.
                if (RecordUndo == true)
                {
                    UndoStack.PushBack(
                        "UPDATE " + TableName + " SET NAME = @NAME WHERE NUM_MEAU = " + PointId.ToString(),
                        new SQLiteParameter("@NAME", PointName));
                }

                PointName = value;

                // Each setter opens and closes its own command, so setting several properties runs
                // one UPDATE per property.
                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText =
                        "UPDATE " + TableName + " SET NAME = @NAME WHERE NUM_MEAU = " + PointId.ToString();
                    command.Parameters.Add(new SQLiteParameter("@NAME", PointName));
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    public override string Code
    {
        get
        {
            return m_Code;
        }
        set
        {
            if (value != m_Code)
            {
                if (RecordUndo == true)
                {
                    // The parameter is created here from m_Code while it still holds the old code.
                    UndoStack.PushBack(
                        "UPDATE " + TableName + " SET CODE = @CODE WHERE NUM_MEAU = " + PointId.ToString(),
                        new SQLiteParameter("@CODE", m_Code));
                }

                m_Code = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText =
                        "UPDATE " + TableName + " SET CODE = @CODE WHERE NUM_MEAU = " + PointId.ToString();
                    command.Parameters.Add(new SQLiteParameter("@CODE", m_Code));
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Setting it writes 1 or 0 into column invalid through Convert.ToInt32; the row itself stays
    /// in the table.
    /// </summary>
    public override bool Deleted
    {
        get
        {
            return m_Deleted;
        }

        set
        {
            if (value != m_Deleted)
            {
                // The undo statement embeds the old flag, so marking a live point deleted pushes
                // SET invalid = 0.
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET invalid = " + Convert.ToInt32(m_Deleted) + " WHERE NUM_MEAU = " +
                                 PointId.ToString());

                m_Deleted = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET invalid = " + Convert.ToInt32(m_Deleted) + " WHERE NUM_MEAU" +
                                     " = " + PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column OBSER_4. Doubles are compared with the shared IsEqual helper rather than ==, so any
    /// change IsEqual treats as equal is neither written nor recorded for undo.
    /// </summary>
    public override double HorCircle
    {
        get
        {
            return m_HorCircle;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_HorCircle) != true)
            {
                // The old value is formatted into the undo SQL with the same NumberFormat as the
                // write, so undo restores the same text that was stored.
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET OBSER_4 = " + m_HorCircle.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                m_HorCircle = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET OBSER_4 = " + m_HorCircle.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Vertical circle reading, kept in column CODE_POINT with the same compare, undo and write
    /// steps as HorCircle.
    /// </summary>
    public override double VerCircle
    {
        get
        {
            return m_VertCircle;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_VertCircle) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET CODE_POINT = " + m_VertCircle.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                m_VertCircle = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET CODE_POINT = " + m_VertCircle.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column OLD_EDM_DIST; same steps as HorCircle.
    /// </summary>
    public override double EdmDist
    {
        get
        {
            return m_EdmDist;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_EdmDist) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET OLD_EDM_DIST = " + m_EdmDist.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                m_EdmDist = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET OLD_EDM_DIST = " + m_EdmDist.ToString(context.NumberFormat) + " WHERE NUM_MEAU" +
                                     " = " + PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column OBSER_8. Going from 100 to 101 pushes an UPDATE that writes 100 back, then writes
    /// 101, each as formatted by NumberFormat.
    /// </summary>
    public override double East
    {
        get
        {
            return EastValue;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, EastValue) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET OBSER_8 = " + EastValue.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                EastValue = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET OBSER_8 = " + EastValue.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column OBSER_11; same steps as East.
    /// </summary>
    public override double North
    {
        get
        {
            return NorthValue;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, NorthValue) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET OBSER_11 = " + NorthValue.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                NorthValue = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET OBSER_11 = " + NorthValue.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column OBSER_10; same steps as East.
    /// </summary>
    public override double Elevation
    {
        get
        {
            return ElevationValue;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, ElevationValue) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET OBSER_10 = " + ElevationValue.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                ElevationValue = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET OBSER_10 = " + ElevationValue.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column LOCAL_EAST; same steps as East.
    /// </summary>
    public override double LocalEast
    {
        get
        {
            return m_LocalEast;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_LocalEast) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET LOCAL_EAST = " + m_LocalEast.ToString(context.NumberFormat) + " WHERE NUM_MEAU" +
                                 " = " + PointId.ToString());

                m_LocalEast = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET LOCAL_EAST = " + m_LocalEast.ToString(context.NumberFormat) + " WHERE NUM_MEAU" +
                                     " = " + PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column LOCAL_NORTH; same steps as East.
    /// </summary>
    public override double LocalNorth
    {
        get
        {
            return m_LocalNorth;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_LocalNorth) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET LOCAL_NORTH = " + m_LocalNorth.ToString(context.NumberFormat) + " WHERE NUM_MEAU" +
                                 " = " + PointId.ToString());

                m_LocalNorth = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET LOCAL_NORTH = " + m_LocalNorth.ToString(context.NumberFormat) + " WHERE NUM_MEAU" +
                                     " = " + PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column LOCAL_ELEVATION; same steps as East.
    /// </summary>
    public override double LocalElevation
    {
        get
        {
            return m_LocalElevation;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_LocalElevation) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET LOCAL_ELEVATION = " + m_LocalElevation.ToString(context.NumberFormat) + " WHERE " +
                                 "NUM_MEAU = " + PointId.ToString());

                m_LocalElevation = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET LOCAL_ELEVATION = " + m_LocalElevation.ToString(context.NumberFormat) +
                                     " WHERE NUM_MEAU = " + PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column DELTA_LATERAL; same steps as East.
    /// </summary>
    public override double DeltaLateral
    {
        get
        {
            return m_DeltaLateral;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_DeltaLateral) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET DELTA_LATERAL = " + m_DeltaLateral.ToString(context.NumberFormat) + " WHERE " +
                                 "NUM_MEAU = " + PointId.ToString());

                m_DeltaLateral = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET DELTA_LATERAL = " + m_DeltaLateral.ToString(context.NumberFormat) + " WHERE " +
                                     "NUM_MEAU = " + PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column DELTA_ELEVATION; same steps as East.
    /// </summary>
    public override double DeltaElevation
    {
        get
        {
            return m_DeltaElevation;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_DeltaElevation) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET DELTA_ELEVATION = " + m_DeltaElevation.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                m_DeltaElevation = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET DELTA_ELEVATION = " + m_DeltaElevation.ToString(context.NumberFormat) +
                                     " WHERE NUM_MEAU = " + PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column DELTA_CANT; same steps as East.
    /// </summary>
    public override double DeltaCant
    {
        get
        {
            return m_DeltaCant;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_DeltaCant) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET DELTA_CANT = " + m_DeltaCant.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                 PointId.ToString());

                m_DeltaCant = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET DELTA_CANT = " + m_DeltaCant.ToString(context.NumberFormat) + " WHERE NUM_MEAU" +
                                     " = " + PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column OBSER_14; same steps as East.
    /// </summary>
    public override double RailIncFix
    {
        get
        {
            return railIncFix;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, railIncFix) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET OBSER_14 = " + railIncFix.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                railIncFix = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET OBSER_14 = " + railIncFix.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column OBSER_7; same steps as East.
    /// </summary>
    public override double RailIncMove
    {
        get
        {
            return railIncMove;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, railIncMove) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET OBSER_7 = " + railIncMove.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                railIncMove = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET OBSER_7 = " + railIncMove.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Key in column NUM_DEVICE_POS. The getter asks context.Factory the first time it is read with
    /// a nonzero key and keeps the result; a key of 0 returns null without a lookup.
    /// </summary>
    public override Target Target
    {
        get
        {
            if (target == null)
            {
                if (TargetKey != 0)
                    target = context.Factory.GetTarget(TargetKey);
            }

            return target;
        }

        // Only values implementing IIdentifiable are taken; null or any other object is ignored,
        // so this setter cannot clear the reference. Change is judged by Id, so a different object
        // with the same Id is not stored.
        set
        {
            var targetItem = value as IIdentifiable;

            if (targetItem != null)
            {
                if (targetItem.Id != TargetKey)
                {
                    if (RecordUndo == true)
                        UndoStack.PushBack("UPDATE " + TableName + " SET NUM_DEVICE_POS = " + TargetKey.ToString() + " WHERE NUM_MEAU = " +
                                     PointId.ToString());

                    // The cache is replaced along with the key, so the getter returns this object
                    // without fetching it again.
                    target = value;

                    TargetKey = targetItem.Id;

                    var command = context.DbManager.Open(true);

                    try
                    {
                        command.CommandText = "UPDATE " + TableName + " SET NUM_DEVICE_POS = " + TargetKey.ToString() + " WHERE NUM_MEAU = " + PointId.ToString();
                        command.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (command != null)
                            command.Dispose();
                    }

                    context.DbManager.Close();
                }
            }
        }
    }

    /// <summary>
    /// Same as Target, with the key kept in column NUM_ALIGN_2.
    /// </summary>
    public override Target Target2
    {
        get
        {
            if (target2 == null)
            {
                if (Target2Key != 0)
                    target2 = context.Factory.GetTarget(Target2Key);
            }

            return target2;
        }

        set
        {
            var target2Item = value as IIdentifiable;

            if (target2Item != null)
            {
                if (target2Item.Id != Target2Key)
                {
                    if (RecordUndo == true)
                        UndoStack.PushBack("UPDATE " + TableName + " SET NUM_ALIGN_2 = " + Target2Key.ToString() + " WHERE NUM_MEAU = " +
                                     PointId.ToString());

                    target2 = value;

                    Target2Key = target2Item.Id;

                    var command = context.DbManager.Open(true);

                    try
                    {
                        command.CommandText = "UPDATE " + TableName + " SET NUM_ALIGN_2 = " + Target2Key.ToString() + " WHERE NUM_MEAU = " + PointId.ToString();
                        command.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (command != null)
                            command.Dispose();
                    }

                    context.DbManager.Close();
                }
            }
        }
    }

    /// <summary>
    /// Column OLD_HOR_CIRCLE; same steps as East.
    /// </summary>
    public override double EdmDist2
    {
        get
        {
            return edmDist2;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, edmDist2) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET OLD_HOR_CIRCLE = " + edmDist2.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                edmDist2 = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET OLD_HOR_CIRCLE = " + edmDist2.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column OLD_STA_POINT; same steps as East.
    /// </summary>
    public override double HorCircle2
    {
        get
        {
            return horCircle2;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, horCircle2) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET OLD_STA_POINT = " + horCircle2.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                horCircle2 = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET OLD_STA_POINT = " + horCircle2.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column OLD_VERT_CIRC; same steps as East.
    /// </summary>
    public override double VertCircle2
    {
        get
        {
            return vertCircle2;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, vertCircle2) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET OLD_VERT_CIRC = " + vertCircle2.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                vertCircle2 = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET OLD_VERT_CIRC = " + vertCircle2.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Same as Target, through GetTrolleyOrientation, with the key in column NUM_TROOR_TABLE.
    /// </summary>
    public override TrolleyOrientation TrolleyOrientation
    {
        get
        {
            if (trolleyOrientation == null)
            {
                if (TrolleyOrientationKey != 0)
                    trolleyOrientation = context.Factory.GetTrolleyOrientation(TrolleyOrientationKey);
            }

            return trolleyOrientation;
        }

        set
        {
            var orientationItem = value as IIdentifiable;

            if (orientationItem != null)
            {
                if (orientationItem.Id != TrolleyOrientationKey)
                {
                    if (RecordUndo == true)
                        UndoStack.PushBack("UPDATE " + TableName + " SET NUM_TROOR_TABLE = " + TrolleyOrientationKey.ToString() + " WHERE NUM_MEAU = " +
                                     PointId.ToString());

                    trolleyOrientation = value;

                    TrolleyOrientationKey = orientationItem.Id;

                    var command = context.DbManager.Open(true);

                    try
                    {
                        command.CommandText = "UPDATE " + TableName + " SET NUM_TROOR_TABLE = " + TrolleyOrientationKey.ToString() + " WHERE NUM_MEAU = " + PointId.ToString();
                        command.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (command != null)
                            command.Dispose();
                    }

                    context.DbManager.Close();
                }
            }
        }
    }

    /// <summary>
    /// Same as Target, through GetTrolley, with the key in column PRO_EDM_DIST.
    /// </summary>
    public override Trolley Trolley
    {
        get
        {
            if (trolley == null)
            {
                if (TrolleyKey != 0)
                    trolley = context.Factory.GetTrolley(TrolleyKey);
            }

            return trolley;
        }

        set
        {
            var trolleyItem = value as IIdentifiable;

            if (trolleyItem != null)
            {
                if (trolleyItem.Id != TrolleyKey)
                {
                    if (RecordUndo == true)
                        UndoStack.PushBack("UPDATE " + TableName + " SET PRO_EDM_DIST = " + TrolleyKey.ToString() + " WHERE NUM_MEAU = " +
                                     PointId.ToString());

                    trolley = value;

                    TrolleyKey = trolleyItem.Id;

                    var command = context.DbManager.Open(true);

                    try
                    {
                        command.CommandText = "UPDATE " + TableName + " SET PRO_EDM_DIST = " + TrolleyKey.ToString() + " WHERE NUM_MEAU = " + PointId.ToString();
                        command.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (command != null)
                            command.Dispose();
                    }

                    context.DbManager.Close();
                }
            }
        }
    }

    /// <summary>
    /// Key in column NUM_WEATHER. Unlike the other references, only a positive key leads to a
    /// lookup, so the -1 default also returns null.
    /// </summary>
    public override Weather Weather
    {
        get
        {
            if (weather == null)
            {
                if (WeatherKey > 0)
                    weather = context.Factory.GetWeather(WeatherKey);
            }

            return weather;
        }

        set
        {
            // Only DbWeather instances are taken here, a narrower test than the IIdentifiable
            // check used by InsertPoint and the other reference setters.
            var weatherItem = value as DbWeather;

            if (weatherItem != null)
            {
                if (weatherItem.Id != WeatherKey)
                {
                    if (RecordUndo == true)
                        UndoStack.PushBack("UPDATE " + TableName + " SET NUM_WEATHER = " + WeatherKey.ToString() + " WHERE NUM_MEAU = " +
                                     PointId.ToString());

                    weather = weatherItem;

                    WeatherKey = weatherItem.Id;

                    var command = context.DbManager.Open(true);

                    try
                    {
                        command.CommandText = "UPDATE " + TableName + " SET NUM_WEATHER = " + WeatherKey.ToString() + " WHERE NUM_MEAU = " + PointId.ToString();
                        command.ExecuteNonQuery();
                    }
                    finally
                    {
                        if (command != null)
                            command.Dispose();
                    }

                    context.DbManager.Close();
                }
            }
        }
    }

    /// <summary>
    /// Column LOCAL_T_2; same steps as East.
    /// </summary>
    public override double Inclination
    {
        get
        {
            return m_Inclination;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_Inclination) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET LOCAL_T_2 = " + m_Inclination.ToString(context.NumberFormat) +
                                 " WHERE NUM_MEAU = " + PointId.ToString());

                m_Inclination = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET LOCAL_T_2 = " + m_Inclination.ToString(context.NumberFormat) + " WHERE NUM_MEAU" +
                                     " = " + PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column LOCAL_T_3; same steps as East.
    /// </summary>
    public override double Gauge
    {
        get
        {
            return m_Gauge;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_Gauge) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET LOCAL_T_3 = " + m_Gauge.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                 PointId.ToString());

                m_Gauge = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET LOCAL_T_3 = " + m_Gauge.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column T; same steps as East.
    /// </summary>
    public override double TrueChainage
    {
        get
        {
            return m_TrueChainage;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_TrueChainage) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET T = " + m_TrueChainage.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                 PointId.ToString());

                m_TrueChainage = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET T = " + m_TrueChainage.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                     PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Column T4; same steps as East.
    /// </summary>
    public override double GlobalChainage
    {
        get
        {
            return m_GlobalChainage;
        }

        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_GlobalChainage) != true)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET T4 = " + m_GlobalChainage.ToString(context.NumberFormat) + " WHERE NUM_MEAU = " +
                                 PointId.ToString());

                m_GlobalChainage = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET T4 = " + m_GlobalChainage.ToString(context.NumberFormat) + " WHERE NUM_MEAU" +
                                     " = " + PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    public override string LineName
    {
        get
        {
            return m_LineName;
        }

        set
        {
            if (value != m_LineName)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET LINE_NAME = @LINE_NAME WHERE NUM_MEAU = " +
                                 PointId.ToString(), new SQLiteParameter("@LINE_NAME", m_LineName));
                
                m_LineName = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET LINE_NAME = @LINE_NAME WHERE NUM_MEAU = " + PointId.ToString();
                    command.Parameters.Add(new SQLiteParameter("@LINE_NAME", m_LineName));
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Read-only; the timestamp is set only by the row constructor or a successful insert.
    /// </summary>
    public override DateTime Date
    {
        get
        {
            return m_Timestamp;
        }
    }

    /// <summary>
    /// Stored in OBSER_9 as the enum's integer; the undo entry holds the old integer, taken before
    /// pointType is replaced.
    /// </summary>
    public override LinePointType PointType
    {
        get
        {
            return pointType;
        }

        set
        {
            if (value != pointType)
            {
                if (RecordUndo == true)
                    UndoStack.PushBack("UPDATE " + TableName + " SET OBSER_9 = " + Convert.ToInt32(pointType).ToString() + " WHERE NUM_MEAU" +
                                 " = " + PointId.ToString());

                pointType = value;

                var command = context.DbManager.Open(true);

                try
                {
                    command.CommandText = "UPDATE " + TableName + " SET OBSER_9 = " + Convert.ToInt32(pointType).ToString() + " WHERE NUM_MEAU" +
                                     " = " + PointId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                        command.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The setter rewrites PROFILER_POINT from bit 0 alone and, unlike the other setters, pushes no
    /// undo entry. A row loaded with flags 5 reads as attached; setting false makes
    /// GetProfilerFlags return 0, which differs from 5, so 0 is written.
    /// </summary>
    public override bool IsProfilerPointAttached
    {
        get
        {
            return profilerPointAttached;
        }

        set
        {
            if (profilerPointAttached != value)
            {
                profilerPointAttached = value;
                UpdateProfilerFlags(GetProfilerFlags());
            }
        }
    }

    /// <summary>
    /// Reading is a hand-off: the caller gets the stack holding the entries so far and the point
    /// starts a new empty DbUndoStack on the same DbManager, so a second read straight after
    /// returns an empty container.
    /// </summary>
    public override IUndoContainer UndoContainer
    {
        get
        {
            var container = UndoStack;
            UndoStack = new DbUndoStack(context.DbManager);
            return container;
        }
    }

    /// <summary>
    /// Row id from NUM_MEAU, -1 before the point is stored; Equals compares points by this value.
    /// </summary>
    public int Id
    {
        get
        {
            return PointId;
        }
    }

    /// <summary>The station id (first column of the row), by which the record data finds the station.</summary>
    public int Weight => LineRowId;

    public int LineId
    {
        get
        {
            return LineRowId;
        }
    }

    /// <summary>
    /// True only for a positive PointId, so a new point, or one whose insert wrote no row, reports
    /// false.
    /// </summary>
    public bool IsSaved
    {
        get
        {
            return PointId > 0;
        }
    }

    public int KindCode
    {
        get
        {
            return PointKind;
        }
    }

    /// <summary>
    /// These return the raw keys without fetching any object; -1 means never set and 0 means the
    /// insert had no usable object for that slot.
    /// </summary>
    public int WeatherId
    {
        get
        {
            return WeatherKey;
        }
    }

    public int TargetId
    {
        get
        {
            return TargetKey;
        }
    }

    public int TrolleyId
    {
        get
        {
            return TrolleyKey;
        }
    }

    public int TrolleyOrientationId
    {
        get
        {
            return TrolleyOrientationKey;
        }
    }

    /// <summary>
    /// Inserts a new row carrying this point's stored values and keys and returns a new object
    /// bound to it. The station id is written as 0, and the line id comes from line, or is 0 when
    /// line is null. Cached objects are not carried over, so the copy fetches them by key, and its
    /// profiler flags start at 0 because InsertRecord clears them.
    /// </summary>
    public DbLinePoint CreateCopy(DbResultLine line)
    {
        int lineId = 0;

        if (line != null)
            lineId = line.Id;

        // A fresh point on the same context, so the insert runs through the same DbManager and
        // NumberFormat.
        var copy = new DbLinePoint(context);

        copy.InsertRecord(0, WeatherKey, TrolleyKey, TrolleyOrientationKey, TargetKey, Target2Key, PointKind, PointName, m_Code, m_LineName, m_Timestamp, m_Deleted, EastValue,
               NorthValue, ElevationValue, m_EdmDist, m_HorCircle, m_VertCircle, edmDist2, horCircle2, vertCircle2, m_TrueChainage, m_GlobalChainage,
               m_Inclination, m_Gauge, m_LocalEast, m_LocalNorth, m_LocalElevation, m_DeltaLateral, m_DeltaElevation, m_DeltaCant,
               railIncFix, railIncMove, pointType, lineId);
        return copy;
    }

    /// <summary>
    /// Two points are equal when their row ids match, whatever their other values; two unsaved
    /// points, both at -1, therefore compare equal. Null or any object that is not a DbLinePoint
    /// gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
        var other = obj as DbLinePoint;

        if (other != null)
            return PointId == other.Id;

        return false;
    }

    /// <summary>
    /// Bit 0 is the only bit read; the whole integer is still kept so UpdateProfilerFlags can tell
    /// whether a write is needed.
    /// </summary>
    private void SetProfilerFlags(int flags)
    {
        profilerPointAttached = IsBitSet(flags, 0);
        profilerFlags = flags;
    }

    /// <summary>
    /// Builds the flags from zero, so only bit 0 can be set: attached gives 1 and detached gives 0.
    /// </summary>
    private int GetProfilerFlags()
    {
        int flags = 0;
        SetBit(ref flags, profilerPointAttached, 0);
        return flags;
    }

    /// <summary>
    /// Writes PROFILER_POINT only when the new integer differs from the stored one; with 1 stored
    /// and 1 passed nothing happens, and with 5 stored and 0 passed, 0 is written and kept.
    /// </summary>
    private void UpdateProfilerFlags(int flags)
    {
        int newFlags = flags;

        if (newFlags != profilerFlags)
        {
            profilerFlags = flags;

            var command = context.DbManager.Open(true);

            try
            {
                command.CommandText = "UPDATE " + TableName + " SET PROFILER_POINT = " + profilerFlags.ToString() + " WHERE NUM_MEAU = " +
                                 PointId.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                    command.Dispose();
            }

            context.DbManager.Close();
        }
    }

    /// <summary>
    /// Tests one bit with a shifted mask: IsBitSet(5, 0) is true and IsBitSet(4, 0) false. For an
    /// int the bit should be 0 to 31, since C# uses only the low five bits of the shift count.
    /// </summary>
    private bool IsBitSet(int value, int bit)
    {
        return ((value & (1 << bit)) != 0);
    }

    /// <summary>
    /// Sets a bit with OR and clears it with AND of the inverted mask: from 4, setting bit 0 gives
    /// 5, and clearing bit 2 of 5 gives 1.
    /// </summary>
    private void SetBit(ref int value, bool set, int bit)
    {
        if (set == true)
            value = value | (1 << bit);
        else
            value = value & ~((1 << bit));
    }

    /// <summary>
    /// Static so LoadById can build its query without an instance; TableName, set in SetDefaults,
    /// holds the same text for instance statements.
    /// </summary>
    internal static string GetTableName()
    {
        return "MEAU_LIST";
    }
}
