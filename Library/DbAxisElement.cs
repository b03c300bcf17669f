/*
 * Keeps one row of the GVPAxisElements table in step with an in-memory axis element. Each property
 * setter writes its new value straight to the database with a one-row UPDATE, and Init inserts a
 * new row. When the object is built with commit set, every setter write and every insert first
 * pushes onto a DbUndoStack the statement that reverses it. Rows are grouped by fParent and
 * ordered by fSequence. Init opens a gap for an insert in the middle of the list, and Delete moves
 * the later siblings down to close the gap it leaves. Each database step opens a command through
 * the context's DbManager, disposes the command and then closes the manager.
 */
using System;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.Undo.Ado;
using AlneLor.Undo;

/// <summary>
/// Holds its values in fields and mirrors them in one table row whose key is m_Id; reads come from
/// the fields, while writes go to both.
/// </summary>
internal class DbAxisElement : AlneLor.Data.Common.GVP.AxisElement
{
    #region Data Members

    /// <summary>
    /// Receives reversing SQL statements. It is created only when commit is true and stays null
    /// otherwise, which is why every push is guarded by m_Commit.
    /// </summary>
    protected DbUndoStack           UndoStack;

    /// <summary>
    /// Chosen at construction. When false, writes still reach the database but nothing is recorded
    /// for undo.
    /// </summary>
    readonly bool                   m_Commit;
    readonly DatabaseContext        m_Db;
    /// <summary>
    /// Set once in the first constructor. Every statement except the DELETE in Delete builds its
    /// table name from this field.
    /// </summary>
    readonly string                 m_TableName;

    /// <summary>
    /// Primary key of the row this object stands for. It is 0 until Init inserts a row, unless the
    /// loading constructor supplied one, and Delete resets it to 0.
    /// </summary>
    private int m_Id;
    /// <summary>
    /// m_Parent scopes the sibling set that fSequence orders, and m_Sequence is this row's position
    /// in that set. Both shift helpers select by m_Parent, so Init sets it before any shifting.
    /// </summary>
    private int m_Parent, m_Sequence;

    #endregion
    #region Constructors

    /// <summary>
    /// Builds an element that has no row yet; a later Init call inserts one. The undo stack is
    /// given the same DbManager the element writes through.
    /// </summary>
    public DbAxisElement( bool               commit,
                          DatabaseContext    db ) : base( )
    {
        m_Db =      db;
        m_Commit =  commit;

        m_TableName = "GVPAxisElements";

        if( m_Commit )
            UndoStack = new DbUndoStack( m_Db.DbManager );

    }
    /// <summary>
    /// Rebuilds an element for a row that already exists, copying the stored values into the fields
    /// without issuing any SQL. Chaining to the first constructor sets up the table name and the
    /// undo stack first.
    /// </summary>
    public DbAxisElement( int id,
                          int parent,                      int sequence,
                          double startChainage,            double endChainage,
                          double startRadius,              double endRadius,
                          double startRampChainage,        double endRampChainage,
                          double startCantLeft,            double endCantLeft,
                          double startCantRight,           double endCantRight,
                          double param,                    ErrorStatus status,
                          RampType rampType,               AxisType elemType,
                          bool commit,                     DatabaseContext db ) : this(commit, db)
    {
        m_Id             = id;
        m_Parent         = parent;
        m_Sequence       = sequence;
        m_StartChainage  = startChainage;
        m_EndChainage    = endChainage;
        m_StartRadius    = startRadius;
        m_EndRadius      = endRadius;
        m_StartRampChainage = startRampChainage;
        m_EndRampChainage = endRampChainage;
        m_StartCantLeft   = startCantLeft;
        m_EndCantLeft     = endCantLeft;
        m_StartCantRight  = startCantRight;
        m_EndCantRight    = endCantRight;
        m_Param          = param;
        m_Status         = status;
        m_RampType  = rampType;
        m_ElemType       = elemType;
    }
    
    #endregion
    #region Properties

    /// <summary>
    /// The getter returns the cached field, so reads never touch the database.
    /// </summary>
    public override double StartChainage
    {
        get => m_StartChainage;
        set
        {
            // A value that IsEqual treats as equal to the current one returns early, so no UPDATE
            // runs and no undo entry is pushed.
            if( AlneLor.TalvoDor.Constants.Values.IsEqual( value, m_StartChainage ) )
                return;
            // The undo statement is built before the field changes, so it carries the old value
            // and running it later puts the column back. For example, setting a start chainage of
            // 10.5 to 12 pushes a statement that sets fStartChainage back to 10.5 for this fId.
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fStartChainage = " + m_StartChainage.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString() );
            // The field is updated before the write, so the UPDATE below serialises the new value.
            m_StartChainage = value;
            
            // Open(true) hands back a command, which is disposed in finally before the manager is
            // closed. Every database step in this class follows the same pattern.
            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fStartChainage = " + m_StartChainage.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Same flow as StartChainage, on the fEndChainage column: skip on an equal value, push the old
    /// value for undo, store the new value, then write it.
    /// </summary>
    public override double EndChainage
    {
        get => m_EndChainage;
        set
        {
            if( AlneLor.TalvoDor.Constants.Values.IsEqual( value, m_EndChainage ) )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fEndChainage = " + m_EndChainage.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString() );
            m_EndChainage = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fEndChainage = " + m_EndChainage.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Follows the StartChainage flow for the fStartRadius column.
    /// </summary>
    public override double StartRadius
    {
        get => m_StartRadius;
        set
        {
            if( AlneLor.TalvoDor.Constants.Values.IsEqual( value, m_StartRadius ) )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fStartRadius = " + m_StartRadius.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString() );
            m_StartRadius = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fStartRadius = " + m_StartRadius.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Follows the StartChainage flow for the fEndRadius column.
    /// </summary>
    public override double EndRadius
    {
        get => m_EndRadius;
        set
        {
            if( AlneLor.TalvoDor.Constants.Values.IsEqual( value, m_EndRadius ) )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fEndRadius = " + m_EndRadius.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString() );
            m_EndRadius = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fEndRadius = " + m_EndRadius.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Follows the StartChainage flow for the fStartRampChainage column.
    /// </summary>
    public override double StartRampChainage
    {
        get => m_StartRampChainage;
        set
        {
            if( AlneLor.TalvoDor.Constants.Values.IsEqual( value, m_StartRampChainage ) )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fStartRampChainage = " + m_StartRampChainage.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString() );
            m_StartRampChainage = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fStartRampChainage = " + m_StartRampChainage.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Follows the StartChainage flow for the fEndRampChainage column.
    /// </summary>
    public override double EndRampChainage
    {
        get => m_EndRampChainage;
        set
        {
            if( AlneLor.TalvoDor.Constants.Values.IsEqual( value, m_EndRampChainage ) )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fEndRampChainage = " + m_EndRampChainage.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString() );
            m_EndRampChainage = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fEndRampChainage = " + m_EndRampChainage.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Follows the StartChainage flow for the fStartCantLeft column.
    /// </summary>
    public override double StartCantLeft
    {
        get => m_StartCantLeft;
        set
        {
            if( AlneLor.TalvoDor.Constants.Values.IsEqual( value, m_StartCantLeft ) )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fStartCantLeft = " + m_StartCantLeft.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString() );
            m_StartCantLeft = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fStartCantLeft = " + m_StartCantLeft.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Follows the StartChainage flow for the fEndCantLeft column.
    /// </summary>
    public override double EndCantLeft
    {
        get => m_EndCantLeft;
        set
        {
            if( AlneLor.TalvoDor.Constants.Values.IsEqual( value, m_EndCantLeft ) )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fEndCantLeft = " + m_EndCantLeft.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString() );
            m_EndCantLeft = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fEndCantLeft = " + m_EndCantLeft.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Follows the StartChainage flow for the fStartCantRight column.
    /// </summary>
    public override double StartCantRight
    {
        get => m_StartCantRight;
        set
        {
            if( AlneLor.TalvoDor.Constants.Values.IsEqual( value, m_StartCantRight ) )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fStartCantRight = " + m_StartCantRight.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString() );
            m_StartCantRight = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fStartCantRight = " + m_StartCantRight.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Follows the StartChainage flow for the fEndCantRight column.
    /// </summary>
    public override double EndCantRight
    {
        get => m_EndCantRight;
        set
        {
            if( AlneLor.TalvoDor.Constants.Values.IsEqual( value, m_EndCantRight ) )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fEndCantRight = " + m_EndCantRight.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString() );
            m_EndCantRight = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fEndCantRight = " + m_EndCantRight.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Parameter maps to the fParam column; otherwise it follows the same skip, undo, store and
    /// write steps.
    /// </summary>
    public override double Parameter
    {
        get => m_Param;
        set
        {
            if( AlneLor.TalvoDor.Constants.Values.IsEqual( value, m_Param ) )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fParam = " + m_Param.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString() );
            m_Param = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fParam = " + m_Param.ToString( m_Db.NumberFormat ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Enum properties compare with == rather than IsEqual. They store the enum's integer value
    /// through Convert.ToInt32, so the column holds a number and not a name.
    /// </summary>
    public override RampType RampType
    {
        get => m_RampType;
        set
        {
            if( value == m_RampType )
                return;
            // The undo statement gets the old enum number, read before the field is replaced.
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fRampType = " + Convert.ToInt32( m_RampType ) + " WHERE fId = " + m_Id.ToString() );
            m_RampType = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fRampType = " + Convert.ToInt32( m_RampType ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// ElementType follows the RampType flow for the fElementType column.
    /// </summary>
    public override AxisType ElementType
    {
        get => m_ElemType;
        set
        {
            if( value == m_ElemType )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fElementType = " + Convert.ToInt32( m_ElemType ) + " WHERE fId = " + m_Id.ToString() );
            m_ElemType = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fElementType = " + Convert.ToInt32( m_ElemType ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    /// <summary>
    /// Status follows the RampType flow for the fStatus column.
    /// </summary>
    public override ErrorStatus Status
    {
        get => m_Status;
        set
        {
            if( value == m_Status )
                return;
            if( m_Commit )
                UndoStack.PushBack( "UPDATE " + m_TableName + " SET fStatus = " + Convert.ToInt32( m_Status ) + " WHERE fId = " + m_Id.ToString() );
            m_Status = value;

            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fStatus = " + Convert.ToInt32( m_Status ) + " WHERE fId = " + m_Id.ToString();
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }
    #endregion
    #region Methods - Public

    /// <summary>
    /// Appends a new element at the end of its axis, because passing sequence 0 makes the private
    /// Init use the next free position. The parent id comes from the axis only when it is a
    /// SqliteAxis; any other axis type gives parent 0.
    /// </summary>
    public override void Init( AlneLor.Data.Common.GVP.Axis Axis,
                               double startChainage, double endChainage,
                               double startRadius,   double endRadius,
                               double startRampChainage, double endRampChainage,
                               double startCantLeft,   double endCantLeft,
                               double startCantRight, double endCantRight, double param,
                               RampType rampType,    AxisType elemType,
                               ErrorStatus status )
    {
        int parentId = 0;
        if( Axis is SqliteAxis sqliteAxis )
            parentId = sqliteAxis.RecordId;
        Init(   parentId, 0,
                startChainage, endChainage,
                startRadius,   endRadius,
                startRampChainage, endRampChainage,
                startCantLeft,    endCantLeft,
                startCantRight,  endCantRight, param,
                rampType,    elemType,
                status );
    }

    /// <summary>
    /// Inserts at a given position. The caller's sequence is passed on plus one, so 0 asks for
    /// position 1, and the private Init then clamps the position or shifts siblings as needed.
    /// </summary>
    public override void Init( AlneLor.Data.Common.GVP.Axis Axis, int sequence,
                               double startChainage, double endChainage,
                               double startRadius, double endRadius,
                               double startRampChainage, double endRampChainage,
                               double startCantLeft, double endCantLeft,
                               double startCantRight, double endCantRight, double param, 
                               RampType rampType, AxisType elemType,
                               ErrorStatus status )
    {
        int parentId = 0;
        if( Axis is SqliteAxis sqliteAxis )
            parentId = sqliteAxis.RecordId;
        Init( parentId, sequence+1,
                startChainage, endChainage,
                startRadius, endRadius,
                startRampChainage, endRampChainage,
                startCantLeft, endCantLeft,
                startCantRight, endCantRight, param, 
                rampType, elemType,
                status );
    }
    
    /// <summary>
    /// Does the actual insert. With siblings at 1 to 4, MAX gives 4 and next is 5. A request for 3
    /// moves the siblings at 3 and 4 to 4 and 5, then writes this row at 3. A request for 9 is
    /// lowered to 5, and nothing moves.
    /// </summary>
    void Init( int parent, int sequence, 
               double startChainage, double endChainage,
               double startRadius, double endRadius,
               double startRampChainage, double endRampChainage,
               double startCantLeft, double endCantLeft,
               double startCantRight, double endCantRight, double param, 
               RampType rampType, AxisType elemType,
               ErrorStatus status )
    {
        // m_Parent must be set before LowerSequence runs, because that helper selects siblings by
        // it.
        m_Parent = parent;
        var command = m_Db.DbManager.Open( true );
        try
        {
            // With no rows for this parent, MAX returns NULL, which arrives as DBNull and makes
            // next 1.
            command.CommandText = "SELECT MAX(fSequence) AS sId FROM " + m_TableName + " WHERE fParent = " + m_Parent.ToString();
            object val = command.ExecuteScalar();
            // The next value is one past the largest fSequence among rows with this parent.
            int next = val is DBNull ? 1 : (Convert.ToInt32(val) + 1);
            // A position past the end, or 0, becomes next, so the row lands directly after the
            // last sibling and the shift below is skipped.
            if( (next < sequence)||( sequence == 0) )
                sequence = next;
            // For an insert inside the list, siblings at or above this sequence are pushed up by one
            // before this row is written. For example, inserting at 3 moves a sibling at 3 to 4 and
            // one at 4 to 5.
            if(  next != sequence )
                LowerSequence( sequence );
            // Stored before the INSERT so that Delete later knows which gap to close.
            m_Sequence = sequence;

            // Numbers go through the context's NumberFormat and enums through Convert.ToInt32, the
            // same formats the setters use.
            command.CommandText = "INSERT INTO " + m_TableName +
                                  " (fParent, fSequence, fStartChainage, fEndChainage, fStartRadius, fEndRadius" +
                                  ", fStartRampChainage, fEndRampChainage, fStartCantLeft, fEndCantLeft" +
                                  ", fStartCantRight, fEndCantRight, fParam, fStatus, fRampType, fElementType) " +
                                  "VALUES (" + parent + ", " + sequence + ", " +
                                  startChainage.ToString( m_Db.NumberFormat ) + ", " +
                                  endChainage.ToString( m_Db.NumberFormat ) + ", " +
                                  startRadius.ToString( m_Db.NumberFormat ) + ", " +
                                  endRadius.ToString( m_Db.NumberFormat ) + ", " +
                                  startRampChainage.ToString( m_Db.NumberFormat ) + ", " +
                                  endRampChainage.ToString( m_Db.NumberFormat ) + ", " +
                                  startCantLeft.ToString( m_Db.NumberFormat ) + ", " +
                                  endCantLeft.ToString( m_Db.NumberFormat ) + ", " +
                                  startCantRight.ToString( m_Db.NumberFormat ) + ", " +
                                  endCantRight.ToString( m_Db.NumberFormat ) + ", " +
                                  param.ToString( m_Db.NumberFormat ) + ", " +
                                  Convert.ToInt32(status) + ", " +
                                  Convert.ToInt32(rampType) + ", " +
                                  Convert.ToInt32(elemType) + ");";

            // Fields are filled and an undo entry is pushed only when the INSERT reports an
            // affected row. Otherwise the object keeps its earlier field values and m_Id, although
            // m_Parent and m_Sequence have already changed.
            if( command.ExecuteNonQuery() > 0 )
            {
                // The new key is read back as the largest fId in the whole table, not filtered by
                // parent.
                command.CommandText = "SELECT MAX(fId) AS sId FROM " + m_TableName;
                m_Id = Convert.ToInt32(command.ExecuteScalar());
                m_StartChainage = startChainage;
                m_EndChainage = endChainage;
                m_StartRadius = startRadius;
                m_EndRadius = endRadius;
                m_StartRampChainage = startRampChainage;
                m_EndRampChainage = endRampChainage;
                m_StartCantLeft = startCantLeft;
                m_EndCantLeft = endCantLeft;
                m_StartCantRight = startCantRight;
                m_EndCantRight = endCantRight;
                m_Param = param;
                m_RampType =  rampType;
                m_ElemType = elemType;
                m_Status = status;

                // Undoing an insert means removing the row, so the pushed statement is a DELETE by
                // the new id.
                if( m_Commit )
                    UndoStack.PushBack( "DELETE FROM " + m_TableName + " WHERE fId = " + m_Id );
            }
        }
        finally { command.Dispose(); }
        m_Db.DbManager.Close();

    }

    /// <summary>
    /// Exposes the row key; 0 means this object has no row yet or its row was deleted.
    /// </summary>
    public int Id { get { return m_Id; } }

    /// <summary>
    /// Removes the row, then moves every later sibling down one. For example, deleting 2 of the
    /// rows at 1 to 4 renumbers 3 and 4 as 2 and 3. No undo entry is pushed here.
    /// </summary>
    public override void Delete()
    {
        var command = m_Db.DbManager.Open( true );
        try
        {
            command.CommandText = "DELETE FROM GVPAxisElements WHERE fId = " + m_Id + ";";
            command.ExecuteNonQuery();
        }
        finally { command.Dispose(); }
        m_Db.DbManager.Close();

        // Runs after the DELETE, so the removed row is no longer among the siblings it selects.
        // m_Parent and m_Sequence still hold the removed row's place.
        UpperSequence( m_Sequence );
        // Clearing the id leaves m_Sequence and the value fields untouched.
        m_Id = 0;
    }
    
    #endregion
    /// <summary>
    /// Shifts siblings under the same parent whose sequence is greater than or equal to the given
    /// one up by one.
    /// </summary>
    private void LowerSequence( int sequence )
    {
        // Opens and closes its own command. When called from Init, it runs between that method's
        // Open and its INSERT.
        var commmand = m_Db.DbManager.Open( true );
        try
        {
            commmand.CommandText = "SELECT fId, fSequence FROM " + m_TableName + " WHERE fParent = " + m_Parent +
                                   " AND fSequence >= " + sequence + ";";
            // Ids and sequences are copied out first, so the reader is closed before the same
            // command runs the UPDATEs.
            var updateIds = new System.Collections.Generic.Dictionary<int, int>();
            using( var reader = commmand.ExecuteReader() )
            {
                while( reader.Read())
                    updateIds.Add( reader.GetInt32( 0 ), reader.GetInt32( 1 ) );
            }

            // Each row gets its own old sequence plus one, so the moved siblings keep their order
            // relative to each other.
            foreach( var row in updateIds )
            {
                commmand.CommandText = "UPDATE " + m_TableName + " SET fSequence = " + (row.Value +1) + " WHERE fId = " + row.Key;
                commmand.ExecuteNonQuery();
            }
        }
        finally { commmand.Dispose(); }
        m_Db.DbManager.Close();
    }
    /// <summary>
    /// Used by Delete: it selects siblings strictly above the given sequence and moves each down by
    /// one, so the next row takes over the freed slot.
    /// </summary>
    void UpperSequence( int sequence )
    {
        var commmand = m_Db.DbManager.Open( true );
        try
        {
            commmand.CommandText = "SELECT fId, fSequence FROM " + m_TableName + " WHERE fParent = " + m_Parent +
                                   " AND fSequence > " + sequence + ";";
            System.Collections.Generic.Dictionary<int, int> updateIds = new System.Collections.Generic.Dictionary<int, int>();
            // Uses the same read-then-update split as LowerSequence, so the reader is closed
            // before any UPDATE runs.
            using( var reader = commmand.ExecuteReader() )
            {
                while( reader.Read())
                    updateIds.Add( reader.GetInt32( 0 ), reader.GetInt32( 1 ) );
            }

            foreach( var row in updateIds )
            {
                // Each row gets its own old sequence minus one, so a sibling at 5 moves to 4 and
                // one at 4 moves to 3.
                commmand.CommandText = "UPDATE " + m_TableName + " SET fSequence = " + (row.Value - 1) + " WHERE fId = " + row.Key;
                commmand.ExecuteNonQuery();
            } }
        finally { commmand.Dispose(); }
        m_Db.DbManager.Close();
    }
    
    /// <summary>
    /// Setting Sequence updates only this row's fSequence. Siblings are not shifted, and unlike the
    /// other setters it pushes no undo entry.
    /// </summary>
    public override int Sequence
    {
        get => m_Sequence;
        set
        {
            // An unchanged position returns early without a write.
            if( value == m_Sequence )
                return;
            m_Sequence = value;
            var command = m_Db.DbManager.Open( true );
            try
            {
                command.CommandText = "UPDATE " + m_TableName + " SET fSequence = " + m_Sequence + " WHERE fId = " + m_Id;
                command.ExecuteNonQuery();
            }
            finally { command.Dispose(); }
            m_Db.DbManager.Close();
        }
    }

    /// <summary>
    /// Exposes the undo stack to callers; it is null when the element was built with commit false.
    /// </summary>
    public override IUndoContainer UndoContainer => UndoStack;
}
