/*
 * Represents a plane angle as an immutable value holding one radian double. Gon and degree views
 * are computed from it on demand, and the FromGon, FromDeg and FromRad factories convert into it.
 * Arithmetic and comparison operators act directly on the radian value, and NaN marks an undefined
 * angle. The Normalize overloads fold an angle into a half-open range by adding or subtracting the
 * range width, and the inner-angle helpers build on the symmetric range around zero. The TryParse
 * family reads text and returns Undefined with false on failure instead of throwing; the To...
 * methods write text and share one format-string builder.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Brimeto.Rw.Core.Numerics;

namespace Brimeto.Rw.Core.Units
{
    /// <summary>
    /// gon, degree and radian are supported. 400 gon equals 2 * pi radian equals 360 degree.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(AngleConverter))]
    public readonly struct Angle
    {
        /// <summary>
        /// NaN makes IsUndefined true, and the parsing methods hand out this value when they fail.
        /// </summary>
        public static readonly Angle Undefined = new Angle(double.NaN);
        public static readonly Angle Zero = new Angle(0);
        public static readonly Angle PI = new Angle(Math.PI);
        public static readonly Angle Tau = new Angle(2 * Math.PI);

        /// <summary>
        /// The argument is taken as radians with no range check or normalization, so negative
        /// values or values beyond 2*PI are kept as given.
        /// </summary>
        private Angle(double radian)
        {
            Rad = radian;
        }

        #region Members

        /// <summary>
        /// Angle as signed decimal gon.
        /// </summary>
        public double Gon
        {
            // The factor is 200 / PI, since 400 gon match 2 * PI radian; for example, PI/2 rad
            // gives 100 gon.
            get { return Rad * 63.661977236758133346759789673595d; }
        }

        /// <summary>
        /// Angle as signed decimal degrees
        /// </summary>
        public double Deg
        {
            // Example: PI rad gives 180 degrees, and NaN stays NaN.
            get { return Rad * (180d / Math.PI); }
        }

        /// <summary>
        /// Angle as signed radian.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public readonly double Rad;

        /// <summary>
        /// Angle is undefined if double.NaN.
        /// </summary>
        public bool IsUndefined => double.IsNaN(Rad);

        /// <summary>
        /// Transform this Angle to a normalized Angle between 
        /// the start=0 and end=2*PI.
        /// </summary>
        /// <returns>This Angle normalized.</returns>
        public Angle Normalize()
        {
            // Returns a new value and leaves this readonly struct unchanged.
            return Normalize(this);
        }

        #endregion

        #region Operators

        public static Angle operator +(Angle a1, Angle a2)
        {
            return new Angle(a1.Rad + a2.Rad);
        }

        public static Angle operator -(Angle a1, Angle a2)
        {
            return new Angle(a1.Rad - a2.Rad);
        }

        public static Angle operator +(Angle a)
        {
            return new Angle(+a.Rad);
        }

        public static Angle operator -(Angle a)
        {
            return new Angle(-a.Rad);
        }

        /// <summary>
        /// Only scalar-on-the-left multiplication and angle-by-scalar division are defined; there
        /// is no angle * double or double / angle overload.
        /// </summary>
        public static Angle operator *(double d, Angle a)
        {
            return FromRad(d * a.Rad);
        }

        public static Angle operator /(Angle a, double d)
        {
            return FromRad(a.Rad / d);
        }

        /// <summary>
        /// Uses double.Equals rather than ==, so two Undefined angles compare equal here, while the
        /// relational operators below all return false whenever either side is NaN.
        /// </summary>
        public static bool operator ==(Angle a1, Angle a2)
        {
            return a1.Rad.Equals(a2.Rad);
        }

        public static bool operator !=(Angle a1, Angle a2)
        {
            return !a1.Rad.Equals(a2.Rad);
        }

        public static bool operator <(Angle a1, Angle a2)
        {
            return a1.Rad < a2.Rad;
        }

        public static bool operator <=(Angle a1, Angle a2)
        {
            return a1.Rad <= a2.Rad;
        }

        public static bool operator >(Angle a1, Angle a2)
        {
            return a1.Rad > a2.Rad;
        }

        public static bool operator >=(Angle a1, Angle a2)
        {
            return a1.Rad >= a2.Rad;
        }

        #endregion

        #region static methods

        public static Angle FromGon(double gon)
        {
            // There are PI/200 radian per gon; for example, 100 gon gives PI/2.
            return new Angle(gon * (Math.PI / 200.0d));
        }

        public static Angle FromRad(double rad)
        {
            return new Angle(rad);
        }

        public static Angle FromDeg(double deg)
        {
            return new Angle(deg * (Math.PI / 180.0d));
        }

        /// <summary>
        /// Transform an angle to a normalized angle between 
        /// the start=0 and end=2*PI.
        /// </summary>
        /// <returns>Normalized angle.</returns>
        public static Angle Normalize(Angle angle)
        {
            return Normalize(angle, 0.0d, 2.0d * Math.PI);
        }

        /// <summary>
        /// Transforms an angle to an angle between start and end.
        /// </summary>
        /// <param name="angle">Angle to be normalized.</param>
        /// <param name="start">Start of output angle in radians.</param>
        /// <param name="end">End of output angle in radians.</param>
        /// <returns>Normalized angle.</returns>
        public static Angle Normalize(Angle angle, double start, double end)
        {
            // An empty or inverted range has no positive width to step by, and the loops below
            // would not end, so such a range is rejected first.
            if (start >= end)
                throw new ArgumentException();

            double a = angle.Rad;

            // Steps are whole range widths, so the result lies in [start, end) and end itself maps
            // to start. Example with 0 to 2*PI: 7 rad becomes 7 - 6.283 = 0.717 rad, and -1 rad
            // becomes 5.283 rad. A NaN angle fails both loop tests and comes back as NaN.
            while (a >= end)
                a -= end - start;

            while (a < start)
                a += end - start;

            return new Angle(a);
        }

        /// <summary>
        /// Always returns a positive angle not bigger than PI.
        /// </summary>
        public static Angle InnerAngle(Angle a, Angle b)
        {
            // The signed result lies in [-PI, PI), so only its sign needs dropping; -PI becomes
            // PI, the largest possible result.
            var angle = SignedInnerAngle(a, b);
            return angle.Rad >= 0.0 ? angle : new Angle(-angle.Rad);
        }

        public static Angle SignedInnerAngle(Angle src, Angle dest)
        {
            // The difference dest minus src is folded into [-PI, PI). Example: src 350 degrees and
            // dest 10 degrees give -340 degrees, which plus 360 is 20 degrees.
            return Normalize(dest - src, -Math.PI, Math.PI);
        }

        public static bool TryParseDMS(string s, out Angle result)
        {
            var invariantInfo = CultureInfo.InvariantCulture.NumberFormat;
            // ExplicitCapture is set, so only the named groups sign, deg, min and sec are read
            // from the match.
            var regex = Regex.Match(s, NumberRegex.DegreeMinuteSecond,
                RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Singleline);

            if (!regex.Success)
            {
                result = Undefined;
                return false;
            }

            try
            {
                Group sign = regex.Groups["sign"];
                Group deg = regex.Groups["deg"];
                Group min = regex.Groups["min"];
                Group sec = regex.Groups["sec"];
                // The sign is kept apart from the degree digits so it can be applied to the total
                // after minutes and seconds are added.
                int inverse = sign.Success && sign.Value == "-" ? -1 : 1;
                // Commas are turned into points so that both decimal separators parse under the
                // invariant culture.
                double myDegrees = inverse * double.Parse(deg.Value.Replace(',', '.'), invariantInfo);
                // Minutes and seconds are optional and count as zero when their group did not
                // match.
                double myMinutes = min.Success ? double.Parse(min.Value.Replace(',', '.'), invariantInfo) : 0d;
                double mySeconds = sec.Success ? double.Parse(sec.Value.Replace(',', '.'), invariantInfo) : 0d;

                if (double.IsNaN(myDegrees) || double.IsInfinity(myDegrees))
                    throw new ArgumentOutOfRangeException(nameof(s), "DegreeValue: " + myDegrees);

                // A minute or second field of 60 or more is out of range; the exceptions thrown
                // here are caught below and turned into a false return.
                if (myMinutes >= 60d)
                    throw new ArgumentOutOfRangeException(nameof(s), "Not a valid Degree Minute Second string");

                if (mySeconds >= 60d)
                    throw new ArgumentOutOfRangeException(nameof(s), "Not a valid Degree Minute Second string");

                // Because inverse * inverse is 1, the inner product restores the unsigned degree
                // value; minutes and seconds add to its magnitude and the sign is applied last.
                // Example: sign '-', 12 degrees and 30 minutes give -1 * (12 + 0.5) = -12.5
                // degrees.
                double resDegree = inverse * ((inverse * myDegrees) + myMinutes / 60.0 + mySeconds / 3600.0);

                result = FromDeg(resDegree);

                return true;
            }
            catch
            {
                // Every parse or range exception from the block above ends here with Undefined and
                // false.
                result = Undefined;
                return false;
            }
        }

        public static bool TryParseDeg(string s, out Angle result)
        {
            try
            {
                // The degree symbol after the number is optional, so a bare number is also read as
                // degrees.
                string str = "^" + NumberRegex.Decimal + UnitExtensions.Symbol(Unit.Degree) + "?";
                var regex = Regex.Match(s, str,
                    RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Singleline);
                if (!regex.Success)
                {
                    result = Undefined;
                    return false;
                }
                // The value comes from the group named num, with a comma decimal separator turned
                // into a point.
                double num = double.Parse(regex.Groups["num"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                result = FromDeg(num);
                return true;
            }
            catch
            {
                result = Undefined;
                return false;
            }
        }

        public static bool TryParseRad(string s, out Angle result)
        {
            try
            {
                // Works like TryParseDeg, but a bare number or one followed by the radian symbol
                // is taken as radians.
                string str = "^" + NumberRegex.Decimal + UnitExtensions.Symbol(Unit.Rad) + "?";
                var regex = Regex.Match(s, str,
                    RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Singleline);
                if (!regex.Success)
                {
                    result = Undefined;
                    return false;
                }
                double num = double.Parse(regex.Groups["num"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                result = FromRad(num);
                return true;
            }
            catch
            {
                result = Undefined;
                return false;
            }
        }

        public static bool TryParseGon(string s, out Angle result)
        {
            try
            {
                // Works like TryParseDeg, but a bare number or one followed by the gon symbol is
                // taken as gon.
                string str = "^" + NumberRegex.Decimal + UnitExtensions.Symbol(Unit.Gon) + "?";
                var regex = Regex.Match(s, str,
                    RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Singleline);
                if (!regex.Success)
                {
                    result = Undefined;
                    return false;
                }
                double num = double.Parse(regex.Groups["num"].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                result = FromGon(num);
                return true;
            }
            catch
            {
                result = Undefined;
                return false;
            }
        }
        
        public static bool TryParse(string s, out Angle result)
        {
            return TryParse(s, Unit.Millimeter, out result);
        }
        
        public static bool TryParse(string s, Unit defaultUnit, out Angle result)
        {
            try
            {
                // A string that reads as a plain invariant number skips DMS parsing. Any other
                // string is first tried as degree-minute-second text, and only when that fails
                // does the unit-suffixed path below run and overwrite result.
                if (!double.TryParse(
                    s.Replace(',', '.'),
                    NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowTrailingWhite
                    | NumberStyles.AllowLeadingWhite | NumberStyles.AllowExponent | NumberStyles.AllowThousands,
                    CultureInfo.InvariantCulture,
                    out _)
                    && TryParseDMS(s, out result))
                    return true;

                // Three alternatives, each anchored at the start, accept a number followed by an
                // optional degree, radian or gon symbol.
                string expression = "^" + NumberRegex.Decimal + $"{UnitExtensions.Symbol(Unit.Degree)}?"
                                    + $"|^" + NumberRegex.Decimal + $"{UnitExtensions.Symbol(Unit.Rad)}?"
                                    + $"|^" + NumberRegex.Decimal + $"{UnitExtensions.Symbol(Unit.Gon)}?";

                var regex = Regex.Match(s, expression,
                    RegexOptions.CultureInvariant | RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Singleline);
                if (!regex.Success)
                {
                    result = Undefined;
                    return false;
                }

                double a = double.Parse(regex.Groups[NumberRegex.GroupNumber].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
                // When no unit is captured, defaultUnit decides how the number is read.
                var unit = regex.Groups[NumberRegex.GroupUnit].Success
                    ? UnitExtensions.ParseAngleSymbol(regex.Groups[NumberRegex.GroupUnit].Value)
                    : defaultUnit;

                // Only the three angle units produce an angle; any other unit, whether captured or
                // given as defaultUnit, yields Undefined and false.
                switch (unit)
                {
                    case Unit.Degree:
                        result = FromDeg(a);
                        break;
                    case Unit.Rad:
                        result = FromRad(a);
                        break;
                    case Unit.Gon:
                        result = FromGon(a);
                        break;
                    default:
                        result = Undefined;
                        return false;
                }

                return true;
            }
            catch
            {
                result = Undefined;
                return false;
            }
        }

        #endregion

        #region Overrides

        public override int GetHashCode()
        {
            // Hashes the same double that == compares with Equals, so equal angles, Undefined
            // included, share a hash code.
            return Rad.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format(NumberFormatInfo.InvariantInfo, "{0}° ±{1} rad", Deg, Rad);
        }

        #endregion

        public string ToDeg(int digits, bool useSymbol, IFormatProvider formatProvider)
        {
            // Placeholder {0} receives the degree value and {1} the symbol, which the format
            // string leaves out when useSymbol is false.
            return string.Format(formatProvider, ToDegreeFormat(digits, useSymbol), Deg, UnitExtensions.Symbol(Unit.Degree));
        }

        public string ToRad(int digits, bool useSymbol, IFormatProvider formatProvider)
        {
            // Reuses the degree format builder, which depends only on digits and useSymbol, so the
            // same layout serves radians.
            return string.Format(formatProvider, ToDegreeFormat(digits, useSymbol), Rad, UnitExtensions.Symbol(Unit.Rad));
        }

        public string ToGon(int digits, bool useSymbol, IFormatProvider formatProvider)
        {
            return string.Format(formatProvider, ToDegreeFormat(digits, useSymbol), Gon, UnitExtensions.Symbol(Unit.Gon));
        }

        public string ToDMS(int digits, IFormatProvider formatProvider)
        {
            double totalDegree = Deg;

            // NaN and infinities cannot be split into parts, so they are returned as the double's
            // own text.
            if (double.IsNaN(totalDegree))
                return totalDegree.ToString();

            if (double.IsInfinity(totalDegree))
                return totalDegree.ToString();

            // A negative digit count is treated as zero decimal places for the seconds.
            int num = digits < 0 ? 0 : digits;
            string res = totalDegree < 0.0 ? "-" : string.Empty;
            totalDegree = Math.Abs(totalDegree);
            // Rounding is done once on the total seconds before splitting, so carries reach
            // minutes and degrees. Example: 10.99999 degrees with 0 digits is 39599.964 s, which
            // rounds to 39600 and prints 11d rather than 10d 59' 60".
            double rawValue = Math.Round(totalDegree * 3600, num);
            int degree = (int) Math.Floor(rawValue / 3600);
            rawValue -= degree * 3600;
            var min = (int) Math.Floor(rawValue / 60);
            rawValue -= min * 60;

            // Trailing zero parts are left out: seconds appear only when nonzero, and minutes only
            // when they or the seconds are. Example: 12.5 degrees is 45000 s, which splits into 12
            // degrees, 30 minutes and 0 seconds and prints as 12d 30'.
            if (rawValue > 0.0)
            {
                var formatString = "{0}{1}d {2}' {3:N" + num + "}\"";
                return string.Format(formatProvider, formatString, res, degree, min, rawValue);
            }

            if (min > 0)
                return string.Format(formatProvider, "{0}{1}d {2}'", res, degree, min);

            return string.Format(formatProvider, "{0}{1}d", res, degree);
        }

        private static string ToDegreeFormat(int digits, bool useSymbol)
        {
            // A negative digit count leaves the value unformatted. Otherwise the N format is used
            // with that many decimals, which also inserts group separators from the format
            // provider.
            if (digits < 0)
            {
                if (useSymbol)
                    return "{0}{1}";
                return "{0}";
            }
            if (useSymbol)
                return "{0:N" + digits + "}{1}";
            return "{0:N" + digits + "}";
        }
    }
}
