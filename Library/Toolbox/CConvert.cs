using System;
using System.Globalization;
using System.IO.Compression;


namespace Toolbox
{
	/// <summary>
	/// Static helpers that adapt number strings and angles to the current culture; every result
	/// depends on CultureInfo.CurrentCulture at call time.
	/// </summary>
	public class CConvert
	{
		/// <summary>
		/// Liefert einen String mit dem Dezimaltrenner der aktuellen Kultur.
		/// Punkt bzw. Komma werden durch den aktuellen Dezimaltrenner ersetzt,
		/// bei NULL wird ein leerer String geliefert
		/// </summary>
		/// <param name="s">ein String der eine Kommazahl enthält</param>
		/// <returns>ein String mit dem "richtigen" Dezimaltrenner</returns>
		public static string ConvToDecSep(string s)
		{
			if(s == null) {
				return String.Empty;
			}
			// The "," start value is always overwritten by the culture separator on the next line.
			string toChar = ",";
			toChar = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			s = s.Trim();
			// Only "," and "." are swapped, so "1.5" becomes "1,5" in a comma culture; in any
			// other culture a comma becomes the culture separator and a dot is left as it is.
			if (toChar == ",")
			{
				s = s.Replace(".",toChar);
			}
			else
			{
				s = s.Replace(",",toChar);
			}
			return s;
		}
		/// <summary>
		/// Throws on a null s, and on an empty currency separator because of the [0] index.
		/// </summary>
		public static string removeCurrencyGroupSeparator(string s)
		{
			string decSeparator = ",";
			string groupSeparator = "."; 
			CultureInfo culture = CultureInfo.CurrentCulture;
			decSeparator = culture.NumberFormat.CurrencyDecimalSeparator;
			groupSeparator = culture.NumberFormat.CurrencyGroupSeparator;

			// With distinct separators every group separator goes, so "1.234,56" becomes "1234,56"
			// in a culture with comma decimals and dot groups.
			if (decSeparator != groupSeparator)
			{
				while (CStrFunc.CountCharInStr(groupSeparator[0], s)>0) //solange noch ein Gruppentrenner im String
				{
					s = s.Remove(s.IndexOf(groupSeparator),1);
				}
			}
			else
			{
				// When both separators are the same character, all but the last one are removed,
				// so the last one survives as the decimal point.
				while (CStrFunc.CountCharInStr(groupSeparator[0], s) > 1) //solange noch mehr als ein Trenner im String
				{
					s = s.Remove(s.IndexOf(groupSeparator),1);
				}
			}
			// Only the first character of the decimal separator is counted, and only the last
			// occurrence is kept.
			while (CStrFunc.CountCharInStr(decSeparator[0], s)>1) //solange noch mehr als ein Dezimaltrenner im String
			{
				s = s.Remove(s.IndexOf(decSeparator),1);
			}
			return s; 
		}
		/// <summary>
		/// Liefert einen String mit dem Dezimaltrenner der aktuellen Kultur.
		/// Der angegebene Trenner (Komma oder Punkt) wird durch den aktuellen Dezimaltrenner ersetzt
		/// </summary>
		/// <param name="s">ein String der eine Kommazahl enthält</param>
		/// <param name="separator">der im String verwendete Dezimaltrenner</param>
		/// <returns>ein String mit dem "richtigen" Dezimaltrenner</returns>
		public static string ConvToDecSep(string s, DecSep separator)
		{
			// Throws on null, unlike the overload taking only a string.
			s = s.Trim();

			// Convert.ToChar throws if the culture separator is longer than one character.
			char toChar = System.Convert.ToChar(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator);
			if(separator == DecSep.komma) 
			{ 
				s = s.Replace(',',toChar); 
			}
			else
			{
				s = s.Replace('.',toChar);
			}
			return s;
		}

		/// <summary>
		/// The catch blocks never fire, because double arithmetic does not throw; overflow gives
		/// infinity and NaN passes through.
		/// </summary>
		public class AngleConversion
		{
			/// <summary>
			/// A Angle conversion from Radiant to Gon
			/// </summary>
			/// <param name="radAngle"> a Angle in Radiant </param>
			/// <returns> a Angle in Gon</returns>
			public static double RadToGrd(double radAngle)
			{
				double toAngle=0;
				try
				{
				// A full circle is 400 gon, so pi rad gives 200.
				toAngle = radAngle*200/Math.PI;
				}
				catch{}
				return toAngle;
			}
			public static double RadToDeg(double radAngle)
			{ 
				double toAngle=0;
				try
				{
					toAngle = radAngle*180/Math.PI;
				}
				catch{}
				return toAngle;
			}
			public static double DegToGrd(double DegAngle)
			{
				double toAngle=0;
				try
				{
					// 90 degrees gives 100 gon.
					toAngle = DegAngle*200/180;
				}
				catch{}
				return toAngle;
			}
			public static double GrdToDeg(double GrdAngle)
			{
				double toAngle=0;
				try
				{
					toAngle = GrdAngle*180/200;
				}
				catch{}
				return toAngle;
			}
			public static double GrdToRad(double GrdAngle)
			{
				double toAngle=0;
				try
				{
					toAngle = GrdAngle*Math.PI/200;
				}
				catch{}
				return toAngle;
			}
			public static double DegToRad(double DegAngle)
			{
				double toAngle=0;
				try
				{
					toAngle = DegAngle*Math.PI/180;
				}
				catch{}
				return toAngle;
			}
		}
		/// <summary>
		/// Checks if the given Angle is a correct value which is next to 360 = 0°, ...
		/// and convert it if not
		/// if angle is smaller 0 then you get the positiv Angle
		/// if angle is larger then 360°, then you get the round Angle
		/// </summary>
		/// <param name="Angle"></param>
		/// <param name="usedFormat"></param>
		/// <returns>the angle in the given format</returns>
		public static double CheckAngle(double Angle, AngleFormat usedFormat)
		{
			// Only one turn is added or removed, so -400 deg gives -40, not 320.
			double newAngle = Angle;
			switch(usedFormat)
			{
				case AngleFormat.rad:
				{
					// The bounds are inclusive: exactly 0 and exactly one full turn come back
					// unchanged.
					if(Angle<0)
						newAngle = Angle+2*System.Math.PI;
					else if(Angle>2*System.Math.PI)	
						newAngle = Angle-2*System.Math.PI;
					break;
				}
				case AngleFormat.deg:
				{
					if(Angle<0)
						newAngle = Angle+360;
					else if(Angle>360)
						newAngle = Angle-360;
					break;
				}
				case AngleFormat.gon:
				{
					if(Angle<0)
						newAngle = Angle+400;
					else if(Angle>400)
						newAngle = Angle-400;
					break;
				}
			}
			return newAngle;
		}
	}	
}
