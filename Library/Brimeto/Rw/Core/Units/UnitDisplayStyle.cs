/*
 * Pairs a display unit with a fixed number of decimal places to turn base values into text and
 * back. Formatting scales the raw value by the unit's conversion factor before printing. Parsing
 * reads a number with an optional unit symbol and converts it to radians for angle units or to
 * meters otherwise. The four patterns used for parsing are built once in the static constructor
 * from the symbols of the angle units and of each distance unit system, and TryParse picks one by
 * the display unit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Brimeto.Rw.Core.Numerics;

namespace Brimeto.Rw.Core.Units
{
    /// <summary>
    /// Determines how to display a floating point number.
    /// </summary>
    public readonly struct UnitDisplayStyle
    {
        private static readonly Regex RegexAngle;
        private static readonly Regex RegexMetric; 
        private static readonly Regex RegexFeet; 
        private static readonly Regex RegexSurveyFeet;

        /// <summary>
        /// Numeric format string made of NumberRegex.FormatFixedPoint followed by the decimal
        /// count, fixed at construction.
        /// </summary>
        private readonly string _format;

        public readonly Unit Unit;
        public readonly int DecimalPlaces;

        public UnitDisplayStyle(Unit unit, int decimalPlaces)
        {
            // Negative counts are rejected before any field is set.
            if (decimalPlaces < 0)
                throw new FormatException();

            Unit = unit;
            DecimalPlaces = decimalPlaces;
            _format = NumberRegex.FormatFixedPoint + decimalPlaces;
        }

        public string Format(double rawValue)
        {
            return Format(rawValue, CultureInfo.CurrentUICulture);
        }

        public string Format(double rawValue, IFormatProvider formatProvider)
        {
            // Multiplying by the unit's factor is the display-side counterpart of the conversion
            // to Rad or Meter in TryParse.
            double value = rawValue * Unit.ConversionFactor();
            return value.ToString(format: _format, provider: formatProvider);
        }

        public string FormatShort(double rawValue)
        {
            return FormatShort(rawValue, CultureInfo.CurrentUICulture);
        }

        public string FormatShort(double rawValue, IFormatProvider formatProvider)
        {
            // Rounds to DecimalPlaces but prints with the default double format, so trailing zeros
            // are dropped: with two places, 1.5 prints as 1.5.
            double value = Math.Round(rawValue * Unit.ConversionFactor(), DecimalPlaces);
            return value.ToString(provider: formatProvider);
        }

        public string FormatWithUnit(double rawValue)
        {
            return FormatWithUnit(rawValue, CultureInfo.CurrentUICulture);
        }

        public string FormatWithUnit(double rawValue, IFormatProvider formatProvider)
        {
            string num = Format(rawValue, formatProvider);
            string sym = Unit.Symbol();
            return num + " " + sym;
        }
        public double Parse(string data)
        {
            // Null throws ArgumentNullException, and any other text TryParse rejects throws
            // FormatException; the result is in radians or meters, as in TryParse.
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            if (TryParse(data, out double result))
                return result;

            throw new FormatException("Value \"" + data + "\" is not supported. Please enter in style of: \"12.5\".");
        }

        public bool TryParse(string data, out double result)
        {
            // Null or empty input fails with NaN before any pattern is chosen.
            if (string.IsNullOrEmpty(data))
            {
                result = double.NaN;
                return false;
            }

            bool isAngle = Unit.IsAngle();
            DistanceUnitSystem distanceSystem = Unit.GetDistanceSystem();

            // Angle units share one pattern, and distance units use the pattern of their unit
            // system; an unknown system throws from GetRegexForDistanceUnits instead of returning
            // false.
            Regex regex = isAngle 
                ? RegexAngle 
                : GetRegexForDistanceUnits(distanceSystem);

            var m = regex.Match(data);
            if (!m.Success)
            {
                result = double.NaN;
                return false;
            }

            // Group 1 is the number, and a comma decimal separator is accepted by turning it into
            // a point.
            double num = double.Parse(m.Groups[1].Value.Replace(',', '.'),
                CultureInfo.InvariantCulture);
            // Group 2 holds the optional unit symbol; when it is empty the display unit is used.
            string unitSymbol = m.Groups[2].Value;
            Unit style;
            if (string.IsNullOrEmpty(unitSymbol))
            {
                style = Unit;
            }
            else if (isAngle)
            {
                style = UnitExtensions.ParseAngleSymbol(unitSymbol);
            }
            else
            {
                style = UnitExtensions.ParseSymbol(distanceSystem, unitSymbol);
            }

            // The number is converted from the unit it was written in, or else the display unit,
            // to radians for angles or meters for distances.
            result = UnitExtensions.Convert(num, style, isAngle ? Unit.Rad : Unit.Meter);
            return true;
        }

        private static Regex GetRegexForDistanceUnits(DistanceUnitSystem distanceSystem)
        {
            switch (distanceSystem)
            {
                case DistanceUnitSystem.Metric:
                    return RegexMetric;
                case DistanceUnitSystem.InternationalFeet:
                    return RegexFeet;
                case DistanceUnitSystem.UsSurveyFeet:
                    return RegexSurveyFeet;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override string ToString()
        {
            return $"[UnitDisplayStyle: {Unit} / {DecimalPlaces}]";
        }


        static UnitDisplayStyle()
        {
            // Each pattern is built once from the escaped unit symbols; the distance patterns
            // reuse the same builder as the angle one.
            RegexAngle = GetAngleRegex(UnitExtensions.Angles);
            RegexMetric = GetAngleRegex(UnitExtensions.DistanceUnits(DistanceUnitSystem.Metric));
            RegexFeet = GetAngleRegex(UnitExtensions.DistanceUnits(DistanceUnitSystem.InternationalFeet));
            RegexSurveyFeet = GetAngleRegex(UnitExtensions.DistanceUnits(DistanceUnitSystem.UsSurveyFeet));
        }

        private static Regex GetAngleRegex(IEnumerable<Unit> units)
        {
            // Symbols are escaped so that regex metacharacters in a symbol match literally, then
            // joined as alternatives inside group 2.
            var pattern = string.Join("|", units.Select(a => Regex.Escape(a.Symbol())).ToArray());
            const string trailing = "))?";
            // The number needs at least one digit after an optional point or comma, such as 5, .5 or 12.5.
            // The gap before the unit skips characters except digits 1 to 9, so spaces or zeros
            // may stand between; it is taken only together with a unit. Only the start is anchored.
            const string head = @"^([+-]?[0-9]*[.,]?[0-9]+)(?:[^1-9]*?(";
            // Example for symbols m and mm: the result is
            // ^([+-]?[0-9]*[.,]?[0-9]+)(?:[^1-9]*?(m|mm))?, so the gap and the unit group are
            // optional together.
            string regex = head + pattern + trailing;

            return new Regex(regex);
        }
    }
}
