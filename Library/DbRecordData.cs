/*
 * Combines a DbMeasureData and a DbResultData that share one DatabaseContext into a single
 * CylenixRecData, and resolves stations and their jobs from the database. The constructor builds
 * both parts at once, so passing createTables as true purges flagged measurement data. GetStation
 * keeps the last station it loaded and reuses it while the requested ID matches.
 */
using AlneLor.Data.CylenixRec;
using AlneLor.Data.CylenixRec.Ado;

class DbRecordData : CylenixRecData
{
    private DbMeasureData mMeasureData;
    private DbResultData mResultData;
    private DatabaseContext mDbAccess;
    /// <summary>
    /// Forwarded to the DbMeasureData constructor, where true triggers a data purge.
    /// </summary>
    private bool mCreateTables;
    private bool mOnlyExistTables;
    /// <summary>
    /// Last station returned by GetStation; it is reused while the next request carries the same
    /// ID.
    /// </summary>
    private DbStation mDbStation;

    /// <summary>
    /// DbRecordData のインスタンスを初期化します。
    /// </summary>
    /// <param name="dbAccess">ＧＥＯ－ＲｅＣ用のＳＱＬＩｔｅデータベースアクセスクラス</param>
    public DbRecordData(DatabaseContext dbAccess)
        : this(true, true, dbAccess)
    {
    }

    /// <summary>
    /// DbRecordData のインスタンスを初期化します。
    /// </summary>
    /// <param name="createTables">GEO-RecDBログ用テーブル群作成の有無</param>
    /// <param name="onlyExistTables">最終データ用テーブル（Staion,Job,MeasData）作成の有無</param>
    /// <param name="dbAccess">ＧＥＯ－ＲｅＣ用のＳＱＬＩｔｅデータベースアクセスクラス</param>
    public DbRecordData(bool createTables, bool onlyExistTables, DatabaseContext dbAccess)
    {
        mDbAccess = dbAccess;
        mDbStation = null;
        mCreateTables = createTables;
        mOnlyExistTables = onlyExistTables;

        mMeasureData = new DbMeasureData(mCreateTables, onlyExistTables, mDbAccess);
        mResultData = new DbResultData(onlyExistTables, mDbAccess);
    }
    /// <summary>
    /// 計測データに関連するデータベースアクセスを取得します。
    /// </summary>
    public override CylenixRecMeasureData MeasureData
    {
        get { return mMeasureData; }
    }
    /// <summary>
    /// 計算結果に関連するデータベースアクセスを取得します。
    /// </summary>
    public override CylenixRecResultData ResultData
    {
        get { return mResultData; }
    }

    /// <summary>
    /// 測点データを取得します。
    /// </summary>
    /// <param name="obj">測点を示すオブジェクトへの参照</param>
    /// <returns>測点データ</returns>
    /// <remarks>
    /// <para>
    /// 最新の測点データを取得します。
    /// </para>
    /// </remarks>
    public override Station GetStation(object obj)
    {
        IPointWeight station = obj as IPointWeight;
        if (station != null)
        {
            // The object's Weight is used as the station ID. A request with Weight 12, when the
            // cached station has Id 12, returns the cached instance without a query; Weight 13
            // loads a new one. Objects that are not IPointWeight return null.
            if ((mDbStation == null) || (mDbStation.Id != station.Weight))
            {
                mDbStation = DbStation.FindById(station.Weight, mDbAccess);
            }
            return mDbStation;
        }
        return null;
    }
    /// <summary>
    /// ジョブデータを取得します。
    /// </summary>
    /// <param name="station">ジョブデータを取得する測点データ</param>
    /// <returns>ジョブデータ</returns>
    public override Job GetJob(Station station)
    {
        // Only stations implementing IJobIdentity can be resolved. The job is looked up by JobId
        // on every call, with no caching.
        IJobIdentity jobIdentity = station as IJobIdentity;
        if (jobIdentity != null)
        {
            return MeasurementJob.Find(jobIdentity.JobId, mDbAccess, mOnlyExistTables);
        }
        return null;
    }
}
