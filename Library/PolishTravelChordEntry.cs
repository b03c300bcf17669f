/*
 * Keeps one row of a SQLite table in memory and writes each change straight back to that row. An
 * entry either comes from an existing row, through FindById and FromReader, or starts empty from
 * the internal constructor and gets its values and a new row from Init, which runs Insert and
 * reads back the generated ID. Each property setter ignores a value equal to the current one,
 * updates the field, then runs one single-column UPDATE keyed on that ID, opening and closing the
 * context's DbManager around it. GetTableName's column order is shared by the INSERT, the SELECT
 * in FindById and the ordinal reads in FromReader, so the three must change together.
 */
using System;
using System.Data.Common;
using System.Text;
using System.Data.SQLite;
using AlneLor;
using AlneLor.TalvoDor;
using AlneLor.Data.QualityReport;

/// <summary>
/// Identity is the database ID alone: Equals, IsSameRecord and GetHashCode all use id, so two
/// entries that have not been inserted yet (both id 0) count as equal.
/// </summary>
internal class PolishTravelChordEntry : AlneLor.Data.QualityReport.PolishTravelChordRecord, IIdentifiable
{
    /// <summary>
    /// Supplies DbManager, which opens and closes every command here, and NumberFormat, which
    /// formats every double inlined into SQL.
    /// </summary>
    private DatabaseContext context;
    private bool isReadOnly;
    /// <summary>
    /// Stays 0 until a constructor copies it from a row or Insert reads it from last_insert_rowid;
    /// every setter puts it in its WHERE clause, so before Init they all target ID=0.
    /// </summary>
    private int id;
    /// <summary>
    /// Filled from ordinal 18 (KMIndex) when read, and reset to GetDefaultKmIndex (0) by Insert,
    /// which writes it in the RindexWhole position.
    /// </summary>
    private int kmIndex;
    private string code;
    private string label;
    private double chainage;
    private double globalChainage;
    private double refCant;
    private double measCant;
    private double refGauge;
    private double measGauge;
    private double twist;
    private double gradient;
    private double hzVersaineLeftMeas;
    private double hzVersaineRightMeas;
    private double hzVersaineLeftDesign;
    private double hzVersaineRightDesign;
    private double vtVersaineLeftMeas;
    private double vtVersaineRightMeas;
    private double vtVersaineLeftDesign;
    private double vtVersaineRightDesign;
    /// <summary>
    /// Stored in SideReference as the enum's integer value from Convert.ToInt32, and rebuilt from
    /// that integer by FromReader.
    /// </summary>
    private AlneLor.Side hRef;
    /// <summary>
    /// Resolved once per instance; static FindById calls StringTable.pao(12313) itself, so the two
    /// must keep naming the same table.
    /// </summary>
    private string tableName = StringTable.pao(12313);
    #region Constructors
    /// <summary>
    /// Leaves every value at its default and id at 0; Init must run before the setters can reach a
    /// real row.
    /// </summary>
    internal PolishTravelChordEntry( DatabaseContext context, bool isReadOnly )
    {
        this.context = context;
        this.isReadOnly = isReadOnly;
    }
    #region Properties

    public int Id { get { return this.id; } }

    #endregion
    /// <summary>
    /// Arguments come in the order FromReader passes them, not in column order; the fields kept are
    /// id, the measurements, code, label, side and kmIndex. The database is not touched here.
    /// </summary>
    public PolishTravelChordEntry( int id, int chainageIndex, double chainage, double globalChainage, string code, double refCant, double measCant, double refGauge, double measGauge, double hzVersaineLeftMeas, double hzVersaineLeftDesign, double hzVersaineRightMeas, double hzVersaineRightDesign, double vtVersaineLeftMeas, double vtVersaineLeftDesign, double vtVersaineRightMeas, double vtVersaineRightDesign, double twist, double gradient, int reserved, string label, AlneLor.Side side, int kmIndex, DatabaseContext context, bool isReadOnly ):this(context, isReadOnly) {
        this.id = id;
        this.chainage = chainage;
        this.globalChainage = globalChainage;
        this.code = code;
        this.refCant = refCant;
        this.measCant = measCant;
        this.refGauge = refGauge;
        this.measGauge = measGauge;
        this.hzVersaineLeftMeas = hzVersaineLeftMeas;
        this.hzVersaineLeftDesign = hzVersaineLeftDesign;
        this.hzVersaineRightMeas = hzVersaineRightMeas;
        this.hzVersaineRightDesign = hzVersaineRightDesign;
        this.vtVersaineLeftMeas = vtVersaineLeftMeas;
        this.vtVersaineLeftDesign = vtVersaineLeftDesign;
        this.vtVersaineRightMeas = vtVersaineRightMeas;
        this.vtVersaineRightDesign = vtVersaineRightDesign;
        this.twist = twist;
        this.gradient = gradient;
        this.label = label;
        this.hRef = side;
        this.SetKmIndex( kmIndex );
    }
    #endregion

    /// <summary>
    /// Read and written as the SideChainage column (ordinal 2); this setter shows the write-through
    /// pattern the other setters repeat.
    /// </summary>
    public override double Chainage
    {
        get
        {
            return this.chainage;
        }
        set
        {
            // When IsEqual reports a match, the setter returns before touching the field or
            // opening DbManager, so repeated assignments of the same value cost no query.
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.chainage) ) return;
            // The field changes before the command runs, so if ExecuteNonQuery throws, the object
            // keeps the new value while the row keeps the old one.
            this.chainage = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                // The double is formatted with context.NumberFormat instead of the thread culture,
                // so the decimal symbol in the literal comes from that provider; the ID is an int
                // and needs no provider.
                command.CommandText =
@"UPDATE " +
tableName +
@" SET SideChainage=" +
this.chainage.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                // The command is disposed whether or not the UPDATE succeeded.
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            // Runs after the finally block, so it is reached only when the UPDATE completes
            // without an exception.
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps as Chainage, on the GlobalCuiDist column (ordinal 3).
    /// </summary>
    public override double GlobalChainage
    {
        get
        {
            return this.globalChainage;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.globalChainage) ) return;
            this.globalChainage = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET GlobalCuiDist=" +
this.globalChainage.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    public override string Code
    {
        get
        {
            return this.code;
        }
        set
        {
            // Plain string equality is ordinal, so a case-only change is still written; null
            // equals null and skips the write.
            if ( value == this.code )
                return;
            this.code = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET Code=@fcj WHERE ID=" +
this.id.ToString();

                command.Parameters.Add( new SQLiteParameter(@"@fcj", this.code) );
                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on RefGlobalCant (ordinal 4).
    /// </summary>
    public override double RefCant
    {
        get
        {
            return this.refCant;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.refCant) ) return;
            this.refCant = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET RefGlobalCant=" +
this.refCant.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on MeasGlobalCant (ordinal 5).
    /// </summary>
    public override double MeasCant
    {
        get
        {
            return this.measCant;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.measCant) ) return;
            this.measCant = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET MeasGlobalCant=" +
this.measCant.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on RefGauge (ordinal 6).
    /// </summary>
    public override double RefGauge
    {
        get
        {
            return this.refGauge;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.refGauge) ) return;
            this.refGauge = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET RefGauge=" +
this.refGauge.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on MeasGauge (ordinal 7).
    /// </summary>
    public override double MeasGauge
    {
        get
        {
            return this.measGauge;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.measGauge) ) return;
            this.measGauge = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET MeasGauge=" +
this.measGauge.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on MeasHzVSPartLeft (ordinal 8).
    /// </summary>
    public override double HorizontalVersaineLeftMeas
    {
        get
        {
            return this.hzVersaineLeftMeas;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.hzVersaineLeftMeas) ) return;
            this.hzVersaineLeftMeas = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET MeasHzVSPartLeft=" +
this.hzVersaineLeftMeas.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on MeasHzVSPartRight (ordinal 10).
    /// </summary>
    public override double HorizontalVersaineRightMeas
    {
        get
        {
            return this.hzVersaineRightMeas;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.hzVersaineRightMeas) ) return;
            this.hzVersaineRightMeas = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET MeasHzVSPartRight=" +
this.hzVersaineRightMeas.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on DesignHzVSPartLeft (ordinal 9).
    /// </summary>
    public override double HorizontalVersaineLeftDesign
    {
        get
        {
            return this.hzVersaineLeftDesign;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.hzVersaineLeftDesign) ) return;
            this.hzVersaineLeftDesign = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET DesignHzVSPartLeft=" +
this.hzVersaineLeftDesign.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on DesignHzVSPartRight (ordinal 11).
    /// </summary>
    public override double HorizontalVersaineRightDesign
    {
        get
        {
            return this.hzVersaineRightDesign;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.hzVersaineRightDesign) ) return;
            this.hzVersaineRightDesign = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET DesignHzVSPartRight=" +
this.hzVersaineRightDesign.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on MeasVtVSPartLeft (ordinal 12).
    /// </summary>
    public override double VerticalVersaineLeftMeas
    {
        get
        {
            return this.vtVersaineLeftMeas;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.vtVersaineLeftMeas) ) return;
            this.vtVersaineLeftMeas = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET MeasVtVSPartLeft=" +
this.vtVersaineLeftMeas.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on MeasVtVSPartRight (ordinal 14).
    /// </summary>
    public override double VerticalVersaineRightMeas
    {
        get
        {
            return this.vtVersaineRightMeas;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.vtVersaineRightMeas) ) return;
            this.vtVersaineRightMeas = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET MeasVtVSPartRight=" +
this.vtVersaineRightMeas.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on DesignVtVSPartLeft (ordinal 13).
    /// </summary>
    public override double VerticalVersaineLeftDesign
    {
        get
        {
            return this.vtVersaineLeftDesign;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.vtVersaineLeftDesign) ) return;
            this.vtVersaineLeftDesign = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET DesignVtVSPartLeft=" +
this.vtVersaineLeftDesign.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on DesignVtVSPartRight (ordinal 15).
    /// </summary>
    public override double VerticalVersaineRightDesign
    {
        get
        {
            return this.vtVersaineRightDesign;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.vtVersaineRightDesign) ) return;
            this.vtVersaineRightDesign = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET DesignVtVSPartRight=" +
this.vtVersaineRightDesign.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on MeasTwist (ordinal 16).
    /// </summary>
    public override double Twist
    {
        get
        {
            return this.twist;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.twist) ) return;
            this.twist = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET MeasTwist=" +
this.twist.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Same write-through steps, on MeasGlobalGradRemoved (ordinal 17).
    /// </summary>
    public override double Gradient
    {
        get
        {
            return this.gradient;
        }
        set
        {
            if ( AlneLor.TalvoDor.Constants.Values.IsEqual(value, this.gradient) ) return;
            this.gradient = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET MeasGlobalGradRemoved=" +
this.gradient.ToString( this.context.NumberFormat ) +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    /// <summary>
    /// Enum values are compared directly rather than through IsEqual; SideReference (ordinal 19)
    /// receives the underlying integer, for example a member with value 1 is written as 1.
    /// </summary>
    public override AlneLor.Side HRef
    {
        get
        {
            return this.hRef;
        }
        set
        {
            if ( value == this.hRef )
                return;
            this.hRef = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET SideReference=" +
Convert.ToInt32( this.hRef ).ToString() +
@" WHERE ID=" +
this.id.ToString();

                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }
    internal override string Label
    {
        get
        {
            return this.label;
        }
        set
        {
            if ( value == this.label )
                return;
            this.label = value;
            DbCommand command = this.context.DbManager.Open( true );
            try
            {
                command.CommandText =
@"UPDATE " +
tableName +
@" SET Remark=@fdc WHERE ID=" +
this.id.ToString();

                command.Parameters.Add( new SQLiteParameter(@"@fdc", this.label) );
                command.ExecuteNonQuery();
            }
            finally
            {
                if ( command.IsNotNull() )
                    command.Dispose();
            }
            this.context.DbManager.Close();
        }
    }

    /// <summary>
    /// Passes every argument unchanged to Insert; it is the only shown way for an entry made with
    /// the internal constructor to get a row and an ID.
    /// </summary>
    internal override void Init( AlneLor.Data.QualityReport.PolishTravelChordJob job, double chainage, double globalChainage, string code, double refCant, double measCant, double refGauge, double measGauge, double hzVersaineLeftMeas, double hzVersaineLeftDesign, double hzVersaineRightMeas, double hzVersaineRightDesign, double vtVersaineLeftMeas, double vtVersaineLeftDesign, double vtVersaineRightMeas, double vtVersaineRightDesign, double twist, double gradient, string label, AlneLor.Side side )
    {
        this.Insert( job, chainage, globalChainage, code, refCant, measCant, refGauge, measGauge, hzVersaineLeftMeas, hzVersaineLeftDesign, hzVersaineRightMeas, hzVersaineRightDesign, vtVersaineLeftMeas, vtVersaineLeftDesign, vtVersaineRightMeas, vtVersaineRightDesign, twist, gradient, label, side );
    }
    private void Insert( AlneLor.Data.QualityReport.PolishTravelChordJob job, double chainage, double globalChainage, string code, double refCant, double measCant, double refGauge, double measGauge, double hzVersaineLeftMeas, double hzVersaineLeftDesign, double hzVersaineRightMeas, double hzVersaineRightDesign, double vtVersaineLeftMeas, double vtVersaineLeftDesign, double vtVersaineRightMeas, double vtVersaineRightDesign, double twist, double gradient, string label, AlneLor.Side side )
    {
        // Any kmIndex set earlier is replaced by GetDefaultKmIndex, which is 0.
        this.kmIndex = this.GetDefaultKmIndex();
        this.globalChainage = globalChainage;
        this.refGauge = refGauge;
        this.measGauge = measGauge;
        this.refCant = refCant;
        this.measCant = measCant;
        this.hzVersaineLeftMeas = hzVersaineLeftMeas;
        this.hzVersaineLeftDesign = hzVersaineLeftDesign;
        this.hzVersaineRightMeas = hzVersaineRightMeas;
        this.hzVersaineRightDesign = hzVersaineRightDesign;
        this.vtVersaineLeftMeas = vtVersaineLeftMeas;
        this.vtVersaineLeftDesign = vtVersaineLeftDesign;
        this.vtVersaineRightMeas = vtVersaineRightMeas;
        this.vtVersaineRightDesign = vtVersaineRightDesign;
        this.twist = twist;
        this.gradient = gradient;
        // Values match GetTableName by position, so reserved lands in the KMIndex column and
        // kmIndex in RindexWhole; both are 0 here, so both columns get 0.
        int reserved = 0;
        this.label = label;
        this.hRef = side;
        // The cast goes through object so any job type can be tested; if job is null or does not
        // implement IIdentifiable, jobId stays 0, and a job whose Id is 7 gives ChainageIndex 7.
        IIdentifiable identifiable = ( object ) job as IIdentifiable;
        int jobId = 0;
        if ( identifiable.IsNotNull() )
            jobId = identifiable.Id;
        this.code = code;
        this.chainage = chainage;
        // All fields are set before the command is built, so the INSERT reads the new values from
        // the fields.
        DbCommand command = this.context.DbManager.Open( true );
        try
        {
            // insert record first
            command.CommandText =
@"INSERT INTO " +
tableName +
@" (" +
GetTableName() +
@") VALUES(NULL," +
jobId.ToString() +
@"," +
this.chainage.ToString( this.context.NumberFormat ) + @"," + this.globalChainage.ToString( this.context.NumberFormat ) + @"," + this.refCant.ToString( this.context.NumberFormat ) + @"," + this.measCant.ToString( this.context.NumberFormat ) + @"," + this.refGauge.ToString( this.context.NumberFormat ) + @"," + this.measGauge.ToString( this.context.NumberFormat ) + @"," + this.hzVersaineLeftMeas.ToString( this.context.NumberFormat ) + @"," + this.hzVersaineLeftDesign.ToString( this.context.NumberFormat ) + @"," + this.hzVersaineRightMeas.ToString( this.context.NumberFormat ) + @"," + this.hzVersaineRightDesign.ToString( this.context.NumberFormat ) + @"," + this.vtVersaineLeftMeas.ToString( this.context.NumberFormat ) + @"," + this.vtVersaineLeftDesign.ToString( this.context.NumberFormat ) + @"," + this.vtVersaineRightMeas.ToString( this.context.NumberFormat ) + @"," + this.vtVersaineRightDesign.ToString( this.context.NumberFormat ) + @"," + this.twist.ToString( this.context.NumberFormat ) + @"," + this.gradient.ToString( this.context.NumberFormat ) + @"," + reserved.ToString() +
@"," +
Convert.ToInt32( this.hRef ).ToString() +
@"," +
this.kmIndex.ToString() +
@",@fan,@fdc" +
@")";

            // ID is left to the database (NULL), the job id goes to ChainageIndex. Code and Remark
            // go through parameters, and all numeric values are inlined.
            command.Parameters.Add( new SQLiteParameter(@"@fan", this.code) );
            // Binds the label under @fdc, the same name the Label setter uses for Remark.
            command.Parameters.Add( new SQLiteParameter(@"@fdc", this.label) );

            // The INSERT must finish before the rowid query, because last_insert_rowid reports the
            // latest insert on this connection.
            command.ExecuteNonQuery();

            // Reuses the same command and so the same connection, where last_insert_rowid is this
            // INSERT's rowid; the FROM clause repeats it once per row, and the new row guarantees
            // at least one.
            command.CommandText =
@"SELECT last_insert_rowid() FROM " +
this.tableName;

            // ExecuteScalar takes the first repeated value; SQLite returns it as a 64-bit integer,
            // and Convert.ToInt32 throws OverflowException if it exceeds the int range.
            this.id = Convert.ToInt32( command.ExecuteScalar() );
        }
        finally
        {
            if ( command.IsNotNull() )
                command.Dispose();
        }
        this.context.DbManager.Close();
    }
    /// <summary>
    /// Called only from the public constructor, to copy the KMIndex read from a row.
    /// </summary>
    private void SetKmIndex( int value )
    {
        this.kmIndex = value;
    }
    /// <summary>
    /// The constant 0 here is what Insert stores for every new entry.
    /// </summary>
    private int GetDefaultKmIndex()
    {
        return 0;
    }
    /// <summary>
    /// Null, or any object that is not a PolishTravelChordEntry, gives false; otherwise only the
    /// IDs are compared.
    /// </summary>
    public override bool Equals( object obj )
    {
        PolishTravelChordEntry other = obj as PolishTravelChordEntry;
        return other.IsNotNull() && other.Id == this.id;
    }
    /// <summary>
    /// Uses the same rule as Equals, but for a base-typed record; a record of any other subclass is
    /// never the same.
    /// </summary>
    public bool IsSameRecord( PolishTravelChordRecord record )
    {
        PolishTravelChordEntry other = ( object ) record as PolishTravelChordEntry;
        return other.IsNotNull() && other.Id == this.id;
    }
    /// <summary>
    /// Matches Equals by returning id, but Insert changes id, so an entry put into a hash set or
    /// dictionary before Init would sit under a stale hash afterwards.
    /// </summary>
    public override int GetHashCode()
    {
        return this.id;
    }
    /// <summary>
    /// Returns the column list, not the table name: 23 columns whose ordinals 0 to 22 are what
    /// FromReader reads and what Insert supplies values for.
    /// </summary>
    public static string GetTableName()
    {
        return
@"ID,ChainageIndex,"
+ @"SideChainage,GlobalCuiDist,"
+ @"RefGlobalCant,MeasGlobalCant,"
+ @"RefGauge,MeasGauge,"
+ @"MeasHzVSPartLeft,DesignHzVSPartLeft,"
+ @"MeasHzVSPartRight,DesignHzVSPartRight,"
+ @"MeasVtVSPartLeft,DesignVtVSPartLeft,"
+ @"MeasVtVSPartRight,DesignVtVSPartRight,"
+ @"MeasTwist,MeasGlobalGradRemoved,"
+ @"KMIndex,SideReference,RindexWhole,"
+ @"Code,Remark";
    }
    /// <summary>
    /// Opens, queries and closes DbManager itself, so it can be called without an instance.
    /// </summary>
    public static PolishTravelChordEntry FindById( int id, DatabaseContext context, bool isReadOnly )
    {
        // Remains null when id is 0 or below, in which case the database is never opened, or when
        // no row matches.
        PolishTravelChordEntry entry = null;
        // sanity check
        if ( id <= 0 ) return entry;
        DbCommand command = context.DbManager.Open( true );
        try
        {
            // Prefixing the joined list with the table name qualifies only its first column, ID;
            // the rest stay unqualified, and FromReader reads them by ordinal.
            command.CommandText =
@"SELECT " +
StringTable.pao( 12313 ) +
@"." +
PolishTravelChordEntry.GetTableName() +
@" FROM " +
StringTable.pao( 12313 ) +
@" WHERE " +
StringTable.pao( 12313 ) +
@".ID = " +
id.ToString();

            try
            {
                using ( DbDataReader reader = command.ExecuteReader() )
                {
                    // Only the first row returned is turned into an entry.
                    if ( reader.Read() )
                    {
                        entry = PolishTravelChordEntry.FromReader( reader, context, isReadOnly );
                    }
                }
            }
            catch ( Exception )
            {
                // On a query or read failure the manager is marked for rollback and closed here,
                // and the exception is rethrown; the later Close is then skipped, so Close runs
                // once on either path.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
        }
        finally
        {
            if ( command.IsNotNull() )
            {
                // Disposal happens on both the success path and the rethrow path.
                command.Dispose();
            }
        }
        // Reached only on the success path, including when no row matched.
        context.DbManager.Close();
        return entry;
    }
    /// <summary>
    /// The reader must already be on a row whose columns follow GetTableName order; a null reader
    /// gives null.
    /// </summary>
    public static PolishTravelChordEntry FromReader( System.Data.Common.DbDataReader reader, DatabaseContext context, bool isReadOnly )
    {
        if ( reader.IsNotNull() )
        {
            // Column 19 (SideReference) is turned into a Side with Enum.ToObject. This does not
            // check that the number is a defined member, so any stored integer is accepted.
            AlneLor.Side side =
                (AlneLor.Side)Enum.ToObject(typeof(AlneLor.Side), reader.GetInt32(19));

            // Column ordinals map to constructor parameters as follows: 1 (ChainageIndex) to
            // chainageIndex, 20 (RindexWhole) to reserved, 18 (KMIndex) to kmIndex, 21 to code,
            // and 22 to label.
            return new PolishTravelChordEntry(reader.GetInt32(0), reader.GetInt32(1), reader.GetDouble(2), reader.GetDouble(3), reader.GetString(21), reader.GetDouble(4), reader.GetDouble(5), reader.GetDouble(6), reader.GetDouble(7), reader.GetDouble(8), reader.GetDouble(9), reader.GetDouble(10), reader.GetDouble(11), reader.GetDouble(12), reader.GetDouble(13), reader.GetDouble(14), reader.GetDouble(15), reader.GetDouble(16), reader.GetDouble(17), reader.GetInt32(20), reader.GetString(22), side, reader.GetInt32(18), context, isReadOnly);
        }
        // Reached only when reader is null.
        return null;
    }
}
