/*
 * Keeps one backsight observation in step with one row of the BackSight table in a SQLite
 * database. Each settable property compares the new value with the cached one and, on a change,
 * pushes an undo statement that restores the old value when undo is enabled. It then updates the
 * field and writes an UPDATE for that column, keyed by rowid. Records come from LoadById, which
 * passes a row to FromDataReader and the full constructor, or from Init and Clone, which insert a
 * new row through InsertNew and read back its rowid. Every database access opens a command from
 * the context's DbManager and calls Close afterwards, and UndoContainer hands over the collected
 * undo statements.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Conversions;
using AlneLor.Data.Cylenix;
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;
using AlneLor.TalvoDor.Constants;
using AlneLor.Undo;

#pragma warning disable 1591

/// <summary>
/// Database-backed BackSight: the inherited members are served from fields that mirror one row, and
/// the IPointWeight Weight reports the station id of that row.
/// </summary>
internal class
    BackSightRecord : BackSight, IPointWeight
{
    /// <summary>
    /// Table named by the setters, by Delete and by the last_insert_rowid query; GetTableName
    /// returns the same name for the insert and for loading.
    /// </summary>
    private string TableName = "BackSight";

    /// <summary>
    /// Builds an empty record bound to a context. Initialize runs first and touches only fields, so
    /// it needs no context. Undo is on from the start, with a stack bound to the context's
    /// DbManager. No row exists yet, so mId stays -1 and IsStored is false until InsertNew runs.
    /// </summary>
    public BackSightRecord(DatabaseContext inDataAccess)
    {
        Initialize();

        databaseContext = inDataAccess;
        UndoEnabled = true;
        UndoStack = new DbUndoStack(databaseContext.DbManager);
    }

#region constructors

    /// <summary>
    /// Rebuilds a record from stored column values without writing anything. The chained
    /// constructor sets defaults and the undo stack, then each field is assigned directly,
    /// bypassing the setters, so no UPDATE runs and nothing is pushed on the undo stack.
    /// </summary>
    public BackSightRecord(
        int inId,
        string inName,
        DateTime inDate,
        int inStationId,
        int inTargetId,
        int inWeatherId,
        double inHorCircle,
        double inVertCircle,
        double inEdmDist,
        int inFace,
        int inDimension,
        int inEnabled,
        double inEast,
        double inNorth,
        double inElevation,
        double inLocalEast,
        double inLocalNorth,
        double inLocalElevation,
        double inGauge,
        double inAlpha,
        DatabaseContext inDataAccess) : this(inDataAccess)
    {
        mId = inId;
        // The stored name goes through CreateValidPointName again, so the in-memory name is what
        // that check makes of the column value.
        PointName = DataChecker.CreateValidPointName(inName);
        MeasuredAt = inDate;
        mStationId = inStationId;
        FaceValue = inFace;
        HorCircleValue = inHorCircle;
        VertCircleValue = inVertCircle;
        EdmDistValue = inEdmDist;
        DimensionValue = inDimension;
        EastValue = inEast;
        mNorth = inNorth;
        ElevationValue = inElevation;
        LocalEastValue = inLocalEast;
        LocalNorthValue = inLocalNorth;
        LocalElevationValue = inLocalElevation;
        GaugeValue = inGauge;
        AlphaValue = inAlpha;
        mTargetId = inTargetId;
        mWeatherId = inWeatherId;

        // Runs last so that both the full integer and its bit 0 come from the stored value; for
        // example, 6 keeps mEnabled_i at 6 with IsEnabled false.
        SetEnabled(inEnabled);
    }

    /// <summary>
    /// Sets every field to a fixed start value. Ids of -1 keep IsStored false, the cached target
    /// and weather are cleared, and IsEnabled starts true while mEnabled_i keeps its default of 0.
    /// </summary>
    private void Initialize()
    {
        mId = -1;
        mTargetId = -1;
        mWeatherId = -1;
        PointName = "";

        DimensionValue = Int32.MaxValue;
        FaceValue = Int32.MaxValue;

        IsEnabled = true;
        EastValue = 100000000.0;
        mNorth = 100000000.0;
        ElevationValue = 100000000.0;
        VertCircleValue = 100000000.0;
        HorCircleValue = 100000000.0;
        EdmDistValue = 100000000.0;

        MeasuredAt = TimestampConverter.DefaultDateTime;

        LocalEastValue = 100000000.0;
        LocalNorthValue = 100000000.0;
        LocalElevationValue = 100000000.0;
        GaugeValue = 100000000.0;
        AlphaValue = 100000000.0;
        mTarget = null;
        mWeather = null;
    }

#endregion

#region properties

    /// <summary> Name of point</summary>
    public override string Name
    {
        get => PointName;
        set
        {
            // The comparison uses the raw value before validation, so a value that only equals the
            // current name after CreateValidPointName still runs the update and pushes an undo
            // entry.
            if (value == PointName)
            {
                return;
            }

            // The undo entry is built before PointName changes, because it captures the old name
            // as its @Name parameter, so the pushed statement sets the column back to that name.
            if (UndoEnabled)
            {
                var p = new SQLiteParameter(
                    "@Name",
                    PointName);

                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET Name=@Name WHERE rowid=" + mId,
                    p);
            }

            // Validation happens here, so the column and PointName both hold the validated form of
            // the value.
            PointName = DataChecker.CreateValidPointName(value);
            // Open(true) gives a command on the shared manager; Close is called after the using
            // block, as in every other database access of this class.
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText = "UPDATE " + TableName + " SET Name=@Name WHERE rowid=" + mId;
                c.Parameters.Add(
                    new SQLiteParameter(
                        "@Name",
                        PointName));
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Date of creation </summary>
    public override DateTime Date => MeasuredAt;

    /// <summary> Face </summary>
    public override int Face
    {
        get => FaceValue;
        set
        {
            if (value == FaceValue)
            {
                return;
            }

            // The old FaceValue is concatenated into the undo SQL before the field is overwritten;
            // swapping these two steps would make the undo statement write the new value.
            if (UndoEnabled)
            {
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET Face=" + FaceValue + " WHERE rowid=" + mId);
            }

            FaceValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText = "UPDATE " + TableName + " SET Face=" + FaceValue + " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> EDM dimension </summary>
    public override int Dimension
    {
        get => DimensionValue;
        set
        {
            // Same guard as Face: an unchanged dimension causes neither an UPDATE nor an undo
            // entry.
            if (value == DimensionValue)
            {
                return;
            }

            if (UndoEnabled)
            {
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET Dimension=" + DimensionValue + " WHERE rowid=" + mId);
            }

            DimensionValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText = "UPDATE " + TableName + " SET Dimension=" + DimensionValue + " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Enabled </summary>
    public override bool Enabled
    {
        get => IsEnabled;
        set
        {
            if (value == IsEnabled)
            {
                return;
            }

            // Only the lowest bit of the stored Enabled value is set or cleared. The other bits
            // loaded from the row are kept, because GetEnabled starts from the stored value. For
            // example, a loaded value of 6 with Enabled set to true becomes 7.
            IsEnabled = value;
            // Going through Enabled_i rather than mEnabled_i makes its setter do the undo push and
            // the UPDATE; this setter writes nothing itself.
            Enabled_i = GetEnabled();
        }
    }

    /// <summary> Easting </summary>
    public override double East
    {
        get => EastValue;
        set
        {
            // Values.IsEqual decides when two doubles count as the same; an equal value leaves the
            // row and the undo stack untouched.
            if (Values.IsEqual(value, EastValue))
            {
                return;
            }

            if (UndoEnabled)
            {
                // Doubles are written with databaseContext.NumberFormat so that the decimal separator
                // in the SQL text does not depend on the current culture.
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET East=" + EastValue.ToString(
                        databaseContext.NumberFormat) + " WHERE rowid=" +
                    mId);
            }

            EastValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText =
                    "UPDATE " + TableName + " SET East=" + EastValue.ToString(databaseContext.NumberFormat) +
                    " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Northing </summary>
    public override double North
    {
        get => mNorth;
        set
        {
            // Same order as East: the undo statement holding the old mNorth text is pushed before
            // the field and the row change.
            if (Values.IsEqual(value, mNorth))
            {
                return;
            }

            if (UndoEnabled)
            {
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET North=" + mNorth.ToString(
                        databaseContext.NumberFormat) + " WHERE rowid=" +
                    mId);
            }

            mNorth = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText =
                    "UPDATE " + TableName + " SET North=" + mNorth.ToString(databaseContext.NumberFormat) +
                    " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Elevation </summary>
    public override double Elevation
    {
        get => ElevationValue;
        set
        {
            if (Values.IsEqual(value, ElevationValue))
            {
                return;
            }

            // The undo statement is complete SQL with the old elevation as text, so it does not
            // depend on this object's state when it is run later.
            if (UndoEnabled)
            {
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET Elevation=" + ElevationValue.ToString(
                        databaseContext.NumberFormat) + " WHERE rowid=" +
                    mId);
            }

            ElevationValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText =
                    "UPDATE " + TableName + " SET Elevation=" + ElevationValue.ToString(databaseContext.NumberFormat) +
                    " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Horizontal reading of total station </summary>
    public override double HorCircle
    {
        get => HorCircleValue;
        set
        {
            if (Values.IsEqual(value, HorCircleValue))
            {
                return;
            }

            if (UndoEnabled)
            {
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET HorCircle=" + HorCircleValue.ToString(
                        databaseContext.NumberFormat) + " WHERE rowid=" +
                    mId);
            }

            HorCircleValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                // The new value is formatted with the same NumberFormat as the undo value, so both
                // statements use one decimal separator.
                c.CommandText =
                    "UPDATE " + TableName + " SET HorCircle=" +
                    HorCircleValue.ToString(databaseContext.NumberFormat) +
                    " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Vertical reading of total station </summary>
    public override double VertCircle
    {
        get => VertCircleValue;
        set
        {
            if (Values.IsEqual(value, VertCircleValue))
            {
                return;
            }

            // Skipped when UndoEnabled is false; the field and row still change, but no restoring
            // statement is kept.
            if (UndoEnabled)
            {
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET VertCircle=" + VertCircleValue.ToString(
                        databaseContext.NumberFormat) + " WHERE rowid=" +
                    mId);
            }

            VertCircleValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText =
                    "UPDATE " + TableName + " SET VertCircle=" +
                    VertCircleValue.ToString(databaseContext.NumberFormat) +
                    " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Distance from station point to target</summary>
    public override double EdmDist
    {
        get => EdmDistValue;
        set
        {
            if (Values.IsEqual(value, EdmDistValue))
            {
                return;
            }

            // As for the other measurements, the distance is compared, pushed for undo, stored in
            // the field and then written, in that order.
            if (UndoEnabled)
            {
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET EdmDist=" + EdmDistValue.ToString(
                        databaseContext.NumberFormat) + " WHERE rowid=" +
                    mId);
            }

            EdmDistValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText =
                    "UPDATE " + TableName + " SET EdmDist=" +
                    EdmDistValue.ToString(databaseContext.NumberFormat) +
                    " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Local easting</summary>
    public override double LocalEast
    {
        get => LocalEastValue;
        set
        {
            if (Values.IsEqual(value, LocalEastValue))
            {
                return;
            }

            // The undo statement names the row through mId, so it targets the same row even if
            // this object's fields change later.
            if (UndoEnabled)
            {
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET LocalEast=" + LocalEastValue.ToString(
                        databaseContext.NumberFormat) + " WHERE rowid=" +
                    mId);
            }

            LocalEastValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText =
                    "UPDATE " + TableName + " SET LocalEast=" +
                    LocalEastValue.ToString(databaseContext.NumberFormat) +
                    " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Local northing</summary>
    public override double LocalNorth
    {
        get => LocalNorthValue;
        set
        {
            if (Values.IsEqual(value, LocalNorthValue))
            {
                return;
            }

            if (UndoEnabled)
            {
                // SQLite matches column names without regard to case, so localnorth names the
                // LocalNorth column.
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET localnorth=" + LocalNorthValue.ToString(
                        databaseContext.NumberFormat) + " WHERE rowid=" +
                    mId);
            }

            LocalNorthValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText =
                    "UPDATE " + TableName + " SET localnorth=" +
                    LocalNorthValue.ToString(databaseContext.NumberFormat) +
                    " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Local height</summary>
    public override double LocalElevation
    {
        get => LocalElevationValue;
        set
        {
            if (Values.IsEqual(value, LocalElevationValue))
            {
                return;
            }

            if (UndoEnabled)
            {
                // Localelevation names the LocalElevation column for the same reason: SQLite
                // column names ignore case.
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET Localelevation=" + LocalElevationValue.ToString(
                        databaseContext.NumberFormat) + " WHERE rowid=" +
                    mId);
            }

            LocalElevationValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText =
                    "UPDATE " + TableName + " SET Localelevation=" +
                    LocalElevationValue.ToString(databaseContext.NumberFormat) +
                    " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

#endregion

    /// <summary> Delete backsight </summary>
    public override void Delete()
    {
        // Removes only the row. mId and the fields keep their values, so IsStored still reports
        // true afterwards, and no undo entry is pushed.
        using (var c = databaseContext.DbManager.Open(true))
        {
            c.CommandText = "DELETE FROM " + TableName + " WHERE rowid=" + mId + ";";
            c.ExecuteNonQuery();
        }

        databaseContext.DbManager.Close();
    }

    /// <summary> Weather </summary>
    public override Weather Weather
    {
        get
        {
            // Looked up once and cached. Ids of 0 or below, including the -1 and 0 start values,
            // give null without a query.
            if (mWeather == null && mWeatherId > 0)
            {
                mWeather = databaseContext.Factory.GetWeather(mWeatherId);
            }

            return mWeather;
        }
        set
        {
            // A null value, or one that is not IIdentifiable, fails the pattern and is ignored, so
            // this setter cannot clear the weather.
            if (value is IIdentifiable v)
            {
                // Only a change of id counts; assigning another object with the same id keeps the
                // cached object.
                if (v.Id != mWeatherId)
                {
                    if (UndoEnabled)
                    {
                        UndoStack.PushBack(
                            "UPDATE " + TableName + " SET WeatherId=" + mWeatherId + " WHERE rowid=" + mId);
                    }

                    mWeatherId = v.Id;

                    mWeather = value;

                    using (var c = databaseContext.DbManager.Open(true))
                    {
                        c.CommandText = "UPDATE " + TableName + " SET WeatherId=" + mWeatherId + " WHERE rowid=" + mId;
                        c.ExecuteNonQuery();
                    }

                    databaseContext.DbManager.Close();
                }
            }
        }
    }

    /// <summary> Target</summary>
    public override Target Target
    {
        get
        {
            // Looked up when the cache is empty and the id is not 0, so the -1 start value also
            // reaches Factory.GetTarget.
            if (mTarget == null && mTargetId != 0)
            {
                mTarget = databaseContext.Factory.GetTarget(mTargetId);
            }

            return mTarget;
        }
        set
        {
            // As with Weather, a null or non-IIdentifiable target leaves id, cache and row as they
            // are.
            if (value is IIdentifiable v)
            {
                if (v.Id != mTargetId)
                {
                    if (UndoEnabled)
                    {
                        UndoStack.PushBack(
                            "UPDATE " + TableName + " SET TargetId=" + mTargetId + " WHERE rowid=" + mId);
                    }

                    mTargetId = v.Id;

                    mTarget = value;

                    using (var c = databaseContext.DbManager.Open(true))
                    {
                        c.CommandText = "UPDATE " + TableName + " SET TargetId=" + mTargetId + " WHERE rowid=" + mId;
                        c.ExecuteNonQuery();
                    }

                    databaseContext.DbManager.Close();
                }
            }
        }
    }

    /// <summary> Initialise from arguments </summary>
    /// <param name="a">Object name </param>
    /// <param name="b">Date</param>
    /// <param name="j">Station</param>
    /// <param name="n">Target</param>
    /// <param name="p">Weather</param>
    /// <param name="s">Face</param>
    /// <param name="t">Horizontal angle</param>
    /// <param name="v">Vertical angle</param>
    /// <param name="x">Slope distance</param>
    /// <param name="y">Distance meter dim2</param>
    /// <param name="z">Enabled yes | no</param>
    /// <param name="as">East coordinate</param>
    /// <param name="by">North coordinate</param>
    /// <param name="ci">Elevation coordinate</param>
    /// <param name="df">Local east</param>
    /// <param name="dl">Local north</param>
    /// <param name="do">Local elevation</param>
    /// <param name="dq">Gauge</param>
    /// <param name="dt">Alpha</param>
    public override void Init(
        string a,
        DateTime b,
        BasicStationSetup j,
        Target n,
        Weather p,
        int s,
        double t,
        double v,
        double x,
        int y,
        bool z,
        double @as,
        double by,
        double ci,
        double df,
        double dl,
        double @do,
        double dq,
        double dt)
    {
        // The ids are reset to 0 before the arguments are read, so a missing or non-IIdentifiable
        // target or weather is stored as 0.
        mTargetId = 0;
        mWeatherId = 0;
        mStationId = 0;

        if (n is IIdentifiable t1)
        {
            mTargetId = t1.Id;
        }

        if (p is IIdentifiable w1)
        {
            mWeatherId = w1.Id;
        }

        var v2 = j as IIdentifiable;

        // The station id is read only when a station is given; otherwise 0 goes into the row.
        if (j != null)
        {
            mStationId = v2.Id;
        }

        // InsertNew does not assign mStationId, mTargetId or mWeatherId, so the assignments above
        // are what keep the in-memory ids matching the inserted row.
        InsertNew(a, b, mStationId, mTargetId, mWeatherId, s, t, v, x, y, z, @as, by, ci, df, dl, @do, dq, dt);
    }

    /// <summary> Initialise parameters </summary>
    /// <param name="inName">Name</param>
    /// <param name="inDate">Date</param>
    /// <param name="inStationId">Id of station</param>
    /// <param name="inTargetId">Id of target</param>
    /// <param name="inWeatherId">Id of weather</param>
    /// <param name="inFace">Face</param>
    /// <param name="inHorCircle">Totalstation horizontal angle</param>
    /// <param name="inVertCircle">Totalstation vertical angle</param>
    /// <param name="inEdmDist">Edm dimension2</param>
    /// <param name="inDimension">Edm dimension</param>
    /// <param name="inEnabled">Enabled</param>
    /// <param name="inEast">East</param>
    /// <param name="inNorth">North</param>
    /// <param name="inElevation">Elevation</param>
    /// <param name="inLocalEast">Local east</param>
    /// <param name="inLocalNorth">Local north</param>
    /// <param name="inLocalElevation">Local elevation</param>
    /// <param name="inGauge">Gauge</param>
    /// <param name="inAlpha">Alpha</param>
    private void
        InsertNew(
            string inName,
            DateTime inDate,
            int inStationId,
            int inTargetId,
            int inWeatherId,
            int inFace,
            double inHorCircle,
            double inVertCircle,
            double inEdmDist,
            int inDimension,
            bool inEnabled,
            double inEast,
            double inNorth,
            double inElevation,
            double inLocalEast,
            double inLocalNorth,
            double inLocalElevation,
            double inGauge,
            double inAlpha)
    {
        // The name is validated before the insert, so the row and PointName agree.
        PointName = DataChecker.CreateValidPointName(inName);
        DbCommand c;
        using (c = databaseContext.DbManager.Open(true))
        {
            // The converted date d is concatenated directly into the SQL text; only the name is
            // bound as a parameter.
            var d = TimestampConverter.ToDB(inDate);

            // The column list follows the order of the constructor parameters and of the
            // FromDataReader indices 1 to 19, and the values below follow it as well.
            c.CommandText =
                "INSERT INTO " +
                GetTableName() +
                "([Name],[Date],[StationId],[TargetId],[WeatherId],[HorCircle],[VertCircle],[EdmDist],[Face],[Dimension],[Enabled],[East],[North],[Elevation],[LocalEast],[LocalNorth],[LocalElevation],[Gauge],[Alpha]) VALUES("
                +
                "@Name," +
                d + "," +
                inStationId + "," +
                inTargetId + "," +
                inWeatherId + "," +
                inHorCircle.ToString(databaseContext.NumberFormat) + "," +
                inVertCircle.ToString(databaseContext.NumberFormat) + "," +
                inEdmDist.ToString(databaseContext.NumberFormat) + "," +
                inFace + "," +
                inDimension + "," +
                Convert.ToInt32(inEnabled) + "," +
                inEast.ToString(databaseContext.NumberFormat) + "," +
                inNorth.ToString(databaseContext.NumberFormat) + "," +
                inElevation.ToString(databaseContext.NumberFormat) + "," +
                inLocalEast.ToString(databaseContext.NumberFormat) + "," +
                inLocalNorth.ToString(databaseContext.NumberFormat) + "," +
                inLocalElevation.ToString(databaseContext.NumberFormat) + "," +
                inGauge.ToString(databaseContext.NumberFormat) + "," +
                inAlpha.ToString(databaseContext.NumberFormat) +
                ")";
            // Binding the name as a parameter leaves its characters out of the SQL text itself.
            c.Parameters.Add(new SQLiteParameter("@Name", PointName));

            // Fields change only when a row was inserted; if none was, the object keeps its
            // previous values and mId.
            if (c.ExecuteNonQuery() != 0)
            {
                // SQLite keeps last_insert_rowid() per connection, so it runs on the same command
                // before Close. FROM with LIMIT 1 gives exactly one row, because the table now
                // holds at least the new row.
                c.CommandText = "SELECT last_insert_rowid() FROM " + TableName + " LIMIT 1";
                // Convert.ToInt32 narrows the 64-bit rowid to int and throws OverflowException for
                // rowids above Int32.MaxValue.
                mId = Convert.ToInt32(c.ExecuteScalar());
                EastValue = inEast;
                mNorth = inNorth;
                ElevationValue = inElevation;
                LocalEastValue = inLocalEast;
                LocalNorthValue = inLocalNorth;
                LocalElevationValue = inLocalElevation;
                FaceValue = inFace;
                DimensionValue = inDimension;
                EdmDistValue = inEdmDist;
                HorCircleValue = inHorCircle;
                VertCircleValue = inVertCircle;
                IsEnabled = inEnabled;
                // Set directly, so the value just inserted is neither written again nor recorded
                // for undo; a new row has only bit 0, as 1 or 0.
                mEnabled_i = Convert.ToInt32(inEnabled);
                GaugeValue = inGauge;
                AlphaValue = inAlpha;
                MeasuredAt = inDate;
            }
        }

        databaseContext.DbManager.Close();
    }

    /// <summary> Undoing stack </summary>
    public override IUndoContainer UndoContainer
    {
        get
        {
            // Reading hands over the current stack and installs a new one, so each read returns
            // only the changes since the previous read. Reading this property changes the object.
            var r = UndoStack;
            UndoStack = new DbUndoStack(databaseContext.DbManager);
            return r;
        }
    }

    /// <summary> Is the object inserted into the database </summary>
    public bool IsStored => mId > 0;

    /// <summary> Gets station id </summary>
    public int StationId => mStationId;

    /// <summary>The station id, by which the record data finds the station.</summary>
    public int Weight => mStationId;

    /// <summary> Gets record id </summary>
    public int RecordId => mId;

    /// <summary> Gets or sets gauge</summary> 
    public override double Gauge
    {
        get => GaugeValue;
        set
        {
            if (Values.IsEqual(value, GaugeValue))
            {
                return;
            }

            if (UndoEnabled)
            {
                UndoStack.PushBack(
                    "UPDATE " + TableName + "  SET Gauge=" + GaugeValue.ToString(
                        databaseContext.NumberFormat) + " WHERE rowid=" +
                    mId);
            }

            GaugeValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText =
                    "UPDATE " + TableName + "  SET Gauge=" + GaugeValue.ToString(databaseContext.NumberFormat) +
                    " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Gets or sets alpha </summary> 
    public override double Alpha
    {
        get => AlphaValue;
        set
        {
            if (Values.IsEqual(value, AlphaValue))
            {
                return;
            }

            if (UndoEnabled)
            {
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET Alpha=" + AlphaValue.ToString(
                        databaseContext.NumberFormat) + " WHERE rowid=" +
                    mId);
            }

            AlphaValue = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText =
                    "UPDATE " + TableName + " SET Alpha=" + AlphaValue.ToString(databaseContext.NumberFormat) +
                    " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary> Creates a stored copy</summary>
    /// <returns>Backsight</returns>
    public override BackSight Clone()
    {
        // The copy gets its own inserted row and rowid, built from this object's fields rather
        // than by re-reading the row. The Target and Weather objects are not copied; only their
        // ids go into the new row.
        var v = new BackSightRecord(databaseContext);
        v.InsertNew(
            PointName,
            MeasuredAt,
            mStationId,
            mTargetId,
            mWeatherId,
            FaceValue,
            HorCircleValue,
            VertCircleValue,
            EdmDistValue,
            DimensionValue,
            IsEnabled,
            EastValue,
            mNorth,
            ElevationValue,
            LocalEastValue,
            LocalNorthValue,
            LocalElevationValue,
            GaugeValue,
            AlphaValue);
        return v;
    }

    /// <summary>
    /// Copies another backsight into a new row for station a; a null b leaves this object
    /// untouched.
    /// </summary>
    public override void Init(BasicStationSetup a, BackSight b)
    {
        if (b == null)
        {
            return;
        }

        Target v = null;
        if (b.Target != null)
        {
            // The target comes from Factory.GetTarget() with no id and is filled from b.Target,
            // and the weather is a new DbWeather filled the same way. The long Init then reads the
            // ids of these copies, not those of b.
            v = databaseContext.Factory.GetTarget();
            v.Init(b.Target);
        }

        Weather w = null;
        if (b.Weather != null)
        {
            w = new DbWeather(databaseContext);
            w.Init(b.Weather);
        }

        Init(b.Name,
            b.Date,
            a,
            v,
            w,
            b.Face,
            b.HorCircle,
            b.VertCircle,
            b.EdmDist,
            b.Dimension,
            b.Enabled,
            b.East,
            b.North,
            b.Elevation,
            b.LocalEast,
            b.LocalNorth,
            b.LocalElevation,
            b.Gauge,
            b.Alpha);
    }

    /// <summary>
    /// Holds the stored integer form of Enabled in column Enabled, which is the column the
    /// insert writes as well.
    /// </summary>
    private int Enabled_i
    {
        get => mEnabled_i;
        set
        {
            // Unchanged integers are skipped. The undo entry holds the whole old integer, so other
            // bits are restored as well.
            if (value == mEnabled_i)
            {
                return;
            }

            if (UndoEnabled)
            {
                UndoStack.PushBack(
                    "UPDATE " + TableName + " SET Enabled=" + mEnabled_i + " WHERE rowid=" + mId);
            }

            mEnabled_i = value;
            using (var c = databaseContext.DbManager.Open(true))
            {
                c.CommandText = "UPDATE " + TableName + " SET Enabled=" + mEnabled_i + " WHERE rowid=" + mId;
                c.ExecuteNonQuery();
            }

            databaseContext.DbManager.Close();
        }
    }

    /// <summary>
    /// Used while loading: bit 0 becomes IsEnabled and the whole integer is kept, without a
    /// database write.
    /// </summary>
    private void SetEnabled(int value)
    {
        IsEnabled = GetEnabled(value, 0);
        mEnabled_i = value;
    }

    /// <summary>
    /// Starts from the stored integer and changes only bit 0 to match IsEnabled; for 4 and true the
    /// result is 5, and for 5 and false it is 4.
    /// </summary>
    private int GetEnabled()
    {
        var v = mEnabled_i;
        AllocateEnabled(ref v, IsEnabled, 0);
        return v;
    }

    /// <summary>
    /// Tests the bit at index; with index 0, val 3 gives true and val 2 gives false.
    /// </summary>
    private bool GetEnabled(int val, int index)
    {
        return (val & (1 << index)) != 0;
    }

    /// <summary>
    /// Sets or clears the bit at index in val in place, and other bits stay; for example, 6 with
    /// true at index 0 becomes 7.
    /// </summary>
    private void AllocateEnabled(ref int val, bool inEnabled, int index)
    {
        if (inEnabled)
        {
            val = val | (1 << index);
        }
        else
        {
            val = val & ~(1 << index);
        }
    }

    public override string ToString()
    {
        // F10 with the invariant culture prints ten decimals with a dot, whatever the current
        // culture; East 1.5 becomes 1.5000000000.
        var v = "F10";
        var i = System.Globalization.NumberFormatInfo.InvariantInfo;
        return string.Format(
            "FixPoint(E:{0}, N:{1}, H:{2}, hz:{3}, vt:{4}, edm:{5}),",
            East.ToString(v, i),
            North.ToString(v, i),
            Elevation.ToString(v, i),
            HorCircle.ToString(v, i),
            VertCircle.ToString(v, i),
            EdmDist.ToString(v, i));
    }

    /// <summary>
    /// Static, so the static LoadById can name the table without an instance.
    /// </summary>
    public static string GetTableName()
    {
        return "BackSight";
    }

    internal static BackSightRecord LoadById(int inId, DatabaseContext da, bool inSetDate)
    {
        BackSightRecord v = null;
        // Ids of 0 or below return null without opening a connection; a rowid with no row also
        // returns null.
        if (inId > 0)
        {
            using (var c = da.DbManager.Open(true))
            {
                c.CommandText = "SELECT rowid,* FROM " + GetTableName() + " WHERE rowid=" + inId;
                try
                {
                    using (var r = c.ExecuteReader())
                    {
                        // Only the first row is read; rowid is unique, so the query returns at
                        // most one.
                        if (r.Read())
                        {
                            v = FromDataReader(r, da, inSetDate);
                        }
                    }
                }
                catch (Exception)
                {
                    // On any failure the manager is set to roll back and is closed before the
                    // exception is rethrown, so the normal Close below is skipped.
                    da.DbManager.RollBack = true;
                    da.DbManager.Close();
                    throw;
                }
            }

            da.DbManager.Close();
        }

        return v;
    }

    internal static BackSightRecord FromDataReader(DbDataReader r, DatabaseContext da, bool inSetDate)
    {
        // Expects the reader on a row of SELECT rowid,*. Column 0 is the rowid and 1 to 19 follow
        // the table's column order, matching the constructor parameters; the date column is read
        // as a string and converted. A null reader gives null.
        if (r != null)
        {
            return new BackSightRecord(
                r.GetInt32(0),
                r.GetString(1),
                TimestampConverter.ConvertTimeStamp(r.GetString(2)),
                r.GetInt32(3),
                r.GetInt32(4),
                r.GetInt32(5),
                r.GetDouble(6),
                r.GetDouble(7),
                r.GetDouble(8),
                r.GetInt32(9),
                r.GetInt32(10),
                r.GetInt32(11),
                r.GetDouble(12),
                r.GetDouble(13),
                r.GetDouble(14),
                r.GetDouble(15),
                r.GetDouble(16),
                r.GetDouble(17),
                r.GetDouble(18),
                r.GetDouble(19),
                da);
        }

        return null;
    }

    /// <summary>
    /// Supplies the DbManager, NumberFormat and Factory used by every query, lookup and formatted
    /// number of this record.
    /// </summary>
    private DatabaseContext databaseContext;
    /// <summary>
    /// Rowid of the row, used in every WHERE clause; -1 until a row is loaded or inserted.
    /// </summary>
    private int mId;
    /// <summary>
    /// Target id stored in the row; mTarget is loaded from it on demand.
    /// </summary>
    private int mTargetId;
    private int mStationId;
    /// <summary>
    /// Weather id stored in the row; mWeather is loaded from it on demand when it is above 0.
    /// </summary>
    private int mWeatherId;
    protected string PointName;
    protected int DimensionValue;
    protected int FaceValue;
    protected bool IsEnabled;
    protected double EastValue;
    protected double mNorth;
    protected double ElevationValue;
    protected double VertCircleValue;
    protected double HorCircleValue;
    protected double EdmDistValue;
    protected double LocalEastValue;
    protected double LocalNorthValue;
    protected double LocalElevationValue;
    protected double GaugeValue;
    protected double AlphaValue;
    protected DateTime MeasuredAt;
    /// <summary>
    /// Caches filled by the Target and Weather getters or replaced by their setters.
    /// </summary>
    private Target mTarget;
    private Weather mWeather;
    /// <summary>
    /// Full integer of the Enabled column; only bit 0 mirrors IsEnabled, and the other bits are
    /// kept as loaded.
    /// </summary>
    private int mEnabled_i;

    /// <summary> Whether changes are recorded on the undo stack</summary> 
    protected bool UndoEnabled;

    /// <summary> UndoStack for database </summary>
    protected DbUndoStack UndoStack;
}
