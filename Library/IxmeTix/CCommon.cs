using System;
using System.Globalization;

namespace IxmeTix
{
	public class CCommon
	{
	    /// <summary>
	    /// Arten der Kurvenelemente, wie CTrasse sie als art führt (Klothoide 2, Sinusoide 5,
	    /// kubische Parabel 8, Parameterklothoide 10).
	    /// </summary>
	    public enum ART_KURVELE { ART_ClotN = 2, ART_Sin = 5, ART_CubS = 8, ART_ClotP = 10 }

	    /// <summary>
	    /// Toleranz für Stationswerte. Soll einen'Fast-Gleichzeitigkeits'-Komperatorwert Darstellen,
	    /// um Differenzen die sich aus der rundung und der Speicherung in double ergeben auzugleichen.
	    /// 
	    /// (Da bei Speicherung <int> nicht möglich.)
	    /// 
	    /// Der Wert 0.0001 entspricht 0,1 mm, nicht mehr und nichtweniger. Diese Toleranz ist als
	    /// mehr als gering genug und soll Beiem Vergleich ausschliesslich
	    /// die verursachten rundungsfehler kompensieren.
	    /// 
	    /// Im Programm verwenden für Positionen in denen zwar Stationen gelten, aber keine über die Toleranz
	    /// hinausgehende Änderung gewünscht ist, werden Stationen mit DOUBLE.NaN verwendet
	    /// 
	    /// </summary>
        public const double StationTolerance = 0.0001d;

        /// <summary>
        /// Threshold for isNull. It is far tighter than StationTolerance, so it absorbs
        /// floating-point noise but not station rounding.
        /// </summary>
        public const double FASTNULL = 1.0e-10d;

        /// <summary>
        /// Nicht mehr genutzt.
        /// </summary>
        public const double MATHNULL = 1.0e-08d;

        /// <summary>
        /// Double Wert der verwendet wird wen ein Wert nicht Numerisch(NAN) ist/wird.
        /// </summary>
        public const double CLC_NO_VALUE = Double.NaN;


        /// <summary>
        /// Ist ein Double Null Wert trotz evtl. gebrochener Ziffer.
        /// </summary>
        /// <param name="dValue">Der Wert</param>
        /// <returns>Ja/Nein</returns>
        /// <remarks>Wenig aufwendiger Berechnungs-Verschnitt aus dem VBA</remarks>
        public static bool isNull(double dValue)
		{
			// The test is strict, so exactly 1e-10 counts as non-zero; NaN also yields false.
			if(System.Math.Abs(dValue) < FASTNULL)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Collapses each run of spaces to the last space of the run. A trailing space is always
		/// dropped, so "a  b " becomes "a b".
		/// </summary>
		public static string delMoreLZ(string s)
		{
			string Back =""; //Return value
			for(int i=0; i< s.Length; i++)
			{
				if(s[i] == ' ')
				{
					if(i+1 < s.Length)
					{
						if(s[i+1] != ' ') //remove multi spaces
						{
							Back += s[i].ToString();
						}
					}			
				}
				else
				{
					Back += s[i].ToString();
				}
			}
			return Back;
		}
		
		public static string ConvToDecSep(string s)
		{
			// Only a comma culture maps '.' to ','; every other culture maps ',' to '.'.
			if(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator == @",")
			{
				s = s.Replace('.',',');
			}
			else
			{
				s = s.Replace(',','.');
			}
			return s;
		}

		/// <summary>
		/// Replaces the current culture's separator with the given one. It does not normalise '.'
		/// versus ',' the way the one-argument overload does.
		/// </summary>
		public static string ConvToDecSep(string s, string SeperatorForUse)
		{
			string Seperator = @",";
			Seperator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			s = s.Replace(Seperator, SeperatorForUse);
			return s;
		}

		/// <summary>
		/// Pads the fraction to at least AnzahlNachkommastellen digits and never truncates. In a
		/// comma culture, "1.5" with 3 becomes "1,500" and "2" becomes "2,000".
		/// </summary>
		public static string ConvToDecSep(string s, int AnzahlNachkommastellen)
		{
			string Seperator = @",";
			Seperator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
			// Convert.ToChar fails if the culture's separator is longer than one character.
			char[] chrtmp = {System.Convert.ToChar(Seperator)};
			string stmp = ConvToDecSep(s);
			// Any parts after the second separator are discarded when the string is rebuilt.
			string [] Andere = stmp.Split(chrtmp);
			if(Andere.Length >1)
			{
				for(int i = Andere[1].Length; i < AnzahlNachkommastellen; i++)
				{
					Andere[1] = Andere[1] +"0";
				}
				stmp = Andere[0] + Seperator + Andere[1];
			}
			else
			{
				string add="";
				for(int i=0; i< AnzahlNachkommastellen; i++)
				{
					add += "0";
				}
				stmp = Andere[0] + Seperator + add;
			}
			return stmp;
		}

		public static bool IsStringDouble(string sValue)
		{
			bool Back = false;
			try
			{
				// Parses with the current culture, so "1.5" can fail or parse differently in a
				// comma culture.
				System.Convert.ToDouble(sValue);
				Back = true;
			}
			catch
			{
				Back = false;
			}
			return Back;
		}

		public static double ConvGonToRad(double Value)
		{
			double Back;
			// The divisor is 200/π, so 100 gon gives π/2 rad.
			Back = Value/63.661977236758137221429121828877d;
			return Back;
		}
		
		public static double ConvRadToGon(double Value)
		{
			double Back;
			Back = Value *63.661977236758137221429121828877d;
			return Back;
		}

		/*
		 * Entspricht der VBA satndard Rundungsfunktion als Prozedur.
		 */
		public static double runden(double zahl, int stellen)
		{
			double  back,
				ff;   
			bool istneg= false;
			if(zahl < 0.0d) 
			{
				istneg=true; zahl *= -1.0d;
			}
			back = System.Math.Floor( 0.5 + zahl * System.Math.Pow(10.0d,(stellen)) );
			ff = System.Math.Pow(10.0d,(stellen));
			// Guards the division when stellen is so negative that 10^stellen falls below
			// FASTNULL.
			if(System.Math.Abs(ff) < FASTNULL)
			{
				ff = FASTNULL;
			}
			back = back/ff;
			if(istneg) back *= -1.0d;
			return back;
		}

		/// <summary>
		/// Rounding to 10 digits matches the FASTNULL scale.
		/// </summary>
		public static double runden(double zahl)
		{
			return runden(zahl, 10);
		}

        /// <summary>
        /// Shared mutable instance that every caller can see and change.
        /// </summary>
        public static Coo3D p000 = new Coo3D();

        public class Coo3D
        {
            public double dEast;
            public double dNorth;
            public double dHeight;

            /// <summary>
            /// Ziel must already be an instance; the copy changes its fields and does not reassign
            /// it.
            /// </summary>
            public static void punktCpy(ref Coo3D Ziel, Coo3D Quelle)
            {
                Ziel.dEast = Quelle.dEast;
                Ziel.dHeight = Quelle.dHeight;
                Ziel.dNorth = Quelle.dNorth;
            }

            ///<summary>Copies one point(other) TO destination</summary>
            ///<paramref name="Quelle">The point.</paramref>
            ///<param name="Ziel">A point.</param>
            public static void punktSet2(Coo3D Quelle, ref Coo3D Ziel)
            {
                Ziel.dEast = Quelle.dEast;
                Ziel.dHeight = Quelle.dHeight;
                Ziel.dNorth = Quelle.dNorth;
            }

            ///<summary>Copies one point(other) TO destination</summary>
            ///<paramref name="Quelle">The point.</paramref>
            ///<param name="Ziel">A point</param>
            public static void punktSet2(Berechnung.CTrasse.ELEMENT_HOEHE Quelle, ref CCommon.Coo3D Ziel)
            {
                Ziel.dNorth = Quelle.hoehe;
                Ziel.dHeight = Quelle.radius;
                Ziel.dEast = Quelle.station;
            }
            ///<summary>Swaps two points using the punktSet-Prozedures</summary>
            ///<param name="p1">Ein Punkt</param>
            ///<param name="p2">Ein anderer Punkt</param>
            public static void punktSwap(Coo3D p1, Coo3D p2)
            {
                Coo3D temppunkt = new Coo3D();
                punktSet2(p1, ref temppunkt);
                punktSet2(p2, ref p1);
                punktSet2(temppunkt, ref p2);
            }
        }
        //===============================================================================================
        //Beobachtungsobjekt

        public class Beo
        {
            private double hz;
            private double v;
            private double sD; //Strecke

            public double V
            {
                get
                {
                    return v;
                }

                set
                {
                    v = value;
                }
            }

            public double Hz
            {
                get
                {
                    return hz;
                }

                set
                {
                    hz = value;
                }
            }

            public double SD
            {
                get
                {
                    return sD;
                }

                set
                {
                    sD = value;
                }
            }

            public Beo()
            {
                hz = 0;
                v = 0;
                sD = 0;
            }

            public Beo(double Hz, double V, double SD)
            {
                this.Hz = Hz;
                this.V = V;
                this.SD = SD;
            }
        }
	}
}
