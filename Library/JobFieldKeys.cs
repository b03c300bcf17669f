/// <summary>
/// Declares eleven static classes of const strings, each naming one or more tables and the column
/// texts that go with them. Eight classes spell their key as Id "id". RelPtMeasFieldKeys,
/// GitssFieldKeys and GitspFieldKeys instead use ColumnI "i" and ColumnNa "na". All values are
/// lowercase except AlignmentInfoFieldKeys.Id ("Id") and the two ColumnLineId values ("lineId").
/// Each class holds its own copies, so a text shared by several classes, such as tstm or del, can
/// be changed in one without touching the others.
/// </summary>
internal static class StationSetupFieldKeys
{
	/// <summary>
	/// Same text, "station", as StationFieldKeys.Table, but the two classes list different columns.
	/// Code built from each class therefore names different columns under one table name, and
	/// adding a column means checking both classes.
	/// </summary>
	public const string Table = "station";
	public const string Id = "id";
	public const string ColumnJobId = "jobid";
	public const string ColumnWid = "wid";
	public const string ColumnTsid = "tsid";
	public const string Name = "name";
	public const string ColumnSeq = "seq";
	public const string ColumnCode = "code";
	public const string ColumnTstm = "tstm";
	public const string ColumnScfac = "scfac";
	public const string ColumnPrsc = "prsc";
	public const string ColumnElev = "elev";
	public const string ColumnNorth = "north";
	public const string ColumnEast = "east";
	public const string ColumnHz = "hz";
	public const string ColumnIh = "ih";
	public const string ColumnRype = "rype";
	public const string ColumnSt = "st";
	public const string ColumnEc = "ec";
	public const string ColumnDel = "del";
	public const string ColumnOe = "oe";
	public const string ColumnParam = "param";
}

/// <summary>
/// Name is declared without the Column prefix. ColumnDel "del" recurs in StationSetupFieldKeys,
/// PointTypeFieldKeys and ResultPointFieldKeys.
/// </summary>
internal static class JobFieldKeys
{
	public const string Table = "job";
	public const string Id = "id";
	public const string Name = "name";
	public const string ColumnSource = "source";
	public const string ColumnErr = "err";
	public const string ColumnP = "p";
	public const string ColumnDel = "del";
	public const string ColumnDt = "dt";
	public const string ColumnA = "a";
	public const string ColumnH = "h";
	public const string ColumnTy = "ty";
}

/// <summary>
/// Seven table names share the single column list below. Nothing in the class ties a column to only
/// some of those tables.
/// </summary>
internal static class PointTypeFieldKeys
{
	public const string LinePointTable = "linepoint";
	public const string ProfilePointTable = "profilepoint";
	public const string TopoPointTable = "topopoint";
	public const string ResTopoPointTable = "restopopoint";
	public const string ControlPointTable = "controlpoint";
	public const string SensorPointTable = "sensorpoint";
	public const string ScanPointTable = "scanpoint";
	public const string Id = "id";
	public const string ColumnStid = "stid";
	public const string Name = "name";
	public const string ColumnCode = "code";
	public const string ColumnMl = "ml";
	public const string ColumnTstm = "tstm";
	public const string ColumnPclass = "pclass";
	public const string ColumnDel = "del";
	public const string ColumnEast = "east";
	public const string ColumnNorth = "north";
	public const string ColumnElev = "elev";
	public const string ColumnInc = "inc";
	public const string ColumnGauge = "gauge";
	public const string ColumnTchai = "tchai";
	public const string ColumnGch = "gch";
	public const string ColumnHc = "hc";
	public const string ColumnVc = "vc";
	public const string ColumnEdm = "edm";
	public const string ColumnBhc = "bhc";
	public const string ColumnBvc = "bvc";
	public const string ColumnBedm = "bedm";
	public const string ColumnAligid = "aligid";
	public const string ColumnWeaid = "weaid";
	public const string ColumnTarid = "tarid";
	public const string ColumnTgid = "tgid";
	public const string ColumnTrid = "trid";
	public const string ColumnTroid = "troid";
	public const string ColumnDeast = "deast";
	public const string ColumnDnorth = "dnorth";
	public const string ColumnDelev = "delev";
	public const string ColumnDlat = "dlat";
	public const string ColumnDangle = "dangle";
	public const string ColumnDdist = "ddist";
	public const string ColumnDcamb = "dcamb";
	public const string ColumnLeast = "least";
	public const string ColumnLelev = "lelev";
	public const string ColumnLnorth = "lnorth";
	public const string ColumnRawchai = "rawchai";
	public const string ColumnDb = "db";
	public const string ColumnLpt = "lpt";
	public const string ColumnLpid = "lpid";
	public const string ColumnScanid = "scanid";
	public const string ColumnTraid = "traid";
	public const string ColumnReid = "reid";
	public const string ColumnPrid = "prid";
	public const string ColumnP = "p";
	public const string ColumnFil = "fil";
	public const string ColumnMir = "mir";
}

/// <summary>
/// Shares source and err with JobFieldKeys, and sort with ResMeasLineFieldKeys.
/// </summary>
internal static class ResultLineFieldKeys
{
	public const string Table = "resultline";
	public const string Id = "id";
	public const string Name = "name";
	public const string ColumnSort = "sort";
	public const string ColumnSource = "source";
	public const string ColumnErr = "err";
}

internal static class ResultPointFieldKeys
{
	public const string Table = "resultpoint";
	public const string Id = "id";
	public const string ColumnSeq = "seq";
	public const string ColumnRl = "rl";
	public const string ColumnMpid = "mpid";
	public const string ColumnSid = "sid";
	public const string ColumnPname = "pname";
	public const string ColumnLname = "lname";
	public const string ColumnDel = "del";
	public const string ColumnIntcha = "intcha";
	public const string ColumnGcha = "gcha";
	public const string ColumnEdm = "edm";
	public const string ColumnEast = "east";
	public const string ColumnNorth = "north";
	public const string ColumnElev = "elev";
	public const string ColumnEco = "eco";
	public const string ColumnNco = "nco";
	public const string ColumnEvco = "evco";
	/// <summary>
	/// lineId keeps an upper-case I, unlike the other values in this class, so a case-sensitive
	/// comparison treats it as different from "lineid".
	/// </summary>
	public const string ColumnLineId = "lineId";
	public const string ColumnCode = "code";
	public const string ColumnTmst = "tmst";
	public const string ColumnAz = "az";
	public const string ColumnCorr = "corr";
	/// <summary>
	/// ColumnSeq2 holds the same text as ColumnSeq, so both constants name the one column "seq".
	/// </summary>
	public const string ColumnSeq2 = "seq";
}

internal static class AlignmentInfoFieldKeys
{
	public const string Table = "alignmentinfo";
	/// <summary>
	/// Holds "Id" with a capital I, while every other Id constant in these classes is lowercase
	/// "id". Any case-sensitive comparison will not match the two.
	/// </summary>
	public const string Id = "Id";
	public const string ColumnTstm = "tstm";
	public const string ColumnGauge = "gauge";
	public const string ColumnCant = "cant";
}

/// <summary>
/// ColumnJobId holds the same text, "jobid", as StationSetupFieldKeys.ColumnJobId.
/// </summary>
internal static class ScanFieldKeys
{
	public const string Table = "scan";
	public const string Id = "id";
	public const string ColumnJobId = "jobid";
	public const string ColumnMeasid = "measid";
	public const string ColumnTstm = "tstm";
	public const string ColumnIncl = "incl";
	public const string ColumnGauge = "gauge";
	public const string ColumnTruecha = "truecha";
	public const string ColumnTror = "tror";
	public const string ColumnTr = "tr";
	public const string ColumnPr = "pr";
}

/// <summary>
/// ColumnLineId is declared before Id and matches the ResultPointFieldKeys text "lineId". The mn
/// and mx texts come in pairs (mnc and mxc, mnix and mxi, mnf and mxf). The l-prefixed texts lmi,
/// lfl, lew and lff mirror the h-prefixed hmi, hfl, hew and hff.
/// </summary>
internal static class ResMeasLineFieldKeys
{
	public const string Table = "resmeasline";
	public const string ColumnLineId = "lineId";
	public const string Id = "id";
	public const string ColumnResid = "resid";
	public const string ColumnSort = "sort";
	public const string Name = "name";
	public const string ColumnStatid = "statid";
	public const string ColumnMnc = "mnc";
	public const string ColumnMxc = "mxc";
	public const string ColumnMnix = "mnix";
	public const string ColumnMxi = "mxi";
	public const string ColumnMnf = "mnf";
	public const string ColumnMxf = "mxf";
	public const string ColumnLmi = "lmi";
	public const string ColumnLfl = "lfl";
	public const string ColumnLew = "lew";
	public const string ColumnLff = "lff";
	public const string ColumnHmi = "hmi";
	public const string ColumnHfl = "hfl";
	public const string ColumnHew = "hew";
	public const string ColumnHff = "hff";
}

/// <summary>
/// Every text in this class also appears in GitssFieldKeys, but the two classes stay separate
/// constants, so a change to one does not reach the other.
/// </summary>
internal static class RelPtMeasFieldKeys
{
	public const string Table = "relptmeas";
	public const string ColumnI = "i";
	public const string ColumnNa = "na";
	public const string ColumnCd = "cd";
	public const string ColumnCh = "ch";
	public const string ColumnGch = "gch";
	public const string ColumnEa = "ea";
	public const string ColumnNo = "no";
	public const string ColumnEl = "el";
	public const string ColumnDl = "dl";
	public const string ColumnDe = "de";
	public const string ColumnDt = "dt";
	public const string ColumnP = "p";
}

/// <summary>
/// Holds thirty-six Column values. x, y and z have s-prefixed twins sx, sy and sz, rx, ry and rz
/// have srx, sry and srz, and sc has ssc.
/// </summary>
internal static class GitssFieldKeys
{
	public const string Table = "gitss";
	public const string ColumnI = "i";
	public const string ColumnNa = "na";
	public const string ColumnCd = "cd";
	public const string ColumnCh = "ch";
	public const string ColumnGch = "gch";
	public const string ColumnEa = "ea";
	public const string ColumnNo = "no";
	public const string ColumnEl = "el";
	public const string ColumnX = "x";
	public const string ColumnY = "y";
	public const string ColumnZ = "z";
	public const string ColumnSx = "sx";
	public const string ColumnSy = "sy";
	public const string ColumnSz = "sz";
	public const string ColumnRx = "rx";
	public const string ColumnRy = "ry";
	public const string ColumnRz = "rz";
	public const string ColumnSrx = "srx";
	public const string ColumnSry = "sry";
	public const string ColumnSrz = "srz";
	public const string ColumnSc = "sc";
	public const string ColumnSsc = "ssc";
	public const string ColumnEr = "er";
	public const string ColumnDe = "de";
	public const string ColumnDl = "dl";
	public const string ColumnIc = "ic";
	public const string ColumnGr = "gr";
	public const string ColumnGa = "ga";
	public const string ColumnCm = "cm";
	public const string ColumnCr = "cr";
	public const string ColumnWe = "we";
	public const string ColumnTa = "ta";
	public const string ColumnTc = "tc";
	public const string ColumnTr = "tr";
	public const string ColumnDt = "dt";
	public const string ColumnP = "p";
}

/// <summary>
/// Beyond the texts it shares with GitssFieldKeys, it adds ts, rea, rno, rel, dev, ob and pt. Of
/// these, rea, rno and rel match ea, no and el with an r prefix.
/// </summary>
internal static class GitspFieldKeys
{
	public const string Table = "gitsp";
	public const string ColumnI = "i";
	public const string ColumnTs = "ts";
	public const string ColumnNa = "na";
	public const string ColumnCd = "cd";
	public const string ColumnEa = "ea";
	public const string ColumnNo = "no";
	public const string ColumnEl = "el";
	public const string ColumnRea = "rea";
	public const string ColumnRno = "rno";
	public const string ColumnRel = "rel";
	public const string ColumnDe = "de";
	public const string ColumnDl = "dl";
	public const string ColumnDev = "dev";
	public const string ColumnOb = "ob";
	public const string ColumnTa = "ta";
	public const string ColumnPt = "pt";
	public const string ColumnP = "p";
}
