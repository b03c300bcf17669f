using System.Globalization;

namespace AlneLor.IO.Parser
{
    /// <summary>
    /// Turns the text tokens of a job file line into values; numbers are read with the invariant
    /// culture and a boolean is an integer, where 0 is false.
    /// </summary>
    public class BasicStringTypeParser
    {
        public double ParseDoubleValue(string strValue)
        {
            return double.Parse(strValue, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public int ParseIntValue(string strValue)
        {
            return int.Parse(strValue, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        public bool ParseBoolIntValue(string strValue)
        {
            return ParseIntValue(strValue) != 0;
        }
    }

    /// <summary>
    /// The state a line parser hands on from line to line.
    /// </summary>
    public class ParserState
    {
    }
}
