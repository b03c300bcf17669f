/// <summary>
/// SQL text of DbMeasureData and DbResultData. Most statements are fragments: the caller appends
/// an id, an id list or the deleted flag (1) and, where there is one, the closing fragment.
/// </summary>
internal static class DbSqlList
{
    #region measurement jobs

    // Standalone these read the jobs not flagged deleted; DbMeasureData appends the flag 1, which
    // makes the comparison "deleted = 01", i.e. the flagged jobs.
    public static string GetMeasJobCount() { return "SELECT COUNT(*) FROM " + LocalConstWords.Cylenix_job + " WHERE deleted = 0"; }
    public static string GetMeasJobCount2() { return "'"; }
    public static string GetMeasJobs() { return "SELECT id AS ID FROM " + LocalConstWords.Cylenix_job + " WHERE deleted = 0"; }
    public static string GetAllJobsId() { return "SELECT id FROM " + LocalConstWords.Cylenix_job; }
    public static string GetMeasJobIdPrefix() { return ""; }
    public static string GetMeasSetIds() { return "SELECT id FROM " + LocalConstWords.Cylenix_station + " WHERE job_id IN ("; }
    // DbLinePoint's INSERT writes the station id into its first column, named as its table.
    public static string GetDeleteLinePoint() { return "DELETE FROM " + DbLinePoint.GetTableName() + " WHERE " + DbLinePoint.GetTableName() + " IN ("; }
    public static string GetDeleteStationPoint() { return "DELETE FROM " + LocalConstWords.Cylenix_station + " WHERE job_id IN ("; }
    public static string GetDeleteStationJob() { return "DELETE FROM " + LocalConstWords.Cylenix_job + " WHERE deleted = "; }

    #endregion

    #region log data

    public static string GetLogJobs() { return "SELECT id FROM rec_log_job WHERE deleted = "; }
    public static string GetLogJobIdPrefix() { return ""; }
    public static string GetDeleteLogSensor() { return "DELETE FROM rec_log_sensor WHERE job_id IN ("; }
    public static string GetDeleteLogStation() { return "DELETE FROM rec_log_station WHERE job_id IN ("; }
    public static string GetDeleteLogTarget() { return "DELETE FROM rec_log_target WHERE job_id IN ("; }
    public static string GetDeleteLogBody() { return "DELETE FROM rec_log_body WHERE job_id IN ("; }
    public static string GetDeleteLogJob() { return "DELETE FROM rec_log_job WHERE deleted = "; }
    public static string GetDeleteLogMode() { return "DELETE FROM rec_log_mode WHERE deleted = "; }
    public static string GetDeleteLogSetting() { return "DELETE FROM rec_log_setting WHERE deleted = "; }

    #endregion

    #region flagged points

    public static string GetDeleteControlPoint() { return "DELETE FROM " + StringTable.pao(158129) + " WHERE deleted = "; }
    public static string GetDeleteTopoScan() { return "DELETE FROM " + StoredScan.sm_ScanTable + " WHERE deleted = "; }
    public static string GetDeleteTopoPoint() { return "DELETE FROM " + DbTopoPointRecord.GetTableName() + " WHERE Deleted = "; }
    public static string GetDeleteTopoPoint2() { return ";"; }
    public static string GetDeleteProfilePoint() { return "DELETE FROM " + CYLENIX_Object.C_TABLE_PROFILEMEASUREPOINT + " WHERE Deleted = "; }

    #endregion

    #region result lines

    public static string GetSelectResultLine() { return "SELECT id, name, sort, source FROM " + ResultLineFieldKeys.Table; }
    public static string GetOrderClause() { return " ORDER BY id"; }
    public static string GetResultLineCount() { return "SELECT COUNT(*) FROM " + ResultLineFieldKeys.Table; }
    public static string GetResultLineIds() { return "SELECT id AS ID FROM " + ResultLineFieldKeys.Table + " ORDER BY id"; }
    // The measure point copies a result line made (DbLinePoint.CreateCopy) carry its id in the
    // column DbLinePoint's INSERT writes the line id into.
    public static string GetDeleteMeasPoint10_1() { return "DELETE FROM " + DbLinePoint.GetTableName() + " WHERE NUM_ALIGN = "; }
    public static string GetDeleteResultLinePoint() { return "DELETE FROM ResultLinePoint WHERE ResultLine_Id = "; }
    public static string GetDeleteResultLineTopo() { return "DELETE FROM " + EtablesConstants.T_RESULT_LINE + " WHERE " + EtablesConstants.STR_LINE_ID + " = "; }
    public static string GetDeleteResultLineProf() { return "DELETE FROM " + ResMeasLineFieldKeys.Table + " WHERE " + ResMeasLineFieldKeys.ColumnResid + " = "; }
    public static string GetDeleteResultLine() { return "DELETE FROM " + ResultLineFieldKeys.Table + " WHERE id = "; }
    public static string GetDeleteMeasPoint10_3() { return ";"; }

    #endregion
}
