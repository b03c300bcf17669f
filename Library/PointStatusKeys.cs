/// <summary>
/// Holds table texts "qrstr_isvpro" and "qrstr_isvpror", a base name plus the same name with r
/// appended, sharing one column list. Like PointFieldKeys, it keeps Id as "id" and ends with py,
/// ha, hb, hc and hd followed by hs, hr and pm.
/// </summary>
internal static class PointStatusKeys
{
	public const string Table = "qrstr_isvpro";
	public const string ResultTable = "qrstr_isvpror";
	public const string Id = "id";
	public const string ColumnPi = "pi";
	public const string ColumnNm = "nm";
	public const string ColumnMt = "mt";
	public const string ColumnRt = "rt";
	public const string ColumnTb = "tb";
	public const string ColumnFw = "fw";
	public const string ColumnBw = "bw";
	public const string ColumnFv = "fv";
	public const string ColumnBv = "bv";
	public const string ColumnCh = "ch";
	public const string ColumnGc = "gc";
	public const string ColumnCd = "cd";
	public const string ColumnRc = "rc";
	public const string ColumnMc = "mc";
	public const string ColumnGa = "ga";
	public const string ColumnGr = "gr";
	public const string ColumnTw = "tw";
	/// <summary>
	/// ea, no and el pair with rea, rno and rel by an r prefix, the same pattern GitspFieldKeys
	/// uses.
	/// </summary>
	public const string ColumnEa = "ea";
	public const string ColumnNo = "no";
	public const string ColumnEl = "el";
	public const string ColumnRea = "rea";
	public const string ColumnRno = "rno";
	public const string ColumnRel = "rel";
	public const string ColumnDl = "dl";
	public const string ColumnDh = "dh";
	public const string ColumnRav = "rav";
	public const string ColumnRah = "rah";
	public const string ColumnPy = "py";
	public const string ColumnHa = "ha";
	public const string ColumnHb = "hb";
	public const string ColumnHc = "hc";
	public const string ColumnHd = "hd";
	public const string ColumnDs = "ds";
	public const string ColumnHs = "hs";
	public const string ColumnHr = "hr";
	public const string ColumnPm = "pm";
}
