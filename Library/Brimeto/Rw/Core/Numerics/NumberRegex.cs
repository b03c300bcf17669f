namespace Brimeto.Rw.Core.Numerics
{
    /// <summary>
    /// Regular expression pieces and format strings for numbers with units. The group names are
    /// read with <see cref="System.Text.RegularExpressions.RegexOptions.ExplicitCapture"/>.
    /// </summary>
    public static class NumberRegex
    {
        public const string GroupNumber = "num";

        public const string GroupUnit = "unit";

        /// <summary>
        /// A decimal number with point or comma, captured as <see cref="GroupNumber"/>; an angle
        /// unit symbol right after it is captured as <see cref="GroupUnit"/> without being consumed.
        /// </summary>
        public const string Decimal = @"\s*(?<num>[-+]?\d+([.,]\d+)?([eE][-+]?\d+)?)\s*(?=(?<unit>deg|rad|gon)?)";

        /// <summary>
        /// Degrees, minutes and seconds, such as "-10 30", "10d 30' 15.5\"" or "10° 30′ 15″", in
        /// the groups sign, deg, min and sec.
        /// </summary>
        public const string DegreeMinuteSecond = @"^\s*(?<sign>[-+])?\s*(?<deg>\d+([.,]\d+)?)\s*(deg|d|°)?(\s*(?<min>\d+([.,]\d+)?)\s*('|′)?(\s*(?<sec>\d+([.,]\d+)?)\s*(""|″)?)?)?\s*$";

        /// <summary>
        /// The fixed-point format specifier; append the number of decimal places.
        /// </summary>
        public const string FormatFixedPoint = "F";
    }
}
