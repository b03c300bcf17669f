/*
 * Stores a precamber as one row of the cinterval table (name and flags) and loads its elements
 * from precamberElement as DbPrecamberElement objects that share this context and undo setting.
 * Each statement runs through context.DbManager.Open(true) and is followed by DbManager.Close();
 * only Elements wraps its query to mark a rollback, close and rethrow on failure. With undo
 * enabled, name and flag changes push the statement that restores the old value before the new one
 * is written. An id of 0 marks a precamber without a stored row.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;

internal class DbPrecamber : Precamber, IIdentifiable
{
    #region private members
    /// <summary>
    /// Table holding precamber rows; it is assigned again in the id and value constructors, which
    /// do not chain to the first one.
    /// </summary>
    private string dtbl_name = "cinterval";
    private string m_Name = "";

    /// <summary>
    /// Mirrors db_use; undoStack exists only when this is true, and every push onto it is guarded
    /// by this flag.
    /// </summary>
    protected bool undoEnabled;
    protected DbUndoStack undoStack;
    
    private int m_ciId;
    /// <summary>
    /// Cached flags value: SetFlag changes only this cache, while PutFlag also writes it to the
    /// row.
    /// </summary>
    private int m_Flag;
    
    private DatabaseContext context;
    #endregion

    #region constructor
    #region Fost Call
    /// <summary>
    /// Starts an unstored precamber with id 0; Init(string) later inserts the row.
    /// </summary>
    public DbPrecamber(bool db_use, DatabaseContext pDbLinker)
    {
        context = pDbLinker;
        undoEnabled = db_use;
        if (db_use == true)
            undoStack = new DbUndoStack(context.DbManager);
        InitMember();
    }
    #endregion

    /// <summary>
    /// Loads name and flags for an existing id; m_ciId is set only when the row is found, so a
    /// missing id leaves it at 0.
    /// </summary>
    public DbPrecamber(int ci_id, bool db_use, DatabaseContext pDlblinker)
    {
        dtbl_name = "cinterval";
        m_Name = "";
        context = pDlblinker;
        undoEnabled = db_use;
        if (db_use == true)
            undoStack = new DbUndoStack(context.DbManager);
        Init(ci_id);
    }

    /// <summary>
    /// Adopts values the caller already holds, without touching the database.
    /// </summary>
    public DbPrecamber(int PcID, string name, int flag, bool db_use, DatabaseContext pDlblinker)
    {
        dtbl_name = "cinterval";
        m_Name = "";
        context = pDlblinker;
        undoEnabled = db_use;
        if (db_use == true)
            undoStack = new DbUndoStack(context.DbManager);

        m_ciId = PcID;
        m_Name = name;
        SetFlag(flag);
    }
    #endregion        
    #region private methord
    private void Init(int ci_id)
    {
        using (DbCommand pCmd = context.DbManager.Open(true))
        {
            pCmd.CommandText = "SELECT name, flags FROM " + dtbl_name + " WHERE ci_id = " + ci_id + StringTable.pao(189421);

            using (DbDataReader pDbReader = pCmd.ExecuteReader())
            {
                if (pDbReader.Read())
                {
                    m_ciId = ci_id;
                    m_Name = pDbReader.GetString(0);
                    SetFlag(pDbReader.GetInt32(1));
                }
            }
        }
        context.DbManager.Close();
    }

    private void InitMember()
    {
        m_ciId = 0;
    }
    #endregion

    #region override properties
    public override String Name
    {
        get { return m_Name; }
        set 
        {
            if (value != m_Name)
            {
                // The undo entry captures the old name as a parameter, so it has to be pushed
                // before m_Name is overwritten.
                if (undoEnabled == true)
                    undoStack.PushBack("UPDATE " + dtbl_name + " SET name = @Name WHERE ci_id = " + m_ciId, new System.Data.SQLite.SQLiteParameter("@Name", m_Name));
                // The name that is cached and stored is the one normalized by DataChecker, not the
                // raw value.
                m_Name = DataChecker.CreateValidName(value);

                using (DbCommand pCmd = context.DbManager.Open(true))
                {
                    pCmd.CommandText = "UPDATE " + dtbl_name + " SET name = @Name WHERE ci_id = " + m_ciId;
                    pCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Name", m_Name));
                    pCmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }
    #endregion
    
    #region Public methods

    public int Id
    {
        get { return m_ciId; }
    }

    #region override methods
    public override bool Equals(object obj)
    {
        // Any IIdentifiable with the same Id compares equal, whatever its concrete type.
        IIdentifiable pUndo = obj as IIdentifiable;

        if (pUndo != null)
            return (pUndo.Id == m_ciId);

        return false;
    }

    /// <summary>
    /// Same test for a Precamber argument; one that does not implement IIdentifiable never matches.
    /// </summary>
    public bool MatchesPrecamber(Precamber obj)
    {
        IIdentifiable pUndo = obj as IIdentifiable;

        if (pUndo != null)
            return (pUndo.Id == m_ciId);

        return false;
    }

    #region private methord

    /// <summary>
    /// Changes only the cached value; no SQL is run.
    /// </summary>
    private void SetFlag(int flag)
    {
        m_Flag = flag;
    }
    /// <summary>
    /// Always yields 0, so Init(string) inserts new rows with flags 0.
    /// </summary>
    private int GetFlag()
    {
        return 0;
    }

    private void PutFlag(int flag)
    {
        int pre = flag;
        int curr = m_Flag;

        // Does nothing when the value is unchanged; otherwise it pushes an UPDATE that restores
        // the current flags, then caches and writes the new value, in that order.
        if (flag != curr)
        {
            if (undoEnabled == true)
                undoStack.PushBack(
                                "UPDATE " + dtbl_name + " " +
                                "SET" + 
                                " flags = " 
                                + m_Flag.ToString() + " " +
                                "WHERE" +
                                " ci_id = " +  
                                m_ciId.ToString()
                                );

            m_Flag = flag;
            using (DbCommand pCmd = context.DbManager.Open(true))
            {
                pCmd.CommandText =
                    "UPDATE " + dtbl_name + " " +
                    "SET" +
                    " flags = " +
                    m_Flag.ToString() + " " +
                    "WHERE" +
                    " ci_id = " +
                    m_ciId.ToString();

                pCmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }

    /// <summary>
    /// Example: flag 5 (binary 101) gives true for bitIndex 0 and 2 and false for bitIndex 1.
    /// </summary>
    private bool TestFlag(int flag, int bitIndex)
    {
        return ((flag & (1 << bitIndex)) != 0);
    }

    /// <summary>
    /// Changes flag in place through ref; with flag 5, setting bit 1 gives 7 and clearing bit 0
    /// gives 4.
    /// </summary>
    private void SetBitFlag(ref int flag, bool bit, int bitIndex)
    {
        if (bit)
            flag |= 1 << bitIndex;
        else
            flag &= ~(1 << bitIndex);
    }
    #endregion

    public override void Delete()
    {
        // Three statements run in sequence on one command, the second of which removes this
        // precamber's cinterval row; the id is reset to 0 afterwards.
        using (DbCommand pCmd = context.DbManager.Open(true))
        {
            pCmd.CommandText = StringTable.pao(188962) + m_ciId.ToString() + StringTable.pao(188999);
            pCmd.ExecuteNonQuery();
            pCmd.CommandText = "DELETE FROM " + dtbl_name + " WHERE ci_id = " + m_ciId.ToString() + StringTable.pao(188999);
            pCmd.ExecuteNonQuery();
            pCmd.CommandText = StringTable.pao(189036) + m_ciId.ToString();
            pCmd.ExecuteNonQuery();
        }
        context.DbManager.Close();
        m_ciId = 0;
    }
    /// <summary>
    /// Removes every precamberElement row for this id and keeps the precamber row itself.
    /// </summary>
    public override void DeleteElements()
    {
        using (DbCommand pCmd = context.DbManager.Open(true))
        {
            pCmd.CommandText = "DELETE FROM 'precamberElement' WHERE ci_id = " + m_ciId.ToString() + StringTable.pao(189097);
            pCmd.ExecuteNonQuery();
        }
        context.DbManager.Close();
    }
    #endregion

    #region override method

    public override void Init(string name)
    {
        Init_(name);
    }
    private void Init_(string name)
    {
        string _name = DataChecker.CreateValidName(name); ;
        // GetFlag returns 0, so the flag cache is reset before the insert.
        SetFlag(GetFlag());
        m_Name = _name;

        using (DbCommand pCmd = context.DbManager.Open(true))
        {
            // The name goes in as a parameter and the flags as inline text; INSERT OR IGNORE makes
            // a conflicting insert report 0 rows, and m_ciId then keeps its previous value.
            pCmd.CommandText = "INSERT OR IGNORE INTO " + dtbl_name + " (name, flags) VALUES (@Name, " + m_Flag.ToString() + ")";

            pCmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@Name", _name));
            if (pCmd.ExecuteNonQuery() != 0)
            {
                pCmd.CommandText = "SELECT last_insert_rowid() FROM " + dtbl_name + StringTable.pao(189181);
                m_ciId = Convert.ToInt32(pCmd.ExecuteScalar());
            }
        }
        context.DbManager.Close();
    }
    #endregion

    #region override properties

    public override List<PrecamberElement> Elements
    {
        get
        {
            List<PrecamberElement> p_pElements = new List<PrecamberElement>();

            using (DbCommand pCmd = context.DbManager.Open(true))
            {
                try
                {
                    // No id check guards this query; rows come in pe_id order, and column 6 is
                    // cast to PrecamberCalcMethod without checking that the value is defined.
                    pCmd.CommandText = "SELECT pe_id, ci_id, PE_STA, integ_sta, integ_length, MIDSPAN, MethodOfVCC_Interval FROM precamberElement WHERE ci_id = "
                        + m_ciId.ToString() + " ORDER BY PE_ID ASC";
                    using (DbDataReader pDbReader = pCmd.ExecuteReader())
                    {
                        while (pDbReader.Read())
                        {
                            PrecamberCalcMethod method = (PrecamberCalcMethod)Enum.ToObject(typeof(PrecamberCalcMethod), pDbReader.GetInt32(6));
                            p_pElements.Add(new DbPrecamberElement(pDbReader.GetInt32(0), pDbReader.GetInt32(1), pDbReader.GetDouble(2), pDbReader.GetDouble(3), pDbReader.GetDouble(4), pDbReader.GetDouble(5), method, undoEnabled, context));
                        }
                    }
                }
                catch (Exception)
                {
                    // Rollback and Close are done here because the rethrow skips the Close call
                    // after the using block.
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            context.DbManager.Close();

            return p_pElements;
        }
    }
    #endregion
    #endregion
}
