/// <summary>
/// Names the job table and its columns as compile-time constants so SQL text and reader code spell
/// them the same way. Several values, such as "i", "n" and "p", recur in PointColumns and
/// TransactionColumns and are distinct only within one table. Const strings are copied into callers
/// at compile time, so changing one requires recompiling every assembly that uses it. A column in
/// an existing database keeps its old name unless it is renamed.
/// </summary>
class JobColumns
{
    public const string JobTableName = "mon_job";
    public const string JobIndex = "i";
    public const string JobName = "n";
    public const string RunAt = "ra";
    public const string StartTime = "st";
    public const string EndTime = "end";
    public const string Calculation = "calc";
    public const string ReferenceId = "refid";
    public const string PointId = "ptid";
    public const string ApplicationPointId = "apid";
    public const string Comment = "cmt";
    public const string TqMinimum = "tqm";
    public const string TqMaximum = "tqx";
    public const string ThMinimum = "thm";
    public const string TxHeight = "txh";
    public const string TcMinimum = "tcm";
    public const string TcMaximum = "tcx";
    public const string TgMinimum = "tgm";
    public const string TgMaximum = "tgx";
    public const string WqMinimum = "wqm";
    public const string WqMaximum = "wqx";
    public const string WhMinimum = "whm";
    public const string WxHeight = "wxh";
    public const string WcMinimum = "wcm";
    public const string WcMaximum = "wcx";
    public const string WgMinimum = "wgm";
    public const string WgMaximum = "wgx";
    public const string RqMinimum = "rqm";
    public const string RqMaximum = "rqx";
    public const string RhMinimum = "rhm";
    public const string RxHeight = "rxh";
    public const string RcMinimum = "rcm";
    public const string RcMaximum = "rcx";
    public const string RgMinimum = "rgm";
    public const string RgMaximum = "rgx";
    public const string HprName = "hpr";
    public const string HtrName = "htr";
    public const string HseName = "hse";
    public const string PositionValue = "p";
}
