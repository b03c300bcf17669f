/*
 * Represents one gauge reading as a row in the pontos_calado table, holding a chainage, a global
 * chainage and a gauge value. All Init overloads end in InsertRecord, which writes a new row and,
 * if a row was affected, reads back its id and caches the values. Each property setter writes its
 * field and then updates only that column for the row with the current id. Equality and hashing
 * use the id alone. Every database call opens through DbManager.Open(true) and calls
 * DbManager.Close once the command is disposed.
 */
using AlneLor.Data.Vorsys;
using AlneLor.TalvoDor.Constants;
using System;
using System.Data.Common;
using System.Linq;

internal class TrackGauge : AlneLor.Data.Vorsys.Gauge, IIdentifiable
{
    /// <summary>
    /// Concatenated into every SQL statement this class builds.
    /// </summary>
    protected string tableName = "pontos_calado";

    int id;
    int _jobId;
    DatabaseContext database;
    double chainage;
    double globalChainage;
    double gaugeValue;

    /// <summary>
    /// Starts with every value at zero, so IsPersisted stays false until an Init call inserts a
    /// row.
    /// </summary>
    public TrackGauge(DatabaseContext databaseContext)
    {
        this.database = databaseContext;
        Clear();
    }

    /// <summary>
    /// Wraps a row that already exists; no SQL runs here.
    /// </summary>
    public TrackGauge(int id, int jobId, double chainage, double globalChainage, double gaugeValue, DatabaseContext reservoir)
    {
        this.tableName = "pontos_calado";
        this.database = reservoir;
        this.id = id;
        this.chainage = chainage;
        this.globalChainage = globalChainage;
        this.gaugeValue = gaugeValue;
    }

    private void Clear()
    {
        chainage = 0;
        this.globalChainage = 0;
        this.gaugeValue = 0;
        id = 0;
        this._jobId = 0;
    }

    public override void Init(Job job, Gauge gauge)
    {
        Init(job, gauge.Chainage, gauge.GlobalChainage, gauge.GaugeValue);
    }

    /// <summary>
    /// Stores the reading with a global chainage of 0.
    /// </summary>
    public override void Init(Job job, double chainage, double gaugeValue)
    {
        Init(job, chainage, 0, gaugeValue);
    }

    public override void Init(Job job, double chainage, double globalChainage, double gaugeValue)
    {
        InsertRecord(job, chainage, globalChainage, gaugeValue);
    }

    private void InsertRecord(Job job, double chainage, double globalChainage, double gaugeValue)
    {
        // If the job is not a SqliteJob, _jobId keeps its earlier value, which is 0 after the
        // first constructor.
        var j = job as SqliteJob;
        if (j != null)
        {
            this._jobId = j.Id;
        }

        using (var cmd = database.DbManager.Open(true))
        {
            cmd.CommandText = string.Concat("insert into ", tableName, " (idprojeto, abcissa, abcissa_global, valor_calado) values (@idprojeto,@abcissa,@abcissa_global,@valor_calado)");
            AddParameter(cmd, "@idprojeto", _jobId);
            AddParameter(cmd, "@abcissa", chainage);
            AddParameter(cmd, "@abcissa_global", globalChainage);
            AddParameter(cmd, "@valor_calado", gaugeValue);
            // The fields change only when the insert reports affected rows; otherwise id and the
            // cached values stay as they were.
            if (cmd.ExecuteNonQuery() != 0)
            {
                cmd.Parameters.Clear();
                // last_insert_rowid() is SQLite's rowid of the latest insert on this connection,
                // so it must run before the connection is closed; ExecuteScalar takes the first
                // column of the first row.
                cmd.CommandText = string.Concat("select last_insert_rowid() from ", tableName);
                this.id = Convert.ToInt32(cmd.ExecuteScalar());
                this.chainage = chainage;
                this.globalChainage = globalChainage;
                this.gaugeValue = gaugeValue;
            }
        }
        // Runs after the using block has disposed the command.
        database.DbManager.Close();
    }

    private static void AddParameter(DbCommand cmd, string name, object value)
    {
        DbParameter parameter = cmd.CreateParameter();
        parameter.ParameterName = name;
        parameter.Value = value;
        cmd.Parameters.Add(parameter);
    }

    public override double Chainage { get => chainage;
        set
        {
            // An equal value, as judged by Values.IsEqual, skips the write and the database round
            // trip.
            if (Values.IsEqual(value, chainage) == false)
            {
                // The field is set before the UPDATE runs, so it already holds the new value if
                // the command throws.
                chainage = value;

                using (DbCommand cmd = database.DbManager.Open(true))
                {
                    cmd.CommandText = string.Concat("UPDATE ", tableName, " SET abcissa=@value WHERE ID=@id");
                    AddParameter(cmd, "@value", chainage);
                    AddParameter(cmd, "@id", id);
                    cmd.ExecuteNonQuery();
                }
                database.DbManager.Close();
            }
        }
    }

    public override double GlobalChainage
    {
        get => globalChainage;
        set
        {
            if (Values.IsEqual(value, globalChainage) == false)
            {
                globalChainage = value;

                using (DbCommand cmd = database.DbManager.Open(true))
                {
                    cmd.CommandText = string.Concat("UPDATE ", tableName, " SET abcissa_global=@value WHERE ID=@id");
                    AddParameter(cmd, "@value", globalChainage);
                    AddParameter(cmd, "@id", id);
                    cmd.ExecuteNonQuery();
                }
                database.DbManager.Close();
            }
        }
    }

    public override double GaugeValue
    {
        get => gaugeValue;
        set
        {
            if (Values.IsEqual(value, gaugeValue) == false)
            {
                gaugeValue = value;

                using (DbCommand cmd = database.DbManager.Open(true))
                {
                    cmd.CommandText = string.Concat("UPDATE ", tableName, " SET valor_calado=@value WHERE ID=@id");
                    AddParameter(cmd, "@value", gaugeValue);
                    AddParameter(cmd, "@id", id);
                    cmd.ExecuteNonQuery();
                }
                database.DbManager.Close();
            }
        }
    }

    public int Id
    {
        get => id;
    }

    public bool IsPersisted
    {
        // True only for a positive id, as assigned by a successful insert.
        get => id > 0;
    }

    public override string ToString()
    {
        return "[Id:" + id.ToString() + ",Chainage:" + chainage.ToString() + ",GaugeValue:" + gaugeValue.ToString();
    }

    public override int GetHashCode()
    {
        // Matches Equals, which compares only ids, so equal objects always share a hash.
        return id;
    }

    public override bool Equals(object obj)
    {
        return obj is TrackGauge zg ? id == zg.Id : false;
    }
}
