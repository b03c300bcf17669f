// Values read from one element of a Rec measure file (the limit holders are in Limits.cs).

/// <summary>
/// Profiler constants of a trolley; no profiler is made while Radius is NaN.
/// </summary>
internal class ProfileValues
{
    public double BaseHeight = double.NaN, BaseLateral = double.NaN, BaseBodyHeight = double.NaN, BaseBodyLateral = double.NaN, Radius = double.NaN, BaseHoffset = double.NaN;
}

/// <summary>
/// Rail data of a profile point: polar values, coordinates, one value and the rail norm.
/// </summary>
internal class RailInfo
{
    public CutoffTriple Polar = new CutoffTriple();
    public ToleranceLimits Coordinates = new ToleranceLimits();
    public double Value = double.NaN;
    public AlneLor.DBNormRail NormRail;
}
