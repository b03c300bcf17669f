/// <summary>
/// Declares four static classes of const strings whose Table values all begin with "gt": gtamp,
/// gtpoint, gtrp and gtrl. Like the Gi key sets, they use ColumnI "i" in place of an Id constant,
/// and each includes ColumnP "p". Class names do not mirror the Table text; ReadingFieldKeys, for
/// example, holds "gtamp". Searching by value is therefore more reliable than searching by class
/// name when matching these sets to their data.
/// </summary>
internal static class ReadingFieldKeys
{
	public const string Table = "gtamp";
	public const string ColumnI = "i";
	public const string ColumnN = "n";
	public const string ColumnS = "s";
	public const string ColumnT = "t";
	public const string ColumnA = "a";
	public const string ColumnRef = "ref";
	public const string ColumnB = "b";
	public const string ColumnC = "c";
	public const string ColumnF = "f";
	public const string ColumnG = "g";
	public const string ColumnH = "h";
	public const string ColumnJ = "j";
	public const string ColumnK = "k";
	public const string ColumnM = "m";
	public const string ColumnO = "o";
	public const string ColumnE = "e";
	public const string ColumnX = "x";
	public const string ColumnY = "y";
	public const string ColumnZ = "z";
	public const string ColumnW = "w";
	public const string ColumnD = "d";
	public const string ColumnL = "l";
	public const string ColumnU = "u";
	public const string ColumnR = "r";
	public const string ColumnV = "v";
	public const string ColumnQ = "q";
	public const string ColumnXl = "xl";
	public const string ColumnIl = "il";
	public const string ColumnRl = "rl";
	public const string ColumnTt = "tt";
	public const string ColumnMtr = "mtr";
	public const string ColumnP = "p";
}

/// <summary>
/// Declares p midway through the list rather than last; order has no effect, since each value is
/// read by its constant name. Only dt, doa, dob and ina are longer than one letter.
/// </summary>
internal static class GpointFieldKeys
{
	public const string Table = "gtpoint";
	public const string ColumnI = "i";
	public const string ColumnT = "t";
	public const string ColumnN = "n";
	public const string ColumnC = "c";
	public const string ColumnA = "a";
	public const string ColumnG = "g";
	public const string ColumnS = "s";
	public const string ColumnF = "f";
	public const string ColumnB = "b";
	public const string ColumnQ = "q";
	public const string ColumnH = "h";
	public const string ColumnL = "l";
	public const string ColumnE = "e";
	public const string ColumnR = "r";
	public const string ColumnM = "m";
	public const string ColumnU = "u";
	public const string ColumnY = "y";
	public const string ColumnP = "p";
	public const string ColumnX = "x";
	public const string ColumnD = "d";
	public const string ColumnO = "o";
	public const string ColumnK = "k";
	public const string ColumnZ = "z";
	public const string ColumnJ = "j";
	public const string ColumnDt = "dt";
	public const string ColumnDoa = "doa";
	public const string ColumnDob = "dob";
	public const string ColumnIna = "ina";
}

internal static class GrpFieldKeys
{
	public const string Table = "gtrp";
	public const string ColumnI = "i";
	public const string ColumnT = "t";
	public const string ColumnB = "b";
	public const string ColumnN = "n";
	public const string ColumnC = "c";
	public const string ColumnA = "a";
	public const string ColumnG = "g";
	public const string ColumnR = "r";
	public const string ColumnM = "m";
	public const string ColumnY = "y";
	public const string ColumnP = "p";
	public const string ColumnX = "x";
}

/// <summary>
/// Smallest set here: i, t, n and p, all of which GrpFieldKeys also declares under its own
/// constants.
/// </summary>
internal static class GrlFieldKeys
{
	public const string Table = "gtrl";
	public const string ColumnI = "i";
	public const string ColumnT = "t";
	public const string ColumnN = "n";
	public const string ColumnP = "p";
}
