/// <summary>
/// Holds two table texts, "qrstr_ptc" and "qrstr_ptcr", which differ only by a trailing r and share
/// the one column list below. Nothing in the class marks a column as belonging to only one of the
/// two. Many column texts, such as mt, rt, fw and bw, also appear in PointStatusKeys under that
/// class's own constants.
/// </summary>
internal static class PointFieldKeys
{
	public const string Table = "qrstr_ptc";
	public const string ResultTable = "qrstr_ptcr";
	public const string Id = "id";
	public const string ColumnPi = "pi";
	public const string ColumnNm = "nm";
	public const string ColumnLn = "ln";
	public const string ColumnSc = "sc";
	public const string ColumnTy = "ty";
	public const string ColumnMt = "mt";
	public const string ColumnRt = "rt";
	public const string ColumnAd = "ad";
	public const string ColumnDt = "dt";
	public const string ColumnTb = "tb";
	public const string ColumnFw = "fw";
	public const string ColumnBw = "bw";
	public const string ColumnFv = "fv";
	public const string ColumnBv = "bv";
	public const string ColumnCs = "cs";
	public const string ColumnCe = "ce";
	public const string ColumnIt = "it";
	public const string ColumnSp = "sp";
	public const string ColumnTt = "tt";
	/// <summary>
	/// ch, gc, cd, rc, mc, ga, gr and tw appear in the same order in PointStatusKeys.
	/// </summary>
	public const string ColumnCh = "ch";
	public const string ColumnGc = "gc";
	public const string ColumnCd = "cd";
	public const string ColumnRc = "rc";
	public const string ColumnMc = "mc";
	public const string ColumnGa = "ga";
	public const string ColumnGr = "gr";
	public const string ColumnTw = "tw";
	public const string ColumnGd = "gd";
	public const string ColumnPy = "py";
	public const string ColumnHa = "ha";
	public const string ColumnHb = "hb";
	public const string ColumnHc = "hc";
	public const string ColumnHd = "hd";
	public const string ColumnVa = "va";
	public const string ColumnVb = "vb";
	public const string ColumnVc = "vc";
	public const string ColumnVd = "vd";
	public const string ColumnHs = "hs";
	public const string ColumnHr = "hr";
	public const string ColumnPm = "pm";
}
