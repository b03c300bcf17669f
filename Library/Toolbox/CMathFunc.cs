using System;
using System.Globalization;

namespace Toolbox
{
	/// <summary>
	/// Numeric helpers; the decimal-place functions round-trip through culture-formatted strings.
	/// </summary>
	public class CMathFunc
	{
		/// <summary>
		/// Values whose magnitude is below 1e-8 count as zero.
		/// </summary>
		private const double FASTNULL = 0.00000001;		// 0.00000001 = 10E-08
		
		private static NumberFormatInfo FormatWithSeparator(string Separator)
		{
			NumberFormatInfo nfi = (NumberFormatInfo)NumberFormatInfo.CurrentInfo.Clone();
			nfi.NumberDecimalSeparator = Separator;
			return nfi;
		}
		
		// CHeckt ob Werte null sind
		public static bool isNull(double dValue)
		{
			if(System.Math.Abs(dValue)<FASTNULL)
			{
				return true;
			}
			return false;
		}
		
		public enum FIGURE_CRITERION
		{
			EVEN = 0,
			UNEVEN = 1,
			NONE = 2
		}
		
		/// <summary>
		/// Überprüft ob die Zahl Value Gerade ist, oder aber Ungerade
		/// </summary>
		/// <param name="Value">Die zu überprüfende Zahl als Integer</param>
		/// <returns>Als return wird der Wert FIGURE_CRITERION.EVEN (also 0), wenn die Zahl gerade ist
		/// und FIGURE_CRITERION.UNEVEN (also 1), wenn die zahl ungerade ist.
		/// </returns>
		public static FIGURE_CRITERION CheckFigureEvenOrUnEven(int Value )
		{
			FIGURE_CRITERION criterion = FIGURE_CRITERION.NONE;
			// An int always converts exactly to double, so a remainder of 0 marks it as even,
			// negatives included.
			if ( System.Math.IEEERemainder( System.Convert.ToDouble( Value ) , 2  ) == 0)
			{
				criterion = FIGURE_CRITERION.EVEN;
			}
			else
			{
				criterion = FIGURE_CRITERION.UNEVEN;
			}
			return criterion;
		}
		
		/// <summary>
		/// function to get the decimal number before the decimal separator.
		/// </summary>
		/// <param name="value">The decimal value to spare the predecimal number.</param>
		/// <returns>a doble value containing the predecimal number.</returns>
		public static double GetPreDecimal(double value)
		{
			try
			{
				char c = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				char[] sep = {c};
				// The ten-place format rounds first, so 2.99999999999 formats as 3.0000000000 and
				// returns 3.
				string[] ret = value.ToString("0.0000000000").Split(sep);
				return Convert.ToDouble(ret[0]);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// function to get the decimal number before the decimal separator Comma.
		/// </summary>
		/// <param name="value">The decimal value to spare the predecimal number.</param>
		/// <param name="Separator">The separator to split between the pre dezimal and the decimal places</param>
		/// <returns>a doble value containing the predecimal number.</returns>
		public static double GetPreDecimal(double value, string Separator)
		{
			try
			{
				char c = Convert.ToChar(Separator);
				char[] sep = {c};
				// The fixed-point format with the given separator avoids exponent notation, so the
				// split finds the separator; it rounds no further than the default ToString.
				string[] ret = value.ToString("0.###############", FormatWithSeparator(Separator)).Split(sep);
				return Convert.ToDouble(ret[0]);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// function to get the decimal number after the decimal separator.
		/// </summary>
		/// <param name="value">The decimal value to spare the decimal number.</param>
		/// <returns>a double value containing the decimal number or double.NaN if missing.</returns>
		public static double DecimalPlaces(double value)
		{
			try
			{
				char c = Convert.ToChar(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
				char[] sep = {c};
				// The digits are read behind a zero and the separator, so 3.25 gives 0.25 and 3.05
				// gives 0.05, keeping the leading zero.
				string[] ret = value.ToString().Split(sep);
				if(ret.Length>1)
				{ 
					return Convert.ToDouble("0" + c + ret[1]); 
				}
				else
				{ 
					return double.NaN; 
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		/// <summary>
		/// function to get the decimal number after the decimal separator.
		/// </summary>
		/// <param name="value">The decimal value to spare the decimal number.</param>
		/// <param name="Separator">The separator to split between the pre dezimal and the decimal places</param>
		/// <returns>a double value containing the decimal number or double.NaN if missing.</returns>
		public static double DecimalPlaces(double value, string Separator)
		{
			try
			{
				char c = Convert.ToChar(Separator);
				char[] sep = {c};
				string[] ret = value.ToString(FormatWithSeparator(Separator)).Split(sep);
				if(ret.Length>1)
				{ 
					return Convert.ToDouble("0" + c + ret[1], FormatWithSeparator(Separator)); 
				}
				else
				{ 
					return double.NaN; 
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}
	}
}
