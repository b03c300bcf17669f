/// <summary>
/// Declares eight static classes of const strings, each with a Table value, an Id value of "id" and
/// a set of Column values. Every value is lowercase, and no two constants within one class share
/// the same text. Because the fields are const, their text is written into each place that reads
/// them at compile time, so editing a value changes every user in the assembly once it is rebuilt.
/// The same short texts, such as "a" or "p", recur across classes, but each class owns its own
/// copies and none refers to another.
/// </summary>
internal static class TrCalibFieldKeys
{
	public const string Table = "trcalib";
	public const string Id = "id";
	public const string ColumnA = "a";
	public const string ColumnB = "b";
	public const string ColumnC = "c";
	public const string ColumnD = "d";
	public const string ColumnS = "s";
	public const string ColumnE = "e";
	public const string ColumnF = "f";
	public const string ColumnG = "g";
	public const string ColumnH = "h";
	public const string ColumnK = "k";
	public const string ColumnI = "i";
	public const string ColumnJ = "j";
	public const string ColumnTr = "tr";
	public const string ColumnP = "p";
}

/// <summary>
/// Smallest calibration set here: Table "prcalib", Id, and five Column values, a to d plus p.
/// </summary>
internal static class PrCalibFieldKeys
{
	public const string Table = "prcalib";
	public const string Id = "id";
	public const string ColumnA = "a";
	public const string ColumnB = "b";
	public const string ColumnC = "c";
	public const string ColumnD = "d";
	public const string ColumnP = "p";
}

internal static class TsCalibFieldKeys
{
	public const string Table = "tscalib";
	public const string Id = "id";
	public const string ColumnA = "a";
	public const string ColumnB = "b";
	public const string ColumnCv = "cv";
	public const string ColumnCh = "ch";
	public const string ColumnD = "d";
	public const string ColumnDd = "dd";
	public const string ColumnP = "p";
}

/// <summary>
/// Holds nineteen Column values, all one letter long. ColumnS sits between ColumnP and ColumnQ, but
/// declaration order has no effect because each value is read by its constant name.
/// </summary>
internal static class CalibResultFieldKeys
{
	public const string Table = "calibresult";
	public const string Id = "id";
	public const string ColumnT = "t";
	public const string ColumnD = "d";
	public const string ColumnA = "a";
	public const string ColumnB = "b";
	public const string ColumnE = "e";
	public const string ColumnF = "f";
	public const string ColumnG = "g";
	public const string ColumnH = "h";
	public const string ColumnI = "i";
	public const string ColumnJ = "j";
	public const string ColumnK = "k";
	public const string ColumnL = "l";
	public const string ColumnM = "m";
	public const string ColumnN = "n";
	public const string ColumnO = "o";
	public const string ColumnP = "p";
	public const string ColumnS = "s";
	public const string ColumnQ = "q";
	public const string ColumnR = "r";
}

internal static class TrAngleFieldKeys
{
	public const string Table = "trangle";
	public const string Id = "id";
	public const string ColumnTrc = "trc";
	public const string ColumnData = "data";
	public const string ColumnAng = "ang";
	public const string ColumnP = "p";
}

internal static class TrOriFieldKeys
{
	public const string Table = "trori";
	public const string Id = "id";
	public const string ColumnTm = "tm";
	public const string ColumnFs = "fs";
	public const string ColumnPs = "ps";
	public const string ColumnHrs = "hrs";
	public const string ColumnOrs = "ors";
	public const string ColumnC = "c";
}

/// <summary>
/// Name is declared without the Column prefix, beside eighteen Column values. All of those values
/// except ColumnV ("v") are two or more letters long.
/// </summary>
internal static class TrolleyFieldKeys
{
	public const string Table = "trolley";
	public const string Id = "id";
	public const string ColumnTstm = "tstm";
	public const string Name = "name";
	public const string ColumnFsho = "fsho";
	public const string ColumnFsvo = "fsvo";
	public const string ColumnMsho = "msho";
	public const string ColumnMsvo = "msvo";
	public const string ColumnCho = "cho";
	public const string ColumnCvo = "cvo";
	public const string ColumnJdis = "jdis";
	public const string ColumnOf = "of";
	public const string ColumnOfa = "ofa";
	public const string ColumnOfb = "ofb";
	public const string ColumnDrho = "drho";
	public const string ColumnDrlo = "drlo";
	public const string ColumnDrso = "drso";
	public const string ColumnV = "v";
	public const string ColumnPid = "pid";
	public const string ColumnOid = "oid";
	public const string ColumnGa = "ga";
}

/// <summary>
/// Holds the same a through k and p texts as TrCalibFieldKeys but without s and tr. Its Table,
/// "trcalibresult", differs from "trcalib", so the two classes never name the same table.
/// </summary>
internal static class TrCalibResultFieldKeys
{
	public const string Table = "trcalibresult";
	public const string Id = "id";
	public const string ColumnA = "a";
	public const string ColumnB = "b";
	public const string ColumnC = "c";
	public const string ColumnD = "d";
	public const string ColumnE = "e";
	public const string ColumnF = "f";
	public const string ColumnG = "g";
	public const string ColumnH = "h";
	public const string ColumnI = "i";
	public const string ColumnJ = "j";
	public const string ColumnK = "k";
	public const string ColumnP = "p";
}
