/*
 * Keeps one total station's serial, device name, firmware, next service time, four measured
 * doubles and a state in step with a row of the SQLite table Totalstation. A public setter ignores
 * an unchanged value. Otherwise it stores the value and calls UpdateThisData, which reruns Init
 * with the current fields. Init takes the id of a row equal in every column, or else InitDB
 * upserts by serial and reads the id back. Load and FromReader build a record from a stored row,
 * and each database step opens a command from DbManager and calls Close afterwards.
 */
using System;
using System.Text;

internal class StationRecord : AlneLor.Data.Cylenix.Totalstation, IIdentifiable
{
    private DatabaseContext databaseContext;

    private int id;
    private string strSerial = "";
    private string strDeviceName = "";
    private string strFirmware = "";
    /// <summary>
    /// Table name joined into the SQL strings here, though InitDB's subquery and Load name
    /// Totalstation directly.
    /// </summary>
    private readonly string strTable = "Totalstation";
    private double trunnionAxisHeight;
    private double adapterHeight;
    /// <summary>
    /// Bit set that JudgeState(int, int) reads and SetState changes; Init resets it to GetState's 0
    /// before each write.
    /// </summary>
    private int state;
    private double collimationError = 1e+08;
    private double indexError = 1e+08;
    private string strNextServiceTime = "";

    public StationRecord(DatabaseContext databaseContext)
    {
        this.databaseContext = databaseContext;
    }

    /// <summary>
    /// Builds a record from stored values for FromReader without touching the database. z, h, j and
    /// n fill trunnion axis height, adapter height, collimation error and index error, in that
    /// order.
    /// </summary>
    public StationRecord(int id, string strSerial, string strDeviceName, string strFirmware, string strNextServiceTimeString, double z, double h,
        double j, double n, int state, DatabaseContext databaseContext) : this(databaseContext)
    {
        this.id = id;
        this.strSerial = strSerial;
        this.strDeviceName = strDeviceName;
        this.strFirmware = strFirmware;
        this.strNextServiceTime = strNextServiceTimeString;
        this.trunnionAxisHeight = z;
        this.adapterHeight = h;
        this.collimationError = j;
        this.indexError = n;
    }


    public override string Serial
    {
        get { return strSerial; }
        set
        {
            if (value != strSerial)
            {
                // A record with id 0 has no stored row yet, so only the in-memory serial changes
                // before the upsert.
                if (id > 0)
                {
                    // The stored row is renamed by id first, so the upsert below keeps that row and its id.
                    using (var cmd = databaseContext.DbManager.Open(true))
                    {
                        cmd.CommandText = "UPDATE " + strTable + " SET serial=@serial WHERE id=@id";
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@serial", value));
                        cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@id", id));
                        cmd.ExecuteNonQuery();
                    }
                    databaseContext.DbManager.Close();
                }
                strSerial = value;
                UpdateThisData();
            }
        }
    }

    public override string DeviceName
    {
        get { return strDeviceName; }
        set
        {
            if (value != strDeviceName)
            {
                strDeviceName = value;
                UpdateThisData();
            }
        }
    }

    public override string Firmware
    {
        get { return strFirmware; }
        set
        {
            if (value != strFirmware)
            {
                strFirmware = value;
                UpdateThisData();
            }
        }
    }

    public override string NextServiceTime
    {
        get { return strNextServiceTime; }
        set
        {
            if (value != strNextServiceTime)
            {
                strNextServiceTime = value;
                UpdateThisData();
            }
        }
    }

    public override double TrunnionAxisHeight
    {
        get { return trunnionAxisHeight; }
        set {
            // IsEqual decides when two doubles count as unchanged; only a value it reports as
            // different costs a database round trip through UpdateThisData.
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, trunnionAxisHeight))
            {
                trunnionAxisHeight = value;
                UpdateThisData();
            }
        }
    }

    public override double AdapterHeight
    {
        get { return adapterHeight; }
        set { 
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, adapterHeight))
            {
                adapterHeight = value;
                UpdateThisData();
            }
        }
    }

    public override double CollimationError
    {
        get { return collimationError; }
        set {
            if (!AlneLor.TalvoDor.Constants.Values.IsEqual(value, collimationError))
            {
                collimationError = value;
                UpdateThisData();
            }
        }
    }

    public override double IndexError
    {
        get { return indexError; }
        set {
            if(!AlneLor.TalvoDor.Constants.Values.IsEqual(value, indexError))
            {
                indexError = value;
                UpdateThisData();
            }
        }
    }

    /// <summary>
    /// Stays 0 until Init or InitDB finds or creates a row; Equals compares on it.
    /// </summary>
    public int Id
    {
        get { return id; }
    }

    /// <summary>
    /// Unlike the public setters, this writes only the state column of the row with the current id
    /// and does not call Init; with id 0 the UPDATE matches no row.
    /// </summary>
    private int State
    {
        get
        {
            return state;
        }
        set
        {
            if (value != state)
            {
                state = value;
                //DBに保存
                using (var cmd = databaseContext.DbManager.Open(true))
                {
                    cmd.CommandText = "UPDATE " + strTable + " SET state=" + state.ToString() + " WHERE id=" + id.ToString();
                    cmd.ExecuteNonQuery();
                }
                databaseContext.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// 装置の状態を判断するメソッド
    /// </summary>
    /// <param name="s">装置の状態を表す整数</param>
    private void JudgeState(int s)
    {
        // Replaces the whole state in memory without writing to the database.
        state = s;
    }

    private int GetState()
    {
        return 0;
    }

    private bool JudgeState(int s, int checkpoint)
    {
        // Tests bit checkpoint: for s = 5 (binary 101), checkpoints 0 and 2 give true and 1 gives
        // false.
        return (s & (1 << checkpoint)) != 0;
    }

    /// <summary>
    /// Sets bit c of a when b is true and clears it otherwise: with a = 5, SetState(ref a, false,
    /// 2) leaves a = 1, and b true on a = 1 returns a to 5.
    /// </summary>
    private void SetState(ref int a, bool b, int c)
    {
        if (b)
        {
            a = a | (1 << c);
        }
        else
        {
            a = a & ~(1 << c);
        }
    }

    /// <summary>
    /// Replaces all fields and drops the id to 0 before the lookup, so the id ends as that of a row
    /// matching every value, or whatever InitDB assigns.
    /// </summary>
    public override void Init(string serial, string device, string firm, string nextServiceTimeString, double z, double h, double j, double n)
    {
        id = 0;
        strSerial = serial;
        strDeviceName = device;
        strFirmware = firm;
        strNextServiceTime = nextServiceTimeString;
        trunnionAxisHeight = z;
        adapterHeight = h;
        this.collimationError = j;
        this.indexError = n;
        this.state = GetState();
        object obj = null;
        using (var cmd = databaseContext.DbManager.Open(true))
        {
            // Numbers are written with databaseContext.NumberFormat so the decimal separator is valid in SQL.
            // A match needs the stored doubles to equal these literals exactly.
            cmd.CommandText = "SELECT id FROM " + strTable + " WHERE serial=@serial AND devicename=@device AND firmware=@firm AND nextservice=@nextservice AND z="
                + z.ToString(databaseContext.NumberFormat) + " AND h=" + h.ToString(databaseContext.NumberFormat) + " AND j=" + j.ToString(databaseContext.NumberFormat) + " AND n=" + n.ToString(databaseContext.NumberFormat);
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@serial", strSerial));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@device", strDeviceName));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@firm", strFirmware));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@nextservice", strNextServiceTime));
            obj = cmd.ExecuteScalar();
        }
        databaseContext.DbManager.Close();
        // No exact match means the row for this serial is missing or differs in some column, so
        // InitDB writes it.
        if (obj is System.DBNull || obj == null)
        {
            InitDB();
            return;
        }
        this.id = Convert.ToInt32(obj);
    }

    private void InitDB()
    {
        using (var cmd = databaseContext.DbManager.Open(true))
        {

            // The id comes from the row with this serial, so INSERT OR REPLACE overwrites that row
            // and keeps its id; with no such row the subquery gives NULL for id. The doubles and
            // state go in as quoted literals, in the column order of GetTableName.
            cmd.CommandText = "INSERT OR REPLACE " + "INTO " + strTable + " (" + GetTableName() + ") VALUES ((select ID FROM Totalstation WHERE SERIAL=@serial), @serial, @device, @firm, @nextservice, '"
                                    + trunnionAxisHeight.ToString(databaseContext.NumberFormat) + "','" + adapterHeight.ToString(databaseContext.NumberFormat) + "','" + collimationError.ToString(databaseContext.NumberFormat) + "','" + indexError.ToString(databaseContext.NumberFormat) +
                                    "','" + state.ToString() + "')";
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@serial", strSerial));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@device", strDeviceName));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@firm", strFirmware));
            cmd.Parameters.Add(new System.Data.SQLite.SQLiteParameter("@nextservice", strNextServiceTime));
            
            // When no row was changed the id stays 0 from Init.
            if (cmd.ExecuteNonQuery() != 0)
            {
                // The same command is reused, so the @serial parameter added above still binds
                // here.
                cmd.CommandText = "SELECT id FROM " + strTable + " WHERE serial = @serial";

                this.id = System.Convert.ToInt32(cmd.ExecuteScalar());
            }
        }
        databaseContext.DbManager.Close();
    }


    private void UpdateThisData()
    {
        Init(strSerial, strDeviceName, strFirmware, strNextServiceTime, trunnionAxisHeight, adapterHeight, collimationError, indexError);
    }

    public override bool Equals(object obj)
    {
        // Any IIdentifiable with the same Id counts as equal, whatever its type or other fields,
        // so two records still at id 0 compare equal.
        var other = obj as IIdentifiable;
        if (other != null)
        {
            return other.Id == id;
        }
        return false;
    }

    public static string GetTableName()
    {
        // Column order here must match the VALUES list in InitDB and the ordinals 0 to 9 in
        // FromReader.
        return "id, serial, devicename, firmware, nextservice, z, h, j, n, state";
    }

    public static StationRecord Load(int id, DatabaseContext acc, bool istate)
    {
        StationRecord ret = null;
        // An id of 0 or less returns null without opening a connection, and an id with no row also
        // yields null.
        if (id > 0)
        {
            using (var cmd = acc.DbManager.Open(true))
            {
                cmd.CommandText = "SELECT " + GetTableName() + " FROM Totalstation WHERE id = " + id.ToString();
                try
                {
                    using (var r = cmd.ExecuteReader())
                    {
                        if (r.Read())
                        {
                            ret = FromReader(r, acc, istate);
                        }
                    }
                }
                catch (Exception)
                {
                    // On a failed read the work is marked for rollback and closed before
                    // rethrowing, so the Close below runs only after a successful read.
                    acc.DbManager.RollBack = true; acc.DbManager.Close();
                    throw;
                }
            }
            acc.DbManager.Close();
        }
        return ret;
    }

    public static StationRecord FromReader(System.Data.Common.DbDataReader r, DatabaseContext acc, bool istate)
    {
        // Reads columns by position in GetTableName order; a NULL in any of them makes the typed
        // getter throw.
        return r == null ? null : new StationRecord(r.GetInt32(0), r.GetString(1), r.GetString(2), r.GetString(3), r.GetString(4), r.GetDouble(5), r.GetDouble(6), r.GetDouble(7), r.GetDouble(8), r.GetInt32(9), acc);
    }
}
