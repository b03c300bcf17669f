/*
 * Keeps one main point list row, in the table named by tableName, in step with an in-memory id and
 * name, and reads the list's points from lV2 as MainPointRecord objects. Each database step
 * follows one pattern: context.DbManager.Open(true) hands out a command, the step runs, and
 * DbManager.Close() is called afterwards. Where a try block wraps the step, a failure sets
 * RollBack, closes and rethrows. An id of 0 marks a list with no stored row, so the guarded
 * queries return an empty list or null without touching the database.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;

internal class DbMainPointList : MainPointList
{
    #region private members
    /// <summary>
    /// Row id of the list; 0 means no stored row, which makes MainPoints, both GetMainPoint
    /// overloads and Delete skip their queries.
    /// </summary>
    private int m_MpId;
    private string m_MpName;

    /// <summary>
    /// Shared database context: its DbManager opens and closes each command here, and its
    /// NumberFormat turns chainage values into SQL text.
    /// </summary>
    private DatabaseContext context;
    /// <summary>
    /// When true, Init(string) records an undo statement for the row it inserts.
    /// </summary>
    private bool m_bDbUse;
    /// <summary>
    /// Set to "lV" by InitMember and used for the list's own row, while point rows are queried from
    /// lV2 directly.
    /// </summary>
    protected string tableName;
    /// <summary>
    /// Built over the same DbManager as context, in every constructor path, whatever the db_use
    /// flag is.
    /// </summary>
    protected DbUndoStack undoStack;
    #endregion

    #region constructor
    #region Fost Call
    /// <summary>
    /// The other two constructors chain to this one, so every instance starts with the context and
    /// undo stack wired and with id 0 and an empty name before any caller-specific setup.
    /// </summary>
    public DbMainPointList(bool db_use, DatabaseContext pDbLinker)
    {
        context = pDbLinker;
        m_bDbUse = db_use;
        undoStack = new DbUndoStack(context.DbManager);
        InitMember();
    }
    #endregion

    /// <summary>
    /// Adopts an id and name the caller already holds, without reading or writing the database.
    /// </summary>
    public DbMainPointList(int mpid, string name, bool db_use, DatabaseContext pDbLinker)
        : this(db_use, pDbLinker)
    {
        m_MpId = mpid;
        m_MpName = name;
    }

    /// <summary>
    /// Loads the name for an existing id; if no row matches, the id is still kept and the name
    /// stays empty from InitMember.
    /// </summary>
    public DbMainPointList(int mpid, bool db_use, DatabaseContext pDbLinker)
        : this(db_use, pDbLinker)
    {
        m_MpId = mpid;
        Init(mpid);
    }
    #endregion

    private void InitMember()
    {
        tableName = "lV";

        m_MpId = 0;
        m_MpName = "";
    }
    private void Init(int mpid)
    {
        using (DbCommand pCmd = context.DbManager.Open(true))
        {
            try
            {
                m_MpId = mpid;
                pCmd.CommandText = "SELECT name FROM " + tableName + " WHERE mp_id = " + m_MpId.ToString() + StringTable.pao(188476);
                using (DbDataReader pDbReader = pCmd.ExecuteReader())
                {
                    if (pDbReader.Read())
                    {
                        m_MpName = pDbReader.GetString(0);
                    }
                }
            }
            catch (Exception)
            {
                // Rollback and Close are done here because the rethrow skips the Close call after
                // the using block.
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
        }
        context.DbManager.Close();
    }

    #region override methods
    /*************************************************
    * methord    : Init
    * description: 与えられた文字列名を持つ本線平面線形群オブジェクト（のインスタンス）を初期化します。
    * returns    : void
    * argument   : string name : 本線平面線形群の名称
    **************************************************/

    public override void Init(string name)
    {
        Init_(name);
    }
    private void Init_(string name)
    {
        using (DbCommand pCmd = context.DbManager.Open(true))
        {
            // INSERT OR IGNORE makes SQLite skip the row on a constraint conflict instead of
            // failing; ExecuteNonQuery then returns 0 and m_MpId keeps its previous value.
            pCmd.CommandText = "INSERT OR IGNORE INTO " + tableName + " (name) VALUES (?)";
            // initial name
            m_MpName = DataChecker.CreateValidName(name);
            // For Name
            pCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Name", m_MpName));                

            // Only an actual insert reads last_insert_rowid back as the id and, with undo on,
            // pushes the DELETE that removes that same row again.
            if (pCmd.ExecuteNonQuery() != 0)
            {
                pCmd.CommandText = "SELECT last_insert_rowid() FROM " + tableName + StringTable.pao(188532);
                m_MpId = Convert.ToInt32(pCmd.ExecuteScalar());

                if (m_bDbUse == true)
                {
                    undoStack.PushBack("DELETE FROM " + tableName + " WHERE mp_id=" + m_MpId.ToString());
                }
            }
        }
        context.DbManager.Close();
    }
    #endregion

    #region override properties
    public override string Name
    {
        get { return m_MpName; }
        // The value is written by id through parameters, and the cached name changes only after
        // the UPDATE has returned; if the command throws, the cache keeps the old name.
        set
        {
            using (DbCommand pCmd = context.DbManager.Open(true))
            {
                pCmd.CommandText = "UPDATE " + tableName + " SET name = @Name WHERE mp_id = @Id";
                pCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Name", value));
                pCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Id", m_MpId));
                pCmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
            m_MpName = value;
        }
    }

    /*************************************************
    * parties : MainPlanePointes
    * description: 本線平面線形群が持つ本線平面線形点オブジェクト群のコレクションを返します。
    * value    : List<MainPlanePoint> : 本線平面線形点オブジェクトのコレクション
    **************************************************/
    public override List<MainPoint> MainPoints
    {
        get
        {
            List<MainPoint> pMainPlanePoints = new List<MainPoint>();

            // An unstored list returns the empty list without opening a command.
            if (m_MpId != 0)
            {
                using (DbCommand pCmd = context.DbManager.Open(true))
                {
                    try
                    {
                        // Rows come back sorted by sp_value ascending, so the list is in chainage
                        // order.
                        pCmd.CommandText = "SELECT mpp_id,mp_id,sp_value,flags,cant_type,name,deleted FROM lV2 WHERE mp_id = "
                            + m_MpId.ToString()
                            + " ORDER BY SP_Value ASC";

                        using (DbDataReader pDbReader = pCmd.ExecuteReader())
                        {
                            while (pDbReader.Read())
                            {
                                // Enum.ToObject does not check that the stored integer is a
                                // defined member, so unknown codes pass through as unnamed enum
                                // values; column 6 becomes true for any nonzero value.
                                MainPointType flag = (MainPointType)Enum.ToObject(typeof(MainPointType), pDbReader.GetInt32(3));
                                MainPointClass cant = (MainPointClass)Enum.ToObject(typeof(MainPointClass), pDbReader.GetInt32(4));
                                pMainPlanePoints.Add(new MainPointRecord(pDbReader.GetInt32(0), pDbReader.GetInt32(1), pDbReader.GetDouble(2), flag, cant, pDbReader.GetString(5), Convert.ToBoolean(pDbReader.GetInt32(6)), true, this.context));
                            }
                        }
                    }
                    catch (Exception)
                    {
                        context.DbManager.RollBack = true;
                        context.DbManager.Close();
                        throw;
                    }
                }
                context.DbManager.Close();
            }
            return pMainPlanePoints;
        }
    }
    #endregion

    #region Public methods
    #region override method
    public override MainPoint GetMainPoint(double chainage)
    {
        // Stays null when the list is unstored or no point lies inside the window.
        MainPoint pMainPlanePoint = default(MainPoint);

        if (m_MpId != 0)
        {
            using (DbCommand pCmd = context.DbManager.Open(true))
            {
                try
                {
                    // Open window around chainage with both bounds excluded: with a _ChainDiff of
                    // 0.5, chainage 100 matches sp_value strictly between 99.5 and 100.5. Both
                    // bounds are formatted with context.NumberFormat rather than the current
                    // culture when placed in the SQL text.
                    double upper = chainage + _ChainDiff;
                    double lower = chainage - _ChainDiff;
                    // LIMIT 1 without ORDER BY leaves the choice among several matches to SQLite.
                    pCmd.CommandText = "SELECT mpp_id,mp_id,sp_value,flags,cant_type,name,deleted FROM lV2 WHERE mp_id = "
                        + m_MpId.ToString() + " AND sp_value < " 
                        + upper.ToString(context.NumberFormat) + " AND sp_value > " 
                        + lower.ToString(context.NumberFormat) + " LIMIT 1";
                    using (DbDataReader pDbReader = pCmd.ExecuteReader())
                    {
                        if (pDbReader.Read())
                        {
                            MainPointType flag = (MainPointType)Enum.ToObject(typeof(MainPointType), pDbReader.GetInt32(3));
                            MainPointClass cant = (MainPointClass)Enum.ToObject(typeof(MainPointClass), pDbReader.GetInt32(4));
                            pMainPlanePoint = new MainPointRecord(pDbReader.GetInt32(0), pDbReader.GetInt32(1), pDbReader.GetDouble(2), flag, cant, pDbReader.GetString(5), Convert.ToBoolean(pDbReader.GetInt32(6)), true, this.context);                               
                        }
                    }
                }
                catch (Exception)
                {
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            context.DbManager.Close();
        }
        return pMainPlanePoint;
    }

    public override MainPoint GetMainPoint(double chainage, double x)
    {
        MainPoint pMainPlanePoint = default(MainPoint);

        if (m_MpId != 0)
        {
            using (DbCommand pCmd = context.DbManager.Open(true))
            {
                try
                {
                    // Convert.ToInt32(false) is 0, so only rows with isMax = 0 are considered.
                    pCmd.CommandText = StringTable.pao(189227)
                        + chainage.ToString(context.NumberFormat) + StringTable.pao(189258)
                        + m_MpId.ToString()
                        + " AND isMax = " + Convert.ToInt32(false).ToString() 
                        + " LIMIT 1";

                    using (DbDataReader pDbReader = pCmd.ExecuteReader())
                    {
                        if (pDbReader.Read())
                        {
                            MainPointType flag = (MainPointType)Enum.ToObject(typeof(MainPointType), pDbReader.GetInt32(3));
                            MainPointClass cant = (MainPointClass)Enum.ToObject(typeof(MainPointClass), pDbReader.GetInt32(4));
                            // Unlike the other readers, this one also reads column 7 as a double
                            // and passes it to the MainPointRecord constructor overload that takes
                            // it before the deleted flag.
                            pMainPlanePoint = new MainPointRecord(pDbReader.GetInt32(0), pDbReader.GetInt32(1), pDbReader.GetDouble(2), flag, cant, pDbReader.GetString(5), pDbReader.GetDouble(7), Convert.ToBoolean(pDbReader.GetInt32(6)), true, this.context);                               
                        }
                    }
                }
                catch (Exception)
                {
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            context.DbManager.Close();
        }
        return pMainPlanePoint;
    }

    /*************************************************
    * method    : Delete
    * description: このインスタンスと、このインスタンスが保持する本線平面線形点オブジェクト群を削除します。
    * returns   : void
    * argument  : none
    **************************************************/
    public override void Delete()
    {
        if (m_MpId != 0)
        {
            // Points and their attributes are removed first, then the list row itself.
            DeleteMainPoints();

            using (DbCommand pCmd = context.DbManager.Open(true))
            {
                pCmd.CommandText = StringTable.pao(189299) + m_MpId.ToString() + StringTable.pao(189335);
                pCmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
        // Reset even when nothing was stored, so later reads on this instance return empty
        // results.
        m_MpId = 0;
    }

    /*************************************************
    * method    : DeleteMainPlanePoints
    * description: このインスタンスが保持する本線平面線形点オブジェクト群を削除します。
    * returns   : void
    * argument  : none
    **************************************************/
    public override void DeleteMainPoints()
    {
        using (DbCommand pCmd = context.DbManager.Open(true))
        {
            try
            {
                // Attributes must go before the points: the subquery finds them through lV2, so
                // deleting the lV2 rows first would leave them unreachable.
                pCmd.CommandText = "DELETE FROM mpp_attributes WHERE mpp_id IN "
                    + "(SELECT mpp_id FROM lV2 WHERE mp_id = " + m_MpId.ToString() + ")";
                pCmd.ExecuteNonQuery();
                // The second statement reuses the same command, and only it carries the @mp_id
                // parameter.
                pCmd.CommandText = "DELETE FROM lV2 WHERE mp_id = @mp_id";
                pCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@mp_id", m_MpId));
                pCmd.ExecuteNonQuery();
            }
            catch (Exception)
            {
                context.DbManager.RollBack = true;
                context.DbManager.Close();
                throw;
            }
        }
        context.DbManager.Close();
    }
    #endregion

    public int Id
    {
        get { return m_MpId; }
    }
    #endregion

    #region Override methods
    public override bool Equals(object obj)
    {
        // Equality depends on the id alone and holds only between DbMainPointList instances, so
        // two unstored lists (both id 0) compare equal.
        DbMainPointList pMp = obj as DbMainPointList;

        if (pMp != null)
            return (m_MpId == pMp.Id);

        return false;
    }
    #endregion
}
