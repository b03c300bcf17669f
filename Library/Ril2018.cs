/// <summary>
/// Holds two classes whose Table texts, "qrtms" and "qrtmsr", differ by a trailing r.
/// PointFieldKeys uses the same pattern within a single class, but here each table has its own
/// column list. Both classes declare Id "id". Every other value is one or two lowercase letters,
/// except trid, which only TrackIdFieldKeys declares.
/// </summary>
internal static class TrackFieldKeys
{
	public const string Table = "qrtms";
	public const string Id = "id";
	public const string ColumnA = "a";
	public const string ColumnB = "b";
	public const string ColumnTr = "tr";
	public const string ColumnC = "c";
	public const string ColumnE = "e";
	public const string ColumnF = "f";
	public const string ColumnG = "g";
	public const string ColumnH = "h";
	public const string ColumnI = "i";
	public const string ColumnJ = "j";
	public const string ColumnK = "k";
	public const string ColumnL = "l";
	public const string ColumnM = "m";
}

/// <summary>
/// Two-letter values run from aa to za, skipping ma and na, and then from ab to kb, with he and jc
/// added to that run. The skipped texts have no constant here at all.
/// </summary>
internal static class TrackIdFieldKeys
{
	public const string Table = "qrtmsr";
	public const string Id = "id";
	public const string ColumnTrid = "trid";
	public const string ColumnAa = "aa";
	public const string ColumnBa = "ba";
	public const string ColumnCa = "ca";
	public const string ColumnDa = "da";
	public const string ColumnEa = "ea";
	public const string ColumnFa = "fa";
	public const string ColumnGa = "ga";
	public const string ColumnHa = "ha";
	public const string ColumnIa = "ia";
	public const string ColumnJa = "ja";
	public const string ColumnKa = "ka";
	public const string ColumnLa = "la";
	public const string ColumnOa = "oa";
	public const string ColumnPa = "pa";
	public const string ColumnQa = "qa";
	public const string ColumnRa = "ra";
	public const string ColumnSa = "sa";
	public const string ColumnTa = "ta";
	public const string ColumnUa = "ua";
	public const string ColumnVa = "va";
	public const string ColumnWa = "wa";
	public const string ColumnXa = "xa";
	public const string ColumnYa = "ya";
	public const string ColumnZa = "za";
	public const string ColumnAb = "ab";
	public const string ColumnBb = "bb";
	public const string ColumnCb = "cb";
	public const string ColumnDb = "db";
	public const string ColumnEb = "eb";
	public const string ColumnFb = "fb";
	public const string ColumnGb = "gb";
	public const string ColumnHb = "hb";
	public const string ColumnIb = "ib";
	public const string ColumnHe = "he";
	public const string ColumnJb = "jb";
	public const string ColumnJc = "jc";
	public const string ColumnKb = "kb";
}
