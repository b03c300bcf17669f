namespace System
{
	/// <summary>
	/// Dient dazu auch Zahlen "richtig" zu runden.
	/// </summary>
	public static class MathE
	{
		/// <summary>
		/// Converts radians to gons: 200 gon per pi radians, so one radian is about 63.66 gon.
		/// </summary>
		public const double RHO = 200 / Math.PI;

		/// <summary>
		/// Zum richtigen Runden
		/// </summary>
		public static double Round(double d, int i)
		{
			// Scales so the rounding digit sits before the decimal point; for d = 2.345 and i = 2,
			// f is about 234.5.
			double f = d* Math.Pow(10, i);
			double a = Math.Round(f, 0);
			// Rounding the remainder to 10 places absorbs binary error, so a scaled 234.49999999
			// still counts as exactly .5 here.
			double rest = Math.Round(f - a, 10);
			// Math.Round rounds halves to even; nudging d up by 10^-(i+2) makes halves round up
			// instead.
			if (rest.Equals(0.5))
			{
				//Wert x.5 noch auf die naechsthehoerige Stelle aufrunden
				d += Math.Pow(10, -i-2);
			}

			// For negative values the nudge still pushes upward, toward zero.
			return Math.Round(d, i);
		}
		/// <summary>
		/// Zum richtigen Runden als String
		/// </summary>
		public static string RoundAsString(double d, int i)
		{
			string next = "";

			// The exponent branch depends on the default double format of the current culture,
			// which writes "E" for large or small magnitudes.
			int exponentPosition = d.ToString().IndexOf("E");//Math.Round bei Werten mit großem Exponenten entspricht nicht der Kaufmaennischen (ab 5) Rundungsregel
			if (exponentPosition < 0)
			{
				double o = Round(d, i);
				string s = o.ToString() ?? "";
				next = s.Replace(".", Format.DECIMAL_SEPARATOR);
				return next;
			}

			string e = d.ToString();
			// The mantissa and exponent are parsed with the current culture, matching the ToString
			// above.
			double m = Convert.ToDouble(e.Substring(0, e.IndexOf("E")));
			int n = Convert.ToInt32(e.Substring(e.IndexOf("E") + 1));
			bool addMinus = false;
			if (m < 0)
			{
				addMinus = true;
				m *= -1;
			}

			e = m.ToString();
			// Removes the separator, leaving only the mantissa digits; for 1.25E-05 this gives
			// "125".
			e = e.Replace(Format.DECIMAL_SEPARATOR, "");

			// Negative exponent: leading zeros are prepended so the digits sit at their true place
			// after "0,"; for n = -5 four zeros give "0000125".
			if (n < 0)
			{
				int j;
				for (j = 0; j < Math.Abs(n) - 1; j++) e = "0" + e;
				//i muss beruecksichtigt werden
				int j1;
				// Pads with zeros so the indexes i + 1 and i + 2 used below are always present.
				for (j1 = e.Length; j1 < i + 1; j1++) e += "0";
				//erstelle Endnullen zur korrekten Rundung
				e = "0" + Format.DECIMAL_SEPARATOR + e;
				if (i == 0)
				{
					// With i == 0 only the first fraction digit decides, and the result is "0" or
					// "1".
					if (Convert.ToInt32(e.Substring(2, 1)) >= 5)
					{
						next = "1";
					}
					else
					{
						next = "0";
					}
				}
				else
				{
					string s = e.Substring(0, i + 1);
					// h is the last kept digit and the digit after it decides rounding up.
					int h = Convert.ToInt32(e.Substring(i + 1, 1));
					if (Convert.ToInt32(e.Substring(i + 2, 1)) >= 5) h++;
					// A carry to 10 writes 0 as the last kept digit and carries one into the
					// digits before it, rippling left past nines and the separator.
					if (h == 10)
					{
						h = 0;
						char[] c = s.ToCharArray();
						int k = c.Length - 1;
						while (c[k] == '9' || c[k] == Format.DECIMAL_SEPARATOR[0])
						{
							if (c[k] == '9') c[k] = '0';
							k--;
						}
						c[k]++;
						s = new string(c);
					}
					s += h.ToString();
					next = s;
				}
			}
			else
			{
				int j;
				next = e;
				// Positive exponent: appends zeros until the integer part has n + 1 digits; any
				// fractional part beyond that is not handled.
				for (j = e.Length - 1; j < n; j++) next += "0";
			}

			//Falls Zahl negativ erweitere um -
			if (!addMinus) return next;
			int z;
			// A minus is only added when a digit other than zero or the separator exists, so a
			// result of zero stays unsigned.
			for (z = 0; z < next.Length; z++)
			{
				if (e[z] == '0') continue;
				if (e[z] == Format.DECIMAL_SEPARATOR[0]) continue;
				next = "-" + next;
				break;
			}

			return next;
		}

		public static double Square(double x)
		{
			return Math.Pow(x, 2);
		}
		/// <summary>
		/// Covertiert eine Dezimalzahl in eine Hexadezimalzahl
		/// </summary>
		/// <param name="dec">Zahl z.B. 54123</param>
		/// <returns>z.B. D3AB</returns>
		public static string DecToHex(int dec)
		{
			string rest = "";
			// Works on non-negative input; 54123 splits into 3382 and remainder 11 ("B").
			int div = dec / 16;
			int r = dec % 16;
			if (r < 10)
				rest = r.ToString();
			else if (r == 10)
				rest = "A";
			else if (r == 11)
				rest = "B";
			else if (r == 12)
				rest = "C";
			else if (r == 13)
				rest = "D";
			else if (r == 14)
				rest = "E";
			else if (r == 15)
				rest = "F";

			string t;
			// Quotients up to 9 are single digits; larger ones recurse.
			if (div > 9)
				t = DecToHex(div);
			else
				t = div.ToString() ?? "";

			// Removes the "0" that a zero quotient would leave in front, so 11 gives "B" and not
			// "0B".
			if (t.StartsWith("0"))
				t = t.Substring(1);

			return t + rest;
		}
		/// <summary>
		/// Covertiert eine Hexadezimalzahl in eine Dezimalzahl
		/// </summary>
		/// <param name="hex">Zahl z.B. D3AB</param>
		/// <returns>Dezimalzahl z.B. 54123</returns>
		public static int HexToDec(string hex)
		{
			int dec = 0;
			int positions = hex.Length - 1;
			int i;
			// Digits are read most significant first, and only uppercase letters A to F are
			// recognised.
			for (i = 0; i < hex.Length; i++)
			{
				string one = hex.Substring(i, 1);
				int h;
				if (one.Equals("A")) h = 10;
				else if (one.Equals("B")) h = 11;
				else if (one.Equals("C")) h = 12;
				else if (one.Equals("D")) h = 13;
				else if (one.Equals("E")) h = 14;
				else if (one.Equals("F")) h = 15;
				else
				{
					try
					{
						h = Convert.ToInt16(one);
					}
					catch (Exception)
					{
						// Any character that is neither a digit nor an uppercase letter A to F
						// makes the whole result -1.
						return -1;
					}
				}

				// Each digit is weighted by 16 to its place; "D3AB" gives 13*4096 + 3*256 + 10*16
				// + 11 = 54123.
				dec += h * Convert.ToInt32(Math.Pow(16, positions--));
			}

			return dec;
		}

		public static double Truncate(double value)
		{
			// Rounds toward zero, so -2.7 becomes -2 and 2.7 becomes 2.
			if (value < 0) return Math.Ceiling(value);
			return Math.Floor(value);
		}
	}
}
