using System;

/// <summary>
/// Comparison of doubles within a fixed absolute tolerance; NaN equals nothing.
/// </summary>
internal static class DoubleValue
{
    private const double Tolerance = 1e-9;

    public static bool IsEqual(double a, double b)
    {
        return Math.Abs(a - b) < Tolerance;
    }
}
