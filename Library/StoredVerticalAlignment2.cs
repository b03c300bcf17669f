/*
 * Keeps one vertical alignment element in step with a row of the vert_align_element table, where
 * the elements of one parent alignment are ordered by a position column. An element is loaded by
 * id, built from given values without touching the database, or created through an Init overload,
 * which inserts a row at a requested position and shifts later rows up. Each setter writes its
 * value to the row at once and, when undo is on, first pushes an UPDATE restoring the old value
 * onto undoStack. Delete removes the row and shifts later rows down.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlneLor;
using Constants = AlneLor.TalvoDor.Constants;
using AlneLor.Data.Common;
using AlneLor.Data.Undo.Ado;

// vertical alignment element class
internal class StoredVerticalAlignment2 : VerticalAlignmentElement
{
    #region variables
    /// <summary>
    /// id of vertical alignment element
    /// </summary>
    protected int recordId;
    /// <summary>
    /// vertical alignment id
    /// </summary>
    protected int ParentId;
    /// <summary>
    /// position in vert align
    /// </summary>
    protected int SortOrder;
    /// <summary>
    /// table name
    /// </summary>
    protected string TableName;
    /// <summary>
    /// chainage of alignment element
    /// </summary>
    private double chainage;
    /// <summary>
    /// elevation
    /// </summary>
    private double elevation;
    /// <summary>
    /// radius of curve
    /// </summary>
    private double radius;
    /// <summary>
    /// camber of the curve
    /// </summary>
    private double camber;
    /// <summary>
    /// rounding start of chainage
    /// </summary>
    private double chainage_rounding_start;
    /// <summary>
    /// slope of line left
    /// </summary>
    private double slope_left;
    /// <summary>
    /// tangent length left
    /// </summary>
    private double tangent_length_left;
    /// <summary>
    /// rounding end of chainage
    /// </summary>
    private double chainage_rounding_end;
    /// <summary>
    /// slope of line right
    /// </summary>
    private double slope_right;
    /// <summary>
    /// tangent length right
    /// </summary>
    private double tangent_length_right;
    /// <summary>
    /// rounding type
    /// </summary>
    private VertAlignRoundingType rounding_type;
    /// <summary>
    /// rounding method
    /// </summary>
    private VertAlignRoundingMethod rounding_method;

    /// <summary>
    /// database provider
    /// </summary>
    private DatabaseContext databaseContext;

    /// <summary>
    /// table and column names, one per stored field
    /// </summary>
    private const string table_name = "vert_align_element";
    /// <summary>
    /// Column names go unquoted into every SQL string, and each constant is shared by the SELECT,
    /// INSERT, UPDATE and undo texts, so a change here changes all of them at once.
    /// </summary>
    private const string id_name = "id";
    private const string vert_align_id_name = "vert_align_id";
    private const string position_name = "position";
    private const string chainage_name = "chainage";
    private const string elevation_name = "elevation";
    private const string radius_name = "radius";
    private const string camber_name = "camber";
    private const string rounding_type_name = "rounding_type";
    private const string rounding_method_name = "rounding_method";
    private const string chainage_rounding_start_name = "chainage_rounding_start";
    private const string slope_left_name = "slope_left";
    private const string tangent_length_left_name = "tangent_length_left";
    private const string chainage_rounding_end_name = "chainage_rounding_end";
    private const string slope_right_name = "slope_right";
    private const string tangent_length_right_name = "tangent_length_right";
    #endregion

    #region properties
    /// <summary>
    /// use undo
    /// </summary>
    protected bool undoEnabled;
    /// <summary>
    /// undocontainer
    /// </summary>
    protected DbUndoStack undoStack;
    #endregion

    #region constructors
    /// <summary>
    /// default constructor
    /// </summary>
    /// <param name="f_undo">use undo</param>
    /// <param name="databaseContext">database provider</param>
    public StoredVerticalAlignment2(Boolean f_undo, DatabaseContext databaseContext)
    {
        // init() has to run before open and before any setter, because it sets TableName, which
        // every SQL string here is built from; it also starts recordId, ParentId and SortOrder at
        // 0.
        this.databaseContext = databaseContext;
        init();
        this.undoEnabled = f_undo;

        // undoStack is created only when undo is requested; every push below is guarded by
        // undoEnabled, and otherwise UndoContainer returns null.
        if (this.undoEnabled)
        {
            this.undoStack = new DbUndoStack(this.databaseContext.DbManager);
        }
    }

    /// <summary>
    /// key constructor
    /// </summary>
    /// <param name="id">identifier</param>
    /// <param name="f_undo">use undo</param>
    /// <param name="databaseContext">database provider</param>
    public StoredVerticalAlignment2(int id,
        Boolean f_undo, DatabaseContext databaseContext) : this(f_undo, databaseContext)
    {
        // The chained constructor runs first, so TableName is set before open builds its query. If
        // no row has this id, open changes nothing, recordId stays 0 and IsSaved is false.
        open(id);
    }

    /// <summary>
    /// Fills the fields from the given values and writes nothing to the database. Passing a row's
    /// id makes the setters, Order and Delete act on that row; passing 0 leaves the element
    /// unsaved.
    /// </summary>
    public StoredVerticalAlignment2(int id, int vert_align_id, int position,
        double chainage, double elevation, double radius, double camber,
        VertAlignRoundingType rt, VertAlignRoundingMethod rm,
        double crs, double sl, double tll, double cre,
        double sr, double tlr, Boolean f_undo, DatabaseContext databaseContext)
        : this(f_undo, databaseContext)
    {
        this.recordId = id;
        this.ParentId = vert_align_id;
        this.SortOrder = position;
        this.chainage = chainage;
        this.elevation = elevation;
        this.camber = camber;
        this.rounding_type = rt;
        this.chainage_rounding_start = crs;
        this.slope_left = sl;
        this.tangent_length_left = tll;
        this.radius = radius;
        this.chainage_rounding_end = cre;
        this.slope_right = sr;
        this.tangent_length_right = tlr;
        this.rounding_method = rm;
    } // ctor

    /// <summary>
    /// open a vertical alignment element from database
    /// </summary>
    /// <param name="id">key integer</param>
    private void open(int id)
    {
        // The column order in this SELECT fixes the reader indexes 0 to 13 used below, so adding
        // or moving a column means renumbering both. The id is written straight into the SQL text.
        using (var cmd = this.databaseContext.DbManager.Open(true))
        {
            cmd.CommandText = "SELECT " + vert_align_id_name +
                ", " + position_name + ", " + chainage_name + ", " +
                elevation_name + ", " + radius_name + ", " + camber_name + ", " +
                rounding_type_name + ", " + rounding_method_name + ", " +
                chainage_rounding_start_name + ", " + slope_left_name + ", " +
                tangent_length_left_name + ", " + chainage_rounding_end_name + ", " +
                slope_right_name + ", " + tangent_length_right_name + " FROM " +
                this.TableName + " WHERE " + id_name + "=" + id.ToString();

            using (var rd = cmd.ExecuteReader())
            {
                if (rd.Read())
                {
                    this.recordId = id;
                    // recordId is only set when a row was read, so a missing id leaves the object
                    // in its unsaved state.
                    this.ParentId = rd.GetInt32(0);
                    this.SortOrder = rd.GetInt32(1);
                    this.chainage = rd.GetDouble(2);
                    this.elevation = rd.GetDouble(3);
                    this.radius = rd.GetDouble(4);
                    this.camber = rd.GetDouble(5);
                    // Enum.ToObject does not check that the stored integer is a defined member, so
                    // an unknown value comes through as an unnamed enum value.
                    this.rounding_type = (VertAlignRoundingType)Enum.ToObject(
                        typeof(VertAlignRoundingType), rd.GetInt32(6));
                    this.rounding_method = (VertAlignRoundingMethod)Enum.ToObject(
                        typeof(VertAlignRoundingMethod), rd.GetInt32(7));
                    this.chainage_rounding_start = rd.GetDouble(8);
                    this.slope_left = rd.GetDouble(9);
                    this.tangent_length_left = rd.GetDouble(10);
                    this.chainage_rounding_end = rd.GetDouble(11);
                    this.slope_right = rd.GetDouble(12);
                    this.tangent_length_right = rd.GetDouble(13);
                } //if
            } // using rd
        } // using cmd
        this.databaseContext.DbManager.Close();
    } // void open

    /// <summary>
    /// initialise a vertical alignmentelement
    /// </summary>
    private void init()
    {
        // Also called by Delete to mark the object as no longer stored. The value fields keep
        // whatever they held.
        this.recordId = 0;
        this.ParentId = 0;
        this.SortOrder = 0;
        this.TableName = table_name;
    }
    #endregion

    #region override functions

    /// <summary>
    /// Overloads without a position pass 0, which the private init treats as append at the end;
    /// overloads with p pass p + 1. Example: p = 0 inserts as the first element at position 1, and
    /// p = 2 inserts at position 3.
    /// </summary>
    public override void Init(VerticalAlignment va, double chainage,
        double elevation, double radius)
    {
        this.init(va, 0, chainage, elevation, radius, false);
    }

    public override void Init(VerticalAlignment va, int p, double chainage,
        double elevation, double radius)
    {
        // The increment acts on the local copy of p only. A p of -1 becomes 0 and therefore also
        // appends.
        this.init(va, ++p, chainage, elevation, radius, false);
    }

    public override void Init(VerticalAlignment va, double chainage,
        double elevation, double radius, bool fundo)
    {
        this.init(va, 0, chainage, elevation, radius, fundo);
    }

    public override void Init(VerticalAlignment va, int p, double chainage,
        double elevation, double radius, bool f_undo)
    {
        this.init(va, ++p, chainage, elevation, radius, f_undo);
    }

    /// <summary>
    /// This form and the next always append, and they fill all fourteen columns from the arguments
    /// instead of defaults.
    /// </summary>
    public override void Init(VerticalAlignment va, double chainage,
        double elevation, double radius, double camber,
        VertAlignRoundingType rt, VertAlignRoundingMethod rm,
        double crs, double sl, double tll, double cre,
        double sr, double tlr)
    {
        init(va, 0, chainage, elevation, radius, camber, rt, rm,
            crs, sl, tll, cre, sr, tlr, false);
    }

    public override void Init(VerticalAlignment va, double chainage,
        double elevation, double radius, double camber,
        VertAlignRoundingType rt, VertAlignRoundingMethod rm,
        double crs, double sl, double tll, double cre, double sr,
        double tlr, Boolean f_undo)
    {
        init(va, 0, chainage, elevation, radius, camber, rt, rm,
            crs, sl, tll, cre, sr, tlr, f_undo);
    }

    private void init(VerticalAlignment va, int position,
        double chainage, double elevation, double radius, Boolean f_undo)
    {
        // Elements whose parent is not a StoredVerticalAlignment are filed under vert_align_id 0
        // and share their positions with every other such element.
        this.ParentId = 0;
        if (va is StoredVerticalAlignment)
        {
            this.ParentId = ((StoredVerticalAlignment)va).Key;
        }

        using (var cmd = this.databaseContext.DbManager.Open(true))
        {
            // MAX(position) for this parent plus one is the next free slot. With no rows MAX is
            // NULL and is read as DBNull, so the slot is 1.
            cmd.CommandText = "SELECT MAX(" + position_name + ") FROM " + this.TableName +
                " WHERE " + vert_align_id_name + "=" + this.ParentId.ToString();
            object obj = cmd.ExecuteScalar();

            int max_position = (obj is DBNull ? 0 : Convert.ToInt32(obj))
                + 1;
            // A request of 0, or one beyond the free slot, appends. Example: with positions 1, 2
            // and 3 the slot is 4; asking for 2 shifts the rows at 2 and 3 to 3 and 4, and the new
            // row takes 2.
            if (position > max_position || position == 0)
                position = max_position;
            if (max_position != position)
            {
                // UpdatePosition moves elements with positions at or above the given value, so
                // the element already at that position moves up as well.
                this.UpdatePosition(position);
            }

            // SortOrder is set before the insert, so it holds the chosen position even if no row
            // ends up being added.
            this.SortOrder = position;

            // Only chainage, elevation and radius are taken from the arguments. The other columns
            // are filled with 100000000 and the rounding enums are set to NONE, and the matching
            // fields are set to the same values.
            cmd.CommandText = "INSERT INTO " + this.TableName +
                " (" + vert_align_id_name + ", " + position_name + ", " +
                chainage_name + ", " + elevation_name + ", " + radius_name +
                ", " + camber_name + ", " + rounding_type_name + ", " +
                rounding_method_name + ", " + chainage_rounding_start_name +
                ", " + slope_left_name + ", " + tangent_length_left_name +
                ", " + chainage_rounding_end_name + ", " +
                slope_right_name + ", " + tangent_length_right_name +
                ") VALUES (" + this.ParentId.ToString() + ", " +
                this.SortOrder.ToString() + ", " + chainage.ToString(this.databaseContext.NumberFormat) + ", " +
                elevation.ToString(this.databaseContext.NumberFormat) + ", " + radius.ToString(this.databaseContext.NumberFormat) + ", " +
                (100000000.0).ToString(this.databaseContext.NumberFormat) + ", " +
                ((int)VertAlignRoundingType.NONE).ToString() + ", " +
                ((int)VertAlignRoundingMethod.NONE).ToString() + ", " +
                (100000000.0).ToString(this.databaseContext.NumberFormat) + ", " +
                (100000000.0).ToString(this.databaseContext.NumberFormat) + ", " +
                (100000000.0).ToString(this.databaseContext.NumberFormat) + ", " +
                (100000000.0).ToString(this.databaseContext.NumberFormat) + ", " +
                (100000000.0).ToString(this.databaseContext.NumberFormat) + ", " +
                (100000000.0).ToString(this.databaseContext.NumberFormat) + ")";
            // A non-zero result is taken as a successful insert. On zero, recordId and the value
            // fields keep their previous contents.
            Int64 errors = cmd.ExecuteNonQuery();

            if (errors != 0)
            {
                // The new id is taken as the largest id in the whole table, not just this
                // parent's, so this step depends on the inserted row receiving the highest id.
                cmd.CommandText = "SELECT " + id_name + " FROM " + this.TableName +
                    " ORDER BY " + id_name + " DESC LIMIT 1";
                this.recordId = Convert.ToInt32(cmd.ExecuteScalar());

                // Undo is recorded only when both this call and the object allow it. The DELETE
                // lands on the stack after any position restores that UpdatePosition pushed.
                if (f_undo && this.undoEnabled)
                {
                    this.undoStack.PushBack("DELETE FROM " + this.TableName +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }

                // Fields are copied only after the row exists, so the in-memory values match the
                // stored row.
                this.chainage = chainage;
                this.elevation = elevation;
                this.radius = radius;
                this.camber = 100000000.0;
                this.rounding_type = VertAlignRoundingType.NONE;
                this.rounding_method = VertAlignRoundingMethod.NONE;
                this.chainage_rounding_start = 100000000.0;
                this.slope_left = 100000000.0;
                this.tangent_length_left = 100000000.0;
                this.chainage_rounding_end = 100000000.0;
                this.slope_right = 100000000.0;
                this.tangent_length_right = 100000000.0;
            }
        }   // using cmd
        this.databaseContext.DbManager.Close();
    } // void init

    private void init(VerticalAlignment va, int position,
        double chainage, double elevation, double radius,
        double camber, VertAlignRoundingType rt, VertAlignRoundingMethod rm,
        double crs, double sl, double tll, double cre, double sr,
        double tlr, Boolean f_undo)
    {
        // Same steps as the shorter init above: parent lookup, free-slot search, shift, insert, id
        // fetch, undo entry, then field copy.
        this.ParentId = 0;
        if (va is StoredVerticalAlignment)
        {
            this.ParentId = ((StoredVerticalAlignment)va).Key;
        }

        using (var cmd = this.databaseContext.DbManager.Open(true))
        {
            cmd.CommandText = "SELECT MAX(" + position_name + ") FROM " + this.TableName +
                " WHERE " + vert_align_id_name + "=" + this.ParentId.ToString();
            object obj = cmd.ExecuteScalar();

            int max_position = (obj is DBNull ? 0 : Convert.ToInt32(obj))
                + 1;
            if (position > max_position || position == 0)
                position = max_position;
            if (max_position != position)
            {
                // As above, rows at or after the requested position are moved up by one first, so
                // the new row fits in without a duplicate position.
                this.UpdatePosition(position);
            }

            this.SortOrder = position;

            // All fourteen columns are written from the arguments, and afterwards they are
            // copied into fields.
            cmd.CommandText = "INSERT INTO " + this.TableName +
                " (" + vert_align_id_name + ", " + position_name + ", " +
                chainage_name + ", " + elevation_name + ", " + radius_name +
                ", " + camber_name + ", " + rounding_type_name + ", " +
                rounding_method_name + ", " + chainage_rounding_start_name +
                ", " + slope_left_name + ", " + tangent_length_left_name +
                ", " + chainage_rounding_end_name + ", " +
                slope_right_name + ", " + tangent_length_right_name +
                ") VALUES (" + this.ParentId.ToString() + ", " +
                this.SortOrder.ToString() + ", " + chainage.ToString(this.databaseContext.NumberFormat) + ", " +
                elevation.ToString(this.databaseContext.NumberFormat) + ", " + radius.ToString(this.databaseContext.NumberFormat) +
                ", " + camber.ToString(this.databaseContext.NumberFormat) +
                ", " + ((int)rt).ToString() +
                ", " + ((int)rm).ToString() +
                ", " + crs.ToString(this.databaseContext.NumberFormat) +
                ", " + sl.ToString(this.databaseContext.NumberFormat) +
                ", " + tll.ToString(this.databaseContext.NumberFormat) +
                ", " + cre.ToString(this.databaseContext.NumberFormat) +
                ", " + sr.ToString(this.databaseContext.NumberFormat) +
                ", " + tlr.ToString(this.databaseContext.NumberFormat) + ")";
            // If no row is written, recordId and all value fields stay unchanged, while ParentId
            // and SortOrder already hold the new values.
            Int64 errors = cmd.ExecuteNonQuery();

            if (errors != 0)
            {
                cmd.CommandText = "SELECT " + id_name + " FROM " + this.TableName +
                    " ORDER BY " + id_name + " DESC LIMIT 1";
                // As in the shorter init, the highest id in the table is taken to be the row just
                // inserted.
                this.recordId = Convert.ToInt32(cmd.ExecuteScalar());

                if (f_undo && this.undoEnabled)
                {
                    this.undoStack.PushBack("DELETE FROM " + this.TableName +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }

                this.chainage = chainage;
                this.elevation = elevation;
                this.radius = radius;
                this.camber = camber;
                this.rounding_type = rt;
                this.rounding_method = rm;
                this.chainage_rounding_start = crs;
                this.slope_left = sl;
                this.tangent_length_left = tll;
                this.chainage_rounding_end = cre;
                this.slope_right = sr;
                this.tangent_length_right = tlr;
            }
        } // using cmd
        this.databaseContext.DbManager.Close();
    } // void init

    /// <summary>
    /// get or set the chainage of the alignment element
    /// </summary>
    public override double Chainage
    {
        get { return this.chainage; }
        set
        {
            // When the value is equal by Constants.Values.IsEqual, nothing happens: no statement
            // runs and no undo entry is pushed.
            if (!Constants.Values.IsEqual(value, this.chainage))
            {
                if (undoEnabled)
                {
                    // The undo entry is built before the field is assigned because it must carry
                    // the old value; assigning first would record the new value instead. Both
                    // strings use the context's NumberFormat, the same as the inserts, so the
                    // stored text and the undo text use one format.
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + chainage_name + "=" +
                        this.chainage.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.chainage = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    // The row is found by recordId. While the element has no row (recordId 0), the
                    // field still changes in memory and the UPDATE targets id 0.
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + chainage_name + "=" +
                        this.chainage.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();

                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // chainage

    /// <summary>
    /// get or set the radius of the alignment element
    /// </summary>
    public override double Radius
    {
        get { return this.radius; }
        set
        {
            // Same steps as the Chainage setter: skip on an equal value, push the old radius as an
            // undo UPDATE, assign, then write the row.
            if (!Constants.Values.IsEqual(value, this.radius))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + radius_name + "=" +
                        this.radius.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.radius = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + radius_name + "=" +
                        this.radius.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();

                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // radius

    /// <summary>
    /// get or set the elevation of the alignment element
    /// </summary>
    public override double Elevation
    {
        get { return this.elevation; }
        set
        {
            // Follows the Chainage setter step for step, on the elevation column.
            if (!Constants.Values.IsEqual(value, this.elevation))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + elevation_name + "=" +
                        this.elevation.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.elevation = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + elevation_name + "=" +
                        this.elevation.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();
                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // elevation

    /// <summary>
    /// get or set the camber of the alignment element
    /// </summary>
    public override double Camber
    {
        get { return this.camber; }
        set
        {
            // Follows the Chainage setter step for step, on the camber column.
            if (!Constants.Values.IsEqual(value, this.camber))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + camber_name + "=" +
                        this.camber.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.camber = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + camber_name + "=" +
                        this.camber.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();
                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // camber

    /// <summary>
    /// get or set the rounding type of the alignment element
    /// </summary>
    public override VertAlignRoundingType RoundingType
    {
        get { return this.rounding_type; }
        set
        {
            // Enums are compared exactly, with no tolerance, and are stored as their integer value
            // via Convert.ToInt32, matching the (int) casts in the inserts.
            if (value != this.rounding_type)
            {
                if (undoEnabled)
                {
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + rounding_type_name + "=" +
                        System.Convert.ToInt32(this.rounding_type) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.rounding_type = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + rounding_type_name + "=" +
                        System.Convert.ToInt32(this.rounding_type) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();
                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // RoundingType

    /// <summary>
    /// get or set the rounding start of the chainage
    /// </summary>
    public override double ChainageRoundingStart
    {
        get { return this.chainage_rounding_start; }
        set
        {
            // Same compare, undo push, assign and write steps as the Chainage setter, on
            // chainage_rounding_start.
            if (!Constants.Values.IsEqual(value, this.chainage_rounding_start))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + chainage_rounding_start_name + "=" +
                        this.chainage_rounding_start.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.chainage_rounding_start = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + chainage_rounding_start_name + "=" +
                        this.chainage_rounding_start.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();
                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // ChainageRoundingStart

    /// <summary>
    /// get or set the slope left of the alignment element
    /// </summary>
    public override double SlopeLeft
    {
        get { return this.slope_left; }
        set
        {
            // Same compare, undo push, assign and write steps as the Chainage setter, on
            // slope_left.
            if (!Constants.Values.IsEqual(value, this.slope_left))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + slope_left_name + "=" +
                        this.slope_left.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.slope_left = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + slope_left_name + "=" +
                        this.slope_left.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();
                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // SlopeLeft

    /// <summary>
    /// get or set the tangent length left of the alignment element
    /// </summary>
    public override double TangentLengthLeft
    {
        get { return this.tangent_length_left; }
        set
        {
            // Same compare, undo push, assign and write steps as the Chainage setter, on
            // tangent_length_left.
            if (!Constants.Values.IsEqual(value, this.tangent_length_left))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + tangent_length_left_name + "=" +
                        this.tangent_length_left.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.tangent_length_left = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + tangent_length_left_name + "=" +
                        this.tangent_length_left.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();
                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // TangentLengthLeft

    /// <summary>
    /// get or set the rounding end of the chainage
    /// </summary>
    public override double ChainageRoundingEnd
    {
        get { return this.chainage_rounding_end; }
        set
        {
            // Same compare, undo push, assign and write steps as the Chainage setter, on
            // chainage_rounding_end.
            if (!Constants.Values.IsEqual(value, this.chainage_rounding_end))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + chainage_rounding_end_name + "=" +
                        this.chainage_rounding_end.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.chainage_rounding_end = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + chainage_rounding_end_name + "=" +
                        this.chainage_rounding_end.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();
                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // ChainageRoundingEnd

    /// <summary>
    /// get or set the slope right of the alignment element
    /// </summary>
    public override double SlopeRight
    {
        get { return this.slope_right; }
        set
        {
            // Same compare, undo push, assign and write steps as the Chainage setter, on
            // slope_right.
            if (!Constants.Values.IsEqual(value, this.slope_right))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + slope_right_name + "=" +
                        this.slope_right.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.slope_right = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + slope_right_name + "=" +
                        this.slope_right.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();
                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // SlopeRight

    /// <summary>
    /// get or set the tangent length right of the alignment element
    /// </summary>
    public override double TangentLengthRight
    {
        get { return this.tangent_length_right; }
        set
        {
            // Same compare, undo push, assign and write steps as the Chainage setter, on
            // tangent_length_right.
            if (!Constants.Values.IsEqual(value, this.tangent_length_right))
            {
                if (undoEnabled)
                {
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + tangent_length_right_name + "=" +
                        this.tangent_length_right.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.tangent_length_right = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + tangent_length_right_name + "=" +
                        this.tangent_length_right.ToString(this.databaseContext.NumberFormat) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();
                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // TangentLengthRight

    /// <summary>
    /// get or set the rounding method of the alignment element
    /// </summary>
    public override VertAlignRoundingMethod RoundingMethod
    {
        get { return this.rounding_method; }
        set
        {
            // As with RoundingType, the value is compared exactly and written as its integer.
            if (value != this.rounding_method)
            {
                if (undoEnabled)
                {
                    undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + rounding_method_name + "=" +
                        System.Convert.ToInt32(this.rounding_method) +
                        " WHERE " + id_name + "=" + this.recordId.ToString());
                }
                this.rounding_method = value;

                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + rounding_method_name + "=" +
                        System.Convert.ToInt32(this.rounding_method) +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();
                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // rounding_method

    /// <summary>
    /// change the position of the alignment element within its master alignment
    /// </summary>
    public int Order
    {
        get { return this.SortOrder; }
        set
        {
            // Only this row's position is rewritten: other elements are not shifted and no undo
            // entry is pushed. Example: moving an element from 3 to 1 leaves the element already
            // at 1 there as well.
            int newPosition = value;
            int oldPosition = this.SortOrder;
            if (newPosition != oldPosition)
            {
                this.SortOrder = value;
                using (var cmd = this.databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + position_name + "=" +
                        this.SortOrder.ToString() +
                        " WHERE " + id_name + "=" + this.recordId.ToString();
                    cmd.ExecuteNonQuery();
                } // using cmd
                this.databaseContext.DbManager.Close();
            }
        } // set
    } // position

    /// <summary>
    /// updatepositions of hAlignments in the same
    /// </summary>
    /// <param name="pos"></param>
    private void UpdatePosition(int pos)
    {
        using (var cmd = this.databaseContext.DbManager.Open(true))
        {
            // Rows of the same parent at or above pos are gathered first and updated only after
            // the reader is disposed, because the same command is reused for the UPDATEs.
            cmd.CommandText = "SELECT " + id_name + ", " + position_name + " FROM " +
                this.TableName + " WHERE " + vert_align_id_name + "=" +
                this.ParentId.ToString() + " AND " + position_name + ">=" +
                pos.ToString();
            Dictionary<int, int> dic = new Dictionary<int, int>();
            using (var rd = cmd.ExecuteReader())
            {
                while (rd.Read())
                {
                    // Keys are row ids, so Dictionary.Add throws if an id came back twice.
                    dic.Add(rd.GetInt32(0), rd.GetInt32(1));
                } // while
            } // using rd

            foreach (KeyValuePair<int, int> item in dic)
            {
                if (undoEnabled)
                {
                    // Each shifted row pushes an UPDATE back to its old position before its own +1
                    // write. Example: pos 2 with rows at 2 and 3 moves them to 3 and 4, and pushes
                    // restores to 2 and 3.
                    this.undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + position_name + "=" +
                        item.Value.ToString() + " WHERE " + id_name + "=" +
                        item.Key.ToString());
                }
                cmd.CommandText = "UPDATE " + this.TableName +
                    " SET " + position_name + "=" +
                    (item.Value + 1).ToString() + " WHERE " + id_name + "=" +
                    item.Key.ToString();
                cmd.ExecuteNonQuery();
            }
        } // using cmd
        this.databaseContext.DbManager.Close();
    } // void UpdatePositions

    /// <summary>
    /// update_positions
    /// </summary>
    /// <param name="pos"></param>
    private void update_positions(int pos)
    {
        using (var cmd = this.databaseContext.DbManager.Open(true))
        {
            // Counterpart of UpdatePosition for removal: rows strictly after pos move down by one.
            // Example: after the element at position 2 of 1..4 is deleted, the rows at 3 and 4
            // become 2 and 3.
            cmd.CommandText = "SELECT " + id_name + "," + position_name +
                " FROM " + this.TableName + " WHERE " + vert_align_id_name + "=" +
                this.ParentId.ToString() + " AND " + position_name + ">" +
                pos.ToString();

            Dictionary<int, int> dic = new Dictionary<int, int>();
            using (var rd = cmd.ExecuteReader())
            {
                while (rd.Read())
                {
                    dic.Add(rd.GetInt32(0), rd.GetInt32(1));
                }  // while
            } // using rd

            foreach (KeyValuePair<int, int> item in dic)
            {
                if (undoEnabled)
                {
                    // The old position is pushed before the row is rewritten, so the undo text
                    // holds the value before the shift.
                    this.undoStack.PushBack("UPDATE " + this.TableName +
                        " SET " + position_name + "=" +
                        item.Value.ToString() + " WHERE " + id_name + "=" +
                        item.Key.ToString());
                }
                cmd.CommandText = "UPDATE " + this.TableName +
                        " SET " + position_name + "=" +
                        (item.Value - 1).ToString() +
                        " WHERE " + id_name + "=" + item.Key.ToString();
                cmd.ExecuteNonQuery();
            }
        } // using cmd
        this.databaseContext.DbManager.Close();
    } // void update_positions

    /// <summary>
    /// delete the alignment element
    /// </summary>
    public override void Delete()
    {
        using (var cmd = this.databaseContext.DbManager.Open(true))
        {
            // Removing the row pushes no undo entry of its own; only the position shifts in
            // update_positions do, when undo is enabled.
            cmd.CommandText = "DELETE FROM " + this.TableName +
                " WHERE " + id_name + "=" + this.recordId.ToString();
            cmd.ExecuteNonQuery();
        } // using cmd
        this.databaseContext.DbManager.Close();

        // This call must come before init(), which zeros the ParentId and SortOrder that
        // update_positions uses to find the rows to shift.
        this.update_positions(this.SortOrder);

        // Afterwards recordId is 0, so IsSaved is false and Equals treats this object like any
        // other unsaved element. The value fields keep their last values.
        this.init();
    } // void delete

    /// <summary>
    /// Override the toString function
    /// </summary>
    /// <returns>string</returns>
    public override string ToString()
    {
        return "vertalignelement: position=" + this.SortOrder.ToString() +
            ",id=" + this.recordId.ToString();
    } // string
    #endregion

    #region SGIundoobject
    /// <summary>
    /// get the undo container
    /// </summary>
    public override AlneLor.Undo.IUndoContainer UndoContainer
    {
        // Null when the object was built without undo, because undoStack is only created in that
        // case.
        get { return this.undoStack; }
    }
    #endregion

    public int Id
    {
        get { return this.recordId; }
    }

    public bool IsSaved
    {
        // A recordId of 0 is set by init and kept when open finds no row, an insert writes
        // nothing, or Delete has run.
        get { return this.recordId > 0; }
    }

    public override int GetHashCode()
    {
        // Hash and equality both use recordId alone, so two objects for the same row are equal,
        // and all unsaved objects (id 0) are equal to each other.
        return this.recordId;
    }

    public override bool Equals(Object p)
    {
        // Null or an object of any other type gives false.
        StoredVerticalAlignment2 elmt = p as StoredVerticalAlignment2;
        return elmt != null ? this.recordId == elmt.Id : false;
    }
} // class StoredVerticalAlignment2
