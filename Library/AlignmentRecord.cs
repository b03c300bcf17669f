/*
 * Keeps an alignment's timestamp, norm gauge and cant base in step with one database row, which
 * the id field points to. The constructors set defaults and may read the row by id. Each property
 * setter writes a changed value back at once, and Init inserts a new row and takes the id the
 * database returns. Every database step opens a command through the context's DbManager, builds
 * SQL by joining string-table fragments with the values, and closes the manager afterwards.
 */
using System;
using System.Data.Common;
using AlneLor.Conversions;

internal class AlignmentRecord : AlneLor.Data.CylenixRec.Alignment {
    int id;
    private DatabaseContext context;
    public AlignmentRecord(DatabaseContext context) {
        // SetDefaults runs before the context is stored, and its id of -1 marks the object as not
        // yet tied to a row until Load or Insert sets a real id.
        this.SetDefaults();
        this.context = context;
    }
    public AlignmentRecord(int id, DatabaseContext context) : this(context) {
        this.Load(id);
    }
    void SetDefaults() {
        m_NormGauge = 100000000.0;
        m_CantBase = 100000000.0;
        id = -1;
    }
    void Load(int recordId) {
        using(DbCommand dbc = context.DbManager.Open(true)) {
            dbc.CommandText =
                  StringTable.pao(153403)
                + recordId.ToString()
                + StringTable.pao(153445);
            using(DbDataReader dbr = dbc.ExecuteReader()) {
                // If no row matches, the defaults and id -1 stay in place, so Exists reports
                // false.
                if(dbr.Read()) {
                    id = recordId;
                    m_Timestamp = Convert.ToDateTime(dbr.GetString(0));
                    m_NormGauge = dbr.GetDouble(1);
                    m_CantBase = dbr.GetDouble(2);
                }
            }
        }
        context.DbManager.Close();
    }
    public override double NormGauge {
        get => m_NormGauge;
        set {
            // A write happens only when IsEqual judges the new value different, so assigning the
            // current gauge again sends no command.
            if(!AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_NormGauge)) {
                m_NormGauge = value;
                DbCommand dbc = context.DbManager.Open(true);
                try {
                    dbc.CommandText =
                        StringTable.pao(153442)
                      + m_NormGauge.ToString(context.NumberFormat)
                      + StringTable.pao(153472)
                      + id.ToString();
                    dbc.ExecuteNonQuery();
                } finally { if(dbc != null) dbc.Dispose(); }
                context.DbManager.Close();
            }
        }
    }

    public override double CantBase {
        get => m_CantBase;
        set {
            if(!AlneLor.TalvoDor.Constants.Values.IsEqual(value, m_CantBase)) {
                m_CantBase = value;
                DbCommand dbc = context.DbManager.Open(true);
                try {
                    dbc.CommandText =
                        StringTable.pao(153491)
                      + m_CantBase.ToString(context.NumberFormat)
                      + StringTable.pao(153522)
                      + id.ToString();
                    dbc.ExecuteNonQuery();
                } finally { if(dbc != null) dbc.Dispose(); }
                context.DbManager.Close();
            }
        }
    }
    public override DateTime Date => m_Timestamp;
    public override void Init(DateTime date, double normgauge, double cantbase) {
        // Insert runs before the fields are set, and the fields change even when no row was
        // inserted and id is still -1.
        this.Insert(date, normgauge, cantbase);
        m_NormGauge = normgauge;
        m_CantBase = cantbase;
        m_Timestamp = date;
    }
    private void Insert(DateTime date, double normgauge, double cantbase) {
        using(DbCommand cmd = context.DbManager.Open(true)) {
          cmd.CommandText =
              StringTable.pao(153541)
            + TimestampConverter.ToDB(date) + StringTable.pao(153102)
            + normgauge.ToString(context.NumberFormat) +   StringTable.pao(153102)
            + cantbase.ToString(context.NumberFormat) +    StringTable.pao(153100);
          // The id is fetched only when the insert reports at least one affected row.
          if(cmd.ExecuteNonQuery() != 0) {
            cmd.CommandText = StringTable.pao(153098);
            // The second command reuses the same open command, and its scalar result becomes the
            // new row's id.
            id = Convert.ToInt32(cmd.ExecuteScalar());
          }
        }
        context.DbManager.Close();
    }
    public int Id => id;
    /// <summary>
    /// Only a positive id counts as an existing row, so the default of -1 reads as false.
    /// </summary>
    public bool Exists => id > 0;
}
