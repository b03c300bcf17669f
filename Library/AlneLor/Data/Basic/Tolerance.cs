using System;
using AlneLor.Interfaces.General;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    /// <inheritdoc cref="ITolerance"/>
    public class Tolerance : ITolerance
    {
        /// <summary>
        ///     !!! Compare with value + deviation before use !!!
        /// </summary>
        /// <param name="defaultValue">in mm or m/km</param>
        /// <param name="minTolerance">in mm or m/km (relative to default)</param>
        /// <param name="maxTolerance">in mm or m/km (relative to default)</param>
        // ReSharper disable once UnusedMember.Global
        public Tolerance(double defaultValue, double minTolerance, double maxTolerance) { MinValue = defaultValue + minTolerance; MaxValue = defaultValue + maxTolerance; CheckTolerance(); }

        /// <summary>
        ///     !!! Compare with value + deviation before use !!!
        /// </summary>
        /// <param name="defaultValue">in mm or m/km</param>
        /// <param name="tolerance">in mm or m/km (relative to default)</param>
        public Tolerance(double defaultValue, ITolerance tolerance) { MinValue = defaultValue + tolerance.MinValue; MaxValue = defaultValue + tolerance.MaxValue; CheckTolerance(); }

        /// <summary>
        ///     !!! Compare with value + deviation before use !!!
        /// </summary>
        /// <param name="tolerance"></param>
        public Tolerance(ITolerance tolerance) { MinValue = tolerance.MinValue; MaxValue = tolerance.MaxValue; CheckTolerance(); }

        /// <summary>
        ///     !!! Compare with value + deviation before use !!!
        /// </summary>
        public Tolerance() : this(1e8, 1e8) { }

        /// <summary>
        ///     !!! Compare with value + deviation before use !!!
        /// </summary>
        /// <param name="minValue">in mm or m/km</param>
        /// <param name="maxValue">in mm or m/km</param>
        public Tolerance(double minValue, double maxValue) { MinValue = minValue; MaxValue = maxValue; CheckTolerance(); }

        /// <summary>
        ///     checks if the min max values are correct and switches them if not
        /// </summary>
        public void CheckTolerance()
        {
            // Start invalid so that a NaN bound leaves IsValid false even though the swap below is
            // skipped.
            IsValid = false;
            if (!Values.IsNan(MinValue) && !Values.IsNan(MaxValue))
            {
                // Swap reversed bounds so that Matches works regardless of argument order, e.g.
                // (5, -3) becomes Min -3, Max 5.
                if (MinValue > MaxValue)
                {
                    var max = MaxValue;
                    MaxValue = MinValue;
                    MinValue = max;
                }
            }

            // The validity check runs after the swap, so it sees the ordered bounds; a span of
            // 1e-6 or less counts as invalid even without NaN.
            IsValid = HasValidRange();
        }

        /// <summary>
        ///     <see cref="CheckTolerance" /> should be called whenever MinValue is set!
        /// </summary>
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public double MinValue { get; private set; }

        /// <summary>
        ///     <see cref="CheckTolerance" /> should be called whenever MaxValue is set!
        /// </summary>
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public double MaxValue { get; private set; }

        /// <summary>
        ///     specifies whether this object is valid; (both tolerance values must not be double.nan; the difference between
        ///     min and max-values should be > 1e-6)
        /// </summary>
        public bool IsValid { get; private set; }

        /// <inheritdoc />
        public bool Matches(double val) { return val <= MaxValue && val >= MinValue; }

        /// <inheritdoc />
        public bool MatchesWithoutBorders(double val) { return val < MaxValue && val > MinValue; }

        /// <summary>
        ///     specifies whether this object is valid; (both tolerance values must not be double.nan; the difference between
        ///     min and max-values should be > 1e-6)
        /// </summary>
        /// <returns></returns>
        private bool HasValidRange() { return (!Values.IsNan(MinValue) && !Values.IsNan(MaxValue) && Math.Abs(MinValue - MaxValue) > 1e-6); }
    }
}
