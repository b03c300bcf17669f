/*
 * Keeps one row of the SQLite table point_p in step with an in-memory TravelChordRecord. Each
 * property reads a cached field, and each setter that sees a change writes only its own column at
 * once. Init normalizes name and code, inserts all 34 columns and reads the new row id back.
 * ReadFromReader rebuilds an entry for a row that already exists, through the long constructor and
 * without any SQL. When undo is on, each setter first pushes an UPDATE that restores the old value
 * onto a per-entry DbUndoStack. All statements run between context.DbManager.Open and Close;
 * numbers are inlined as text, while name and code are bound as parameters.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Helper;
using AlneLor.Data.QualityReport;
using AlneLor.Data.Undo.Ado;

/// <summary>
/// Fills in the record's abstract properties with fields that mirror point_p and implements
/// IIdentifiable by exposing the row id. Init looks for the same interface on the chord to find the
/// parent id it stores in method_id.
/// </summary>
internal class TravelChordEntry : TravelChordRecord, IIdentifiable
{
    /// <summary>
    /// This name is inlined into the INSERT, every UPDATE, every undo entry and the DELETE, so all
    /// of them target one table. ReadFromReader does not use it, because the caller supplies the
    /// query.
    /// </summary>
    private readonly string tableName = "point_p";
    /// <summary>
    /// Supplies DbManager for every Open/Close pair and NumberFormat for every numeric literal. It
    /// is set once in the constructor and never replaced.
    /// </summary>
    private DatabaseContext context;
    /// <summary>
    /// undoEnabled gates every PushBack call. undoStack is created only when the flag is true at
    /// construction. With the flag false the stack stays null, but it is never reached, because
    /// each setter checks the flag first.
    /// </summary>
    protected bool undoEnabled;
    protected DbUndoStack undoStack;
    /// <summary>
    /// Row id used in every WHERE clause. It is 0 from InitField until Init reads back the inserted
    /// row id or the long constructor sets it, and Delete sets it to 0 again. While it is 0, the
    /// setters issue their UPDATEs with WHERE id = 0.
    /// </summary>
    private int id;
    /// <summary>
    /// Row id of the owning chord, written to the method_id column. It is 0 when Init gets a chord
    /// that is null or not IIdentifiable.
    /// </summary>
    private int parentId;

    /// <summary>
    /// The getters return these cached values without querying. They reflect the row only as far as
    /// changes went through this instance.
    /// </summary>
    private double designedHorVersineShortValue, measuredHorVersineShortValue, designedHorVersineLongValue, measuredHorVersineLongValue;
    private double designedVertVersineShortValue, measuredVertVersineShortValue, designedVertVersineLongValue, measuredVertVersineLongValue;
    private double azimuthValue, slopeValue, twistValue, twistRatioValue, twist2Value, twistRatio2Value;
    /// <summary>
    /// Stored as its Convert.ToInt32 value in the vorsys_type column and rebuilt with Enum.ToObject
    /// in ReadFromReader.
    /// </summary>
    private VorsysPointType pointTypeValue;
    private string codeValue;
    private double chainageValue, globalChainageValue, refEastValue, refNorthValue, refElevationValue;
    private double deltaLateralValue, deltaHeightValue, deltaCantValue, refGaugeValue, measGaugeValue, refCantValue, measCantValue;
    /// <summary>
    /// Name and the three coordinates are protected, unlike the other fields, so a derived class
    /// can assign them directly. Such an assignment bypasses the setters, so it writes no UPDATE
    /// and pushes no undo entry.
    /// </summary>
    protected string nameValue;
    protected double eastValue;
    protected double northValue;
    protected double elevationValue;
    /// <summary>
    /// Stored as an integer in h_ref, the same way as the point type.
    /// </summary>
    private Side hRefValue;

    /// <summary>
    /// Creates an entry not yet backed by a row: no SQL runs here, the doubles stay 0 and the enums
    /// hold their zero value. Call Init to insert the row.
    /// </summary>
    public TravelChordEntry(bool _mode, DatabaseContext _context)
    {
        context = _context;
        undoEnabled = _mode;

        // Each entry gets its own DbUndoStack, so undo history is kept per entry object rather
        // than shared.
        if (_mode)
        {
            undoStack = new DbUndoStack(context.DbManager);
        }

        // Runs last in this constructor. The long constructor's body runs after it, so the id,
        // name and code it passes overwrite these defaults.
        InitField();
    }

    /// <summary>
    /// Rebuilds an entry for a row already stored; it only assigns fields, with no SQL and no undo
    /// entry. Unlike SaveData, name and code are kept exactly as given, without DataChecker. The
    /// parameter order is the order in which ReadFromReader passes reader ordinals 0 to 34.
    /// </summary>
    public TravelChordEntry(int _id, int _parent_id, string _name, string _code, double _chainage, double _global_chainage,
        double _east, double _north, double _elevation, double _ref_east, double _ref_north, double _ref_elevation,
        double _meas_cant, double _meas_gauge, double _ref_cant, double _ref_gauge, double _delta_lateral, double _delta_height, double _delta_cant,
        double _d_hor_ver_short, double _m_hor_ver_short, double _d_hor_ver_long, double _m_hor_ver_long,
        double _d_vert_ver_short, double _m_vert_ver_short, double _d_vert_ver_long, double _m_vert_ver_long,
        double _twist, double _twist_ratio, double _twist2, double _twist_ratio2, double _azimuth, double _slope,
        VorsysPointType _p_type, Side _h_ref, bool _mode, DatabaseContext _context) : this(_mode, _context)
    {
        parentId = _parent_id;
        id = _id;
        nameValue = _name;
        codeValue = _code;
        eastValue = _east;
        northValue = _north;
        elevationValue = _elevation;
        chainageValue = _chainage;
        globalChainageValue = _global_chainage;
        refEastValue = _ref_east;
        refNorthValue = _ref_north;
        refElevationValue = _ref_elevation;
        measCantValue = _meas_cant;
        measGaugeValue = _meas_gauge;
        refCantValue = _ref_cant;
        refGaugeValue = _ref_gauge;
        deltaCantValue = _delta_cant;
        deltaHeightValue = _delta_height;
        deltaLateralValue = _delta_lateral;
        designedHorVersineShortValue = _d_hor_ver_short;
        measuredHorVersineShortValue = _m_hor_ver_short;
        designedHorVersineLongValue = _d_hor_ver_long;
        measuredHorVersineLongValue = _m_hor_ver_long;
        designedVertVersineShortValue = _d_vert_ver_short;
        measuredVertVersineShortValue = _m_vert_ver_short;
        designedVertVersineLongValue = _d_vert_ver_long;
        measuredVertVersineLongValue = _m_vert_ver_long;
        slopeValue = _slope;
        twistValue = _twist;
        twistRatioValue = _twist_ratio;
        twist2Value = _twist2;
        twistRatio2Value = _twist_ratio2;
        azimuthValue = _azimuth;
        pointTypeValue = _p_type;
        hRefValue = _h_ref;
    }

    /// <summary>
    /// Empty strings instead of null mean Name and Code never return null before Init. The first
    /// Name or Code assignment compares against "".
    /// </summary>
    private void InitField()
    {
        id = 0;
        nameValue = "";
        codeValue = "";
    }

    /// <summary>
    /// Called only from Init. It assigns every field first, then inserts one row and reads back its
    /// id. It pushes nothing onto undoStack.
    /// </summary>
    private void SaveData(TravelChord _chord, string _name, string _code, double _chainage, double _global_chainage,
        double _east, double _north, double _elevation, double _ref_east, double _ref_north, double _ref_elevation,
        double _meas_cant, double _meas_gauge, double _ref_cant, double _ref_gauge, double _delta_lateral, double _delta_height, double _delta_cant,
        double _d_hor_ver_short, double _m_hor_ver_short, double _d_hor_ver_long, double _m_hor_ver_long,
        double _d_vert_ver_short, double _m_vert_ver_short, double _d_vert_ver_long, double _m_vert_ver_long,
        double _twist, double _twist_ratio, double _twist2, double _twist_ratio2, double _azimuth, double _slope,
        VorsysPointType _p_type, Side _h_ref)
    {
        // The as cast gives null both for a null chord and for a chord that is not IIdentifiable.
        // In either case parentId stays 0, and 0 is what goes into method_id.
        IIdentifiable parent = _chord as IIdentifiable;
        parentId = 0;
        if (parent != null)
        {
            parentId = parent.Id;
        }

        // Name and code go through DataChecker before storage, so Name and Code can return strings
        // that differ from the _name and _code passed in.
        nameValue = DataChecker.CreateValidPointName(_name);
        codeValue = DataChecker.CreateValidCode(_code);
        eastValue = _east;
        northValue = _north;
        elevationValue = _elevation;
        chainageValue = _chainage;
        globalChainageValue = _global_chainage;
        refEastValue = _ref_east;
        refNorthValue = _ref_north;
        refElevationValue = _ref_elevation;
        measCantValue = _meas_cant;
        measGaugeValue = _meas_gauge;
        refCantValue = _ref_cant;
        refGaugeValue = _ref_gauge;
        deltaCantValue = _delta_cant;
        deltaHeightValue = _delta_height;
        deltaLateralValue = _delta_lateral;
        designedHorVersineShortValue = _d_hor_ver_short;
        measuredHorVersineShortValue = _m_hor_ver_short;
        designedHorVersineLongValue = _d_hor_ver_long;
        measuredHorVersineLongValue = _m_hor_ver_long;
        designedVertVersineShortValue = _d_vert_ver_short;
        measuredVertVersineShortValue = _m_vert_ver_short;
        designedVertVersineLongValue = _d_vert_ver_long;
        measuredVertVersineLongValue = _m_vert_ver_long;
        slopeValue = _slope;
        twistValue = _twist;
        twistRatioValue = _twist_ratio;
        twist2Value = _twist2;
        twistRatio2Value = _twist_ratio2;
        azimuthValue = _azimuth;
        pointTypeValue = _p_type;
        hRefValue = _h_ref;

        // All fields already hold the new values when the command opens.
        using (DbCommand cmd = context.DbManager.Open(true))
        {
            // The VALUES list must follow GetSelectPrefix exactly: parentId for method_id, then 29
            // doubles, then the two enum integers, then @name and @code, 34 in all. Numbers are
            // inlined as text, so NumberFormat must write a decimal point. With 1,5 instead of
            // 1.5, the comma would split the value in two and the list would no longer match 34
            // columns.
            cmd.CommandText = $"INSERT INTO {tableName} ({GetSelectPrefix()}) VALUES ({parentId}, " +
                              $"{chainageValue.ToString(context.NumberFormat)}, {globalChainageValue.ToString(context.NumberFormat)}, {eastValue.ToString(context.NumberFormat)}, {northValue.ToString(context.NumberFormat)}, {elevationValue.ToString(context.NumberFormat)}, " +
                              $"{refEastValue.ToString(context.NumberFormat)}, {refNorthValue.ToString(context.NumberFormat)}, {refElevationValue.ToString(context.NumberFormat)}, " +
                              $"{measCantValue.ToString(context.NumberFormat)}, {measGaugeValue.ToString(context.NumberFormat)}, {refCantValue.ToString(context.NumberFormat)}, {refGaugeValue.ToString(context.NumberFormat)}, " +
                              $"{deltaLateralValue.ToString(context.NumberFormat)}, {deltaHeightValue.ToString(context.NumberFormat)}, {deltaCantValue.ToString(context.NumberFormat)}, " +
                              $"{designedHorVersineShortValue.ToString(context.NumberFormat)}, {measuredHorVersineShortValue.ToString(context.NumberFormat)}, {designedHorVersineLongValue.ToString(context.NumberFormat)}, {measuredHorVersineLongValue.ToString(context.NumberFormat)}, " +
                              $"{designedVertVersineShortValue.ToString(context.NumberFormat)}, {measuredVertVersineShortValue.ToString(context.NumberFormat)}, {designedVertVersineLongValue.ToString(context.NumberFormat)}, {measuredVertVersineLongValue.ToString(context.NumberFormat)}, " +
                              $"{twistValue.ToString(context.NumberFormat)}, {twistRatioValue.ToString(context.NumberFormat)}, {twist2Value.ToString(context.NumberFormat)}, {twistRatio2Value.ToString(context.NumberFormat)}, " +
                              $"{azimuthValue.ToString(context.NumberFormat)}, {slopeValue.ToString(context.NumberFormat)}, {Convert.ToInt32(pointTypeValue)}, {Convert.ToInt32(hRefValue)}, @name, @code)";
            // Name and code are free text, so they are bound as parameters: a quote inside a name
            // cannot end the SQL string early.
            cmd.Parameters.Add(new SQLiteParameter("@name", nameValue));
            cmd.Parameters.Add(new SQLiteParameter("@code", codeValue));
            cmd.ExecuteNonQuery();

            // Reuses the same command, so the read runs on the connection that did the insert,
            // which is what SQLite's last_insert_rowid reports on. The @name and @code parameters
            // stay attached, but this SELECT does not reference them.
            cmd.CommandText = $"SELECT LAST_INSERT_ROWID() FROM {tableName};";
            // ExecuteScalar returns the first column of the first row. Convert.ToInt32 narrows
            // SQLite's 64-bit integer, so a row id above int.MaxValue would throw
            // OverflowException here.
            id = Convert.ToInt32(cmd.ExecuteScalar());
        }

        // Close comes after the using block, so the command is disposed before the manager closes.
        // The setters and Delete use the same order.
        context.DbManager.Close();
    }

    /// <summary>
    /// Every double property below follows the same steps. Values within the tolerance of TalvoDor
    /// IsEqual count as unchanged and write nothing, so repeated assignments of nearly equal
    /// numbers create no undo entries. Otherwise an UPDATE that restores the old value is pushed
    /// first, then the field changes, and then the column is written.
    /// </summary>
    public override double DesignedHorVersineShortChord
    {
        get => designedHorVersineShortValue;
        set
        {
            // When IsEqual treats the two as equal, the old value is kept, not the new one. For
            // example, with 2.5 stored, assigning a value IsEqual matches to 2.5 leaves the getter
            // at 2.5 and the row untouched.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, designedHorVersineShortValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET horversine_m_design = {designedHorVersineShortValue.ToString(context.NumberFormat)} WHERE id = {id}");
            designedHorVersineShortValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                // Each assignment runs its own Open/Close cycle, so setting ten properties means
                // ten separate UPDATEs.
                cmd.CommandText = $"UPDATE {tableName} SET horversine_m_design = {designedHorVersineShortValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double MeasuredHorVersineShortChord
    {
        get => measuredHorVersineShortValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, measuredHorVersineShortValue)) return;

            // Short-chord properties map to the *_m_* columns and long-chord ones to the *_l_*
            // columns. Design and measured values are separate columns, and neither is derived
            // from the other here.
            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET horversine_m_measured = {measuredHorVersineShortValue.ToString(context.NumberFormat)} WHERE id = {id}");
            measuredHorVersineShortValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET horversine_m_measured = {measuredHorVersineShortValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double DesignedHorVersineLongChord
    {
        get => designedHorVersineLongValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, designedHorVersineLongValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET horversine_l_design = {designedHorVersineLongValue.ToString(context.NumberFormat)} WHERE id = {id}");
            designedHorVersineLongValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET horversine_l_design = {designedHorVersineLongValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double MeasuredHorVersineLongChord
    {
        get => measuredHorVersineLongValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, measuredHorVersineLongValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET horversine_l_measured = {measuredHorVersineLongValue.ToString(context.NumberFormat)} WHERE id = {id}");
            measuredHorVersineLongValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET horversine_l_measured = {measuredHorVersineLongValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double DesignedVertVersineShortChord
    {
        get => designedVertVersineShortValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, designedVertVersineShortValue)) return;

            // Vertical versines use the verversine_ columns, mirroring the horizontal horversine_
            // set above.
            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET verversine_m_design = {designedVertVersineShortValue.ToString(context.NumberFormat)} WHERE id = {id}");
            designedVertVersineShortValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET verversine_m_design = {designedVertVersineShortValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double MeasuredVertVersineShortChord
    {
        get => measuredVertVersineShortValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, measuredVertVersineShortValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET verversine_m_measured = {measuredVertVersineShortValue.ToString(context.NumberFormat)} WHERE id = {id}");
            measuredVertVersineShortValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET verversine_m_measured = {measuredVertVersineShortValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double DesignedVertVersineLongChord
    {
        get => designedVertVersineLongValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, designedVertVersineLongValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET verversine_l_design = {designedVertVersineLongValue.ToString(context.NumberFormat)} WHERE id = {id}");
            designedVertVersineLongValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET verversine_l_design = {designedVertVersineLongValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double MeasuredVertVersineLongChord
    {
        get => measuredVertVersineLongValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, measuredVertVersineLongValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET verversine_l_measured = {measuredVertVersineLongValue.ToString(context.NumberFormat)} WHERE id = {id}");
            measuredVertVersineLongValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET verversine_l_measured = {measuredVertVersineLongValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double Azimuth
    {
        get => azimuthValue;
        set
        {
            // The azimuth is stored exactly as given; this setter does not wrap it into any range.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, azimuthValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET azimuth = {azimuthValue.ToString(context.NumberFormat)} WHERE id = {id}");
            azimuthValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET azimuth = {azimuthValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double Slope
    {
        get => slopeValue;
        set
        {
            // Slope is written on its own; changing Elevation or the coordinates does not
            // recompute it here.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, slopeValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET slope = {slopeValue.ToString(context.NumberFormat)} WHERE id = {id}");
            slopeValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET slope = {slopeValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double TwistRatio
    {
        get => twistRatioValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, twistRatioValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET twist_ratio = {twistRatioValue.ToString(context.NumberFormat)} WHERE id = {id}");
            twistRatioValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET twist_ratio = {twistRatioValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double Twist
    {
        get => twistValue;
        set
        {
            // Twist and Twist2, like TwistRatio and TwistRatio2, are independent columns. Setting
            // one never touches another.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, twistValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET twist = {twistValue.ToString(context.NumberFormat)} WHERE id = {id}");
            twistValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET twist = {twistValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double TwistRatio2
    {
        get => twistRatio2Value;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, twistRatio2Value)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET twist_ratio2 = {twistRatio2Value.ToString(context.NumberFormat)} WHERE id = {id}");
            twistRatio2Value = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET twist_ratio2 = {twistRatio2Value.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double Twist2
    {
        get => twist2Value;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, twist2Value)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET twist2 = {twist2Value.ToString(context.NumberFormat)} WHERE id = {id}");
            twist2Value = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET twist2 = {twist2Value.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override VorsysPointType PointType
    {
        get => pointTypeValue;
        set
        {
            // Enums are compared with ==, which is exact, unlike the tolerance test used for
            // doubles.
            if (value == pointTypeValue) return;

            // The undo entry stores the old enum as its integer, matching how vorsys_type is
            // written below.
            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET vorsys_type = {Convert.ToInt32(pointTypeValue)} WHERE id = {id}");
            pointTypeValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET vorsys_type = {Convert.ToInt32(pointTypeValue)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override Side HRef
    {
        get => hRefValue;
        set
        {
            // Assigning the value HRef already holds returns here, with no undo entry and no
            // UPDATE.
            if (value == hRefValue) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET h_ref = {Convert.ToInt32(hRefValue)} WHERE id = {id}");
            hRefValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET h_ref = {Convert.ToInt32(hRefValue)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double DeltaLateral
    {
        get => deltaLateralValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, deltaLateralValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET delta_lateral = {deltaLateralValue.ToString(context.NumberFormat)} WHERE id = {id}");
            deltaLateralValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET delta_lateral = {deltaLateralValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double DeltaHeight
    {
        get => deltaHeightValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, deltaHeightValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET delta_height = {deltaHeightValue.ToString(context.NumberFormat)} WHERE id = {id}");
            deltaHeightValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET delta_height = {deltaHeightValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double DeltaCant
    {
        get => deltaCantValue;
        set
        {
            // DeltaCant is not derived from RefCant and MeasCant: changing either of those leaves
            // delta_cant as it was, and each column is written only by its own setter.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, deltaCantValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET delta_cant = {deltaCantValue.ToString(context.NumberFormat)} WHERE id = {id}");
            deltaCantValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET delta_cant = {deltaCantValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double RefGauge
    {
        get => refGaugeValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, refGaugeValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET ref_gauge = {refGaugeValue.ToString(context.NumberFormat)} WHERE id = {id}");
            refGaugeValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET ref_gauge = {refGaugeValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double MeasGauge
    {
        get => measGaugeValue;
        set
        {
            // Gauge values, like cant values, are written one column per setter, with no
            // cross-check between reference and measured.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, measGaugeValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET meas_gauge = {measGaugeValue.ToString(context.NumberFormat)} WHERE id = {id}");
            measGaugeValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET meas_gauge = {measGaugeValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double RefCant
    {
        get => refCantValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, refCantValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET ref_cant = {refCantValue.ToString(context.NumberFormat)} WHERE id = {id}");
            refCantValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET ref_cant = {refCantValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double MeasCant
    {
        get => measCantValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, measCantValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET meas_cant = {measCantValue.ToString(context.NumberFormat)} WHERE id = {id}");
            measCantValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET meas_cant = {measCantValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double East
    {
        get => eastValue;
        set
        {
            // Changing East leaves RefEast, DeltaLateral and Chainage unchanged; nothing here
            // recomputes one from another.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, eastValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET east = {eastValue.ToString(context.NumberFormat)} WHERE id = {id}");
            eastValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET east = {eastValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double North
    {
        get => northValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, northValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET north = {northValue.ToString(context.NumberFormat)} WHERE id = {id}");
            northValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET north = {northValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double Elevation
    {
        get => elevationValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, elevationValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET elevation = {elevationValue.ToString(context.NumberFormat)} WHERE id = {id}");
            elevationValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET elevation = {elevationValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override string Name
    {
        get => nameValue;
        set
        {
            // The raw value is compared with the stored, already-normalized name. If value differs
            // from nameValue but DataChecker maps it to the same string, an undo entry and an
            // UPDATE still run.
            if (value == nameValue) return;

            // The old name is bound as a parameter object stored with the undo statement, so undo
            // restores the exact stored string, quotes included.
            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET name = @name WHERE id = {id}", new SQLiteParameter("@name", nameValue));
            // Normalization happens after the undo entry, which therefore keeps the pre-change
            // name.
            nameValue = DataChecker.CreateValidPointName(value);

            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET name = @name WHERE id = {id}";
                cmd.Parameters.Add(new SQLiteParameter("@name", nameValue));

                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override string Code
    {
        get => codeValue;
        set
        {
            // The same raw-versus-normalized comparison as Name applies: an input that differs but
            // normalizes to the current code still writes.
            if (value == codeValue) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET code = @code WHERE id = {id}", new SQLiteParameter("@code", codeValue));
            // The stored code is always the DataChecker result, never the raw value.
            codeValue = DataChecker.CreateValidCode(value);

            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET code = @code WHERE id = {id}";
                cmd.Parameters.Add(new SQLiteParameter("@code", codeValue));

                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double Chainage
    {
        get => chainageValue;
        set
        {
            // Chainage and GlobalChainage are separate columns, and updating one does not shift
            // the other.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, chainageValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET chainage = {chainageValue.ToString(context.NumberFormat)} WHERE id = {id}");
            chainageValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET chainage = {chainageValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double GlobalChainage
    {
        get => globalChainageValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, globalChainageValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET global_chainage = {globalChainageValue.ToString(context.NumberFormat)} WHERE id = {id}");
            globalChainageValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET global_chainage = {globalChainageValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double RefEast
    {
        get => refEastValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, refEastValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET ref_east = {refEastValue.ToString(context.NumberFormat)} WHERE id = {id}");
            refEastValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET ref_east = {refEastValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double RefNorth
    {
        get => refNorthValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, refNorthValue)) return;

            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET ref_north = {refNorthValue.ToString(context.NumberFormat)} WHERE id = {id}");
            refNorthValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET ref_north = {refNorthValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override double RefElevation
    {
        get => refElevationValue;
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, refElevationValue)) return;

            // The old reference elevation is pushed before the change, as in every other numeric
            // setter. Undo statements embed the id as it was at push time.
            if (undoEnabled) undoStack.PushBack($"UPDATE {tableName} SET ref_elevation = {refElevationValue.ToString(context.NumberFormat)} WHERE id = {id}");
            refElevationValue = value;
            using (DbCommand cmd = context.DbManager.Open(true))
            {
                cmd.CommandText = $"UPDATE {tableName} SET ref_elevation = {refElevationValue.ToString(context.NumberFormat)} WHERE id = {id}";
                cmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    public override void Delete()
    {
        // Delete pushes no undo entry, so the removal is outside the undo history. The cached
        // field values stay readable afterwards.
        using (DbCommand cmd = context.DbManager.Open(true))
        {
            try
            {
                cmd.CommandText = $"DELETE FROM {tableName} WHERE id = {id};";
                cmd.ExecuteNonQuery();
                // id is cleared only after the DELETE succeeds. Any later setter call then targets
                // id 0 instead of the removed row.
                id = 0;
            }
            catch (Exception)
            {
                // RollBack is set on DbManager before Close is called, and the exception is then
                // rethrown. The Close at the end of the method is skipped on this path, because
                // throw leaves the method first.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
        }
        context.DbManager.Close();
    }

    /// <summary>
    /// The public way to create the row; it only forwards to SaveData. Calling it twice inserts two
    /// rows, and id ends up pointing at the second one.
    /// </summary>
    public override void Init(TravelChord _chord, string _name, string _code, double _chainage, double _global_chainage,
        double _east, double _north, double _elevation, double _ref_east, double _ref_north, double _ref_elevation,
        double _meas_cant, double _meas_gauge, double _ref_cant, double _ref_gauge, double _delta_lateral, double _delta_height, double _delta_cant,
        double _d_hor_ver_short, double _m_hor_ver_short, double _d_hor_ver_long, double _m_hor_ver_long,
        double _d_vert_ver_short, double _m_vert_ver_short, double _d_vert_ver_long, double _m_vert_ver_long,
        double _twist, double _twist_ratio, double _twist2, double _twist_ratio2, double _azimuth, double _slope,
        VorsysPointType _p_type, Side _h_ref)
    {
        SaveData(_chord, _name, _code, _chainage, _global_chainage, _east, _north, _elevation, _ref_east, _ref_north, _ref_elevation,
            _meas_cant, _meas_gauge, _ref_cant, _ref_gauge, _delta_lateral, _delta_height, _delta_cant,
            _d_hor_ver_short, _m_hor_ver_short, _d_hor_ver_long, _m_hor_ver_long,
            _d_vert_ver_short, _m_vert_ver_short, _d_vert_ver_long, _m_vert_ver_long,
            _twist, _twist_ratio, _twist2, _twist_ratio2, _azimuth, _slope, _p_type, _h_ref);
    }

    /// <summary>
    /// Also read by callers through IIdentifiable. It is 0 before Init on a short-constructed entry
    /// and after Delete.
    /// </summary>
    public int Id => id;

    /// <summary>
    /// Lists the 34 insert columns in the exact order SaveData writes VALUES. It has no id column,
    /// and name and code come last because they are bound as parameters. Adding or reordering a
    /// column here requires the same change to the VALUES list.
    /// </summary>
    public static string GetSelectPrefix()
    {
        return "method_id, chainage, global_chainage, east, north, elevation, ref_east, ref_north, ref_elevation, " +
               "meas_cant, meas_gauge, ref_cant, ref_gauge, delta_lateral, delta_height, delta_cant, " +
               "horversine_m_design, horversine_m_measured, horversine_l_design, horversine_l_measured, " +
               "verversine_m_design, verversine_m_measured, verversine_l_design, verversine_l_measured, " +
               "twist, twist_ratio, twist2, twist_ratio2, azimuth, slope, vorsys_type, h_ref, name, code";
    }

    /// <summary>
    /// Reads by fixed ordinal: 0 is the id, 1 the parent id, 2 the name, 3 the code, and 4 to 32
    /// are the 29 doubles, from chainage through slope, in constructor parameter order. 33 is the
    /// point type and 34 is h_ref. The caller's SELECT must produce exactly this column order.
    /// </summary>
    public static TravelChordEntry ReadFromReader(DbDataReader r, DatabaseContext _context, bool _mode)
    {
        if (r != null)
        {
            // Enum.ToObject does not validate its input: an integer with no matching member gives
            // an undefined enum value rather than an exception.
            var p_type = (VorsysPointType)Enum.ToObject(typeof(VorsysPointType), r.GetInt32(33));
            var h_ref = (Side)Enum.ToObject(typeof(Side), r.GetInt32(34));
            return new TravelChordEntry(r.GetInt32(0), r.GetInt32(1), r.GetString(2), r.GetString(3), r.GetDouble(4), r.GetDouble(5),
                r.GetDouble(6), r.GetDouble(7), r.GetDouble(8), r.GetDouble(9), r.GetDouble(10), r.GetDouble(11),
                r.GetDouble(12), r.GetDouble(13), r.GetDouble(14), r.GetDouble(15), r.GetDouble(16), r.GetDouble(17), r.GetDouble(18),
                r.GetDouble(19), r.GetDouble(20), r.GetDouble(21), r.GetDouble(22),
                r.GetDouble(23), r.GetDouble(24), r.GetDouble(25), r.GetDouble(26),
                r.GetDouble(27), r.GetDouble(28), r.GetDouble(29), r.GetDouble(30), r.GetDouble(31), r.GetDouble(32),
                p_type, h_ref, _mode, _context);
        }
        else
        {
            // A null reader gives a null entry, so callers must check the result before use.
            return null;
        }
    }
}
