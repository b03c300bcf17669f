/*
 * Maps one cant row to a database table and keeps the row in step with the object. Create inserts
 * the row at a chosen sequence position and reads back its new id. Each property setter writes its
 * own change straight away. Load and FromReader rebuild a record from a stored row. When undo is
 * enabled, every write first pushes a command built from the old value onto m_UndoStack, and
 * UndoContainer hands that stack over. Sibling rows that share ParentId are renumbered by
 * ShiftSequencesUp and ShiftSequencesDown whenever an insert or delete changes their positions.
 */
using AlneLor.Data.Common;
using System;
using System.Collections.Generic;
using System.Data.Common;

class CantRecord : CantElement
{
    /// <summary>
    /// SequenceNo is this record's position among rows with the same ParentId; CantId is the
    /// database id and stays 0 until Create or a load assigns it.
    /// </summary>
    protected int CantId, ParentId, SequenceNo;

    protected string TableName;

    /// <summary>
    /// Create sets this to 0, and FromReader uses 0 when the column holds DBNull.
    /// </summary>
    private int m_ExtraValue;
    private DatabaseContext m_Context;
    private double m_Chainage;

    private double m_LeftOffset;

    private double m_RightOffset;

    private double m_LeftCant;

    private double m_RightCant;
    private double m_DesignSpeed;
    private AlneLor.RampType m_RampType;

    private bool m_Deleted;
    /// <summary>
    /// m_UndoStack is only created when undo is enabled, and every PushBack is guarded by
    /// m_UndoEnabled.
    /// </summary>
    private bool m_UndoEnabled;
    private AlneLor.Data.Undo.Ado.DbUndoStack m_UndoStack;
    /// <summary>
    /// Reset runs before the undo stack is built, so TableName is already set before any command
    /// text is composed.
    /// </summary>
    public CantRecord(bool undoEnabled, DatabaseContext context)
    {
        m_Context = context;
        Reset();
        m_UndoEnabled = undoEnabled;
        if (m_UndoEnabled)
        {
            m_UndoStack = new AlneLor.Data.Undo.Ado.DbUndoStack(m_Context.DbManager);
        }
    }

    /// <summary>
    /// Runs the base constructor first, so these assignments replace the zeros written by Reset;
    /// this constructor does not touch the database.
    /// </summary>
    public CantRecord(int id, int parentId, int sequenceNo, double chainage, double leftOffset, double leftCant, double rightOffset, double rightCant, double designSpeed, AlneLor.RampType rampType, int extraValue, bool deleted, bool undoEnabled, DatabaseContext context)
    : this(undoEnabled, context)
    {
        CantId = id;
        ParentId = parentId;
        m_Chainage = chainage;
        m_LeftCant = leftCant;
        m_LeftOffset = leftOffset;
        m_RightCant = rightCant;
        m_RightOffset = rightOffset;
        m_DesignSpeed = designSpeed;
        m_ExtraValue = extraValue;
        m_RampType = rampType;
        SequenceNo = sequenceNo;
        m_Deleted = deleted;
    }

    /// <summary>
    /// Always passes position 0, which Create turns into "append after the current last sequence".
    /// </summary>
    public override void Init(AlneLor.Data.Common.Cant cant, double chainage, double leftOffset, double leftCant, double rightOffset, double rightCant, double designSpeed, AlneLor.RampType rampType)
    {
        Create(cant, 0, chainage, leftOffset, leftCant, rightOffset, rightCant, designSpeed, rampType);
    }
    /// <summary>
    /// Stores the values, inserts a row at the requested sequence position and, when undo is on,
    /// records how to reverse the insert; position 0 means append.
    /// </summary>
    private void Create(AlneLor.Data.Common.Cant cant, int position, double chainage, double leftOffset, double leftCant, double rightOffset, double rightCant, double designSpeed, AlneLor.RampType rampType)
    {
        m_ExtraValue = 0;
        ParentId = 0;
        m_RampType = rampType;
        m_Chainage = chainage;
        m_LeftCant = leftCant;
        m_LeftOffset = leftOffset;
        m_RightCant = rightCant;
        m_RightOffset = rightOffset;
        m_DesignSpeed = designSpeed;

        // A cant that is not IIdentifiable leaves ParentId at 0, so the record is grouped and
        // sequenced under parent 0.
        if (cant is IIdentifiable)
        {
            ParentId = (cant as IIdentifiable).Id;
        }

        using (DbCommand command = m_Context.DbManager.Open(true))
        {
            command.CommandText = StringTable.pao(188153) + TableName + StringTable.pao(184579) + ParentId.ToString();
            object result = command.ExecuteScalar();
            // next is the scalar result plus one, or 1 when the query returns DBNull; for example,
            // a scalar of 4 gives next 5.
            int next = result is DBNull ? 1 : Convert.ToInt32(result) + 1;
            // Clamps the position: with next 5, a position of 0 or 9 becomes 5, while 3 is kept.
            if (position > next || position == 0)
            {
                position = next;
            }
            // Only an insert in the middle moves siblings; with next 5 and position 3, rows from
            // sequence 3 upward are shifted up by one before this row takes 3.
            if (next != position)
            {
                ShiftSequencesUp(position);
            }
            SequenceNo = position;
            // Every double is formatted with the context's NumberFormat, so the thread culture
            // does not decide the decimal separator; m_Deleted is written as 0 or 1.
            command.CommandText = StringTable.pao(184599) + TableName + StringTable.pao(184618) + GetTableName() + StringTable.pao(184616) + ParentId.ToString() + StringTable.pao(184631) + SequenceNo.ToString() + StringTable.pao(184631) + chainage.ToString(m_Context.NumberFormat) + StringTable.pao(184631) + leftOffset.ToString(m_Context.NumberFormat) + StringTable.pao(184631) + leftCant.ToString(m_Context.NumberFormat) + StringTable.pao(184631) + rightOffset.ToString(m_Context.NumberFormat) + StringTable.pao(184631) + rightCant.ToString(m_Context.NumberFormat) + StringTable.pao(184631) + m_DesignSpeed.ToString(m_Context.NumberFormat) + StringTable.pao(184631) + Convert.ToInt32(rampType).ToString() + StringTable.pao(184631) + Convert.ToInt32(m_ExtraValue).ToString() + StringTable.pao(184631) + Convert.ToInt32(m_Deleted).ToString() + StringTable.pao(184629);
            // The new id is read only when the insert reported affected rows; otherwise CantId
            // stays 0 and HasId stays false.
            if (command.ExecuteNonQuery() != 0)
            {
                command.CommandText = StringTable.pao(184627) + TableName + StringTable.pao(184669);
                CantId = Convert.ToInt32(command.ExecuteScalar());
                if (m_UndoEnabled)
                {
                    m_UndoStack.PushBack(StringTable.pao(184666) + TableName + StringTable.pao(184685) + CantId.ToString());
                }
            }
        }
        // Each DbManager.Open(true) in this class is matched by a Close after its using block
        // ends.
        m_Context.DbManager.Close();
    }

    private void Reset()
    {
        CantId = 0; ParentId = 0; SequenceNo = 0;
        m_Deleted = false;
        // Reset runs on construction and after Delete, clearing the ids and sequence but keeping
        // the stored cant values.
        TableName = StringTable.pao(184672);
    }

    public override double Chainage
    {
        get { return m_Chainage; }
        set
        {
            // Writes only when the new value differs according to the shared IsEqual helper, so
            // setting the same chainage again causes no database write and no undo entry.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_Chainage))
            {
                // The undo command has to be built before m_Chainage is overwritten, because it
                // captures the old value; the same order holds in every setter below.
                if (m_UndoEnabled)
                {
                    m_UndoStack.PushBack(StringTable.pao(184695) + TableName + StringTable.pao(184719) + m_Chainage.ToString(m_Context.NumberFormat) + StringTable.pao(184706) + CantId.ToString());
                }
                m_Chainage = value;
                using (DbCommand command = m_Context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(184695) + TableName + StringTable.pao(184719) + m_Chainage.ToString(m_Context.NumberFormat) + StringTable.pao(184706) + CantId.ToString();
                    command.ExecuteNonQuery();
                }
                m_Context.DbManager.Close();
            }
        }
    }

    public override double LeftCant
    {
        get { return m_LeftCant; }
        set
        {
            // Works like Chainage: an undo entry carrying the old value, then the field update,
            // then an immediate write of the new value.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_LeftCant))
            {
                if (m_UndoEnabled)
                {
                    m_UndoStack.PushBack(StringTable.pao(184725) + TableName + StringTable.pao(184749) + m_LeftCant.ToString(m_Context.NumberFormat) + StringTable.pao(184767) + CantId.ToString());
                }
                m_LeftCant = value;
                using (DbCommand command = m_Context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(184725) + TableName + StringTable.pao(184749) + m_LeftCant.ToString(m_Context.NumberFormat) + StringTable.pao(184767) + CantId.ToString();
                    command.ExecuteNonQuery();
                }
                m_Context.DbManager.Close();
            }
        }
    }

    public override double RightCant
    {
        get { return m_RightCant; }
        set
        {
            // Works like Chainage: skipped when the value is unchanged, otherwise undo, assignment
            // and write in that order.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_RightCant))
            {
                if (m_UndoEnabled)
                {
                    m_UndoStack.PushBack(StringTable.pao(184754) + TableName + StringTable.pao(184778) + m_RightCant.ToString(m_Context.NumberFormat) + StringTable.pao(184796) + CantId.ToString());
                }
                m_RightCant = value;
                using (DbCommand command = m_Context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(184754) + TableName + StringTable.pao(184778) + m_RightCant.ToString(m_Context.NumberFormat) + StringTable.pao(184796) + CantId.ToString();
                    command.ExecuteNonQuery();
                }
                m_Context.DbManager.Close();
            }
        }
    }

    public override double LeftOffset
    {
        get { return m_LeftOffset; }
        set
        {
            // Works like Chainage, using the left offset field.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_LeftOffset))
            {
                if (m_UndoEnabled)
                {
                    m_UndoStack.PushBack(StringTable.pao(184815) + TableName + StringTable.pao(184807) + m_LeftOffset.ToString(m_Context.NumberFormat) + StringTable.pao(184823) + CantId.ToString());
                }
                m_LeftOffset = value;
                using (DbCommand command = m_Context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(184815) + TableName + StringTable.pao(184807) + m_LeftOffset.ToString(m_Context.NumberFormat) + StringTable.pao(184823) + CantId.ToString();
                    command.ExecuteNonQuery();
                }
                m_Context.DbManager.Close();
            }
        }
    }

    public override double RightOffset
    {
        get { return m_RightOffset; }
        set
        {
            // Works like Chainage, using the right offset field.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_RightOffset))
            {
                if (m_UndoEnabled)
                {
                    m_UndoStack.PushBack(StringTable.pao(184330) + TableName + StringTable.pao(184322) + m_RightOffset.ToString(m_Context.NumberFormat) + StringTable.pao(184338) + CantId.ToString());
                }
                m_RightOffset = value;
                using (DbCommand command = m_Context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(184330) + TableName + StringTable.pao(184322) + m_RightOffset.ToString(m_Context.NumberFormat) + StringTable.pao(184338) + CantId.ToString();
                    command.ExecuteNonQuery();
                }
                m_Context.DbManager.Close();
            }
        }
    }

    public override double DesignSpeed
    {
        get { return m_DesignSpeed; }
        set
        {
            // Works like Chainage; a design speed loaded from a DBNull column arrives here as
            // 1e+08.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_DesignSpeed))
            {
                if (m_UndoEnabled)
                {
                    m_UndoStack.PushBack(StringTable.pao(184357) + TableName + StringTable.pao(184381) + m_DesignSpeed.ToString(m_Context.NumberFormat) + StringTable.pao(184399) + CantId.ToString());
                }
                m_DesignSpeed = value;
                using (DbCommand command = m_Context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(184357) + TableName + StringTable.pao(184381) + m_DesignSpeed.ToString(m_Context.NumberFormat) + StringTable.pao(184399) + CantId.ToString();
                    command.ExecuteNonQuery();
                }
                m_Context.DbManager.Close();
            }
        }
    }

    public override AlneLor.RampType RampType
    {
        get { return m_RampType; }
        set
        {
            // Enum values are compared directly and stored as their integer value through
            // Convert.ToInt32.
            if (value != m_RampType)
            {
                if (m_UndoEnabled)
                {
                    m_UndoStack.PushBack(StringTable.pao(184386) + TableName + StringTable.pao(184410) + Convert.ToInt32(m_RampType).ToString() + StringTable.pao(184425) + CantId.ToString());
                }
                m_RampType = value;
                using (DbCommand command = m_Context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(184386) + TableName + StringTable.pao(184410) + Convert.ToInt32(m_RampType).ToString() + StringTable.pao(184425) + CantId.ToString();
                    command.ExecuteNonQuery();
                }
                m_Context.DbManager.Close();
            }
        }
    }

    public override bool Deleted
    {
        get { return m_Deleted; }
        set
        {
            // This only flips the stored 0/1 flag on the row; the separate Delete method is what
            // runs the delete command and renumbers siblings.
            if (value != m_Deleted)
            {
                if (m_UndoEnabled)
                {
                    m_UndoStack.PushBack(StringTable.pao(184444) + TableName + StringTable.pao(184436) + Convert.ToInt32(m_Deleted).ToString() + StringTable.pao(184456) + CantId.ToString());
                }
                m_Deleted = value;
                using (DbCommand command = m_Context.DbManager.Open(true))
                {
                    command.CommandText = StringTable.pao(184444) + TableName + StringTable.pao(184436) + Convert.ToInt32(m_Deleted).ToString() + StringTable.pao(184456) + CantId.ToString();
                    command.ExecuteNonQuery();
                }
                m_Context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Reads pairs of (key, sequence) for this parent starting at fromSequence, then writes each
    /// sequence plus one, pushing an undo entry with the old sequence first.
    /// </summary>
    private void ShiftSequencesUp(int fromSequence)
    {
        using (DbCommand command = m_Context.DbManager.Open(true))
        {
            command.CommandText = StringTable.pao(184475) + TableName + StringTable.pao(184487) + ParentId.ToString() + StringTable.pao(184507) + fromSequence.ToString() + StringTable.pao(184496);
            Dictionary<int, int> sequences = new Dictionary<int, int>();
            // The reader is read to the end and disposed before any update, because the same
            // command object is reused for the updates.
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    // Dictionary.Add throws if the first column repeats a key.
                    sequences.Add(reader.GetInt32(0), reader.GetInt32(1));
                }
            }
            foreach (KeyValuePair<int, int> entry in sequences)
            {
                if (m_UndoEnabled)
                {
                    m_UndoStack.PushBack(StringTable.pao(184526) + TableName + StringTable.pao(184518) + entry.Value.ToString() + StringTable.pao(184540) + entry.Key.ToString());
                }
                command.CommandText = StringTable.pao(184526) + TableName + StringTable.pao(184518) + (entry.Value + 1).ToString() + StringTable.pao(184540) + entry.Key.ToString();
                command.ExecuteNonQuery();
            }
        }
        m_Context.DbManager.Close();
    }

    /// <summary>
    /// Mirror of ShiftSequencesUp: gathers the rows from fromSequence on and writes each sequence
    /// minus one. Delete uses it to close the gap the removed row leaves.
    /// </summary>
    private void ShiftSequencesDown(int fromSequence)
    {
        using (DbCommand command = m_Context.DbManager.Open(true))
        {
            command.CommandText = StringTable.pao(184529) + TableName + StringTable.pao(184573) + ParentId.ToString() + StringTable.pao(184561) + fromSequence.ToString() + StringTable.pao(185094);
            Dictionary<int, int> sequences = new Dictionary<int, int>();
            using (DbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    sequences.Add(reader.GetInt32(0), reader.GetInt32(1));
                }
            }
            foreach (KeyValuePair<int, int> entry in sequences)
            {
                if (m_UndoEnabled)
                {
                    m_UndoStack.PushBack(StringTable.pao(185092) + TableName + StringTable.pao(185116) + entry.Value.ToString() + StringTable.pao(185106) + entry.Key.ToString());
                }
                command.CommandText = StringTable.pao(185092) + TableName + StringTable.pao(185116) + (entry.Value - 1).ToString() + StringTable.pao(185106) + entry.Key.ToString();
                command.ExecuteNonQuery();
            }
        }
        m_Context.DbManager.Close();
    }

    public int Position
    { get { return SequenceNo; } }
    /// <summary>
    /// The order matters here: ShiftSequencesDown needs SequenceNo and ParentId, so it must run
    /// before Reset sets them to 0.
    /// </summary>
    public override void Delete()
    {
        using (DbCommand command = m_Context.DbManager.Open(true))
        {
            command.CommandText = StringTable.pao(185127) + TableName + StringTable.pao(185146) + CantId.ToString();
            command.ExecuteNonQuery();
        }
        m_Context.DbManager.Close();
        ShiftSequencesDown(SequenceNo);
        Reset();
    }

    /// <summary>
    /// Hands over the stack gathered so far and starts a fresh one, so each read returns only the
    /// entries pushed since the previous read.
    /// </summary>
    public override AlneLor.Undo.IUndoContainer UndoContainer
    {
        get
        {
            AlneLor.Data.Undo.Ado.DbUndoStack stack = m_UndoStack;
            m_UndoStack = new AlneLor.Data.Undo.Ado.DbUndoStack(m_Context.DbManager);
            return stack;
        }
    }

    public int Id
    { get { return CantId; } }

    /// <summary>
    /// A record gets a positive id only after a successful insert or a load.
    /// </summary>
    public bool HasId
    { get { return CantId > 0; } }

    public override string ToString()
    {
        return StringTable.pao(185165) + SequenceNo.ToString() + StringTable.pao(185159) + CantId.ToString();
    }

    public override int GetHashCode()
    {
        return CantId;
    }
    /// <summary>
    /// Identity rests on CantId alone, so two records that have not been stored, both with id 0,
    /// compare equal; this is consistent with GetHashCode.
    /// </summary>
    public override bool Equals(object obj)
    {
        CantRecord other = obj as CantRecord;
        if (other != null)
        {
            return CantId == other.Id;
        }
        return false;
    }

    /// <summary>
    /// Static so that Load can build its query without an instance; Create also uses it in the
    /// insert text.
    /// </summary>
    public static string GetTableName()
    {
        return StringTable.pao(185154);
    }

    /// <summary>
    /// Returns null for an id of 0 or less, and also when no row matches.
    /// </summary>
    public static CantRecord Load(int id, DatabaseContext context, bool undoEnabled)
    {
        CantRecord record = null;
        if (id > 0)
        {
            using (DbCommand command = context.DbManager.Open(true))
            {
                command.CommandText = StringTable.pao(185217) + GetTableName() + StringTable.pao(185241) + id.ToString();
                try
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            record = FromReader(reader, context, undoEnabled);
                        }
                    }
                }
                catch (Exception)
                {
                    // On any failure the transaction is marked for rollback and closed before the
                    // exception is rethrown, so the normal Close below is skipped.
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            context.DbManager.Close();
        }
        return record;
    }

    /// <summary>
    /// Expects the reader to be on a row already and the columns in a fixed order: id, parent,
    /// sequence, five doubles, design speed, ramp type, extra value, deleted flag.
    /// </summary>
    public static CantRecord FromReader(DbDataReader reader, DatabaseContext context, bool undoEnabled)
    {
        if (reader != null)
        {
            // A DBNull design speed becomes 1e+08 and a DBNull extra value becomes 0; the deleted
            // column is an integer where any nonzero value means true.
            return new CantRecord(reader.GetInt32(0), reader.GetInt32(1), reader.GetInt32(2),
                reader.GetDouble(3), reader.GetDouble(4), reader.GetDouble(5),
                reader.GetDouble(6), reader.GetDouble(7),
                reader[8].GetType() != typeof(DBNull) ? reader.GetDouble(8) : 1e+08,
                (AlneLor.RampType)System.Enum.ToObject(typeof(AlneLor.RampType), reader.GetInt32(9)),
                reader[10].GetType() != typeof(DBNull) ? reader.GetInt32(10) : 0,
                Convert.ToBoolean(reader.GetInt32(11)), undoEnabled, context);
        }
        return null;
    }
}
