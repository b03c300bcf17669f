using System;
using System.Collections;
using System.IO;

namespace RenlaRex.Alignment
{
    /// <summary>
    /// Mathematische Funktionen für die Trassenberechnung
    /// </summary>
    public class MathFunc
    {

        const double av = 63.66197723675813;		// 200 / PI

        /// <summary>
        /// Berechnung der (neuen) Radien und der Kennung eines Trassenelements aus dem Klothoidenparameter einer Klothoide
        /// </summary>
        /// <param name="dR">Radius am Anfang der Klothoide</param>
        /// <param name="dA">Klothoidenparameter</param>
        /// <param name="dL">Länge der Klothoide</param>
        /// <param name="pszCode">Kennung des Trassenelements: G = Gerade; B = Kreisbogen; K = Klothoide</param>
        /// <param name="dR1">Radius am Anfang der Klothoide</param>
        /// <param name="dR2">Radius am Ende der Klothoide</param>
        public static void KParamToRadius2(double dR, double dA, double dL, ref char pszCode, ref double dR1, ref double dR2)
        {
            // Anfangsradius
            double dRs = dR;
            // With zero length nothing is written; the ref outputs keep the caller's values.
            if (dL.Equals(0)) return;
            if (!dRs.Equals(0) && Math.Abs(dRs) < 0.001)
                dRs = (dRs / Math.Abs(dRs)) * 0;
            // Endradius
            if (dA.Equals(0)) dR2 = 0;
            else if (dRs.Equals(0) || Math.Abs(dR) < 0.001)
            {
                // At a zero start radius the end radius follows from A² = R·L, e.g. A = 100, L =
                // 50 gives 200.
                if (Math.Abs(MathFunc.Sgn(dA) * dL) < 0.001) dR2 = 0;
                else dR2 = Math.Pow(dA, 2) * MathFunc.Sgn(dR) / (0 + MathFunc.Sgn(dA) * dL);
            }
            else if (Math.Abs(Math.Pow(dA, 2) / dR) + MathFunc.Sgn(dA) * dL < 0.001) dR2 = 0;
            else
            {
                // For R ≠ 0 the clothoid curvature grows linearly: 1/R2 = 1/R + sgn(A)·L/A²; a
                // negative A shrinks the curvature toward the end.
                dR2 = Math.Pow(dA, 2) * MathFunc.Sgn(dR) / (Math.Abs(Math.Pow(dA, 2) / dR) + MathFunc.Sgn(dA) * dL);
                // End radii above 100 km are treated as straight.
                if (Math.Abs(dR2) > 100000) dR2 = 0;
            }
            if (Math.Abs(dR2) < 0.001) dR2 = 0;
            // Kennung
            if (dRs.Equals(0) && dR2.Equals(0))
                pszCode = 'G';
            else if (dRs.Equals(dR2) || dA.Equals(0))
                pszCode = 'B';
            else
                pszCode = 'K';
            // Anfangsradius
            dR1 = dRs;
        }

        /// <summary>
        /// Vorzeichen einer double-Variablen
        /// </summary>
        /// <param name="dValue">beliebige float-Variable</param>
        /// <returns>Vorzeichen von dValue: +1 falls dValue >= 0 / -1 falls dValue < 0</returns>
        public static double Sgn(double dValue)
        {
            // Zero counts as positive, so Sgn never returns 0 and can be used as a factor.
            if (dValue.Equals(0)) return 1;
            else return dValue / fabs(dValue);
        }

        /// <summary>
        /// Absolutbetrag einer double-Variablen
        /// </summary>
        /// <param name="dValue">beliebige float-Variable</param>
        /// <returns>Absolutbetrag von dValue</returns>
        public static double fabs(double dValue)
        {
            return Math.Abs(dValue);
        }

        /// <summary>
		/// Berechnung des Klothoidenparameters aus den Radien und der Kennung einer Klothoide
		/// </summary>
		/// <param name="R1">Radius am Anfang der Klothoide</param>
		/// <param name="R2">Radius am Ende der Klothoide</param>
		/// <param name="L">Länge der Klothoide</param>
		/// <param name="pszCode">Kennung des Trassenelements: G = Gerade; K = Klothoide; B = Kreisbogen</param>
		/// <param name="R">Radius am Anfang der Klothoide</param>
		/// <param name="A">Klothoidenparameter</param>
		public static void Radius2ToKParam(double R1, double R2, double L, char pszCode, ref double R, ref double A)
		{
			switch(pszCode)
			{
				case 'G':
					R = 0;
					A = 0;
					break;
				case 'B':
					R = R1;
					A = 0;
					break;
				case 'K':
					R = R1;
					if (R1.Equals(R2)){
						A = 0;
					}
					else if (R1.Equals(0)){
						if (R2 > 0){
							R = 0.0001;
						}
						else{
							R = -0.0001;
						}
						// From a straight the parameter is √|R2·L|; R is set to ±0.1 mm so the
						// start radius is not exactly zero.
						A = System.Math.Sqrt(fabs(R2*L));
					}
					else if (R2.Equals(0)){
						A = System.Math.Sqrt(fabs(R1*L));
					}
					else{
						// A² = L·R1·R2/(R2 − R1), taken from the difference of curvatures 1/R1 −
						// 1/R2 = L/A².
						A = System.Math.Sqrt(fabs(R1*R2*L / (R2-R1)));
					}
                    // A is negative when the curvature decreases, i.e. the radius grows or the
                    // clothoid ends on a straight; this matches the sign read by KParamToRadius2.
                    if (!R1.Equals(0) && fabs(R2) > fabs(R1))
                        A = -fabs(A);
					else if (R2.Equals(0) && !R1.Equals(0))
						A = -fabs(A);
					break;
				default:
					throw new System.ArithmeticException("Unbekannte Kennung des Trassenelements!");
			}
		}


        /// <summary>
        /// Richtungswinkel in [rad] aus den Koordinatendifferenzen zweier Punkte
        /// </summary>
        /// <param name="y">Distanz y des Endpunktes</param>
        /// <param name="x">Distanz x des Endpunktes</param>
        /// <returns>Winkel aus zwei Punkten</returns>
        public static double Angle1(double y, double x)
        {
            if (y.Equals(0))
            {
                if (x >= 0) return 0.0;
                if (x < 0) return Math.PI;
            }
            // The returned angle runs counter-clockwise from the x axis.
            double dtan = Math.Atan(fabs(x / y));
            if (y > 0 && x > 0)
                dtan = (Math.PI / 2.0) - dtan;
            else if (y < 0 && x > 0)
                dtan = (Math.PI * 1.5) + dtan;
            else if (y < 0)
                dtan = (Math.PI * 1.5) - dtan;
            else
                dtan = (Math.PI / 2.0) + dtan;
            return dtan;
        }

        /// <summary>
        /// Richtungswinkel in [rad] aus zwei gegebenen Anfangs- und Endpunkten
        /// </summary>
        /// <param name="ya">Y-Wert des Anfangspunktes</param>
        /// <param name="xa">X-Wert des Anfangspunktes</param>
        /// <param name="yb">Y-Wert des Endpunktes</param>
        /// <param name="xb">X-Wert des Endpunktes</param>
        /// <returns>Winkel aus zwei Punkten</returns>
        public static double Angle2(double ya, double xa, double yb, double xb)
        {
            double yd = yb - ya;
            double xd = xb - xa;
            return Angle1(yd, xd);
        }

        /// <summary>
        /// Schnittwinkel zwischen drei Punkten
        /// </summary>
        /// <param name="ya">Y-Koordinate des ersten Punktes</param>
        /// <param name="xa">X-Koordinate des ersten Punktes</param>
        /// <param name="yb">Y-Koordinate des mittleren Punktes</param>
        /// <param name="xb">X-Koordinate des mittleren Punktes</param>
        /// <param name="yc">Y-Koordinate des dritten Punktes</param>
        /// <param name="xc">X-Koordinate des dritten Punktes</param>
        /// <returns>Schnittwinkel</returns>
        public static double Angle3(double ya, double xa, double yb, double xb, double yc, double xc)
        {
            double yd = ya - yb;
            double xd = xa - xb;
            double dAng1 = Angle1(yd, xd);
            double y = yc - yb;
            double x = xc - xb;
            double dAng2 = Angle1(y, x);
            double dDelta = dAng2 - dAng1;
            while (dDelta < 0)
                dDelta += 2.0 * Math.PI;
            while (dDelta >= 2.0 * Math.PI)
                dDelta -= 2.0 * Math.PI;
            return dDelta;
        }

        /// <summary>
        /// Berechnung der Länge eines Bogens
        /// </summary>
        /// <param name="ya">Y-Koordinate des Anfangspunktes</param>
        /// <param name="xa">X-Koordinate des Anfangspunktes</param>
        /// <param name="yb">Y-Koordinate des Endpunktes</param>
        /// <param name="xb">X-Koordinate des Endpunktes</param>
        /// <param name="r">Radius</param>
        /// <returns>Bogenlänge</returns>
        public static double ArcLen(double ya, double xa, double yb, double xb, double r)
        {
            double s;
            double alpha;
            if (r.Equals(0)){
                return 0;
            }
            else{
                s = System.Math.Sqrt(fabs((yb-ya)*(yb-ya)+(xb-xa)*(xb-xa)));
                // Chord s of a circle with radius r: central angle = 2·asin(s/2r); for s > 2|r|
                // Asin yields NaN.
                alpha = 2.0 * System.Math.Asin(s/(2.0*r)); 
                return fabs(alpha*r);
            }
        }

        /// <summary>
        /// Winkeldifferenz phi_A - phi_B im positiven Drehsinn
        /// </summary>
        /// <param name="ya">Y-Wert des Anfangspunktes</param>
        /// <param name="xa">X-Wert des Anfangspunktes</param>
        /// <param name="yb">Y-Wert des Endpunktes</param>
        /// <param name="xb">X-Wert des Endpunktes</param>
        /// <param name="r">Radius</param>
        /// <returns>Winkeldifferenz</returns>
        public static double ArcPhi(double ya, double xa, double yb, double xb, double r)
        {
            double s;
            double dtan;
            double dHilf;		// Hilfsvariable
            if (r.Equals(0)){
                return 0;
            }
            else{
                s = System.Math.Sqrt(fabs((yb-ya)*(yb-ya)+(xb-xa)*(xb-xa)));
                dtan = 2.0 * Math.Asin(s/(2.0*r))/2.0;
                dHilf = Angle2(ya, xa, yb, xb) - dtan;

                if(dHilf < 0.0 )
                    dHilf += 2.0 * Math.PI;
                while (dHilf >= 2.0 * Math.PI)
                    dHilf -= 2.0 * Math.PI;
                return dHilf;
            }
        }

        /// <summary>
        /// Vorwärtswinkel bei der Polarberechnung
        /// </summary>
        /// <param name="ya">Y-Wert des Anfangspunktes</param>
        /// <param name="xa">X-Wert des Anfangspunktes</param>
        /// <param name="yb">Y-Wert des Endpunktes</param>
        /// <param name="xb">X-Wert des Endpunktes</param>
        /// <returns>Vorwärtswinkel</returns>
        public static double StraightPhi(double ya, double xa, double yb, double xb)
        {
            double dwa = Angle2(ya, xa, yb, xb);
            if(dwa < 0.0)
                dwa = 2.0 * Math.PI - dwa;
            while(dwa >= 2.0 * Math.PI)
                dwa = dwa - 2.0 * Math.PI;
            return dwa;
        }

        /// <summary>
        /// Polarkoordinaten: Richtung in gon im Bereich [0, 400)
        /// </summary>
        /// <param name="y">Y-Wert</param>
        /// <param name="x">X-Wert</param>
        /// <param name="s">Distanz</param>
        /// <returns>Richtung in gon</returns>
        public static double fnpol(double y, double x, ref double s)
        {
            s = Math.Sqrt(y*y+x*x);
            double t;
            if (fabs(x) < 0.00000001 && fabs(y) < 0.00000001) t = 0;
            else t = Math.Atan2(y, x);
            if (t < 0) t += 2.0 * Math.PI;
            if (t > 2.0 * Math.PI) t -= 2.0 * Math.PI;
            // Converts radians to gon: 2π rad = 400 gon, so 1 rad ≈ 63.662 gon; a direction along
            // +y (t = π/2) gives 100 gon.
            return t * av;
        }

        /// <summary>
        /// Berechnung der x- und y-Koordinaten einer Klothoide
        /// </summary>
        /// <param name="r1">Radius 1</param>
        /// <param name="r2">Radius 2</param>
        /// <param name="laenge">Länge</param>
        /// <param name="bo">Bogenlänge</param>
        /// <param name="y">y-Koordinate des mit bo gekennzeichneten Punktes</param>
        /// <param name="x">x-Koordinate des mit bo gekennzeichneten Punktes</param>
        /// <param name="tau">Tangentenwinkel am Punkt bo</param>
        public static void Klotoide(double r1, double r2, double laenge, double bo, ref double y, ref double x, ref double tau)
        {
            double ro1;		// Krümmung 1
            if (fabs(r1) < 0.00000001) ro1 = 0;
            else ro1 = 1 / r1;
            double ro2;		// Krümmung 2
            if (fabs(r2) < 0.00000001) ro2 = 0;
            else ro2 = 1.0 / r2;
            // kk is the curvature at bo, interpolated linearly; tau is bo·(ro1 + kk)/2 in rad
            // converted to gon via 200/π.
            double kk = ro1 + bo / laenge * (ro2 - ro1);		// Krümmung im Punkt bo
            tau = bo * (ro1 + kk) * 100.0 / Math.PI;
            double kappa;
            double k;
            double in1 = 1.0, in2 = 1.0, iin2 = 1.0;
            double h;		// Hilfsvariable
            double f;		// Fakultät
            f = 1.0;
            y = 0.0;
            x = bo;
            double r = 0.0;
            do
            {
                r = r + 1.0;
                f = f * r;
                if (!ro1.Equals(0.0))
                {
                    kappa = System.Math.Pow(bo, (r + 1.0)) * System.Math.Pow(ro1, r) / (r + 1.0);
                    k = 1.0;
                    for (double v = 1; v <= r; v++)
                    {
                        k = k * (r - v + 1.0) / v;
                        kappa = kappa + k * System.Math.Pow(bo, (r + 1.0)) * System.Math.Pow(ro1, (r - v)) * System.Math.Pow(kk - ro1, v) / (r + v + 1.0) / System.Math.Pow(2.0, v);
                    }
                }
                else
                {
                    kappa = System.Math.Pow(bo, (r + 1.0)) * System.Math.Pow(kk, r) / (2.0 * r + 1.0) / System.Math.Pow(2.0, r);
                }
                kappa = kappa / f;			// Anteil Taylorreihe
                // h is 1 for odd and 2 for even r: odd terms go to x, even terms to y, and the
                // sign flips after each y term.
                h = (r - System.Math.Floor(r / 2.0) * 2.0 + 1.0);
                if (h < 2.0)
                {
                    x = x + iin2 * kappa;
                    in2 = fabs(kappa);
                }
                else
                {
                    y = y + iin2 * kappa;
                    in1 = fabs(kappa);
                    iin2 = -iin2;
                }
            } while (in1 >= 0.0001 || in2 >= 0.0001);
        }

        /// <summary>
        /// KlotoideA - Iteration der Klothoidenlänge bei gegebenem Anfangsradius und Klothoidenparameter
        /// </summary>
        /// <param name="ya">Y-Koordinate des Anfangspunktes der Klothoide</param>
        /// <param name="xa">X-Koordinate des Anfangspunktes der Klothoide</param>
        /// <param name="ye">Y-Koordinate des Endpunktes</param>
        /// <param name="xe">X-Koordinate des Endpunktes</param>
        /// <param name="r1">Radius 1</param>
        /// <param name="a">Klothoidenparameter</param>
        /// <param name="l_calc">Länge</param>
        /// <param name="phi_calc">Tangentenwinkel</param>
        /// <returns>Anzahl Durchläufe der Iteration</returns>
        public static long KlotoideA(double ya, double xa, double ye, double xe, double r1, double a, ref double phi_calc, ref double l_calc)
        {
            double y_diff;	    // y-Koordinaten Differenz
            double x_diff;	    // x-Koordinaten Differenz
            double y;
            double x;
            double phi;
            double l;
            double l1;
            double l2;
            double meas_dist;
            double calc_dist;
            double dist_diff;
            double ra = 0;		// Radius am Anfang
            double r2 = 0;		// Radius am Ende
			char pszCode = ' ';
			long anz = 0;						// für die Anzahl der Iterationen
            y_diff = ye - ya;
            x_diff = xe - xa;
            y = 0.0;
            x = 0.0;
            phi = 0.0;
            l = 0.0;
            l1 = 0.0;
            l2 = 0.0;
            meas_dist = Math.Sqrt(y_diff*y_diff + x_diff*x_diff);       // gemessene Koordinatendifferenz
            // Starting guess: the clothoid taken as a straight, so the length starts at the chord
            // and grows.
            l = meas_dist;				                                // Näherung für Klothoidenlänge (Klothoide als Gerade!)
            if (l.Equals(0.0)) 
				throw new System.ArithmeticException("Fehler in der Funktion KlotoideA!");
            do
            {
                // The radii are recomputed each pass because the end radius depends on the trial
                // length.
                KParamToRadius2(r1, a, l, ref pszCode, ref ra, ref r2);
                Klotoide(ra, r2, l, l, ref y, ref x, ref phi);
                l1 = ya + y;
                l2 = xa + x;
                calc_dist = Math.Sqrt(fabs((l1 - ya) * (l1 - ya) + (l2 - xa) * (l2 - xa)));
                dist_diff = meas_dist - calc_dist;
                l = l + dist_diff;
                anz++;
            } while (dist_diff >= 0.00000001);
            Klotoide(ra, r2, l, l, ref y, ref x, ref phi);
            l1 = ya + y;
            l2 = xa + x;
            phi_calc = Angle3(ye, xe, ya, xa, l1, l2);
            if (phi_calc < 0)
                phi_calc = 2.0 * Math.PI - phi_calc;
            while (phi_calc >= 2.0 * Math.PI)
                phi_calc = phi_calc - 2.0 * Math.PI;
            l_calc = l;

			if(calc_dist > meas_dist) {
	            throw new System.ArithmeticException("Fehler in der Funktion KlotoideA!");
            }

            return anz;
        }

        /// <summary>
        /// KlotoideR2 - Iteration der Klothoidenlänge bei gegebenen beiden Radien
        /// </summary>
        /// <param name="ya">Y-Koordinate des Anfangspunktes der Klothoide</param>
        /// <param name="xa">X-Koordinate des Anfangspunktes der Klothoide</param>
        /// <param name="ye">Y-Koordinate des Endpunktes</param>
        /// <param name="xe">X-Koordinate des Endpunktes</param>
        /// <param name="r1">Radius 1</param>
        /// <param name="r2">Radius 2</param>
        /// <param name="l_calc">Länge</param>
        /// <param name="phi_calc">Tangentenwinkel</param>
        /// <returns>Anzahl Durchläufe der Iteration</returns>
        public static long KlotoideR2(double ya, double xa, double ye, double xe, double r1, double r2, ref double phi_calc, ref double l_calc)
        {
            double y_diff;	// y-Koordinaten Differenz
            double x_diff;	// x-Koordinaten Differenz
            double y;
            double x;
            double l;
            double l1;
            double l2;
            double tau1;
            double meas_dist;
            double calc_dist;
            double dist_diff;
            long anz = 0;					// für die Anzahl der Iterationen
            y_diff = ye - ya;
            x_diff = xe - xa;
            y = 0.0;
            x = 0.0;
            tau1 = 0.0;
            l = 0.0;
            l1 = 0.0;
            l2 = 0.0;
            meas_dist = Math.Sqrt(y_diff*y_diff + x_diff*x_diff);		// gemessene Koordinatendifferenz
            // Näherung für Klothoidenlänge
            l = meas_dist;			// Klothoide ist Gerade
            if (l.Equals(0.0)) {
                throw new System.ArithmeticException("Fehler in der Funktion KlotoideR2!");
            }
            do
            {
                Klotoide(r1, r2, l, l, ref y, ref x, ref tau1);
                // Koordinaten im Endpunkt
                l1 = ya + y;
                l2 = xa + x;
                calc_dist = Math.Sqrt(fabs((l1 - ya) * (l1 - ya) + (l2 - xa) * (l2 - xa)));
                dist_diff = meas_dist - calc_dist;		// Iteration: Koordinatendifferenz zwischen gerechnetem Wert und gemessenem Wert
                l = l + dist_diff;
				anz++;
            } while (dist_diff >= 0.00000001);

            phi_calc = Angle3(ye, xe, ya, xa, l1, l2);
            if (phi_calc < 0)
                phi_calc = 2.0 * Math.PI - phi_calc;
            while (phi_calc >= 2.0 * Math.PI)
                phi_calc = phi_calc - 2.0 * Math.PI;
			l_calc = l;
			if(calc_dist > meas_dist) {
					throw new System.ArithmeticException("Fehler in der Funktion KlotoideR2!");
			}
            return anz;
        }

        /// <summary>
        /// Gerade - Berechnung der Koordinaten zu einem Abszissenwert einer Geraden
        /// </summary>
        /// <param name="bo">Bogenlänge</param>
        /// <param name="y">y-Koordinate</param>
        /// <param name="x">x-Koordinate</param>
        /// <param name="tau">Tangentenwinkel = keine Änderung (Richtungswinkel = 0.0)</param>
		public static void Gerade(double bo, ref double y, ref double x, ref double tau)
		{
			// Local frame: x along the start tangent, y across it; a straight adds no direction
			// change.
			y = tau = 0;
			x = bo;
		}


		/// <summary>
		/// Kreis - Berechnung der Koordinaten zu einem Abszissenwert eines Kreisbogens
		/// </summary>
		/// <param name="r1">Radius</param>
		/// <param name="bo">Bogenlänge</param>
		/// <param name="y">y-Koordinate, Ordinate zu Abszissenwert</param>
		/// <param name="x">x-Koordinate, Abszissenwert</param>
		/// <param name="tau">Richtungswinkel = Abweichung des Richtungswinkels am Punkt P vom Richtungswinkel am Punkt PA</param>
		public static void Kreis(double r1, double bo, ref double y, ref double x, ref double tau)
		{
            double ro;		// Kurvenparameter	1/r
            if (fabs(r1) < 0.00000001)
            {
                y = tau = 0;
                x = bo;
                return;
            }
            ro = 1 / r1;
            tau = bo * ro;
            x = Math.Sin(tau) / ro;
            // y is the offset r(1 − cos τ), with the sign of r giving the side.
            y = 1 / ro - Math.Cos(tau) / ro;
            // Winkel umrechnen in Neugrad
            tau = tau * av;		
        }


        /// <summary>
        /// Anwendung der berechneten Werte für a und t auf die Taylorreihe
        /// </summary>
        /// <param name="a">Vorberechneter Wert a</param>
        /// <param name="t">Vorberechneter Wert t</param>
        /// <param name="s">Vorberechneter Wert s</param>
        /// <param name="y">y-Koordinate</param>
        /// <param name="x">x-Koordinate</param>
        /// <param name="tau">Richtungsänderung</param>
        private static void aw(double a, double t, double s, ref double y, ref double x, ref double tau)
        {
            double k, k3;
            double in2;		// Vorzeichen
            double f;		// Fakultaet
            double f1;
            f = in2 = 1.0;
            y = k = 0.0;
            x = t;
            do
            {
                k = k + 1.0;
                f = f * k;
                f1 = 1.0;
                if (!a.Equals(0.0))
                {
                    k3 = System.Math.Pow(t, (k + 1.0)) / (k + 1.0) * System.Math.Pow(a, k);
                    for (double m = 1; m <= k; m++)
                    {
                        f1 = f1 * (k - m + 1.0) / m;
                        k3 = k3 + f1 * System.Math.Pow(t, (k + 2.0 * m + 1.0)) * System.Math.Pow(s, m) / (k + 2.0 * m + 1.0) * System.Math.Pow(a, (k - m)) / System.Math.Pow(3.0, m);
                    }
                }
                else
                {
                    k3 = System.Math.Pow(t, 3.0 * k + 1.0) * System.Math.Pow(s, k) / (3.0 * k + 1.0) / System.Math.Pow(3.0, k);
                }
                k3 = k3 / f;		// Teil der Taylorreihe
                if (k - System.Math.Floor(k / 2.0) * 2.0 + 1.0 < 2.0)
                {
                    x = x + in2 * k3;
                }
                else{
                    y = y + in2 * k3;
                    in2 = -in2;
                }
            } while (fabs(k3) >= 0.0001);
            // Winkeländerung
            tau = (t * a + s * System.Math.Pow(t, 3.0) / 3.0) * av;
        }


        /// <summary>
        /// S-Form - Berechnung der y-Koordinate und der x-Koordinate der S-Form
        /// </summary>
        /// <param name="r1">Radius 1</param>
        /// <param name="r2">Radius 2</param>
        /// <param name="laenge">Länge</param>
        /// <param name="bo">Bogenlänge</param>
        /// <param name="u1">Überhöhungswert 1</param>
        /// <param name="u2">Überhöhungswert 2</param>
        /// <param name="y">y-Koordinate</param>
        /// <param name="x">x-Koordinate</param>
        /// <param name="tau">Richtungsänderung</param>
        public static void SForm(double r1, double r2, double laenge, double bo, double u1, double u2, ref double y, ref double x, ref double tau)
		{
            double ro1 = fabs(r1) < 0.00000001 ? 0 : 1 / r1;			// Kurvenparameter 1/r1 bzw. Epsilon
            double ro2 = fabs(r2) < 0.00000001 ? 0 : 1 / r2;			// Kurvenparameter 1/r2 bzw. Epsilon
            double t, h, kk, k, f1 = 0, f2 = 0;
            double shy1, sx1, sx2, sy1, sy2;
            // Opposite curvature signs split the length by the superelevation ratio u1:(u1 + u2),
            // e.g. L = 60, u1 = 40, u2 = 20 gives f1 = 40.
            if (!ro1.Equals(ro2)){
                f1 = f2 = laenge / 2;
                k = 2 / laenge / laenge * (ro2 - ro1);
                kk = -k;
                if ((Sgn(ro1) + Sgn(ro2)).Equals(0.0)){
                    f1 = laenge * u1 / (u1 + u2);
                    f2 = laenge - f1;
                    k = -ro1 / f1 / f1;
                    kk = -ro2 / f2 / f2;
                }
            }
            else{
                // With equal curvatures ro1 + ro2 = 2·ro1, so f1 = L/2.
                f1 = laenge * ro1 / (ro1 + ro2);
                f2 = laenge - f1;
                k = -ro1 / f1 / f1;
                kk = -ro2 / f2 / f2;
            }
            h = bo;
            if (bo > f1){
                h = f1;
            }
            // First part: from the start up to bo or up to the turning point f1.
            aw(ro1, h, k, ref y, ref x, ref tau);
            if (bo <= f1)
                return;
            sy1 = y;
            sx1 = x;
            shy1 = tau;
            // The second part is computed backwards from the end over f2; its end point and
            // direction position the turning point, and the +200 gon turns the reverse branch
            // around.
            aw(ro2, f2, kk, ref y, ref x, ref tau);
            t = shy1 + tau;
            sy2 = sy1 + x * System.Math.Sin(t / av) - y * System.Math.Cos(t / av);
            sx2 = sx1 + x * System.Math.Cos(t / av) + y * System.Math.Sin(t / av);
            h = laenge - bo;
            aw(ro2, h, kk, ref y, ref x, ref tau);
            tau = t - tau;
            t = t + 200;
            sy1 = -y;
            sx1 = x;
            y = sy2 + sx1 * System.Math.Sin(t / av) + sy1 * System.Math.Cos(t / av);
            x = sx2 + sx1 * System.Math.Cos(t / av) - sy1 * System.Math.Sin(t / av);
		}

        /// <summary>
        /// Bloss - Berechnung der x- und y-Koordinate einer Bloss-Kurve
        /// </summary>
        /// <param name="r1">Radius 1</param>
        /// <param name="r2">Radius 2</param>
        /// <param name="laenge">Länge</param>
        /// <param name="bo">Bogenlänge</param>
        /// <param name="y">y-Koordinate</param>
        /// <param name="x">x-Koordinate</param>
        /// <param name="tau">Richtungsänderung</param>
        public static void Bloss(double r1, double r2, double laenge, double bo, ref double y, ref double x, ref double tau)
		{
            double ro1 = fabs(r1) < 0.00000001 ? 0 : 1 / r1;			// Kurvenparameter 1/r1 bzw. Epsilon
            double ro2 = fabs(r2) < 0.00000001 ? 0 : 1 / r2;			// Kurvenparameter 1/r2 bzw. Epsilon
            double werte, werte2, hilf;
            int sKennung = 0, sig1, sig2, sig3, sig4, sig5;		// Schleifenvariablen
            double[] a = new double[5];
            double[] c = new double[81];
            double[] b = new double[80];
            // Curvature as a quartic in s: k(s) = ro1 + 3Δ s²/L² − 2Δ s³/L³; the coefficients here
            // use half of that because tau sums them as an integral without the factor.
            a[1] = c[1] = ro1;
            a[2] = c[2] = 0;
            a[3] = c[3] = (ro2 - ro1) / laenge / laenge;
            a[4] = c[4] = -(ro2 - ro1) / 2.0 / System.Math.Pow(laenge, 3);
            tau = (a[1] * bo + a[2] * System.Math.Pow(bo, 2) + a[3] * System.Math.Pow(bo, 3) + a[4] * System.Math.Pow(bo, 4)) * av;	// Tangentenwinkel
            y = 0;
            x = bo;
            hilf = -1;
            werte = 1;
            sig2 = 1;
            for (sig4 = 1; sig4 < 5; sig4++){
                y = y + c[sig4] * System.Math.Pow(bo, (sig4 + 1)) / (sig4 + 1);		// Anteil im Endpunkt
            }
            do{
                sig2++;
                werte = werte * sig2;
                werte2 = 0;
                hilf = -hilf;
                for (sKennung = sig2; sKennung <= 4 * sig2; sKennung++){
                    b[sKennung] = 0;
                    sig3 = 1;
                    sig4 = 4;
                    if (sKennung >= 4 * sig2 - 2) sig3 = sKennung - 4 * sig2 + 4;
                    if (sKennung <= sig2 + 2) sig4 = sKennung - sig2 + 1;
                    for (sig5 = sig3; sig5 <= sig4; sig5++){
                        b[sKennung] = b[sKennung] + c[sKennung - sig5] * a[sig5];
                    }
                    werte2 = werte2 + b[sKennung] * System.Math.Pow(bo, (sKennung + 1)) / (sKennung + 1);		// Anteil im Endpunkt
                }
                if (hilf <= 0.0)
                    y = y + System.Math.Pow(-1, (sig2 - 1) / 2.0) / werte * werte2;
                else
                    x = x + System.Math.Pow(-1, sig2 / 2.0) / werte * werte2;
                // Series ends when a term falls below 1e-6; c receives the products for the next
                // power.
                if (fabs(werte2 / werte) < 0.000001)
                    break;
                for (sig1 = sig2; sig1 <= 4 * sig2; sig1++){
                    c[sig1] = b[sig1];
                }
            } while (true);
		}

        /// <summary>
        /// Einlesen einer trs-Datei
        /// </summary>
        /// <param name="path">Dateiname einschließlich Pfad</param>
        /// <returns>Liste der Trassenelemente (Array of class TRSElem)</returns>
        public static TRSElem[] ReadTra(string path)
        {
            ArrayList len = new ArrayList();
            int sigZahl = 0;
            int sig = 0;
            TRSElem[] T = null;
            char ch;
            double stat, Y, X, phi, L;

            try{
                StreamReader file = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read));
                string buf;
                while ((buf = file.ReadLine()) != null){
                    if (buf.StartsWith("//*")) continue;
                    if (buf.Length < 3) continue;
                    if (buf.StartsWith("//+")){
                        StringTokenizer tok = new StringTokenizer(buf);
                        tok.nextToken();
                        tok.nextToken();
                        tok.nextToken().Trim();
                    }
                    else len.Add(buf);
                }
                file.Close();
            }
            catch (IOException){
                throw new IOException("Fehler beim Versuch, die Trassierungsplanungsdatei " + path + " zu öffnen");
            }
            catch (System.ArgumentException){
                throw new IOException("Die Trassierungsplanungsdatei ist zu breit");
            }

            sigZahl = len.Count;
            T = new TRSElem[sigZahl];
            try{
                for (int k = 0; k < sigZahl; k++){
                    sig++;
                    StringTokenizer tok = new StringTokenizer((string)len[k]);
                    ch = tok.nextToken()[0];
                    stat = System.Format.ToDouble(tok.nextToken());
                    Y = System.Format.ToDouble(tok.nextToken());
                    X = System.Format.ToDouble(tok.nextToken());
                    // Directions in the file are in gon and are stored in radians.
                    phi = System.Format.ToDouble(tok.nextToken()) / av;
                    L = System.Format.ToDouble(tok.nextToken());
                    // Unknown codes leave the slot null, and later passes over the array will fail
                    // on it.
                    switch (ch){
                        case 'G':	// Gerade
                            T[k] = new TRSElem(ch, Y, X, phi, stat, L);
                            break;
                        case 'B':	// Kreisbogen
                            double dR = System.Format.ToDouble(tok.nextToken());
                            T[k] = new TRSElem(ch, Y, X, phi, stat, L, dR);
                            break;
                        case 'K':	// Klothoide
                            dR = System.Format.ToDouble(tok.nextToken());
                            double dA = System.Format.ToDouble(tok.nextToken());
                            T[k] = new TRSElem(ch, Y, X, phi, stat, L, dR, dA);
                            break;
                        case 'S':	// S-Form
                            dR = System.Format.ToDouble(tok.nextToken());
                            dA = System.Format.ToDouble(tok.nextToken());
                            double u1 = System.Format.ToDouble(tok.nextToken());
                            double u2 = System.Format.ToDouble(tok.nextToken());
                            T[k] = new TRSElem(ch, Y, X, phi, stat, L, dR, dA, u1, u2);
                            break;
                        case 'L':	// Bloss
                            dR = System.Format.ToDouble(tok.nextToken());
                            dA = System.Format.ToDouble(tok.nextToken());
                            T[k] = new TRSElem(ch, Y, X, phi, stat, L, dR, dA);
                            break;
                    }
                }
                return T;
            }
            catch (System.Exception){
                // Any parse error is reported with the 1-based data line number, comment lines not
                // counted.
                throw new System.FormatException("Endscheiterung beim Versuch, die Trassierungsplanungsdatei einzulesen > Fehler in Zeile " + sig.ToString() + " (vergessenes ; am Ende einer Zeile?)");
            }
        }

        /// <summary>
        /// Einlesen einer .lgs-Datei
        /// </summary>
        /// <param name="path">Pfad zur Datei inclusive Dateinamen</param>
        /// <returns>Array of class LGSElem</returns>
        public static LGSElem[] ReadLgs(string path)
        {
            ArrayList len0 = new ArrayList();
            int sigZahl = 0;
            int sig = 0;
            LGSElem[] H = null;
            double hilf = 0;

            try{
                StreamReader file = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read));
                string buf;
                while ((buf = file.ReadLine()) != null){
                    if (buf.StartsWith("//*")) continue;
                    if (buf.Length < 3) continue;
                    if (buf.StartsWith("//+")){
                        StringTokenizer tok = new StringTokenizer(buf);
                        tok.nextToken();
                        tok.nextToken();
                        tok.nextToken().Trim();
                    }
                    else 
                        len0.Add(buf);
                }
                file.Close();
            }
            catch (IOException){
                throw new IOException("Fehler beim Versuch, die Längsschnittplanungsdatei " + path + " zu öffnen");
            }
            catch (System.ArgumentException){
                throw new IOException("Die Längsschnittplanungsdatei ist zu breit");
            }

            sigZahl = len0.Count;
            sig = 0;
            H = new LGSElem[sigZahl];
            try{
                for (int k = 0; k < sigZahl; k++){
                    sig++;
                    StringTokenizer tok = new StringTokenizer((string) len0[k]);
                    double H0 = System.Format.ToDouble(tok.nextToken());
                    double R = System.Format.ToDouble(tok.nextToken());
                    double stat = System.Format.ToDouble(tok.nextToken());
                    double s1 = System.Format.ToDouble(tok.nextToken());
                    if (k == 0) hilf = stat;
                    // The sign of s1 is set from the station order: a later station makes s1
                    // negative, an equal or earlier one positive, overriding the sign written in
                    // the file.
                    if (stat > hilf) s1 = -fabs(s1);
                    else s1 = fabs(s1);
                    // s2 here is the tangent length T = |s1·Δstat/2000|; for example s1 = 20 ‰
                    // over 100 m gives 1 m.
                    double s2 = fabs(s1 * (hilf - stat) / 2000.0);
                    // HA is the height at the start of the rounding, derived from H0 and the
                    // tangent length; hilf still holds the previous station when this runs.
                    double HA = H0 - s2 * hilf / 1000.0;
                    H[k] = new LGSElem(R, hilf, stat, s1, H0, s2, HA);
                    // Each element keeps the previous station; the first element gets its own
                    // station as the previous one, so its s1 becomes positive and its tangent
                    // length zero.
                    hilf = stat;
                }
                return H;
            }
            catch (System.Exception){
                throw new System.FormatException("Endscheiterung beim Versuch, die Längsschnittplanungsdatei einzulesen > Fehler in Zeile " + sig.ToString() + " (vergessenes ; am Ende einer Zeile?)");
            }
        }

        /// <summary>
        /// Einlesen einer INT-Datei
        /// </summary>
        /// <param name="path">Pfad zur Datei inclusive Dateinamen</param>
        /// <returns>Array of class INTElem mit den Integritätspunktinformationen</returns>
        public static INTElem[] ReadInt(string path)
        {
            ArrayList len = new ArrayList();
            int sigZahl = 0;
            int sig = 0;
            INTElem[] Int = null;

            try{
                StreamReader file = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read));
                string buf;
                while ((buf = file.ReadLine()) != null){
                    if (buf.StartsWith("//*")) continue;
                    if (buf.Length < 3) continue;
                    if (buf.StartsWith("//+")){
                        StringTokenizer tok = new StringTokenizer(buf, " \t;");
                        tok.nextToken();
                        tok.nextToken();
                        tok.nextToken().Trim();
                    }
                    else 
                        len.Add(buf);
                }
                file.Close();
            }
            catch (IOException){
                throw new IOException("Fehler beim Versuch, die Integritätsdatei " + path + " zu öffnen");
            }
            catch (System.ArgumentException){
                throw new IOException("Die Integritätsdatei ist zu breit");
            }

            sigZahl = len.Count;
            Int = new INTElem[sigZahl];
            try{
                for (int k = 0; k < sigZahl; k++){
                    sig++;
                    StringTokenizer tok = new StringTokenizer(len[k].ToString(), " \t;");
                    string Nam = tok.nextToken();
                    char rec = tok.nextToken()[0];
                    double stat = System.Format.ToDouble(tok.nextToken());
                    Int[k] = new INTElem(rec, Nam, stat);
                }
                return Int;
            }
            catch (System.Exception){
                throw new System.FormatException("Fehler beim Versuch, die Integritätsdatei einzulesen > Fehler in Zeile " + sig.ToString() + " (vergessenes ; am Ende einer Zeile?)");
            }
        }

        /// <summary>
        /// PruefeINT - Prüfung des Integritätsverzeichnisses: zu jeder Station muss ein Querprofil eingelesen werden können
        /// </summary>
        /// <param name="intElem">Array of class INTElem mit den Integritätselementen</param>
        /// <param name="path">Verzeichnis des Integritätsverzeichnisses</param>
        public static void PruefeINT(INTElem[] intElem, string path)
        {
            // The last entry is not probed; every other station plus 1 mm must lead to a readable
            // profile, or the read throws.
            for (int sig = 0; sig < intElem.Length - 1; sig++){
                ReadINT(intElem, intElem[sig].Stat + 0.001, path);
            }
        }

        /// <summary>
        /// Einlesen einer RPT-Datei
        /// </summary>
        /// <param name="path">Pfad zur Datei inclusive Dateinamen</param>
        /// <returns>Array of class RPTElem</returns>
        public static RPTElem[] ReadRpt(string path)
        {
            ArrayList len = new ArrayList();
            int sigZahl = 0;
            int sig = 0;
            RPTElem[] rpt = null;

            try{
                StreamReader file = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read));
                string buf;
                while ((buf = file.ReadLine()) != null){
                    if (buf.StartsWith("//*")) continue;
                    if (buf.Length < 3) continue;
                    if (buf.StartsWith("//+")){
                        StringTokenizer tok = new StringTokenizer(buf, " \t;");
                        tok.nextToken();
                        tok.nextToken();
                        tok.nextToken().Trim();
                    }
                    else 
                        len.Add(buf);
                }
                file.Close();
            }
            catch (IOException){
                throw new IOException("Fehler beim Versuch, die RecordPoint-Datei " + path + " zu öffnen");
            }
            catch (System.ArgumentException){
                throw new IOException("Die RecordPoint-Datei ist zu breit");
            }

            sigZahl = len.Count;
            rpt = new RPTElem[sigZahl];
            try{
                for (int k = 0; k < sigZahl; k++){
                    sig++;
                    StringTokenizer tok = new StringTokenizer((string)len[k], " \t;");
                    string Nam = tok.nextToken();
                    double Hoe = System.Format.ToDouble(tok.nextToken());
                    double Que = System.Format.ToDouble(tok.nextToken());
                    rpt[k] = new RPTElem(Nam, Que, Hoe);
                }
                return rpt;
            }
            catch (System.Exception){
                throw new System.FormatException("Fehler beim Versuch, die RecordPoint-Datei einzulesen > Fehler in Zeile " + sig.ToString() + " (vergessenes ; am Ende einer Zeile?)");
            }
        }


        /// <summary>
        /// PruefeTRA - Prüfung der Trassierungsdaten: Stationen, Koordinaten, Richtungswinkel müssen aneinander anschliessen
        /// </summary>
        /// <param name="T">Array of class TRSElem mit den Trassierungselementen</param>
        /// <param name="deltaRi">Toleranz für den Richtungswinkel</param>
        /// <param name="deltaSt">Toleranz für die Station</param>
        /// <param name="deltaLa">Toleranz für die Lage</param>
        public static void PruefeTRA(TRSElem[] T, double deltaRi, double deltaSt, double deltaLa)
        {
            double y = 0, yE, x = 0, xE, phi = 0, quer;
            double stat_min;

            for (int k = 0; k < T.Length; k++){
                switch (T[k].Kennung){
                    case 'G':		// Gerade
                        Gerade(T[k].L, ref y, ref x, ref phi);
                        break;
                    case 'B':		// Kreisbogen
                        Kreis(T[k].R1, T[k].L, ref y, ref x, ref phi);
                        break;
                    case 'K':		// Klothoide
                        Klotoide(T[k].R1, T[k].R2, T[k].L, T[k].L, ref y, ref x, ref phi);
                        break;
                    case 'S':		// S-Form
                        SForm(T[k].R1, T[k].R2, T[k].L, T[k].L, T[k].U1, T[k].U2, ref y, ref x, ref phi);
                        break;
                    case 'L':		// Bloss
                        Bloss(T[k].R1, T[k].R2, T[k].L, T[k].L, ref y, ref x, ref phi);
                        break;
					// 'N' has no length; it must follow a straight, whose end direction is
					// overwritten.
					case 'N':   // Knick ohne Länge
						if (k>0){
							if (T[k-1].Kennung=='G')
								T[k-1].PHI_E = T[k].PHI_E;
							else 
								throw new System.ArithmeticException("Dem Knick ohne Länge wird keine Gerade zugewiesen: Nr. " + (k+1));
						}
						else
							throw new System.ArithmeticException("Der erste Eintrag der Trassierungsplanung ist Knick ohne Länge");
						break;
					case 'M':   // Verspringung vor- und rückwärts
						if (k>0){
							// The neighbour checks only run when at least two more elements
							// follow; a jump near the end of the list is not checked.
							if (T.Length>k+2){
								if (T[k-1].Kennung!='G')
									throw new System.ArithmeticException("Der Verspringung geht keine Gerade voran: Nr. " + (k+1));
								if (T[k+1].Kennung!='G')
									throw new System.ArithmeticException("Der Verspringung folgt keine Gerade nach: Nr. " + (k+1));
							}
						}
						else
							throw new System.ArithmeticException("Der erste Eintrag der Trassierungsplanung ist eine Verspringung");
						break;
					case 'H':   // Hochpunkt
						break;
					case 'I':	// Übergangskurve in eine S-Stufe
						break;
					case 'J':	// Übergangskurve in eine Stufe
						break;
                    default:
                        break;
                }	// end switch
                // End point = start point plus the local (x along, y across) offsets rotated by
                // the start direction PHI; PHI is in radians, phi from the element functions is in
                // gon.
                T[k].YE = T[k].Y + y * System.Math.Cos(T[k].PHI) + x * System.Math.Sin(T[k].PHI);
                T[k].XE = T[k].X + x * System.Math.Cos(T[k].PHI) - y * System.Math.Sin(T[k].PHI);
                // PHI_E is written for every element including 'N', so the value copied into the
                // previous straight is the recomputed one.
                T[k].PHI_E = T[k].PHI + phi / av;
            }	// end for

            stat_min = 0;
            yE = 0;
            xE = 0;
            double phiE = 0;
            for (int k = 0; k < T.Length; k++){
                if (k==0){
                    // Reference values from the first element; later elements are compared against
                    // the end of their predecessor.
                    stat_min = T[k].Stat + T[k].L;
                    yE = T[k].YE;
                    xE = T[k].XE;
                    phiE = T[k].PHI_E;		// Azimuth am Ende
                    continue;			// Überprüfung erstes Datenelement
                }

                // Elements must join without a station gap larger than deltaSt; the message
                // numbers are 1-based.
                if (fabs(stat_min - T[k].Stat) > deltaSt)
                    throw new System.ArithmeticException("Die Stationsabweichung des Endpunktes von Element Nr. " + k.ToString() + " in Bezug auf den Anfangspunkt von Element Nr. " + (k+1) + " übersteigt die zugelassene Toleranz!");

                stat_min = T[k].Stat + T[k].L;
                // A direction difference near 400 gon is the same direction after a full turn, so
                // both |d| and |d − 400| are tested.
                quer = fabs(phiE - T[k].PHI) * av;
                if (quer > deltaRi && fabs(quer - 400.0) > deltaRi)
                    throw new System.ArithmeticException("Die Richtungsabweichung des Endpunktes von Element Nr. " + k.ToString() + " in Bezug auf den Anfangspunkt von Element Nr. " + (k+1) + " übersteigt die zugelassene Toleranz!");

                phiE = T[k].PHI_E;		// Azimuth am Ende
                if (fabs(yE - T[k].Y) > deltaLa || fabs(xE - T[k].X) > deltaLa)
                    throw new System.ArithmeticException("Die Koordinatenabweichung des Endpunktes von Element Nr. " + k.ToString() + " in Bezug auf den Anfangspunkt von Element Nr. " + (k+1) + " übersteigt die zugelassene Toleranz!");

                yE = T[k].YE;
                xE = T[k].XE;
            }
        }


        /// <summary>
        /// PruefeLGS - Prüfung der Längsschnittdaten: Stationen und Höhen müssen aneinander anschliessen
        /// </summary>
        /// <param name="L">Array of LGSElem</param>
        /// <param name="deltaHo">Toleranz für die Anschlusshöhe</param>
        /// <param name="deltaSt">Toleranz für die Anschlussstationierung</param>
        public static void PruefeLGS(LGSElem[] L, double deltaHo, double deltaSt)
        {
            double s0, s1, H0, h;
            s0 = 0;
            s1 = 0;
            H0 = 0;
            h = 0;
            for (int k = 0; k < L.Length; k++){
                if (k==0){
                    s0 = L[k].Stat;
                    s1 = L[k].s2;
                    H0 = L[k].H;
                    h = L[k].T;
                    continue;
                }
                // The check only fails when the rounding of this element starts before the end of
                // the previous one by more than deltaSt; gaps are allowed.
                if (L[k].Stat - L[k].T - s0 + h < -deltaSt)
                    throw new System.ArithmeticException("Die Stationsabweichung des Endpunktes von Element nr. " + k.ToString() + " in Bezug auf den Anfangspunkt von Element nr. " + (k+1) + " übersteigt die zugelassene Toleranz!");
                // The height at this station must match the straight grade continued from the
                // previous element, s1 read in per mille.
                if (fabs(L[k].H - (H0 + s1 * (L[k].Stat - s0) / 1000.0)) > deltaHo)
                    throw new System.ArithmeticException("Die Höhenabweichung des Endpunktes von Element nr. " + k.ToString() + " in Bezug auf den Anfangspunkt von Element nr. " + (k+1) + " übersteigt die zugelassene Toleranz!");
                s0 = L[k].Stat;
                s1 = L[k].s2;
                H0 = L[k].H;
                h = L[k].T;
            }
        }


        /// <summary>
        /// TraBerechnung - Berechnung der Koordinaten eines beliebigen Punktes
        /// </summary>
        /// <param name="E">Array of class TRSElem</param>
        /// <param name="km">Station</param>
        /// <param name="dy">Quer <= 0 Achse nach links</param>
        /// <param name="deltaStat">Toleranz in Station</param>
        /// <param name="y0">y-Koordinate, berechnet</param>
        /// <param name="x0">x-Koordinate, berechnet</param>
        /// <param name="t0">Azimuth berechnet</param>
        /// <param name="radius">Radius im Punkt</param>
        public static void TraBerechnung(TRSElem[] E, double km, double dy, double deltaStat, ref double y0, ref double x0, ref double t0, ref double radius)
        {
            // A zero tolerance is replaced by 1E-10 so that a station equal to an element start
            // still passes the strict "km <= Stat - delta" test.
            if (deltaStat.Equals(0))
            {
                TraBerechnungIntern(E, km, dy, 1E-10, ref y0, ref x0, ref t0, ref radius);
                return;
            }
            TraBerechnungIntern(E, km, dy, deltaStat, ref y0, ref x0, ref t0, ref radius);
        }

        /// <summary>
        /// Berechnung der Koordinaten eines beliebigen Punktes
        /// </summary>
        /// <param name="E">Array of class TRSElem</param>
        /// <param name="km">Station</param>
        /// <param name="dy">Quer <= 0 Achse nach links</param>
        /// <param name="deltaStation">Toleranz in Station</param>
        /// <param name="y0">y-Koordinate, berechnet</param>
        /// <param name="x0">x-Koordinate, berechnet</param>
        /// <param name="t0">Azimuth berechnet</param>
        /// <param name="radius">Radius im Punkt</param>
        private static void TraBerechnungIntern(TRSElem[] E, double km, double dy, double deltaStation, ref double y0, ref double x0, ref double t0, ref double radius)
        {
            int khilf = TraIndexBestimmung(E, km, deltaStation);

            double y = 0;
            double x = 0;
            double tau = 0;
            char ch;
            ch = E[khilf].Kennung;
            switch (ch){
                case 'G':	//Gerade
                    x = km - E[khilf].Stat;
                    y = tau = 0.0;
                    radius = 0.0;
                    break;
                case 'B':	//Kreisbogen
                    Kreis(E[khilf].R1, km - E[khilf].Stat, ref y, ref x, ref tau);
                    radius = E[khilf].R1;
                    break;
                case 'K':	//Klothoide
                    Klotoide(E[khilf].R1, E[khilf].R2, E[khilf].L, km - E[khilf].Stat, ref y, ref x, ref tau);
                    break;
                case 'S':	//S-Form
                    SForm(E[khilf].R1, E[khilf].R2, E[khilf].L, km - E[khilf].Stat, E[khilf].U1, E[khilf].U2, ref y, ref x, ref tau);
                    break;
                case 'L':	//Bloss
                    Bloss(E[khilf].R1, E[khilf].R2, E[khilf].L, km - E[khilf].Stat, ref y, ref x, ref tau);
                    break;
            }

            y0 = E[khilf].Y + y * Math.Cos(E[khilf].PHI) + x * Math.Sin(E[khilf].PHI);
            x0 = E[khilf].X + x * Math.Cos(E[khilf].PHI) - y * Math.Sin(E[khilf].PHI);
            // Direction in gon, folded into [0, 400) by % and the correction below; % keeps the
            // sign of the dividend, so a negative sum stays negative until 400 is added.
            t0 = (E[khilf].PHI * av + tau) % 400;
            if (t0 < 0)
                t0 = t0 + 400.0; 

            // Offset is applied at right angles to the tangent: t0 + 100 gon turns 90° clockwise,
            // so positive dy moves to the right and negative dy to the left of the axis.
            y0 = y0 + dy * Math.Sin((t0 + 100) / av);
            x0 = x0 + dy * Math.Cos((t0 + 100) / av);

            ch = E[khilf].Kennung;
            if (ch == 'K' || ch == 'L' || ch == 'S'){
                radius = Radius(E,km,khilf);
            }
        }

        /// <summary>
        /// TraIndexBestimmung - Algorithmus zur Bestimmung des richtigen Array-Indizes
        /// </summary>
        /// <param name="E">Array of class TRSElem</param>
        /// <param name="km">Station</param>
        /// <param name="deltaStation">Toleranz in Station</param>
        /// <returns>Index des Trassenelements, in dem die Station liegt</returns>
        private static int TraIndexBestimmung(TRSElem[] E, double km, double deltaStation)
        {
            int k = 0;

            for (k = 0; k < E.Length; k++){
                // The first element whose end (Stat + L) plus tolerance lies beyond km is chosen;
                // elements must therefore be in ascending station order, or an earlier element
                // wins.
                if (km < E[k].Stat + E[k].L + deltaStation){
                    break;
                }
            }
            // Stations before the first element or past the last element's end plus tolerance are
            // rejected; with deltaStation = 0 the start station itself would count as outside,
            // which is why TraBerechnung substitutes 1E-10.
            if (k >= E.Length || km <= E[k].Stat - deltaStation){
                throw new System.ArithmeticException("Die gewünschte Station liegt nicht im Bereich der gegebenen Trassierungsdaten!");
            }
            return k;
        }

        /// <summary>
        /// Radius des Standpunktes
        /// </summary>
        /// <param name="E">Array of class TRSElem</param>
        /// <param name="km">Station</param>
        /// <param name="k">Index des Trassenelements</param>
        /// <returns>Radius des Standpunktes</returns>
        private static double Radius(TRSElem[] E, double km, int k)
        {
            double kappa1, kappa2, re;
            if (!E[k].R1.Equals(0)) kappa1 = 1 / E[k].R1;
            else kappa1 = 0;
            if (!E[k].R2.Equals(0)) kappa2 = 1 / E[k].R2;
            else kappa2 = 0;
            // Curvature is assumed to vary linearly over the element: re = kappa1 + s·(kappa2 −
            // kappa1)/L; equal curvatures give re = 0 and the start radius is returned.
            if (!kappa2.Equals(kappa1)){
                double d = E[k].L / (kappa2 - kappa1);
                if (!d.Equals(0)) re = kappa1 + (km - E[k].Stat) / d;
                else re = kappa1;
            }
            else re = 0;
            // A zero curvature at the point returns R1, so on a straight-to-curve transition the
            // radius at curvature zero comes back as R1 rather than as 0.
            if (!re.Equals(0)) return 1 / re;
            return E[k].R1;
        }


        /// <summary>
        /// LgsBerechnung - Sollhöhe und Neigung je nach Station
        /// </summary>
        /// <param name="H">Array of class LGSElem == lgs-Element</param>
        /// <param name="station">gesuchte Station</param>
        /// <param name="z">berechnete Sollhöhe</param>
        /// <param name="gi">Neigungswinkel</param>
        public static void LgsBerechnung(LGSElem[] H, double station, ref double z, ref double gi)
        {
            bool lShow = true;
            double difStat = 0;
            double hilf = 0;
            double s1 = 0, T = 0, HA = 0, stat = 0;
            double R = 0;
            gi = 0.0;
            for (int sig = 0; sig < H.Length; sig++){
                // A station within ±T (plus 1 mm) of an intersection point lies in the vertical
                // curve; the parabola height is HA + s·s1/1000 − s²/(2R), with s1 in per mille.
                if (station >= (H[sig].Stat - H[sig].T - 0.001) && station <= (H[sig].Stat + H[sig].T + 0.001)){
                    stat = H[sig].Stat;
                    T = H[sig].T;
                    HA = H[sig].HA;
                    s1 = H[sig].s1;
                    R = H[sig].R;

                    // difStat is measured from the start of the vertical curve at Stat − T, so it
                    // runs from 0 to 2T across the rounding.
                    difStat = station - stat + T;
                    hilf = HA + difStat * s1 / 1000;

                    if (!R.Equals(0)){
                        hilf = hilf - difStat * difStat / (2 * R);
                        gi = Math.Atan(s1 / 1000 - difStat / R);
                    }
                    lShow = false;
                    break;

                }
                // Between curves the height is taken on the tangent through the next intersection
                // point H with grade s1; the first element is skipped so stations before H[0].Stat
                // are reported as missing.
                if (station <= (H[sig].Stat - H[sig].T) && sig != 0 && station >= H[0].Stat){
                    stat = H[sig].Stat;
                    double H0 = H[sig].H;
                    s1 = H[sig].s1;
                    difStat = station - stat;
                    hilf = H0 + difStat * s1 / 1000;
                    gi = Math.Atan(s1 / 1000);
                    lShow = false;
                    break;
                }
            }

            if (lShow) throw new System.ArithmeticException("Die gewünschte Station ist nicht in der gegebendenen Längsschnittplanungsdatei enthalten!");

            z = hilf;
        }


        
        /// <summary>
        /// TraTransform - Transformation eines beliebigen Punktes auf die Trassierungsachse
        /// </summary>
        /// <param name="E">Trassierungselemente</param>
        /// <param name="y">y-Koordinate des Punktes</param>
        /// <param name="x">x-Koordinate des Punktes</param>
        /// <param name="deltaStation">Toleranz in Station</param>
        /// <param name="maxQuer">maximal vorgegebene Distanz</param>
        /// <param name="quer">Abstand des Punktes zur Trassierungsachse</param>
        /// <param name="km">Station im km-Wert</param>
        /// <param name="riwi">Richtungswinkel</param>
        /// <param name="radius">Radius</param>
        public static void TraTransform(TRSElem[] E, double y, double x, double deltaStation, double maxQuer, ref double quer, ref double km, ref double riwi, ref double radius)
        {
            double lotfuss = 9.999999E+6;
            double dStat = 0;
            double q = 0;

            for (int sig = 0; sig < E.Length; sig++){
                dStat = (y - E[sig].Y) * System.Math.Sin(E[sig].PHI) + (x - E[sig].X) * System.Math.Cos(E[sig].PHI);
                if (dStat < -deltaStation) continue;
                q = (y - E[sig].YE) * System.Math.Sin(E[sig].PHI_E) + (x - E[sig].XE) * System.Math.Cos(E[sig].PHI_E);
                // A point is considered for an element only when its projection falls between the
                // perpendiculars at start and end, within deltaStation; the smallest absolute
                // offset over all such elements wins.
                if (q > deltaStation) continue;

                if (E[sig].Kennung == 'G'){		// wenn Geraden
                    radius = 0;
                    quer = (y - E[sig].Y) * System.Math.Cos(E[sig].PHI) - (x - E[sig].X) * System.Math.Sin(E[sig].PHI);
                    // A non-strict comparison keeps the first of several candidates at equal
                    // distance.
                    if (fabs(quer) >= fabs(lotfuss)) continue;
                    lotfuss = quer;
                    km = E[sig].Stat + dStat;
                    riwi = E[sig].PHI * av; //PhiGon
                    continue;
                }
                if (E[sig].Kennung == 'B'){		// bei einem Kreisbogen
                    double dPhi = 0;
                    double ri = 0;
                    double gamma = 0;
                    double distS = 0;
                    double r1, Xrs, yrs;
                    r1 = E[sig].R1;
                    dPhi = (E[sig].PHI - Math.PI / 2.0 * Sgn(r1)) * av % 400;	// Richtung von Y zu Rs
                    if (dPhi < 0) dPhi += 400;

                    // The circle centre lies r1 to the side of the start tangent; the sign of r1
                    // chooses the side.
                    Xrs = E[sig].X + System.Math.Cos(E[sig].PHI + Math.PI / 2.0) * r1;
                    yrs = E[sig].Y + System.Math.Sin(E[sig].PHI + Math.PI / 2.0) * r1;

                    ri = fnpol(y - yrs, x - Xrs, ref distS); // Richtung und Distanz von Rs zu Y
                    gamma = ri - dPhi;
                    dStat = fabs(r1 * gamma / av);
                    // When the point sits just before the start, gamma near ±400 gon is folded
                    // back so its arc position becomes a small value instead of a whole
                    // revolution.
                    q = fabs(r1 * (Sgn(r1) * gamma - 400) / av);
                    if (q <= deltaStation){
                        gamma = Sgn(r1) * gamma - 400;
                        dStat = q;
                    }			// Punkt im Kreisbogen
                    if (r1 > 0 && gamma < 0 && dStat > deltaStation)
                        gamma = gamma + 400;	// Punkt vor NWP
                    if (r1 < 0 && gamma > 0 && dStat > deltaStation)
                        gamma = gamma - 400;	// Punkt vor NWP
                    dStat = r1 * gamma / av;
                    // Offset relative to the circle: positive when the point lies between axis and
                    // centre for r1 > 0, with the sign following r1.
                    quer = (fabs(r1) - distS) * Sgn(r1);
                    if (fabs(quer) >= fabs(lotfuss)) continue;
                    lotfuss = quer;
                    radius = r1;
                    km = E[sig].Stat + dStat;
                    riwi = (ri + Sgn(r1) * 100) % 400;
                    continue;
                }

                if (E[sig].Kennung == 'K' || E[sig].Kennung == 'S' || E[sig].Kennung == 'L'){	// Klothoide, S-Form oder Bloss
                    double sx = 0;
                    double sy = 0;
                    double xL = 0;
                    double yL = 0;
                    double tau = 0;
                    double DX = 0;
                    double dStatK;
                    int it;
                    dStatK = fabs(E[sig].L);
                    it = 0;
                    // Newton-style search for the foot point: the station shifts by the
                    // along-track component of the distance until it is below 0.05 mm.
                    do{
                        if (E[sig].Kennung == 'K') 
                            Klotoide(E[sig].R1, E[sig].R2, E[sig].L, dStat, ref sx, ref sy, ref tau);
                        else if (E[sig].Kennung == 'S') 
                            SForm(E[sig].R1, E[sig].R2, E[sig].L, dStat, E[sig].U1, E[sig].U2, ref sx, ref sy, ref tau);
                        else if (E[sig].Kennung == 'L') 
                            Bloss(E[sig].R1, E[sig].R2, E[sig].L, dStat, ref sx, ref sy, ref tau);
                        // The naming is crossed here: xL holds the Y coordinate and yL the X
                        // coordinate of the foot point; the following formulas use them in this
                        // way.
                        xL = E[sig].Y + sx * System.Math.Cos(E[sig].PHI) + sy * System.Math.Sin(E[sig].PHI);
                        yL = E[sig].X + sy * System.Math.Cos(E[sig].PHI) - sx * System.Math.Sin(E[sig].PHI);
                        tau = E[sig].PHI + tau / av;
                        DX = (y - xL) * System.Math.Cos(tau + Math.PI / 2.0) - (x - yL) * System.Math.Sin(tau + Math.PI / 2.0);
                        // If a correction is larger than the previous one the iteration is
                        // diverging; it = 100 makes the element be skipped.
                        if (dStatK < fabs(DX)) it = 100;		// zu grosse Differenz von Lotfusspunkten
                        dStat -= DX;
                        dStatK = fabs(DX);
                        it++;
                    } while (fabs(DX) > 0.00005 && it < 100);
                    if (it >= 100) 
                        continue;
                    quer = (y - xL) * System.Math.Cos(tau) - (x - yL) * System.Math.Sin(tau);
                    if (fabs(quer) >= fabs(lotfuss)) continue;
                    lotfuss = quer;
                    double kappa1 = 0;
                    double kappa2 = 0;
                    double DK = 0;
                    double re = 0;
                    if (!E[sig].R1.Equals(0)) kappa1 = 1 / E[sig].R1;
                    else kappa1 = 0;
                    if (!E[sig].R2.Equals(0)) kappa2 = 1 / E[sig].R2;
                    else kappa2 = 0;
                    if (!kappa2.Equals(kappa1)){
                        DK = E[sig].L / (kappa2 - kappa1);
                        if (!DK.Equals(0)) re = kappa1 + dStat / DK;
                        else re = kappa1;
                    }
                    else re = 0;
                    if (!re.Equals(0)) radius = 1 / re;
                    else radius = E[sig].R1;
                    km = E[sig].Stat + dStat;
                    riwi = tau * av % 400;
                    if (riwi < 0) riwi = riwi + 400;
                }
            }
            // lotfuss starts at 9.999999E+6, so a value above 999999 means no element matched.
            if (lotfuss > 999999) 
                throw new System.ArithmeticException("Das Trassenelement liegt weiter als 999999 m von dem gegebenen Punkt!");
            quer = lotfuss;
        }


        /// <summary>
        /// LgsTransform - Höhendifferenz eines Punktes zur Sollhöhe des Längsschnitts
        /// </summary>
        /// <param name="H">Längsschnittselemente</param>
        /// <param name="z">Hoehe im Punkt</param>
        /// <param name="station">Station</param>
        /// <param name="dh">Differenz zwischen Höhe im Punkt und Sollhöhe</param>
        public static void LgsTransform(LGSElem[] H, double z, double station, ref double dh)
        {
            double dZ = 0;
            double gneu = 0;
            LgsBerechnung(H, station, ref dZ, ref gneu);
            dh = z - dZ;
        }


        /// <summary>
        /// Tra2Int - Höhendifferenz eines Punktes zum Querprofil des Integritätsverzeichnisses
        /// </summary>
        /// <param name="intElem">Integritätselemente</param>
        /// <param name="dSt">Station</param>
        /// <param name="dQ">Querwert</param>
        /// <param name="dH">Höhe im Punkt</param>
        /// <param name="path">Verzeichnis des Integritätsverzeichnisses</param>
        /// <returns>Höhendifferenz</returns>
        public double Tra2Int(INTElem[] intElem, double dSt, double dQ, double dH, string path)
        {
            double dKo = RPTBerechnung(intElem, dSt, dQ, path);
            return (dH - dKo);
        }


        /// <summary>
        /// RPTBerechnung - Berechnung der Profilhöhe an einem Querwert der Station
        /// </summary>
        /// <param name="intElem">Array of class INTElem mit den Integritätelementen</param>
        /// <param name="dSt">gesuchte Station</param>
        /// <param name="dQ">Querwert, Ordinate y</param>
        /// <param name="path">Verzeichnis des Integritätsverzeichnisses</param>
        /// <returns>Profilhöhe am Querwert</returns>
        public double RPTBerechnung(INTElem[] intElem, double dSt, double dQ, string path)
        {
            double Ko = double.NaN;
            RPTElem[] rpt = ReadINT(intElem, dSt, path);

            for (int sig2 = 0; sig2 < rpt.Length - 1; sig2++){
                // Profile points are expected in descending offset order; the height is
                // interpolated linearly between the two points enclosing dQ.
                if ((dQ <= rpt[sig2].Quer) && (dQ >= rpt[sig2 + 1].Quer)){
                    double Que0 = rpt[sig2].Quer;
                    double Que1 = rpt[sig2 + 1].Quer;
                    double Hoe0 = rpt[sig2].Hoehe;
                    double Hoe1 = rpt[sig2 + 1].Hoehe;
                    double d_Ko = (dQ - Que0) / (Que1 - Que0);
                    Ko = Hoe0 + d_Ko * (Hoe1 - Hoe0);
                    break;
                }
            }
            if (double.IsNaN(Ko))
                throw new System.ArithmeticException("Die Station " + dSt.ToString() + " ist nicht im Bereich des Integritätsverzeichnisses!");
            return Ko;
        }


        /// <summary>
        /// ReadINT: Einlesen des zur Station gehörenden Querprofils aus dem Verzeichnis RECORD
        /// </summary>
        /// <param name="intElem">Array of class INTElem mit den Integritätselementen</param>
        /// <param name="dSt">gesuchte Station</param>
        /// <param name="path">Verzeichnis des Integritätsverzeichnisses</param>
        /// <returns>Querprofil an der gesuchten Station</returns>
        private static RPTElem[] ReadINT(INTElem[] intElem, double dSt, string path)
        {
            RPTElem[] obj = null;

            // Stations are assumed ascending; the profile of the last station not above dSt is
            // used, and a dSt at or before the first entry gives no profile.
            for (int sig0 = 0; sig0 < intElem.Length; sig0++){
                if (dSt > intElem[sig0].Stat) continue;
                if (sig0 == 0) break;
                sig0--;
                string s1 = path + @"\RECORD\" + intElem[sig0].Name + ".RPT";
                obj = ReadRpt(s1);
                int i1 = obj.Length;
                // Profiles of kind 'l'/'L' are interpolated linearly to the next entry by station;
                // points are paired by index, so both files should list their points in the same
                // order.
                if ((intElem[sig0].Kennung == 'l' || intElem[sig0].Kennung == 'L')){
                    string s2 = path + @"\RECORD\" + intElem[sig0 + 1].Name + ".RPT";
                    RPTElem[] rpt2 = ReadRpt(s2);
                    int i2 = rpt2.Length;
                    if (rpt2[0].Quer < rpt2[i2 - 1].Quer)
                        throw new System.ArithmeticException("kp_QuerRand und kp_SeitenBreite in " + intElem[sig0 + 1].Name + " haben nicht das gleiche Vorzeichen!");
                    if (obj[0].Quer < obj[i1 - 1].Quer)
                        throw new System.ArithmeticException("kp_QuerRand und kp_SeitenBreite in " + intElem[sig0].Name + " haben nicht das gleiche Vorzeichen!");
                    // qw is the station fraction between the two profiles, e.g. stations 100 and
                    // 120 at dSt = 105 give 0.25.
                    double qw = (dSt - intElem[sig0].Stat) / (intElem[sig0 + 1].Stat - intElem[sig0].Stat);
                    for (int a = 0; a < i1 && a < i2; a++){
                        obj[a].Hoehe = obj[a].Hoehe + qw * (rpt2[a].Hoehe - obj[a].Hoehe);
                        obj[a].Quer = obj[a].Quer + qw * (rpt2[a].Quer - obj[a].Quer);
                    }
                }
                break;
            }
            if (obj == null)
                throw new System.ArgumentException("Die Station " + dSt.ToString() + " ist nicht im Bereich des Integritätsverzeichnisses!");
            return obj;
        }


        /// <summary>
        /// TraLength - Berechnung der Gesamtlänge der Trasse ohne Höhe
        /// </summary>
        /// <param name="T">Trassierungselemente</param>
        /// <returns>Gesamtlänge der Trasse</returns>
        public static double TraLength(TRSElem[] T)
        {
            double dL = 0;
            for (int sig = 0; sig < T.Length; sig++){
                dL = dL + T[sig].L;
            }
            return dL;
        }


    }	// Ende Klasse MathFunc
}	// end Namespace Alignment
