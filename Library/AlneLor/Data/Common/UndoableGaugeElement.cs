#if NETSTANDARD2_0_OR_GREATER || NETFRAMEWORK
#pragma warning disable SA1305
#pragma warning disable SA1401
#pragma warning disable SA1649

namespace AlneLor.Data.Common
{

    internal class UndoableGaugeElement : GaugeExtElement
    {
        protected int RecordId;

        protected int ParentId;

        protected int Ordinal;

        protected string TableName;

        private DatabaseContext context;

        protected bool UndoEnabled;

        protected AlneLor.Data.Undo.Ado.DbUndoStack UndoStack;

        public UndoableGaugeElement(bool undoEnabled, DatabaseContext databaseContext)
        {
            context = databaseContext;
            Reset();
            UndoEnabled = undoEnabled;
            if (UndoEnabled)
            {
                UndoStack = new AlneLor.Data.Undo.Ado.DbUndoStack(context.DbManager);
            }
        }

        public UndoableGaugeElement(int recordId, bool undoEnabled, DatabaseContext databaseContext) : this(undoEnabled, databaseContext)
        {
            LoadRecord(recordId);
        }

        public UndoableGaugeElement(int recordId, int parentId, int ordinal, double chainage, double leftExtension, double rightExtension, bool undoEnabled, DatabaseContext databaseContext) : this(undoEnabled, databaseContext)
        {
            RecordId = recordId;
            ParentId = parentId;
            Ordinal = ordinal;
            m_Chainage = chainage;
            m_LeftExtentsion = leftExtension;
            m_RightExtentsion = rightExtension;
        }

        public override void Init(GaugeExt a, double b, double j, double n)
        {
            InsertRecord(a, 0, b, j, n);
        }

        public override void Init(GaugeExt a, int b, double j, double n, double p)
        {
            InsertRecord(a, b + 1, j, n, p);
        }

        private void InsertRecord(GaugeExt gauge, int ordinal, double chainage, double leftExtension, double rightExtension)
        {
            ParentId = 0;
            GaugeRecord record = gauge as GaugeRecord;
            if (record != null)
            {
                ParentId = record.Id;
            }

            System.Data.Common.DbCommand command = context.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.pao(185722) + TableName + StringTable.pao(185732) + ParentId.ToString();
                object result = command.ExecuteScalar();
                int next = result is System.DBNull ? 1 : System.Convert.ToInt32(result) + 1;
                if (ordinal > next || ordinal == 0)
                {
                    ordinal = next;
                }

                if (next != ordinal)
                {
                    ShiftOrdinalsUp(ordinal);
                }

                Ordinal = ordinal;
                command.CommandText = StringTable.pao(185752) + TableName + StringTable.pao(185771) + ParentId.ToString() + StringTable.pao(185792) + Ordinal.ToString() + StringTable.pao(185792) + chainage.ToString(context.NumberFormat) + StringTable.pao(185792) + leftExtension.ToString(context.NumberFormat) + StringTable.pao(185792) + rightExtension.ToString(context.NumberFormat) + StringTable.pao(185822);
                if (command.ExecuteNonQuery() != 0)
                {
                    command.CommandText = StringTable.pao(185820) + TableName + StringTable.pao(185830);
                    RecordId = System.Convert.ToInt32(command.ExecuteScalar());
                    m_Chainage = chainage;
                    m_LeftExtentsion = leftExtension;
                    m_RightExtentsion = rightExtension;
                }
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }

            context.DbManager.Close();
        }

        private void LoadRecord(int recordId)
        {
            using (System.Data.Common.DbCommand command = context.DbManager.Open(true))
            {
                command.CommandText = StringTable.pao(185827) + TableName + StringTable.pao(185375) + recordId.ToString() + StringTable.pao(185362);
                using (System.Data.Common.DbDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        RecordId = recordId;
                        ParentId = reader.GetInt32(0);
                        Ordinal = reader.GetInt32(1);
                        m_Chainage = reader.GetDouble(2);
                        m_LeftExtentsion = reader.GetDouble(3);
                        m_RightExtentsion = reader.GetDouble(4);
                    }
                }
            }

            context.DbManager.Close();
        }

        private void Reset()
        {
            RecordId = 0;
            Ordinal = 0;
            m_Chainage = 100000000;
            m_LeftExtentsion = 100000000;
            m_RightExtentsion = 100000000;
            TableName = StringTable.pao(185391);
        }

        public override double Chainage
        {
            get
            {
                return m_Chainage;
            }

            set
            {
                if (TalvoDor.Constants.Values.IsEqual(value, m_Chainage))
                {
                    return;
                }

                if (UndoEnabled)
                {
                    UndoStack.PushBack(StringTable.pao(185378) + TableName + StringTable.pao(185402) + m_Chainage.ToString(context.NumberFormat) + StringTable.pao(185421) + RecordId.ToString());
                }

                m_Chainage = value;
                System.Data.Common.DbCommand command = context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.pao(185378) + TableName + StringTable.pao(185402) + m_Chainage.ToString(context.NumberFormat) + StringTable.pao(185421) + RecordId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        command.Dispose();
                    }
                }

                context.DbManager.Close();
            }
        }

        public override double LeftExtension
        {
            get
            {
                return m_LeftExtentsion;
            }

            set
            {
                if (TalvoDor.Constants.Values.IsEqual(value, m_LeftExtentsion))
                {
                    return;
                }

                if (UndoEnabled)
                {
                    UndoStack.PushBack(StringTable.pao(185408) + TableName + StringTable.pao(185432) + m_LeftExtentsion.ToString(context.NumberFormat) + StringTable.pao(185451) + RecordId.ToString());
                }

                m_LeftExtentsion = value;
                System.Data.Common.DbCommand command = context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.pao(185408) + TableName + StringTable.pao(185432) + m_LeftExtentsion.ToString(context.NumberFormat) + StringTable.pao(185451) + RecordId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        command.Dispose();
                    }
                }

                context.DbManager.Close();
            }
        }

        public override double RightExtension
        {
            get
            {
                return m_RightExtentsion;
            }

            set
            {
                if (TalvoDor.Constants.Values.IsEqual(value, m_RightExtentsion))
                {
                    return;
                }

                if (UndoEnabled)
                {
                    UndoStack.PushBack(StringTable.pao(185470) + TableName + StringTable.pao(185462) + m_RightExtentsion.ToString(context.NumberFormat) + StringTable.pao(185481) + RecordId.ToString());
                }

                m_RightExtentsion = value;
                System.Data.Common.DbCommand command = context.DbManager.Open(true);
                try
                {
                    command.CommandText = StringTable.pao(185470) + TableName + StringTable.pao(185462) + m_RightExtentsion.ToString(context.NumberFormat) + StringTable.pao(185481) + RecordId.ToString();
                    command.ExecuteNonQuery();
                }
                finally
                {
                    if (command != null)
                    {
                        command.Dispose();
                    }
                }

                context.DbManager.Close();
            }
        }

        private void ShiftOrdinalsUp(int fromOrdinal)
        {
            using (System.Data.Common.DbCommand command = context.DbManager.Open(true))
            {
                command.CommandText = StringTable.pao(185500) + TableName + StringTable.pao(185512) + ParentId.ToString() + StringTable.pao(185532) + fromOrdinal.ToString() + StringTable.pao(185521);
                System.Collections.Generic.Dictionary<int, int> ordinals = new System.Collections.Generic.Dictionary<int, int>();
                using (System.Data.Common.DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ordinals.Add(reader.GetInt32(0), reader.GetInt32(1));
                    }
                }

                foreach (System.Collections.Generic.KeyValuePair<int, int> entry in ordinals)
                {
                    if (UndoEnabled)
                    {
                        UndoStack.PushBack(StringTable.pao(185551) + TableName + StringTable.pao(185543) + entry.Value.ToString() + StringTable.pao(185565) + entry.Key.ToString());
                    }

                    command.CommandText = StringTable.pao(185551) + TableName + StringTable.pao(185543) + (entry.Value + 1).ToString() + StringTable.pao(185565) + entry.Key.ToString();
                    command.ExecuteNonQuery();
                }
            }

            context.DbManager.Close();
        }

        private void ShiftOrdinalsDown(int fromOrdinal)
        {
            using (System.Data.Common.DbCommand command = context.DbManager.Open(true))
            {
                command.CommandText = StringTable.pao(185554) + TableName + StringTable.pao(185598) + ParentId.ToString() + StringTable.pao(185586) + fromOrdinal.ToString() + StringTable.pao(186119);
                System.Collections.Generic.Dictionary<int, int> ordinals = new System.Collections.Generic.Dictionary<int, int>();
                using (System.Data.Common.DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        ordinals.Add(reader.GetInt32(0), reader.GetInt32(1));
                    }
                }

                foreach (System.Collections.Generic.KeyValuePair<int, int> entry in ordinals)
                {
                    if (UndoEnabled)
                    {
                        UndoStack.PushBack(StringTable.pao(186117) + TableName + StringTable.pao(186141) + entry.Value.ToString() + StringTable.pao(186131) + entry.Key.ToString());
                    }

                    command.CommandText = StringTable.pao(186117) + TableName + StringTable.pao(186141) + (entry.Value - 1).ToString() + StringTable.pao(186131) + entry.Key.ToString();
                    command.ExecuteNonQuery();
                }
            }

            context.DbManager.Close();
        }

        public int Sequence
        {
            get
            {
                return Ordinal;
            }
        }

        public override void Delete()
        {
            System.Data.Common.DbCommand command = context.DbManager.Open(true);
            try
            {
                command.CommandText = StringTable.pao(186152) + TableName + StringTable.pao(186171) + RecordId.ToString();
                command.ExecuteNonQuery();
            }
            finally
            {
                if (command != null)
                {
                    command.Dispose();
                }
            }

            context.DbManager.Close();
            ShiftOrdinalsDown(Ordinal);
            Reset();
        }

        public override AlneLor.Undo.IUndoContainer UndoContainer
        {
            get
            {
                return UndoStack;
            }
        }

        public int Id
        {
            get
            {
                return RecordId;
            }
        }

        public bool IsPersisted
        {
            get
            {
                return RecordId > 0;
            }
        }

        public override string ToString()
        {
            return StringTable.pao(186190) + Ordinal.ToString() + StringTable.pao(186184) + RecordId.ToString();
        }

        public override int GetHashCode()
        {
            return RecordId;
        }

        public override bool Equals(object obj)
        {
            UndoableGaugeElement other = obj as UndoableGaugeElement;
            if (other != null)
            {
                return RecordId == other.Id;
            }

            return false;
        }
    }

}
#endif
