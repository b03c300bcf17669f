/*
 * Represents one job row in a SQLite-backed store: it finds a job by name or inserts one, exposes
 * the job's stations and scans, and writes each property change straight to the database. Every
 * database access gets a command from context.DbManager.Open(true) and calls DbManager.Close after
 * the command is disposed; when a reader fails, RollBack is set before Close and the exception is
 * rethrown. Station and scan counts and id arrays are cached lazily. A count of -1 or a null array
 * triggers a COUNT(*) or id query keyed by m_job_number. Instances come from Init (look up by
 * name, insert if absent), from Find by id, or from FromReader over a row in the job select column
 * order.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using AlneLor;
using AlneLor.Conversions;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Ado;
using AlneLor.Data.Helper;

internal class MeasurementJob : AlneLor.Data.CylenixRec.Job
{
    /// <summary>
    /// Supplies DbManager for every query, so it must be set before any member that reads or writes
    /// the database is used.
    /// </summary>
    private DatabaseContext context;
    /// <summary>
    /// Passed unchanged to each StoredScan built in GetScan.
    /// </summary>
    private bool m_get_station_rec;
    /// <summary>
    /// Row id of the job, -1 until LoadRecord or a constructor sets it; IsSaved counts only
    /// positive values as saved.
    /// </summary>
    private int m_job_number;
    /// <summary>
    /// -1 means not yet counted; ReadStationCount fills it, and the scan count below follows the
    /// same rule.
    /// </summary>
    private int m_station_count;
    private int m_scan_count;
    /// <summary>
    /// Station row ids in reader order, so an array position is the index GetStation takes; null
    /// means not read yet, and it stays null when the count is 0.
    /// </summary>
    private int[] m_station_numbers;
    private int[] m_scan_numbers;
    private AlneLor.RecMeasDataSource m_record_type;
    /// <summary>
    /// Holds the stn_count column read in LoadRecord and is written back into that same column
    /// position by the INSERT.
    /// </summary>
    private int m_meas_data_source;
    private int m_job_status;
    /// <summary>
    /// Both constructors call ResetMemberVar, which replaces this initial value with
    /// DateTime.MinValue.
    /// </summary>
    private DateTime m_timestamp = System.DateTime.Now;//create time
    private string m_table_name = LocalConstWords.Cylenix_job;

    /// <summary>
    /// Leaves the job unbound (id -1, empty name); Init must run before the job refers to any row.
    /// </summary>
    public MeasurementJob(DatabaseContext jbCast, bool getSttRec)
    {
        context = jbCast;
        m_get_station_rec = getSttRec;
        ResetMemberVar();
    }

    /// <summary>
    /// Builds a job from column values already read, without touching the database; stationCount is
    /// not stored, so the station count is still read lazily later.
    /// </summary>
    public MeasurementJob(int nmb, string name,
        AlneLor.RecMeasDataSource type,
        DateTime timeStamp,
        int stationCount,
        int jobState,
        bool deleted,
        DatabaseContext jbCast,
        bool getSttRec)
    {
        m_timestamp = System.DateTime.Now;
        m_table_name = LocalConstWords.Cylenix_job;
        context = jbCast;
        m_get_station_rec = getSttRec;
        ResetMemberVar();
        //--------------------------------
        this.m_Name = name;
        this.m_Deleted = deleted;
        this.m_job_number = nmb;
        this.m_record_type = type;
        // Must come after ResetMemberVar, which sets the timestamp to MinValue.
        this.m_timestamp = timeStamp;
        // SetJobState is used instead of the JobState setter so that building the object issues no
        // UPDATE.
        this.SetJobState(jobState);
    }

    /// <summary>
    /// Initializes the job instance
    /// </summary>
    /// <param name="name">name of the job</param>
    public override void Init(string name, RecMeasDataSource dtSrc, DateTime tmStmp)
    {
        this.LoadRecord(name, dtSrc, tmStmp);
    }

    /// <summary>
    /// Puts the object back into the unloaded state: -1 counts and null arrays make the next count
    /// or index access query the database again.
    /// </summary>
    private void ResetMemberVar()
    {
        this.m_job_number = -1;
        this.m_Name = "";
        this.m_station_count = -1;
        this.m_station_numbers = null;
        this.m_scan_count = -1;
        this.m_scan_numbers = null;
        this.m_Deleted = false;
        this.m_meas_data_source = 0;
        this.m_job_status = 0;
        this.m_timestamp = DateTime.MinValue;
    }
    #region PROPERTIES

    /// <summary>
    /// Gets the unique number of the job
    /// </summary>
    public int JobId
    {
        get { return m_job_number; }
    }

    public override string JobName
    {
        get { return m_Name; }
        set
        {
            // Null, empty or unchanged names return without a write; the check compares the raw
            // value, so a value that only matches after CreateValidName still causes an UPDATE.
            if (null == value || value.Length == 0 || value.Equals(m_Name))
                return;
            // The validated name is stored before the UPDATE runs and is bound as a parameter
            // rather than concatenated into the SQL.
            m_Name = DataChecker.CreateValidName(value);

            using (System.Data.Common.DbCommand sqlCmd = context.DbManager.Open(true))
            {
                sqlCmd.CommandText = "UPDATE " + LocalConstWords.Cylenix_job + " SET "
                + LocalConstWords.Cylenix_name + "=" + LocalConstWords.Cylenix_AtName
                + " WHERE " + LocalConstWords.Cylenix_id
                + "=" + m_job_number.ToString();
                sqlCmd.Parameters.Add(new SQLiteParameter(LocalConstWords.Cylenix_AtName, m_Name));
                sqlCmd.ExecuteNonQuery();
            }
            context.DbManager.Close();
        }
    }
    public override bool Deleted
    {
        get { return m_Deleted; }
        set
        {
            // Only a real change reaches the database; the flag is stored as 0 or 1 through
            // Convert.ToInt32.
            if (m_Deleted != value)
            {
                //this is used for efficiency reasons
                //instead of updating the object
                //the information will be set directly into the database

                m_Deleted = value;
                using (System.Data.Common.DbCommand sqlCmd = context.DbManager.Open(true))
                {
                    sqlCmd.CommandText = "UPDATE " + LocalConstWords.Cylenix_job + " SET "
                    + LocalConstWords.Cylenix_deleted + "=" + Convert.ToInt32(m_Deleted).ToString()
                    + " WHERE " + LocalConstWords.Cylenix_id
                    + "=" + m_job_number.ToString();
                    sqlCmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }
    /// <summary>
    /// Gets the number of stations in this job
    /// </summary>
    public override int StationCount
    {
        get
        {
            // The count is read once; later calls return the cached value even if station rows are
            // added or removed in the database.
            int slen = m_station_count;
            if (slen < 0)
            {
                this.ReadStationCount();
            }
            return m_station_count;
        }
    }

    public override Station GetStation(int index)
    {
        DbStation rtnStation = null;
        //if db id numbers are not loaded, load'm
        if (m_station_numbers == null)
            this.ReadStationNumbers();
        if (index < m_station_count)
        {
            rtnStation = DbStation.FindById(m_station_numbers[index], context);
        }//end if (index < staten)
        // A missing station, or one whose IsValid is false, is reported as null rather than
        // thrown.
        if (null == rtnStation || !rtnStation.IsValid)
            return null;
        return rtnStation;
    }//end GetStation

    /// <summary>
    /// Gets all stations of this job from the database
    /// </summary>
    public override List<Station> Stations
    {
        // Unlike GetStation, this queries the database on every call and ignores the cached ids
        // and count.
        get
        {
            List<Station> rtnList = new List<Station>();

            using (System.Data.Common.DbCommand sqlCmd = context.DbManager.Open(true))
            {
                sqlCmd.CommandText = "SELECT "
                    + DbStation.DbQueryOrder() + @" FROM " + LocalConstWords.Cylenix_station +
                    @" WHERE " + LocalConstWords.Cylenix_job_id + "=" + m_job_number.ToString() + @";";

                try
                {
                    using (DbDataReader sqlReader = sqlCmd.ExecuteReader())
                    {
                        while (sqlReader.Read())
                        {
                            rtnList.Add(DbStation.FromDataReader(sqlReader, context));
                        }
                    }//end using
                }
                catch (Exception)
                {
                    // Marks the transaction for rollback and closes before rethrowing; the
                    // enclosing using still disposes the command.
                    context.DbManager.RollBack = true;
                    context.DbManager.Close();
                    throw;
                }
            }
            context.DbManager.Close();

            return rtnList;
        }
    }

    public override int GetStationIndex(Station station)
    {
        // Only DbStation instances can be matched, by their Id against the cached ids; any other
        // Station gets -1.
        DbStation dbsttCast = station as DbStation;
        if (null != dbsttCast)
        {
            if (m_station_numbers == null)
                this.ReadStationNumbers();

            for (int i = 0; i < m_station_numbers.Length; i++)
            {
                // The matching position is the index GetStation accepts, so
                // GetStation(GetStationIndex(s)) loads the same row.
                if (m_station_numbers[i] == dbsttCast.Id)
                {
                    return i;
                }
            }//end for i
        }
        return -1;
    }
    /// <summary>
    /// Gets the number of scans in this job
    /// </summary>
    public override int ScanCount
    {
        get
        {
            // Same lazy rule as StationCount: -1 triggers one COUNT(*), after which the cached
            // value is returned.
            int slen = m_scan_count;
            if (slen < 0)
            {
                this.ReadScanCount();
            }

            return m_scan_count;
        }
    }

    public override Scan GetScan(int index)
    {
        StoredScan rtnScan = null;
        if (m_scan_numbers == null)
        {
            this.ReadScanNumbers();
        }
        if (index < m_scan_count)
        {
            // The scan is built from its row id; it is returned only if IsSaved reports it as
            // stored, otherwise null.
            rtnScan = new StoredScan(m_scan_numbers[index], context, m_get_station_rec);
            return rtnScan.IsSaved ? rtnScan : null;
        }
        return null;
    }

    public override List<Scan> Scans
    {
        get
        {
            List<Scan> rtnList = new List<Scan>();

            // ScanCount is cached after its first read, so the loop does not re-query; entries can
            // be null when GetScan finds no saved scan.
            for (int i = 0; i < this.ScanCount; i++)
            {
                rtnList.Add(GetScan(i));
            }
            return rtnList;
        }
    }

    public override RecMeasDataSource MeasDataSource
    {
        get { return m_record_type; }
        set
        {
            // An unchanged value causes no write; the enum is stored as its integer value.
            if (m_record_type != value)
            {
                m_record_type = value;
                using (System.Data.Common.DbCommand sqlCmd = context.DbManager.Open(true))
                {
                    sqlCmd.CommandText = "UPDATE " + m_table_name + " SET "
                        + LocalConstWords.Cylenix_job_type + "=" + Convert.ToInt32(m_record_type).ToString()
                    + @" WHERE " + LocalConstWords.Cylenix_id + "=" + m_job_number.ToString();
                    sqlCmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }//end if (m_record_type!=value)
        }//end set
    }

    /// <summary>
    /// Returns the timestamp of this job
    /// </summary>
    public override DateTime Timestamp
    {
        get { return m_timestamp; }
        set
        {
            bool tmstmpChanged = value != m_timestamp;

            if (tmstmpChanged)
            {
                //this is used for efficiency reasons
                //instead of updating the object
                //the information will be set directly into the database
                m_timestamp = value;
                using (System.Data.Common.DbCommand sqlCmd = context.DbManager.Open(true))
                {
                    // ToLongDB produces the integer form that LoadRecord and FromReader read back
                    // with GetInt64 and ConvertTimeStamp.
                    sqlCmd.CommandText = "UPDATE " + m_table_name + " SET "
                        + LocalConstWords.Cylenix_timestamp + "="
                        + TimestampConverter.ToLongDB(m_timestamp).ToString()
                    + @" WHERE " + LocalConstWords.Cylenix_id + "=" + m_job_number.ToString();
                    sqlCmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }//end if (tmstmp!=value)
        }//end set
    }

    /// <summary>
    /// Private; its setter writes to the database when the value changes, while SetJobState only
    /// sets the field.
    /// </summary>
    int JobState
    {
        get { return m_job_status; }
        set
        {
            int tempStt = value;
            int xstate = m_job_status;
            if (tempStt != xstate)
            {
                //this is used for efficiency reasons
                //instead of updating the object
                //the information will be set directly into the database
                m_job_status = value;
                using (System.Data.Common.DbCommand sqlCmd = context.DbManager.Open(true))
                {
                    sqlCmd.CommandText = "UPDATE " + m_table_name + " SET "
                    + LocalConstWords.Cylenix_job_state + "=" + m_job_status.ToString()
                    + @" WHERE " + LocalConstWords.Cylenix_id + "=" + m_job_number.ToString();
                    sqlCmd.ExecuteNonQuery();
                }
                context.DbManager.Close();
            }
        }
    }

    /// <summary>
    /// Sets the state field with no database write, for use while building an object from row
    /// values.
    /// </summary>
    void SetJobState(int jstt)
    {
        this.m_job_status = jstt;
    }

    /// <summary>
    /// Supplies the state a job gets in LoadRecord before the lookup; it is always 0.
    /// </summary>
    int GetPrimJobState()
    {
        return 0;
    }

    /// <summary>
    /// Example: baseData 5 (binary 101) with bitPosition 2 gives 5 &amp; 4 = 4, so true; with
    /// bitPosition 1 gives 5 &amp; 2 = 0, so false.
    /// </summary>
    bool GetBitValue(int baseData, int bitPosition)
    {
        return (baseData & (1 << bitPosition)) != 0;
    }

    /// <summary>
    /// Changes the caller's variable through ref; example: baseData 5 with bit 1 set gives 5 | 2 =
    /// 7, and clearing bit 0 gives 5 &amp; ~1 = 4.
    /// </summary>
    void SetBitValue(ref int baseData, bool bitState, int bitPosition)
    {
        if (bitState)
        {
            baseData |= 1 << bitPosition;
        }
        else
        {
            baseData &= ~(1 << bitPosition);
        }
    }
    #endregion
    #region METHODS

    /// <summary>
    /// Fills the fields from the arguments first. If a matching row exists, its values replace them
    /// and its station ids are read; otherwise those argument values are inserted as a new row.
    /// </summary>
    private void LoadRecord(string name, RecMeasDataSource dtSrc, DateTime tmStmp)
    {
        m_Name = DataChecker.CreateValidName(name);
        m_record_type = dtSrc;
        m_timestamp = tmStmp;
        m_job_status = GetPrimJobState();

        System.Data.Common.DbCommand sqlCmd = context.DbManager.Open(true);
        try
        {
            string mtx = " WHERE " + LocalConstWords.Cylenix_name + "=" + LocalConstWords.Cylenix_AtName;
            // Mixed matches jobs of any data source, so no source condition is added.
            if (RecMeasDataSource.Mixed != dtSrc)
            {
                mtx += @" AND " + LocalConstWords.Cylenix_job_type
                + "=" + Convert.ToInt32(m_record_type).ToString();
            }
            sqlCmd.CommandText = "SELECT " + LocalConstWords.Cylenix_id + "," + LocalConstWords.Cylenix_name + ","
                + LocalConstWords.Cylenix_job_type + "," + LocalConstWords.Cylenix_timestamp + ","
                + LocalConstWords.Cylenix_stn_count + "," + LocalConstWords.Cylenix_job_state + ","
                + LocalConstWords.Cylenix_deleted + " FROM " + GetTableName() + mtx;

            bool fonnd = false;
            sqlCmd.Parameters.Add(new SQLiteParameter(LocalConstWords.Cylenix_name, name));
            using (DbDataReader sqlReader = sqlCmd.ExecuteReader())
            {
                // Only the first matching row is used when several jobs share the name.
                if (sqlReader.Read())
                {
                    fonnd = true;
                    // Column indexes follow the SELECT list built above, so that list and these
                    // reads must change together.
                    m_job_number = sqlReader.GetInt32(0);
                    m_Name = sqlReader.GetString(1);
                    m_record_type = (RecMeasDataSource)Enum.ToObject(typeof(RecMeasDataSource), sqlReader.GetInt32(2));
                    m_timestamp = TimestampConverter.ConvertTimeStamp(sqlReader.GetInt64(3));
                    m_meas_data_source = sqlReader.GetInt32(4);
                    m_job_status=sqlReader.GetInt32(5);
                    m_Deleted = Convert.ToBoolean(sqlReader.GetInt32(6));
                }
            }
            if (!fonnd)
            {
                //if the job was not found add a new one to the database
                m_timestamp = DateTime.Now;
                // NULL for the id column lets SQLite assign the rowid; the values are positional,
                // so they must follow the table's column order.
                sqlCmd.CommandText = "INSERT INTO " + GetTableName() + " VALUES("
                + "NULL"
                + ",@name,"
                + Convert.ToInt32(m_record_type).ToString() + "," + TimestampConverter.ToLongDB(m_timestamp).ToString() + ","
                + Convert.ToInt32(this.m_meas_data_source).ToString()
                + "," + Convert.ToInt32(this.m_job_status).ToString()
                + "," + Convert.ToInt32(this.m_Deleted).ToString()
                + ")";
                sqlCmd.Parameters.Add(new SQLiteParameter(LocalConstWords.Cylenix_AtName, m_Name));
                sqlCmd.ExecuteNonQuery();
                // last_insert_rowid() is evaluated on the same connection right after the INSERT,
                // so it returns the id of the row just added.
                sqlCmd.CommandText = @" SELECT last_insert_rowid()";
                m_job_number = Convert.ToInt32(sqlCmd.ExecuteScalar());
            }//end if !found
            else
            {
                // Only an existing job can already have stations; a new one keeps a null array
                // until first use.
                this.ReadStationNumbers();
            }
        }
        finally
        {
            // Disposes the command at the end, matching the using blocks elsewhere, before the
            // connection is closed below.
            using (sqlCmd) { }
        }
        context.DbManager.Close();
    }

    private int ReadStationCount()
    {
        using (System.Data.Common.DbCommand sqlCmd = context.DbManager.Open(true))
        {
            // Counts the station rows whose job id column equals this job's id.
            sqlCmd.CommandText = "SELECT COUNT(*) FROM " + LocalConstWords.Cylenix_station
                + " WHERE " + LocalConstWords.Cylenix_job_id + "=" + m_job_number + ";";

            m_station_count = Convert.ToInt32(sqlCmd.ExecuteScalar());
        }
        context.DbManager.Close();

        return m_station_count;
    }

    private int ReadScanCount()
    {
        using (System.Data.Common.DbCommand sqlCmd = context.DbManager.Open(true))
        {
            sqlCmd.CommandText = "SELECT COUNT(*) FROM " + StoredScan.sm_ScanTable
                + " WHERE " + LocalConstWords.Cylenix_job_id + "=" + m_job_number + ";";

            m_scan_count = Convert.ToInt32(sqlCmd.ExecuteScalar());
        }
        context.DbManager.Close();

        return m_scan_count;
    }


    private void ReadStationNumbers()
    {
        // Clearing first means a zero count returns with a null array and does not keep ids from
        // an earlier read.
        m_station_numbers = null;
        this.ReadStationCount();

        if (m_station_count > 0)
        {
            m_station_numbers = new int[m_station_count];
        }
        else
        {
            return;
        }

        System.Data.Common.DbCommand sqlCmd = context.DbManager.Open(true);
        try
        {
            sqlCmd.CommandText = "SELECT " + LocalConstWords.Cylenix_id + " FROM "
                + LocalConstWords.Cylenix_station
                + " WHERE " + LocalConstWords.Cylenix_job_id + "=" + m_job_number + ";";

            using (DbDataReader sqlReader = sqlCmd.ExecuteReader())
            {
                // Stops at whichever ends first, the rows or the counted size; extra rows are
                // ignored, and if fewer rows arrive, the remaining slots stay 0.
                for (int i = 0; sqlReader.Read() && i < m_station_count; i++)
                {
                    m_station_numbers[i] = Convert.ToInt32(sqlReader[LocalConstWords.Cylenix_id]);
                }
            }//end using
        }
        finally
        {
            using (sqlCmd) { }
        }
        context.DbManager.Close();
    }


    private void ReadScanNumbers()
    {
        // Same pattern as ReadStationNumbers, applied to the scan table.
        m_scan_numbers = null;
        this.ReadScanCount();

        if (m_scan_count > 0)
        {
            m_scan_numbers = new int[m_scan_count];
        }
        else
        {
            return;
        }

        System.Data.Common.DbCommand sqlCmd = context.DbManager.Open(true);
        try
        {
            sqlCmd.CommandText = "SELECT " + LocalConstWords.Cylenix_id + " FROM " + StoredScan.sm_ScanTable
                + " WHERE " + LocalConstWords.Cylenix_job_id + "=" + m_job_number + ";";

            using (DbDataReader sqlReader = sqlCmd.ExecuteReader())
            {
                for (int i = 0; sqlReader.Read() && i < m_scan_count; i++)
                {
                    m_scan_numbers[i] = Convert.ToInt32(sqlReader[LocalConstWords.Cylenix_id]);
                }
            }//end using
        }
        finally
        {
            using (sqlCmd) { }
        }
        context.DbManager.Close();
    }


    #endregion
    public int DbId
    {
        get { return m_job_number; }
    }

    /// <summary>
    /// Only positive ids count as saved; the -1 set by ResetMemberVar marks a job not bound to a
    /// row.
    /// </summary>
    public bool IsSaved { get { return this.m_job_number > 0; } }

    public static string GetTableName()
    {
        return LocalConstWords.Cylenix_job;
    }

    /// <summary>
    /// Returns null when index is not positive or no row has that id; the column order matches what
    /// FromReader reads by position.
    /// </summary>
    public static MeasurementJob Find(int index, DatabaseContext dbCast, bool getSttRec)
    {
        MeasurementJob rtn = null;
        if (index > 0)
        {
            System.Data.Common.DbCommand sqlCmd = dbCast.DbManager.Open(true);
            try
            {
                sqlCmd.CommandText = @"SELECT "
                    + LocalConstWords.Cylenix_id + "," + LocalConstWords.Cylenix_name + ","
                    + LocalConstWords.Cylenix_job_type + "," + LocalConstWords.Cylenix_timestamp + ","
                    + LocalConstWords.Cylenix_stn_count + "," + LocalConstWords.Cylenix_job_state + ","
                    + LocalConstWords.Cylenix_deleted + @" FROM " + GetTableName() +
                    @" WHERE " + LocalConstWords.Cylenix_id + "=" + index.ToString();

                try
                {
                    using (DbDataReader sqlReader = sqlCmd.ExecuteReader())
                    {
                        if (sqlReader.Read())
                        {
                            rtn = FromReader(sqlReader, dbCast, getSttRec);
                        }//end if found
                    }
                }
                catch (Exception)
                {
                    // Rolls back and closes before rethrowing, so the later Close after finally is
                    // skipped on this path.
                    dbCast.DbManager.RollBack = true;
                    dbCast.DbManager.Close();
                    throw;
                }
            }
            finally
            {
                using (sqlCmd) { }
            }
            dbCast.DbManager.Close();
        }//end if index > 0
        return rtn;
    }//end Find(..)

    /// <summary>
    /// The reader must already be on a row; columns 0 to 6 are read by position. Column 4 goes to
    /// stationCount, which the constructor does not keep.
    /// </summary>
    public static MeasurementJob FromReader(DbDataReader sqlReader, DatabaseContext dbCast, bool getSttRec)
    {
        if (null != sqlReader)
        {
            return new MeasurementJob(sqlReader.GetInt32(0), sqlReader.GetString(1),
                (RecMeasDataSource)Enum.ToObject(typeof(RecMeasDataSource), sqlReader.GetInt32(2)),
                TimestampConverter.ConvertTimeStamp(sqlReader.GetInt64(3)),
                sqlReader.GetInt32(4), sqlReader.GetInt32(5), Convert.ToBoolean(sqlReader.GetInt32(6)), dbCast, getSttRec);
        }
        return null;
    }
}
