// Values read from one element of a Rec measure file; a value the file does not give stays NaN.

internal class ToleranceLimits
{
    public double LimitOne = double.NaN, LimitTwo = double.NaN, LimitThree = double.NaN;
}

internal class CutoffTriple
{
    public double CutoffOne = double.NaN, CutoffTwo = double.NaN, CutoffThree = double.NaN;
}

internal class ThresholdPair
{
    public double ThresholdOne = double.NaN, ThresholdTwo = double.NaN;
}

internal class Offset
{
    public double Shift = 0.0;
}

internal class ErrorLimits
{
    public double ErrorOne = double.NaN, ErrorTwo = double.NaN, ErrorThree = double.NaN, ErrorFour = double.NaN, ErrorFive = double.NaN;

    /// <summary>True once the file gave any of the first three limits.</summary>
    public bool HasMeasurement => !double.IsNaN(ErrorOne) || !double.IsNaN(ErrorTwo) || !double.IsNaN(ErrorThree);
}

internal class SpreadLimits
{
    public double SpreadOne = double.NaN, SpreadTwo = double.NaN, SpreadThree = double.NaN;
}

internal class SearchLimits
{
    public double SearchLimitOne = double.NaN, SearchLimitTwo = double.NaN, SearchLimitThree = double.NaN;
}

/// <summary>
/// Kept with a measure point; the file gives no values for it.
/// </summary>
internal class CombinedLimits
{
}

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
