/// <summary>
/// Holds one table text, "qrstrr_ril2018", with Id, ColumnSid and fifty-eight two-letter lowercase
/// column texts. Each constant name repeats its value, so ColumnDm holds "dm". The list is roughly
/// grouped by first letter, but d-texts such as dd, dn, dp, dq and dr are scattered among the a-,
/// b- and c-runs.
/// </summary>
internal static class RilFieldKeys
{
	public const string Table = "qrstrr_ril2018";
	public const string Id = "id";
	public const string ColumnSid = "sid";
	public const string ColumnAa = "aa";
	public const string ColumnAb = "ab";
	public const string ColumnAc = "ac";
	/// <summary>
	/// dd, dn, pt and dp sit inside the a-run. Their position has no effect, since each value is
	/// read by its constant name.
	/// </summary>
	public const string ColumnDd = "dd";
	public const string ColumnDn = "dn";
	public const string ColumnPt = "pt";
	public const string ColumnDp = "dp";
	public const string ColumnAe = "ae";
	public const string ColumnAf = "af";
	public const string ColumnAg = "ag";
	public const string ColumnAh = "ah";
	public const string ColumnAi = "ai";
	public const string ColumnAj = "aj";
	public const string ColumnAk = "ak";
	public const string ColumnAl = "al";
	public const string ColumnAm = "am";
	public const string ColumnAn = "an";
	public const string ColumnAo = "ao";
	public const string ColumnAp = "ap";
	public const string ColumnAq = "aq";
	public const string ColumnAr = "ar";
	/// <summary>
	/// ss and tt are declared inside the a-run as well, between ar and au.
	/// </summary>
	public const string ColumnSs = "ss";
	public const string ColumnTt = "tt";
	public const string ColumnAu = "au";
	public const string ColumnAv = "av";
	public const string ColumnAw = "aw";
	public const string ColumnAx = "ax";
	public const string ColumnDq = "dq";
	public const string ColumnAy = "ay";
	public const string ColumnAz = "az";
	public const string ColumnBa = "ba";
	public const string ColumnBg = "bg";
	public const string ColumnBh = "bh";
	public const string ColumnBn = "bn";
	public const string ColumnBo = "bo";
	public const string ColumnBu = "bu";
	public const string ColumnBv = "bv";
	public const string ColumnDr = "dr";
	public const string ColumnCi = "ci";
	public const string ColumnCj = "cj";
	public const string ColumnCm = "cm";
	public const string ColumnCn = "cn";
	public const string ColumnCo = "co";
	public const string ColumnCr = "cr";
	public const string ColumnCs = "cs";
	public const string ColumnCt = "ct";
	public const string ColumnCu = "cu";
	public const string ColumnCv = "cv";
	public const string ColumnDa = "da";
	public const string ColumnDc = "dc";
	public const string ColumnDf = "df";
	public const string ColumnDg = "dg";
	public const string ColumnDh = "dh";
	public const string ColumnDi = "di";
	public const string ColumnDj = "dj";
	public const string ColumnDk = "dk";
	public const string ColumnDl = "dl";
	public const string ColumnDm = "dm";
}
