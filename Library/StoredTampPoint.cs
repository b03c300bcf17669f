/*
 * Keeps one tamp point as a database row, holding each column in a field and writing every change
 * to a persisted property straight into the row found by id. When undo is on, each persisted
 * setter first pushes an UPDATE that puts the old value back onto the undo stack, then stores the
 * new value and runs its own UPDATE. Points come in either through FromReader, which maps a query
 * row by column index into the full constructor, or through Init, which inserts a new row and
 * takes the id SQLite assigned. Every database step gets a command from the parent's DbManager,
 * disposes it, then calls Close. Delete removes the row and resets id to 0, and equality and
 * hashing depend on id alone.
 */
using System;

/// <summary>
/// Overrides TampPoint's members with database-backed versions and exposes Id through
/// IIdentifiable, the same interface Create uses to read the id of its parent project.
/// </summary>
internal class StoredTampPoint : AlneLor.Data.CylenixTamp.TampPoint, IIdentifiable
{
    /// <summary>
    /// Row id: 0 after construction until Create inserts a row, and 0 again after Delete; every
    /// UPDATE and DELETE puts it in its WHERE clause.
    /// </summary>
    private int id;
    /// <summary>
    /// Written to the parentid column on insert; in FromReader it comes from the LocalId argument,
    /// not from the reader.
    /// </summary>
    private int coreId;
    /// <summary>
    /// Supplies the DbManager for every command and the NumberFormat used for every number written
    /// into SQL text.
    /// </summary>
    private DatabaseContext parent;
    /// <summary>
    /// When false, undoStack stays null, and every setter checks this flag before touching the
    /// stack.
    /// </summary>
    protected bool undoEnabled;
    protected AlneLor.Data.Undo.Ado.DbUndoStack undoStack;
    /// <summary>
    /// Set to "tamppoint" by the private Init, which both constructors reach, so it is in place
    /// before any SQL is built from it.
    /// </summary>
    protected string tableName;
    protected string pointName;
    protected string pointCode;
    protected double chainageValue;
    protected double globalChainageValue;
    protected double dCantValue;
    protected double dqRawValue;
    protected double dhRawValue;
    protected double dqMeasValue;
    protected double dhMeasValue;
    protected double dqRampValue;
    protected double dhRampValue;
    protected double gaugeValue;
    /// <summary>
    /// Create sets both limits to 1e+08; this class has no setters for them, so they change only
    /// through construction.
    /// </summary>
    protected double horizontalLimit;
    protected double verticalLimit;
    protected int order;
    protected AlneLor.Side heightRefSideValue;
    protected AlneLor.Side horRefSideValue;
    protected AlneLor.VorsysPointType vorsysPointKind;
    private AlneLor.Data.Basic.Origin origin;
    protected bool isDeleted;
    protected bool isSelected;
    /// <summary>
    /// The temp values and the selection flag live only in memory; no member of this class writes
    /// them to the database or the undo stack.
    /// </summary>
    protected int dqTempValue;
    protected int dhTempValue;
    protected DateTime pointTimestamp;
    /// <summary>
    /// Create sets 0 through GetDefaultRevision; FromReader reads it from column 27.
    /// </summary>
    protected int revision;

    public const string FieldNames = "i,t,n,c,a,g,b,q,h,l,e,r,m,u,s,f,y,k,j,o,z,d,doa,dob,ina,x,dt,p";

    /// <summary>
    /// Short constructor: builds the undo stack on the parent's DbManager only when doStack is
    /// true, then sets defaults. The point has no row until Init is called.
    /// </summary>
    public StoredTampPoint(DatabaseContext parent, bool doStack)
    {
        this.undoEnabled = doStack;
        this.parent = parent;
        // parent.DbManager is read here only when undo is enabled, so with doStack false this line
        // does not dereference parent.
        undoStack = (!this.undoEnabled) ? null : new AlneLor.Data.Undo.Ado.DbUndoStack(this.parent.DbManager);

        // Must run before any database call, because it is the only place tableName gets its
        // value.
        this.Init();
    }
    /// <summary>
    /// Full constructor for points that already have a row: chains to the short constructor first
    /// so tableName and the undo stack exist, then overwrites the fields. It runs no SQL, and
    /// unlike Create it passes name and code through without DataChecker.
    /// </summary>
    public StoredTampPoint(int id, int coreId, string refName, string refCode, double ch, double globalCh, double dc, double refDqRaw, double refDhRaw, double inputDqMeas, double inputDhMeas, double outputDqRamp, double outputDhRamp, double gauge, AlneLor.Side refSideHeight, AlneLor.Side refSideHor, AlneLor.VorsysPointType pointType, AlneLor.Data.Basic.Origin o, double horLimit, double verLimit, int order, bool deleted, DateTime timestamp, int revision, DatabaseContext parent, bool doStack)
        : this(parent, doStack)
    {
        // Replaces the 0 that the private Init just set.
        this.id = id;
        this.coreId = coreId;
        this.pointName = refName;
        this.pointCode = refCode;
        this.chainageValue = ch;
        this.globalChainageValue = globalCh;
        this.dCantValue = dc;
        this.dqRawValue = refDqRaw;
        this.dhRawValue = refDhRaw;
        this.dqMeasValue = inputDqMeas;
        this.dhMeasValue = inputDhMeas;
        this.dqRampValue = outputDqRamp;
        this.dhRampValue = outputDhRamp;
        this.gaugeValue = gauge;
        this.heightRefSideValue = refSideHeight;
        this.horRefSideValue = refSideHor;
        this.vorsysPointKind = pointType;
        this.origin = o;
        this.isDeleted = deleted;
        this.pointTimestamp = timestamp;
        this.horizontalLimit = horLimit;
        this.verticalLimit = verLimit;
        this.order = order;
        this.SaveRevision(revision);
    }

    /// <summary>
    /// Sets only these fields; the rest keep their language defaults or the values the full
    /// constructor assigns afterwards.
    /// </summary>
    private void Init()
    {
        id = 0;
        pointName = "";
        tableName = "tamppoint";
        dhTempValue = 0;
        dqTempValue = 0;
        isSelected = false;
    }

    /// <summary>
    /// Fills every field, inserts one row with all columns, and on success reads back the id SQLite
    /// assigned. Limits, order and revision get fixed defaults here rather than coming from
    /// arguments.
    /// </summary>
    private void Create(AlneLor.Data.CylenixTamp.CylenixTampProject parent, string name, string code, double refChainage, double globalChainage, double deltaCant, double refDqRaw, double refDhRaw, double inputDqMeas, double inputDhMeas, double outputDqRamp, double outputDhRamp, double gauge, AlneLor.Side sideHeight, AlneLor.Side sideHorit, AlneLor.VorsysPointType pointType, AlneLor.Data.Basic.Origin origin, DateTime timestamp, bool deleted)
    {
        this.horizontalLimit = 1e+08;
        this.verticalLimit = 1e+08;
        this.order = 0;
        this.revision = this.GetDefaultRevision();
        this.pointTimestamp = timestamp;

        // Name and code are made valid by DataChecker before they are stored and inserted.
        this.pointName = AlneLor.Data.Helper.DataChecker.CreateValidPointName(name);
        this.pointCode = AlneLor.Data.Helper.DataChecker.CreateValidCode(code);
        this.chainageValue = refChainage;
        this.globalChainageValue = globalChainage;
        this.dCantValue = deltaCant;
        this.dqRawValue = refDqRaw;
        this.dhRawValue = refDhRaw;
        this.dqMeasValue = inputDqMeas;
        this.dhMeasValue = inputDhMeas;
        this.dqRampValue = outputDqRamp;
        this.dhRampValue = outputDhRamp;
        this.gaugeValue = gauge;
        this.heightRefSideValue = sideHeight;
        this.horRefSideValue = sideHorit;
        this.vorsysPointKind = pointType;
        this.origin = origin;
        this.isDeleted = deleted;

        // coreId changes only when the project implements IIdentifiable; otherwise it keeps its
        // current value, which for a fresh instance is 0.
        IIdentifiable identifiable = parent as IIdentifiable;
        if (identifiable != null)
            this.coreId = identifiable.Id;

        // originTime is stored with ToDB while the point timestamp uses ToLongDB; FromReader
        // matches this, reading column 21 as a string and column 26 as an Int64.
        string timestampAsString = AlneLor.Conversions.TimestampConverter.ToDB(origin.Time);
        // Open(true) hands back the command to use; it is disposed in finally and the manager is
        // closed afterwards.
        System.Data.Common.DbCommand pameterCmd = this.parent.DbManager.Open(true);
        try
        {
            // Numbers go in as quoted literals formatted with parent.NumberFormat, and enums and
            // the deleted flag as integers through Convert.ToInt32, so isDeleted true becomes '1'.
            // The four text values are bound as parameters. Each value must stay in the same
            // position as its column in the list.
            pameterCmd.CommandText = "INSERT INTO " + this.tableName + " (parentid, ch, globalch, dc, refDqRaw, refDhRaw, " +
                                     "inputDqMeas, inputDhMeas, outputDqRamp, outputDhRamp, gauge, " +
                                     "refsideheight, refsidehor, pointtype, name, code, originname, originorigintype, " +
                                     "originProjectName, originProjectType, originTime, horlimit, verlimit, pointorder, " +
                                     "del, timestamp, rev) VALUES ('" + this.coreId.ToString() + "','" +
                                     this.chainageValue.ToString(this.parent.NumberFormat) + "','" +
                                     this.globalChainageValue.ToString(this.parent.NumberFormat) + "','" +
                                     this.dCantValue.ToString(this.parent.NumberFormat) + "','" +
                                     this.dqRawValue.ToString(this.parent.NumberFormat) + "','" +
                                     this.dhRawValue.ToString(this.parent.NumberFormat) + "','" +
                                     this.dqMeasValue.ToString(this.parent.NumberFormat) + "','" +
                                     this.dhMeasValue.ToString(this.parent.NumberFormat) + "','" +
                                     this.dqRampValue.ToString(this.parent.NumberFormat) + "','" +
                                     this.dhRampValue.ToString(this.parent.NumberFormat) + "','" +
                                     this.gaugeValue.ToString(this.parent.NumberFormat) + "','" +
                                     Convert.ToInt32(this.heightRefSideValue) + "','" +
                                     Convert.ToInt32(this.horRefSideValue) + "','" +
                                     Convert.ToInt32(this.vorsysPointKind) + "',@name,@code,@originName,'" +
                                     Convert.ToInt32(this.origin.OriginType) + "',@originProjectName,'" +
                                     Convert.ToInt32(this.origin.ProjectType) + "','" + timestampAsString + "','" +
                                     this.horizontalLimit.ToString(this.parent.NumberFormat) + "','" +
                                     this.verticalLimit.ToString(this.parent.NumberFormat) + "','" +
                                     this.order.ToString(this.parent.NumberFormat) + "','" +
                                     Convert.ToInt32(this.isDeleted) + "','" +
                                     AlneLor.Conversions.TimestampConverter.ToLongDB(this.pointTimestamp) + "','" +
                                     this.revision + "')";

            // Binds the placeholders that appear in the VALUES list: @name, @code, @originName and
            // @originProjectName.
            pameterCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@name", this.pointName));
            pameterCmd.Parameters.Add(new System.Data
                .SQLite.SQLiteParameter("@code", this.pointCode));
            pameterCmd.Parameters.Add(new System.Data.SQLite
                .SQLiteParameter("@originName", this.origin.Name));
            pameterCmd.Parameters.Add(new System.Data
                .SQLite.SQLiteParameter("@originProjectName", this.origin.ProjectName));
            // ExecuteNonQuery returns the count of affected rows; only a nonzero count leads to
            // reading the new id, so a failed insert leaves id at 0.
            if (pameterCmd.ExecuteNonQuery() != 0)
            {
                // last_insert_rowid() belongs to the connection, so it has to run on this same
                // command before Close. Every row of the SELECT carries the same value, and
                // ExecuteScalar takes the first.
                pameterCmd.CommandText = "SELECT last_insert_rowid() FROM " + this.tableName;
                this.id = Convert.ToInt32(pameterCmd.ExecuteScalar());
                this.pointName = name;
            }
        }
        finally
        {
            if (pameterCmd != null)
                pameterCmd.Dispose();
        }

        // Reached only when the command completes without throwing.
        this.parent.DbManager.Close();
    }

    /// <summary>
    /// Every persisted setter below has this shape: compare, record the old value for undo, store
    /// the new value, write it to the row.
    /// </summary>
    public override string Name
    {
        get
        {
            return this.pointName;
        }
        set
        {
            // A value that equals the current name returns with no write and no undo entry. The
            // comparison uses the raw value, so a value that DataChecker turns into the current
            // name is still written and still pushes an undo entry.
            if (!(value != this.pointName))
                return;
            // Runs before pointName changes, so the undo statement binds the old name; putting it
            // after the assignment would record the new one.
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET name=@name WHERE id=" + this.id.ToString(), new System.Data.SQLite.SQLiteParameter("@name", this.pointName));
            this.pointName = AlneLor.Data.Helper.DataChecker.CreateValidPointName(value);
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                // The name travels as a parameter, while the id is concatenated into the
                // statement.
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET name=@name WHERE id=" + this.id.ToString();
                dbCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@name", this.pointName));
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// Same steps as Name, applied to the code column with DataChecker.CreateValidCode.
    /// </summary>
    public override string Code
    {
        get
        {
            return this.pointCode;
        }
        set
        {
            // Plain string comparison against the raw value; validation happens only after this
            // check.
            if (!(value != this.pointCode))
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET code=@code WHERE id=" + this.id.ToString(), new System.Data.SQLite.SQLiteParameter("@code", this.pointCode));
            this.pointCode = AlneLor.Data.Helper.DataChecker.CreateValidCode(value);
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET code=@code WHERE id=" + this.id.ToString();
                dbCommand.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@code", this.pointCode));
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// Numeric setters skip the write when the shared IsEqual check reports the new and old values
    /// as equal.
    /// </summary>
    public override double Chainage
    {
        get
        {
            return this.chainageValue;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.chainageValue))
                return;
            // The undo statement carries the old value as a literal. For example, with old
            // chainage 12.5 on row 7 and a NumberFormat that uses a point, it pushes "UPDATE
            // tamppoint SET ch=12.5 WHERE id=7".
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET ch=" + this.chainageValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString());
            this.chainageValue = value;
            System.Data.Common.DbCommand pameterCmd = this.parent.DbManager.Open(true);
            try
            {
                // Writes the new chainage with the same NumberFormat as the insert, so the stored
                // text agrees with the insert's format.
                pameterCmd.CommandText = "UPDATE " + this.tableName + " SET ch=" + this.chainageValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString();
                pameterCmd.ExecuteNonQuery();
            }
            finally
            {
                if (pameterCmd != null)
                    pameterCmd.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// Same pattern on the globalch column.
    /// </summary>
    public override double GlobalChainage
    {
        get
        {
            return this.globalChainageValue;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.globalChainageValue))
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET globalch=" + this.globalChainageValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString());
            this.globalChainageValue = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET globalch=" + this.globalChainageValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// Same pattern on the dc column.
    /// </summary>
    public override double DCant
    {
        get
        {
            return this.dCantValue;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.dCantValue))
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET dc=" + this.dCantValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString());
            this.dCantValue = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET dc=" + this.dCantValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// DqRaw maps to the refDqRaw column, matching the name Create uses on insert.
    /// </summary>
    public override double DqRaw
    {
        get
        {
            return this.dqRawValue;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.dqRawValue))
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET refDqRaw=" + this.dqRawValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString());
            this.dqRawValue = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET refDqRaw=" + this.dqRawValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// DhRaw maps to the refDhRaw column.
    /// </summary>
    public override double DhRaw
    {
        get
        {
            return this.dhRawValue;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.dhRawValue))
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET refDhRaw=" + this.dhRawValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString());
            this.dhRawValue = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET refDhRaw=" + this.dhRawValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// DqMeas maps to the inputDqMeas column.
    /// </summary>
    public override double DqMeas
    {
        get
        {
            return this.dqMeasValue;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.dqMeasValue))
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET inputDqMeas=" + this.dqMeasValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString());
            this.dqMeasValue = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET inputDqMeas=" + this.dqMeasValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// DhMeas maps to the inputDhMeas column.
    /// </summary>
    public override double DhMeas
    {
        get
        {
            return this.dhMeasValue;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.dhMeasValue))
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET inputDhMeas=" + this.dhMeasValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString());
            this.dhMeasValue = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET inputDhMeas=" + this.dhMeasValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// DqRamp maps to the outputDqRamp column.
    /// </summary>
    public override double DqRamp
    {
        get
        {
            return this.dqRampValue;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.dqRampValue))
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET outputDqRamp=" + this.dqRampValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString());
            this.dqRampValue = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET outputDqRamp=" + this.dqRampValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// DhRamp maps to the outputDhRamp column.
    /// </summary>
    public override double DhRamp
    {
        get
        {
            return this.dhRampValue;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.dhRampValue))
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET outputDhRamp=" + this.dhRampValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString());
            this.dhRampValue = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET outputDhRamp=" + this.dhRampValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// Same pattern on the gauge column.
    /// </summary>
    public override double Gauge
    {
        get
        {
            return this.gaugeValue;
        }
        set
        {
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.gaugeValue))
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET gauge=" + this.gaugeValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString());
            this.gaugeValue = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET gauge=" + this.gaugeValue.ToString(this.parent.NumberFormat) + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// The enum is stored as its integer value, and FromReader turns column 16 back into a
    /// VorsysPointType with Enum.ToObject.
    /// </summary>
    public override AlneLor.VorsysPointType PointType
    {
        get
        {
            return this.vorsysPointKind;
        }
        set
        {
            AlneLor.VorsysPointType vorsysPointType = value;
            AlneLor.VorsysPointType pointType = this.vorsysPointKind;
            // Enums are compared exactly; no tolerance applies as it does for the doubles.
            if (vorsysPointType == pointType)
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET pointtype=" + Convert.ToInt32(this.vorsysPointKind).ToString() + " WHERE id=" + this.id.ToString());
            this.vorsysPointKind = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET pointtype=" + Convert.ToInt32(this.vorsysPointKind).ToString() + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in refsideheight as an integer; FromReader reads it back from column 14.
    /// </summary>
    public override AlneLor.Side HeightRefSide
    {
        get
        {
            return this.heightRefSideValue;
        }
        set
        {
            AlneLor.Side side1 = value;
            AlneLor.Side refSideHeight = this.heightRefSideValue;
            if (side1 == refSideHeight)
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET refsideheight=" + Convert.ToInt32(this.heightRefSideValue).ToString() + " WHERE id=" + this.id.ToString());
            this.heightRefSideValue = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET refsideheight=" + Convert.ToInt32(this.heightRefSideValue).ToString() + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// Stored in refsidehor as an integer; FromReader reads it back from column 15.
    /// </summary>
    public override AlneLor.Side HorRefSide
    {
        get
        {
            return this.horRefSideValue;
        }
        set
        {
            AlneLor.Side side1 = value;
            AlneLor.Side refSideHor = this.horRefSideValue;
            if (side1 == refSideHor)
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET refsidehor=" + Convert.ToInt32(this.horRefSideValue).ToString() + " WHERE id=" + this.id.ToString());
            this.horRefSideValue = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET refsidehor=" + Convert.ToInt32(this.horRefSideValue).ToString() + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// Memory only: the private Init resets it to 0, the full constructor never sets it, and it
    /// never reaches the row.
    /// </summary>
    public override int dqTemp
    {
        get
        {
            return this.dqTempValue;
        }
        set
        {
            this.dqTempValue = value;
        }
    }

    public override int dhTemp
    {
        get
        {
            return this.dhTempValue;
        }
        set
        {
            this.dhTempValue = value;
        }
    }

    /// <summary>
    /// Selection is memory only, is not undoable, and starts false on every instance.
    /// </summary>
    public override bool Selected
    {
        get
        {
            return this.isSelected;
        }
        set
        {
            this.isSelected = value;
        }
    }

    /// <summary>
    /// Soft deletion kept in the del column as 0 or 1; the row stays. For example, setting true on
    /// row 7 writes del=1 and, with undo on, pushes "UPDATE tamppoint SET del=0 WHERE id=7".
    /// </summary>
    public override bool Deleted
    {
        get
        {
            return this.isDeleted;
        }
        set
        {
            bool flag1 = value;
            bool isDeleted = this.isDeleted;
            if (flag1 == isDeleted)
                return;
            if (this.undoEnabled)
                this.undoStack.PushBack("UPDATE " + this.tableName + " SET del=" + Convert.ToInt32(this.isDeleted).ToString() + " WHERE id=" + this.id.ToString());
            this.isDeleted = value;
            System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
            try
            {
                dbCommand.CommandText = "UPDATE " + this.tableName + " SET del=" + Convert.ToInt32(this.isDeleted).ToString() + " WHERE id=" + this.id.ToString();
                dbCommand.ExecuteNonQuery();
            }
            finally
            {
                if (dbCommand != null)
                    dbCommand.Dispose();
            }

            this.parent.DbManager.Close();
        }
    }

    /// <summary>
    /// Hard deletion: removes the row and pushes nothing onto the undo stack, unlike the Deleted
    /// setter.
    /// </summary>
    public override void Delete()
    {
        System.Data.Common.DbCommand dbCommand = this.parent.DbManager.Open(true);
        try
        {
            dbCommand.CommandText = "DELETE FROM " + this.tableName + " WHERE id=" + this.id.ToString();
            dbCommand.ExecuteNonQuery();
        }
        finally
        {
            if (dbCommand != null)
                dbCommand.Dispose();
        }

        this.parent.DbManager.Close();
        // After this, Equals and GetHashCode treat the point as unsaved, and any setter would aim
        // its UPDATE at id 0.
        this.id = 0;
    }

    /// <summary>
    /// The public way to create a new row; call it on an instance built with the short constructor,
    /// since it delegates straight to Create.
    /// </summary>
    public override void Init(AlneLor.Data.CylenixTamp.CylenixTampProject parent, string name, string code, double refChainage, double globalChainage, double deltaCant, double refDqRaw, double refDhRaw, double inputDqMeas, double inputDhMeas, double outputDqRamp, double outputDhRamp, double gauge, AlneLor.Side refSideHeight, AlneLor.Side refSideHor, AlneLor.VorsysPointType pointType, AlneLor.Data.Basic.Origin origin, DateTime timestamp, bool deleted)
    {
        this.Create(parent, name, code, refChainage, globalChainage, deltaCant, refDqRaw, refDhRaw, inputDqMeas, inputDhMeas, outputDqRamp, outputDhRamp, gauge, refSideHeight, refSideHor, pointType, origin, timestamp, deleted);
    }

    /// <summary>
    /// Returns null when the point was built without undo, because undoStack is then never created.
    /// </summary>
    public override AlneLor.Undo.IUndoContainer UndoContainer
    {
        get
        {
            return (AlneLor.Undo.IUndoContainer)this.undoStack;
        }
    }

    /// <summary>
    /// Read-only here; it changes only through the full constructor or Create.
    /// </summary>
    public override AlneLor.Data.Basic.Origin Origin
    {
        get
        {
            return this.origin;
        }
    }

    public override DateTime Timestamp
    {
        get
        {
            return this.pointTimestamp;
        }
    }

    /// <summary>
    /// Only assigns the field; the full constructor uses it to take the revision read from column
    /// 27.
    /// </summary>
    private void SaveRevision(int ValueToBeSaved)
    {
        this.revision = ValueToBeSaved;
    }

    /// <summary>
    /// Revision given to every newly inserted row.
    /// </summary>
    private int GetDefaultRevision()
    {
        return 0;
    }

    /// <summary>
    /// Two points are equal when their ids match, whatever their other values; this means every
    /// point with id 0 equals every other unsaved or deleted point.
    /// </summary>
    public override bool Equals(object obj)
    {
        StoredTampPoint point = obj as StoredTampPoint;
        if (point == null)
            return false;
        return point.Id == this.id;
    }

    /// <summary>
    /// Matches Equals by returning id; since Create and Delete change id, a point should not sit in
    /// a hashed collection across those calls.
    /// </summary>
    public override int GetHashCode()
    {
        return this.id;
    }

    public int Id
    {
        get
        {
            return this.id;
        }
    }

    /// <summary>
    /// Builds a point from the current reader row by fixed column index: 0 id, 2 name, 3 code, 4 to
    /// 13 the doubles from chainage to gauge, 14 to 16 the enums, 17 to 21 the origin, 22 and 23
    /// the limits, 24 order, 25 deleted, 26 timestamp, 27 revision. Column 1 is not read; LocalId
    /// becomes coreId instead.
    /// </summary>
    public static StoredTampPoint FromReader(System.Data.Common.DbDataReader DbReader, int LocalId, DatabaseContext parent, bool doStack)
    {
        if (DbReader != null)
        {
            AlneLor.Side refSideHeight = (AlneLor.Side)Enum.ToObject(typeof(AlneLor.Side), DbReader.GetInt32(14));
            AlneLor.Side refSideHor = (AlneLor.Side)Enum.ToObject(typeof(AlneLor.Side), DbReader.GetInt32(15));
            AlneLor.VorsysPointType point = (AlneLor.VorsysPointType)Enum.ToObject(typeof(AlneLor.VorsysPointType), DbReader.GetInt32(16));
            AlneLor.OriginType originType = (AlneLor.OriginType)Enum.ToObject(typeof(AlneLor.OriginType), DbReader.GetInt32(18));
            AlneLor.ProjectType originProjectType = (AlneLor.ProjectType)Enum.ToObject(typeof(AlneLor.ProjectType), DbReader.GetInt32(20));
            // Convert.ToDateTime parses the string using the current culture, so it has to read
            // back the text that ToDB wrote on insert.
            DateTime originTimestamp = Convert.ToDateTime(DbReader.GetString(21));
            // The origin is rebuilt before the constructor call because the constructor takes it
            // as one object.
            AlneLor.Data.Basic.Origin origin = new AlneLor.Data.Basic.Origin(DbReader.GetString(17), originType, DbReader.GetString(19), originProjectType, originTimestamp);
            // Arguments must follow the full constructor's parameter order; deleted is stored as
            // an integer and turned back into a bool, so 0 gives false and any other value gives
            // true.
            return new StoredTampPoint(DbReader.GetInt32(0), LocalId, DbReader.GetString(2), DbReader.GetString(3), DbReader.GetDouble(4), DbReader.GetDouble(5), DbReader.GetDouble(6), DbReader.GetDouble(7), DbReader.GetDouble(8), DbReader.GetDouble(9), DbReader.GetDouble(10), DbReader.GetDouble(11), DbReader.GetDouble(12), DbReader.GetDouble(13), refSideHeight, refSideHor, point, origin, DbReader.GetDouble(22), DbReader.GetDouble(23), DbReader.GetInt32(24), Convert.ToBoolean(DbReader.GetInt32(25)), AlneLor.Conversions.TimestampConverter.ConvertTimeStamp(DbReader.GetInt64(26)), DbReader.GetInt32(27), parent, doStack);
        }
        // A null reader gives null rather than an exception.
        return (StoredTampPoint)null;
    }
}
