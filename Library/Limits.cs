/*
 * Small mutable holders for tolerance, threshold, cutoff, error, search and spread limits, each
 * field starting at 1E+08, except Offset's single shift, which starts at 0. CombinedLimits creates
 * and owns one SpreadLimits and one SearchLimits. ErrorLimits alone adds logic, reporting whether
 * any of its first three values holds a number.
 */
using AlneLor.TalvoDor.Constants;

internal class ToleranceLimits
{
    public double LimitOne;
    public double LimitTwo;
    public double LimitThree;

    public ToleranceLimits()
    {
        LimitOne = 1E+08;
        LimitTwo = 1E+08;
        LimitThree = 1E+08;
    }
}
internal class ThresholdPair
{
    public double ThresholdOne;
    public double ThresholdTwo;

    public ThresholdPair()
    {
        ThresholdOne = 1E+08;
        ThresholdTwo = 1E+08;
    }
}
internal class Offset
{
    public double Shift;

    public Offset()
    {
        Shift = 0;
    }
}
internal class CutoffTriple
{
    public double CutoffOne;
    public double CutoffTwo;
    public double CutoffThree;

    public CutoffTriple()
    {
        CutoffOne = 1E+08;
        CutoffTwo = 1E+08;
        CutoffThree = 1E+08;
    }
}
internal class ErrorLimits
{
    public double ErrorOne;
    public double ErrorTwo;
    public double ErrorThree;

    public double ErrorFour;
    public double ErrorFive;

    public ErrorLimits()
    {
        ErrorOne = 1E+08;
        ErrorTwo = 1E+08;
        ErrorThree = 1E+08;
        ErrorFour = 1E+08;
        ErrorFive = 1E+08;
    }
    /// <summary>
    /// Checks ErrorOne, then ErrorTwo, then ErrorThree, and returns true at the first one that
    /// Values.IsNan does not flag. ErrorFour and ErrorFive take no part. With the 1E+08 defaults
    /// this is true, so it turns false only once all three are set to NaN.
    /// </summary>
    public bool HasMeasurement
    {
        get
        {
            if (!Values.IsNan(ErrorOne))
            {
                return true;
            }
            else if (!Values.IsNan(ErrorTwo))
            {
                return true;
            }
            return !Values.IsNan(ErrorThree);
        }
    }
}
internal class SearchLimits
{
    public double SearchLimitOne;
    public double SearchLimitTwo;
    public double SearchLimitThree;

    public SearchLimits()
    {
        SearchLimitOne = 1E+08;
        SearchLimitTwo = 1E+08;
        SearchLimitThree = 1E+08;
    }
}
internal class SpreadLimits
{
    public double SpreadOne;
    public double SpreadTwo;
    public double SpreadThree;

    public SpreadLimits()
    {
        SpreadOne = 1E+08;
        SpreadTwo = 1E+08;
        SpreadThree = 1E+08;
    }
}
internal class CombinedLimits
{
    public SpreadLimits SpreadLimits;
    public SearchLimits SearchLimits;

    /// <summary>
    /// Both members are created here, so neither is null right after construction.
    /// </summary>
    public CombinedLimits()
    {
        SpreadLimits = new SpreadLimits();
        SearchLimits = new SearchLimits();
    }
}
