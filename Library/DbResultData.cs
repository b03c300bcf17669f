/*
 * Provides index-based access to computed result lines stored in the database. IDs are loaded
 * lazily: the first call to ResultLineCount, GetResultLine, GetResultLineIndex or DeleteResultLine
 * fills mResultTable. CreateResultLine and DeleteResultLine clear mResultTableExists, so the next
 * indexed access reloads the IDs. ResultLines bypasses the cache, reads full rows in one query,
 * and rethrows failures after setting RollBack. The point factories build objects bound to the
 * same database access.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using AlneLor;
using AlneLor.Data.CylenixRec;

class DbResultData : CylenixRecResultData
{
    private DatabaseContext mDbAccess;
    /// <summary>
    /// -1 until the first load; after that, the row count returned by the count query.
    /// </summary>
    private int mResultCount;
    private int[] mResultTable;
    /// <summary>
    /// Guards the lazy load; false means mResultTable must be reread before use.
    /// </summary>
    private bool mResultTableExists;
    private bool mOnlyExistTables;

    public DbResultData(bool onlyExistTables, DatabaseContext dbAccess)
    {
        mDbAccess = dbAccess;
        mOnlyExistTables = onlyExistTables;
        InitResultTable();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void InitResultTable()
    {
        mResultCount = -1;
        mResultTable = null;
        mResultTableExists = false;
    }
    /// <summary>
    /// 計算結果行データテーブルを取得します
    /// </summary>
    private void GetResultTable()
    {
        // The flag is set even when the load found no rows, so an empty table is not queried again
        // until something clears the flag.
        if (mResultTableExists == false)
        {
            GetResultLineIds();
            mResultTableExists = true;
        }
    }
    /// <summary>
    /// 計算結果行データ件数を取得します
    /// </summary>
    public override int ResultLineCount
    {
        get
        {
            GetResultTable();
            return mResultCount;
        }
    }
    /// <summary>
    /// 指定インデックスの計算結果行データを取得します。
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns>計算結果行データ</returns>
    public override ResultLine GetResultLine(int index)
    {
        GetResultTable();
        // When the count is 0, no index passes this check. A found line whose IsValid is false is
        // also reported as null.
        if (index < mResultCount)
        {
            DbResultLine resultLine = DbResultLine.Find(mResultTable[index], mOnlyExistTables, mDbAccess);
            if (resultLine.IsValid)
            {
                return resultLine;
            }
        }
        return null;
    }
    /// <summary>
    /// 計算結果行データをすべて取得します
    /// </summary>
    /// <returns>計算結果データ一覧</returns>
    public override List<ResultLine> ResultLines
    {
        get
        {
            List<ResultLine> resultLines = new List<ResultLine>();
            using (DbCommand dbCommand = mDbAccess.DbManager.Open(true))
            {
                // The query text joins the select, the result-line filter and an ordering clause.
                dbCommand.CommandText = (DbSqlList.GetSelectResultLine() + DbResultLine.SelectWhere() + DbSqlList.GetOrderClause());
                try
                {
                    using (DbDataReader dr = dbCommand.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            resultLines.Add(DbResultLine.CreateInstance(dr, mOnlyExistTables, mDbAccess));
                        }
                    }
                }
                catch (Exception)
                {
                    // On failure, RollBack is set and the connection is closed here, because the
                    // Close after the using block is skipped once the exception is rethrown.
                    mDbAccess.DbManager.RollBack = true;
                    mDbAccess.DbManager.Close();
                    throw;
                }
            }
            mDbAccess.DbManager.Close();
            return resultLines;
        }
    }
    /// <summary>
    /// 指定した計算結果行データのインデックスを取得します。
    /// </summary>
    /// <param name="resultLine">検索する計算結果行データ</param>
    /// <returns>インデックス（見つからなかった場合は-1）</returns>
    public override int GetResultLineIndex(ResultLine resultLine)
    {
        GetResultTable();
        DbResultLine dbResultLine = resultLine as DbResultLine;
        // mResultTable is null when there are no result lines, so every lookup then returns -1.
        if ((dbResultLine != null) && (mResultTable != null))
        {
            for (int i = 0; i < mResultTable.Length; i++)
            {
                if (mResultTable[i] == dbResultLine.Id)
                {
                    return i;
                }
            }
        }
        return -1;
    }
    /// <summary>
    /// 単一計算結果行データを生成します
    /// </summary>
    /// <param name="name">計算結果行データ名</param>
    /// <param name="dataSource">ソースデータ種別</param>
    /// <returns>単一計算結果行データ</returns>
    public override ResultLine CreateResultLine(string name, RecMeasDataSource dataSource)
    {
        // The cached ID list is marked stale before the new line is initialised, so the next
        // indexed access reloads it.
        mResultTableExists = false;
        DbResultLine result = new DbResultLine(mOnlyExistTables, mDbAccess);
        result.Init(name, dataSource, false);
        return result;
    }
    /// <summary>
    /// 計算結果水準測量計測点データを生成します
    /// </summary>
    /// <returns>計算結果水準測量計測点データ</returns>
    public override ResultLinePoint CreateResultLinePoint()
    {
        return new StoredLinePoint(mOnlyExistTables, mDbAccess);
    }
    /// <summary>
    /// 計算結果観測点データを生成します
    /// </summary>
    /// <returns>計算結果観測点データ</returns>
    public override ResultLineTopoPoint CreateResultLineTopoPoint()
    {
        return new StoredTopoPoint(mDbAccess);
    }
    /// <summary>
    /// 指定された計算結果行データを削除します
    /// </summary>
    /// <param name="index">削除する計算結果行データのインデックス</param>
    /// <returns>削除が成功した場合はtrue</returns>
    public override bool DeleteResultLine(int index)
    {
        GetResultTable();
        using (DbCommand dbCommand = mDbAccess.DbManager.Open(true))
        {
            // Child point, topo and profile rows are deleted before the result line row itself.
            // The index is used directly against the table loaded above, so it must be in range.
            dbCommand.CommandText = DbSqlList.GetDeleteMeasPoint10_1() + mResultTable[index].ToString() + DbSqlList.GetDeleteMeasPoint10_3();
            dbCommand.ExecuteNonQuery();
            dbCommand.CommandText = DbSqlList.GetDeleteResultLinePoint() + mResultTable[index].ToString() + DbSqlList.GetDeleteMeasPoint10_3();
            dbCommand.ExecuteNonQuery();
            dbCommand.CommandText = DbSqlList.GetDeleteResultLineTopo() + mResultTable[index].ToString() + DbSqlList.GetDeleteMeasPoint10_3();
            dbCommand.ExecuteNonQuery();
            dbCommand.CommandText = DbSqlList.GetDeleteResultLineProf() + mResultTable[index].ToString() + DbSqlList.GetDeleteMeasPoint10_3();
            dbCommand.ExecuteNonQuery();
            dbCommand.CommandText = DbSqlList.GetDeleteResultLine() + mResultTable[index].ToString() + DbSqlList.GetDeleteMeasPoint10_3();
            dbCommand.ExecuteNonQuery();
        }
        mDbAccess.DbManager.Close();
        // The cache is marked stale, so positions shift on the next load. For example, deleting
        // index 1 of IDs {4, 7, 9} leaves {4, 9}.
        mResultTableExists = false;
        return true;
    }
    /// <summary>
    /// 計算結果行データ数を取得します
    /// </summary>
    private int GetResultLineCount()
    {
        using (DbCommand dbCommand = mDbAccess.DbManager.Open(true))
        {
            dbCommand.CommandText = DbSqlList.GetResultLineCount();
            // The count is stored in mResultCount as a side effect; GetResultLineIds reads the
            // field, not the return value.
            mResultCount = Convert.ToInt32(dbCommand.ExecuteScalar());
        }
        mDbAccess.DbManager.Close();
        return mResultCount;
    }
    /// <summary>
    /// 計算結果行データId一覧を取得します
    /// </summary>
    private void GetResultLineIds()
    {
        mResultTable = null;
        GetResultLineCount();
        if (mResultCount > 0)
        {
            mResultTable = new int[mResultCount];
            using (DbCommand dbCommand = mDbAccess.DbManager.Open(true))
            {
                dbCommand.CommandText = DbSqlList.GetResultLineIds();
                using (DbDataReader dr = dbCommand.ExecuteReader())
                {
                    // At most mResultCount IDs are read, in the order the ID query returns them;
                    // that order is the order the indexes refer to.
                    for (int i = 0; (dr.Read() && (i < mResultCount)); i++)
                    {
                        mResultTable[i] = Convert.ToInt32(dr["ID"]);
                    }
                }
            }
            mDbAccess.DbManager.Close();
        }
    }
}
