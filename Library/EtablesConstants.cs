/// <summary>
/// Table and column names of the result-line topo points (StoredTopoPoint).
/// </summary>
internal static class EtablesConstants
{
    /// <summary>
    /// Table of the result-line topo points; every STR_ constant below names one of its columns,
    /// and the column text is the constant's value, not its name: STR_NAME is line_name and
    /// STR_GLEB_CHAINAGE is glob_chainage.
    /// </summary>
    public const string T_RESULT_LINE = "result_line";
    public const string STR_LINE_ID = "line_id";
    public const string STR_POINT_NAME = "point_name";
    public const string STR_CODE = "code";
    public const string STR_NAME = "line_name";
    public const string STR_CHAINAGE = "chainage";
    public const string STR_GLEB_CHAINAGE = "glob_chainage";
    public const string STR_EAST = "east";
    public const string STR_NORTH = "north";
    public const string STR_ELEVATION = "elevation";
    public const string STR_DL = "delta_l";
    public const string STR_DH = "delta_h";
    public const string STR_TIMESTAMP = "timestamp";
    public const string STR_POINT_COUNT = "point_count";
}
