/*
 * Maps one horizontal axis row of an SQLite database onto the Axis abstraction, keeping a local
 * copy of its name, parent id, cant id and packed flag bits. Constructors either load an existing
 * row by id, take values a caller has already read, or leave an empty object that Init turns into
 * a new row. Setters write the changed column straight back. Each database step opens a command
 * from context.DbManager and calls Close afterwards. The four boolean properties share the integer
 * Flags: NumFlags decodes it and EncodeNumFlags rebuilds it before it is stored. Elements are kept
 * in the AxElement table, keyed by this axis id.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Data.Common;
using AlneLor.Data.Helper;

class SqlAxis : Axis
{
    protected string AxisName;
    protected int AxisId;
    /// <summary>
    /// Zero means no parent, because HasParent tests for a value greater than zero.
    /// </summary>
    protected int ParentAxisId;
    /// <summary>
    /// Zero means no cant; the Cant setter stores zero for null or for any value that is not a
    /// DbCant.
    /// </summary>
    protected int CantId;
    /// <summary>
    /// Packed flag integer whose bit positions come from FlagBit; it mirrors the column value last
    /// read or written.
    /// </summary>
    protected int Flags;
    protected bool CheckedOkValue;
    protected bool FromGvpValue;
    protected bool ChainageForwardValue;
    protected bool ChainageBackwardValue;
    protected string TableName;
    /// <summary>
    /// Stays -1 until UpdateOrder runs, and is refreshed by every ElementCount read.
    /// </summary>
    protected int CachedElementCount;
    /// <summary>
    /// Element ids in MasterOrder order, filled by EnsureElementOrderIsUpToDate; null when the axis
    /// has no elements.
    /// </summary>
    protected int[] ElementIds;
    private DatabaseContext context;
    /// <summary>
    /// Passed on to every SqlAxis, DbCant and AxisRecord this instance creates.
    /// </summary>
    protected bool IsTracked;
    /// <summary>
    /// Built lazily by the Cant getter and replaced by the Cant setter.
    /// </summary>
    private DbCant cachedCant;

    /// <summary>
    /// Init must run first because it sets TableName, which every later query uses.
    /// </summary>
    public SqlAxis (bool a, DatabaseContext b)
    {
        context = b;
        Init ();
        IsTracked = a;
    }

    /// <summary>
    /// Chains to the base constructor so that TableName is set before Load builds its query.
    /// </summary>
    public SqlAxis (int a, bool b, DatabaseContext j) : this (b, j)
    {
        Load (a);
    }

    /// <summary>
    /// Only fills fields from values the caller supplies, with no database access; n is the raw
    /// flag integer, decoded into the four booleans.
    /// </summary>
    public SqlAxis (int a, string b, int j, int n, int p, bool s, DatabaseContext t) : this (s, t)
    {
        AxisId = a;
        ParentAxisId = j;
        CantId = p;
        NumFlags (n);
        AxisName = b;
    }

    /// <summary>
    /// Reads columns by position (0 name, 1 parent, 2 flags, 3 cant), so with SELECT * it depends
    /// on the table's column order. If no row matches, the Init defaults stay and AxisId remains 0,
    /// which makes IsPersisted false.
    /// </summary>
    private void Load (int a)
    {
        using (DbCommand aa = context.DbManager.Open (true))
        {
            aa.CommandText = "SELECT  * FROM " + TableName + " WHERE Id = " + a.ToString () + "";

            using (DbDataReader ab = aa.ExecuteReader ())
            {
                if (ab.Read ())
                {
                    AxisId = a;
                    AxisName = ab.GetString (0);
                    ParentAxisId = ab.GetInt32 (1);
                    NumFlags (ab.GetInt32 (2));
                    CantId = ab.GetInt32 (3);
                }
            }
        }

        context.DbManager.Close ();
    }

	public override void Init (string a)
	{
		Init (a, null, true);
	}

    /// <summary>
    /// The bool becomes the initial flag integer, 0 or 1; true gives 1, which sets only the
    /// CheckedOk bit (position 0).
    /// </summary>
    public override void Init (string a, Axis b, bool j)
    {
        Initialize (a, Convert.ToInt32 (j), b);
    }

    public override void Init (string a, Axis b)
	{
        Init (a, b, true);
	}

	/// <summary>
	/// Resets to an unsaved state; TableName is fixed to AxHorizontal here, and all later queries
	/// use it.
	/// </summary>
	private void Init ()
	{
		AxisId = 0;
		ParentAxisId = 0;
		CantId = 0;
		CachedElementCount = -1;
		ElementIds = null;
		AxisName = "";
		CheckedOkValue = true;
		FromGvpValue = false;
		ChainageForwardValue = false;
		ChainageBackwardValue = false;
		TableName = "AxHorizontal";
	}

    /// <summary>
    /// Ensure that element count and element order array are up-to-date.
    /// </summary>
	public void RefreshElementIds ()
	{
		EnsureElementOrderIsUpToDate ();
	}

    /// <summary>
    /// Inserts a new row for this axis, then reads back its generated id.
    /// </summary>
    private void Initialize (string a, int b, Axis j)
    {
        using (DbCommand n = context.DbManager.Open (true))
        {
            ParentAxisId = 0;

            // Any parent that is not a SqlAxis, including null, is stored as parent 0.
            if (j != null && j is SqlAxis)
            {
                ParentAxisId = ((SqlAxis)(j)).Id;
            }

            // Parent id and flags go into the text inline, while the name is bound as a parameter.
            n.CommandText = "INSERT INTO " + TableName + StringTable.pao (186861) + ParentAxisId.ToString () + ", " + b.ToString () + ")";
            AxisName = DataChecker.CreateValidName (a);
            n.Parameters.Add (new SQLiteParameter (StringTable.pao (186395), AxisName));

            // AxisId and the flags are set only if the insert reported affected rows; otherwise
            // AxisId keeps its earlier value.
            if (n.ExecuteNonQuery () != 0)
            {
                // last_insert_rowid returns the rowid of the latest insert on this connection, so
                // it must run on the same command before any other insert.
                n.CommandText = "SELECT last_insert_rowid() AS ID FROM " + TableName + "";
                AxisId = Convert.ToInt32 (n.ExecuteScalar ());
                NumFlags (b);
            }
        }

        context.DbManager.Close ();
    }

    public override string Name
    {
        get
        {
            return AxisName;
        }

        set
        {
            // The check compares the raw incoming value; the value stored and written is the
            // result of DataChecker.CreateValidName.
            if (value != AxisName)
            {
                AxisName = DataChecker.CreateValidName (value);
                DbCommand a = context.DbManager.Open (true);

                try
                {
                    a.CommandText = "UPDATE " + TableName + StringTable.pao (186420) + AxisId.ToString ();
                    a.Parameters.Add (new SQLiteParameter (StringTable.pao (186454), AxisName));
                    a.ExecuteNonQuery ();
                }
                finally
                {
                    a?.Dispose ();
                }

                context.DbManager.Close ();
            }
        }
    }

    public override bool CheckedOk
    {
        get
        {
            return CheckedOkValue;
        }

        set
        {
            // Each flag setter changes its boolean first and then re-encodes all four, so the
            // column is written only when the combined integer changes.
            if (value != CheckedOkValue)
            {
                CheckedOkValue = value;
                EncodedNumFlags = EncodeNumFlags ();
            }
        }
    }

    public override bool FromGVP
    {
        get
        {
            return FromGvpValue;
        }

        set
        {
            if (value != FromGvpValue)
            {
                FromGvpValue = value;
                EncodedNumFlags = EncodeNumFlags ();
            }
        }
    }

    public override bool ContainsChainageJumpsForward
    {
        get
        {
            return ChainageForwardValue;
        }

        set
        {
            if (value != ChainageForwardValue)
            {
                ChainageForwardValue = value;
                EncodedNumFlags = EncodeNumFlags ();
            }
        }
    }

    public override bool ContainsChainageJumpsBackward
    {
        get
        {
            return ChainageBackwardValue;
        }

        set
        {
            if (value != ChainageBackwardValue)
            {
                ChainageBackwardValue = value;
                EncodedNumFlags = EncodeNumFlags ();
            }
        }
    }

    /// <summary>
    /// Builds and loads a fresh SqlAxis on every call. It returns null when there is no parent or
    /// when the parent row was not found.
    /// </summary>
    public override Axis Parent
    {
        get
        {
            if (HasParent)
            {
                SqlAxis a = new SqlAxis (ParentAxisId, IsTracked, context);

                if (a.IsPersisted)
                {
                    return a;
                }
            }

            return null;
        }
    }

    public override Cant Cant
    {
        get
        {
            // The DbCant is created once per instance and reused, but it is returned only when it
            // has an id.
            if (cachedCant == null)
            {
                cachedCant = new DbCant (CantId, IsTracked, context);
            }

            if (cachedCant.HasId)
            {
                return cachedCant;
            }

            return null;
        }

        set
        {
            DbCant a;
            // Anything other than a DbCant, null included, resolves to cant id 0.
            var b = value as DbCant;

            if (b != null)
            {
                a = b;
            }

            else
            {
                a = null;
            }

            int c = 0;

            if (a != null)
            {
                c = a.Id;
            }

            // The database is written only when the id changes; assigning the same cant again does
            // nothing.
            if (c != CantId)
            {
                cachedCant = a;
                CantId = c;

                DbCommand d = context.DbManager.Open (true);

                try
                {
                    d.CommandText = "UPDATE " + TableName + " SET Cant = " + CantId.ToString () + " WHERE Id = " + AxisId.ToString ();
                    d.ExecuteNonQuery ();
                }
                finally
                {
                    d?.Dispose ();
                }

                context.DbManager.Close ();
            }
        }
    }

    public override int ElementCount
    {
        get
        {
            // Runs a COUNT query on every read, so the value is always current and also refreshes
            // the cache.
            UpdateOrder ();
            return CachedElementCount;
        }
    }

    /// <summary>
    /// Returns null when the index is past the end; for example, with 3 elements, index 3 gives
    /// null. Negative indexes pass the check, and the list indexer then throws.
    /// </summary>
    public override AxisElement GetElementAt (int a)
    {
        List<AxisElement> b = Elements;

        if (a < b.Count)
        {
            return Elements [a];
        }

        return null;
    }

    /// <summary>
    /// Deletes this axis.
    /// </summary>
    public override void Delete ()
    {
        if (AxisId != 0)
        {
            DbCommand a = context.DbManager.Open (true);

            try
            {
                a.CommandText = "DELETE FROM AxVerticalCurve WHERE AxHorizontalId = " + AxisId.ToString () + "";
                a.ExecuteNonQuery ();

                a.CommandText = "DELETE FROM AxElement WHERE Axis = " + AxisId.ToString () + "";
                a.ExecuteNonQuery ();
                a.CommandText = StringTable.pao (186545) + AxisId.ToString ();
                a.ExecuteNonQuery ();
                a.CommandText = StringTable.pao (186597) + AxisId.ToString ();
                a.ExecuteNonQuery ();

                AxisId = 0;
            }
            finally
            {
                a?.Dispose ();
            }

            context.DbManager.Close ();
        }
    }

    /// <summary>
    /// Builds a new list from the database on each read, so changes to the returned list are not
    /// stored.
    /// </summary>
    public override List<AxisElement> Elements
    {
        get
        {
            List<AxisElement> a = new List<AxisElement> ();
            DbCommand b = context.DbManager.Open (true);

            try
            {
                b.CommandText = "SELECT Id, MasterOrder, Type, Sx, Sy, St, Length, Radius, VPI, VPC, InclinationT1, InclinationT2 " +
                    "FROM AxElement WHERE Axis = " + AxisId.ToString () + StringTable.pao (187253);

                using (DbDataReader c = b.ExecuteReader ())
                {
                    while (c.Read ())
                    {
                        // The stored Type integer is converted to AxisType by numeric value.
                        AxisType d = (AxisType) Enum.ToObject (typeof (AxisType), c.GetInt32 (2));

                        a.Add (new AxisRecord (
                            c.GetInt32 (0),
                            c.GetInt32 (1),
                            d, c.GetDouble (3),
                            c.GetDouble (4),
                            c.GetDouble (5),
                            c.GetDouble (6),
                            c.GetDouble (7),
                            c.GetDouble (8),
                            c.GetDouble (9),
                            c.GetDouble (10),
                            c.GetDouble (11),
                            IsTracked, context));
                    }
                }
            }

            catch (Exception)
            {
                // On failure the transaction is marked for rollback and closed before rethrowing;
                // the finally block still disposes the command.
                context.DbManager.RollBack = true;
                context.DbManager.Close ();
                throw;
            }

            finally
            {
                b?.Dispose ();
            }

            context.DbManager.Close ();

            return a;
        }
    }

    /// <summary>
    /// Only AxisRecord elements are handled; any other element type does nothing. The delete
    /// condition joins the axis id and the record's Key with a string-table fragment.
    /// </summary>
    public override void DeleteToEnd(AxisElement e)
    {
        if (e is AxisRecord aE)
        {
            DbCommand b = context.DbManager.Open(true);

            try
            {
                b.CommandText = "DELETE FROM AxElement WHERE Axis = " + AxisId.ToString() + StringTable.pao(187282) + aE.Key.ToString();
                b.ExecuteNonQuery();
            }
            finally
            {
                b?.Dispose();
            }

            context.DbManager.Close();
        }
    }

    /// <summary>
    /// Updates the element count.
    /// </summary>
	private int UpdateOrder ()
	{
		DbCommand a = context.DbManager.Open (true);

		try
		{
			a.CommandText = "SELECT COUNT(*) FROM AxElement WHERE Axis = " + AxisId.ToString () + "";
			CachedElementCount = Convert.ToInt32 (a.ExecuteScalar ());
		}

		finally
		{
			a?.Dispose ();
		}

		context.DbManager.Close ();

		return CachedElementCount;
	}

    /// <summary>
    /// Clears the cached ids, recounts, then fills the ids in MasterOrder order.
    /// </summary>
    private void EnsureElementOrderIsUpToDate ()
    {
        ElementIds = null;
        UpdateOrder ();

        if (CachedElementCount > 0)
        {
            ElementIds = new int [CachedElementCount];

            DbCommand a = context.DbManager.Open(true);

            try
            {
                a.CommandText = "SELECT Id FROM AxElement WHERE Axis = " + AxisId.ToString() + " ORDER BY MasterOrder";

                using (DbDataReader ab = a.ExecuteReader())
                {
                    // The loop is bounded by both the reader and the count, so rows added after
                    // the COUNT are not written past the end of the array; if fewer rows come
                    // back, the remaining entries stay 0.
                    for (int j = 0; ab.Read() && j < CachedElementCount; j++)
                    {
                        ElementIds[j] = Convert.ToInt32(ab["Id"]);
                    }
                }
            }
            finally
            {
                a?.Dispose();
            }

            context.DbManager.Close();
        }
    }

    private int EncodedNumFlags
    {
        get
        {
            return Flags;
        }

        // Writes the flags column only when the packed value changes.
        set
        {
            if (value != Flags)
            {
                Flags = value;

                DbCommand a = context.DbManager.Open(true);

                try
                {
                    a.CommandText = "UPDATE " + TableName +
                        StringTable.pao(186910) + Flags.ToString () + " WHERE Id = " + AxisId.ToString();
                    a.ExecuteNonQuery();
                }
                finally
                {
                    a?.Dispose();
                }

                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Decodes each bit into its boolean. For example, Value 5 (binary 101) gives CheckedOk true,
    /// FromGvp false, forward jumps true and backward jumps false. Bits above position 3 are kept
    /// in Flags but not in the booleans.
    /// </summary>
    private void NumFlags(int Value)
    {
        CheckedOkValue = GetFlag(Value, FlagBit.CheckedOk);
        FromGvpValue = GetFlag(Value, FlagBit.FromGvp);
        ChainageForwardValue = GetFlag(Value, FlagBit.ChainageJumpsForward);
        ChainageBackwardValue = GetFlag(Value, FlagBit.ChainageJumpsBackward);
        Flags = Value;
    }

    /// <summary>
    /// Starts from zero, so only the four known bits are set. For example, a stored 17 (bits 4 and
    /// 0) becomes 3 once FromGvp is set to true.
    /// </summary>
    private int EncodeNumFlags()
    {
        int a = 0;

        SetFlag(ref a, CheckedOkValue, FlagBit.CheckedOk);
        SetFlag(ref a, FromGvpValue, FlagBit.FromGvp);
        SetFlag(ref a, ChainageForwardValue, FlagBit.ChainageJumpsForward);
        SetFlag(ref a, ChainageBackwardValue, FlagBit.ChainageJumpsBackward);

        return a;
    }

    private bool GetFlag(int Value, FlagBit FlagInfo)
    {
        // For example, ChainageJumpsBackward (position 3) tests the mask 8.
        return ((Value & (1 << (int) FlagInfo)) != 0);
    }

    private void SetFlag(ref int MainValue, bool FlagValue, FlagBit FlagInfo)
    {
        if (FlagValue)
        {
            // The bit is set with OR and cleared with AND NOT, so the other bits are left
            // unchanged.
            MainValue = MainValue | (1 << (int) FlagInfo);
        }

        else
        {
            MainValue = MainValue & ~(1 << (int) FlagInfo);
        }
    }

	/// <summary>
	/// Returns true if parent axis exists, else returns false.
	/// </summary>
	public override bool HasParent
	{
		get
		{
			return ParentAxisId > 0;
		}
	}

    /// <summary>
    /// Returns parent id. The value will be zero if no parent exists.
    /// </summary>
    public int ParentId
    {
        get
        {
            return ParentAxisId;
        }
    }

    /// <summary>
    /// Returns true if input axis is the parent of this axis, else returns false.
    /// </summary>
    /// <param name="axisToCheck">The axis that will be checked to determine if it is the parent of this axis.</param>
    public override bool IsParent(Axis axisToCheck)
    {
        // This is true when this axis names the other axis as its parent.
        return (axisToCheck is SqlAxis) && HasParent && ((SqlAxis)axisToCheck).Id == ParentAxisId;
    }

    /// <summary>
    /// Returns number of axis in database.
    /// </summary>
    public int Id
    {
        get
        {
            return AxisId;
        }
    }

    /// <summary>
    /// Returns true if the axis is found in the database, else returns false.
    /// </summary>
    public bool IsPersisted
    {
        get
        {
            // AxisId is zero after Init, after a failed Load and after Delete.
            return AxisId > 0;
        }
    }

    /// <summary>
    /// Gets a hash code for this axis.
    /// </summary>
    public override int GetHashCode()
    {
        // Agrees with Equals, since both use AxisId; every unsaved axis hashes to 0, and Delete
        // changes the hash.
        return AxisId;
    }

	/// <summary>
	/// Returns true if axis Id is equal, else returns false.
	/// </summary>
	public override bool Equals (object obj)
	{
		// Two SqlAxis objects are equal when their ids match, even if they are separate instances;
		// any other type returns false.
		SqlAxis a = obj as SqlAxis;

		if (a != null)
		{
			return AxisId == a.Id;
		}

		return false;
	}

    /// <summary>
    /// Values are bit positions, not masks; GetFlag and SetFlag shift 1 by these amounts.
    /// </summary>
    private enum FlagBit : byte
    {
        CheckedOk = 0,
        FromGvp = 1,
        ChainageJumpsForward = 2,
        ChainageJumpsBackward = 3
    }
}
