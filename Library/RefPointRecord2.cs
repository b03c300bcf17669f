/*
 * Mirrors one row of the _Ref_points table: a left and a right reference point, each with a name,
 * a chainage, and elevation and lateral offsets, plus a left pole offset. Init inserts the row and
 * records its id. After that, each property setter writes only its own column, and only when the
 * value changes. When undo is enabled, each change first pushes onto a DbUndoStack an UPDATE that
 * restores the old value, and a successful insert pushes a DELETE of the new row. UndoContainer
 * exposes that stack. Every statement opens a command through DbManager.Open(true) and ends with
 * Close.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.TalvoDor.Constants;
using AlneLor.Data.Common.GVP;
using AlneLor.Undo;
using AlneLor.Data.Undo.Ado;


class RefPointRecord2 : AlneLor.Data.Common.GVP.RefPoint
{
    /// <summary>
    /// Row id: 0 until DbInit inserts the row, and 0 again after Delete.
    /// </summary>
    private int m_Id;
    private DatabaseContext m_DbCs;
    /// <summary>
    /// Table name with a leading space, because statements are built as "UPDATE" + this, which
    /// gives UPDATE _Ref_points. The same holds for DELETE FROM and INSERT INTO.
    /// </summary>
    private string m_TableNameSuff;
    protected bool undoEnabled;
    /// <summary>
    /// Created only when undoEnabled is true. Otherwise it stays null, and UndoContainer returns
    /// null.
    /// </summary>
    protected DbUndoStack undoStack;

    /// <summary>
    /// undoEnabled must be set before clear() is called, because clear() creates the undo stack
    /// only when it is true.
    /// </summary>
    public RefPointRecord2(bool recordDb, DatabaseContext profile )
    {
        m_DbCs = profile;
        undoEnabled = recordDb;
        clear();
    }

    /// <summary>
    /// Zeroes every value and the id and sets the table name. Init must follow to give the object a
    /// row.
    /// </summary>
    private void clear()
    {
        m_Id = 0;
        m_NameLeft = "";
        m_NameRight = "";
        m_ChainageLeft = 0.0;
        m_ChainageRight = 0.0;
        m_DeltaElevationLeft = 0.0;
        m_DeltaElevationRight = 0.0;
        m_DeltaLateralLeft = 0.0;
        m_DeltaLateralRight = 0.0;
        m_DeltaLateralPoleLeft = 0.0;
        m_TableNameSuff = " _Ref_points";
        if( undoEnabled ){
            undoStack = new DbUndoStack( m_DbCs.DbManager );
        }
    }

    /// <summary>
    /// Wraps an existing row using its stored values, without any query. The undo stack is created
    /// here directly, because this constructor does not call clear().
    /// </summary>
    public RefPointRecord2(
        int id,
        string nameLeft, double chainageLeft,
        double deltaLateralLeft, double deltaElevationLeft,
        string nameRight, double chainageRight,
        double deltaLateralRight, double deltaElevationRight,
        double deltaLateralPoleLeft, bool recordDb, DatabaseContext profile )
    {
        m_DbCs = profile;
        undoEnabled = recordDb;
        m_TableNameSuff = " _Ref_points";
        if( undoEnabled ){
            undoStack = new DbUndoStack( m_DbCs.DbManager );
        }
        m_Id = id;
        m_NameLeft = nameLeft;
        m_NameRight = nameRight;
        m_ChainageLeft = chainageLeft;
        m_ChainageRight = chainageRight;
        m_DeltaElevationLeft = deltaElevationLeft;
        m_DeltaElevationRight = deltaElevationRight;
        m_DeltaLateralLeft = deltaLateralLeft;
        m_DeltaLateralRight = deltaLateralRight;
        m_DeltaLateralPoleLeft = deltaLateralPoleLeft;
    }

    public override double ChainageLeft
    {
        get { return m_ChainageLeft; }
        set {
            // Values.IsEqual decides whether the value changed. When it reports equal, nothing is
            // written and no undo entry is pushed.
            if( !Values.IsEqual( value, m_ChainageLeft ) ){
                // The undo entry holds the old value, formatted with the same NumberFormat as the
                // write. Example: changing 10.5 to 12 pushes an UPDATE that sets ChainageLeft back
                // to 10.5 for this ID, then writes 12.
                if( undoEnabled ){
                    undoStack.PushBack(
                        "UPDATE" + m_TableNameSuff + " SET" +
                        " ChainageLeft="  +
                        m_ChainageLeft.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString() );
                }
                // The field is assigned before the command is built, because the UPDATE text reads
                // the value from the field.
                m_ChainageLeft = value;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE" + m_TableNameSuff + " SET" +
                        " ChainageLeft=" +
                        m_ChainageLeft.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
                m_DbCs.DbManager.Close();
            }
        }
    }

    public override double ChainageRight
    {
        get { return m_ChainageRight; }
        set {
            // Same compare, push-old-value, then write sequence as ChainageLeft, for the
            // ChainageRight column.
            if( !Values.IsEqual( value, m_ChainageRight ) ){
                if( undoEnabled ){
                    undoStack.PushBack(
                        "UPDATE" + m_TableNameSuff + " SET" +
                        " ChainageRight="  +
                        m_ChainageRight.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString() );
                }
                m_ChainageRight = value;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE" + m_TableNameSuff + " SET" +
                        " ChainageRight=" +
                        m_ChainageRight.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
                m_DbCs.DbManager.Close();
            }
        }
    }

    public override double DeltaElevationLeft
    {
        get { return m_DeltaElevationLeft; }
        set {
            // Same sequence for DeltaElevationLeft. Undo text and write text use the same
            // NumberFormat, so the format of the restored value matches.
            if( !Values.IsEqual( value, m_DeltaElevationLeft ) ){
                if( undoEnabled ){
                    undoStack.PushBack(
                        "UPDATE" + m_TableNameSuff + " SET" +
                        " DeltaElevationLeft="  +
                        m_DeltaElevationLeft.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString() );
                }
                m_DeltaElevationLeft = value;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE" + m_TableNameSuff + " SET" +
                        " DeltaElevationLeft=" +
                        m_DeltaElevationLeft.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
                m_DbCs.DbManager.Close();
            }
        }
    }

    public override double DeltaElevationRight
    {
        get { return m_DeltaElevationRight; }
        set {
            // Same sequence for DeltaElevationRight.
            if( !Values.IsEqual( value, m_DeltaElevationRight ) ){
                if( undoEnabled ){
                    undoStack.PushBack(
                        "UPDATE" + m_TableNameSuff + " SET" +
                        " DeltaElevationRight="  +
                        m_DeltaElevationRight.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString() );
                }
                m_DeltaElevationRight = value;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE" + m_TableNameSuff + " SET" +
                        " DeltaElevationRight=" +
                        m_DeltaElevationRight.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
                m_DbCs.DbManager.Close();
            }
        }
    }

    public override double DeltaLateralLeft
    {
        get { return m_DeltaLateralLeft; }
        set {
            // Same sequence for DeltaLateralLeft.
            if( !Values.IsEqual( value, m_DeltaLateralLeft ) ){
                if( undoEnabled ){
                    undoStack.PushBack(
                        "UPDATE" + m_TableNameSuff + " SET" +
                        " DeltaLateralLeft="  +
                        m_DeltaLateralLeft.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString() );
                }
                m_DeltaLateralLeft = value;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE" + m_TableNameSuff + " SET" +
                        " DeltaLateralLeft=" +
                        m_DeltaLateralLeft.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
                m_DbCs.DbManager.Close();
            }
        }
    }

    public override double DeltaLateralRight
    {
        get { return m_DeltaLateralRight; }
        set {
            // Same sequence for DeltaLateralRight.
            if( !Values.IsEqual( value, m_DeltaLateralRight ) ){
                if( undoEnabled ){
                    undoStack.PushBack(
                        "UPDATE" + m_TableNameSuff + " SET" +
                        " DeltaLateralRight="  +
                        m_DeltaLateralRight.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString() );
                }
                m_DeltaLateralRight = value;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE" + m_TableNameSuff + " SET" +
                        " DeltaLateralRight=" +
                        m_DeltaLateralRight.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
                m_DbCs.DbManager.Close();
            }
        }
    }

    public override double DeltaLateralPoleLeft
    {
        get { return m_DeltaLateralPoleLeft; }
        set {
            // The pole offset exists only for the left side; it follows the same sequence as the
            // other numeric properties.
            if( !Values.IsEqual( value, m_DeltaLateralPoleLeft ) ){
                if( undoEnabled ){
                    undoStack.PushBack(
                        "UPDATE" + m_TableNameSuff + " SET" +
                        " DeltaLateralPoleLeft="  +
                        m_DeltaLateralPoleLeft.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString() );
                }
                m_DeltaLateralPoleLeft = value;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE" + m_TableNameSuff + " SET" +
                        " DeltaLateralPoleLeft=" +
                        m_DeltaLateralPoleLeft.ToString( m_DbCs.NumberFormat ) +
                        " WHERE ID=" + m_Id.ToString();
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
                m_DbCs.DbManager.Close();
            }
        }
    }

    public override string NameLeft
    {
        get { return m_NameLeft; }
        set {
            // C# string != compares content, so setting an identical name causes no write and no
            // undo entry.
            if( value != m_NameLeft){
                // The old name goes into the undo entry as bound parameter 0, not into the SQL
                // text, matching how the write binds the new name.
                if( undoEnabled ){
                    undoStack.PushBack(
                        "UPDATE" + m_TableNameSuff + " SET" +
                        " NameLeft = :0 WHERE ID = " + m_Id.ToString(),
                        new SQLiteParameter( "0", m_NameLeft )
                        );

                }
                m_NameLeft = value;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE" + m_TableNameSuff + " SET" +
                        " NameLeft = :0 WHERE ID = " + m_Id.ToString();

                    cmd.Parameters.Add( new SQLiteParameter( "0", m_NameLeft ) );

                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
                m_DbCs.DbManager.Close();
            }
        }
    }

    public override string NameRight
    {
        get { return m_NameRight; }
        set {
            // Same handling as NameLeft, for the NameRight column.
            if( value != m_NameRight ){
                if( undoEnabled ){
                    undoStack.PushBack(
                        "UPDATE" + m_TableNameSuff + " SET" +
                        " NameRight = :0 WHERE ID = " + m_Id.ToString(),
                        new SQLiteParameter( "0", m_NameRight )
                        );
                }

                m_NameRight = value;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE" + m_TableNameSuff + " SET" +
                        " NameRight = :0 WHERE ID = " + m_Id.ToString();

                    cmd.Parameters.Add( new SQLiteParameter( "0", m_NameRight ) );

                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    if (cmd != null)
                        cmd.Dispose();
                }
                m_DbCs.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Inserts this record under refPointList. The parameters list lateral before elevation, but
    /// DbInit puts elevation first to match the insert's column order.
    /// </summary>
    public override void Init(
        RefPointList refPointList, string nameLeft,
        double chainageLeft, double deltaLateralLeft,
        double deltaElevationLeft, string nameRight, double chainageRight,
        double deltaLateralRight, double deltaElevationRight,
        double deltaLateralPoleLeft )
    {
       SqliteInit(
           refPointList, nameLeft, chainageLeft, deltaLateralLeft,
           deltaElevationLeft, nameRight, chainageRight, deltaLateralRight,
           deltaElevationRight, deltaLateralPoleLeft );
    }

    /// <summary>
    /// Deletes the row by id and resets the id. No undo entry is pushed here.
    /// </summary>
    public override void Delete()
    {
        DbCommand cmd = m_DbCs.DbManager.Open(true);
        try
        {
            cmd.CommandText = "DELETE FROM" + m_TableNameSuff +
                    " WHERE ID = " + m_Id.ToString() + ";";
            cmd.ExecuteNonQuery();
            m_Id = 0;
        }
        finally
        {
            if (cmd != null)
                cmd.Dispose();
        }
        m_DbCs.DbManager.Close();
    }

    /// <summary>
    /// Only a GvpRefPointListEntity yields a parent id; null or any other list type gives 0.
    /// </summary>
    private void SqliteInit(
        RefPointList refPointList, string nameLeft,
        double chainageLeft, double deltaLateralLeft,
        double deltaElevationLeft, string nameRight, double chainageRight,
        double deltaLateralRight, double deltaElevationRight,
        double deltaLateralPoleLeft )
    {
        GvpRefPointListEntity rp = refPointList as GvpRefPointListEntity;
        int id = ( rp != null ) ? rp.Id : 0;
        DbInit(
            id, nameLeft, chainageLeft, deltaLateralLeft,
            deltaElevationLeft, nameRight, chainageRight, deltaLateralRight,
            deltaElevationRight, deltaLateralPoleLeft );
    }

    /// <summary>
    /// Positional insert with these values in order: NULL; the parent list id; left chainage,
    /// elevation, lateral and pole offsets; then right chainage, elevation and lateral offsets.
    /// StringTable.pao fragments sit between the groups, and the two names are bound as parameters
    /// 0 and 1.
    /// </summary>
    private void DbInit(
        int refPointListId, string nameLeft,
        double chainageLeft, double deltaLateralLeft,
        double deltaElevationLeft, string nameRight, double chainageRight,
        double deltaLateralRight, double deltaElevationRight,
        double deltaLateralPoleLeft )
    {
        DbCommand cmd = m_DbCs.DbManager.Open(true);
        try
        {
            cmd.CommandText = "INSERT INTO" + m_TableNameSuff + " VALUES(" +
                "NULL, " + refPointListId.ToString() + StringTable.pao(184255) +
                chainageLeft.ToString(m_DbCs.NumberFormat) + ", " +
                deltaElevationLeft.ToString(m_DbCs.NumberFormat) + ", " +
                deltaLateralLeft.ToString(m_DbCs.NumberFormat) + ", " +
                deltaLateralPoleLeft.ToString(m_DbCs.NumberFormat) + StringTable.pao(184244) +
                chainageRight.ToString(m_DbCs.NumberFormat) + ", " +
                deltaElevationRight.ToString(m_DbCs.NumberFormat) + ", " +
                deltaLateralRight.ToString(m_DbCs.NumberFormat) +
                StringTable.pao(184266);

            cmd.Parameters.Add(new SQLiteParameter("0", nameLeft));
            cmd.Parameters.Add(new SQLiteParameter("1", nameRight));
            bool isOK = (cmd.ExecuteNonQuery() != 0);
            if (isOK)
            {
                // 後から遅延処理でレコードを引っ張るための情報をセット
                cmd.CommandText = "SELECT * FROM" + m_TableNameSuff +
                    " WHERE ROWID=last_insert_rowid()";
                // The first column of the new row, the one inserted as NULL, becomes m_Id.
                m_Id = Convert.ToInt32(cmd.ExecuteScalar());

                m_NameLeft = nameLeft;
                m_NameRight = nameRight;
                m_ChainageLeft = chainageLeft;
                m_ChainageRight = chainageRight;
                m_DeltaElevationLeft = deltaElevationLeft;
                m_DeltaElevationRight = deltaElevationRight;
                m_DeltaLateralLeft = deltaLateralLeft;
                m_DeltaLateralRight = deltaLateralRight;
                m_DeltaLateralPoleLeft = deltaLateralPoleLeft;
                // The undo for an insert is deleting the new row, so this entry can be built only
                // after m_Id is known.
                if( undoEnabled ){
                    undoStack.PushBack( "DELETE FROM" + m_TableNameSuff +
                                      " WHERE ID = " + m_Id.ToString() );
                }
            }
        }
        finally
        {
            if (cmd != null)
                cmd.Dispose();
        }
        m_DbCs.DbManager.Close();
    }

    /// <summary>
    /// Returns the stack built when undo was enabled; otherwise null.
    /// </summary>
    public override IUndoContainer UndoContainer
    {
        get { return undoStack; }
    }

    /// <summary>
    /// Same value as m_Id: 0 before Init succeeds and after Delete.
    /// </summary>
    public int RefPointId { get{ return this.m_Id; } }
}
