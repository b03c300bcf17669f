/// <summary>
/// Declares fourteen static classes of const strings, each with a Table value and its column texts.
/// Two key spellings mix here: most classes carry Id "id", while CoordFieldKeys, GnssFieldKeys and
/// AntennaFieldKeys use ColumnI "i". StationFieldKeys holds two table texts, and its Table
/// "station" equals StationSetupFieldKeys.Table although the two column lists differ. Each const is
/// written into its users at compile time, so changing a value alters every reference in the
/// assembly on rebuild. No class links to another that shares its text.
/// </summary>
internal static class WeatherFieldKeys
{
	public const string Table = "weather";
	public const string Id = "id";
	public const string ColumnA = "a";
	public const string ColumnP = "p";
	public const string ColumnT = "t";
	public const string ColumnR = "r";
	public const string ColumnSc = "sc";
	public const string ColumnRc = "rc";
	public const string ColumnPm = "pm";
}

/// <summary>
/// Holds six Column values after Id. Its tty text is also declared by TribrachFieldKeys.ColumnTty.
/// </summary>
internal static class TargetFieldKeys
{
	public const string Table = "target";
	public const string Id = "id";
	public const string ColumnTstm = "tstm";
	public const string ColumnHeight = "height";
	public const string ColumnPconst = "pconst";
	public const string ColumnDo = "do";
	public const string ColumnTty = "tty";
	public const string ColumnP = "p";
}

/// <summary>
/// Table text is "pt", the same text as the ColumnPt values in ProfMeasFieldKeys and other classes,
/// though these constants do not depend on each other.
/// </summary>
internal static class PointRefFieldKeys
{
	public const string Table = "pt";
	public const string Id = "id";
	public const string ColumnTid = "tid";
	public const string Name = "name";
	public const string ColumnDc = "dc";
	public const string ColumnDl = "dl";
	public const string ColumnDd = "dd";
	public const string ColumnDh = "dh";
	public const string ColumnLpex = "lpex";
	public const string ColumnAh = "ah";
}

/// <summary>
/// Holds ten Column values after Id; the names im, ims and ip share an i prefix but are distinct
/// texts.
/// </summary>
internal static class ImuFieldKeys
{
	public const string Table = "imu";
	public const string Id = "id";
	public const string ColumnS = "s";
	public const string ColumnBs = "bs";
	public const string ColumnBv = "bv";
	public const string ColumnFv = "fv";
	public const string ColumnFd = "fd";
	public const string ColumnWeb = "web";
	public const string ColumnIms = "ims";
	public const string ColumnIm = "im";
	public const string ColumnIp = "ip";
	public const string ColumnP = "p";
}

/// <summary>
/// BacksideTable "backside" and Table "station" share the column list below. No constant marks
/// which columns apply to only one of the two.
/// </summary>
internal static class StationFieldKeys
{
	public const string BacksideTable = "backside";
	public const string Table = "station";
	public const string Id = "id";
	public const string ColumnNa = "na";
	public const string ColumnTm = "tm";
	public const string ColumnVc = "vc";
	public const string ColumnHc = "hc";
	public const string ColumnEdm = "edm";
	public const string ColumnE = "e";
	public const string ColumnN = "n";
	public const string ColumnEl = "el";
	public const string ColumnLeast = "least";
	public const string ColumnLnorth = "lnorth";
	public const string ColumnLelev = "lelev";
	public const string ColumnDc = "dc";
	public const string ColumnDl = "dl";
	public const string ColumnDe = "de";
	public const string ColumnF = "f";
	public const string ColumnDim = "dim";
	public const string ColumnWid = "wid";
	public const string ColumnTid = "tid";
	public const string ColumnEna = "ena";
}

/// <summary>
/// Holds thirty-seven Column values plus Id. It shares c, gc, t, m, o, e, n, el, re, rn, rel, dh,
/// dl, cm, cr, i, g, ta, ot and p with TachyProfMeasFieldKeys.
/// </summary>
internal static class ProfMeasFieldKeys
{
	public const string Table = "profmeas";
	public const string Id = "id";
	public const string ColumnJi = "ji";
	public const string ColumnMl = "ml";
	public const string ColumnC = "c";
	public const string ColumnGc = "gc";
	public const string ColumnT = "t";
	public const string ColumnM = "m";
	public const string ColumnO = "o";
	public const string ColumnE = "e";
	public const string ColumnN = "n";
	public const string ColumnEl = "el";
	public const string ColumnRe = "re";
	public const string ColumnRn = "rn";
	public const string ColumnRel = "rel";
	public const string ColumnDh = "dh";
	public const string ColumnDl = "dl";
	public const string ColumnRl = "rl";
	public const string ColumnRh = "rh";
	public const string ColumnRc = "rc";
	public const string ColumnPt = "pt";
	public const string ColumnDe = "de";
	public const string ColumnHp = "hp";
	public const string ColumnMp = "mp";
	public const string ColumnA = "a";
	public const string ColumnD = "d";
	public const string ColumnCm = "cm";
	public const string ColumnCr = "cr";
	/// <summary>
	/// Declared alongside Id "id" in this class, so "i" and "id" are two separate texts here. This
	/// differs from the classes that use ColumnI in place of Id.
	/// </summary>
	public const string ColumnI = "i";
	public const string ColumnG = "g";
	public const string ColumnTa = "ta";
	public const string ColumnTr = "tr";
	public const string ColumnOt = "ot";
	public const string ColumnPr = "pr";
	public const string ColumnPc = "pc";
	public const string ColumnTc = "tc";
	public const string ColumnCi = "ci";
	public const string ColumnP = "p";
	public const string ColumnPoo = "poo";
}

/// <summary>
/// Shares twenty texts with ProfMeasFieldKeys. It adds hc, v and sd with r-prefixed twins rhc, rv
/// and rsd, plus ohz, wt, tri, ts, tsc and too.
/// </summary>
internal static class TachyProfMeasFieldKeys
{
	public const string Table = "tachyprofmeas";
	public const string Id = "id";
	public const string ColumnC = "c";
	public const string ColumnGc = "gc";
	public const string ColumnT = "t";
	public const string ColumnM = "m";
	public const string ColumnO = "o";
	public const string ColumnE = "e";
	public const string ColumnN = "n";
	public const string ColumnEl = "el";
	public const string ColumnRe = "re";
	public const string ColumnRn = "rn";
	public const string ColumnRel = "rel";
	public const string ColumnDh = "dh";
	public const string ColumnDl = "dl";
	public const string ColumnHc = "hc";
	public const string ColumnV = "v";
	public const string ColumnSd = "sd";
	public const string ColumnRhc = "rhc";
	public const string ColumnRv = "rv";
	public const string ColumnRsd = "rsd";
	public const string ColumnOhz = "ohz";
	public const string ColumnCm = "cm";
	public const string ColumnCr = "cr";
	public const string ColumnI = "i";
	public const string ColumnG = "g";
	public const string ColumnTa = "ta";
	public const string ColumnOt = "ot";
	public const string ColumnWt = "wt";
	public const string ColumnTri = "tri";
	public const string ColumnTs = "ts";
	public const string ColumnTsc = "tsc";
	public const string ColumnP = "p";
	public const string ColumnToo = "too";
}

/// <summary>
/// One of the three classes here that use ColumnI "i"; its six values are i, n, e, o, v and p.
/// </summary>
internal static class CoordFieldKeys
{
	public const string Table = "coord";
	public const string ColumnI = "i";
	public const string ColumnN = "n";
	public const string ColumnE = "e";
	public const string ColumnO = "o";
	public const string ColumnV = "v";
	public const string ColumnP = "p";
}

/// <summary>
/// Twelve texts are an s plus another value in this class: shd, svd, spd, sgd, shp, svp, sea, sno,
/// sel, sla, slo and seh match hd, vd, pd, gd, hp, vp, ea, no, el, la, lo and eh. ep has no such
/// twin.
/// </summary>
internal static class GnssFieldKeys
{
	public const string Table = "gnss";
	public const string ColumnI = "i";
	public const string ColumnGi = "gi";
	public const string ColumnNa = "na";
	public const string ColumnCh = "ch";
	public const string ColumnGc = "gc";
	public const string ColumnEa = "ea";
	public const string ColumnNo = "no";
	public const string ColumnEl = "el";
	public const string ColumnLa = "la";
	public const string ColumnLo = "lo";
	public const string ColumnEh = "eh";
	public const string ColumnDl = "dl";
	public const string ColumnDh = "dh";
	public const string ColumnHd = "hd";
	public const string ColumnVd = "vd";
	public const string ColumnPd = "pd";
	public const string ColumnGd = "gd";
	public const string ColumnHp = "hp";
	public const string ColumnVp = "vp";
	public const string ColumnEp = "ep";
	public const string ColumnSt = "st";
	public const string ColumnSc = "sc";
	public const string ColumnAid = "aid";
	public const string ColumnDt = "dt";
	public const string ColumnShd = "shd";
	public const string ColumnSvd = "svd";
	public const string ColumnSpd = "spd";
	public const string ColumnSgd = "sgd";
	public const string ColumnShp = "shp";
	public const string ColumnSvp = "svp";
	public const string ColumnSea = "sea";
	public const string ColumnSno = "sno";
	public const string ColumnSel = "sel";
	public const string ColumnSla = "sla";
	public const string ColumnSlo = "slo";
	public const string ColumnSeh = "seh";
	public const string ColumnP = "p";
}

/// <summary>
/// Uses ColumnI "i". Its aty text also appears as GijFieldKeys.ColumnAty.
/// </summary>
internal static class AntennaFieldKeys
{
	public const string Table = "antenna";
	public const string ColumnI = "i";
	public const string ColumnAty = "aty";
	public const string ColumnO = "o";
	public const string ColumnH = "h";
	public const string ColumnTp = "tp";
	public const string ColumnP = "p";
}

/// <summary>
/// oa, ob and oc form one run of o-prefixed texts, and dl, dh and dc another.
/// </summary>
internal static class TribrachFieldKeys
{
	public const string Table = "tribrach";
	public const string Id = "id";
	public const string ColumnTty = "tty";
	public const string ColumnIhu = "ihu";
	public const string ColumnIho = "iho";
	public const string ColumnOa = "oa";
	public const string ColumnOb = "ob";
	public const string ColumnOc = "oc";
	public const string ColumnDl = "dl";
	public const string ColumnDh = "dh";
	public const string ColumnDc = "dc";
	public const string ColumnP = "p";
}

/// <summary>
/// Holds ten Column values after Id. Of the texts in this file, ser, sdt, tah, pj and pn appear
/// only in this class.
/// </summary>
internal static class TStatFieldKeys
{
	public const string Table = "tstat";
	public const string Id = "id";
	public const string ColumnSer = "ser";
	public const string ColumnNa = "na";
	public const string ColumnFw = "fw";
	public const string ColumnRt = "rt";
	public const string ColumnSdt = "sdt";
	public const string ColumnTah = "tah";
	public const string ColumnAh = "ah";
	public const string ColumnPj = "pj";
	public const string ColumnPn = "pn";
	public const string ColumnP = "p";
}

/// <summary>
/// pid and ty are also declared, with the same text, in SetupBacksightFieldKeys. hz and v have
/// r-prefixed counterparts rhz and rv here.
/// </summary>
internal static class ObservFieldKeys
{
	public const string Table = "observ";
	public const string Id = "id";
	public const string ColumnPid = "pid";
	public const string ColumnTy = "ty";
	public const string ColumnHz = "hz";
	public const string ColumnV = "v";
	public const string ColumnSd = "sd";
	public const string ColumnRhz = "rhz";
	public const string ColumnRv = "rv";
	public const string ColumnDt = "dt";
	public const string ColumnFc = "fc";
	public const string ColumnRd = "rd";
	public const string ColumnP = "p";
}

/// <summary>
/// e, n and el match the texts of StationFieldKeys' ColumnE, ColumnN and ColumnEl. nm, co and di
/// appear nowhere else in this file.
/// </summary>
internal static class SetupBacksightFieldKeys
{
	public const string Table = "setupbacksight";
	public const string Id = "id";
	public const string ColumnPid = "pid";
	public const string ColumnTy = "ty";
	public const string ColumnE = "e";
	public const string ColumnN = "n";
	public const string ColumnEl = "el";
	public const string ColumnTa = "ta";
	public const string ColumnNm = "nm";
	public const string ColumnCo = "co";
	public const string ColumnDi = "di";
	public const string ColumnP = "p";
}
