/// <summary>
/// The table of the Tuc records and the column of their run id, as SqliteTuc.TucRecords reads them
/// ("FROM [change] t1 WHERE t1.category = id").
/// </summary>
internal partial class TrackSectionRecord
{
  private const string TableName = "[change]";
  private const string RunIdName = "category";
}
