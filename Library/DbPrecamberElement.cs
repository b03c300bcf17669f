/*
 * Maps one row of the precamberElement table to an object whose fields cache the row's columns. An
 * element is either built from values already read, which writes nothing, or created by Init,
 * which inserts a row and reads back its pe_id. Each setter then writes its column straight away,
 * addressing the row by m_peId, so Init or the full constructor must run before any setter. When
 * db_use is true, each setter first pushes an UPDATE that restores the old value. The DbManager of
 * the shared DatabaseContext is opened and closed around every statement.
 */
using System;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.Basic;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;
using AlneLor.Data.Undo.Ado;
using Constants = AlneLor.TalvoDor.Constants;

/// <summary>
/// One precamber element, stored in precamberElement and linked to an interval by ci_id. The span
/// is derived from its chainage and length.
/// </summary>
internal class DbPrecamberElement : PrecamberElement, IIdentifiable
{
    #region private members
    /// <summary>
    /// Table name used by every statement here; the full constructor assigns the same value again.
    /// </summary>
    private string dtbl_name = "precamberElement";

    /// <summary>
    /// Mirrors db_use; each PushBack is guarded by this flag because undoStack is created only when
    /// db_use is true.
    /// </summary>
    protected bool undoEnabled;
    protected DbUndoStack undoStack;

    /// <summary>
    /// Row key used in every UPDATE and DELETE; 0 means no row is bound, and setters on such an
    /// element update no existing row.
    /// </summary>
    private int m_peId;
    /// <summary>
    /// Links the element to its interval; Init sets it from the previous DbPrecamber, or 0 when
    /// there is none.
    /// </summary>
    private int m_ciId;
    /// <summary>
    /// In-memory flags; CreateFlag starts them at 0, and PutAndSetFlag is the only path that writes
    /// them.
    /// </summary>
    private int m_Flag;
    
    /// <summary>
    /// Cached column values; setters compare against these fields, not against the database.
    /// </summary>
    private double m_CHA;
    private double m_GLOCHA;
    private double m_Length;
    private double m_Midspan;
    private PrecamberCalcMethod m_Method;
    private DatabaseContext context;
    ChainageRange m_ChainageRange;
    #endregion

    #region constructor
    #region Fost Call
    public DbPrecamberElement(bool db_use, DatabaseContext pDbLinker)
    {
        context = pDbLinker;
        undoEnabled = db_use;
        if (db_use == true)
            undoStack = new DbUndoStack(context.DbManager);

        // A parameterless element has ids 0 and no ChainageRange until Init runs.
        ResetIds();
    }
    #endregion

    /// <summary>
    /// Builds an element from already loaded column values, as DbPrecamber.Elements does, without
    /// any database access. The order here is chainage, globalCha, length, midspan, which differs
    /// from Init, where midspan comes before length.
    /// </summary>
    public DbPrecamberElement(int peID, int ciID, double chainage, double globalCha, double length, double midspan, PrecamberCalcMethod method, bool db_use, DatabaseContext pDbLinker)
    {
        dtbl_name = "precamberElement";
        
        context = pDbLinker;
        undoEnabled = db_use;
        if (db_use == true)
            undoStack = new DbUndoStack(context.DbManager);

        m_peId = peID;
        m_ciId = ciID;
        m_CHA = chainage;
        m_GLOCHA = globalCha;
        m_Length = length;
        m_Midspan = midspan;
        m_Method = method;

        //属性フラグ初期値を作成
        m_Flag = CreateFlag();

		// Computed here so ChainageRange is available at once, without calling Init.
		CreateChainageRange();
    }
    #endregion

    /// <summary>
    /// Clears both ids in memory only; the database row stays, and later setters no longer address
    /// it.
    /// </summary>
    public void ResetIds()
    {
        m_peId = 0;
        m_ciId = 0;
    }
    #region Public methods
    /// <summary>
    /// The pe_id of the bound row; Delete sets it back to 0.
    /// </summary>
    public int Id
    {
        get { return m_peId; }
    }

    #region override methods
    /// <summary>
    /// Compares only the Id of any IIdentifiable, so an interval whose ci_id happens to equal this
    /// pe_id counts as equal, and two unbound elements (Id 0) are equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        IIdentifiable pUndo = obj as IIdentifiable;

        if (pUndo != null)
            return (pUndo.Id == m_peId);

        return false;
    }

    /// <summary>
    /// Applies the same Id test as Equals to a PrecamberElement argument.
    /// </summary>
    public bool MatchesElement(PrecamberElement obj)
    {
        IIdentifiable pUndo = obj as IIdentifiable;

        if (pUndo != null)
            return (pUndo.Id == m_peId);

        return false;
    }

    #region private methord
    /// <summary>
    /// Changes the flags in memory only; nothing is written and no undo step is recorded.
    /// </summary>
    private void SetFlag(int flag)
    {
        m_Flag = flag;
    }

    /// <summary>
    /// The old flags are pushed for undo before m_Flag is replaced, so undo restores the prior
    /// value.
    /// </summary>
    private void PutAndSetFlag(int flag)
    {
        int pre = flag;
        int curr = m_Flag;

        if (flag != curr)
        {
            if (undoEnabled == true)
                undoStack.PushBack("UPDATE " + dtbl_name + " SET flags = " + m_Flag.ToString() + " WHERE pe_id = " + m_peId.ToString());
            
            m_Flag = flag;
            using (DbCommand pCmd = context.DbManager.Open(true))
            {
                pCmd.CommandText = "UPDATE " + dtbl_name + " SET flags = " + m_Flag.ToString() + " WHERE pe_id = " + m_peId.ToString();
                pCmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }
    /// <summary>
    /// Every new element starts with flags 0, both on insert and when built from loaded values.
    /// </summary>
    private int CreateFlag()
    {
        return 0;
    }

    /// <summary>
    /// Tests one bit; for example flag 5 (binary 101) gives true for bitIndex 2 and false for
    /// bitIndex 1.
    /// </summary>
    private bool TestFlag(int flag, int bitIndex)
    {
        return ((flag & (1 << bitIndex)) != 0);
    }

    /// <summary>
    /// Sets or clears one bit in place; for example flag 5 with bit false and bitIndex 0 becomes 4.
    /// </summary>
    private void SetBitFlag(ref int flag, bool bit, int bitIndex)
    {
        if (bit)
            flag |= 1 << bitIndex;
        else
            flag &= ~(1 << bitIndex);
    }
    #endregion

    /// <summary>
    /// Removes only this element's row and records no undo step. m_peId becomes 0 only after the
    /// statement succeeds; if it throws, the id is kept.
    /// </summary>
    public override void Delete()
    {
        using (DbCommand pCmd = context.DbManager.Open(true))
        {
            pCmd.CommandText = "DELETE FROM " + dtbl_name + " WHERE pe_id = " + m_peId.ToString() + StringTable.pao(189798);
            pCmd.ExecuteNonQuery();
        }
        context.DbManager.Close();
        m_peId = 0;
    }
    #endregion

    #region override properties

    public override double Chainage
    {
        get { return m_CHA; }
        set 
        {
            // Changes within the tolerance of Constants.Values.IsEqual are ignored, so nothing is
            // written and no undo step is recorded.
            if (!Constants.Values.IsEqual(value, m_CHA))
            {
                // The undo SQL holds the old chainage and must be built before m_CHA is assigned.
                if (undoEnabled == true)
                    undoStack.PushBack("UPDATE " + dtbl_name + " SET PE_STA = " + m_CHA.ToString(context.NumberFormat) + " WHERE PE_ID = " + m_peId);

                m_CHA = value;
                using (DbCommand pCmd = context.DbManager.Open(true))
                {
                    pCmd.CommandText = "UPDATE " + dtbl_name + " SET PE_STA = " + m_CHA.ToString(context.NumberFormat) + " WHERE PE_ID = " + m_peId;
                    pCmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
                // The range depends on Chainage and Length, so it is rebuilt after each of those
                // changes.
                CreateChainageRange();
            }
        }
    }

    public override double GlobalChainage
    {
        get { return m_GLOCHA; }
        set 
        {
            if (!Constants.Values.IsEqual(value, m_GLOCHA))
            {
                if (undoEnabled == true)
                    undoStack.PushBack("UPDATE " + dtbl_name + " SET integ_sta = " + m_GLOCHA.ToString(context.NumberFormat) + " WHERE PE_ID = " + m_peId);

                m_GLOCHA = value;
                using (DbCommand pCmd = context.DbManager.Open(true))
                {
                    pCmd.CommandText = "UPDATE " + dtbl_name + " SET integ_sta = " + m_GLOCHA.ToString(context.NumberFormat) + " WHERE PE_ID = " + m_peId;
                    pCmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
                // Rebuilding here repeats the same range, since GlobalChainage does not enter
                // CreateChainageRange.
                CreateChainageRange();
            }
        }
    }

    /// <summary>
    /// The range is half of Length on each side of Chainage, so at chainage 250 a change from 40 to
    /// 60 widens it from 230–270 to 220–280.
    /// </summary>
    public override double Length
    {
        get { return m_Length; }
        set 
        {
            if (!Constants.Values.IsEqual(value, m_Length))
            {
                if (undoEnabled == true)
                    undoStack.PushBack("UPDATE " + dtbl_name + " SET integ_length = " + m_Length.ToString(context.NumberFormat) + " WHERE PE_ID = " + m_peId);

                m_Length = value;
                using (DbCommand pCmd = context.DbManager.Open(true))
                {
                    pCmd.CommandText = "UPDATE " + dtbl_name + " SET integ_length = " + m_Length.ToString(context.NumberFormat) + " WHERE PE_ID = " + m_peId;
                    pCmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
                CreateChainageRange();
            }
        }
    }

    public override double Midspan
    {
        get { return m_Midspan; }
        set 
        {
            if (!Constants.Values.IsEqual(value, m_Midspan))
            {
                if (undoEnabled == true)
                    undoStack.PushBack("UPDATE " + dtbl_name + " SET MIDSPAN = " + m_Midspan.ToString(context.NumberFormat) + " WHERE PE_ID = " + m_peId);

                m_Midspan = value;
                using (DbCommand pCmd = context.DbManager.Open(true))
                {
                    pCmd.CommandText = "UPDATE " + dtbl_name + " SET MIDSPAN = " + m_Midspan.ToString(context.NumberFormat) + " WHERE PE_ID = " + m_peId;
                    pCmd.ExecuteNonQuery();
                }
                // Midspan does not affect the range, so it is not rebuilt here.
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Unlike the double setters, any difference counts here, because enum values are compared
    /// exactly.
    /// </summary>
    public override PrecamberCalcMethod CalcMethod
    {
        get { return m_Method; }
        set
        {
            // pre holds the new value and curr the old one; the undo step is built from curr.
            PrecamberCalcMethod pre = value;
            PrecamberCalcMethod curr = m_Method;

            if (pre != curr)
            {
                // The undo step stores the enum as its integer value, the same form the update
                // writes.
                if (undoEnabled == true)
                    undoStack.PushBack("UPDATE " + dtbl_name + " SET MethodOfVCC_Interval = " + (int)curr + " WHERE PE_ID = " + m_peId);

                m_Method = value;
                using (DbCommand pCmd = context.DbManager.Open(true))
                {
                    pCmd.CommandText = "UPDATE " + dtbl_name + " SET MethodOfVCC_Interval = " + (int)m_Method + " WHERE PE_ID = " + m_peId;
                    pCmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }
    #endregion

    #region override method

    /// <summary>
    /// Note the argument order: midspan comes before length, the reverse of the full constructor.
    /// </summary>
    public override void Init(Precamber prevPc, double chainage, double globalCha, double midspan, double length, PrecamberCalcMethod method)
    {
        Init_(prevPc, chainage, globalCha, midspan, length, method);
    }

    private void Init_(Precamber prevPc, double chainage, double globalCha, double midspan, double length, PrecamberCalcMethod method)
    {
        m_Midspan = midspan;
        m_Method = method;
        m_Flag = CreateFlag();
        // Cleared first so that a link from an earlier state is not kept when prevPc is not a
        // DbPrecamber.
        m_ciId = 0;

        // When prevPc is not a DbPrecamber, including null, the element is inserted with ci_id 0.
        DbPrecamber pPrevCI = prevPc as DbPrecamber;

        if (pPrevCI != null)
        {
            m_ciId = pPrevCI.Id;
        }

        m_CHA = chainage;
        m_GLOCHA = globalCha;
        m_Length = length;
        m_Midspan = midspan;

        // The insert pushes no undo step, so undo cannot remove a newly created element.
        using (DbCommand pCmd = context.DbManager.Open(true))
        {
            // Columns PE_STA and integ_sta receive the chainage and the global chainage, the
            // columns the Chainage and GlobalChainage setters write.
            pCmd.CommandText = "INSERT OR IGNORE INTO " + dtbl_name
                + " (ci_id, PE_STA, integ_sta, integ_length, MIDSPAN, MethodOfVCC_Interval, flags)"
                + " VALUES (" + m_ciId.ToString() + ","
                + m_CHA.ToString(context.NumberFormat) + ","
                + m_GLOCHA.ToString(context.NumberFormat) + ","
                + m_Length.ToString(context.NumberFormat) + ","
                + m_Midspan.ToString(context.NumberFormat) + ","
                + Convert.ToInt32(m_Method).ToString() + ","
                + m_Flag.ToString() + ")";

            // An ignored insert leaves m_peId at its previous value, 0 for a fresh object, yet the
            // range below is still built from the given values.
            if (pCmd.ExecuteNonQuery() != 0)
            {
                pCmd.CommandText = "SELECT last_insert_rowid() FROM " + dtbl_name + StringTable.pao(189530);
                m_peId = Convert.ToInt32(pCmd.ExecuteScalar());
            }
        }
        context.DbManager.Close();

        //始点終点を算出
        CreateChainageRange();
    }
    #endregion

    #region override properties   
    /// <summary>
    /// Returns the cached range rather than computing it, so it is null for an element made by the
    /// parameterless constructor until Init runs.
    /// </summary>
    public override ChainageRange ChainageRange
    {
        get { return m_ChainageRange; }
    }

    /// <summary>
    /// The range is centred on Chainage. For example, chainage 250 with length 40 gives 230 to 270,
    /// and a length of 0 gives the single point 250.
    /// </summary>
    private void CreateChainageRange()
    {
        // Reads through the Length and Chainage properties, which return the cached fields, so it
        // must run after those fields are assigned.
        double halfInterval = Length / 2.0;
        double start = Chainage - halfInterval;
        double last = Chainage + halfInterval;

        m_ChainageRange = new ChainageRange(start, last);
    }
    #endregion
    #endregion
}
