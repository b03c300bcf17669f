using System;
using System.Text.RegularExpressions;
using System.Globalization;


namespace Toolbox
{
	/// <summary>
	/// String helpers that build results by repeated concatenation, so cost grows with the square
	/// of the length.
	/// </summary>
	public class CStrFunc
	{
		/// <summary>
		/// Stellt zwei verschiedene Möglichkeiten der Ausrichtung bereit.
		/// <para>START richtet den Text linksbündig aus, END rechtsbündig aus.</para>
		/// </summary>
		public enum ALIGNMENT
		{START, END};
		
		public static double MassstabNachMassstabszahl(string massstab)
		{
			// CultureInfo("") is the invariant culture, so "." is the decimal point and "," a
			// group separator.
			System.Globalization.CultureInfo ci = new CultureInfo("",false);
			double value = 1.0;
			System.Text.RegularExpressions.Regex r;
			System.Text.RegularExpressions.MatchCollection theMatches;
            

			// Exactly two numbers are needed, as in "1:500", which gives 1/500 = 0.002; any other
			// count leaves 1.0.
			r = new System.Text.RegularExpressions.Regex("[0-9.,]+");
			theMatches = r.Matches(massstab);
            
			if( theMatches.Count == 2)
			{
				double Uebersetzung = System.Convert.ToDouble(theMatches[0].Value,ci);
				double Massstab = System.Convert.ToDouble(theMatches[1].Value,ci);
				
				try
				{
					// Double division does not throw, so a zero divisor gives infinity instead of
					// reaching the catch.
					value = Uebersetzung / Massstab;
				}
				catch
				{
					value = 1.0;
				}
			}
			return value;
		}

		/// <summary>
		/// In Deutschland ist das Datum getrennt vom Tag mit Punkt, /, - oder , getrennt
		///In Englich ist es getrennt mit / und in Japan kommt noch der : hinzu
		///Aber besser wäre es, wenn man aus Datum eine Int Wert mach besso geht es zu verkleinern, 
		///damit das Laufwerk nicht vollläuft
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string RemoveDateSeperators(string value)
		{
			// Splitting and joining removes every listed separator, so "01.02.2020" gives
			// "01022020"; '-' is not in the list.
			char[] deleteChars = {'.',',','/',':','\\'};
			string[] hello = value.Split(deleteChars);
			string returnvalue = "";
			for (int i = 0; i < hello.Length; i++)
			{
				returnvalue = returnvalue + hello[i];
			}
				
			return returnvalue;
		}

		/// <summary>
		/// replace a char in a given string to another char
		/// </summary>
		/// <param name="s"> the String where to change the char</param>
		/// <param name="x"> the char which should be replaced</param>
		/// <param name="index"> the char in the string which is to change</param>
		/// <returns> a string with the changed char </returns>
		public static string ReplaceChar(string s, char x, int index)
		{
			// An out-of-range index returns the string unchanged instead of throwing.
			if(index >= s.Length) {return s;}
			if(index < 0) {return s;}

			string s1 = s.Substring(0,index);
			string s2 = s.Substring(index+1);
			return s1 + x + s2;
			
		}

		/// <summary>
		/// check if a string has only chars of one char-set
		/// </summary>
		/// <param name="s"> the string to check</param>
		/// <param name="sSetOfValChars"> the char set to check in a string</param>
		/// <returns> TRUE if all chars in the string are in the given char set</returns>
		public static bool allCharsInCharSet(string s, string sSetOfValChars)
		{
			// Only the tested string is trimmed, so outer spaces pass even when space is not in
			// the set; an empty string returns true.
			s = s.Trim();
			for (int k=0;k<s.Length ;k++)
			{
				if(sSetOfValChars.IndexOf(s[k]) == -1)
				{
					return(false);
				}
			}
			return (true);
		}

		/// <summary>
		/// deletes all chars in a string that are not in a certain char set
		/// </summary>
		/// <param name="s"> the string to check</param>
		/// <param name="sSetOfValChars"> the char set to check the chars</param>
		/// <returns> a string with only chars in it, that are in the char set</returns>
		public static string DeleteCharsNotinCharSet(string s, string sSetOfValChars)
		{
			string s1="";
			for(int i=0; i<s.Length;i++)
			{
				if(sSetOfValChars.IndexOf(s[i]) != -1)
				{
					s1 += s[i].ToString();
				}
			}

			return s1;
		}

		/// <summary>
		/// checks if a string had multi spaces after each other
		/// </summary>
		/// <param name="s">the string to check</param>
		/// <returns> a string with only one space between the chars, otherwise no chnage</returns>
		public static string DelMultiSpacesInStr(string s)
		{
			string s1="";
			for(int i=0; i<=s.Length-1; i++)
			{
				if(s[i] == ' ')
				{
					// A space is kept only when the next character is not a space, so runs shrink
					// to one space and trailing spaces are dropped.
					if(i+1 < s.Length && s[i+1] != ' ')
						s1 += s[i].ToString();
				}
				else
				{
					s1+=s[i].ToString();
				}
			}
			return s1;
		}

		/// <summary>
		/// deletes a special char from a string
		/// </summary>
		/// <param name="s">the string to check</param>
		/// <param name="c">the char to delete from it</param>
		/// <returns> a string without the char</returns>
		public static string DelCharInStr(string s, char c)
		{
			string s1="";
			for(int i=0; i<=s.Length-1; i++)
			{
				if(s[i] != c)
					s1+=s[i].ToString();
			}
			return s1;
		}

		/// <summary>
		/// deletes the string without a numeric end 
		/// </summary>
		/// <param name="s">the string to check</param>
		/// <returns>a string with numerical end</returns>
		public static string ExtractNoEofString(string s)
		{
			string sValChars = "0123456789";
			string returnStr = "";
			// Any non-digit resets the result, so only the trailing digit run survives: "ab12c34"
			// gives "34", and "a1b" gives "".
			for(int i = 0; i <= s.Length-1; i++)
			{
				if(sValChars.IndexOf(s[i]) == -1)
				{
					returnStr = "";
				}
				else
				{
					returnStr += s[i].ToString();
				}
			}
			return returnStr;
		}

		/// <summary>
		/// count a certain char in a string
		/// </summary>
		/// <param name="c"> char to count</param>
		/// <param name="s"> string to check</param>
		/// <returns>the number of chars in the string</returns>
		public static int CountCharInStr(char c, string s)
		{
			int nCount = 0;
			for (int i = 0; i <= s.Length-1; i++)
			{
				if (s[i] == c)
				{
					nCount = nCount + 1;
				}
			}
			return nCount;
		}

		/// <summary>
		/// check if a string contains only digits
		/// </summary>
		/// <param name="sValue">the string to check</param>
		/// <returns>TRUE if str only has digits</returns>
		public static bool isINT(string sValue)
		{
			//Datentyp überprüfen
			for (int i = 0; i <sValue.Length;i++)
			{
				// Only ASCII 0 to 9 pass; signs fail, and an empty string returns true.
				if ((sValue[i] < '0') || (sValue[i] > '9'))
				{
					return (false);
				}
			}
			return (true);
		}

		/// <summary>
		/// convert a double in a string with a certain number of decimal places 
		/// and a certain separator for the decimal places
		/// </summary>
		/// <param name="value">the value to convert in a string</param>
		/// <param name="NumberOfDecimalPlaces">the number of decimal places</param>
		/// <param name="DecimalSplitter">the char which is used for the decimal places</param>
		/// <returns></returns>
		public static string StringFromDouble(double value, int NumberOfDecimalPlaces, string DecimalSplitter)
		{
			try
			{
				if(Double.IsNaN(value))
				{
					// Formatting NaN directly skips the custom format and gives the culture's NaN
					// text.
					double x = Double.NaN;
					return x.ToString();
				}
				string dummy = NumberOFDecDummy(NumberOfDecimalPlaces);
				string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
				// The formatted text uses the current culture separator, which is then swapped for
				// DecimalSplitter.
				return value.ToString(dummy).Replace(sep,DecimalSplitter);
			}
			catch(Exception e)
			{
				throw e;
			}
		}
		public static string FormattetStringFromString(string value, int NumberOfDecimalPlaces, string DecimalSplitter)
		{
			try
			{
				string sep = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
				// Group separators are not handled, and any parse failure returns the input
				// unchanged.
				double newValue = Convert.ToDouble(value.Replace(@".",sep));
				string dummy = NumberOFDecDummy(NumberOfDecimalPlaces);
				return newValue.ToString(dummy).Replace(sep,DecimalSplitter);
			}
			catch
			{
				return value;
			}
		}

		/// <summary>
		/// function to convert a decimal value in a double
		/// </summary>
		/// <param name="Value">the string which has to be converted</param>
		/// <returns>the double-value</returns>
		public static double DoubleFromString(string Value)
		{
			try
			{
				// Trennzeichen zwischen Vor- und Nachkommastellen an Kulturinfosatz anpassen
				string decSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
				// Both separators are mapped to the culture separator, so "1.234,5" gets two of
				// them and fails to parse, giving NaN.
				Value = Value.Replace(@",",decSeparator);
				Value = Value.Replace(@".",decSeparator);
				// The check runs after the swap, so it compares against the text after
				// replacement.
				if(Value == "n, def,")
				{
					return double.NaN;
				}
				return System.Convert.ToDouble(Value);
			}
			catch
			{
				return  double.NaN;
			}
		}

		/// <summary>
		/// function to convert a string in a integer.
		/// </summary>
		/// <param name="Value">the string which has to be converted</param>
		/// <returns>the integer-value</returns>
		public static int IntFromString(string Value)
		{
			try
			{
				
				// Invalid or overflowing input gives 0, which cannot be told apart from a real 0;
				// null gives 0 from Convert.
				return System.Convert.ToInt32(Value);
			}
			catch
			{
				return 0;
			}
		}
		/// <summary>
		/// helper function for the conversion of a double in a string
		/// </summary>
		/// <param name="NumberOfDecPlaces">the number of decimal places which the string shall get</param>
		/// <returns>a format string for usage in StringFromDouble</returns>
		private static string NumberOFDecDummy(int NumberOfDecPlaces)
		{
			string i = "0";
			for(int x = 0; x < NumberOfDecPlaces;x++)
			{    
				// The first place adds ".0" and later places add "0", so 3 gives "0.000", and 0 or
				// less gives "0".
				if(x < 1) i += ".0";
				else i += "0";
			}
			return i;
		}

		/// <summary>
		/// reverse a string
		/// </summary>
		/// <param name="s"> the string to reverse</param>
		/// <returns> the reversed string</returns>
		public static string reverseStr(string s)
		{
			string returnValue="";
			for(int n = s.Length-1; n >= 0; n--)
			{
				returnValue += s[n].ToString();
			}
			return returnValue;
		}

		/// <summary>
		/// deletes the comment part of a string, means it delete all chars from the [//] till the end of the string
		/// </summary>
		/// <param name="s">a string</param>
		/// <returns>string without a comment part</returns>
		public static string DeleteCommentPartOfString(string s)
		{
			if (s.Trim().Length <= 0)
			{
				return s;
			}
			// Everything from the first "//" onward is cut, including inside quotes or URLs.
			if(s.IndexOf("//")>-1)
			{
				return s.Substring(0,s.IndexOf("//"));
			}
			return s;
		}

		/// <summary>
		/// retruns a string with several times a char
		/// </summary>
		/// <param name="c">the char the string should have</param>
		/// <param name="count"> the number of chars</param>
		/// <returns> a string with the chars after each other</returns>
		public static string stringOfChar(char c, int count)
		{
			string returnValue="";
			// A count of zero or less gives an empty string.
			for(int n = 0; n < count;n++)
			{
				returnValue += c.ToString();
			}
			return returnValue;
		}

		/// <summary>
		/// function for adding space before or after an existing string
		/// </summary>
		/// <param name="NumberOfCharacters">
		/// the number of chars till the returnstring should be filled up
		/// if the param is not larger than the actual number of chars in text 
		/// the text is returned unchanged
		/// </param>
		/// <param name="Text">the actual text</param>
		/// <param name="TextAlignment">the CStrFunc.ALIGNMENT of the text START -> text on the left side, END -> text on the right side</param>
		/// <returns>the filled string</returns>
		public static string AddSpaceToString(int NumberOfCharacters,string  Text, CStrFunc.ALIGNMENT  TextAlignment )
		{
			if(Text.Length >= NumberOfCharacters)
			{
				return Text;
			}
			for(int i = Text.Length; i < NumberOfCharacters;i++)
			{
				// END pads on the left, so 5 and "ab" give "   ab".
				if(TextAlignment == CStrFunc.ALIGNMENT.END) //Rechtsbündig
				{
					Text = @" "+Text;
				}
				else//Linksbündig
				{
					Text = Text + @" ";
				}
			}
			return Text;
		}
	}
}
