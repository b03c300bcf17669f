using System;
using System.Collections.Generic;

namespace IxmeTix.Berechnung
{
    /// <summary>
    /// Umformung (Punkt → Station, Querabstand, Höhenabstand), Höhen aus dem Höhenband und die
    /// numerischen Kleinpunktberechnungen der Übergangsbögen, die CTrasse.2 bis .5 aufrufen.
    /// </summary>
    public partial class CTrasse
    {
        #region Umformung

        /// <summary>
        /// Berechnet die Station eines Punktes. Der Querabstand darf höchstens BorderValue betragen.
        /// </summary>
        public RETURNCODE umformung(CCommon.Coo3D p, ref double station, double BorderValue)
        {
            double dy = double.NaN;
            double t = double.NaN;
            return umformung(p, ref station, ref dy, ref t, BorderValue);
        }

        /// <summary>
        /// Berechnet Station und Querabstand (rechts positiv) eines Punktes.
        /// </summary>
        public RETURNCODE umformung(CCommon.Coo3D p, ref double station, ref double dy)
        {
            double t = double.NaN;
            return umformung(p, ref station, ref dy, ref t, bordervalue);
        }

        /// <summary>
        /// Berechnet Station, Querabstand und Richtung der Achse im Lotfußpunkt.
        /// </summary>
        public RETURNCODE umformung(CCommon.Coo3D p, ref double station, ref double dy, ref double t)
        {
            return umformung(p, ref station, ref dy, ref t, bordervalue);
        }

        /// <summary>
        /// Berechnet Station, Querabstand, lotrechten Höhenabstand zur Gradiente und Richtung.
        /// </summary>
        public RETURNCODE umformung(CCommon.Coo3D p, ref double station, ref double dy, ref double dz, ref double t)
        {
            double hoehe = 0;
            if (umformung(p, ref station, ref dy, ref t, bordervalue) != RETURNCODE.OK)
                return RETURNCODE.ABORT;
            if (berechneHoehe(station, ref hoehe) != RETURNCODE.OK)
                return RETURNCODE.ABORT;
            dz = p.dHeight - hoehe;
            return RETURNCODE.OK;
        }

        /// <summary>
        /// Wie umformung, jedoch mit dem Höhenabstand senkrecht zur Gradiente; die Station ist die
        /// des Fußpunktes auf der Gradiente.
        /// </summary>
        public RETURNCODE umformungSenkGrad(CCommon.Coo3D p, ref double station, ref double dy, ref double dz, ref double t)
        {
            double hoehe = 0;
            double neigung = 0;
            if (umformung(p, ref station, ref dy, ref t, bordervalue) != RETURNCODE.OK)
                return RETURNCODE.ABORT;
            if (berechneHoeheUndSteigung(station, ref hoehe, ref neigung) != RETURNCODE.OK)
                return RETURNCODE.ABORT;
            double dh = p.dHeight - hoehe;
            dz = dh * Math.Cos(neigung);
            station += dh * Math.Sin(neigung) * Math.Cos(neigung);
            return RETURNCODE.OK;
        }

        /// <summary>
        /// Sucht unter allen Elementen das mit dem kleinsten Querabstand, auf dem der Lotfußpunkt
        /// liegt. Richtungsknicke liefern ihre Station, Stationssprünge werden übergangen.
        /// </summary>
        private RETURNCODE umformung(CCommon.Coo3D p, ref double station, ref double dy, ref double t, double BorderValue)
        {
            double SL = 0.001;
            int best = -1;
            double bestStation = double.NaN, bestDy = double.NaN;

            for (int i = 0; i < anzK; i++)
            {
                if (K[i].art == STATIONSSPRUNG)
                    continue;
                double dx = 0, dyi = 0, st = double.NaN;
                int rc2 = 0;
                RETURNCODE rc;
                if (K[i].art >= KPARABEL_ITALIEN && K[i].art <= CUBIC_PARABOLA_MX)
                {
                    rc = lotfussNumerisch(i, p, ref st, ref dyi, SL);
                }
                else
                {
                    CCalc.diffPunktGerade2D(K[i].pStart, K[i].tStart, p, ref dyi, ref dx);
                    rc = rechnen(i, p, ref dx, ref dyi, ref st, ref SL, ref rc2);
                    if (rc == RETURNCODE.OK && K[i].art != RICHTUNGSKNICK &&
                        (st < K[i].station - SL || st > K[i].station + K[i].laenge + SL))
                        rc = RETURNCODE.ABORT;
                }
                if (rc != RETURNCODE.OK || double.IsNaN(dyi) || Math.Abs(dyi) > BorderValue)
                    continue;
                if (best < 0 || Math.Abs(dyi) < Math.Abs(bestDy))
                {
                    best = i;
                    bestStation = st;
                    bestDy = dyi;
                }
            }

            if (best < 0)
                return RETURNCODE.ABORT;

            lastElement = best;
            station = bestStation;
            dy = bestDy;
            CCommon.Coo3D pa = new CCommon.Coo3D();
            double rad = 0;
            if (K[best].art != RICHTUNGSKNICK)
                berechneKleinpunkt(best, Math.Max(0, Math.Min(station - K[best].station, K[best].laenge)), pa, ref t, ref rad);
            else
                t = K[best].tStart;
            return RETURNCODE.OK;
        }

        /// <summary>
        /// Lotfußpunkt auf einem Element, dessen Geometrie nur als Kleinpunkt vorliegt (Newton-Schritte
        /// entlang der Tangente).
        /// </summary>
        private RETURNCODE lotfussNumerisch(int k, CCommon.Coo3D p, ref double station, ref double dy, double SL)
        {
            CCommon.Coo3D pa = new CCommon.Coo3D();
            double t = 0, rad = 0, quer = 0, laengs = 0;
            double l = 0;
            for (int n = 0; n < 50; n++)
            {
                double lc = Math.Max(0, Math.Min(l, K[k].laenge));
                if (berechneKleinpunkt(k, lc, pa, ref t, ref rad) != RETURNCODE.OK)
                    return RETURNCODE.ABORT;
                CCalc.diffPunktGerade2D(pa, t, p, ref quer, ref laengs);
                l = lc + laengs;
                if (Math.Abs(laengs) < 1e-9)
                    break;
                if ((lc <= 0 && laengs < 0) || (lc >= K[k].laenge && laengs > 0))
                    break;
            }
            if (l < -SL || l > K[k].laenge + SL)
                return RETURNCODE.ABORT;
            station = K[k].station + l;
            dy = quer;
            return RETURNCODE.OK;
        }

        #endregion

        #region Höhen

        /// <summary>
        /// Höhe der Gradiente in der Station (Tangenten mit parabolischer Ausrundung).
        /// </summary>
        public RETURNCODE berechneHoehe(double station, ref double hoehe)
        {
            double epsilon = 0.0001;
            if (anzH < 1 || station < statMinH - epsilon || station > statMaxH + epsilon)
                return RETURNCODE.ABORT;
            station = Math.Max(statMinH, Math.Min(statMaxH, station));
            if (anzH == 1)
            {
                hoehe = H[0].hoehe;
                return RETURNCODE.OK;
            }
            return berechneHoeheUndSteigungParabel(station, ref hoehe);
        }

        /// <summary>
        /// Höhe und Neigungswinkel (rad, steigend positiv) der Gradiente in der Station.
        /// </summary>
        public RETURNCODE berechneHoeheUndSteigung(double station, ref double hoehe, ref double steigung)
        {
            if (berechneHoehe(station, ref hoehe) != RETURNCODE.OK)
                return RETURNCODE.ABORT;
            double ds = 0.001;
            double s1 = Math.Max(statMinH, station - ds);
            double s2 = Math.Min(statMaxH, station + ds);
            double h1 = 0, h2 = 0;
            if (s2 - s1 <= 0 || berechneHoehe(s1, ref h1) != RETURNCODE.OK || berechneHoehe(s2, ref h2) != RETURNCODE.OK)
            {
                steigung = 0;
                return RETURNCODE.OK;
            }
            steigung = Math.Atan((h2 - h1) / (s2 - s1));
            return RETURNCODE.OK;
        }

        #endregion

        #region Hauptpunkte

        /// <summary>
        /// Nächster Überhöhungshauptpunkt von dStation aus in Richtung iStatDir.
        /// </summary>
        public RETURNCODE getUeHauptpunkt(double dStation, CALC_STATION_DIRECTION iStatDir, ref double dStationHptPkt, ref HAUPTPKTBEZ typ)
        {
            typ = HAUPTPKTBEZ.UNBEKANNT;
            dStationHptPkt = double.NaN;
            if (this.anzU == 0)
                return RETURNCODE.ABORT;
            if (dStation < (this.statMinU - 0.0001) | dStation > (this.statMaxU + 0.0001))
                return RETURNCODE.ABORT;

            List<ELEMENT_HPTPKT> listHptPkt = this.getListOfUeHauptpunkte();
            int iIndexHptPkt = this.getIndexOfHptPkt(iStatDir, dStation, listHptPkt);
            if (iIndexHptPkt > -1)
            {
                typ = listHptPkt[iIndexHptPkt].typ;
                dStationHptPkt = listHptPkt[iIndexHptPkt].station;
            }
            return RETURNCODE.OK;
        }

        /// <summary>
        /// Höhenbezugsschiene (die Innenschiene des Bogens) ab dem Element iIndex, in Richtung
        /// iStatDir bis zum ersten gekrümmten Element gesucht; ohne Bogen unentschieden.
        /// </summary>
        public Direction getBezugsschieneGradiente(int iIndex, CALC_STATION_DIRECTION iStatDir)
        {
            int schritt = iStatDir == CALC_STATION_DIRECTION.BACKWARD ? -1 : 1;
            for (int i = iIndex; i >= 0 && i < anzK; i += schritt)
            {
                if (K[i].art == RICHTUNGSKNICK || K[i].art == STATIONSSPRUNG)
                    continue;
                double r = !is0(K[i].radius1) ? K[i].radius1 : K[i].radius2;
                if (!is0(r))
                    return r > 0 ? Direction.RIGHT : Direction.LEFT;
            }
            return Direction.Right_AND_Left;
        }

        #endregion

        #region Kleinpunkte der Übergangsbögen

        /// <summary>
        /// Wie Gauss1, liefert für die vom Bogen zur Geraden laufende Parabel (Art 8, 11, 15)
        /// zusätzlich die Endabszisse, die Endordinate und den Endtangentenwinkel.
        /// </summary>
        public RETURNCODE Gauss2(int k, double laenge, ref double dt, ref double dx, ref double dy, ref double M,
                                 ref double xEnde, ref double yEnde, ref double tEnde)
        {
            RETURNCODE rc = Gauss1(k, laenge, ref dt, ref dx, ref dy, ref M);
            double R = K[k].radius1;
            double L = K[k].laenge;
            double w = 540 * L * R * R + 60 * Math.Sqrt(480 * Math.Pow(R, 6) + 81 * L * L * Math.Pow(R, 4));
            xEnde = 1.0 / 3 * Math.Pow(w, 1.0 / 3) - 40 * R * R / Math.Pow(w, 1.0 / 3);
            // die große Parabel (Art 11) bestimmt den Endtangentenwinkel wie Gauss1 über Asin, die
            // übrigen über atan(x / 2R)
            if (K[k].art == KPARABEL_Gr)
                tEnde = Math.Asin(1.154700539 * Math.Sin(-3.665191429 + 1.0 / 3 * Math.Acos(1.299038106 * xEnde / R)));
            else
                tEnde = Math.Atan(0.5 * xEnde / R);
            if (double.IsNaN(M))
                M = Math.Tan(tEnde) / (3 * xEnde * xEnde);
            yEnde = M * Math.Pow(xEnde, 3.0);
            return rc;
        }

        /// <summary>
        /// Krümmung der numerisch integrierten Bögen in der Länge s: Art 12 (neuer Schramm, zwei
        /// quadratische Hälften), Art 13 (einfache Bloss-Kurve, kubischer Verlauf).
        /// </summary>
        private double kruemmungInLaenge(int k, double s)
        {
            double k1 = Math.Abs(K[k].radius1) <= 1e-6 ? 0.0 : 1.0 / K[k].radius1;
            double k2 = Math.Abs(K[k].radius2) <= 1e-6 ? 0.0 : 1.0 / K[k].radius2;
            double L = K[k].laenge;
            double u = L > 0 ? s / L : 0;
            if (K[k].art == SCHRAMM1)
                return u <= 0.5 ? k1 + 2 * (k2 - k1) * u * u : k2 - 2 * (k2 - k1) * (1 - u) * (1 - u);
            return k1 + (k2 - k1) * u * u * (3 - 2 * u);
        }

        /// <summary>
        /// Romberg-Integration von f über [a, b] (Trapezregel mit Richardson-Extrapolation).
        /// </summary>
        private static double rombergIntegral(Func<double, double> f, double a, double b)
        {
            const int MAX = 14;
            double[] alt = new double[MAX];
            double[] neu = new double[MAX];
            double h = b - a;
            alt[0] = 0.5 * h * (f(a) + f(b));
            for (int n = 1; n < MAX; n++)
            {
                h /= 2;
                double summe = 0;
                for (int i = 1; i < (1 << n); i += 2)
                    summe += f(a + i * h);
                neu[0] = 0.5 * alt[0] + h * summe;
                double fak = 1;
                for (int m = 1; m <= n; m++)
                {
                    fak *= 4;
                    neu[m] = neu[m - 1] + (neu[m - 1] - alt[m - 1]) / (fak - 1);
                }
                if (n > 2 && Math.Abs(neu[n] - alt[n - 1]) < 1e-11)
                    return neu[n];
                double[] tmp = alt; alt = neu; neu = tmp;
            }
            return alt[MAX - 1];
        }

        /// <summary>
        /// Romberg-Integration der Koordinaten von Element k bis zur Länge laenge:
        /// iKoord = 1 quer zur Starttangente (dx), iKoord = 2 längs (dy).
        /// </summary>
        public RETURNCODE romberg(int k, double laenge, int iKoord, ref double wert)
        {
            if (laenge <= 0)
            {
                wert = 0;
                return RETURNCODE.OK;
            }
            Func<double, double> f = s => iKoord == 1 ? Math.Sin(rombergRiwi(k, s, 0.0)) : Math.Cos(rombergRiwi(k, s, 0.0));
            wert = rombergIntegral(f, 0, laenge);
            return RETURNCODE.OK;
        }

        /// <summary>
        /// Richtungswinkel nach der Länge laenge: riwiStart plus die integrierte Krümmung.
        /// </summary>
        public double rombergRiwi(int k, double laenge, double riwiStart)
        {
            if (laenge <= 0)
                return riwiStart;
            return riwiStart + rombergIntegral(s => kruemmungInLaenge(k, s), 0, laenge);
        }

        /// <summary>
        /// Tangentenänderung nach der Länge laenge; Radius erhält den Radius in diesem Punkt
        /// (0 für die Gerade).
        /// </summary>
        public double rombergRiwi(int k, double laenge, ref double Radius)
        {
            double kr = kruemmungInLaenge(k, laenge);
            Radius = Math.Abs(kr) < 1e-12 ? 0.0 : 1.0 / kr;
            return rombergRiwi(k, laenge, 0.0);
        }

        /// <summary>
        /// Kubische Parabel des italienischen Designs: die Abszisse ist die Länge, y = x³/(6·R·L).
        /// dy längs, dx quer zur Starttangente (wie berechneParabelKleinpunktCubicParabolaMX).
        /// </summary>
        public RETURNCODE berechneParabelKleinpunktItalien(CTrasse.ELEMENT_KURVE kurvEle, double laenge, ref double dt, ref double dx, ref double dy, ref double Radius)
        {
            return kubischerBogen(kurvEle, laenge, ref dt, ref dx, ref dy, ref Radius, (u, c, L) =>
            {
                double m = c / (6.0 * L);
                double kr = 6 * m * u / Math.Pow(1 + 9 * m * m * Math.Pow(u, 4), 1.5);
                return new[] { u, m * u * u * u, Math.Atan(3 * m * u * u), kr };
            });
        }

        /// <summary>
        /// Kubische Parabel des neusüdwalisischen Designs: y = x³/(6·R·X) mit der Endabszisse X, die
        /// Abszisse folgt aus der Länge über die Reihe der Bogenlänge der Parabel.
        /// </summary>
        public RETURNCODE berechneParabelKleinpunktNewSouthWales(CTrasse.ELEMENT_KURVE kurvEle, double laenge, ref double dt, ref double dx, ref double dy, ref double Radius)
        {
            return kubischerBogen(kurvEle, laenge, ref dt, ref dx, ref dy, ref Radius, (u, c, L) =>
            {
                double X = L, m = 0;
                for (int i = 0; i < 20; i++)
                {
                    m = c / (6.0 * X);
                    X = L - 0.9 * m * m * Math.Pow(L, 5) + 5.175 * Math.Pow(m, 4) * Math.Pow(L, 9);
                }
                double x = u - 0.9 * m * m * Math.Pow(u, 5) + 5.175 * Math.Pow(m, 4) * Math.Pow(u, 9);
                double kr = 6 * m * x / Math.Pow(1 + 9 * m * m * Math.Pow(x, 4), 1.5);
                return new[] { x, m * x * x * x, Math.Atan(3 * m * x * x), kr };
            });
        }

        /// <summary>
        /// Kubische Spirale: Ordinate aus der Länge, y = l³/(6·R·L), x = l − l⁵/(40·R²·L²).
        /// </summary>
        public RETURNCODE berechneParabelKleinpunktCubicSpiral(CTrasse.ELEMENT_KURVE kurvEle, double laenge, ref double dt, ref double dx, ref double dy, ref double Radius)
        {
            return kubischerBogen(kurvEle, laenge, ref dt, ref dx, ref dy, ref Radius, (u, c, L) =>
            {
                double a = c / L;
                return new[] { u - a * a * Math.Pow(u, 5) / 40.0, a * u * u * u / 6.0, a * u * u / 2.0, a * u };
            });
        }

        /// <summary>
        /// Gemeinsamer Rahmen der kubischen Bögen. form(u, c, L) liefert für den von der Geraden
        /// (u = 0) zur Endkrümmung c laufenden Bogen {längs, quer, Tangentenwinkel, Krümmung}.
        /// Läuft das Element vom Bogen zur Geraden (radius2 = 0), wird der Bogen gespiegelt vom
        /// Ende her gerechnet.
        /// </summary>
        private RETURNCODE kubischerBogen(CTrasse.ELEMENT_KURVE kurvEle, double laenge, ref double dt, ref double dx, ref double dy, ref double Radius,
                                          Func<double, double, double, double[]> form)
        {
            double L = kurvEle.laenge;
            bool rueckwaerts = is0(kurvEle.radius2);
            double R = rueckwaerts ? kurvEle.radius1 : kurvEle.radius2;
            if (is0(L) || is0(R))
            {
                dt = 0; dx = 0; dy = laenge; Radius = 0;
                return RETURNCODE.OK;
            }
            double c = 1.0 / R;
            if (!rueckwaerts)
            {
                double[] q = form(laenge, c, L);
                dy = q[0]; dx = q[1]; dt = q[2];
                Radius = is0(q[3]) ? 0.0 : 1.0 / q[3];
                return RETURNCODE.OK;
            }
            // vom Bogen zur Geraden: gespiegelter Bogen (Krümmung -c), rückwärts durchlaufen
            double[] e = form(L, c, L);
            double[] u = form(L - laenge, c, L);
            double phi0 = -e[2] + Math.PI;
            double va = u[0] - e[0];
            double vb = -u[1] + e[1];
            dy = va * Math.Cos(phi0) + vb * Math.Sin(phi0);
            dx = -va * Math.Sin(phi0) + vb * Math.Cos(phi0);
            dt = e[2] - u[2];
            Radius = is0(u[3]) ? 0.0 : 1.0 / u[3];
            return RETURNCODE.OK;
        }

        #endregion
    }
}
