/*
 * Extends the inherited string conversions with overloads that fall back to a default for empty
 * tokens, and with a date reformatter that tries one fixed input pattern and passes any other text
 * through.
 */
#region Using Directives

using System;
using AlneLor.IO.Parser;
using AlneLor.Properties;

#endregion

namespace AlneLor.Data.TrackSurvey.Import.ArrayParser
{
    public class StringParser : BasicStringTypeParser
    {
        /// <summary>
        /// Only an exactly empty string yields the default; null or whitespace still reach the
        /// inherited parse method, and the int and bool overloads follow the same rule.
        /// </summary>
        public double ParseOptional(string strValue, double dDefaultValue)
        {
            if (strValue == string.Empty)
                return dDefaultValue;
            else
                return this.ParseDoubleValue(strValue);
        }

        public int ParseOptional(string strValue, int iDefaultValue)
        {
            if (strValue == string.Empty)
                return iDefaultValue;
            else
                return this.ParseIntValue(strValue);
        }

        public bool ParseOptional(string strValue, bool bDefaultValue)
        {
            if (strValue == string.Empty)
                return bDefaultValue;
            else
                return this.ParseBoolIntValue(strValue);
        }

        /// <summary>
        /// Converts a German-format date to VELMETIA.DateFormat. If the input does not match, it is
        /// returned unchanged, so callers may receive either format.
        /// </summary>
        public string ConvertGermanDate(string strDateTime)
        {
            // 24.03.2009 08:03
            // yyyy-MM-ddTHH:mm
            try
            {
                // Parsing and formatting both use the invariant culture, so the result does not
                // depend on the thread culture. A FormatException on mismatch, or an
                // ArgumentNullException on null input, is swallowed below, so null comes back as
                // null.
                strDateTime = System.DateTime.ParseExact(strDateTime, VELMETIA.DateFormatDE, System.Globalization.CultureInfo.InvariantCulture).ToString(VELMETIA.DateFormat, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            return strDateTime;
        }
    }
}
