/*
 * Keeps one measured control point in step with a row of a database table: the point's values live
 * in fields, and every change is written straight to that row. A point comes into being in one of
 * three ways: it is read back by id, built from values already in hand without touching the
 * database, or inserted as a new row through Init. Each setter that changes a value first pushes a
 * statement holding the old value onto an undo stack, then updates the field and writes the new
 * value with its own open, execute and close cycle on the shared database manager. The undo
 * statements gathered this way are handed out through UndoContainer, which starts a fresh stack
 * each time it is read.
 */
using System;
using System.Data.Common;

using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Undo.Ado;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Ado;
using AlneLor.Data.Helper;
using AlneLor.TalvoDor;
using Values = AlneLor.TalvoDor.Constants.Values;

/// <summary>
/// Persists the inherited measurement fields plus the ids that link the point to its station,
/// weather, trolley, orientation, target and alignment records. The links are held as integer ids
/// and turned back into objects through the context's factory only when a property is read.
/// IPointWeight is answered by Weight.
/// </summary>
internal class DbControlMeasurePoint : ControlMeasurePoint, IPointWeight
{
    // внутренние переменные
    protected int recordId;
    /// <summary>
    /// Ids of the linked records start at -1 from InitDefaults and hold 0 after Insert when the
    /// object passed for that link carried no id.
    /// </summary>
    protected int stationId;
    protected int weatherId;
    protected int trolleyId;
    protected int orientationId;
    protected int targetId;
    protected int alignmentId;
    /// <summary>
    /// Supplies the database manager, the number format and the factory used by every read and
    /// write; each constructor requires it.
    /// </summary>
    private DatabaseContext context;
    protected string pointName;
    /// <summary>
    /// Coordinates and the other readings start at 1e+08 in InitDefaults and keep that value until
    /// Load, Insert or the value constructor overwrites them.
    /// </summary>
    protected double easting;
    protected double northing;
    protected double height;
    /// <summary>
    /// Checked by each setter before it records an undo entry; the base constructor sets it to
    /// true.
    /// </summary>
    protected bool undoEnabled;
    /// <summary>
    /// Gathers one statement per change that restores the previous value; it is swapped for an
    /// empty stack whenever UndoContainer is read.
    /// </summary>
    protected DbUndoStack undoStack;
    /// <summary>
    /// Holds the weather object once it has been fetched or assigned, so the factory is asked only
    /// while this is null.
    /// </summary>
    private Weather cachedWeather;
    /// <summary>
    /// Table that every statement in this class names; it is assigned in InitDefaults, before Load
    /// or Insert can run.
    /// </summary>
    protected string tableName;

    /// <summary>
    /// Base constructor that every other constructor chains to: it prepares undo and defaults but
    /// reads nothing, so recordId is -1 and IsPersisted is false until a row id is stored.
    /// </summary>
    public DbControlMeasurePoint(DatabaseContext context)
    {
        this.context = context;
        undoEnabled = true;
        // The undo stack works through the same database manager that the setters write through.
        undoStack = new DbUndoStack(this.context.DbManager);
        // Must run here because tableName, which Load and Insert place in their statements, is
        // assigned only in InitDefaults.
        InitDefaults();
    }

    /// <summary>
    /// Loads the row with the given id; the chained constructor runs first, so tableName is already
    /// set when Load builds its query. If no row matches, the point keeps its defaults.
    /// </summary>
    public DbControlMeasurePoint(int id, DatabaseContext context) : this(context)
    {
        Load(id);
    }

    /// <summary>
    /// Builds a point from values read elsewhere, without any database access; the fields are set
    /// directly, so no undo entries are recorded and nothing is written. The three deltas arrive
    /// here as distance, angle, lateral, while Load and Insert handle their columns as lateral,
    /// angle, distance.
    /// </summary>
    public DbControlMeasurePoint(int recordId, int stationId, int weatherId, int trolleyId, int orientationId, int targetId, int alignmentId,
        string name, string code, string lineName, DateTime timestamp, bool deleted,
        double east, double north, double elevation, double edmDist, double horCircle, double verCircle,
        double deltaEast, double deltaNorth, double deltaElevation, double deltaDistance, double deltaAngle, double deltaLateral, double deltaCant,
        double localEast, double localNorth, double localElevation, DatabaseContext context) : this(context)
    {
        this.recordId = recordId;
        this.stationId = stationId;
        pointName = name;
        m_Code = code;
        m_LineName = lineName;
        m_Timestamp = timestamp;
        m_Deleted = deleted;
        easting = east;
        northing = north;
        height = elevation;
        m_EdmDist = edmDist;
        m_HorCircle = horCircle;
        m_VertCircle = verCircle;
        m_DeltaEast = deltaEast;
        m_DeltaNorth = deltaNorth;
        m_DeltaElevation = deltaElevation;
        m_DeltaLateral = deltaLateral;
        m_DeltaAngle = deltaAngle;
        m_DeltaDistance = deltaDistance;
        m_DeltaCant = deltaCant;
        m_LocalEast = localEast;
        m_LocalNorth = localNorth;
        m_LocalElevation = localElevation;
        this.alignmentId = alignmentId;
        this.weatherId = weatherId;
        this.targetId = targetId;
        this.trolleyId = trolleyId;
        this.orientationId = orientationId;
    }

    /// <summary>
    /// Every double placed into statement text is formatted through this one provider, so the
    /// insert, the updates and the undo statements all render numbers the same way.
    /// </summary>
    private IFormatProvider FormatInfo => context.NumberFormat;

    /// <summary>
    /// Prepares text for a single-quoted SQL literal by doubling each quote, so it's becomes it''s.
    /// A null value stays null, and concatenating null into a statement adds nothing.
    /// </summary>
    private static string SqlText(string value) => value?.Replace("'", "''");

    /// <summary>
    /// Reads one row by id into the fields; columns are read by position, so the query's column
    /// list must match indices 0 to 26 in exactly this order.
    /// </summary>
    private void Load(int id)
    {
        // The command comes from Open on the shared manager; the matching Close call follows after
        // the using blocks have disposed the reader and the command.
        using (DbCommand command = context.DbManager.Open(true))
        {
            command.CommandText = StringTable.pao(153125) + tableName + StringTable.pao(153286) + id.ToString() + StringTable.pao(153305);
            using (DbDataReader reader = command.ExecuteReader())
            {
                // Only the first row is read; when there is none, every field keeps its default
                // and recordId stays -1.
                if (reader.Read())
                {
                    // recordId takes the argument rather than a column, since the row's own id is
                    // not among the columns read.
                    recordId = id;
                    stationId = reader.GetInt32(0);
                    pointName = reader.GetString(1);
                    m_Code = reader.GetString(2);
                    m_LineName = reader.GetString(3);
                    // The timestamp is stored as text and parsed with Convert.ToDateTime, which
                    // uses the current culture.
                    m_Timestamp = Convert.ToDateTime(reader.GetString(4));
                    // Stored as an integer; any nonzero value reads back as deleted.
                    m_Deleted = Convert.ToBoolean(reader.GetInt32(5));
                    easting = reader.GetDouble(6);
                    northing = reader.GetDouble(7);
                    height = reader.GetDouble(8);
                    m_EdmDist = reader.GetDouble(9);
                    m_HorCircle = reader.GetDouble(10);
                    m_VertCircle = reader.GetDouble(11);
                    m_DeltaEast = reader.GetDouble(12);
                    m_DeltaNorth = reader.GetDouble(13);
                    m_DeltaElevation = reader.GetDouble(14);
                    // Lateral is column 15 and angle 16, the same order in which Insert writes
                    // them.
                    m_DeltaLateral = reader.GetDouble(15);
                    m_DeltaAngle = reader.GetDouble(16);
                    m_DeltaDistance = reader.GetDouble(17);
                    m_DeltaCant = reader.GetDouble(18);
                    m_LocalEast = reader.GetDouble(19);
                    m_LocalNorth = reader.GetDouble(20);
                    m_LocalElevation = reader.GetDouble(21);
                    alignmentId = reader.GetInt32(22);
                    weatherId = reader.GetInt32(23);
                    targetId = reader.GetInt32(24);
                    trolleyId = reader.GetInt32(25);
                    orientationId = reader.GetInt32(26);
                }
            }
        }
        context.DbManager.Close();
    }

    /// <summary>
    /// Overload for callers without cant or local coordinates: it forwards to the full Init with 0
    /// for deltaCant, localEast, localNorth and localElevation, so those columns are written as 0.
    /// </summary>
    public override void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation orientation, Target target, Alignment alignment,
        string name, string code, string lineName, DateTime timestamp, bool deleted,
        double east, double north, double elevation, double edmDist, double horCircle, double verCircle,
        double deltaEast, double deltaNorth, double deltaElevation, double deltaDistance, double deltaAngle, double deltaLateral)
    {
        Init(station, weather, trolley, orientation, target, alignment, name, code, lineName, timestamp, deleted,
            east, north, elevation, edmDist, horCircle, verCircle,
            deltaEast, deltaNorth, deltaElevation, deltaDistance, deltaAngle, deltaLateral, 0d, 0d, 0d, 0d);
    }

    /// <summary>
    /// Creates the row for a new point by passing every argument to Insert; the fields change only
    /// if that insert affects a row.
    /// </summary>
    public override void Init(Station station, Weather weather, Trolley trolley, TrolleyOrientation orientation, Target target, Alignment alignment,
        string name, string code, string lineName, DateTime timestamp, bool deleted,
        double east, double north, double elevation, double edmDist, double horCircle, double verCircle,
        double deltaEast, double deltaNorth, double deltaElevation, double deltaDistance, double deltaAngle, double deltaLateral,
        double deltaCant, double localEast, double localNorth, double localElevation)
    {
        Insert(station, weather, trolley, orientation, target, alignment, name, code, lineName, timestamp, deleted,
            east, north, elevation, edmDist, horCircle, verCircle,
            deltaEast, deltaNorth, deltaElevation, deltaDistance, deltaAngle, deltaLateral,
            deltaCant, localEast, localNorth, localElevation);
    }

    /// <summary>
    /// Inserts a row built from the arguments and, only when the insert affects a row, reads back
    /// the new row id and copies every argument into the fields. If nothing is inserted the point
    /// keeps its earlier state, so a fresh instance stays at recordId -1 and IsPersisted false.
    /// </summary>
    private void Insert(Station station, Weather weather, Trolley trolley, TrolleyOrientation orientation, Target target, Alignment alignment,
        string name, string code, string lineName, DateTime timestamp, bool deleted,
        double east, double north, double elevation, double edmDist, double horCircle, double verCircle,
        double deltaEast, double deltaNorth, double deltaElevation, double deltaDistance, double deltaAngle, double deltaLateral,
        double deltaCant, double localEast, double localNorth, double localElevation)
    {
        using (DbCommand command = context.DbManager.Open(true))
        {
            // Each linked id defaults to 0 and is replaced only when the passed object is one of
            // the types tested below; null or any other object therefore stores 0.
            int newStationId = 0;
            int newWeatherId = 0;
            int newTrolleyId = 0;
            int newOrientationId = 0;
            int newTargetId = 0;
            int newAlignmentId = 0;
            // Station and weather must be the database types DbStation and DbWeather, alignment
            // must be an AlignmentRecord, while trolley, orientation and target need only
            // implement IIdentifiable.
            if (station is DbStation dbStation)
                newStationId = dbStation.Id;
            if (weather is DbWeather dbWeather)
                newWeatherId = dbWeather.Id;
            if (trolley is IIdentifiable trolleyItem)
                newTrolleyId = trolleyItem.Id;
            if (orientation is IIdentifiable orientationItem)
                newOrientationId = orientationItem.Id;
            if (target is IIdentifiable targetItem)
                newTargetId = targetItem.Id;
            if (alignment is AlignmentRecord alignmentRecord)
                newAlignmentId = alignmentRecord.Id;
            // The timestamp is turned into its database text form by TimestampConverter before it
            // joins the statement.
            string ts = TimestampConverter.ToDB(timestamp);
            // Values follow the same order Load reads its columns in: station id, name, code, line
            // name, timestamp, deleted flag, coordinates, distance and circle readings, deltas,
            // local coordinates, then the alignment, weather, target, trolley and orientation ids.
            // Text goes through SqlText and doubles through FormatInfo.
            command.CommandText = StringTable.pao(153302) + tableName + StringTable.pao(153321) + newStationId.ToString()
                + StringTable.pao(158107) + SqlText(name)
                + StringTable.pao(158104) + SqlText(code)
                + StringTable.pao(158104) + SqlText(lineName)
                + StringTable.pao(158100) + ts
                + StringTable.pao(158097) + Convert.ToInt32(deleted).ToString()
                + StringTable.pao(158097) + east.ToString(FormatInfo)
                + StringTable.pao(158097) + north.ToString(FormatInfo)
                + StringTable.pao(158097) + elevation.ToString(FormatInfo)
                + StringTable.pao(158097) + edmDist.ToString(FormatInfo)
                + StringTable.pao(158097) + horCircle.ToString(FormatInfo)
                + StringTable.pao(158097) + verCircle.ToString(FormatInfo)
                + StringTable.pao(158097) + deltaEast.ToString(FormatInfo)
                + StringTable.pao(158097) + deltaNorth.ToString(FormatInfo)
                + StringTable.pao(158097) + deltaElevation.ToString(FormatInfo)
                + StringTable.pao(158097) + deltaLateral.ToString(FormatInfo)
                + StringTable.pao(158127) + deltaAngle.ToString(FormatInfo)
                + StringTable.pao(158097) + deltaDistance.ToString(FormatInfo)
                + StringTable.pao(158097) + deltaCant.ToString(FormatInfo)
                + StringTable.pao(158097) + localEast.ToString(FormatInfo)
                + StringTable.pao(158097) + localNorth.ToString(FormatInfo)
                + StringTable.pao(158097) + localElevation.ToString(FormatInfo)
                + StringTable.pao(158097) + newAlignmentId.ToString()
                + StringTable.pao(158097) + newWeatherId.ToString()
                + StringTable.pao(158097) + newTargetId.ToString()
                + StringTable.pao(158097) + newTrolleyId.ToString()
                + StringTable.pao(158097) + newOrientationId.ToString()
                + StringTable.pao(158124);
            // ExecuteNonQuery returns the number of rows affected; zero leaves every field as it
            // was.
            if (command.ExecuteNonQuery() != 0)
            {
                // A second statement on the same command reads back the id given to the new row.
                command.CommandText = StringTable.pao(158122) + tableName + StringTable.pao(158132);
                // ExecuteScalar returns the first column of the first result row, converted here
                // into the record id.
                recordId = Convert.ToInt32(command.ExecuteScalar());
                // The stored ids are the resolved ones, so a point inserted without a station ends
                // with stationId 0 rather than -1.
                stationId = newStationId;
                pointName = name;
                m_Code = code;
                m_LineName = lineName;
                easting = east;
                northing = north;
                height = elevation;
                m_EdmDist = edmDist;
                m_HorCircle = horCircle;
                m_VertCircle = verCircle;
                weatherId = newWeatherId;
                targetId = newTargetId;
                trolleyId = newTrolleyId;
                orientationId = newOrientationId;
                alignmentId = newAlignmentId;
                m_Deleted = deleted;
                m_DeltaEast = deltaEast;
                m_DeltaNorth = deltaNorth;
                m_DeltaElevation = deltaElevation;
                m_DeltaAngle = deltaAngle;
                m_DeltaDistance = deltaDistance;
                m_DeltaLateral = deltaLateral;
                m_DeltaCant = deltaCant;
                m_LocalEast = localEast;
                m_LocalNorth = localNorth;
                m_LocalElevation = localElevation;
                m_Timestamp = timestamp;
            }
        }
        context.DbManager.Close();
    }

    /// <summary>
    /// Gives a point its values before any load or insert: empty name and code, not deleted,
    /// coordinates, distance and circle readings at 1e+08, the default timestamp and every id at
    /// -1. It also assigns tableName, which every statement here depends on.
    /// </summary>
    private void InitDefaults()
    {
        pointName = "";
        m_Code = "";
        m_Deleted = false;
        easting = 1e+08;
        northing = 1e+08;
        m_EdmDist = 1e+08;
        height = 1e+08;
        m_HorCircle = 1e+08;
        m_VertCircle = 1e+08;
        tableName = StringTable.pao(158129);
        m_Timestamp = TimestampConverter.DefaultDateTime;
        // -1 keeps IsPersisted false, because that property tests recordId > 0.
        recordId = -1;
        stationId = -1;
        weatherId = -1;
        trolleyId = -1;
        orientationId = -1;
        alignmentId = -1;
        targetId = -1;
    }

    public override string Name
    {
        get => pointName;
         set
        {
            // The comparison uses the raw value before CreateValidPointName adjusts it, so a value
            // that differs only before adjustment still records an undo entry and writes the row.
            if (value != pointName)
            {
                if (undoEnabled)
                {
                    // Unlike the other setters, the name travels as a SQLite parameter instead of
                    // inline text, both in the undo entry and in the update; the undo entry
                    // carries the old name, since the field has not yet changed.
                    undoStack.PushBack(StringTable.pao(158148) + tableName + StringTable.pao(158172) + recordId.ToString(), new System.Data.SQLite.SQLiteParameter(StringTable.pao(158206), pointName));
                }
                // The field takes the validated form, which may differ from the value passed in,
                // and that form is what the update writes.
                pointName = DataChecker.CreateValidPointName(value);
                // привязываем к бд
                DbCommand command = context.DbManager.Open(true);
                try
                {
                    // The row is picked out by recordId appended to the statement, the same way
                    // every setter addresses its row.
                    command.CommandText = StringTable.pao(158148) + tableName + StringTable.pao(158172) + recordId.ToString();
                    command.Parameters.Add(new System.Data.SQLite.SQLiteParameter(StringTable.pao(158206), pointName));
                    command.ExecuteNonQuery();
                }
                finally { command?.Dispose(); }
                context.DbManager.Close();
            }
        }
    }
    
    public override string Code
    {
        get => m_Code;
         set
        {
            if (value != m_Code)
            {
                if (undoEnabled)
                {
                    // The undo statement is built from the old code before the field is
                    // reassigned; built after the assignment it would hold the new code and
                    // undoing would restore nothing.
                    undoStack.PushBack(StringTable.pao(158200) + tableName + StringTable.pao(158192) + SqlText(m_Code) + StringTable.pao(157698) + recordId.ToString());
                }
                // CreateValidCode may change the value, and the update writes the validated code.
                m_Code = DataChecker.CreateValidCode(value);
                // привязываем к бд
                DbCommand command = context.DbManager.Open(true);
                // The command is disposed in finally, so it is released even when the update
                // throws.
                try { command.CommandText = StringTable.pao(158200) + tableName + StringTable.pao(158192) + SqlText(m_Code) + StringTable.pao(157698) + recordId.ToString(); command.ExecuteNonQuery(); }
                finally { command?.Dispose(); }
                context.DbManager.Close();
            }
        }
    }
    
    public override bool Deleted
    {
        get => m_Deleted;
         set
        {
            if (value != m_Deleted)
            {
                if (undoEnabled)
                {
                    // The flag is written as 0 or 1 through Convert.ToInt32, the form Load turns
                    // back into a bool with Convert.ToBoolean.
                    undoStack.PushBack(StringTable.pao(157716) + tableName + StringTable.pao(157740) + Convert.ToInt32(m_Deleted).ToString() + StringTable.pao(157728) + recordId.ToString());
                }
                // Taken as given, with no validation step as name and code have.
                m_Deleted = value;
                // привязываем к бд
                DbCommand command = context.DbManager.Open(true);
                try { command.CommandText = StringTable.pao(157716) + tableName + StringTable.pao(157740) + Convert.ToInt32(m_Deleted).ToString() + StringTable.pao(157728) + recordId.ToString(); command.ExecuteNonQuery(); }
                finally { command?.Dispose(); }
                context.DbManager.Close();
            }
        }
    }
    
    public override double HorCircle
    {
        get => m_HorCircle; 
        set
        {
            // Values.IsEqual decides whether the reading changed; an equal value returns before
            // any undo entry or database write.
            if (Values.IsEqual(value, m_HorCircle))
                return;
            // undo
            if (undoEnabled)
            {
                // The old reading is formatted through FormatInfo, so replaying the undo statement
                // writes it back in the same numeric form the update uses.
                undoStack.PushBack(StringTable.pao(157747) + tableName + StringTable.pao(157771) + m_HorCircle.ToString(FormatInfo) + StringTable.pao(157760) + recordId.ToString());
            }
            m_HorCircle = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(157747) + tableName + StringTable.pao(157771) + m_HorCircle.ToString(FormatInfo) + StringTable.pao(157760) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double VerCircle
    {
        // The backing field is m_VertCircle, the one Load, Insert and the value constructor fill.
        get => m_VertCircle;
         set
        {
            if (Values.IsEqual(value, m_VertCircle))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(157779) + tableName + StringTable.pao(157803) + m_VertCircle.ToString(FormatInfo) + StringTable.pao(157792) + recordId.ToString());
            }
            m_VertCircle = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(157779) + tableName + StringTable.pao(157803) + m_VertCircle.ToString(FormatInfo) + StringTable.pao(157792) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double EdmDist
    {
        get => m_EdmDist; 
        set
        {
            // Same compare, undo, assign and write order as the circle readings.
            if (Values.IsEqual(value, m_EdmDist))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(157811) + tableName + StringTable.pao(157835) + m_EdmDist.ToString(FormatInfo) + StringTable.pao(157855) + recordId.ToString());
            }
            m_EdmDist = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(157811) + tableName + StringTable.pao(157835) + m_EdmDist.ToString(FormatInfo) + StringTable.pao(157855) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double East { get => easting; 
        set
        {
            // East, North and Elevation write the easting, northing and height fields, the same
            // three that the value constructor fills from east, north and elevation.
            if (Values.IsEqual(value, easting))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(157842) + tableName + StringTable.pao(157866) + easting.ToString(FormatInfo) + StringTable.pao(157885) + recordId.ToString());
            }
            easting = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(157842) + tableName + StringTable.pao(157866) + easting.ToString(FormatInfo) + StringTable.pao(157885) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double North
    {
        get => northing; 
        set
        {
            if (Values.IsEqual(value, northing))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(157872) + tableName + StringTable.pao(157896) + northing.ToString(FormatInfo) + StringTable.pao(157914) + recordId.ToString());
            }
            northing = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(157872) + tableName + StringTable.pao(157896) + northing.ToString(FormatInfo) + StringTable.pao(157914) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double Elevation
    {
        get => height; 
        set
        {
            // Height is compared with Values.IsEqual, so a change inside its tolerance is neither
            // recorded nor written.
            if (Values.IsEqual(value, height))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(157933) + tableName + StringTable.pao(157925) + height.ToString(FormatInfo) + StringTable.pao(157944) + recordId.ToString());
            }
            height = value;

            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(157933) + tableName + StringTable.pao(157925) + height.ToString(FormatInfo) + StringTable.pao(157944) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override Target Target
    {
        // The factory is asked on every read, with no caching; an id of 0, which Insert stores for
        // a target without an id, yields null.
        get => targetId != 0 ? context.Factory.GetTarget(targetId) : null;
         set
        {
            // Only IIdentifiable values are taken; null or any other object leaves the target as
            // it is, so this setter cannot clear the link.
            if (value is IIdentifiable objTarget)
            {
                if (objTarget.Id != targetId)
                {
                    if (undoEnabled)
                    {
                        // The undo entry records the previous target id, so undoing restores the
                        // old link.
                        undoStack.PushBack(StringTable.pao(158475) + tableName + StringTable.pao(158467) + targetId.ToString() + StringTable.pao(158485) + recordId.ToString());
                    }
                    targetId = objTarget.Id;
                    // привязываем к бд
                    DbCommand command = context.DbManager.Open(true);
                    try { command.CommandText = StringTable.pao(158475) + tableName + StringTable.pao(158467) + targetId.ToString() + StringTable.pao(158485) + recordId.ToString(); command.ExecuteNonQuery(); }
                    finally { command?.Dispose(); }
                    context.DbManager.Close();
                }
            }
        }
    }
    
    public override TrolleyOrientation TrolleyOrientation
    {
        // Looked up fresh through the factory on each read, as the target is; id 0 gives null.
        get => orientationId != 0 ? context.Factory.GetTrolleyOrientation(orientationId) : null;
         set
        {
            if (value is IIdentifiable objOrientation)
            {
                if (objOrientation.Id != orientationId)
                {
                    if (undoEnabled)
                    {
                        undoStack.PushBack(StringTable.pao(158504) + tableName + StringTable.pao(158496) + orientationId.ToString() + StringTable.pao(158514) + recordId.ToString());
                    }
                    orientationId = objOrientation.Id;
                    // привязываем к бд
                    DbCommand command = context.DbManager.Open(true);
                    try { command.CommandText = StringTable.pao(158504) + tableName + StringTable.pao(158496) + orientationId.ToString() + StringTable.pao(158514) + recordId.ToString(); command.ExecuteNonQuery(); }
                    finally { command?.Dispose(); }
                    context.DbManager.Close();
                }
            }
        }
    }
    
    public override Trolley Trolley
    {
        get => trolleyId != 0 ? context.Factory.GetTrolley(trolleyId) : null;
         set
        {
            // Same rule as the target: only IIdentifiable values change the link, and an unchanged
            // id writes nothing.
            if (value is IIdentifiable objTrolley)
            {
                if (objTrolley.Id != trolleyId)
                {
                    if (undoEnabled)
                    {
                        undoStack.PushBack(StringTable.pao(158533) + tableName + StringTable.pao(158557) + trolleyId.ToString() + StringTable.pao(158544) + recordId.ToString());
                    }
                    trolleyId = objTrolley.Id;
                    // привязываем к бд
                    DbCommand command = context.DbManager.Open(true);
                    try { command.CommandText = StringTable.pao(158533) + tableName + StringTable.pao(158557) + trolleyId.ToString() + StringTable.pao(158544) + recordId.ToString(); command.ExecuteNonQuery(); }
                    finally { command?.Dispose(); }
                    context.DbManager.Close();
                }
            }
        }
    }
    
    public override Weather Weather
    {
        get
        {
            // The factory is asked only while nothing is cached and the id is positive; for an id
            // of 0 or -1 the getter returns null without a lookup and checks again on the next
            // read.
            if (cachedWeather == null)
            {
                if (weatherId > 0)
                    cachedWeather = context.Factory.GetWeather(weatherId);
            }
            return cachedWeather;
        }
         set
        {
            // Requires DbWeather, the same type Insert reads the weather id from; other weather
            // objects are ignored.
            if (value is DbWeather objWeather)
            {
                if (objWeather.Id != weatherId)
                {
                    // The assigned object becomes the cached value at once, so the next read
                    // returns it without a factory lookup.
                    cachedWeather = value;
                    if (undoEnabled)
                    {
                        undoStack.PushBack(StringTable.pao(158563) + tableName + StringTable.pao(158587) + weatherId.ToString() + StringTable.pao(158605) + recordId.ToString());
                    }
                    weatherId = objWeather.Id;
                    // привязываем к бд
                    DbCommand command = context.DbManager.Open(true);
                    try { command.CommandText = StringTable.pao(158563) + tableName + StringTable.pao(158587) + weatherId.ToString() + StringTable.pao(158605) + recordId.ToString(); command.ExecuteNonQuery(); }
                    finally { command?.Dispose(); }
                    context.DbManager.Close();
                }
            }
        }
    }
    
    public override double DeltaEast
    {
        get => m_DeltaEast; 
        set
        {
            // The delta setters keep the same order as the coordinate setters: compare with
            // tolerance, record the old value, assign, then write.
            if (Values.IsEqual(value, m_DeltaEast))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(158592) + tableName + StringTable.pao(158616) + m_DeltaEast.ToString(FormatInfo) + StringTable.pao(158634) + recordId.ToString());
            }
            m_DeltaEast = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(158592) + tableName + StringTable.pao(158616) + m_DeltaEast.ToString(FormatInfo) + StringTable.pao(158634) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double DeltaNorth
    {
        get => m_DeltaNorth; 
        set
        {
            if (Values.IsEqual(value, m_DeltaNorth))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(158653) + tableName + StringTable.pao(158645) + m_DeltaNorth.ToString(FormatInfo) + StringTable.pao(158662) + recordId.ToString());
            }
            m_DeltaNorth = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(158653) + tableName + StringTable.pao(158645) + m_DeltaNorth.ToString(FormatInfo) + StringTable.pao(158662) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double DeltaElevation
    {
        get => m_DeltaElevation; 
        set
        {
            if (Values.IsEqual(value, m_DeltaElevation))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(158681) + tableName + StringTable.pao(158673) + m_DeltaElevation.ToString(FormatInfo) + StringTable.pao(158692) + recordId.ToString());
            }
            m_DeltaElevation = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(158681) + tableName + StringTable.pao(158673) + m_DeltaElevation.ToString(FormatInfo) + StringTable.pao(158692) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double DeltaDistance
    {
        get => m_DeltaDistance; 
        set
        {
            if (Values.IsEqual(value, m_DeltaDistance))
                return;
            if (undoEnabled)
            {
                // Undo and update use the same statement pieces, differing only in whether the old
                // or the new distance is inserted.
                undoStack.PushBack(StringTable.pao(158711) + tableName + StringTable.pao(158223) + m_DeltaDistance.ToString(FormatInfo) + StringTable.pao(158209) + recordId.ToString());
            }
            m_DeltaDistance = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(158711) + tableName + StringTable.pao(158223) + m_DeltaDistance.ToString(FormatInfo) + StringTable.pao(158209) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double DeltaAngle
    {
        get => m_DeltaAngle; 
        set
        {
            // An equal angle returns early, leaving both the undo stack and the row untouched.
            if (Values.IsEqual(value, m_DeltaAngle))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(158228) + tableName + StringTable.pao(158252) + m_DeltaAngle.ToString(FormatInfo) + StringTable.pao(158269) + recordId.ToString());
            }
            m_DeltaAngle = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(158228) + tableName + StringTable.pao(158252) + m_DeltaAngle.ToString(FormatInfo) + StringTable.pao(158269) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double DeltaLateral
    {
        get => m_DeltaLateral; 
        set
        {
            if (Values.IsEqual(value, m_DeltaLateral))
                return;
            if (undoEnabled)
            {
                // The old lateral value is captured before the field changes, as in every other
                // setter.
                undoStack.PushBack(StringTable.pao(158256) + tableName + StringTable.pao(158280) + m_DeltaLateral.ToString(FormatInfo) + StringTable.pao(158299) + recordId.ToString());
            }
            m_DeltaLateral = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(158256) + tableName + StringTable.pao(158280) + m_DeltaLateral.ToString(FormatInfo) + StringTable.pao(158299) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double DeltaCant
    {
        get => m_DeltaCant; 
        set
        {
            // Cant has its own column and setter even for points created through the shorter Init
            // overload, where it started at 0.
            if (Values.IsEqual(value, m_DeltaCant))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(158318) + tableName + StringTable.pao(158310) + m_DeltaCant.ToString(FormatInfo) + StringTable.pao(158328) + recordId.ToString());
            }
            m_DeltaCant = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(158318) + tableName + StringTable.pao(158310) + m_DeltaCant.ToString(FormatInfo) + StringTable.pao(158328) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override string LineName
    {
        get => m_LineName;
         set
        {
            if (value != m_LineName)
            {
                if (undoEnabled)
                {
                    // The old line name is escaped through SqlText, since it is placed inline in
                    // the undo statement.
                    undoStack.PushBack(StringTable.pao(158347) + tableName + StringTable.pao(158339) + SqlText(m_LineName) + StringTable.pao(158359) + recordId.ToString());
                }
                // Line names are validated with CreateValidPointName, the same rule used for point
                // names.
                m_LineName = DataChecker.CreateValidPointName(value);
                // привязываем к бд
                DbCommand command = context.DbManager.Open(true);
                try { command.CommandText = StringTable.pao(158347) + tableName + StringTable.pao(158339) + SqlText(m_LineName) + StringTable.pao(158359) + recordId.ToString(); command.ExecuteNonQuery(); }
                finally { command?.Dispose(); }
                context.DbManager.Close();
            }
        }
    }
    
    public override double LocalEast
    {
        get => m_LocalEast; 
        set
        {
            // Local coordinates are written one column at a time, each with its own undo entry,
            // just as the global coordinates are.
            if (Values.IsEqual(value, m_LocalEast))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(158377) + tableName + StringTable.pao(158369) + m_LocalEast.ToString(FormatInfo) + StringTable.pao(158387) + recordId.ToString());
            }
            m_LocalEast = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(158377) + tableName + StringTable.pao(158369) + m_LocalEast.ToString(FormatInfo) + StringTable.pao(158387) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double LocalElevation
    {
        get => m_LocalElevation; 
        set
        {
            // An equal local elevation returns before any write.
            if (Values.IsEqual(value, m_LocalElevation))
                return;
            if (undoEnabled)
            {
                undoStack.PushBack(StringTable.pao(158406) + tableName + StringTable.pao(158430) + m_LocalElevation.ToString(FormatInfo) + StringTable.pao(158416) + recordId.ToString());
            }
            m_LocalElevation = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(158406) + tableName + StringTable.pao(158430) + m_LocalElevation.ToString(FormatInfo) + StringTable.pao(158416) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override double LocalNorth
    {
        get => m_LocalNorth; 
        set
        {

            if (Values.IsEqual(value, m_LocalNorth))
                return;
            if (undoEnabled)
            {
                // The undo entry holds the old local north formatted through FormatInfo.
                undoStack.PushBack(StringTable.pao(158435) + tableName + StringTable.pao(158459) + m_LocalNorth.ToString(FormatInfo) + StringTable.pao(158988) + recordId.ToString());
            }
            m_LocalNorth = value;
            // привязываем к бд
            DbCommand command = context.DbManager.Open(true);
            try { command.CommandText = StringTable.pao(158435) + tableName + StringTable.pao(158459) + m_LocalNorth.ToString(FormatInfo) + StringTable.pao(158988) + recordId.ToString(); command.ExecuteNonQuery(); }
            finally { command?.Dispose(); }
            context.DbManager.Close();
        }
    }
    
    public override AlneLor.Undo.IUndoContainer UndoContainer
    {
        // Reading this property has a side effect: it returns the stack built so far and installs
        // a new empty one, so a second read with no changes in between gets an empty stack. The
        // caller takes over the returned container.
        get { var container = undoStack; undoStack = new DbUndoStack(context.DbManager); return container; }
    }
    
    /// <summary>
    /// Returns the measurement timestamp set by Load, Insert or the value constructor.
    /// </summary>
    public override DateTime Date => m_Timestamp;
   

    /// <summary>
    /// True once a positive record id has come from Load's argument, a successful insert or the
    /// value constructor; the default -1 and a failed insert keep it false.
    /// </summary>
    public bool IsPersisted => recordId > 0;
    
    /// <summary>
    /// Returns the id as stored, so -1 before loading and 0 after an insert without a station.
    /// </summary>
    public int StationId => stationId;

    /// <summary>The station id, by which the record data finds the station.</summary>
    public int Weight => stationId;
}
