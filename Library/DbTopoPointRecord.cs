/*
 * Keeps one measured survey point in sync with a row of the MeasurePoint table in an SQLite
 * database. A point is either built empty and then written by Init, which inserts a row and learns
 * its new id, or rebuilt from an existing row through FindById and FromReader. After that, each
 * property setter that sees a changed value first pushes onto the undo stack an UPDATE that
 * restores the old value. It then writes the new value straight to the row, opening and closing
 * the database manager around each write. Linked trolley, orientation, target and weather objects
 * are held as ids and loaded lazily through the database factory, and callers collect pending undo
 * statements by reading UndoContainer, which swaps in a fresh stack.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Ado;
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;
using AlneLor.Undo;
using Constants = AlneLor.TalvoDor.Constants;

/// <summary>
/// Measure point backed by one database row. There is no separate save step: changing a property
/// updates the in-memory field and runs an UPDATE keyed on RecordId. Setters therefore only reach a
/// stored row after Init or the reading constructor has supplied that id.
/// </summary>
internal class DbTopoPointRecord : TopoMeasurePoint, IPointWeight
{
    #region Members

    /// <summary>
    /// Primary key of the row. setDefaults sets it to -1 until Init stores the inserted id, and
    /// IsPersisted treats only values above zero as stored.
    /// </summary>
    protected int RecordId;
    /// <summary>
    /// Station the point belongs to, also exposed as Weight. Init leaves it 0 when the station it
    /// gets is not a DbStation.
    /// </summary>
    protected int StationId;
    protected int SequenceNumber;
    /// <summary>
    /// Foreign keys of the linked objects. The getters use them to load those objects on first
    /// access, and the setters keep them in step with the cached objects declared below.
    /// </summary>
    protected int WeatherId;
    protected int TrolleyId;
    protected int TrolleyOrientationId;
    protected int TargetId;
    protected string pointName;
    protected double eastValue;
    protected double northValue;
    protected double elevationValue;
    /// <summary>
    /// Database context that supplies the connection manager, the number format used for numeric
    /// SQL literals and the factory that loads linked objects.
    /// </summary>
    private DatabaseContext m_Database;
    /// <summary>
    /// Table used by the property setters and by Init's id lookup. setDefaults gives it the same
    /// name that GetTableName returns.
    /// </summary>
    protected string tableName;
    /// <summary>
    /// Cached linked objects. Each stays null until its getter loads it or its setter assigns it.
    /// </summary>
    private Trolley mTrolley;
    private TrolleyOrientation mTrolleyOrientation;
    private Target mTarget;
    private Weather mWeather;
    /// <summary>
    /// The constructor sets this to true. While it is true, each setter pushes an undo statement
    /// before writing.
    /// </summary>
    protected bool undoRecording;
    /// <summary>
    /// Collects the inverse UPDATE statements. It is replaced by a new stack each time
    /// UndoContainer is read.
    /// </summary>
    protected DbUndoStack undoStack;

    #endregion

    #region Construction

    ///<summary>
    ///Constructor
    ///<param name="db">The database this database point should work on.</param>
    ///</summary>
    public DbTopoPointRecord(DatabaseContext db)
    {
        m_Database = db;
        setDefaults();
        undoRecording = true;
        // The stack is given the same DbManager that the writes use.
        undoStack = new DbUndoStack(m_Database.DbManager);
    }

    /// <summary>
    /// Rebuilds a point from stored column values without touching the database. Chaining to
    /// this(db) first applies the defaults and creates the undo stack. The assignments below then
    /// overwrite every default except tableName.
    /// </summary>
    public DbTopoPointRecord(int id, int stationId, string name, string code, string lineName,
        DateTime timestamp, bool deleted,
        double east, double north, double elevation,
        double edmDist, double horCircle, double verCircle,
        double localEast, double localNorth, double localElevation,
        double deltaLateral, double deltaElevation, double deltaCant, int sequenceNumber,
        int weatherId, int targetId, int trolleyId, int trolleyOrientationId, DatabaseContext db) : this(db)
    {
        RecordId = id;
        StationId = stationId;
        pointName = name;
        m_Code = code;
        m_LineName = lineName;
        m_Timestamp = timestamp;
        m_Deleted = deleted;
        eastValue = east;
        northValue = north;
        elevationValue = elevation;
        m_EdmDist = edmDist;
        m_HorCircle = horCircle;
        m_VertCircle = verCircle;
        m_LocalEast = localEast;
        m_LocalNorth = localNorth;
        m_LocalElevation = localElevation;
        m_DeltaLateral = deltaLateral;
        m_DeltaElevation = deltaElevation;
        m_DeltaCant = deltaCant;
        SequenceNumber = sequenceNumber;
        WeatherId = weatherId;
        TrolleyId = trolleyId;
        TrolleyOrientationId = trolleyOrientationId;
        TargetId = targetId;

        // Linked objects are not loaded here; the getters fetch them by id on first use.
        mTrolley = null;
        mTrolleyOrientation = null;
        mTarget = null;
        mWeather = null;
    }

    /// <summary>
    /// Sets default values.
    /// </summary>
    private void setDefaults()
    {
        pointName = "";
        m_Code = "";
        m_LineName = "";
        m_Deleted = false;
        eastValue = 1e8;
        northValue = 1e8;
        elevationValue = 1e8;
        m_EdmDist = 1e8;

        m_HorCircle = 1e8;
        m_VertCircle = 1e8;
        m_Timestamp = TimestampConverter.DefaultDateTime;
        // Must match GetTableName. Init inserts through GetTableName, but it reads back the id,
        // and every setter updates, through this field.
        tableName = "MeasurePoint";
        RecordId = -1;
        WeatherId = -1;
        TrolleyId = -1;
        TrolleyOrientationId = -1;
        TargetId = -1;
        StationId = -1;
        mTrolley = null;
        mTrolleyOrientation = null;
        mTarget = null;
        mWeather = null;
    }

    #endregion

    #region MeasurePoint Member

    /// <summary>
    /// Convenience overload that inserts a point with all six local and delta values set to 0, by
    /// delegating to the full Init.
    /// </summary>
    public override void Init(Station station,
        Weather weather, Trolley trolley, TrolleyOrientation trolleyOrientation, Target target,
        Alignment alignment, string name, string code, string lineName, DateTime timestamp, bool deleted, double east,
        double north,
        double elevation, double edmDist, double horCircle, double verCircle)
    {
        Init(station, weather, trolley, trolleyOrientation, target,
            alignment, name, code, lineName, timestamp, deleted,
            east, north, elevation, edmDist, horCircle, verCircle, 0, 0, 0, 0, 0, 0);
    }

    /// <summary>
    /// Inserts a new row for this point and, only when a row was written, adopts the inserted id
    /// and values. Each linked object contributes its id only if it is of the database-backed type
    /// tested below; otherwise 0 is written. Numbers are formatted as literals with the database
    /// number format, while the three text values are validated by DataChecker and bound as
    /// parameters.
    /// </summary>
    public override void Init(Station station,
        Weather weather, Trolley trolley, TrolleyOrientation trolleyOrientation, Target target,
        Alignment alignment, string name, string code, string lineName, DateTime timestamp, bool deleted,
        double east, double north,
        double elevation, double edmDist, double horCircle, double verCircle,
        double localEast, double localNorth, double localElevation, double deltaLateral, double deltaElevation, double deltaCant)
    {
        // Open(true) hands back a command. The using block disposes it, and the Close call after
        // the block then releases the manager.
        using (var command = m_Database.DbManager.Open(true))
        {
            // Zero is what gets stored for any linked object whose type test below fails.
            int stationId = 0;
            int weatherId = 0;
            int trolleyId = 0;
            int trolleyOrientationId = 0;
            int targetId = 0;
            int alignmentId = 0;
            // Example: a DbStation with Id 12 gives StationId 12, while a station of any other
            // type leaves 0 in the row and in StationId.
            if (station is DbStation dbStation) stationId = dbStation.Id;
            if (weather is IIdentifiable weatherIdentity) weatherId = weatherIdentity.Id;
            if (trolley is IIdentifiable trolleyIdentity) trolleyId = trolleyIdentity.Id;
            if (trolleyOrientation is IIdentifiable orientationIdentity) trolleyOrientationId = orientationIdentity.Id;
            if (target is IIdentifiable targetIdentity) targetId = targetIdentity.Id;
            // The alignment id is only written to the row; no field of this class keeps it.
            if (alignment is AlignmentRecord alignmentRecord) alignmentId = alignmentRecord.Id;

            // The validated forms are the ones the INSERT stores through the @name, @code and
            // @lineName parameters.
            pointName = DataChecker.CreateValidPointName(name);
            m_Code = DataChecker.CreateValidCode(code);
            m_LineName = DataChecker.CreateValidPointName(lineName);
            // The converted timestamp is placed directly into the statement text rather than bound
            // as a parameter.
            var ts = TimestampConverter.ToDB(timestamp);
            command.CommandText =
                $"INSERT INTO {GetTableName()} (Name, Code, LineName, StationId, Timestamp, Deleted, East, North, Elevation, EdmDist, HorCircle, VertCircle, LocalEast, LocalNorth, LocalElevation, DeltaLateral, DeltaElevation, DeltaCant, AlignmentId, WeatherId, TargetId, TrolleyId, TrolleyOrientationId) VALUES (@name, @code, @lineName, {stationId.ToString()}, {ts}, {Convert.ToInt32(deleted).ToString()}, {east.ToString(m_Database.NumberFormat)}, {north.ToString(m_Database.NumberFormat)}, {elevation.ToString(m_Database.NumberFormat)}, {edmDist.ToString(m_Database.NumberFormat)}, {horCircle.ToString(m_Database.NumberFormat)}, {verCircle.ToString(m_Database.NumberFormat)}, {localEast.ToString(m_Database.NumberFormat)}, {localNorth.ToString(m_Database.NumberFormat)}, {localElevation.ToString(m_Database.NumberFormat)}, {deltaLateral.ToString(m_Database.NumberFormat)}, {deltaElevation.ToString(m_Database.NumberFormat)}, {deltaCant.ToString(m_Database.NumberFormat)}, {alignmentId.ToString()}, {weatherId.ToString()}, {targetId.ToString()}, {trolleyId.ToString()}, {trolleyOrientationId.ToString()})";
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@name", pointName));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@code", m_Code));
            command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@lineName", m_LineName));
            // ExecuteNonQuery returns the number of affected rows. With 0, the object keeps its
            // defaults, including RecordId -1.
            if (command.ExecuteNonQuery() != 0)
            {
                // The new id is read as the largest Id in the table. An empty result (DBNull)
                // gives 0, which IsPersisted counts as not stored.
                command.CommandText = "SELECT MAX(Id) FROM " + tableName;
                var newId = command.ExecuteScalar();
                RecordId = newId is DBNull ? 0 : Convert.ToInt32(newId);

                StationId = stationId;
                // Name and code are kept here as they were passed in, not in their validated form.
                // LineName keeps the validated value assigned above.
                pointName = name;
                m_Code = code;
                eastValue = east;
                northValue = north;
                elevationValue = elevation;
                m_EdmDist = edmDist;
                m_HorCircle = horCircle;
                m_VertCircle = verCircle;
                m_LocalEast = localEast;
                m_LocalNorth = localNorth;
                m_LocalElevation = localElevation;
                m_DeltaLateral = deltaLateral;
                m_DeltaElevation = deltaElevation;
                m_DeltaCant = deltaCant;
                WeatherId = weatherId;
                TargetId = targetId;
                TrolleyId = trolleyId;
                TrolleyOrientationId = trolleyOrientationId;
                m_Deleted = deleted;
                // The in-memory timestamp is the DateTime given, not the converted database form.
                m_Timestamp = timestamp;
            }
        }

        // Runs after the using block has disposed the command.
        m_Database.DbManager.Close();
    }

    #endregion

    #region MeasurePoint Properties

    public override string Name
    {
        get => pointName;
        set
        {
            if (value != pointName)
            {
                // The undo entry must be built before pointName is overwritten, because it
                // captures the old value.
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET Name = @name WHERE Id = " + RecordId,
                        new System.Data.SQLite.SQLiteParameter("@name", pointName));
                }

                pointName = DataChecker.CreateValidPointName(value);
                // The finally only disposes the command. Close follows it and runs on the normal
                // path.
                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET Name = @name WHERE Id = " + RecordId;
                    command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@name", pointName));
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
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
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET Code = @code WHERE Id = " + RecordId,
                        new System.Data.SQLite.SQLiteParameter("@code", m_Code));
                }

                m_Code = DataChecker.CreateValidCode(value);
                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET Code = @code WHERE Id = " + RecordId;
                    command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@code", m_Code));
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Stored as an integer flag through Convert.ToInt32, so true becomes 1 and false 0. Example:
    /// deleting point 7 pushes "SET Deleted = 0 WHERE Id = 7" for undo, then runs "SET Deleted = 1
    /// WHERE Id = 7".
    /// </summary>
    public override bool Deleted
    {
        get => m_Deleted;
        set
        {
            if (value != m_Deleted)
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET Deleted = " +
                                       Convert.ToInt32(m_Deleted) + " WHERE Id = " +
                                       RecordId);
                }
                // The field is replaced before the command is built, because the UPDATE text is
                // formed from m_Deleted.
                m_Deleted = value;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET Deleted = " +
                                          Convert.ToInt32(m_Deleted) + " WHERE Id = " +
                                          RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The numeric setters all follow this shape. Constants.Values.IsEqual decides whether the
    /// value changed, so a value it reports as equal skips both the undo entry and the write.
    /// Otherwise the old value is formatted into an undo UPDATE, the field is replaced and the new
    /// value is written as a literal.
    /// </summary>
    public override double HorCircle
    {
        get => m_HorCircle;
        set
        {
            if (!Constants.Values.IsEqual(value, m_HorCircle))
            {
                if (undoRecording)
                {
                    // Uses the same number format as the write below, so the undo literal is
                    // rendered the same way as the stored value.
                    undoStack.PushBack("UPDATE " + tableName + " SET HorCircle = " + m_HorCircle.ToString(m_Database.NumberFormat) +
                                       " WHERE Id = " + RecordId);
                }
                // The field must change before the command text is built, since the UPDATE reads
                // m_HorCircle.
                m_HorCircle = value;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET HorCircle = " + m_HorCircle.ToString(m_Database.NumberFormat) +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Backs the VertCircle column, whose name differs from the property; both the undo entry and
    /// the write target that column.
    /// </summary>
    public override double VerCircle
    {
        get => m_VertCircle;
        set
        {
            if (!Constants.Values.IsEqual(value, m_VertCircle))
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET VertCircle = " + m_VertCircle.ToString(m_Database.NumberFormat) +
                                       " WHERE Id = " + RecordId);
                }
                m_VertCircle = value;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET VertCircle = " + m_VertCircle.ToString(m_Database.NumberFormat) +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Same shape as HorCircle, on the EdmDist column.
    /// </summary>
    public override double EdmDist
    {
        get => m_EdmDist;
        set
        {
            if (!Constants.Values.IsEqual(value, m_EdmDist))
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET EdmDist = " + m_EdmDist.ToString(m_Database.NumberFormat) +
                                       " WHERE Id = " + RecordId);
                }
                m_EdmDist = value;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET EdmDist = " +
                                          m_EdmDist.ToString(m_Database.NumberFormat) + " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// East, North and Elevation keep their values in eastValue, northValue and elevationValue, the
    /// same fields that Init and the reading constructor fill.
    /// </summary>
    public override double East
    {
        get => eastValue;
        set
        {
            if (!Constants.Values.IsEqual(value, eastValue))
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET East = " + eastValue.ToString(m_Database.NumberFormat) +
                                       " WHERE Id = " + RecordId);
                }
                eastValue = value;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET East = " + eastValue.ToString(m_Database.NumberFormat) +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Same shape as East, on the North column.
    /// </summary>
    public override double North
    {
        get => northValue;
        set
        {
            if (!Constants.Values.IsEqual(value, northValue))
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET North = " + northValue.ToString(m_Database.NumberFormat) +
                                       " WHERE Id = " + RecordId);
                }
                northValue = value;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET North = " + northValue.ToString(m_Database.NumberFormat) +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Same shape as East, on the Elevation column.
    /// </summary>
    public override double Elevation
    {
        get => elevationValue;
        set
        {
            if (!Constants.Values.IsEqual(value, elevationValue))
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET Elevation = " + elevationValue.ToString(m_Database.NumberFormat) +
                                       " WHERE Id = " + RecordId);
                }
                elevationValue = value;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET Elevation = " + elevationValue.ToString(m_Database.NumberFormat) +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The local coordinates use the base type's fields and follow the numeric setter pattern, each
    /// on the column of the same name.
    /// </summary>
    public override double LocalEast
    {
        get => m_LocalEast;
        set
        {
            if (!Constants.Values.IsEqual(value, m_LocalEast))
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET LocalEast = " + m_LocalEast.ToString(m_Database.NumberFormat) +
                                       " WHERE Id = " + RecordId);
                }
                m_LocalEast = value;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET LocalEast = " + m_LocalEast.ToString(m_Database.NumberFormat) +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    public override double LocalNorth
    {
        get => m_LocalNorth;
        set
        {
            if (!Constants.Values.IsEqual(value, m_LocalNorth))
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET LocalNorth = " + m_LocalNorth.ToString(m_Database.NumberFormat) +
                                       " WHERE Id = " + RecordId);
                }
                m_LocalNorth = value;
                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET LocalNorth = " + m_LocalNorth.ToString(m_Database.NumberFormat) +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    public override double LocalElevation
    {
        get => m_LocalElevation;
        set
        {
            if (!Constants.Values.IsEqual(value, m_LocalElevation))
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET LocalElevation = " +
                                       m_LocalElevation.ToString(m_Database.NumberFormat) + " WHERE Id = " + RecordId);
                }
                m_LocalElevation = value;
                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET LocalElevation = " +
                                          m_LocalElevation.ToString(m_Database.NumberFormat) + " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The three delta setters follow the same numeric pattern, on the DeltaLateral, DeltaElevation
    /// and DeltaCant columns.
    /// </summary>
    public override double DeltaLateral
    {
        get => m_DeltaLateral;
        set
        {
            if (!Constants.Values.IsEqual(value, m_DeltaLateral))
            {
                if (undoRecording)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET DeltaLateral = " +
                                       m_DeltaLateral.ToString(m_Database.NumberFormat) + " WHERE Id = " + RecordId);
                }
                m_DeltaLateral = value;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = $"UPDATE {tableName} SET DeltaLateral = " +
                                          m_DeltaLateral.ToString(m_Database.NumberFormat) + " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    public override double DeltaElevation
    {
        get => m_DeltaElevation;
        set
        {
            if (!Constants.Values.IsEqual(value, m_DeltaElevation))
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET DeltaElevation = " +
                                       m_DeltaElevation.ToString(m_Database.NumberFormat) + " WHERE Id = " + RecordId);
                }
                m_DeltaElevation = value;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET DeltaElevation = " +
                                          m_DeltaElevation.ToString(m_Database.NumberFormat) + " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    public override double DeltaCant
    {
        get => m_DeltaCant;
        set
        {
            if (!Constants.Values.IsEqual(value, m_DeltaCant))
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET DeltaCant = " + m_DeltaCant.ToString(m_Database.NumberFormat) +
                                       " WHERE Id = " + RecordId);
                }
                m_DeltaCant = value;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET DeltaCant = " + m_DeltaCant.ToString(m_Database.NumberFormat) +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    public override string LineName
    {
        get => m_LineName;
        set
        {
            if (value != m_LineName)
            {
                if (undoRecording)
                {
                    undoStack.PushBack("UPDATE " + tableName + " SET LineName = @lineName WHERE Id = " + RecordId,
                        new System.Data.SQLite.SQLiteParameter("@lineName", m_LineName));
                }

                m_LineName = DataChecker.CreateValidPointName(value);
                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET LineName = @lineName WHERE Id = " + RecordId;
                    command.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@lineName", m_LineName));
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }

    }

    /// <summary>
    /// The getter loads the target through the factory on first access when TargetId is not 0, then
    /// returns the cached object on later reads.
    /// </summary>
    public override Target Target
    {
        get
        {
            if (mTarget == null)
            {
                if (TargetId != 0)
                {
                    mTarget = m_Database.Factory.GetTarget(TargetId);
                }
            }

            return mTarget;
        }
        set
        {
            // Values that are not IIdentifiable, null included, are ignored: nothing is cached,
            // recorded or written.
            if (value is IIdentifiable targetIdentity)
            {
                // An equal id returns early, so reassigning the same target leaves the cache, the
                // undo stack and the row untouched.
                if (targetIdentity.Id != TargetId)
                {
                    if (undoRecording)
                    {
                        undoStack.PushBack("UPDATE " + tableName + " SET TargetId = " + TargetId.ToString() +
                                           " WHERE Id = " + RecordId);
                    }
                    mTarget = value;
                }
                else
                    return;
                // The id is replaced only after the undo entry has captured the previous TargetId.
                TargetId = targetIdentity.Id;
                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET TargetId = " + TargetId.ToString() +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    public override TrolleyOrientation TrolleyOrientation
    {
        get
        {
            if (mTrolleyOrientation == null)
            {
                if (TrolleyId != 0)
                {
                    mTrolleyOrientation = m_Database.Factory.GetTrolleyOrientation(TrolleyOrientationId);
                }
            }

            return mTrolleyOrientation;
        }
        // The setter follows the Target pattern on the TrolleyOrientationId column: only
        // IIdentifiable values with a new id are recorded and written.
        set
        {
            if (value is IIdentifiable orientationIdentity)
            {
                if (orientationIdentity.Id != TrolleyOrientationId)
                {
                    if (undoRecording)
                    {
                        undoStack.PushBack("UPDATE " + tableName + " SET TrolleyOrientationId = " + TrolleyOrientationId.ToString() +
                                           " WHERE Id = " + RecordId);
                    }
                    mTrolleyOrientation = value;
                }
                else
                    return;
                TrolleyOrientationId = orientationIdentity.Id;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET TrolleyOrientationId = " + TrolleyOrientationId.ToString() +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The getter fetches by TrolleyId when it is not 0 and caches the result. The setter follows
    /// the Target pattern on the TrolleyId column.
    /// </summary>
    public override Trolley Trolley
    {
        get
        {
            if (mTrolley == null)
            {
                if (TrolleyId != 0)
                {
                    mTrolley = m_Database.Factory.GetTrolley(TrolleyId);
                }
            }

            return mTrolley;
        }
        set
        {
            if (value is IIdentifiable trolleyIdentity)
            {

                if (trolleyIdentity.Id != TrolleyId)
                {
                    if (undoRecording)
                    {
                        undoStack.PushBack("UPDATE " + tableName + " SET TrolleyId = " + TrolleyId.ToString() +
                                           " WHERE Id = " + RecordId);
                    }
                    mTrolley = value;
                }
                else
                    return;
                TrolleyId = trolleyIdentity.Id;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET TrolleyId = " + TrolleyId.ToString() +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The getter only loads when WeatherId is positive, so both 0 and the default -1 return null
    /// without a factory call.
    /// </summary>
    public override Weather Weather
    {
        get
        {
            if (mWeather == null)
            {
                if (WeatherId > 0)
                {
                    mWeather = m_Database.Factory.GetWeather(WeatherId);
                }
            }
            return mWeather;
        }
        set
        {
            // Only DbWeather instances are accepted; any other Weather, even one carrying an id,
            // is ignored.
            if (value is DbWeather dbWeather)
            {
                if (dbWeather.Id != WeatherId)
                {
                    if (undoRecording)
                    {
                        undoStack.PushBack("UPDATE " + tableName + " SET WeatherId = " + WeatherId.ToString() +
                                           " WHERE Id = " + RecordId);
                    }
                    mWeather = value;
                }
                else
                    return;
                WeatherId = dbWeather.Id;

                var command = m_Database.DbManager.Open(true);
                try
                {
                    command.CommandText = "UPDATE " + tableName + " SET WeatherId = " + WeatherId.ToString() +
                                          " WHERE Id = " + RecordId;
                    command.ExecuteNonQuery();
                }
                finally
                {
                    command.Dispose();
                }
                m_Database.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Read-only. Only Init and the reading constructor set the timestamp.
    /// </summary>
    public override DateTime Date => m_Timestamp;
    /// <summary>
    /// Hands over the statements gathered since the previous read and starts a new stack with
    /// nothing pushed, so each read takes ownership of the entries. A second read straight after
    /// the first returns that new stack.
    /// </summary>
    public override IUndoContainer UndoContainer
    {
        get
        {
            var oldStack = undoStack;
            undoStack = new DbUndoStack(m_Database.DbManager);
            return oldStack;
        }
    }

    #endregion

    #region Interface Properties

    /// <summary>
    /// True only once a positive id has been assigned. Both -1 from the defaults and 0 from an
    /// empty id lookup count as not stored.
    /// </summary>
    public bool IsPersisted => RecordId > 0;

    /// <summary>The station id, by which the record data finds the station.</summary>
    public int Weight => StationId;
    #endregion

    #region Static Methods

    /// <summary>
    /// Used by Init's INSERT and by FindById. The instance field tableName holds the same name for
    /// the setters.
    /// </summary>
    public static string GetTableName()
    {
        return "MeasurePoint";
    }

    /// <summary>
    /// Loads one row by primary key and builds a point from it. Ids of 0 or below return null
    /// without opening the database, and an id with no matching row also gives null. On a read
    /// failure, the manager is marked for rollback and closed before the exception is rethrown, and
    /// the finally still disposes the command.
    /// </summary>
    public static DbTopoPointRecord FindById(int id, DatabaseContext db, bool createMode)
    {
        DbTopoPointRecord mObj = null;
        if (id > 0)
        {
            var command = db.DbManager.Open(true);
            try
            {
                // The column order here must match the indexes FromReader reads, from Id at 0 to
                // TrolleyOrientationId at 23.
                command.CommandText = "SELECT Id, StationId, Name, Code, LineName, Timestamp, Deleted, East, North, Elevation, EdmDist, HorCircle, VertCircle, LocalEast, LocalNorth, LocalElevation, DeltaLateral, DeltaElevation, DeltaCant, AlignmentId, WeatherId, TargetId, TrolleyId, TrolleyOrientationId FROM " + GetTableName() + " WHERE Id = " + id.ToString();
                try
                {
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            mObj = FromReader(reader, db, createMode);
                        }
                    }
                }
                catch (Exception)
                {
                    // The rollback flag is set before Close, and throw then rethrows the original
                    // exception.
                    db.DbManager.RollBack = true;
                    db.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                command.Dispose();
            }
            db.DbManager.Close();
        }

        return mObj;
    }

    /// <summary>
    /// Builds a point from the reader's current row, so the caller must already have called Read
    /// and had it return true; a null reader gives null. Values are taken by fixed position. The
    /// timestamp is parsed from its stored text with Convert.ToDateTime, and the deleted flag comes
    /// from an integer in which any nonzero value means true.
    /// </summary>
    public static DbTopoPointRecord FromReader(DbDataReader reader, DatabaseContext db, bool createMode)
    {
        if (reader == null)
            return null;

        return new DbTopoPointRecord(
            reader.GetInt32(0),
            reader.GetInt32(1),
            reader.GetString(2),
            reader.GetString(3),
            reader.GetString(4),
            Convert.ToDateTime(reader.GetString(5)),
            Convert.ToBoolean(reader.GetInt32(6)),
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
            reader.GetInt32(20),
            reader.GetInt32(21),
            reader.GetInt32(22),
            reader.GetInt32(23),
            db);

    }
    #endregion

}
