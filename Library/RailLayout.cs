/*
 * Keeps one layout-plan row of the _Layout_plans table in step with an object that links a left
 * and a right axis, their alignments and a reference point list by record keys. The Init overloads
 * create or accept the child entities, collect their keys and insert the row. After that, the
 * getters rebuild a child from its stored key on first read, and the setters write a new key
 * straight back to the row. Every statement opens a command with DbManager.Open(true), runs it,
 * disposes it and calls Close. Delete removes the linked axes and reference points before the row
 * itself.
 */
using System;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor.Data.Common.GVP;

class RailLayout : AlneLor.Data.Common.GVP.LayoutPlan, IIdentifiable
{
    /// <summary>
    /// Record keys of the row and of its linked entities. A key of 0 means no record: the getters
    /// then return null, and IsSingleRail tests the two right-side keys for 0.
    /// </summary>
    protected int layoutId;
    protected int leftAxisKey;
    protected int leftAlignKey;
    protected int rightAxisKey;
    protected int rightAlignKey;
    protected int refPointsKey;

    /// <summary>
    /// Cached entity objects matching the keys above. Each stays null until a getter builds it from
    /// a nonzero key, a setter stores one, or an Init overload creates it.
    /// </summary>
    protected SqliteAxis leftAxis;
    protected SqliteAxis rightAxis;
    protected GvpVerticalAlignmentEntity leftHAlign;
    protected GvpVerticalAlignmentEntity rightHAlign;
    protected GvpRefPointListEntity refPoints;

    /// <summary>
    /// Set from the constructor's isSingleRail argument, or to true by clear().
    /// </summary>
    protected bool isEnabled;
    /// <summary>
    /// Table that every statement here targets. Both constructors set it before any query runs, the
    /// first one through clear().
    /// </summary>
    protected string tableName;
    private DatabaseContext m_DbCs;

    /// <summary>
    /// Passed on to every child entity this class creates or loads; the layout itself keeps no undo
    /// stack.
    /// </summary>
    protected bool undoEnabled;

    /// <summary>
    /// Builds an unsaved layout with id 0 and no links. An Init overload must run to insert the row
    /// and obtain the id that the setters use in their WHERE clause.
    /// </summary>
    public RailLayout(bool recordDb, DatabaseContext profile)
    {
        undoEnabled = recordDb;
        m_DbCs = profile;
        clear();
    }

    /// <summary>
    /// Wraps a row that already exists. Only the keys are stored, so the linked entities load on
    /// first read and no query runs here.
    /// </summary>
    public RailLayout(
        int id, string name, bool isSingleRail, int leftAxisId,
        int leftHAlignmentId, int rightAxisId, int rightHAlignmentId,
        int refPointsId, bool undo, DatabaseContext profile )
    {
        undoEnabled = undo;
        m_DbCs = profile;
        tableName = "_Layout_plans";
        layoutId = id;
        m_Name = name;
        leftAxisKey = leftAxisId;
        leftAlignKey = leftHAlignmentId;
        rightAxisKey = rightAxisId;
        rightAlignKey = rightHAlignmentId;
        refPointsKey = refPointsId;
        isEnabled = isSingleRail;
    }

    /// <summary>
    /// Returns the object to the unsaved state: all keys 0, cached entities null, empty name.
    /// Init(name, false) relies on this so that it inserts a row whose links are all 0.
    /// </summary>
    private void clear()
    {
        layoutId = 0;
        leftAxisKey = 0;
        rightAxisKey = 0;
        leftAlignKey = 0;
        rightAlignKey = 0;
        refPointsKey = 0;
        leftAxis = null; rightAxis = null;
        leftHAlign = null; rightHAlign = null;
        refPoints = null;
        m_Name = "";
        isEnabled = true;
        tableName = "_Layout_plans";
    }

#region properties
    public override String Name
    {
        get { return m_Name; }
        set {
            // Only a changed name reaches the database. The name is bound as parameter 0, while
            // the table and id are concatenated into the SQL.
            if( value != m_Name ){
                m_Name = value;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE " + tableName + " SET" +
                    " Name = :0 WHERE ID = " + layoutId.ToString();

                    cmd.Parameters.Add(new SQLiteParameter("0", m_Name));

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

    public override Axis LeftAxis
    {
        get
        {
            // Builds the axis from its key on first read and caches it. With key 0 the getter
            // returns null, which is why Delete checks for null before calling Delete on it.
            if (leftAxis == null) {
                if (leftAxisKey != 0)
                {
                    leftAxis = new SqliteAxis(
                        leftAxisKey, undoEnabled, m_DbCs );
                }
            }
            return leftAxis;
        }
        set
        {
            // Only a SqliteAxis is accepted, because its RecordId supplies the key. Any other
            // Axis, or null, is ignored, leaving both the field and the row as they were. Unlike
            // Name, the UPDATE runs even when the same axis is set again.
            SqliteAxis a = value as SqliteAxis;
            if (a != null)
            {
                leftAxisKey = a.RecordId;
                leftAxis = a;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE " + tableName + " SET" +
                    " LeftAxisId = " + leftAxisKey.ToString() +
                    " WHERE ID = " + layoutId.ToString();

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

    public override Axis RightAxis
    {
        get
        {
            // Same lazy load as LeftAxis. A single-rail layout keeps key 0 here, so it returns
            // null.
            if (rightAxis == null) {
                if (rightAxisKey != 0) {
                    rightAxis = new SqliteAxis(
                        rightAxisKey, undoEnabled, m_DbCs );
                }
            }
            return rightAxis;
        }
        set
        {
            // Same rule as the LeftAxis setter, but it writes RightAxisId. A nonzero RecordId here
            // makes IsSingleRail false.
            SqliteAxis a = value as SqliteAxis;
            if (a != null)
            {
                rightAxisKey = a.RecordId;
                rightAxis = a;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE " + tableName + " SET" +
                    " RightAxisId = " + rightAxisKey.ToString() +
                    " WHERE ID = " + layoutId.ToString();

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

    public override VerticalAlignment LeftHAlignment
    {
        get
        {
            // Lazy load keyed by leftAlignKey, in the same way as the axes.
            if (leftHAlign == null) {
                if (leftAlignKey != 0) {
                    leftHAlign = new GvpVerticalAlignmentEntity(
                        leftAlignKey, undoEnabled, m_DbCs );
                }
            }
            return leftHAlign;
        }
        set
        {
            // Accepts only a GvpVerticalAlignmentEntity; its Id becomes the LeftHAlignmentId
            // column.
            GvpVerticalAlignmentEntity a = value as GvpVerticalAlignmentEntity;
            if (a != null)
            {
                leftAlignKey = a.Id;
                leftHAlign = a;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE " + tableName + " SET" +
                    " LeftHAlignmentId = " + leftAlignKey.ToString() +
                    " WHERE ID = " + layoutId.ToString();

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

    public override VerticalAlignment RightHAlignment
    {
        get
        {
            if (rightHAlign == null) {
                if (rightAlignKey != 0) {
                    rightHAlign = new GvpVerticalAlignmentEntity(
                        rightAlignKey, undoEnabled, m_DbCs );
                }
            }
            return rightHAlign;
        }
        set
        {
            // Writes RightHAlignmentId. A nonzero Id here also makes IsSingleRail false.
            GvpVerticalAlignmentEntity a = value as GvpVerticalAlignmentEntity;
            if (a != null)
            {
                rightAlignKey = a.Id;
                rightHAlign = a;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE " + tableName + " SET" +
                    " RightHAlignmentId = " + rightAlignKey.ToString() +
                    " WHERE ID = " + layoutId.ToString();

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

    public override RefPointList RefPoints
    {
        get
        {
            // Both InitSingleRail and the double-rail branch of Init create a list, so layouts
            // built that way have a nonzero key here.
            if (refPoints == null) {
                if (refPointsKey != 0) {
                    refPoints = new GvpRefPointListEntity(
                        refPointsKey, undoEnabled, m_DbCs );
                }
            }
            return refPoints;
        }
        set
        {
            // Only a GvpRefPointListEntity is accepted; its Id is stored as RefPointsId.
            GvpRefPointListEntity a = value as GvpRefPointListEntity;
            if (a != null)
            {
                refPointsKey = a.Id;
                refPoints = a;

                DbCommand cmd = m_DbCs.DbManager.Open(true);
                try
                {
                    cmd.CommandText = "UPDATE " + tableName + " SET" +
                    " RefPointsId = " + refPointsKey.ToString() +
                    " WHERE ID = " + layoutId.ToString();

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

#endregion


#region DB methods
    /// <summary>
    /// For double rail, it creates and initialises two axes, two alignments and a reference point
    /// list, naming each axis from the layout name plus a StringTable text. Otherwise clear()
    /// leaves every link null. In both cases the six-argument Init records the keys and inserts the
    /// row.
    /// </summary>
    public override void Init(string name, bool isDoubleRail)
    {
        if (isDoubleRail)
        {
            leftAxis = new SqliteAxis( undoEnabled, m_DbCs );
            leftAxis.Init( name + StringTable.pao(183724) );

            rightAxis = new SqliteAxis( undoEnabled, m_DbCs );
            rightAxis.Init( name + StringTable.pao(183721) );

            leftHAlign =
                new GvpVerticalAlignmentEntity(undoEnabled, m_DbCs);
            leftHAlign.Init();

            rightHAlign =
                new GvpVerticalAlignmentEntity(undoEnabled, m_DbCs);
            rightHAlign.Init();

            refPoints =
                new GvpRefPointListEntity(undoEnabled, m_DbCs);
            refPoints.Init(name);
        }
        else
        {
            clear();
        }

        // The fields are passed in as arguments. That overload zeroes the keys and then reads them
        // back from these objects, so the new row receives the ids of the children just created.
        Init(
            name,
            leftAxis, leftHAlign,
            rightAxis, rightHAlign,
            refPoints );
    }

    /// <summary>
    /// Creates only the left axis, the left alignment and the reference point list. Passing null
    /// for the right side leaves both right keys at 0, which is exactly what IsSingleRail tests.
    /// </summary>
    public override void InitSingleRail(string name)
    {
        leftAxis =
            new SqliteAxis( undoEnabled, m_DbCs );
        leftAxis.Init( name + StringTable.pao(183718) );

        leftHAlign =
            new GvpVerticalAlignmentEntity(undoEnabled, m_DbCs);
        leftHAlign.Init();

        refPoints = new GvpRefPointListEntity(undoEnabled, m_DbCs);
        refPoints.Init(name);

        Init(
            name,
            leftAxis, leftHAlign,
            null, null,
            refPoints );
    }

    /// <summary>
    /// The keys are zeroed first, so a null or foreign-typed argument leaves 0 rather than an older
    /// key. Each argument of the expected concrete type replaces the cached field and supplies its
    /// key. The parameters share names with the fields, which is why the field assignments use
    /// this. Example: from InitSingleRail, ra and rha are null, so rightAxisKey and rightAlignKey
    /// stay 0.
    /// </summary>
    public override void Init(
        String name,
        Axis leftAxis, VerticalAlignment leftHAlignment,
        Axis rightAxis, VerticalAlignment rightHAlignment,
        RefPointList refPoints )
    {
        leftAxisKey = 0;
        leftAlignKey = 0;
        rightAxisKey = 0;
        rightAlignKey = 0;
        refPointsKey = 0;

        SqliteAxis la = leftAxis as SqliteAxis;
        if (la != null) {
            this.leftAxis = la;
            leftAxisKey = this.leftAxis.RecordId;
        }
        GvpVerticalAlignmentEntity lha = leftHAlignment as GvpVerticalAlignmentEntity;
        if (lha != null) {
            leftHAlign = lha;
            leftAlignKey = leftHAlign.Id;
        }
        SqliteAxis ra = rightAxis as SqliteAxis;
        if (ra != null) {
            this.rightAxis = ra;
            rightAxisKey = this.rightAxis.RecordId;
        }
        GvpVerticalAlignmentEntity rha = rightHAlignment as GvpVerticalAlignmentEntity;
        if (rha != null) {
            rightHAlign = rha;
            rightAlignKey = rightHAlign.Id;
        }
        GvpRefPointListEntity rp = refPoints as GvpRefPointListEntity;
        if (rp != null) {
            this.refPoints = rp;
            refPointsKey = this.refPoints.Id;
        }

        SqliteInit(
            name, leftAxisKey, leftAlignKey,
            rightAxisKey, rightAlignKey, refPointsKey );
    }

    /// <summary>
    /// Hands its arguments unchanged to DbInit.
    /// </summary>
    private void SqliteInit(
        string name,
        int leftAxisId, int leftHAlignmentId,
        int rightAxisId, int rightHAlignmentId, int refPointsId )
    {
        DbInit( name,
            leftAxisId, leftHAlignmentId, rightAxisId,
            rightHAlignmentId, refPointsId );
    }

    /// <summary>
    /// The insert is positional, so the values must follow the table's column order: NULL, then the
    /// name as parameter 0, then 1 from Convert.ToInt32(true), then the five keys in order. The id
    /// and fields are set only when a row was affected; otherwise the object keeps its previous
    /// state.
    /// </summary>
    private void DbInit(
        string name,
        int leftAxisId, int leftHAlignmentId, int rightAxisId,
        int rightHAlignmentId, int refPointId )
    {
        DbCommand cmd = m_DbCs.DbManager.Open(true);
        try
        {
            string strInsert = "INSERT INTO " + tableName + " VALUES(" +
                "NULL, " +
                ":0, " +
                Convert.ToInt32( true ).ToString() + ", " +
                leftAxisId.ToString() + ", " +
                leftHAlignmentId.ToString() + ", " +
                rightAxisId.ToString() + ", " +
                rightHAlignmentId.ToString() + ", " +
                refPointId.ToString() + ")";
            cmd.CommandText = strInsert;

            SQLiteParameter par = new SQLiteParameter();
            par.ParameterName = "0";
            par.Value = name;
            cmd.Parameters.Add( par );

            bool isOK = ( cmd.ExecuteNonQuery() != 0 );

            if( isOK ){
                // 後から遅延処理でレコードを引っ張るための情報をセット
                cmd.CommandText = "SELECT * FROM " + tableName +
                    " WHERE ROWID=last_insert_rowid()";
                // ExecuteScalar returns the first column of the new row, the one the insert left
                // NULL, and that value becomes layoutId.
                layoutId = Convert.ToInt32( cmd.ExecuteScalar() );

                m_Name = name;
                leftAxisKey = leftAxisId;
                leftAlignKey = leftHAlignmentId;
                rightAxisKey = rightAxisId;
                rightAlignKey = rightHAlignmentId;
                refPointsKey = refPointId;
            }
        }
        finally
        {
            if (cmd != null)
                cmd.Dispose();
        }
        m_DbCs.DbManager.Close();
    }

    public override void Delete()
    {
        int myId = layoutId;
        // A zero id means the row was never inserted or has already been deleted, so nothing
        // happens. The getters run here, so children known only by key are loaded first so that
        // they can be deleted.
        if ( myId != 0 ){

            // 依存しているデータから先に消去
            if( LeftAxis != null )
                LeftAxis.Delete();
            if( RightAxis != null )
                RightAxis.Delete();
            if( RefPoints != null )
                RefPoints.Delete();

            DbCommand cmd = m_DbCs.DbManager.Open(true);
            try
            {
                cmd.CommandText = "DELETE FROM " + tableName +
                    " WHERE ID = " + layoutId.ToString() + " ;";
                cmd.ExecuteNonQuery();
                // Resetting the id makes a second Delete call do nothing.
                layoutId = 0;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }
            m_DbCs.DbManager.Close();
        }
    }
#endregion

    /// <summary>
    /// Row id, taken from DbInit or the constructor; 0 before the insert and after Delete.
    /// </summary>
    public int Id { get{ return this.layoutId; } }

    public override bool IsSingleRail
    {
        get
        {
            // Single rail means both right-side keys are 0, so a layout with a right axis but no
            // right alignment counts as double rail. Example: InitSingleRail leaves 0 and 0, which
            // gives true.
            return (
                this.rightAxisKey == 0 &&
                this.rightAlignKey == 0 );
        }
    }
}
