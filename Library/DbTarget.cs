/*
 * Holds the data of a measuring target and ties it to a row of cylenix_target. A target is read by
 * id, built from values already read, or produced by Init. Init looks for a row whose type,
 * height, prism constant, distance offset and property all match, and inserts one only when none
 * does. The value setters never update a row in place: each changed value goes through Update back
 * into Init. The object can therefore move to another, possibly shared, row and take its id, while
 * the previous row is left as it was.
 */
using AlneLor;
using AlneLor.Data.Cylenix;
using System;
using System.Data.Common;

internal class DbTarget : Target, IIdentifiable
{
    private DatabaseContext mDb;
    /// <summary>
    /// Row id. It is -1 until a row is loaded, found or inserted, which keeps IsSaved false.
    /// </summary>
    private int wId;
    protected double height;
    protected double prismConst;
    protected double distanceOffset;
    protected bool prismCorrectionActive;
    /// <summary>
    /// Property bit field; bit 0 holds the prism correction flag.
    /// </summary>
    private int wProperty;
    protected TargetTypeRw targetType = TargetTypeRw.Target_Default;

    /// <summary>
    /// Init runs before mDb is set, which works because it touches only fields and not the
    /// database.
    /// </summary>
    public DbTarget(DatabaseContext db)
    {
        Init();
        mDb = db;
    }

    /// <summary>
    /// If no row has this id, wId stays -1 and the defaults from Init remain.
    /// </summary>
    public DbTarget(int id, DatabaseContext db) : this(db)
    {
        LoadTarget(id);
    }

    /// <summary>
    /// Builds the target from values already read, with no database access; prism correction comes
    /// from bit 0 of property.
    /// </summary>
    public DbTarget(int id, TargetTypeRw targetType, double height, double prismConst, double distanceOffset, int property, DatabaseContext db) : this(db)
    {
        this.targetType = targetType;
        wId = id;
        this.height = height;
        this.prismConst = prismConst;
        this.distanceOffset = distanceOffset;
        mUpdateEnabled(property);
    }

    private void Init()
    {
        // These are the values of a target that has not been loaded or stored.
        height = 100000000.0;
        prismConst = 100000000.0;
        distanceOffset = 0;
        wId = -1;
        prismCorrectionActive = false;
        targetType = TargetTypeRw.Target_Default;
        wProperty = 0;
    }

    override public double Height
    {
        get
        {
            return height;
        }
        set
        {
            // A value that Values.IsEqual treats as equal is ignored. Otherwise Update runs the
            // lookup again, which can change Id.
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, height))
                return;

            height = value;
            Update();
        }
    }

    override public double PrismConst
    {
        get
        {
            return prismConst;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, prismConst))
                return;

            prismConst = value;
            Update();
        }
    }

    override public TargetTypeRw TargetType
    {
        get
        {
            return targetType;
        }
        set
        {
            TargetTypeRw oldValue = value;
            TargetTypeRw newValue = targetType;

            // An unchanged type returns before Update.
            if (oldValue == newValue)
                return;

            targetType = value;
            Update();
        }
    }

    override public bool ActivePrismCorrection
    {
        get
        {
            return prismCorrectionActive;
        }
        set
        {
            bool oldValue = prismCorrectionActive;
            bool newValue = value;

            if (oldValue == newValue)
                return;

            prismCorrectionActive = value;
            // The property is rebuilt from bit 0 alone, so the other bits of the old value are
            // dropped. For example, a property of 6 becomes 1 when correction is switched on and 0
            // when it is switched off. A changed value then goes through Update.
            pProperty = mGetEnabledInteger();
        }
    }

    private void LoadTarget(int id)
    {
        using (DbCommand command = mDb.DbManager.Open(true))
        {
            // Height, prism constant, distance offset, type and property are read. A NULL type
            // reads as Target_Unknown, as in the repository's target list.
            command.CommandText = "select height,prism_const,distance_offset,typ,property from cylenix_target where id=" + id.ToString();
            using (DbDataReader data = command.ExecuteReader())
            {
                // The fields change only when the row exists.
                if (data.Read())
                {
                    wId = id;

                    height = data.GetDouble(0);
                    prismConst = data.GetDouble(1);
                    distanceOffset = data.GetDouble(2);
                    targetType = data.IsDBNull(3) ? TargetTypeRw.Target_Unknown : (TargetTypeRw)data.GetInt32(3);
                    mUpdateEnabled(Convert.ToInt32(data.GetValue(4)));
                }
            }
        }
        // The using block disposes the command before the manager is closed.
        mDb.DbManager.Close();
    }

    private void Insert(TargetTypeRw targetType, double height, double prismConst, double distanceOffset, int property)
    {
        using (DbCommand command = mDb.DbManager.Open(true))
        {
            command.CommandText = "insert into " + GetTableName() + " (typ,height,prism_const,distance_offset,property) values("
                                + Convert.ToInt32(targetType).ToString() + ","
                                + height.ToString(mDb.NumberFormat) + ","
                                + prismConst.ToString(mDb.NumberFormat) + ","
                                + distanceOffset.ToString(mDb.NumberFormat) + ","
                                + property.ToString() + ")";
            // The id and the fields are set only when the insert reports a row. last_insert_rowid
            // is asked on the same command, so it returns the id of this insert.
            if (command.ExecuteNonQuery() != 0)
            {
                command.CommandText = "select last_insert_rowid()";
                wId = Convert.ToInt32(command.ExecuteScalar());
                this.height = height;
                this.prismConst = prismConst;
                this.distanceOffset = distanceOffset;
                this.targetType = targetType;
                mUpdateEnabled(property);
            }
        }
        mDb.DbManager.Close();
    }

    public int Id
    {
        get
        {
            return wId;
        }
    }

    private void Update()
    {
        // Passes the current values back to Init, so every setter ends in a lookup of a matching
        // row or in an insert.
        Init(targetType, height, prismConst, distanceOffset, prismCorrectionActive);
    }

    public bool IsSaved
    {
        get
        {
            // False for the initial id -1, and true once any positive row id is held.
            return wId > 0;
        }
    }

    override public double DistanceOffset
    {
        get
        {
            return distanceOffset;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, distanceOffset))
                return;

            distanceOffset = value;
            Update();
        }
    }
    
    private int pProperty
    {
        get
        {
            return wProperty;
        }
        set
        {
            int oldValue = value;
            int newValue = wProperty;

            if (oldValue == newValue)
                return;

            wProperty = value;
            // Init recomputes the property from prismCorrectionActive, so only bit 0 of this value
            // reaches the stored row.
            Update();
        }
    }

    private void mUpdateEnabled(int value)
    {
        prismCorrectionActive = mConvertIntEnabledValue(value, 0);
        wProperty = value;
    }

    private int mGetEnabledInteger()
    {
        // Starts from 0 rather than from wProperty, so the result is always 1 or 0.
        int result = 0;
        mConvertBoolEnabledToInt(ref result, prismCorrectionActive, 0);
        return result;
    }

    private bool mConvertIntEnabledValue(int enabledValue, int positionIndex)
    {
        // Tests one bit: at position 0, the value 3 gives true and 2 gives false.
        return (enabledValue & (1 << positionIndex)) != 0;
    }

    private void mConvertBoolEnabledToInt(ref int enabledInt, bool enabledBool, int positionIndex)
    {
        // Sets or clears one bit and leaves the rest unchanged.
        if (enabledBool)
            enabledInt = enabledInt | (1 << positionIndex);
        else
            enabledInt = enabledInt & ~(1 << positionIndex);
    }

    /// <summary>Looks up a stored target with the supplied values and inserts one when none exists</summary>
    override public void Init(TargetTypeRw targetType, double height, double prismConst, double distanceOffset, bool activePrismCorrection)
    {
        // The flag is set first because mGetEnabledInteger reads it; the property is then 1 or 0.
        prismCorrectionActive = activePrismCorrection;
        int property = mGetEnabledInteger();

        object _id = null;
        using (DbCommand command = mDb.DbManager.Open(true))
        {
            // Every column must match exactly, with numbers compared as the literals formatted by
            // mDb.NumberFormat. When several rows match, ExecuteScalar yields the id from the
            // first row returned.
            command.CommandText = "select id from cylenix_target where typ=" + Convert.ToInt32(targetType).ToString()
                                + " and height=" + height.ToString(mDb.NumberFormat)
                                + " and prism_const=" + prismConst.ToString(mDb.NumberFormat)
                                + " and distance_offset=" + distanceOffset.ToString(mDb.NumberFormat)
                                + " and property=" + property.ToString();
            _id = command.ExecuteScalar();
        }
        mDb.DbManager.Close();

        // ExecuteScalar gives null when no row matches, and a DBNull result is also treated as no
        // match.
        if (_id is DBNull || _id == null)
        {
            Insert(targetType, height, prismConst, distanceOffset, property);
            return;
        }

        // An existing row is reused, so several DbTarget objects and backsights can hold the same
        // id. A later setter on one of them moves only that object to another row.
        wId = Convert.ToInt32(_id);
        this.targetType = targetType;
        this.height = height;
        this.prismConst = prismConst;
        this.distanceOffset = distanceOffset;
        prismCorrectionActive = activePrismCorrection;
        wProperty = property;
    }

    /// <summary>Test this target for equality to the <i>obj</i> parameter.</summary>
    override public bool Equals(object obj)
    {
        // Any IIdentifiable with the same id counts as equal, including objects of other types
        // such as a backsight with that number.
        IIdentifiable other = obj as IIdentifiable;

        if (other != null)
            return (other.Id == wId);

        return false;
    }

    /// <summary>
    /// LoadTarget and Init use this same literal directly in their statements.
    /// </summary>
    public static string GetTableName()
    {
        return "cylenix_target";
    }
}
