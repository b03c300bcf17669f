/*
 * Turns text into doubles and booleans, and numbers into fixed-decimal text padded to a column
 * width for aligned output. Reading accepts a comma or a point as the decimal mark, while writing
 * uses the current culture only in decPlaces and the invariant point everywhere else.
 */
using System.Globalization;

namespace System
{
	/// <summary>
	/// Zahlen lesen und schreiben: Komma und Punkt gelten beim Lesen beide als Dezimaltrennzeichen.
	/// </summary>
	public static class Format
	{
		public static string DECIMAL_SEPARATOR
		{
			get { return CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator; }
		}

		public static double ToDouble(string value)
		{
			// Commas become points before invariant parsing, so "3,5" and " 3.5 " both give 3.5,
			// while "1,234.5" becomes "1.234.5" and throws FormatException.
			return double.Parse(value.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
		}

		public static bool ToBoolean(string value)
		{
			string s = value.Trim();
			if (s == "1") return true;
			if (s == "0") return false;
			return bool.Parse(s);
		}

		public static string decPlaces(double value, int decimals)
		{
			return value.ToString("f" + decimals, CultureInfo.CurrentCulture);
		}

		public static string lockRight(double value, int decimals, int width)
		{
			// PadLeft never shortens, so 3.14159 with 2 decimals in width 3 gives "3.14", which is
			// four characters.
			return value.ToString("f" + decimals, CultureInfo.InvariantCulture).PadLeft(width);
		}

		public static string lockRight(int value, int width)
		{
			return lockRight(value.ToString(CultureInfo.InvariantCulture), width);
		}

		public static string lockRight(string value, int width)
		{
			return value.PadLeft(width);
		}

		public static string lockLeft(double value, int decimals, int width)
		{
			return value.ToString("f" + decimals, CultureInfo.InvariantCulture).PadRight(width);
		}

		public static string lockLeft(string value, int width)
		{
			return value.PadRight(width);
		}
	}
}
