/// <summary>
/// Table and column names of the Rec job table, and the station table and job-id column it shares
/// with DbStation.
/// </summary>
internal static class LocalConstWords
{
    public const string Cylenix_job = "rec_job";
    public const string Cylenix_station = "rec_station";
    public const string Cylenix_id = "id";
    public const string Cylenix_name = "name";
    public const string Cylenix_AtName = "@name";
    public const string Cylenix_job_type = "job_type";
    public const string Cylenix_timestamp = AlneLor.Conversions.TimestampConverter.ColumnName;
    public const string Cylenix_stn_count = "stn_count";
    public const string Cylenix_job_state = "job_state";
    public const string Cylenix_deleted = "deleted";
    public const string Cylenix_job_id = "job_id";
}
