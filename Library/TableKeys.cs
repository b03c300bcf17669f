/// <summary>
/// Ws8 has no value of its own and takes 2, the value after On.
/// </summary>
internal enum ToggleState
{
    Off = 0,
    On = 1,
    Ws8
}

/// <summary>
/// Members without a value count on from Dual, giving Normal 2, UserDeleted 3 and SingleMeasurement
/// 4. A member inserted before them shifts these numbers.
/// </summary>
internal enum ChannelMode
{
    Single = 0,
    Dual = 1,
    Normal,
    UserDeleted,
    SingleMeasurement
}

/// <summary>
/// Active follows Critical and is 4, so numeric comparisons such as "&gt;= High" include it. New
/// members belong at the end to keep the existing numbers.
/// </summary>
internal enum Priority
{
    Low = 0,
    Normal = 1,
    High = 2,
    Critical = 3,
    Active
}

/// <summary>
/// global:: makes the type resolve from the root namespace, whatever other names are in scope.
/// </summary>
internal interface IJobSource
{
    global::AlneLor.Data.CylenixIms.Job Job
    {
        get;
    }
}

internal interface ICalculationProvider
{
    global::AlneLor.BralaTia.CalculationElement GetCalculationElement(double position);
}

/// <summary>
/// Each Keys class holds the literal table and column names used in SQL text. Renaming a constant
/// is harmless, but changing a string makes every query address a different column. Equal constant
/// names in different classes do not imply equal strings: JobId is "ji", "jd" or "jid" depending on
/// the table.
/// </summary>
internal static class JobKeys
{
    public const string TableName = "job";
    public const string Id = "id";
    public const string Name = "name";
    public const string Deleted = "del";
    public const string ColA = "a";
    public const string ColT = "t";
    public const string ColH = "h";
    public const string ColDt = "dt";
    public const string Guid = "guid";
    public const string ColSp = "sp";
}

/// <summary>
/// Shares JobId "ji" and Name "na" with MastKeys, while the job table's own name column is "name".
/// </summary>
internal static class MastFieldKeys
{
    public const string TableName = "mastfield";
    public const string Id = "id";
    public const string JobId = "ji";
    public const string Name = "na";
    public const string ColIv = "iv";
    public const string ColAl = "al";
    public const string ColRt = "rt";
    public const string ColMa = "ma";
    public const string ColMb = "mb";
    public const string ColGw = "gw";
    public const string ColIg = "ig";
    public const string ColEg = "eg";
    public const string ColOri = "ori";
    public const string ColSc = "sc";
    public const string ColLe = "le";
    public const string ColHc = "hc";
    public const string ColHa = "ha";
    public const string ColVa = "va";
    public const string ColBs = "bs";
    public const string ColSe = "se";
    public const string ColSn = "sn";
    public const string ColSl = "sl";
    public const string ColSm = "sm";
    public const string ColSh = "sh";
    public const string ColSgc = "sgc";
    public const string ColEe = "ee";
    public const string ColEn = "en";
    public const string ColEl = "el";
    public const string ColEc = "ec";
    public const string ColEh = "eh";
    public const string ColEgc = "egc";
    public const string ColAz = "az";
    public const string ColDi = "di";
    public const string ColDt = "dt";
    public const string ColGse = "gse";
    public const string ColGsn = "gsn";
    public const string ColGsl = "gsl";
    public const string ColGee = "gee";
    public const string ColGen = "gen";
    public const string ColGel = "gel";
    public const string ColTt = "tt";
    public const string ColTrb = "trb";
    public const string ColPt = "pt";
    public const string ColTtc = "ttc";
    public const string ColPtc = "ptc";
    public const string ColPo = "po";
    public const string ColC = "c";
    public const string ColT = "t";
    public const string Guid = "guid";
}

/// <summary>
/// Holds two table names, and nothing in the class marks which column constants belong to the plt
/// table.
/// </summary>
internal static class MastKeys
{
    public const string TableName = "mast";
    public const string PltTableName = "plt";
    public const string Id = "id";
    public const string JobId = "ji";
    public const string ColFi = "fi";
    public const string Name = "na";
    public const string ColCh = "ch";
    public const string ColG = "g";
    public const string ColCa = "ca";
    public const string ColU = "u";
    public const string ColEl = "el";
    public const string ColTr = "tr";
    public const string ColTy = "ty";
    public const string ColTrb = "trb";
    public const string ColLa = "la";
    public const string ColDe = "de";
    public const string ColDc = "dc";
    public const string ColDl = "dl";
    public const string ColRa = "ra";
    public const string ColDt = "dt";
    public const string ColBs = "bs";
    public const string ColE = "e";
    public const string ColN = "n";
    public const string ColEv = "ev";
    public const string ColOa = "oa";
    public const string ColDs = "ds";
    public const string ColMt = "mt";
    public const string ColHr = "hr";
    public const string ColA = "a";
    public const string ColRt = "rt";
    public const string ColTc = "tc";
    public const string ColPs = "ps";
    public const string ColPlsd = "plsd";
}

/// <summary>
/// JobId is "jd" here, not "ji", so code filtering by job must take the constant from this class.
/// </summary>
internal static class VptKeys
{
    public const string TableName = "vpt";
    public const string Id = "id";
    public const string JobId = "jd";
    public const string ColMd = "md";
    public const string ColTy = "ty";
    public const string ColCo = "co";
    public const string ColCa = "ca";
    public const string ColCh = "ch";
    public const string ColGc = "gc";
    public const string ColGa = "ga";
    public const string ColTr = "tr";
    public const string ColTa = "ta";
    public const string ColDc = "dc";
    public const string ColDe = "de";
    public const string ColHz = "hz";
    public const string ColVc = "vc";
    public const string ColSd = "sd";
    public const string ColAl = "al";
    public const string ColEa = "ea";
    public const string ColNo = "no";
    public const string ColEl = "el";
    public const string ColCt = "ct";
    public const string ColEc = "ec";
    public const string ColDl = "dl";
    public const string ColDv = "dv";
    public const string ColMn = "mn";
    public const string ColN = "n";
    public const string ColLa = "la";
    public const string ColTs = "ts";
    public const string ColTc = "tc";
    public const string ColPs = "ps";
    public const string ColPa = "pa";
}

/// <summary>
/// These are plain integers, not column names, unlike every other constant in these classes.
/// </summary>
internal static class LevelKeys
{
    public const int Level1 = 1;
    public const int Level2 = 2;
    public const int Level3 = 3;
}

internal static class VpopKeys
{
    public const string TableName = "vpop";
    public const string ColI = "i";
    public const string ColJ = "j";
    public const string ColM = "m";
    public const string ColN = "n";
    public const string ColH = "h";
    public const string ColC = "c";
}

internal static class VpoprKeys
{
    public const string TableName = "vpopr";
    public const string ColI = "i";
    public const string ColV = "v";
}

internal static class VtrKeys
{
    public const string TableName = "vtr";
    public const string ColI = "i";
    public const string ColJ = "j";
    public const string ColA = "a";
    public const string ColN = "n";
    public const string ColS = "s";
    public const string ColH = "h";
    public const string ColO = "o";
    public const string ColR = "r";
    public const string ColP = "p";
}

internal static class VgaKeys
{
    public const string TableName = "vga";
    public const string ColP = "p";
    public const string ColI = "i";
    public const string ColJ = "j";
    public const string ColC = "c";
    public const string ColGc = "gc";
    public const string ColN = "n";
    public const string ColS = "s";
}

internal static class TrafoJobKeys
{
    public const string TableName = "trafojob";
    public const string ColI = "i";
    public const string ColN = "n";
    public const string ColRfl = "rfl";
    public const string ColRpc = "rpc";
    public const string ColRsp = "rsp";
    public const string ColMsp = "msp";
    public const string ColDt = "dt";
    public const string ColErr = "err";
    public const string ColRw = "rw";
    public const string ColSc = "sc";
    public const string ColEc = "ec";
    public const string ColRh = "rh";
    public const string ColGim = "gim";
    public const string ColTqm = "tqm";
    public const string ColTqx = "tqx";
    public const string ColThm = "thm";
    public const string ColTxh = "txh";
    public const string ColP = "p";
    public const string ColH = "h";
    public const string Guid = "guid";
    public const string ColAty = "aty";
}

/// <summary>
/// ColI, ColTi, ColN, ColCd, ColCmt, ColCn, ColCh, ColRil, ColRir, ColTs and ColP carry the same
/// strings in TrafoResKeys.
/// </summary>
internal static class TrafoMpKeys
{
    public const string TableName = "trafomp";
    public const string ColI = "i";
    public const string ColTi = "ti";
    public const string ColN = "n";
    public const string ColCd = "cd";
    public const string ColCmt = "cmt";
    public const string ColCn = "cn";
    public const string ColCh = "ch";
    public const string ColGc = "gc";
    public const string ColEa = "ea";
    public const string ColNt = "nt";
    public const string ColEv = "ev";
    public const string ColCt = "ct";
    public const string ColGa = "ga";
    public const string ColRil = "ril";
    public const string ColRir = "rir";
    public const string ColTro = "tro";
    public const string ColPt = "pt";
    public const string ColTs = "ts";
    public const string ColP = "p";
}

internal static class TrafoResKeys
{
    public const string TableName = "trafores";
    public const string ColI = "i";
    public const string ColTi = "ti";
    public const string ColN = "n";
    public const string ColCd = "cd";
    public const string ColCmt = "cmt";
    public const string ColCn = "cn";
    public const string ColMca = "mca";
    public const string ColRca = "rca";
    public const string ColDhe = "dhe";
    public const string ColMla = "mla";
    public const string ColRla = "rla";
    public const string ColLpe = "lpe";
    public const string ColLpn = "lpn";
    public const string ColLpv = "lpv";
    public const string ColMpe = "mpe";
    public const string ColMpn = "mpn";
    public const string ColMpv = "mpv";
    public const string ColMle = "mle";
    public const string ColMln = "mln";
    public const string ColMlv = "mlv";
    public const string ColMre = "mre";
    public const string ColMrn = "mrn";
    public const string ColMve = "mve";
    public const string ColRpe = "rpe";
    public const string ColRpn = "rpn";
    public const string ColRpv = "rpv";
    public const string ColRle = "rle";
    public const string ColRln = "rln";
    public const string ColRlv = "rlv";
    public const string ColRre = "rre";
    public const string ColRrn = "rrn";
    public const string ColRrv = "rrv";
    public const string ColCh = "ch";
    public const string ColCgkm = "cgkm";
    public const string ColCikm = "cikm";
    public const string ColMga = "mga";
    public const string ColRga = "rga";
    public const string ColGel = "gel";
    public const string ColGer = "ger";
    public const string ColRil = "ril";
    public const string ColRir = "rir";
    public const string ColDll = "dll";
    public const string ColDlr = "dlr";
    public const string ColDhl = "dhl";
    public const string ColDhr = "dhr";
    public const string ColDhha = "dhha";
    public const string ColRha = "rha";
    public const string ColHdi = "hdi";
    public const string ColSlp = "slp";
    public const string ColRva = "rva";
    public const string ColLca = "lca";
    public const string ColDhca = "dhca";
    public const string ColHr = "hr";
    public const string ColPor = "por";
    public const string ColPty = "pty";
    public const string ColTs = "ts";
    public const string ColP = "p";
}

/// <summary>
/// "trail" and TrrailKeys' "trrail" differ by one letter and are different tables with different
/// columns.
/// </summary>
internal static class TrailKeys
{
    public const string TableName = "trail";
    public const string ColI = "i";
    public const string ColN = "n";
    public const string ColS = "s";
    public const string ColP = "p";
}

internal static class TrrailKeys
{
    public const string TableName = "trrail";
    public const string ColT = "t";
    public const string ColI = "i";
    public const string ColN = "n";
    public const string ColO = "o";
    public const string ColG = "g";
    public const string ColC = "c";
    public const string ColQ = "q";
    public const string ColH = "h";
    public const string ColS = "s";
    public const string ColA = "a";
    public const string ColB = "b";
    public const string ColD = "d";
    public const string ColE = "e";
    public const string ColF = "f";
    public const string ColJ = "j";
    public const string ColK = "k";
    public const string ColP = "p";
}

/// <summary>
/// Two tables share this class, and the Entry constants belong to EntryTableName. Id is spelled
/// "Id", which SQLite matches without regard to case, so it addresses the same column that "id"
/// would.
/// </summary>
internal static class SbrKeys
{
    public const string TableName = "sbr";
    public const string Id = "Id";
    public const string Name = "na";
    public const string ColTi = "ti";
    public const string ColP = "p";
    public const string ColTr = "tr";
    public const string ColS = "s";
    public const string ColMd = "md";
    public const string ColR = "r";
    public const string ColB = "b";
    public const string ColA = "a";
    public const string ColG = "g";
    public const string ColCd = "cd";
    public const string ColTrh = "trh";
    public const string ColTri = "tri";
    public const string EntryTableName = "sbe";
    public const string EntryId = "Id";
    public const string EntryColRId = "rId";
    public const string EntryColIst = "ist";
    public const string EntryColE = "e";
    public const string EntryColN = "n";
    public const string EntryColEl = "el";
    public const string EntryColPn = "pn";
    public const string EntryColDcr = "dcr";
    public const string EntryColCo = "co";
    public const string EntryColDp = "dp";
    public const string EntryColSc = "sc";
    public const string EntryColEc = "ec";
    public const string EntryColHdp = "hdp";
    public const string EntryColCa = "ca";
    public const string EntryColDd = "dd";
    public const string EntryColDh = "dh";
    public const string EntryColDc = "dc";
    public const string EntryColH = "h";
    public const string EntryColHg = "hg";
    public const string EntryColO = "o";
    public const string EntryColCl = "cl";
    public const string EntryColT = "t";
    public const string EntryColA = "a";
}

internal static class PsrJobKeys
{
    public const string TableName = "psrjob";
    public const string Id = "id";
    public const string ColA = "a";
    public const string ColB = "b";
    public const string ColC = "c";
    public const string ColD = "d";
    public const string ColT = "t";
    public const string ColE = "e";
    public const string ColF = "f";
    public const string ColP = "p";
}

/// <summary>
/// JobId is "jid" here, unlike in the mast and vpt classes.
/// </summary>
internal static class PsrRecordKeys
{
    public const string TableName = "psrrecord";
    public const string Id = "id";
    public const string JobId = "jid";
    public const string ColN = "n";
    public const string ColC = "c";
    public const string ColGc = "gc";
    public const string ColDh = "dh";
    public const string ColDl = "dl";
    public const string ColDc = "dc";
    public const string ColG = "g";
    public const string ColPt = "pt";
    public const string ColP = "p";
}

/// <summary>
/// Also holds a second table name, SpTableName. The column constants do not say which of the two
/// tables they belong to.
/// </summary>
internal static class QrtcKeys
{
    public const string TableName = "qrtc";
    public const string SpTableName = "qrtcsp";
    public const string ColRfid = "rfid";
    public const string Id = "id";
    public const string ColA = "a";
    public const string ColB = "b";
    public const string ColTr = "tr";
    public const string ColC = "c";
    public const string ColD = "d";
    public const string ColE = "e";
    public const string ColF = "f";
    public const string ColG = "g";
    public const string ColK = "k";
    public const string ColL = "l";
    public const string ColM = "m";
    public const string ColN = "n";
    public const string ColO = "o";
    public const string ColP = "p";
    public const string ColQ = "q";
    public const string ColR = "r";
    public const string ColS = "s";
    public const string ColH = "h";
    public const string ColI = "i";
    public const string ColJ = "j";
    public const string ColT = "t";
    public const string ColSp = "sp";
}

/// <summary>
/// SpTableName is "qrtcspr", a separate table. ColTrid "trid" is declared with the same string in
/// QrrtcrKeys.
/// </summary>
internal static class QrtcrKeys
{
    public const string TableName = "qrtcr";
    public const string SpTableName = "qrtcspr";
    public const string Id = "id";
    public const string ColTrid = "trid";
    public const string ColA = "a";
    public const string ColB = "b";
    public const string ColC = "c";
    public const string ColD = "d";
    public const string ColE = "e";
    public const string ColF = "f";
    public const string ColG = "g";
    public const string ColH = "h";
    public const string ColI = "i";
    public const string ColJ = "j";
    public const string ColK = "k";
    public const string ColL = "l";
    public const string ColM = "m";
    public const string ColN = "n";
    public const string ColTq = "tq";
    public const string ColO = "o";
    public const string ColP = "p";
    public const string ColQ = "q";
    public const string ColR = "r";
    public const string ColS = "s";
    public const string ColT = "t";
    public const string ColU = "u";
    public const string ColV = "v";
    public const string ColW = "w";
    public const string ColX = "x";
    public const string ColY = "y";
    public const string ColTs = "ts";
    public const string ColTa = "ta";
    public const string ColZ = "z";
    public const string ColTr = "tr";
    public const string ColTz = "tz";
    public const string ColTx = "tx";
    public const string ColTy = "ty";
    public const string ColPa = "pa";
    public const string ColHe = "he";
    public const string ColRad = "rad";
    public const string ColHr = "hr";
    public const string ColHor = "hor";
    public const string ColGv = "gv";
    public const string ColCc = "cc";
    public const string ColLe = "le";
    public const string ColLf = "lf";
    public const string ColLg = "lg";
    public const string ColLh = "lh";
    public const string ColLi = "li";
    public const string ColLj = "lj";
    public const string ColLo = "lo";
    public const string ColLp = "lp";
    public const string ColLr = "lr";
    public const string ColLs = "ls";
    public const string ColLt = "lt";
    public const string ColLu = "lu";
    public const string ColLv = "lv";
    public const string ColLw = "lw";
    public const string ColLx = "lx";
    public const string ColLy = "ly";
    public const string ColRe = "re";
    public const string ColRf = "rf";
    public const string ColRg = "rg";
    public const string ColRh = "rh";
    public const string ColRi = "ri";
    public const string ColRj = "rj";
    public const string ColRo = "ro";
    public const string ColRp = "rp";
    public const string ColRr = "rr";
    public const string ColRs = "rs";
    public const string ColRt = "rt";
    public const string ColRu = "ru";
    public const string ColRv = "rv";
    public const string ColRw = "rw";
    public const string ColRx = "rx";
    public const string ColRy = "ry";
    public const string ColCe = "ce";
    public const string ColCf = "cf";
    public const string ColCg = "cg";
    public const string ColCh = "ch";
    public const string ColCi = "ci";
    public const string ColCj = "cj";
    public const string ColIl = "il";
    public const string ColIr = "ir";
    public const string ColTm = "tm";
}

internal static class QrmksKeys
{
    public const string TableName = "qrmks";
    public const string Id = "id";
    public const string ColA = "a";
    public const string ColB = "b";
    public const string ColTr = "tr";
    public const string ColC = "c";
    public const string ColD = "d";
    public const string ColE = "e";
    public const string ColF = "f";
    public const string ColG = "g";
    public const string ColH = "h";
    public const string ColI = "i";
    public const string ColJ = "j";
    public const string ColK = "k";
    public const string ColL = "l";
    public const string ColV = "v";
    public const string ColW = "w";
    public const string ColTs = "ts";
    public const string ColSn = "sn";
    public const string ColPic = "pic";
    public const string ColX = "x";
}

internal static class QrmksrKeys
{
    public const string TableName = "qrmksr";
    public const string Id = "id";
    public const string ColMksid = "mksid";
    public const string ColA = "a";
    public const string ColB = "b";
    public const string ColC = "c";
    public const string ColD = "d";
    public const string ColE = "e";
    public const string ColF = "f";
    public const string ColG = "g";
    public const string ColH = "h";
    public const string ColI = "i";
    public const string ColJ = "j";
    public const string ColK = "k";
    public const string ColL = "l";
    public const string ColM = "m";
    public const string ColN = "n";
    public const string ColO = "o";
    public const string ColP = "p";
    public const string ColQ = "q";
    public const string ColR = "r";
    public const string ColS = "s";
    public const string ColV = "v";
    public const string ColW = "w";
    public const string ColX = "x";
    public const string ColY = "y";
    public const string ColT = "t";
    public const string ColU = "u";
    public const string ColHr = "hr";
    public const string ColZ = "z";
}

/// <summary>
/// QrsrKeys and QrtucKeys declare the same six constants with the same strings, as do the first six
/// column constants of QrtcKeys and QrmksKeys; only TableName tells these tables apart.
/// </summary>
internal static class QrsrKeys
{
    public const string TableName = "qrsr";
    public const string Id = "id";
    public const string ColA = "a";
    public const string ColB = "b";
    public const string ColTr = "tr";
    public const string ColC = "c";
    public const string ColD = "d";
}

internal static class QrsrrKeys
{
    public const string TableName = "qrsrr";
    public const string Id = "id";
    public const string ColSrid = "srid";
    public const string ColC = "c";
    public const string ColD = "d";
    public const string ColE = "e";
    public const string ColF = "f";
    public const string ColG = "g";
    public const string ColH = "h";
    public const string ColI = "i";
    public const string ColT = "t";
    public const string ColJ = "j";
    public const string ColV = "v";
    public const string ColK = "k";
    public const string ColL = "l";
    public const string ColM = "m";
    public const string ColN = "n";
    public const string ColO = "o";
    public const string ColP = "p";
    public const string ColQ = "q";
    public const string ColR = "r";
    public const string ColZ = "z";
    public const string ColHr = "hr";
}

internal static class QrtucKeys
{
    public const string TableName = "qrtuc";
    public const string Id = "id";
    public const string ColA = "a";
    public const string ColB = "b";
    public const string ColTr = "tr";
    public const string ColC = "c";
    public const string ColD = "d";
}

internal static class QrtucrKeys
{
    public const string TableName = "qrtucr";
    public const string Id = "id";
    public const string ColTcid = "tcid";
    public const string Name = "na";
    public const string ColCd = "cd";
    public const string ColC = "c";
    public const string ColD = "d";
    public const string ColEi = "ei";
    public const string ColEh = "eh";
    public const string ColEv = "ev";
    public const string ColE = "e";
    public const string ColF = "f";
    public const string ColG = "g";
    public const string ColH = "h";
    public const string ColI = "i";
    public const string ColJ = "j";
    public const string ColK = "k";
    public const string ColL = "l";
    public const string ColM = "m";
    public const string ColN = "n";
    public const string ColO = "o";
    public const string ColP = "p";
    public const string ColQ = "q";
    public const string ColR = "r";
    public const string ColS = "s";
    public const string ColW = "w";
    public const string ColA = "a";
    public const string ColWb = "wb";
    public const string ColWc = "wc";
    public const string ColV = "v";
    public const string ColT = "t";
    public const string ColX = "x";
    public const string ColY = "y";
    public const string ColU = "u";
    public const string ColZ = "z";
    public const string ColB = "b";
    public const string ColHr = "hr";
    public const string ColT2 = "t";
    public const string ColA2 = "a";
    public const string ColV2 = "v";
}

/// <summary>
/// Unlike QrtcKeys and its siblings, this class has no ColB and no ColTr.
/// </summary>
internal static class QrrtcKeys
{
    public const string TableName = "qrrtc";
    public const string Id = "id";
    public const string ColA = "a";
    public const string ColC = "c";
    public const string ColD = "d";
    public const string ColE = "e";
    public const string ColF = "f";
    public const string ColG = "g";
    public const string ColK = "k";
    public const string ColL = "l";
    public const string ColM = "m";
    public const string ColH = "h";
}

internal static class QrrtcrKeys
{
    public const string TableName = "qrrtcr";
    public const string Id = "id";
    public const string ColTrid = "trid";
    public const string ColA = "a";
    public const string ColB = "b";
    public const string ColC = "c";
    public const string ColD = "d";
    public const string ColK = "k";
    public const string ColL = "l";
    public const string ColN = "n";
    public const string ColQ = "q";
    public const string ColR = "r";
    public const string ColS = "s";
    public const string ColU = "u";
    public const string ColW = "w";
    public const string ColY = "y";
    public const string ColTs = "ts";
    public const string ColTa = "ta";
    public const string ColZ = "z";
    public const string ColHr = "hr";
}

internal static class QrstrKeys
{
    public const string TableName = "qrstr";
    public const string Id = "id";
    public const string ColAa = "aa";
    public const string ColDs = "ds";
    public const string ColAb = "ab";
    public const string ColTr = "tr";
    public const string ColAc = "ac";
    public const string ColAd = "ad";
    public const string ColDt = "dt";
    public const string ColDu = "du";
    public const string ColDv = "dv";
    public const string ColDx = "dx";
    public const string ColDy = "dy";
    public const string ColDz = "dz";
    public const string ColZc = "zc";
    public const string ColCs = "cs";
    public const string ColCt = "ct";
    public const string ColCu = "cu";
    public const string ColCv = "cv";
    public const string ColAf = "af";
    public const string ColCw = "cw";
    public const string ColCx = "cx";
    public const string ColCy = "cy";
    public const string ColAg = "ag";
    public const string ColAh = "ah";
    public const string ColAi = "ai";
    public const string ColAj = "aj";
    public const string ColAk = "ak";
    public const string ColAl = "al";
    public const string ColAn = "an";
    public const string ColAo = "ao";
    public const string ColAp = "ap";
    public const string ColAq = "aq";
    public const string ColMa = "ma";
    public const string ColMb = "mb";
    public const string ColAr = "ar";
    public const string ColAm = "am";
    public const string ColSt = "st";
    public const string ColAu = "au";
    public const string ColAv = "av";
    public const string ColAw = "aw";
    public const string ColAx = "ax";
    public const string ColAy = "ay";
    public const string ColAz = "az";
    public const string ColBa = "ba";
    public const string ColBb = "bb";
    public const string ColBc = "bc";
    public const string ColBd = "bd";
    public const string ColBe = "be";
    public const string ColBf = "bf";
    public const string ColBg = "bg";
    public const string ColBh = "bh";
    public const string ColBi = "bi";
    public const string ColBj = "bj";
    public const string ColBk = "bk";
    public const string ColBl = "bl";
    public const string ColBm = "bm";
    public const string ColBn = "bn";
    public const string ColBo = "bo";
    public const string ColBu = "bu";
    public const string ColBv = "bv";
    public const string ColBx = "bx";
    public const string ColBw = "bw";
    public const string ColBz = "bz";
    public const string ColCa = "ca";
    public const string ColCb = "cb";
    public const string ColCc = "cc";
    public const string ColCd = "cd";
    public const string ColCf = "cf";
    public const string ColCh = "ch";
    public const string ColCi = "ci";
    public const string ColCj = "cj";
    public const string ColCk = "ck";
    public const string ColCl = "cl";
    public const string ColCm = "cm";
    public const string ColCn = "cn";
    public const string ColCo = "co";
    public const string ColCp = "cp";
    public const string ColCq = "cq";
    public const string ColCr = "cr";
}

internal static class QrstrrKeys
{
    public const string TableName = "qrstrr";
    public const string Id = "id";
    public const string ColSid = "sid";
    public const string ColAa = "aa";
    public const string ColAb = "ab";
    public const string ColAc = "ac";
    public const string ColDd = "dd";
    public const string ColDn = "dn";
    public const string ColDp = "dp";
    public const string ColAe = "ae";
    public const string ColAf = "af";
    public const string ColAg = "ag";
    public const string ColAh = "ah";
    public const string ColAi = "ai";
    public const string ColAj = "aj";
    public const string ColAk = "ak";
    public const string ColAl = "al";
    public const string ColAm = "am";
    public const string ColAn = "an";
    public const string ColAo = "ao";
    public const string ColAp = "ap";
    public const string ColAq = "aq";
    public const string ColAr = "ar";
    public const string ColSs = "ss";
    public const string ColTt = "tt";
    public const string ColAu = "au";
    public const string ColAv = "av";
    public const string ColAw = "aw";
    public const string ColAx = "ax";
    public const string ColDq = "dq";
    public const string ColAy = "ay";
    public const string ColAz = "az";
    public const string ColBa = "ba";
    public const string ColBb = "bb";
    public const string ColBc = "bc";
    public const string ColBd = "bd";
    public const string ColBe = "be";
    public const string ColBf = "bf";
    public const string ColBg = "bg";
    public const string ColBh = "bh";
    public const string ColBi = "bi";
    public const string ColBj = "bj";
    public const string ColBk = "bk";
    public const string ColBl = "bl";
    public const string ColBm = "bm";
    public const string ColBn = "bn";
    public const string ColBo = "bo";
    public const string ColBp = "bp";
    public const string ColBq = "bq";
    public const string ColBr = "br";
    public const string ColBs = "bs";
    public const string ColBt = "bt";
    public const string ColBu = "bu";
    public const string ColBv = "bv";
    public const string ColBw = "bw";
    public const string ColBx = "bx";
    public const string ColYy = "yy";
    public const string ColBz = "bz";
    public const string ColCy = "cy";
    public const string ColCa = "ca";
    public const string ColCb = "cb";
    public const string ColCc = "cc";
    public const string ColCd = "cd";
    public const string ColCe = "ce";
    public const string ColCf = "cf";
    public const string ColCg = "cg";
    public const string ColCh = "ch";
    public const string ColDr = "dr";
    public const string ColCi = "ci";
    public const string ColCj = "cj";
    public const string ColCm = "cm";
    public const string ColCn = "cn";
    public const string ColCo = "co";
    public const string ColCr = "cr";
    public const string ColCs = "cs";
    public const string ColCt = "ct";
    public const string ColCu = "cu";
    public const string ColCv = "cv";
    public const string ColDa = "da";
    public const string ColDc = "dc";
    public const string ColDf = "df";
    public const string ColDg = "dg";
    public const string ColDh = "dh";
    public const string ColDi = "di";
    public const string ColDj = "dj";
    public const string ColDk = "dk";
    public const string ColDl = "dl";
    public const string ColDm = "dm";
    public const string ColDs = "ds";
    public const string ColDt = "dt";
    public const string ColDu = "du";
    public const string ColDv = "dv";
}

/// <summary>
/// This is a table of its own beside qrstr. Most constants repeat QrstrKeys with the same strings,
/// but it lacks ColAf and ColBh to ColBk and adds ColDa to ColDc and ColDf to ColDk, so the two
/// classes are not interchangeable where those are used.
/// </summary>
internal static class QrstrRil2018Keys
{
    public const string TableName = "qrstr_ril2018";
    public const string Id = "id";
    public const string ColAa = "aa";
    public const string ColDs = "ds";
    public const string ColAb = "ab";
    public const string ColTr = "tr";
    public const string ColAc = "ac";
    public const string ColAd = "ad";
    public const string ColDt = "dt";
    public const string ColDu = "du";
    public const string ColDv = "dv";
    public const string ColDx = "dx";
    public const string ColDy = "dy";
    public const string ColDz = "dz";
    public const string ColZc = "zc";
    public const string ColDa = "da";
    public const string ColDb = "db";
    public const string ColCs = "cs";
    public const string ColCt = "ct";
    public const string ColCu = "cu";
    public const string ColCv = "cv";
    public const string ColCw = "cw";
    public const string ColCx = "cx";
    public const string ColCy = "cy";
    public const string ColAg = "ag";
    public const string ColAh = "ah";
    public const string ColAi = "ai";
    public const string ColDc = "dc";
    public const string ColDf = "df";
    public const string ColDg = "dg";
    public const string ColAj = "aj";
    public const string ColAk = "ak";
    public const string ColAl = "al";
    public const string ColAn = "an";
    public const string ColAo = "ao";
    public const string ColDh = "dh";
    public const string ColDi = "di";
    public const string ColAp = "ap";
    public const string ColAq = "aq";
    public const string ColMa = "ma";
    public const string ColMb = "mb";
    public const string ColAr = "ar";
    public const string ColAm = "am";
    public const string ColSt = "st";
    public const string ColAu = "au";
    public const string ColAv = "av";
    public const string ColAw = "aw";
    public const string ColAx = "ax";
    public const string ColAy = "ay";
    public const string ColAz = "az";
    public const string ColBa = "ba";
    public const string ColBb = "bb";
    public const string ColBc = "bc";
    public const string ColBd = "bd";
    public const string ColBe = "be";
    public const string ColBf = "bf";
    public const string ColBg = "bg";
    public const string ColBl = "bl";
    public const string ColBm = "bm";
    public const string ColBn = "bn";
    public const string ColBo = "bo";
    public const string ColBu = "bu";
    public const string ColBv = "bv";
    public const string ColBx = "bx";
    public const string ColBw = "bw";
    public const string ColBz = "bz";
    public const string ColCa = "ca";
    public const string ColCb = "cb";
    public const string ColCc = "cc";
    public const string ColCd = "cd";
    public const string ColDj = "dj";
    public const string ColDk = "dk";
    public const string ColCf = "cf";
    public const string ColCh = "ch";
    public const string ColCi = "ci";
    public const string ColCj = "cj";
    public const string ColCk = "ck";
    public const string ColCl = "cl";
    public const string ColCm = "cm";
    public const string ColCn = "cn";
    public const string ColCo = "co";
    public const string ColCp = "cp";
    public const string ColCq = "cq";
    public const string ColCr = "cr";
}
