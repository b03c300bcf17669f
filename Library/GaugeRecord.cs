/*
 * Keeps one gauge row in step with its object: a name plus an integer of flag bits, where bit 0 is
 * the checked state and bit 1 the GVP state. Create inserts the row and reads back its id. The
 * Name setter and StoredFlags write changes straight away, and CheckedOk and FromGVP rebuild the
 * flag bits through ComputeFlags before handing them to StoredFlags. The element rows linked to a
 * gauge are read fresh from the database on every access to Elements.
 */
using AlneLor.Data.Common;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Text;

class GaugeRecord : GaugeExt
{
    protected int GaugeId;

    protected string TableName;

    private DatabaseContext m_Context;

    /// <summary>
    /// CheckFlags is the integer stored in the database; m_Checked and GvpFlag are the two bits
    /// decoded from it.
    /// </summary>
    protected bool UndoEnabled, GvpFlag;

    protected int CheckFlags;
    /// <summary>
    /// ResetState gives a new gauge id 0, an empty name and checked set to true, which gives flags
    /// 1 once ComputeFlags runs.
    /// </summary>
    public GaugeRecord(bool undoEnabled, DatabaseContext context)
    {
        m_Context = context;
        UndoEnabled = undoEnabled;
        ResetState();
    }

    public GaugeRecord(int id, bool undoEnabled, DatabaseContext context)
    : this(undoEnabled, context)
    {
        // Fields stay at their reset values if no row has this id.
        LoadById(id);
    }

    public GaugeRecord(int id, string name, int flags, bool undoEnabled, DatabaseContext context)
    : this(undoEnabled, context)
    {
        GaugeId = id;
        m_Name = name;

        // Decodes the bits and keeps the raw integer, including any bits other than 0 and 1.
        ApplyFlags(flags);
    }
    public void ResetState()
    {
        GaugeId = 0;

        m_Name = "";
        m_Checked = true;
        GvpFlag = false;
        CheckFlags = 0;
        TableName = StringTable.pao(185278);
    }
    private void LoadById(int id)
    {
        using (DbCommand command = m_Context.DbManager.Open(true))
        {
            command.CommandText = StringTable.pao(185269) + TableName + StringTable.pao(185280) + id.ToString() + StringTable.pao(185299);
            using (DbDataReader reader = command.ExecuteReader())
            {
                if (reader.Read())
                {
                    GaugeId = id;
                    m_Name = reader.GetString(0);

                    ApplyFlags(reader.GetInt32(1));
                }
            }
        }
        m_Context.DbManager.Close();
    }

    public override void Init(string name)
    {
        // A gauge created with only a name counts as checked and not from GVP.
        Create(name, true, false);
    }
    public override void Init(string name, bool checkedOk)
    {
        Create(name, checkedOk, false);
    }
    private void Create(string name, bool checkedOk, bool fromGvp)
    {
        m_Checked = checkedOk;
        GvpFlag = fromGvp;
        // For example, checked true and GVP false give flags 1, and both true give 3.
        CheckFlags = ComputeFlags();
        using (DbCommand command = m_Context.DbManager.Open(true))
        {
            command.CommandText = StringTable.pao(185296) + TableName + StringTable.pao(185315) + CheckFlags.ToString() + StringTable.pao(184833);
            // The validated name, not the raw argument, goes into the field and into the SQLite
            // parameter.
            m_Name = AlneLor.Data.Helper.DataChecker.CreateValidName(name);
            command.Parameters.Add(new SQLiteParameter(StringTable.pao(184863), m_Name));
            // The id is read only when the insert reports affected rows; otherwise GaugeId stays
            // 0.
            if (command.ExecuteNonQuery() != 0)
            {
                command.CommandText = StringTable.pao(184857) + TableName + StringTable.pao(184867);
                GaugeId = Convert.ToInt32(command.ExecuteScalar());
            }
        }
        m_Context.DbManager.Close();
    }

    public override string Name
    {
        get { return m_Name; }
        set
        {
            // Compares the incoming value with the stored, already validated name, so a value that
            // validates to the same text is still written again.
            if (value != m_Name)
            {
                m_Name = AlneLor.Data.Helper.DataChecker.CreateValidName(value);
                using (DbCommand command = m_Context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(184864) + TableName + StringTable.pao(184888) + GaugeId.ToString();
                    command.Parameters.Add(new SQLiteParameter(StringTable.pao(184922), m_Name));
                    command.ExecuteNonQuery();
                }
                m_Context.DbManager.Close();
            }
        }
    }

    private int StoredFlags
    {
        get { return CheckFlags; }
        set
        {
            // Writes only when the integer changes, so toggling a bit back and forth still costs
            // one write per change.
            if (value != CheckFlags)
            {
                CheckFlags = value;
                using (DbCommand command = m_Context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(184916) + TableName + StringTable.pao(184940) + CheckFlags.ToString() + StringTable.pao(184929) + GaugeId.ToString();
                    command.ExecuteNonQuery();
                }
                m_Context.DbManager.Close();
            }
        }
    }

    public override bool CheckedOk
    {
        get { return m_Checked; }
        set
        {
            if (value != m_Checked)
            {
                m_Checked = value;
                // The field is updated before ComputeFlags runs, so the rebuilt integer includes
                // the new state.
                StoredFlags = ComputeFlags();
            }
        }
    }

    public override bool FromGVP
    {
        get { return GvpFlag; }
        set
        {
            if (value != GvpFlag)
            {
                GvpFlag = value;
                // ComputeFlags rebuilds only bits 0 and 1, so other bits kept by ApplyFlags are
                // lost here; loaded flags 5 with GVP set to true are stored as 3.
                StoredFlags = ComputeFlags();
            }
        }
    }

    /// <summary>
    /// Each read runs a query and builds new UndoableGaugeElement objects; on failure the
    /// transaction is marked for rollback and closed before the exception is rethrown.
    /// </summary>
    public override List<GaugeExtElement> Elements
    {
        get
        {
            List<GaugeExtElement> elements = new List<GaugeExtElement>();
            using (DbCommand command = m_Context.DbManager.Open(true))
            {
                try
                {
                    command.CommandText = StringTable.pao(184948) + GaugeId.ToString() + StringTable.pao(185012);
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            elements.Add(new UndoableGaugeElement(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2),
                                reader.GetDouble(3), reader.GetDouble(4), reader.GetDouble(5),
                                UndoEnabled, m_Context));
                        }
                    }
                }
                catch (Exception)
                {
                    m_Context.DbManager.RollBack = true;
                    m_Context.DbManager.Close();
                    throw;
                }
            }
            m_Context.DbManager.Close();
            return elements;
        }
    }

    public override void DeleteToEnd(GaugeExtElement element)
    {
        // Only UndoableGaugeElement instances carry the Sequence used in the command; other
        // element types are ignored.
        UndoableGaugeElement gaugeElement = element as UndoableGaugeElement;
        if (gaugeElement != null)
        {
            using (DbCommand command = m_Context.DbManager.Open(true))
            {
                command.CommandText = StringTable.pao(185028) + GaugeId.ToString() + StringTable.pao(185056) + gaugeElement.Sequence.ToString();
                command.ExecuteNonQuery();
            }
            m_Context.DbManager.Close();
        }
    }

    public override void Delete()
    {
        // Runs three commands keyed by GaugeId, then sets the id to 0, so a second call does
        // nothing.
        if (GaugeId != 0)
        {
            using (DbCommand command = m_Context.DbManager.Open(true))
            {
                command.CommandText = StringTable.pao(185075) + GaugeId.ToString() + StringTable.pao(185620);
                command.ExecuteNonQuery();

                command.CommandText = StringTable.pao(185617) + GaugeId.ToString() + StringTable.pao(185620);
                command.ExecuteNonQuery();

                command.CommandText = StringTable.pao(185677) + GaugeId.ToString();
                command.ExecuteNonQuery();
                GaugeId = 0;
            }
            m_Context.DbManager.Close();
        }
    }
    private void ApplyFlags(int flags)
    {
        m_Checked = IsBitSet(flags, 0);
        GvpFlag = IsBitSet(flags, 1);

        CheckFlags = flags;
    }

    private int ComputeFlags()
    {
        int flags = 0;
        SetBit(ref flags, m_Checked, 0);
        SetBit(ref flags, GvpFlag, 1);
        return flags;
    }

    private bool IsBitSet(int flags, int bit)
    {
        // Tests a single bit; a bit of 1 checks the value 2.
        return (flags & (1 << bit)) != 0;
    }

    /// <summary>
    /// Sets or clears one bit in place; for example, flags 3 with set false on bit 1 becomes 1.
    /// </summary>
    private void SetBit(ref int flags, bool set, int bit)
    {
        if (set)
        {
            flags = flags | (1 << bit);
        }
        else
        {
            flags = flags & ~(1 << bit);
        }
    }

    public int Id { get { return GaugeId; } }

    public bool HasId { get { return GaugeId > 0; } }
    public override string ToString()
    {
        string text = StringTable.pao(185699) + m_Name + StringTable.pao(185724);
        // Reads the elements through the Elements property, so building this text queries the
        // database.
        foreach (GaugeExtElement element in Elements)
        {
            text += element.ToString() + StringTable.pao(185724);
        }
        return text;
    }

    public override int GetHashCode()
    {
        return GaugeId;
    }

    /// <summary>
    /// Identity rests on GaugeId alone, so unsaved gauges, each with id 0, compare equal; this
    /// matches GetHashCode.
    /// </summary>
    public override bool Equals(object obj)
    {
        GaugeRecord other = obj as GaugeRecord;
        if (other != null)
        {
            return GaugeId == other.Id;
        }
        return false;
    }
}
