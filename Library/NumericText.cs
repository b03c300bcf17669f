/*
 * Converts numbers to and from text with the current culture's number format, using looked-up
 * strings for infinities and NaN. Fixed-width formatting pads on the left and keeps only the
 * leftmost characters of overlong text. Parsing maps special tokens and empty input to non-finite
 * values before normalising the decimal separator.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

class NumericText
{
	/// <summary>
	/// Set once from the current culture at type initialisation; later culture changes leave it
	/// unchanged.
	/// </summary>
	public static string DecimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
	private static string numericFormat(double d, int toPlaces)
	{
		return numericFormat(d, toPlaces, System.Globalization.CultureInfo.CurrentCulture.NumberFormat);
	}

	private static string numericFormat(double d, int toPlaces, NumberFormatInfo nfi)
	{
		if (double.IsNegativeInfinity(d))
		{
			return ResourceStrings.GetString(21374);
		}

		if (double.IsPositiveInfinity(d))
		{
			return ResourceStrings.GetString(21384);
		}

		if (double.IsNaN(d))
		{
			return ResourceStrings.GetString(21394);
		}

		string format = ResourceStrings.GetString(21398) + toPlaces.ToString();
		return d.ToString(format, nfi);
	}

	public static string FormatDoubleFixedWidth(double d, int toPlaces, int widthToUse)
	{
		string s = numericFormat(d, toPlaces);
		if (s.Length > widthToUse)
		{
			return s.Substring(0, widthToUse);
		}

		return s.PadLeft(widthToUse);
	}

	public static string FormatIntegerFixedWidth(int d, int widthToUse)
	{
		string s = numericFormat(d, 0);
		if (s.Length > widthToUse)
		{
			return s.Substring(0, widthToUse);
		}

		return s.PadLeft(widthToUse);
	}

	public static double ParseDouble(string s)
	{
		if (s.Equals(ResourceStrings.GetString(21400)))
		{
			return double.NaN;
		}

		if (s.Equals(""))
		{
			return double.NaN;
		}

		if (s.Equals(ResourceStrings.GetString(21404)))
		{
			return double.PositiveInfinity;
		}

		if (s.Equals("-INFINITY"))
		{
			return double.NegativeInfinity;
		}

		// Both ',' and '.' become '.', then '.' becomes the stored separator, so '1,5' and '1.5'
		// give the same value.
		return System.Convert.ToDouble(s.Replace(",", ".").Replace(".", DecimalSeparator));
	}

	public static string[] SplitNonEmpty(string input, string separator)
	{
		string[] s1 = input.Split(separator.ToCharArray());
		// Only a single-space separator drops empty pieces; each separator character splits
		// independently.
		if (separator == " ")
		{
			List<string> l = new List<string>();
			for (int s2 = 0; s2 < s1.Length; ++s2)
			{
				if (s1[s2].Equals("") == false)
				{
					l.Add(s1[s2]);
				}
			}

			s1 = l.ToArray();
		}

		return s1;
	}
}
