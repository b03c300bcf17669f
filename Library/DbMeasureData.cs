/*
 * Exposes measurement jobs stored in the database through the CylenixRecMeasureData API, and
 * builds database-backed station, point, scan and alignment objects. The constructor can purge
 * flagged data first, then loads a cached array of job IDs. GetJob(int), Jobs and GetJobIndex all
 * read from that array. Each query opens a command through mDbAccess.DbManager with Open(true) and
 * calls Close afterwards. The deletion steps set RollBack on failure instead of throwing.
 * CreateJob and DeleteData reload the ID array, so positions stay in step with the job table.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Ado;

class DbMeasureData : CylenixRecMeasureData
{
    /// <summary>
    /// Shared database access handed to every job, station and point object this class creates, and
    /// used for all of its own queries.
    /// </summary>
    private DatabaseContext mDbAccess;
    /// <summary>
    /// Passed unchanged to MeasurementJob, StoredScan and StoredMeasurePoint2; what it changes is
    /// decided inside those types.
    /// </summary>
    private bool mOnlyExistTables;
    /// <summary>
    /// ジョブＩＤテーブル
    /// </summary>
    protected int[] jobIds;
    /// <summary>
    /// ジョブ総数
    /// </summary>
    protected int jobCount;

    #region インスタンス制御
    public DbMeasureData(DatabaseContext dbAccess)
        : this(true, true, dbAccess)
    {
    }

    /// <summary>
    /// When createTables is true, flagged data is purged first. DeleteData already reloads the ID
    /// table, so InitJobTable runs again right after it. The one-argument constructor passes true
    /// for both flags, so it always purges.
    /// </summary>
    public DbMeasureData(bool createTables, bool onlyExistTables, DatabaseContext dbAccess)
    {
        mDbAccess = dbAccess;
        mOnlyExistTables = onlyExistTables;
        if (createTables == true)
        {
            DeleteData();
        }
        InitJobTable();
    }
    #endregion

    #region プロパティ
    /// <summary>
    /// 保持しているジョブの総数を取得します。
    /// </summary>
    public override int JobCount
    {
        get
        {
            // A negative stored count triggers a fresh count query. The getter then returns the
            // field that GetJobCount updated, not the local copy taken before the call.
            int result = jobCount;
            if (result < 0)
            {
                GetJobCount();
            }
            return jobCount;
        }
    }
    #endregion

    #region メソッド
    /// <summary>
    /// 指定インデックスのジョブを取得します。
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns>ジョブデータ</returns>
    /// <remarks>
    /// <para>
    /// 保持しているジョブは、ジョブＩＤでソートされていることが条件です
    /// </para>
    /// <para>
    /// GetJobIndex()の返値を使用すると良いでしょう
    /// </para>
    /// </remarks>
    public override Job GetJob(int index)
    {
        // The index is checked only against the cached count. jobIds is sized from that same
        // count, so any index below jobCount addresses an allocated slot; slots the reader did not
        // fill keep the default 0.
        if (index < jobCount)
        {
            return MeasurementJob.Find(jobIds[index], mDbAccess, mOnlyExistTables);
        }
        else
        {
            return null;
        }
    }
    public override List<Job> Jobs
    {
        get
        {
            List<Job> jobs = new List<Job>();
            // Each entry is looked up separately through GetJob, so this issues one Find per
            // cached job ID, in the order of the ID table.
            for (int i = 0; i < jobCount; i++)
            {
                jobs.Add(GetJob(i));
            }
            return jobs;
        }
    }

    /// <summary>
    /// 指定されたジョブのインデックスを取得します。
    /// </summary>
    /// <param name="job">検索するジョブデータ</param>
    /// <returns>インデックス。見つからなかった場合は-1</returns>
    /// <remarks>
    /// <para>
    /// 全ジョブIDを読み込むため、ジョブ数が多いと、遅くなります
    /// </para>
    /// </remarks>
    public override int GetJobIndex(Job job)
    {
        // Only MeasurementJob instances can be matched, because the comparison uses their DbId;
        // any other Job type, or null, yields -1.
        MeasurementJob measurementJob = job as MeasurementJob;
        if (measurementJob != null)
        {
            // The table is rebuilt when absent. It is still null after a rebuild when the job
            // count is 0, which the second null check guards.
            if (jobIds == null)
            {
                InitJobTable();
            }
            if (jobIds != null)
            {
                // Linear scan: the position in jobIds is the index that GetJob(int) expects. For
                // example, IDs {4, 7, 9} and DbId 7 give 1.
                for (int i = 0; i < jobIds.Length; i++)
                {
                    if (jobIds[i] == measurementJob.DbId)
                    {
                        return i;
                    }
                }
            }
        }
        return -1;
    }

    private int GetJobCount()
    {
        // A DBNull result and any query failure both leave jobCount at 0, so callers see no jobs
        // instead of an exception. Close runs after the using block has disposed the command.
        using (DbCommand dbCommand = mDbAccess.DbManager.Open(true))
        {
            dbCommand.CommandText = DbSqlList.GetMeasJobCount();
            try
            {
                object result = dbCommand.ExecuteScalar();
                jobCount = ((result is DBNull) ? 0 : Convert.ToInt32(result));
            }
            catch
            {
                jobCount = 0;
            }
        }
        mDbAccess.DbManager.Close();
        return jobCount;
    }
    /// <summary>
    /// Clears the table and recounts, then reads at most jobCount values from the ID column, in the
    /// order the job query returns them. The count and the reader come from separate queries, so
    /// rows beyond the count are ignored.
    /// </summary>
    private void InitJobTable()
    {
        jobIds = null;
        GetJobCount();
        if (jobCount > 0)
        {
            jobIds = new int[jobCount];
            using (DbCommand dbCommand = mDbAccess.DbManager.Open(true))
            {
                dbCommand.CommandText = DbSqlList.GetMeasJobs();
                using (DbDataReader dr = dbCommand.ExecuteReader())
                {
                    for (int i = 0; (dr.Read() && (i < jobCount)); i++)
                    {
                        jobIds[i] = Convert.ToInt32(dr["ID"]);
                    }
                }
            }
            mDbAccess.DbManager.Close();
        }
    }
    #endregion

    #region 各データ種別生成処理
    /// <summary>
    /// ジョブデータを新規生成します。
    /// </summary>
    /// <param name="jobName">ジョブ名称</param>
    /// <param name="dataSource">ソースデータ種別</param>
    /// <returns>ジョブデータ</returns>
    public override Job CreateJob(string jobName, RecMeasDataSource dataSource)
    {
        // The ID cache is reloaded after Init, so later index lookups reflect the table as it
        // stands once the new job is set up.
        MeasurementJob measData = new MeasurementJob(mDbAccess, mOnlyExistTables);
        measData.Init(jobName, dataSource);
        InitJobTable();
        return measData;
    }
    /// <summary>
    /// 測点データを新規生成します。
    /// </summary>
    /// <returns>測点データ</returns>
    public override Station CreateStation()
    {
        // These factories only construct objects bound to mDbAccess; none of them touches the
        // job-ID cache.
        return new DbStation(mDbAccess);
    }
    /// <summary>
    /// 水準測量計測点を新規生成します。
    /// </summary>
    /// <returns>水準測量計測点データ</returns>
    public override LineMeasurePoint CreateLineMeasurePoint()
    {
        return new DbLinePoint(mDbAccess);
    }
    /// <summary>
    /// 観測点を新規生成します。
    /// </summary>
    /// <returns>観測点データ</returns>
    public override TopoMeasurePoint CreateTopoMeasurePoint()
    {
        return new DbTopoPointRecord(mDbAccess);
    }
    /// <summary>
    /// センサー計測点を新規生成します。
    /// </summary>
    /// <returns>センサー計測点データ</returns>
    public override SensorMeasurePoint CreateSensorMeasurePoint()
    {
        return new DbSensorMeasurePoint(mDbAccess);
    }
    /// <summary>
    /// 制御点を新規生成します。
    /// </summary>
    /// <returns>制御点データ</returns>
    public override ControlMeasurePoint CreateControlMeasurePoint()
    {
        return new DbControlMeasurePoint(mDbAccess);
    }
    /// <summary>
    /// 心合わせ計測データを新規生成します。
    /// </summary>
    /// <returns>心合わせ計測データ</returns>
    public override Alignment CreateAlignment()
    {
        return new AlignmentRecord(mDbAccess);
    }
    /// <summary>
    /// スキャン点群データを新規生成します。
    /// </summary>
    /// <returns>スキャン点群データ</returns>
    public override Scan CreateScan()
    {
        // Scans and profile points also receive mOnlyExistTables, unlike the other point
        // factories.
        return new StoredScan(mDbAccess, mOnlyExistTables);
    }
    /// <summary>
    /// スキャン計測点点群データを新規生成します。
    /// </summary>
    /// <returns>スキャン点群計測データ</returns>
    public override ScanPoint CreateScanPoint()
    {
        return new ScanPointRecord(mDbAccess);
    }
    /// <summary>
    /// 面管理計測点を新規生成します。
    /// </summary>
    /// <returns>面管理計測点データ</returns>
    public override ProfileMeasurePoint CreateProfileMeasurePoint()
    {
        return new StoredMeasurePoint2(mDbAccess, mOnlyExistTables);
    }
    #endregion

    #region データベース制御
    /// <summary>
    /// Runs the three purge steps, each with its own command and its own Close, then reloads the
    /// job-ID cache because jobs may have been removed. A failing step sets RollBack and is
    /// swallowed, so the later steps still run.
    /// </summary>
    public override void DeleteData()
    {
        DeleteMeasurePointData();
        DeleteLogData();
        DeleteFlaggedData();
        InitJobTable();
    }
    /// <summary>
    /// 計測系のデータを削除します。
    /// </summary>
    private void DeleteMeasurePointData()
    {
        using (DbCommand dbCommand = mDbAccess.DbManager.Open(true))
        {
            // Convert.ToInt32(true) is 1, so the job query text ends with the literal 1 appended
            // to it.
            dbCommand.CommandText = (DbSqlList.GetMeasJobs() + Convert.ToInt32(true).ToString());
            try
            {
                // The reader is drained into a list and disposed before the same command is reused
                // for the next statement.
                List<int> jobIdTable = new List<int>();
                using (DbDataReader dr = dbCommand.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        jobIdTable.Add(dr.GetInt32(0));
                    }
                }
                String jobIds = "";
                bool isFirstCount;
                bool isFirst;

                // isFirstCount stays true only when no job ID was read. In that case every delete
                // that depends on job IDs is skipped.
                isFirstCount = true;
                foreach (int jobId in jobIdTable)
                {
                    if (isFirstCount == false)
                    {
                        jobIds = jobIds + ",";
                    }
                    jobIds = jobIds + "'" + jobId.ToString();
                    isFirstCount = false;
                }

                if (isFirstCount == false)
                {
                    // Measurement set IDs are collected for the listed jobs. Line points are
                    // deleted by set ID only when at least one set was found, while station points
                    // are deleted by job ID in either case.
                    dbCommand.CommandText = DbSqlList.GetMeasSetIds() + jobIds;
                    List<int> measSetIdTable = new List<int>();
                    using (DbDataReader dr = dbCommand.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            measSetIdTable.Add(dr.GetInt32(0));
                        }
                    }
                    String setIds = "";

                    isFirst = true;
                    foreach (int measSetId in measSetIdTable)
                    {
                        if (isFirst == false)
                        {
                            setIds = setIds + ",";
                        }
                        setIds = setIds + "'" + measSetId.ToString();
                        isFirst = false;
                    }

                    if (isFirst == false)
                    {
                        dbCommand.CommandText = DbSqlList.GetDeleteLinePoint() + setIds;
                        dbCommand.ExecuteNonQuery();
                    }

                    dbCommand.CommandText = DbSqlList.GetDeleteStationPoint() + jobIds;
                    dbCommand.ExecuteNonQuery();
                }

                // The final station-job delete runs whether or not any job IDs were found.
                dbCommand.CommandText = DbSqlList.GetDeleteStationJob() + Convert.ToInt32(true).ToString();
                dbCommand.ExecuteNonQuery();
            }
            catch (Exception)
            {
                // Any failure marks the shared manager for rollback instead of throwing. Close is
                // still called after the using block.
                mDbAccess.DbManager.RollBack = true;
            }
        }
        mDbAccess.DbManager.Close();
    }

    /// <summary>
    /// ログデータを削除します。
    /// </summary>
    private void DeleteLogData()
    {
        // Collects log job IDs, each preceded by GetLogJobIdPrefix. Sensor, station, target and
        // body log rows are deleted for them only when at least one was found.
        using (DbCommand dbCommand = mDbAccess.DbManager.Open(true))
        {
            dbCommand.CommandText = DbSqlList.GetLogJobs() + Convert.ToInt32(true).ToString();
            try
            {
                String jobIds = "";
                bool isFirst = true;
                using (DbDataReader dr = dbCommand.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        if (isFirst == false)
                        {
                            jobIds += ",";
                        }
                        jobIds = jobIds + DbSqlList.GetLogJobIdPrefix() + dr.GetInt32(0).ToString();
                        isFirst = false;
                    }
                }
                if (isFirst == false)
                {
                    dbCommand.CommandText = DbSqlList.GetDeleteLogSensor() + jobIds;
                    dbCommand.ExecuteNonQuery();
                    dbCommand.CommandText = DbSqlList.GetDeleteLogSensor() + jobIds;
                    dbCommand.ExecuteNonQuery();
                    dbCommand.CommandText = DbSqlList.GetDeleteLogStation() + jobIds;
                    dbCommand.ExecuteNonQuery();
                    dbCommand.CommandText = DbSqlList.GetDeleteLogTarget() + jobIds;
                    dbCommand.ExecuteNonQuery();
                    dbCommand.CommandText = DbSqlList.GetDeleteLogBody() + jobIds;
                    dbCommand.ExecuteNonQuery();
                }

                jobIds = "";
                // Every entry of this second list starts with a comma, so the list can follow the
                // literal 1 appended to the log-job delete. With job IDs 2 and 8 the text becomes
                // GetDeleteLogJob() + "1," + prefix + "2," + prefix + "8". With no jobs, only the
                // 1 is appended.
                dbCommand.CommandText = DbSqlList.GetAllJobsId();
                using (DbDataReader dr = dbCommand.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        jobIds += ",";
                        jobIds = jobIds + DbSqlList.GetMeasJobIdPrefix() + dr.GetInt32(0).ToString();
                    }
                }
                dbCommand.CommandText = DbSqlList.GetDeleteLogJob() + Convert.ToInt32(true).ToString() + jobIds;
                dbCommand.ExecuteNonQuery();

                // The log-mode delete is unconditional, like the log-job delete before it.
                dbCommand.CommandText = DbSqlList.GetDeleteLogMode() + Convert.ToInt32(true).ToString();
                dbCommand.ExecuteNonQuery();
            }
            catch (Exception)
            {
                mDbAccess.DbManager.RollBack = true;
            }
        }
        mDbAccess.DbManager.Close();
    }

    /// <summary>
    /// Runs five flag-based deletes in a fixed order on one command; the topo point statement is
    /// split around the flag value 1. A failure skips the remaining statements and sets RollBack.
    /// </summary>
    private void DeleteFlaggedData()
    {
        using (DbCommand dbCommand = mDbAccess.DbManager.Open(true))
        {
            try
            {
                dbCommand.CommandText = DbSqlList.GetDeleteControlPoint() + Convert.ToInt32(true).ToString();
                dbCommand.ExecuteNonQuery();
                dbCommand.CommandText = DbSqlList.GetDeleteTopoScan() + Convert.ToInt32(true).ToString();
                dbCommand.ExecuteNonQuery();
                dbCommand.CommandText = DbSqlList.GetDeleteTopoPoint() + Convert.ToInt32(true).ToString() + DbSqlList.GetDeleteTopoPoint2();
                dbCommand.ExecuteNonQuery();
                dbCommand.CommandText = DbSqlList.GetDeleteProfilePoint() + Convert.ToInt32(true).ToString();
                dbCommand.ExecuteNonQuery();
                dbCommand.CommandText = DbSqlList.GetDeleteLogSetting() + Convert.ToInt32(true).ToString();
                dbCommand.ExecuteNonQuery();
            }
            catch (Exception)
            {
                mDbAccess.DbManager.RollBack = true;
            }
        }
        mDbAccess.DbManager.Close();
    }

    #endregion

    #region 特定データ取得
    /// <summary>
    /// 指定したジョブが存在するか否かを調べます。
    /// </summary>
    /// <param name="jobName">ジョブ名称</param>
    /// <returns>存在する場合はtrue、存在しない場合はfalse</returns>
    public override bool JobExists(string jobName)
    {
        int recordNum;
        using (DbCommand dbCommand = mDbAccess.DbManager.Open(true))
        {
            // Null is treated as an empty name and single quotes are doubled, so a'b becomes a''b
            // inside the quoted literal. Unlike GetJobCount, a query failure here propagates to
            // the caller.
            dbCommand.CommandText = (DbSqlList.GetMeasJobCount() + " AND name = '" + (jobName ?? "").Replace("'", "''") + DbSqlList.GetMeasJobCount2());
            object executeResult = dbCommand.ExecuteScalar();
            recordNum = ((executeResult is DBNull) ? 0 : Convert.ToInt32(executeResult));
        }
        mDbAccess.DbManager.Close();
        return ((recordNum > 0) ? true : false);
    }
    /// <summary>
    /// 指定したジョブが存在する場合、そのデータを取得します。
    /// </summary>
    /// <param name="jobName">ジョブ名称</param>
    /// <returns>ジョブ　取得できなかった場合はnull</returns>
    public override Job GetJob(string jobName)
    {
        // Existence is checked first: an unknown name yields null and no MeasurementJob is built.
        // The job-ID cache is left unchanged.
        if (JobExists(jobName) == true)
        {
            MeasurementJob measData = new MeasurementJob(mDbAccess, mOnlyExistTables);
            // The looked-up job is loaded by name, whatever its source.
            measData.Init(jobName, RecMeasDataSource.Mixed);
            return measData;
        }
        else
        {
            return null;
        }
    }
    #endregion
}
