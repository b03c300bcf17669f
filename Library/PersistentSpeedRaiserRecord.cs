/*
 * Keeps one speed-raiser measurement row in memory and mirrors it to a database table. New rows
 * are written by Init, and existing rows are rebuilt by FromReader. Each property setter compares
 * the new value with the cached field and, only when it differs, issues an UPDATE for that one
 * column. When undo is on, the setter first pushes an UPDATE that restores the old value onto a
 * DbUndoStack. Two booleans share the integer Flags column as bits 0 and 1, kept in step by
 * ComputeFlags, ApplyFlags and UpdateFlags, and every statement opens the context's DbManager,
 * runs, disposes the command and closes the manager.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;

using AlneLor;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Undo.Ado;
using AlneLor.TalvoDor;
using TalvoDor = AlneLor.TalvoDor;

/// <summary>
/// Database-backed SpeedRaiserRecord whose fields act as a cache of one row, identified by Id, so
/// getters never touch the database while setters write through immediately.
/// </summary>
internal class PersistentSpeedRaiserRecord : SpeedRaiserRecord, IIdentifiable
{
    /// <summary>
    /// Every INSERT, UPDATE, SELECT and undo statement in the class is built from this name;
    /// nothing reassigns it after construction.
    /// </summary>
    private string tableName = "d5e99d41cb03e944a45255fc81ee6eb920aa1eda"; // Table Name

    /// <summary>
    /// Supplies the DbManager used to open and close each command and the NumberFormat used to turn
    /// doubles into SQL literals.
    /// </summary>
    private DatabaseContext context;

    /// <summary>
    /// Stays 0 until InitRecord inserts the row or the loading constructor assigns the stored key;
    /// every UPDATE targets the row through this value.
    /// </summary>
    public int Id
    {
        get { return id; }
    }

    /// <summary>
    /// Fixed at construction; when false, undoStack is never created and every push is skipped.
    /// </summary>
    protected bool undoEnabled;
    /// <summary>
    /// Receives, per changed column, an UPDATE that writes back the value held before the change,
    /// so replaying it restores the previous row state.
    /// </summary>
    protected DbUndoStack undoStack;
    private int id;
    /// <summary>
    /// Key of the owning speed raiser, or 0 when none was given; it is written only by the INSERT
    /// and has no setter.
    /// </summary>
    private int speedRaiserRecordId; // SpeedRaiserRecordId
    /// <summary>
    /// Cached copy of the Flags column; bit 0 mirrors pointInReverseVerticalCurve and bit 1 mirrors
    /// pointOnTransitionCurve.
    /// </summary>
    private int flags;
    private double chainage;
    private double globalChainage;
    private SRTrackType trackType;
    private double deltaLateralAbsolute;
    private double deltaLateralChange;
    private double deltaHeightAbsolute;
    private double deltaHeightChange;
    private bool pointInReverseVerticalCurve;
    private bool pointOnTransitionCurve;
    private double deltaCant;
    private double twist;
    private double gauge;
    private int deltaLateralClassAbsolute;
    private int deltaHeightClassAbsolute;
    private int deltaLateralClassChange;
    private int deltaHeightClassChange;
    private int deltaCantClass;
    private int twistClass;
    private int gaugeClass;
    private int speedClass;
    private Side side;

    /// <summary>
    /// Base constructor used by both creation paths; it creates no row, so a record built this way
    /// needs Init or the loading constructor before any setter targets a real Id.
    /// </summary>
    public PersistentSpeedRaiserRecord(bool useUndo, DatabaseContext context)
    {
        // Assigned first because the undo stack below is built from this context's DbManager.
        this.context = context;
        undoEnabled = useUndo;
        if (useUndo)
        {
            // Created only here, so undoStack stays null whenever useUndo is false.
            undoStack = new DbUndoStack(this.context.DbManager);
        }
        // Starts the record with no database identity; the loading constructor overwrites this
        // after chaining here.
        ResetId();
    }

    /// <summary>
    /// Rebuilds a record from values already stored, assigning fields directly so no UPDATE or undo
    /// entry is produced during loading.
    /// </summary>
    public PersistentSpeedRaiserRecord(int id, int speedRaiserRecordId, double chainage, double globalChainage, double deltaLateralAbsolute, double deltaLateralChange, double deltaHeightAbsolute, double deltaHeightChange, double deltaCant, double gauge, double twist
        , int deltaLateralClassAbsolute, int deltaLateralClassChange, int deltaHeightClassAbsolute, int deltaHeightClassChange, int deltaCantClass, int gaugeClass, int twistClass, int speedClass
        , SRTrackType trackType, Side side, int flags, bool useUndo, DatabaseContext context)
        : this(useUndo, context)
    {
        // Overrides the 0 set by ResetId in the chained constructor, binding later setters to the
        // existing row.
        this.id = id;
        this.speedRaiserRecordId = speedRaiserRecordId;
        this.chainage = chainage;
        this.globalChainage = globalChainage;
        this.trackType = trackType;
        this.deltaLateralAbsolute = deltaLateralAbsolute;
        this.deltaLateralChange = deltaLateralChange;
        this.deltaHeightAbsolute = deltaHeightAbsolute;
        this.deltaHeightChange = deltaHeightChange;
        this.deltaCant = deltaCant;
        this.gauge = gauge;
        this.twist = twist;
        this.deltaLateralClassAbsolute = deltaLateralClassAbsolute;
        this.deltaHeightClassAbsolute = deltaHeightClassAbsolute;
        this.deltaLateralClassChange = deltaLateralClassChange;
        this.deltaHeightClassChange = deltaHeightClassChange;
        this.deltaCantClass = deltaCantClass;
        this.gaugeClass = gaugeClass;
        this.twistClass = twistClass;
        this.speedClass = speedClass;
        this.side = side;
        // Decodes the packed bits into the two boolean fields and keeps the raw value as the
        // cached Flags, so no database write happens here.
        ApplyFlags(flags);
    }

    private void ResetId()
    {
        id = 0;
    }

    /// <summary>
    /// Distance along the track for this record; the setter writes the Chainage column.
    /// </summary>
    public override double Chainage
    {
        get => chainage;
        set
        {
            // Doubles are compared through the shared IsEqual helper rather than with !=, and an
            // equal value leaves both database and undo stack untouched.
            if (!TalvoDor.Constants.Values.IsEqual(value, chainage))
            {
                if (undoEnabled)
                {
                    // Must run before the field is assigned, because the text captures the
                    // current, old chainage; moving it after the assignment would record the new
                    // value and make undo a no-op.
                    undoStack.PushBack($"UPDATE {tableName} SET Chainage={chainage.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                chainage = value;

                // The update runs on a command obtained from the manager and is disposed in the
                // finally block; Close follows the try block.
                var ado = context.DbManager.Open(true);

                try
                {
                    // The value is formatted with the context's NumberFormat rather than the
                    // thread culture so the literal has the form the statement expects.
                    ado.CommandText = $"UPDATE {tableName} SET Chainage={chainage.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Same write-through pattern as Chainage, targeting the GlobalChainage column.
    /// </summary>
    public override double GlobalChainage
    {
        get => globalChainage;
        set
        {
            if (!TalvoDor.Constants.Values.IsEqual(value, globalChainage))
            {
                if (undoEnabled)
                {
                    // Pushes the restoring statement for the previous global chainage before the
                    // field changes.
                    undoStack.PushBack($"UPDATE {tableName} SET GlobalChainage={globalChainage.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                globalChainage = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET GlobalChainage={globalChainage.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Enum values are stored as their integer form via Convert.ToInt32, and FromReader converts
    /// them back with Enum.ToObject.
    /// </summary>
    public override SRTrackType TrackType
    {
        get { return trackType; }
        set
        {
            if (value != trackType)
            {
                if (undoEnabled)
                {
                    // Records the old track type as an integer so undo restores exactly the
                    // previous enum member.
                    undoStack.PushBack($"UPDATE {tableName} SET TrackType={Convert.ToInt32(trackType)}" + $" WHERE Id = {id}");
                }
                trackType = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET TrackType={Convert.ToInt32(trackType)}" + $" WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// The value is kept in the side field and persisted to the Side column.
    /// </summary>
    public override Side HRef
    {
        get { return side; }
        set
        {
            // Enum members compare exactly, so the same side passed again causes no write.
            if (value != side)
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET Side={Convert.ToInt32(side)}" + $" WHERE Id = {id}");
                }
                side = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET Side={Convert.ToInt32(side)}" + $" WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the DeltaLateralAbsolute column, following the same check, undo and
    /// update order as Chainage.
    /// </summary>
    public override double DeltaLateralAbsolute
    {
        get { return deltaLateralAbsolute; }
        set
        {
            if (!TalvoDor.Constants.Values.IsEqual(value, deltaLateralAbsolute))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET DeltaLateralAbsolute={deltaLateralAbsolute.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                deltaLateralAbsolute = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET DeltaLateralAbsolute={deltaLateralAbsolute.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the DeltaLateralChange column.
    /// </summary>
    public override double DeltaLateralChange
    {
        get { return deltaLateralChange; }
        set
        {
            if (!TalvoDor.Constants.Values.IsEqual(value, deltaLateralChange))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET DeltaLateralChange={deltaLateralChange.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                deltaLateralChange = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET DeltaLateralChange={deltaLateralChange.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the DeltaHeightAbsolute column.
    /// </summary>
    public override double DeltaHeightAbsolute
    {
        get { return deltaHeightAbsolute; }
        set
        {
            if (!TalvoDor.Constants.Values.IsEqual(value, deltaHeightAbsolute))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET DeltaHeightAbsolute={deltaHeightAbsolute.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                deltaHeightAbsolute = value;

                var ado = context.DbManager.Open(true);

                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET DeltaHeightAbsolute={deltaHeightAbsolute.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the DeltaHeightChange column.
    /// </summary>
    public override double DeltaHeightChange
    {
        get { return deltaHeightChange; }
        set
        {
            if (!TalvoDor.Constants.Values.IsEqual(value, deltaHeightChange))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET DeltaHeightChange={deltaHeightChange.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                deltaHeightChange = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET DeltaHeightChange={deltaHeightChange.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Has no column of its own; a change is persisted by rebuilding the whole Flags integer.
    /// </summary>
    public override bool PointInReverseVerticalCurve
    {
        get { return pointInReverseVerticalCurve; }
        set
        {
            if (pointInReverseVerticalCurve != value)
            {
                // The field must change before ComputeFlags runs, since ComputeFlags reads the
                // fields to build the new integer; UpdateFlags then pushes undo and writes.
                pointInReverseVerticalCurve = value;
                // Example: with pointOnTransitionCurve true and this set to true, ComputeFlags
                // returns 3, while cached flags of 2 make UpdateFlags write 3 and push an undo of
                // 2.
                UpdateFlags(ComputeFlags());
            }
        }
    }

    /// <summary>
    /// Stored as bit 1 of Flags, persisted through UpdateFlags in the same way as
    /// PointInReverseVerticalCurve.
    /// </summary>
    public override bool PointOnTransitionCurve
    {
        get { return pointOnTransitionCurve; }
        set
        {
            if (pointOnTransitionCurve != value)
            {
                pointOnTransitionCurve = value;
                UpdateFlags(ComputeFlags());
            }
        }
    }

    /// <summary>
    /// The property name and the column name differ: this value is stored in the Cant column,
    /// matching the Cant entry in GetSqlPrefix.
    /// </summary>
    public override double DeltaCant
    {
        get { return deltaCant; }
        set
        {
            if (!TalvoDor.Constants.Values.IsEqual(value, deltaCant))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET Cant={deltaCant.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                deltaCant = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET Cant={deltaCant.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the Twist column.
    /// </summary>
    public override double Twist
    {
        get { return twist; }
        set
        {
            if (!TalvoDor.Constants.Values.IsEqual(value, twist))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET Twist={twist.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                twist = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET Twist={twist.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the Gauge column.
    /// </summary>
    public override double Gauge
    {
        get { return gauge; }
        set
        {
            if (!TalvoDor.Constants.Values.IsEqual(value, gauge))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET Gauge={gauge.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                gauge = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET Gauge={gauge.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Integer class values use exact != comparison instead of IsEqual, so only a different class
    /// number triggers a write.
    /// </summary>
    public override int DeltaLateralClassAbsolute
    {
        get { return deltaLateralClassAbsolute; }
        set
        {
            if (value != deltaLateralClassAbsolute)
            {
                if (undoEnabled)
                {
                    // The old integer class is captured before assignment so undo can restore it.
                    undoStack.PushBack($"UPDATE {tableName} SET DeltaLateralClassAbsolute={deltaLateralClassAbsolute.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                deltaLateralClassAbsolute = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET DeltaLateralClassAbsolute={deltaLateralClassAbsolute.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the DeltaHeightClassAbsolute column.
    /// </summary>
    public override int DeltaHeightClassAbsolute
    {
        get { return deltaHeightClassAbsolute; }
        set
        {
            if (value != deltaHeightClassAbsolute)
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET DeltaHeightClassAbsolute={deltaHeightClassAbsolute.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                deltaHeightClassAbsolute = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET DeltaHeightClassAbsolute={deltaHeightClassAbsolute.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the DeltaLateralClassChange column.
    /// </summary>
    public override int DeltaLateralClassChange
    {
        get { return deltaLateralClassChange; }
        set
        {
            if (value != deltaLateralClassChange)
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET DeltaLateralClassChange={deltaLateralClassChange.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                deltaLateralClassChange = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET DeltaLateralClassChange={deltaLateralClassChange.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the DeltaHeightClassChange column.
    /// </summary>
    public override int DeltaHeightClassChange
    {
        get { return deltaHeightClassChange; }
        set
        {
            if (value != deltaHeightClassChange)
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET DeltaHeightClassChange={deltaHeightClassChange.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                deltaHeightClassChange = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET DeltaHeightClassChange={deltaHeightClassChange.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the DeltaCantClass column.
    /// </summary>
    public override int DeltaCantClass
    {
        get { return deltaCantClass; }
        set
        {
            if (value != deltaCantClass)
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET DeltaCantClass={deltaCantClass.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                deltaCantClass = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET DeltaCantClass={deltaCantClass.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the TwistClass column.
    /// </summary>
    public override int TwistClass
    {
        get { return twistClass; }
        set
        {
            if (value != twistClass)
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET TwistClass={twistClass.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                twistClass = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET TwistClass={twistClass.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the GaugeClass column.
    /// </summary>
    public override int GaugeClass
    {
        get { return gaugeClass; }
        set
        {
            if (value != gaugeClass)
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET GaugeClass={gaugeClass.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                gaugeClass = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET GaugeClass={gaugeClass.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Write-through setter for the SpeedClass column.
    /// </summary>
    public override int SpeedClass
    {
        get { return speedClass; }
        set
        {
            if (value != speedClass)
            {
                if (undoEnabled)
                {
                    undoStack.PushBack($"UPDATE {tableName} SET SpeedClass={speedClass.ToString(context.NumberFormat)} WHERE Id = {id}");
                }
                speedClass = value;
                var ado = context.DbManager.Open(true);
                try
                {
                    ado.CommandText = $"UPDATE {tableName} SET SpeedClass={speedClass.ToString(context.NumberFormat)} WHERE Id = {id}";
                    ado.ExecuteNonQuery();
                }
                finally
                {
                    ado.Dispose();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Used only during loading: it sets the two booleans from bits 0 and 1 without any database
    /// write. Example: a stored value of 2 gives false for the reverse vertical curve and true for
    /// the transition curve.
    /// </summary>
    private void ApplyFlags(int flagValue)
    {
        pointInReverseVerticalCurve = IsFlagSet(flagValue, 0);
        pointOnTransitionCurve = IsFlagSet(flagValue, 1);
        // Keeps the raw value, including any bits above 1, as the cached Flags that UpdateFlags
        // compares against later.
        flags = flagValue;
    }

    /// <summary>
    /// Entry point for creating a new stored row; it forwards every argument unchanged to
    /// InitRecord, which does the insert.
    /// </summary>
    public override void Init
        (SpeedRaiser speedRaiser, double chainage, double globalChainage, SRTrackType trackType, double deltaLateralAbsolute, double deltaLateralChange, double deltaHeightAbsolute, double deltaHeightChange, double deltaCant, double gauge, double twist
        , int deltaLateralClassAbsolute, int deltaLateralClassChange, int deltaHeightClassAbsolute, int deltaHeightClassChange, int deltaCantClass, int gaugeClass, int twistClass, int speedClass
        , bool pointInReverseVerticalCurve, bool pointOnTransitionCurve, Side side)
    {
        InitRecord(speedRaiser, chainage, globalChainage, trackType, deltaLateralAbsolute, deltaLateralChange, deltaHeightAbsolute, deltaHeightChange, deltaCant, gauge, twist, deltaLateralClassAbsolute, deltaLateralClassChange, deltaHeightClassAbsolute, deltaHeightClassChange, deltaCantClass, gaugeClass, twistClass, speedClass, pointInReverseVerticalCurve, pointOnTransitionCurve, side);
    }

    /// <summary>
    /// Fills all fields from the arguments, inserts one row with them and takes the new key as this
    /// record's Id; no undo entry is pushed for the insert.
    /// </summary>
    private void InitRecord(SpeedRaiser speedRaiser, double chainage, double globalChainage, SRTrackType trackType, double deltaLateralAbsolute, double deltaLateralChange, double deltaHeightAbsolute, double deltaHeightChange, double deltaCant, double gauge, double twist
        , int deltaLateralClassAbsolute, int deltaLateralClassChange, int deltaHeightClassAbsolute, int deltaHeightClassChange, int deltaCantClass, int gaugeClass, int twistClass, int speedClass
        , bool pointInReverseVerticalCurve, bool pointOnTransitionCurve, Side side)
    {
        // A speed raiser that does not expose an Id leaves the foreign key at 0.
        IIdentifiable tempRecord = speedRaiser as IIdentifiable;
        speedRaiserRecordId = 0; // 0 is the 'NULL' equivalent because we use auto-increment
        if (tempRecord != null)
        {
            speedRaiserRecordId = tempRecord.Id;
        }

        this.chainage = chainage;
        this.globalChainage = globalChainage;
        this.trackType = trackType;
        this.deltaLateralAbsolute = deltaLateralAbsolute;
        this.deltaLateralChange = deltaLateralChange;
        this.deltaHeightAbsolute = deltaHeightAbsolute;
        this.deltaHeightChange = deltaHeightChange;
        this.deltaCant = deltaCant;
        this.twist = twist;
        this.gauge = gauge;
        this.deltaLateralClassAbsolute = deltaLateralClassAbsolute;
        this.deltaHeightClassAbsolute = deltaHeightClassAbsolute;
        this.deltaLateralClassChange = deltaLateralClassChange;
        this.deltaHeightClassChange = deltaHeightClassChange;
        this.deltaCantClass = deltaCantClass;
        this.twistClass = twistClass;
        this.gaugeClass = gaugeClass;
        this.speedClass = speedClass;
        this.side = side;
        this.pointInReverseVerticalCurve = pointInReverseVerticalCurve;
        this.pointOnTransitionCurve = pointOnTransitionCurve;
        // next update the values that are stored as flags
        flags = ComputeFlags();

        var ado = context.DbManager.Open(true);
        try
        {
            // The column list comes from GetSqlPrefix and the VALUES list must follow that same
            // order, with the Cant, Gauge and Twist values in that sequence.
            ado.CommandText =
            "INSERT INTO " + tableName + " (" + GetSqlPrefix() +
            $") VALUES ({speedRaiserRecordId},{this.chainage.ToString(context.NumberFormat)},{this.globalChainage.ToString(context.NumberFormat)},{this.deltaLateralAbsolute.ToString(context.NumberFormat)},{this.deltaLateralChange.ToString(context.NumberFormat)}," +
            $"{this.deltaHeightAbsolute.ToString(context.NumberFormat)},{this.deltaHeightChange.ToString(context.NumberFormat)},{this.deltaCant.ToString(context.NumberFormat)},{this.gauge.ToString(context.NumberFormat)},{this.twist.ToString(context.NumberFormat)}," +
            $"{this.deltaLateralClassAbsolute},{this.deltaLateralClassChange},{this.deltaHeightClassAbsolute},{this.deltaHeightClassChange},{this.deltaCantClass},{this.gaugeClass.ToString(context.NumberFormat)},{this.twistClass},{this.speedClass},{Convert.ToInt32(this.trackType)},{Convert.ToInt32(this.side)},{flags})";

            ado.ExecuteNonQuery();
            // The new key is read back on the same command as the largest Id in the table, right
            // after the insert.
            ado.CommandText = $"SELECT MAX(Id) FROM {tableName}";
            // ExecuteScalar returns an object, so Convert.ToInt32 turns it into the int key.
            id = Convert.ToInt32(ado.ExecuteScalar());
        }
        finally
        {
            ado.Dispose();
        }
        context.DbManager.Close();
    }

    /// <summary>
    /// Writes the packed boolean flags only when the recomputed value differs from the cached one,
    /// with the same undo-then-update order as the column setters.
    /// </summary>
    private void UpdateFlags(int newFlags)
    {
        // ComputeFlags yields only bits 0 and 1, so cached flags carrying higher bits, such as 5,
        // count as different from the recomputed 1 and are overwritten with it.
        if (newFlags != flags)
        {
            if (undoEnabled)
            {
                // Captures the old integer before flags is reassigned, so undo restores the
                // previous bit pattern.
                undoStack.PushBack($"UPDATE {tableName} SET Flags = {flags}" + $" WHERE Id = {id}");
            }
            flags = newFlags;

            var ado = context.DbManager.Open(true);
            try
            {
                ado.CommandText = $"UPDATE {tableName} SET Flags = {flags}" + $" WHERE Id = {id}";
                ado.ExecuteNonQuery();
            }
            finally
            {
                ado.Dispose();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// Tests one bit, for example position 1 against value 3 gives 3 &amp; 2, which is nonzero, so
    /// true.
    /// </summary>
    private bool IsFlagSet(int flagValue, int position)
    {
        return (flagValue & (1 << position)) != 0;
    }

    /// <summary>
    /// Starts from zero and sets only bits 0 and 1 from the two boolean fields, for example both
    /// false gives 0 and both true gives 3.
    /// </summary>
    private int ComputeFlags()
    {
        int result = 0;
        SetFlag(ref result, pointInReverseVerticalCurve, 0);
        SetFlag(ref result, pointOnTransitionCurve, 1);
        return result;
    }

    /// <summary>
    /// Sets the bit when flag is true and clears it otherwise, so the result does not depend on
    /// what the bit held before.
    /// </summary>
    private void SetFlag(ref int flagValue, bool flag, int position)
    {
        if (flag)
        {
            flagValue |= (1 << position);
            return;
        }
        flagValue &= ~(1 << position);
    }

    /// <summary>
    /// Column list for the INSERT, starting at SpeedRaiserRecordId and leaving Id to the database;
    /// FromReader expects a reader with Id at index 0 followed by these columns in this order at 1
    /// to 21.
    /// </summary>
    public static string GetSqlPrefix()
    {
        return "SpeedRaiserRecordId" + ",Chainage" +
            ",GlobalChainage" + ",DeltaLateralAbsolute" + ",DeltaLateralChange" + ",DeltaHeightAbsolute" + ",DeltaHeightChange" + ",Cant" +
            ",Gauge" + ",Twist" + ",DeltaLateralClassAbsolute" + ",DeltaLateralClassChange"
            + ",DeltaHeightClassAbsolute" + ",DeltaHeightClassChange" + ",DeltaCantClass" + ",GaugeClass"
            + ",TwistClass" + ",SpeedClass"
            + ",TrackType" + ",Side"
            + ",Flags";
    }

    /// <summary>
    /// Builds a record from the current reader row; a null reader returns null instead of throwing.
    /// </summary>
    internal static PersistentSpeedRaiserRecord FromReader(DbDataReader reader, DatabaseContext context, bool useUndo)
    {
        if (reader != null)
        {
            // Reads the integer enum values first so they can be passed as typed arguments; index
            // 19 is TrackType and index 20 is Side, matching GetSqlPrefix shifted by one for Id.
            var trackType = (SRTrackType)Enum.ToObject(typeof(SRTrackType), reader.GetInt32(19));
            var side = (Side)Enum.ToObject(typeof(Side), reader.GetInt32(20));
            // Arguments follow the loading constructor's parameter order, which matches the reader
            // columns: Id, SpeedRaiserRecordId, Chainage, GlobalChainage, the four delta values,
            // Cant, Gauge, Twist, then the eight class columns and, at index 21, Flags.
            PersistentSpeedRaiserRecord result = new PersistentSpeedRaiserRecord(
                reader.GetInt32(0),
                reader.GetInt32(1),
                reader.GetDouble(2),
                reader.GetDouble(3),
                reader.GetDouble(4),
                reader.GetDouble(5),
                reader.GetDouble(6),
                reader.GetDouble(7),
                reader.GetDouble(8),
                reader.GetDouble(9),
                reader.GetDouble(10),
                reader.GetInt32(11),
                reader.GetInt32(12),
                reader.GetInt32(13),
                reader.GetInt32(14),
                reader.GetInt32(15),
                reader.GetInt32(16),
                reader.GetInt32(17),
                reader.GetInt32(18),
                trackType,
                side,
                reader.GetInt32(21),
                useUndo,
                context
                );
            return result;
        }
        return null;
    }
}
