/// <summary>
/// Declares ten static classes of const strings, each with a Table value and a ColumnI value of "i"
/// where other key classes declare Id "id". Every class except RawFieldKeys also carries ColumnP
/// "p". RawFieldKeys holds only Table, i and d. Several texts repeat across classes; for example
/// tr, tro, trc, im and ic appear in GimlFieldKeys, GimpFieldKeys and GiipFieldKeys. Each class
/// still owns its own copies, so changing one leaves the others as they are.
/// </summary>
internal static class GijFieldKeys
{
	public const string Table = "gij";
	public const string ColumnI = "i";
	public const string ColumnN = "n";
	public const string ColumnA = "a";
	public const string ColumnT = "t";
	public const string ColumnR = "r";
	public const string ColumnSp = "sp";
	public const string ColumnD = "d";
	public const string ColumnStats = "stats";
	public const string ColumnCal = "cal";
	public const string ColumnErr = "err";
	public const string ColumnP = "p";
	public const string ColumnH = "h";
	public const string ColumnGuid = "guid";
	public const string ColumnAty = "aty";
}

/// <summary>
/// Smallest set here that has a p value: Table "gir" and the four columns i, n, a and p.
/// </summary>
internal static class GirFieldKeys
{
	public const string Table = "gir";
	public const string ColumnI = "i";
	public const string ColumnN = "n";
	public const string ColumnA = "a";
	public const string ColumnP = "p";
}

internal static class GifpsFieldKeys
{
	public const string Table = "gifps";
	public const string ColumnI = "i";
	public const string ColumnNa = "na";
	public const string ColumnRe = "re";
	public const string ColumnMi = "mi";
	public const string ColumnOs = "os";
	public const string ColumnDl = "dl";
	public const string ColumnDh = "dh";
	public const string ColumnDt = "dt";
	public const string ColumnFm = "fm";
	public const string ColumnP = "p";
}

/// <summary>
/// Holds twenty-two Column values. Its stats, cal, err, p and h texts also appear in GijFieldKeys,
/// but the two classes hold separate constants.
/// </summary>
internal static class GimlFieldKeys
{
	public const string Table = "giml";
	public const string ColumnI = "i";
	public const string ColumnJ = "j";
	public const string ColumnN = "n";
	public const string ColumnR = "r";
	public const string ColumnC = "c";
	public const string ColumnD = "d";
	public const string ColumnSt = "st";
	public const string ColumnEt = "et";
	public const string ColumnS = "s";
	public const string ColumnE = "e";
	public const string ColumnTr = "tr";
	public const string ColumnTro = "tro";
	public const string ColumnTrc = "trc";
	public const string ColumnIm = "im";
	public const string ColumnIc = "ic";
	public const string ColumnStats = "stats";
	public const string ColumnCal = "cal";
	public const string ColumnSty = "sty";
	public const string ColumnErr = "err";
	public const string ColumnP = "p";
	public const string ColumnMc = "mc";
	public const string ColumnH = "h";
}

/// <summary>
/// The only class in this file without ColumnP; besides Table it names just i and d.
/// </summary>
internal static class RawFieldKeys
{
	public const string Table = "raw";
	public const string ColumnI = "i";
	public const string ColumnD = "d";
}

/// <summary>
/// Holds twenty-nine Column values, the largest set in this file. Its l, y, n, c, e, nt, v, al, g,
/// o and d texts also appear in GiipFieldKeys.
/// </summary>
internal static class GimpFieldKeys
{
	public const string Table = "gimp";
	public const string ColumnI = "i";
	public const string ColumnJi = "ji";
	public const string ColumnL = "l";
	public const string ColumnY = "y";
	public const string ColumnN = "n";
	public const string ColumnC = "c";
	public const string ColumnPt = "pt";
	public const string ColumnRe = "re";
	public const string ColumnRn = "rn";
	public const string ColumnRv = "rv";
	public const string ColumnE = "e";
	public const string ColumnNt = "nt";
	public const string ColumnV = "v";
	public const string ColumnAl = "al";
	public const string ColumnG = "g";
	public const string ColumnO = "o";
	public const string ColumnD = "d";
	public const string ColumnTs = "ts";
	public const string ColumnM = "m";
	public const string ColumnMt = "mt";
	public const string ColumnTap = "tap";
	public const string ColumnTr = "tr";
	public const string ColumnTro = "tro";
	public const string ColumnTrc = "trc";
	public const string ColumnIm = "im";
	public const string ColumnIc = "ic";
	public const string ColumnIp = "ip";
	public const string ColumnGp = "gp";
	public const string ColumnP = "p";
}

/// <summary>
/// Declares twenty-seven Column constants but only twenty-six distinct texts, because ColumnC and
/// ColumnC2 hold the same value.
/// </summary>
internal static class GiipFieldKeys
{
	public const string Table = "giip";
	public const string ColumnI = "i";
	public const string ColumnL = "l";
	public const string ColumnY = "y";
	public const string ColumnC = "c";
	public const string ColumnGc = "gc";
	public const string ColumnN = "n";
	/// <summary>
	/// Same text as ColumnC, so either constant yields the one column name "c".
	/// </summary>
	public const string ColumnC2 = "c";
	public const string ColumnE = "e";
	public const string ColumnNt = "nt";
	public const string ColumnV = "v";
	public const string ColumnAl = "al";
	public const string ColumnG = "g";
	public const string ColumnO = "o";
	public const string ColumnD = "d";
	public const string ColumnDl = "dl";
	public const string ColumnDh = "dh";
	public const string ColumnCa = "ca";
	public const string ColumnRca = "rca";
	public const string ColumnTa = "ta";
	public const string ColumnTr = "tr";
	public const string ColumnTro = "tro";
	public const string ColumnTrc = "trc";
	public const string ColumnIm = "im";
	public const string ColumnIc = "ic";
	public const string ColumnIp = "ip";
	public const string ColumnMp = "mp";
	public const string ColumnP = "p";
}

/// <summary>
/// Like GijStatFieldKeys, this class ends with dt and p, texts that several other classes here also
/// declare under their own constants.
/// </summary>
internal static class GimlStatFieldKeys
{
	public const string Table = "gimlstat";
	public const string ColumnI = "i";
	public const string ColumnAge = "age";
	public const string ColumnOl = "ol";
	public const string ColumnOs = "os";
	public const string ColumnVa = "va";
	public const string ColumnVm = "vm";
	public const string ColumnLr = "lr";
	public const string ColumnVr = "vr";
	public const string ColumnHr = "hr";
	public const string ColumnSw = "sw";
	public const string ColumnDt = "dt";
	public const string ColumnP = "p";
}

/// <summary>
/// Declares both i and j, the same pair GimlFieldKeys opens with, followed by nine further texts.
/// </summary>
internal static class GijStatFieldKeys
{
	public const string Table = "gijstat";
	public const string ColumnI = "i";
	public const string ColumnJ = "j";
	public const string ColumnMlf = "mlf";
	public const string ColumnMls = "mls";
	public const string ColumnCs = "cs";
	public const string ColumnDa = "da";
	public const string ColumnDs = "ds";
	public const string ColumnDl = "dl";
	public const string ColumnDh = "dh";
	public const string ColumnDt = "dt";
	public const string ColumnP = "p";
}

/// <summary>
/// Its ColumnGnss text equals the Table text of GnssFieldKeys, and the two classes also share i and
/// p. Nothing in either class links them, so a change to one does not reach the other.
/// </summary>
internal static class GignssFieldKeys
{
	public const string Table = "gignss";
	public const string ColumnI = "i";
	public const string ColumnLine = "line";
	public const string ColumnGnss = "gnss";
	public const string ColumnP = "p";
}
