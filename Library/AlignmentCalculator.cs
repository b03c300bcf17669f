using System.Collections.Generic;
using System.Linq;
using IxmeTix;
using IxmeTix.Berechnung;
using Brimeto.Rw.JalneLin;
using Brimeto.Rw.JalneLin.Interfaces;
using TortaDex;

/// <summary>
/// Alignment from band files, computed by the kernel (CCylenixCalc). The axis carries the
/// geometry and its station is the local chainage; the chainage line carries the stationing and
/// its station is the internal chainage. The kernel allows forward chainage jumps only, so a
/// global chainage has one representation and equals the internal one.
/// </summary>
public class AlignmentCalculator : IAlignment
{
    private readonly string horAlignmentFile = "";
    private readonly string horAlignmentKmFile = "";
    private readonly string vertAlignmentFile = "";
    private readonly string cantAlignmentFile = "";
    private readonly string gaugeExtensionFile = "";

    public AlignmentCalculator()
    {
        Calculator = new CCylenixCalc();
    }

    /// <summary>
    /// The six flags in the factory's order: indirect calculation, vertical and cant referred to
    /// the chainage line, perpendicular to gradient and to cant, gauge extension referred to the
    /// chainage line. An empty chainage file makes the axis its own chainage line.
    /// </summary>
    public AlignmentCalculator(bool indBerKmtr, bool gradBezugZuKmtr, bool berSenkGrad, bool ueBezugZuKmtr, bool berSenkZurUe, bool gaugeExtZuKmtr, string hFile, string cFile, string vFile, string cantFile, string gExtFile, VerticalCurveType es, double alignOffsetTolerance)
    {
        horAlignmentFile = hFile;
        horAlignmentKmFile = cFile;
        vertAlignmentFile = vFile;
        cantAlignmentFile = cantFile;
        gaugeExtensionFile = gExtFile;
        VerticalCurveType = es;
        Calculator = new CCylenixCalc(indBerKmtr, gradBezugZuKmtr, berSenkGrad, ueBezugZuKmtr, berSenkZurUe, false, gaugeExtZuKmtr, hFile, cFile, vFile, cantFile, gExtFile, alignOffsetTolerance);
    }

    public CCylenixCalc Calculator { get; }

    public VerticalCurveType VerticalCurveType { get; }

    public string PrecamberFilePath { get; protected set; } = "";

    public List<IPrecamberRecord> PrecamberRecords { get; protected set; }

    public string HorAlignmentFile => horAlignmentFile;

    public string HorAlignmentKmFile => horAlignmentKmFile;

    public string CantAlignmentFile => cantAlignmentFile;

    public bool CantRef2Chainage => Calculator.UeBezugZuKmtr;

    public string VertAlignmentFile => vertAlignmentFile;

    public bool VertAlignRef2Chainage => Calculator.GradBezugZuKmtr;

    public string GaugeExtensionFile => gaugeExtensionFile;

    public bool GaugeExt2Chainage => Calculator.GaugeExpanZuKmtr;

    public string PrecamberFile => PrecamberFilePath;

    public List<IPrecamberRecord> Precamber => PrecamberRecords;

    public bool SolutionIsSingular => true;

    public bool ContainsChainageJumps => GetChainageJumps().Any();

    public double MaxOffsetValue
    {
        get => Calculator.BorderValue;
        set => Calculator.BorderValue = value;
    }

    public bool IndCalcChainage
    {
        get => Calculator.IndBerKmtr;
        set => Calculator.IndBerKmtr = value;
    }

    public bool CalcPerpendicular2VertAlign
    {
        get => Calculator.BerSenkGrad;
        set => Calculator.BerSenkGrad = value;
    }

    public bool CalcPerpendicular2Cant
    {
        get => Calculator.BerSenkZurUe;
        set => Calculator.BerSenkZurUe = value;
    }

    public Direction DirRefRail
    {
        get => ToDirection(Calculator.DirRefRail);
        set => Calculator.DirRefRail = ToKernelDirection(value);
    }

    public Direction ElevRefRail
    {
        get => ToDirection(Calculator.ElevRefRail);
        set => Calculator.ElevRefRail = ToKernelDirection(value);
    }

    /// <summary>
    /// The plain alignment makes no adjustments, so there is no separate initial result.
    /// </summary>
    public virtual TrafoResult InitialTrafoResult => null;

    public CTrasse Axis => Calculator.Achse;

    public CTrasse Chainage => Calculator.Kilometer;

    /// <summary>
    /// The kernel gives the reference line point only; a station it cannot compute gives NaN
    /// coordinates. Lateral and height have no place in the minimal result.
    /// </summary>
    public virtual TrafoResult Align2Cart(double internalChainage, double lateral, double height, double refGauge, double incBase)
    {
        return new TrafoResultMinimal(Calculator.Transform(internalChainage, refGauge, incBase));
    }

    /// <summary>
    /// Projects the measured point onto the axis (CTrasse.umformung) and computes the alignment
    /// at the foot point: lateral is the horizontal offset from the axis (right positive), DeltaH
    /// the height above the reference line point. A point off the axis gives NaN values.
    /// </summary>
    public virtual TrafoResult Cart2Align(Measurement m, double refGauge, double incBase)
    {
        AIPoint point = m.MeasuredPoint;
        CCommon.Coo3D p = new CCommon.Coo3D { dEast = point.East, dNorth = point.North, dHeight = point.Elevation };
        double station = double.NaN, lateral = double.NaN;
        double chainage = Axis.umformung(p, ref station, ref lateral) == RETURNCODE.OK ? LocalToInternalChainage(station) : double.NaN;
        TrafoResult reference = Align2Cart(chainage, 0, 0, refGauge, incBase);
        AIPoint line = reference.RefLinePoint;
        double deltaH = point.Elevation - line.Elevation;
        return new TrafoResultFull
        {
            Station = reference.Station, StationOnChainage = reference.StationOnChainage, RefLinePoint = line, LinePoint = line.Clone(),
            RefCant = reference.RefCant, Cant = reference.RefCant, RefGauge = reference.RefGauge, Gauge = reference.RefGauge,
            HeightRefLine = reference.HeightRefLine, PositionRefLine = reference.PositionRefLine, MeasuredPoint = point.Clone(),
            Lateral = lateral, RefLateral = lateral, DeltaH = deltaH,
            SlopeLateral = double.NaN, RefSlopeLateral = double.NaN, CrossDistanceMP = double.NaN, SlopeCrossDistanceMP = double.NaN, SlopeHeightOverCrossRaillineMP = double.NaN,
            PointLeft = new AIPoint(), PointRight = new AIPoint(), RefPointLeft = new AIPoint(), RefPointRight = new AIPoint()
        };
    }

    public virtual TrafoResult Cart2Align(Measurement m, Parameter p)
    {
        return Cart2Align(m, p.NormGauge, p.BaseCant);
    }

    /// <summary>
    /// Bearing of the axis in gon; NaN where the axis cannot be computed.
    /// </summary>
    public double Bearing(double chainageOnAxis)
    {
        CCommon.Coo3D p = new CCommon.Coo3D();
        double t = double.NaN;
        return Axis.berechnePunkt(chainageOnAxis, p, ref t) == RETURNCODE.OK ? CCommon.ConvRadToGon(t) : double.NaN;
    }

    public bool GenerateProjectStartAndEnd(ref double startKM, ref double endKM)
    {
        if (Axis == null)
        {
            return false;
        }
        double min = double.NaN, max = double.NaN;
        Axis.getValidStationRange(ref min, ref max);
        double start = LocalToInternalChainage(min);
        double end = LocalToInternalChainage(max);
        if (double.IsNaN(start) || double.IsNaN(end))
        {
            return false;
        }
        startKM = start;
        endKM = end;
        return true;
    }

    /// <summary>
    /// A fixed left or right height reference rail wins; otherwise the axis main points decide.
    /// </summary>
    public Direction HeightReferenceRail(double chainageOnAxis)
    {
        if (ElevRefRail != Direction.NULL)
        {
            return ElevRefRail;
        }
        return ToDirection(Calculator.getHRefLine(chainageOnAxis));
    }

    /// <summary>
    /// Cant of the left rail for LEFT, of the right rail for any other direction; read on the
    /// chainage line when cant refers to it. NaN where the cant band gives no value.
    /// </summary>
    public virtual double GetCant(double chainageOnAxis, Direction direction)
    {
        CTrasse line = CantRef2Chainage ? Chainage : Axis;
        double station = CantRef2Chainage ? LocalToInternalChainage(chainageOnAxis) : chainageOnAxis;
        double right = 0, left = 0, cant = 0, lift = 0;
        CTrasse.CALC_ISOLAGE side = CTrasse.CALC_ISOLAGE.ERROR;
        if (line.ErmittleUe(station, ref right, ref left, ref cant, ref lift, ref side) != RETURNCODE.OK)
        {
            return double.NaN;
        }
        return direction == Direction.LEFT ? left : right;
    }

    public double Radius(double chainageOnAxis)
    {
        CCommon.Coo3D p = new CCommon.Coo3D();
        double t = double.NaN, radius = double.NaN;
        return Axis.berechnePunkt(chainageOnAxis, p, ref t, ref radius) == RETURNCODE.OK ? radius : double.NaN;
    }

    public double GlobalToInternalChainage(double globalChainage, bool lower)
    {
        return globalChainage;
    }

    public double[] GlobalToInternalChainage(double globalChainage)
    {
        return new[] { globalChainage };
    }

    public double InternalToGlobalChainage(double internalChainage)
    {
        return internalChainage;
    }

    /// <summary>
    /// Chainage line station to axis station; NaN where the chainage line gives no point.
    /// </summary>
    public double InternalToLocalChainage(double internalChainage)
    {
        return CTrasse.ChanaigeStationToGeomStation(Axis, Chainage, internalChainage, 0.0, StationMode);
    }

    /// <summary>
    /// Axis station to chainage line station; NaN outside the axis.
    /// </summary>
    public double LocalToInternalChainage(double localStation)
    {
        return CTrasse.GeomStationToChanaigeStation(Axis, Chainage, localStation, StationMode);
    }

    public MainPointList GetMainPoints(CCylenixCalc.ALIGNMENT_TYPE alignmentType)
    {
        return Calculator.GetMainPoints(alignmentType);
    }

    public CTrasse.ELEMENT_HPTPKT MainPointInformation(CCylenixCalc.ALIGNMENT_TYPE alignmentType, double internalChainage, double range)
    {
        return Calculator.MainPointInformation(alignmentType, internalChainage, range);
    }

    /// <summary>
    /// The chainage jumps of the chainage line: from the station before the jump to the one after.
    /// </summary>
    internal IEnumerable<ChainageSpan> GetChainageJumps()
    {
        List<CTrasse.ELEMENT_KURVE> k = Chainage?.K ?? new List<CTrasse.ELEMENT_KURVE>();
        for (int i = 0; i + 1 < k.Count; i++)
        {
            if (k[i].art == CTrasse.STATIONSSPRUNG)
            {
                yield return new ChainageSpan(k[i].station, k[i + 1].station, 0.0);
            }
        }
    }

    private CTrasse.CALC_STATION_MODE StationMode => IndCalcChainage ? CTrasse.CALC_STATION_MODE.MIT_INDIZIERUNG : CTrasse.CALC_STATION_MODE.PUNKTGENAU;

    private static Direction ToDirection(CTrasse.Direction direction)
    {
        switch (direction)
        {
            case CTrasse.Direction.LINKS: return Direction.LEFT;
            case CTrasse.Direction.RECHTS: return Direction.RIGHT;
            default: return Direction.NULL;
        }
    }

    private static CTrasse.Direction ToKernelDirection(Direction direction)
    {
        switch (direction)
        {
            case Direction.LEFT: return CTrasse.Direction.LINKS;
            case Direction.RIGHT: return CTrasse.Direction.RECHTS;
            default: return CTrasse.Direction.DONT_CARE;
        }
    }
}
