/// <summary>
/// Holds one table text plus Id and twelve column texts. Each column constant's name repeats its
/// value, as ColumnAa holds "aa", while the Table text follows no such pattern.
/// </summary>
internal static class DsFieldKeys
{
	public const string Table = "qrstr_monril88381";
	public const string Id = "id";
	public const string ColumnAa = "aa";
	public const string ColumnDs = "ds";
	public const string ColumnAc = "ac";
	public const string ColumnAd = "ad";
	public const string ColumnDt = "dt";
	public const string ColumnSc = "sc";
	public const string ColumnEc = "ec";
	public const string ColumnRw = "rw";
	public const string ColumnSp = "sp";
	public const string ColumnRa = "ra";
	public const string ColumnGt = "gt";
	public const string ColumnP = "p";
}
