/// <summary>
/// Names the point table and its columns as constants. "i", "n" and "p" repeat names used in the
/// job table, so qualify them by table when joining.
/// </summary>
class PointColumns
{
    public const string PointTableName = "mon_pnt";
    public const string PointIndex = "i";
    public const string PointKey = "j";
    public const string PointName = "n";
    public const string CodeColumn = "cd";
    public const string CodeDate = "cdt";
    public const string EntryAddress = "ea";
    public const string NumberColumn = "no";
    public const string ElementName = "el";
    public const string PointType = "pt";
    public const string PointPath = "p";
}
