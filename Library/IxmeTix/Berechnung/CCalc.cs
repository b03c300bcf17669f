/*
 * Geodetic helper routines working in radians, with bearings measured from North toward East, so
 * that East = S·sin(T) and North = S·cos(T). They cover polar point placement with optional
 * earth-curvature, refraction and scale terms, bearings, distances, line and circle intersections,
 * rounding, and a half-sine transition curve. The free-station path works in a fixed order:
 * FreierStandpunktHelmert2D takes the centroids, reduces the points to them, solves the Helmert
 * parameters a and o, derives the station and writes residuals back into the caller's
 * PointForTransformation array. A 3D variant then adds a weighted station height. The Abrisse
 * methods compare measured directions, distances and heights against known target coordinates.
 * Shared state lives in public static fields that any caller can reassign, for example the earth
 * radius used in every curvature term.
 */
using System;
using Toolbox;

namespace IxmeTix.Berechnung
{
    public class CCalc
    {
        /// <summary>
        /// These values are public static fields, not constants, so an assignment anywhere in the
        /// program changes them for every later caller.
        /// </summary>
        public static double KEINE_WERTE = 8888.88888;
        public static int OK = 1;
        public static int ABBRUCH = 0;
        public static int WEITER = 10;
        public static int WAHR = 1;
        public static int FALSCH = 0;
        public static int EIN = 1;
        public static int AUS = 0;
        public static int JA = 1;
        public static int NEIN = 0;
        public static int NEG99 = -99;

        /// <summary>
        /// Tolerance used by Riwi and Vertikalwinkel to treat a distance or a coordinate difference
        /// as zero.
        /// </summary>
        public static double FASTNULL = 1e-10;
        /// <summary>
        /// Converts radians to gon: one full turn of 2·PI times this factor gives 400.
        /// </summary>
        public static double RHO = 200 / Math.PI;
        public static double SL = 1e-9;
        /// <summary>
        /// Derived once, at type initialisation, from SL and RHO, so later changes to SL do not
        /// update it.
        /// </summary>
        public static double SW = SL / RHO;
        /// <summary>
        /// Earth radius in metres used by every curvature and refraction term; over a horizontal
        /// distance of 1000 m the curvature term (1-k)·D²/(2·ErRad) with k = 0 is about 0.078 m.
        /// </summary>
        public static double ErRad = 6378000.0;

        #region Transformation
        /// <summary>
        /// Per-point working record for the Helmert and Abriss methods. Callers fill the
        /// measurement and coordinate fields, and the transformation methods fill the reduced and
        /// residual fields in place. Because it is a struct held in an array, the methods write
        /// through the array element; a copied local would not update the caller's data.
        /// </summary>
        public struct PointForTransformation
        {
            public string Punktnummer;
            public double Hz;
            public double V;
            public double SD;
            public double RW_Quellsystem;
            public double HW_Quellsystem;
            public double Hoehe;
            public double RW_Zielsystem;
            public double HW_Zielsystem;
            /// <summary>
            /// Coordinates minus the centroid, filled by Red_auf_Schwerpunkt and read by
            /// TransormationsparameterHelmert.
            /// </summary>
            public double RedSchwer_RW_Quell;
            public double RedSchwer_HW_Quell;
            public double RedSchwer_RW_Ziel;
            public double RedSchwer_HW_Ziel;
            public double Tafelhoehe;
            /// <summary>
            /// Residuals written by FS_Helmert_Verbesserungen after a free-station solution; Vyi is
            /// the East residual and Vxi the North residual.
            /// </summary>
            public double Vyi;
            public double Vxi;
            public double Vzi;
            public double VHzi;
            public double VVi;
            public double VHDi;
        }

        #region Abrisse
        /// <summary>
        /// Orientation, distance and height checks of measured values against target coordinates
        /// that are already known.
        /// </summary>
        public class Abrisse
        {
            #region Structs
            /// <summary>
            /// One row per target point of a direction check; Richtungsabriss fills number,
            /// measured direction, bearing, oriented direction, the wrapped difference and the
            /// transverse deviation.
            /// </summary>
            public struct ErgebnisRichtungsAbriss
            {
                public string Punktnummer;
                public double RichtungGemessen;
                public double Verbesserung;
                public double dQuer; //Normalabweichung
                public double t_ik; //Richtungswinkel zum Zielpunkt aus Koordinaten
                public double t_iOK; //gesuchte Richtung des Zielpunktes
                public double dVx; //Verbesserung für Punkt, in x-Richtung
                public double dVy; //Verbesserung für Punkt, in y-Richtung
                public double dVlin;//Verbesserung des Linearen Maßstabes
            }

            /// <summary>
            /// One row per target of a distance check: slope distance, zenith angle, horizontal
            /// distance from the measurement and from coordinates, and their difference.
            /// </summary>
            public struct ErgebnisStreckenAbriss
            {
                public string Punktnummer;
                public double SD;
                public double V;
                public double HD_gemessen;
                public double HD_berechnet;
                public double dS;
            }

            /// <summary>
            /// One row per target of a height check, holding the measured height difference and the
            /// station height derived from it.
            /// </summary>
            public struct ErgebnisHoehenabriss
            {
                public string Punktnummer;
                public double SD;
                public double V;
                public double DeltaH_gemessen;
                public double H_gegeben;
                public double H_berechnet;
                public double dH;
            }
            #endregion

            /// <summary>
            /// Compares each bearing computed from station to target coordinates with the measured
            /// Hz turned by the given Orientierung. The orientation is passed through unchanged as
            /// Orientierungsunbekannte. An empty point array yields an empty result.
            /// </summary>
            public static void Richtungsabriss(CCalc.PointForTransformation[] Transformpunkte, out double Orientierungsunbekannte, out CCalc.Abrisse.ErgebnisRichtungsAbriss[] Ergebnis, CCommon.Coo3D Standpunkt, double Orientierung)
            {
                int iCount = Transformpunkte.Length;
                double[] t_ik = new double[iCount]; //Richtungswinkel zum Zielpunkt aus Koordinaten
                double[] dHz = new double[iCount]; //Gemessener Hz zum Zielpunkt
                double[] dQuer = new double[iCount];

                for (int i = 0; i <= iCount - 1; i++)
                {
                    double dZielPunktRiwi = IxmeTix.Berechnung.CCalc.Riwi2(Standpunkt.dEast,
                                                                  Standpunkt.dNorth,
                                                                  Transformpunkte[i].RW_Zielsystem,
                                                                  Transformpunkte[i].HW_Zielsystem);

                    // Horizontal distance from slope distance and zenith angle: V = PI/2 with SD =
                    // 100 gives 100.
                    double curQuer = Math.Sin(Transformpunkte[i].V) * Transformpunkte[i].SD;
                    t_ik[i] = dZielPunktRiwi;
                    dHz[i] = Transformpunkte[i].Hz;
                    dQuer[i] = curQuer;
                };
                Orientierungsunbekannte = Orientierung;
                Ergebnis = new Abrisse.ErgebnisRichtungsAbriss[iCount];
                for (int i = 0; i < iCount; i++)
                {
                    Ergebnis[i].Punktnummer = Transformpunkte[i].Punktnummer;
                    Ergebnis[i].RichtungGemessen = Transformpunkte[i].Hz;
                    Ergebnis[i].t_ik = t_ik[i];
                    // The oriented direction is the measured Hz plus the orientation, passed
                    // through Toolbox.CConvert.CheckAngle in radian mode.
                    Ergebnis[i].t_iOK = Toolbox.CConvert.CheckAngle(Transformpunkte[i].Hz + Orientierung, Toolbox.AngleFormat.rad);
                    // The difference is wrapped into [−PI, PI], so a bearing near 0 against an
                    // oriented direction near 2·PI yields a small value.
                    Ergebnis[i].Verbesserung = Ergebnis[i].t_ik - Ergebnis[i].t_iOK;
                    if (Ergebnis[i].Verbesserung > Math.PI)
                        Ergebnis[i].Verbesserung -= 2 * Math.PI;
                    else if (Ergebnis[i].Verbesserung < -Math.PI)
                        Ergebnis[i].Verbesserung += 2 * Math.PI;
                    // Angular difference times horizontal distance gives a transverse offset:
                    // 0.0001 rad at 100 m is 0.01.
                    Ergebnis[i].dQuer = Ergebnis[i].Verbesserung * dQuer[i];
                }
            }

            /// <summary>
            /// Signed inner angle between two directions. The magnitude is the shorter way round
            /// the circle, and the sign is negative whenever dValue1 is numerically smaller than
            /// dValue2.
            /// </summary>
            private static double DiffWinkelInnenWinkel(double dValue1, double dValue2, double dCompCircle)
            {
                double dDifference = GetInnenWinkel(dValue1, dValue2, dCompCircle);
                if (dValue1 < dValue2)
                {
                    dDifference = -1 * dDifference;
                    return dDifference;
                }
                else
                {
                    return dDifference;
                }
            }

            /// <summary>
            /// Returns the smaller of the two arcs between the values on a circle of dCompCircle.
            /// Example with circle 2·PI ≈ 6.283, values 0.1 and 6.2: a = 0.1 + 0.083 = 0.183 and b
            /// = 6.1, so 0.183 is returned.
            /// </summary>
            private static double GetInnenWinkel(double dValue1, double dValue2, double dCompCircle)
            {
                double dInnendrehwinkel = double.NaN;
                double dBiggerValue = double.NaN;
                double dSmallerValue = double.NaN;
                double a = double.NaN;
                double b = double.NaN;

                dSmallerValue = GetSmallestValueOf(dValue1, dValue2);
                dBiggerValue = GetBiggerValueOf(dValue1, dValue2);

                a = dSmallerValue + (dCompCircle - dBiggerValue);
                b = dBiggerValue - dSmallerValue;

                if (a <= b)
                {
                    return a;
                }
                else
                {
                    return b;
                }
            }

            private static double GetSmallestValueOf(double dValue1, double dValue2)
            {
                if (dValue1 >= dValue2)
                    return dValue2;
                else
                    return dValue1;
            }

            private static double GetBiggerValueOf(double dValue1, double dValue2)
            {
                if (dValue1 >= dValue2)
                    return dValue1;
                else
                    return dValue2;
            }

            /// <summary>
            /// Places a point at distance eHorDist and bearing eRiwi from (eYs, eXs); East uses
            /// sine and North uses cosine.
            /// </summary>
            private static void Polarpunkt(double eYs, double eXs, double eRiwi, double eHorDist,
                                     ref double eYn, ref double eXn)
            {
                eYn = double.NaN;
                eXn = double.NaN;
                eYn = eYs + eHorDist * Math.Sin(eRiwi);
                eXn = eXs + eHorDist * Math.Cos(eRiwi);
            }

            /// <summary>
            /// Integer part taken from the text form of the value: 12.7 becomes "12" and then 12,
            /// whichever of '.' or ',' the current culture uses as separator. Text without a
            /// separator, such as exponent notation, goes to Convert.ToInt32 whole.
            /// </summary>
            private static int GetVorkomma(double Value)
            {
                char[] chArray = { '.', ',' };
                return Convert.ToInt32(Value.ToString().Split(chArray)[0]);
            }

            /// <summary>
            /// Weighted mean orientation from target bearings dTZiel and measured directions
            /// dHzZiel, with dSZiel as weights and as distances for the transverse deviations. Each
            /// difference T − Hz becomes a vector, and the weighted vectors are averaged, so
            /// differences of 0.01 and 6.27 average near 0 and not near PI. The method also
            /// normalises dHzZiel in the caller's array and outputs oriented directions, transverse
            /// deviations and an orientation spread.
            /// </summary>
            private static void GewichteterAbriss(int iMaxCountTargets, double[] dTZiel, double[] dHzZiel,
                                            double[] dSZiel, ref double[] dTNeuZiel, ref double[] dQuerAbwZiel,
                                            ref double dOrient, ref double dSOri)
            {
                dTNeuZiel = new double[iMaxCountTargets];
                dQuerAbwZiel = new double[iMaxCountTargets];
                dOrient = double.NaN;
                dSOri = double.NaN;
                int i;
                double dTNeu = double.NaN;
                double dRiwi = double.NaN;
                double daQuer = double.NaN;
                double dHyp = double.NaN;
                double dYTemp = double.NaN;
                double dYTempSum = double.NaN;
                double dXTemp = double.NaN;
                double dXTempSum = double.NaN;
                double dDeltaX = double.NaN;
                double dDeltaY = double.NaN;
                double dWink = double.NaN;
                double dDiffWink = double.NaN;

                dYTempSum = 0.0;
                dXTempSum = 0.0;
                double dSummeSI = 0.0;
                for (i = 0; i <= iMaxCountTargets - 1; i++)
                {
                    // The orientation estimate of one target is its bearing minus its measured
                    // direction.
                    dRiwi = dTZiel[i] - dHzZiel[i];
                    IxmeTix.Berechnung.CCalc.polarAnhaengen2D(0.0, 0.0, dRiwi,
                                          5000, ref dYTemp,
                                          ref dXTemp);

                    double curY = 0.0;
                    double curX = 0.0;
                    Polarpunkt(0.0, 0, dRiwi,
                                        5000, ref curY,
                                        ref curX);
                    double curW = curY;
                    // Weight is applied to both components; the length 5000 is common to all
                    // vectors and so does not change the resulting bearing.
                    dYTempSum = dYTempSum + curW * dSZiel[i];
                    dXTempSum = dXTempSum + curX * dSZiel[i];
                    dSummeSI = dSummeSI + dSZiel[i];
                };
                // With all weights zero the sums are zero as well; using 1 keeps the division
                // finite, and Riwi2Pkt then returns a bearing of 0 for the null vector.
                if (dSummeSI == 0.0)
                    dSummeSI = 1.0;
                double dYGewMit = dYTempSum / dSummeSI; //Y und X Werte Gewichtetes Mittel coo
                dXTempSum = dXTempSum / dSummeSI;

                // The bearing of the averaged vector is the orientation, which the loops below
                // bring into [0, 2·PI).
                IxmeTix.Berechnung.CCalc.Riwi2Pkt(dYGewMit, dXTempSum, ref dOrient, ref dHyp);
                while (dOrient >= 2 * Math.PI)
                {
                    dOrient = dOrient - 2 * Math.PI;
                }
                while (dOrient < 0)
                {
                    dOrient = dOrient + 2 * Math.PI;
                }
                for (i = 0; i <= iMaxCountTargets - 1; i++)
                {
                    // Normalises the caller's dHzZiel array in place; it stays changed after the
                    // call.
                    while (dHzZiel[i] >= 2 * Math.PI)
                    {
                        dHzZiel[i] = dHzZiel[i] - 2 * Math.PI;
                    }
                    while (dHzZiel[i] < 0)
                    {
                        dHzZiel[i] = dHzZiel[i] + 2 * Math.PI;
                    }
                    // Oriented direction of the target, normalised to [0, 2·PI) before it is
                    // compared with the bearing.
                    dTNeu = dHzZiel[i] + dOrient;
                    while (dTNeu >= 2 * Math.PI)
                    {
                        dTNeu = dTNeu - 2 * Math.PI;
                    }
                    while (dTNeu < 0)
                    {
                        dTNeu = dTNeu + 2 * Math.PI;
                    }
                    daQuer = dTZiel[i] - dTNeu;
                    // A difference beyond the fixed threshold on either side gets one full turn
                    // added or removed, so directions on both sides of North compare by the short
                    // way.
                    if (daQuer < -4.71238898038469)
                        daQuer = daQuer + 2 * Math.PI;
                    if (daQuer > 4.71238898038469)
                        daQuer = daQuer - 2 * Math.PI;
                    // Angular deviation in radians times the weight array, read here as a
                    // distance, gives a transverse offset.
                    dQuerAbwZiel[i] = daQuer * dSZiel[i];
                    dTNeuZiel[i] = dTNeu;
                };
                dDeltaY = 0.0;
                dDeltaX = 0.0;
                // Runs over all iMaxCountTargets entries, so every target enters the spread.
                for (i = 0; i <= iMaxCountTargets - 1; i++)
                {
                    // Signed per-target orientation, brought into [0, 2·PI) and then compared with
                    // the mean orientation by its signed inner angle.
                    dWink = DiffWinkelInnenWinkel(dTZiel[i], dHzZiel[i], 2 * Math.PI);
                    while (dWink >= 2 * Math.PI)
                    {
                        dWink = dWink - 2 * Math.PI;
                    }
                    while (dWink < 0)
                    {
                        dWink = dWink + 2 * Math.PI;
                    }
                    dDiffWink = DiffWinkelInnenWinkel(dOrient, dWink, 2 * Math.PI);
                    dDeltaX = dDeltaX + dDiffWink * dDiffWink;
                };
                // Root mean square of the orientation differences with n − 1 in the divisor; with
                // a single target that divisor is zero.
                dSOri = Math.Sqrt(dDeltaX / (iMaxCountTargets - 1));

            }

            /// <summary>
            /// Distance check: compares the measured horizontal distance with the 2D distance
            /// between station and target coordinates. dS is computed minus measured, so a measured
            /// 49.98 against 50.00 from coordinates gives +0.02. Target height is copied into
            /// zielPunkt but Abstand2D reads only East and North.
            /// </summary>
            public static void Streckenabriss(CCalc.PointForTransformation[] Transformpunkte, out CCalc.Abrisse.ErgebnisStreckenAbriss[] Ergebnis, CCommon.Coo3D Standpunkt)
            {
                Ergebnis = new Abrisse.ErgebnisStreckenAbriss[Transformpunkte.Length];
                for (int i = 0; i < Transformpunkte.Length; ++i)
                {
                    CCommon.Coo3D zielPunkt = new CCommon.Coo3D();
                    zielPunkt.dEast = Transformpunkte[i].RW_Zielsystem;
                    zielPunkt.dNorth = Transformpunkte[i].HW_Zielsystem;
                    zielPunkt.dHeight = Transformpunkte[i].Hoehe;
                    Ergebnis[i].Punktnummer = Transformpunkte[i].Punktnummer;
                    Ergebnis[i].SD = Transformpunkte[i].SD;
                    Ergebnis[i].V = Transformpunkte[i].V;
                    // Zenith angle V: sin(V)·SD is the horizontal part of the slope distance.
                    Ergebnis[i].HD_gemessen = Math.Sin(Transformpunkte[i].V) * Transformpunkte[i].SD;
                    Ergebnis[i].HD_berechnet = CCalc.Abstand2D(Standpunkt, zielPunkt);
                    Ergebnis[i].dS = Ergebnis[i].HD_berechnet - Ergebnis[i].HD_gemessen;
                }
            }

            /// <summary>
            /// Same check as the overload without scale, except that the measured horizontal
            /// distance is multiplied by scale before the difference is taken; with scale 1.0001, a
            /// measured 100 becomes 100.01.
            /// </summary>
            public static void Streckenabriss(CCalc.PointForTransformation[] Transformpunkte, out CCalc.Abrisse.ErgebnisStreckenAbriss[] Ergebnis, CCommon.Coo3D Standpunkt, double scale)
            {
                Ergebnis = new Abrisse.ErgebnisStreckenAbriss[Transformpunkte.Length];
                for (int i = 0; i < Transformpunkte.Length; ++i)
                {
                    CCommon.Coo3D zielPunkt = new CCommon.Coo3D();
                    zielPunkt.dEast = Transformpunkte[i].RW_Zielsystem;
                    zielPunkt.dNorth = Transformpunkte[i].HW_Zielsystem;
                    zielPunkt.dHeight = Transformpunkte[i].Hoehe;
                    Ergebnis[i].Punktnummer = Transformpunkte[i].Punktnummer;
                    Ergebnis[i].SD = Transformpunkte[i].SD;
                    Ergebnis[i].V = Transformpunkte[i].V;
                    Ergebnis[i].HD_gemessen = Math.Sin(Transformpunkte[i].V) * Transformpunkte[i].SD;
                    Ergebnis[i].HD_gemessen = Ergebnis[i].HD_gemessen * scale;
                    Ergebnis[i].HD_berechnet = CCalc.Abstand2D(Standpunkt, zielPunkt);
                    Ergebnis[i].dS = Ergebnis[i].HD_berechnet - Ergebnis[i].HD_gemessen;
                }
            }

            /// <summary>
            /// Height check: the measured height difference from station ground to target ground is
            /// subtracted from the known target height. The result is the station height implied by
            /// that target, and dH is its excess over Standpunkt.dHeight.
            /// </summary>
            public static void Hoehenabriss(CCalc.PointForTransformation[] Transformpunkte, out CCalc.Abrisse.ErgebnisHoehenabriss[] Ergebnis, CCommon.Coo3D Standpunkt, double Instrumentenhoehe, double Refraktionskoeffizient)
            {
                Ergebnis = new Abrisse.ErgebnisHoehenabriss[Transformpunkte.Length];
                for (int i = 0; i < Transformpunkte.Length; ++i)
                {
                    Ergebnis[i].Punktnummer = Transformpunkte[i].Punktnummer;
                    Ergebnis[i].SD = Transformpunkte[i].SD;
                    Ergebnis[i].V = Transformpunkte[i].V;
                    Ergebnis[i].H_gegeben = Transformpunkte[i].Hoehe;
                    CCommon.Coo3D punktU0 = new CCommon.Coo3D();
                    CCommon.Coo3D punktTemp = new CCommon.Coo3D();
                    punktU0.dEast = 0;
                    punktU0.dNorth = 0;
                    punktU0.dHeight = 0;
                    // Attaches from a zero origin so that the resulting height is the pure height
                    // difference including instrument height, target height, curvature and
                    // refraction. The direction 1 affects only East and North, which are not read.
                    CCalc.polarAnhaengen3D(punktU0, 1, Transformpunkte[i].SD,
                                               Transformpunkte[i].V, Instrumentenhoehe, Transformpunkte[i].Tafelhoehe,
                                               Refraktionskoeffizient, ref punktTemp);

                    Ergebnis[i].DeltaH_gemessen = punktTemp.dHeight;
                    // Example: target height 105.0 and measured difference 4.8 give 100.2; with a
                    // station height of 100.0, dH is +0.2.
                    Ergebnis[i].H_berechnet = Ergebnis[i].H_gegeben - Ergebnis[i].DeltaH_gemessen;
                    Ergebnis[i].dH = Ergebnis[i].H_berechnet - Standpunkt.dHeight;
                }
            }
        }
        #endregion

        #region Transformationen
        /// <summary>
        /// Plane Helmert (four-parameter similarity) transformation from a local measurement system
        /// into the target system, used to solve a free station.
        /// </summary>
        public class Transformationen
        {
            /// <summary>
            /// Centroids: lower-case ys/xs belong to the source system and upper-case Ys/Xs to the
            /// target system.
            /// </summary>
            public struct Schwerpunktskoordinaten
            {
                public double ys;
                public double xs;
                public double Ys;
                public double Xs;
            }

            /// <summary>
            /// Rotation-only parameters from the first two points: a = cos(ε) and o = sin(ε), so
            /// the implied scale is exactly 1.
            /// </summary>
            public static void Helmert_ohneMassstab(ref CCalc.PointForTransformation[] MeasPoints, ref double a, ref double o)
            {
                double DrehWinkel = 0.0;
                HelmertDrehwinkel(MeasPoints, ref DrehWinkel);
                o = Math.Sin(DrehWinkel);
                a = Math.Cos(DrehWinkel);
            }

            /// <summary>
            /// The rotation angle is the difference of the bearing P1→P2 in the target system and
            /// in the source system; points beyond the second are ignored. With fewer than two
            /// points epsilon keeps the caller's value, which Helmert_ohneMassstab sets to 0,
            /// giving a = 1 and o = 0.
            /// </summary>
            private static void HelmertDrehwinkel(CCalc.PointForTransformation[] MeasPoints, ref double epsilon)
            {
                if (MeasPoints.Length > 1)
                {
                    double P1_y_quell = MeasPoints[0].RW_Quellsystem;
                    double P1_x_quell = MeasPoints[0].HW_Quellsystem;
                    double P1_y_ziel = MeasPoints[0].RW_Zielsystem;
                    double P1_x_ziel = MeasPoints[0].HW_Zielsystem;
                    double P2_y_quell = MeasPoints[1].RW_Quellsystem;
                    double P2_x_quell = MeasPoints[1].HW_Quellsystem;
                    double P2_y_ziel = MeasPoints[1].RW_Zielsystem;
                    double P2_x_ziel = MeasPoints[1].HW_Zielsystem;
                    // Riwi2 takes (East, North) order, and East is passed first here.
                    double riwiZiel = IxmeTix.Berechnung.CCalc.Riwi2(P1_y_ziel, P1_x_ziel, P2_y_ziel, P2_x_ziel);
                    double riwiQuell = IxmeTix.Berechnung.CCalc.Riwi2(P1_y_quell, P1_x_quell, P2_y_quell, P2_x_quell);
                    epsilon = riwiZiel - riwiQuell;
                }
            }

            /// <summary>
            /// Runs the full plane solution and turns a and o into a single orientation angle.
            /// </summary>
            public static void FreierStandpunktHelmert2D(ref CCalc.PointForTransformation[] MeasPoints, ref CCommon.Coo3D Standpunkt,
                                                  ref double Orientierung, ref double StabW, ref double Scale)
            {
                double ParamA = 0.0;
                double ParamO = 0.0;
                StabW = double.NaN;
                Scale = double.NaN;
                FreierStandpunktHelmert2D(ref MeasPoints, ref Standpunkt, ref ParamA, ref ParamO, ref Scale, ref StabW);
                // Atan2 returns (−PI, PI]: for example a = 0 and o = 1 give PI/2.
                Orientierung = Math.Atan2(ParamO, ParamA);
            }

            /// <summary>
            /// Solves position and scale in the plane first, then the station height from the same
            /// points. Both outputs are reset to 0 before the plane solution overwrites them. The
            /// plane step also replaces Standpunkt, so the height step writes into the new object.
            /// </summary>
            public static void FreierStandpunktHelmert3D(ref CCalc.PointForTransformation[] MeasPoints, ref CCommon.Coo3D Standpunkt,
                                                double Instrumentenhoehe,
                                                ref double dScale, double Refraktionskoeffizient, ref double dStAbStPunkte, double WeightExp)
            {
                double ParamA = 0.0;
                double ParamO = 0.0;

                dScale = 0.0;
                dStAbStPunkte = 0.0;
                FreierStandpunktHelmert2D(ref MeasPoints, ref Standpunkt, ref ParamA, ref ParamO, ref dScale, ref dStAbStPunkte);
                Helmert3DHoehenbestimmung(ref MeasPoints,
                                          Instrumentenhoehe,
                                          Refraktionskoeffizient,
                                          ref Standpunkt, WeightExp);


            }

            /// <summary>
            /// Station height as a weighted mean of (known target height − measured height
            /// difference). Weights come from CStation.GetDHWeight, which receives an angle
            /// standard deviation, a distance-dependent height accuracy, the zenith angle, the
            /// distance and WeightExp. If the weights sum to zero, the double division yields NaN
            /// or infinity rather than an exception.
            /// </summary>
            private static void Helmert3DHoehenbestimmung(ref CCalc.PointForTransformation[] MeasPoints, double Instrumentenhoehe, double Refraktion, ref CCommon.Coo3D Standpunkt, double WeightExp)
            {
                double sum_WeightedH = 0;
                double sum_Weight = 0;
                // The distance accuracy per point is 0.001 plus 1e-6 times the slope distance, so
                // at 100 m curH is 0.0011.
                double decSTH0 = 1e-6;
                double AngStandardDev = Toolbox.CConvert.AngleConversion.GrdToRad(0.0003);
                double DistStandardDev = 0.001;
                double curH = double.NaN;

                for (int i = 0; i < MeasPoints.Length; ++i)
                {
                    double HoehenDiff = double.NaN;
                    CCommon.Coo3D p0 = new CCommon.Coo3D();
                    CCommon.Coo3D p = new CCommon.Coo3D();
                    p0.dEast = 0;
                    p0.dNorth = 0;
                    p0.dHeight = 0;
                    // This overload passes 1.0 as scale and the Refraktion parameter as refraction
                    // coefficient.
                    CCalc.polarAnhaengen3D(p0, 3, MeasPoints[i].SD, MeasPoints[i].V, Instrumentenhoehe,
                                               MeasPoints[i].Tafelhoehe, ref p, 1.0, Refraktion);
                    // The polar attachment starts from height 0, so p.dHeight is the height
                    // difference from station ground to target ground, and the difference below is
                    // the station height implied by this target.
                    HoehenDiff = MeasPoints[i].Hoehe - p.dHeight;
                    curH = DistStandardDev + MeasPoints[i].SD * decSTH0;
                    double curWeight = CStation.GetDHWeight(AngStandardDev, curH, MeasPoints[i].V, MeasPoints[i].SD, WeightExp);
                    sum_Weight += curWeight;
                    sum_WeightedH += HoehenDiff * curWeight;
                }
                Standpunkt.dHeight = sum_WeightedH / sum_Weight;
            }

            /// <summary>
            /// Order matters: the centroids are taken from the unreduced coordinates, reduction
            /// fills the RedSchwer fields that the parameter solver reads, and residuals need the
            /// finished station. The caller's Standpunkt is replaced by a new object. The
            /// MeasPoints array gains its reduced and residual fields.
            /// </summary>
            public static void FreierStandpunktHelmert2D(ref CCalc.PointForTransformation[] MeasPoints, ref CCommon.Coo3D Standpunkt,
                                                  ref double ParamA, ref double ParamO, ref double Scale, ref double StAbStdPunkt)
            {
                Standpunkt = new CCommon.Coo3D();
                Schwerpunktskoordinaten SchwerKoo = Schwerpunktkoo(MeasPoints);
                Red_auf_Schwerpunkt(ref MeasPoints, SchwerKoo);
                TransormationsparameterHelmert(MeasPoints, ref ParamO, ref ParamA);
                Scale = HelmertMassstab(ParamO, ParamA);
                // The station is the image of the source origin: Y = Ys + a·(y − ys) + o·(x − xs)
                // evaluated at y = x = 0, and the same for North with the signs of the rotation.
                Standpunkt.dEast = SchwerKoo.Ys - ParamA * SchwerKoo.ys - ParamO * SchwerKoo.xs;
                Standpunkt.dNorth = SchwerKoo.Xs - ParamA * SchwerKoo.xs + ParamO * SchwerKoo.ys;
                FS_Helmert_Verbesserungen(ref MeasPoints, Standpunkt, ParamA, ParamO);
                StAbStdPunkt = StdAbW_Helmert(MeasPoints);
            }

            /// <summary>
            /// Standard deviation of unit weight with redundancy 2n − 4, because each point gives
            /// two observations and the transformation has four parameters. For two or fewer points
            /// it returns 0. Example: 3 points with a squared residual sum of 0.0002 give
            /// sqrt(0.0002 / 2) = 0.01.
            /// </summary>
            private static double StdAbW_Helmert(CCalc.PointForTransformation[] MeasPoints)
            {
                double StdAbW = 0;
                double V2_Datenpaare_y = 0;
                double V2_Datenpaare_x = 0;
                int MaxPunkte = MeasPoints.Length;

                for (int i = 0; i < MeasPoints.Length; ++i)
                {
                    V2_Datenpaare_y += Math.Pow(MeasPoints[i].Vxi, 2);
                    V2_Datenpaare_x += Math.Pow(MeasPoints[i].Vyi, 2);
                }
                try
                {
                    if (MaxPunkte > 2)
                        StdAbW = Math.Sqrt((V2_Datenpaare_y + V2_Datenpaare_x) / (2 * MaxPunkte - 4));
                }
                catch (Exception)
                { }
                return StdAbW;
            }

            /// <summary>
            /// Residual = target coordinate minus the transformed source coordinate, using the same
            /// a/o sign convention as the station formula in FreierStandpunktHelmert2D.
            /// </summary>
            private static void FS_Helmert_Verbesserungen(ref CCalc.PointForTransformation[] MeasPoints, CCommon.Coo3D Standpunkt, double a, double o)
            {
                for (int i = 0; i < MeasPoints.Length; ++i)
                {
                    MeasPoints[i].Vyi = -Standpunkt.dEast - a * MeasPoints[i].RW_Quellsystem - o * MeasPoints[i].HW_Quellsystem + MeasPoints[i].RW_Zielsystem; //Ys-Y =Ys - a*y +o*x => Verb:  -Ys - a*y -o*x +Y
                    MeasPoints[i].Vxi = -Standpunkt.dNorth - a * MeasPoints[i].HW_Quellsystem + o * MeasPoints[i].RW_Quellsystem + MeasPoints[i].HW_Zielsystem;// Xs-X =Xs - a*x -o*y => Verb:  -Xs - a*x +o*y +X
                }
            }


            /// <summary>
            /// The scale of a Helmert transformation is the length of (a, o): a = 0.6 and o = 0.8
            /// give 1.0.
            /// </summary>
            private static double HelmertMassstab(double o, double a)
            {
                double HelmertMath0 = 0;
                try
                {
                    HelmertMath0 = Math.Sqrt(Math.Pow(o, 2) + Math.Pow(a, 2));
                }
                catch (Exception)
                { }
                return HelmertMath0;
            }

            /// <summary>
            /// Least-squares a and o from centroid-reduced coordinates: o = Σ(x·Y − y·X)/N and a =
            /// Σ(x·X + y·Y)/N, with N = Σ(y² + x²) of the source points. If all source points
            /// coincide, N is 0 and the results are NaN or infinity.
            /// </summary>
            private static void TransormationsparameterHelmert(CCalc.PointForTransformation[] MessPoints, ref double o, ref double a)
            {
                double Z1 = 0;
                double Z2 = 0;
                double N = 0;
                for (int i = 0; i < MessPoints.Length; ++i)
                {
                    Z1 = Z1 + MessPoints[i].RedSchwer_HW_Quell * MessPoints[i].RedSchwer_RW_Ziel - MessPoints[i].RedSchwer_RW_Quell * MessPoints[i].RedSchwer_HW_Ziel;
                    Z2 = Z2 + MessPoints[i].RedSchwer_HW_Quell * MessPoints[i].RedSchwer_HW_Ziel + MessPoints[i].RedSchwer_RW_Quell * MessPoints[i].RedSchwer_RW_Ziel;
                    N = N + Math.Pow(MessPoints[i].RedSchwer_RW_Quell, 2) + Math.Pow(MessPoints[i].RedSchwer_HW_Quell, 2);
                }
                o = Z1 / N;
                a = Z2 / N;
            }

            /// <summary>
            /// Writes the centroid-reduced coordinates into every array element in place.
            /// </summary>
            private static void Red_auf_Schwerpunkt(ref CCalc.PointForTransformation[] MeasPoints, CCalc.Transformationen.Schwerpunktskoordinaten SchwerKoo)
            {
                for (int i = 0; i < MeasPoints.Length; ++i)
                {
                    MeasPoints[i].RedSchwer_RW_Quell = MeasPoints[i].RW_Quellsystem - SchwerKoo.ys;
                    MeasPoints[i].RedSchwer_HW_Quell = MeasPoints[i].HW_Quellsystem - SchwerKoo.xs;
                    MeasPoints[i].RedSchwer_RW_Ziel = MeasPoints[i].RW_Zielsystem - SchwerKoo.Ys;
                    MeasPoints[i].RedSchwer_HW_Ziel = MeasPoints[i].HW_Zielsystem - SchwerKoo.Xs;
                }
            }

            /// <summary>
            /// Arithmetic mean of the source and the target coordinates; an empty array divides 0
            /// by 0 and gives NaN.
            /// </summary>
            private static Schwerpunktskoordinaten Schwerpunktkoo(CCalc.PointForTransformation[] MeasPoints)
            {
                Schwerpunktskoordinaten p = new Schwerpunktskoordinaten();
                double sum_YQuel = 0;
                double sum_XQuel = 0;
                double sum_YZiel = 0;
                double sum_XZiel = 0;
                for (int i = MeasPoints.Length, j = 0; j < i; j++)
                {
                    sum_YQuel = sum_YQuel + MeasPoints[j].RW_Quellsystem;
                    sum_XQuel = sum_XQuel + MeasPoints[j].HW_Quellsystem;
                    sum_YZiel = sum_YZiel + MeasPoints[j].RW_Zielsystem;
                    sum_XZiel = sum_XZiel + MeasPoints[j].HW_Zielsystem;
                }
                p.ys = sum_YQuel / MeasPoints.Length;
                p.xs = sum_XQuel / MeasPoints.Length;
                p.Ys = sum_YZiel / MeasPoints.Length;
                p.Xs = sum_XZiel / MeasPoints.Length;
                return p;
            }
        }
        #endregion
        #endregion

        #region CalcScannMittelPunkt
        /// <summary>
        /// Rotates the scanner offset in place, first in the East/Height plane by −dRoll and then
        /// in the East/North plane by dT, and finally shifts it by P1. Passing the same fields as
        /// inputs and outputs works because Transform_SH_To_AD takes its inputs by value before it
        /// writes the outputs.
        /// </summary>
        public static void CalcScannMittelPunkt(double dRoll, double dT, ref CCommon.Coo3D P1, ref CCommon.Coo3D PScanner)
        {
            //neg Drehung um Roll
            Transform_SH_To_AD(PScanner.dEast, PScanner.dHeight, -1 * dRoll, 0, ref PScanner.dEast, ref PScanner.dHeight);
            //neg Drehung um t
            Transform_SH_To_AD(PScanner.dEast, PScanner.dNorth, dT, 0, ref PScanner.dEast, ref PScanner.dNorth);
            //offset
            Translation(P1, ref PScanner);
        }
        #endregion

        #region Elevation
        /// <summary>
        /// Height without curvature or refraction: old height + instrument height + cos(V)·slope
        /// distance − target height. For V = PI/2 the cosine is 0, so 100 + 1.5 − 1.3 = 100.2.
        /// </summary>
        public static double HoeheNeupunkt(double HoeheAltpunkt, double VWinkel, double Instrumentenhoehe, double Zielhoehe, double Schraegdist)
        {
            double _returnMethod = 0;
            try
            {
                _returnMethod = HoeheAltpunkt + Instrumentenhoehe + Math.Cos(VWinkel) * Schraegdist - Zielhoehe;
            }
            catch
            {
                throw (new Exception("Elevation could not be calculatet!"));
            }
            return _returnMethod;
        }
        #endregion
        #region Hoehenbestimmung
        /// <summary>
        /// Height with curvature and refraction, through the polarAnhaengen3D overload that takes
        /// k. The station is placed at the origin with the old height, and the direction 1 only
        /// moves East/North, which are discarded.
        /// </summary>
        public static double HoeheNeupunkt(double HoeheAltpunkt, double VWinkel, double Instrumentenhoehe, double Zielhoehe, double Schraegdist, double refCoeff)
        {
            CCommon.Coo3D curPt = new CCommon.Coo3D();
            CCommon.Coo3D standPt = new CCommon.Coo3D();
            standPt.dEast = 0;
            standPt.dNorth = 0;
            standPt.dHeight = HoeheAltpunkt;
            polarAnhaengen3D(standPt, 1, Schraegdist, VWinkel, Instrumentenhoehe, Zielhoehe, refCoeff, ref curPt);
            return curPt.dHeight;
        }
        #endregion

        #region TransformPunkt
        /// <summary>
        /// Converts a scanner measurement (distance, angle) into world coordinates. The point is
        /// first built in the plane, then rotated by −dRoll in East/Height and by dT in East/North,
        /// and finally shifted by the scanner position.
        /// </summary>
        public static void TransformPunkt(double dStrecke, double dWinkel, CCommon.Coo3D PScanner, double dRoll, double dT, ref CCommon.Coo3D P)
        {
            P.dEast = 0;
            P.dNorth = 0;
            P.dHeight = 0;
            // Zero direction 1 with negative sense gives East = d·cos(w) and North = d·sin(w), so
            // w = 0 points along East.
            PolarKooToYXKoo(dStrecke, dWinkel, 1, -1, ref P.dEast, ref P.dNorth);
            //neg Drehung um Roll
            Transform_SH_To_AD(P.dEast, P.dHeight, -1 * dRoll, 0, ref P.dEast, ref P.dHeight);
            //neg Drehung um t
            Transform_SH_To_AD(P.dEast, P.dNorth, dT, 0, ref P.dEast, ref P.dNorth);
            //offset
            Translation(PScanner, ref P);
        }
        #endregion

        #region clcLinearTrans
        /// <summary>
        /// Two-point similarity transformation: the old segment Begin→End maps onto the new
        /// segment, and the old point is mapped with the same rotation and scale. Example: old
        /// (0,0)→(1,0) and new (10,10)→(10,12) give sintheta = −2 and costheta = 0, so the old
        /// point (1,0) maps to (10,12).
        /// </summary>
        public static RETURNCODE clcLinearTrans(double rEastOldBegin, double rNorthOldBegin,
                                double rEastOldEnd, double rNorthOldEnd,
                                double rEastNewBegin, double rNorthNewBegin,
                                double rEastNewEnd, double rNorthNewEnd,
                                double rEastOld, double rNorthOld,
                                ref double prEastNew, ref double prNorthNew)
        {
            //Variable Wertezuweisung
            double rGrenz = Math.Sqrt(Math.Pow(rEastOldBegin - rEastOldEnd, 2) + Math.Pow(rNorthOldBegin - rNorthOldEnd, 2));
            // A degenerate old segment returns OK without writing the outputs, so the caller's
            // values stay as they were.
            if (Math.Abs(rGrenz) < 1e-8)
            {
                return RETURNCODE.OK;
            }
            // Both factors are divided by the squared old length, so they carry the scale as well
            // as the rotation.
            double sintheta = ((rNorthOldEnd - rNorthOldBegin) * (rEastNewEnd - rEastNewBegin) -
                               (rEastOldEnd - rEastOldBegin) * (rNorthNewEnd - rNorthNewBegin)) / rGrenz / rGrenz;
            double costheta = ((rEastOldEnd - rEastOldBegin) * (rEastNewEnd - rEastNewBegin) +
                               (rNorthOldEnd - rNorthOldBegin) * (rNorthNewEnd - rNorthNewBegin)) / rGrenz / rGrenz;
            prEastNew = rEastNewBegin + sintheta * (rNorthOld - rNorthOldBegin) + costheta * (rEastOld - rEastOldBegin);
            prNorthNew = rNorthNewBegin + costheta * (rNorthOld - rNorthOldBegin) - sintheta * (rEastOld - rEastOldBegin);
            return RETURNCODE.OK;
        }
        #endregion

        #region polarkoo
        /// <summary>
        /// Polar to rectangular with a selectable zero direction (0 to 3 add multiples of PI/2, any
        /// other value counts as 0) and a sense factor that multiplies the angle. With zero
        /// direction 0 and sense 1 the angle is a bearing from North toward East.
        /// </summary>
        public static void PolarKooToYXKoo(double dDistanz, double dWinkel, int iNullrichtung, int iDrehsinn, ref double dRechts,
                                           ref double dHoch)
        {
            double dBerichtg;
            switch (iNullrichtung)
            {
                case 0:
                    dBerichtg = 0;
                    break;
                case 1:
                    dBerichtg = Math.PI / 2;
                    break;
                case 2:
                    dBerichtg = Math.PI;
                    break;
                case 3:
                    dBerichtg = 3 * Math.PI / 2;
                    break;
                default:
                    dBerichtg = 0;
                    break;
            }
            dRechts = dDistanz * Math.Sin(dBerichtg + iDrehsinn * dWinkel);
            dHoch = dDistanz * Math.Cos(dBerichtg + iDrehsinn * dWinkel);
        }
        #endregion

        #region TrafoKooSys
        /// <summary>
        /// Shifts by the offset, then rotates: East' = E·cos − N·sin and North' = E·sin + N·cos.
        /// PNeu.dHeight is not written.
        /// </summary>
        public static void TrafoKooSys(double dOffsetEast, double dOffsetNorth, CCommon.Coo3D PAlt, double dDrehWinkel, ref CCommon.Coo3D PNeu)
        {
            //setzt die alte RW und HW in die neuen ein, unter berücksichtigung einer
            //Koordinatensystemverschiebung und einer Drehung des Zielsystems.
            PNeu.dEast = (PAlt.dEast - dOffsetEast) * Math.Cos(dDrehWinkel) - (PAlt.dNorth - dOffsetNorth) * Math.Sin(dDrehWinkel);
            PNeu.dNorth = (PAlt.dEast - dOffsetEast) * Math.Sin(dDrehWinkel) + (PAlt.dNorth - dOffsetNorth) * Math.Cos(dDrehWinkel);
        }
        #endregion

        #region Transform_SH_To_AD
        public static void Transform_SH_To_AD(double dValueS, double dValueH, double dDrehWinkel, double dDeltaAchseHoch, ref double dValueA, ref double dValueD)
        {
            //transformiert im Planquellsystem-System nach Plan_Zielsystem.

            //dValueS, dValueH Ausgangsspeicher (alte Wert Hochwert)
            //dDrehWinkel      Positiv: drehen nach rechts,  Negativ drehen nach links, im Bogenmaß
            //dDeltaAchseHoch     Korrektion des lotrechten Versatzes der Schwenkachse Grund und Hz-Kreisebene
            //dValueA, dValueD  Ziel-Speicher

            dValueA = 0;
            dValueD = 0;
            // Example with dDrehWinkel = PI/2 and no axis offset: S = 1, H = 0 gives A = 0 and D =
            // −1.
            dValueH = dValueH - dDeltaAchseHoch;
            dValueA = dValueS * Math.Cos(dDrehWinkel) + dValueH * Math.Sin(dDrehWinkel);
            dValueD = ((-1) * dValueS * Math.Sin(dDrehWinkel)) + dValueH * Math.Cos(dDrehWinkel);
        }
        #endregion

        #region Rotate
        /// <summary>
        /// Scales the offset from the centre first, then rotates it so that a bearing grows by
        /// dRot. With dRot = PI/2 a point due East of the centre moves due South at the same
        /// distance.
        /// </summary>
        public static void Rotate(double dEast, double dNorth, double dEast0, double dNorth0, double dRot, double dScale, ref double dEastRot, ref double dNorthRot)
        {
            double deltaEast = (dEast - dEast0) * dScale;
            double deltaNorth = (dNorth - dNorth0) * dScale;
            dEastRot = dEast0 + (deltaEast * Math.Cos(dRot) + deltaNorth * Math.Sin(dRot));
            dNorthRot = dNorth0 - (deltaEast * Math.Sin(dRot) - deltaNorth * Math.Cos(dRot));
        }
        #endregion

        #region Translation
        /// <summary>
        /// Adds all three components of the offset, height included, to P in place.
        /// </summary>
        public static void Translation(CCommon.Coo3D POffset, ref CCommon.Coo3D P)
        {
            P.dEast = P.dEast + POffset.dEast;
            P.dNorth = P.dNorth + POffset.dNorth;
            P.dHeight = P.dHeight + POffset.dHeight;
        }
        #endregion

        #region anpassungwinkel
        /// <summary>
        /// Adds or subtracts 400 gon once: −10 becomes 390 and 410 becomes 10. Exactly 400 is
        /// returned unchanged.
        /// </summary>
        public static double AnpassungWinkelGon(double dAngle)
        {
            //Bringt einen gegebenen Winkel (in gon) auf den Bereich 0..400gon
            if (dAngle > 400)
            {
                dAngle -= 400;
            }
            else if (dAngle < 0)
            {
                dAngle += 400;
            }
            return dAngle;
        }
        #endregion

        #region AnpassungWinkel
        /// <summary>
        /// Bringt einen gegebenen Winkel (im Bogenmaß) auf den Bereich [0, 2Pi]
        /// </summary>
        public static double AnpassungWinkel(double dWinkel)
        {

            // Repeated full turns handle any magnitude: −1 becomes 5.283, and 7 becomes 0.717 in
            // the next loop.
            while (dWinkel < 0)
            {
                dWinkel += 2 * Math.PI;
            }
            // Values at 2·PI, or within 1e-10 below it, are reduced as well, so 2·PI itself
            // becomes 0.
            while ((2 * Math.PI - dWinkel) < 1e-10)
            {
                dWinkel -= 2 * Math.PI;
            }
            return dWinkel;
        }
        #endregion

        #region riwi
        /// <summary>
        /// Bearing from P1 to P2, measured from North toward East, in [0, 2·PI). Coincident points
        /// return 0, and any exception also yields 0.
        /// </summary>
        public static double Riwi(CCommon.Coo3D P1, CCommon.Coo3D P2)
        {
            double _returnMethod = 0;
            double dy;
            double dx;
            double dRiwi;

            dRiwi = 0;
            try
            {
                dy = P2.dEast - P1.dEast;
                dx = P2.dNorth - P1.dNorth;
                if (Math.Abs(Math.Sqrt(dy * dy + dx * dx)) <= FASTNULL) //Punkt selbst: undefiniert!
                {
                    dRiwi = 0;
                }
                else if (Math.Abs(dx) <= FASTNULL && dy > 0) //90°
                {
                    dRiwi = Math.PI / 2;
                }
                else if (Math.Abs(dx) <= FASTNULL && dy < 0) //270°
                {
                    dRiwi = 3 * Math.PI / 2;
                }
                else //dx != 0!
                {
                    // Atan gives (−PI/2, PI/2); quadrant fixes follow. Example dy = −1, dx = −1:
                    // atan(1) = PI/4, plus PI gives 5·PI/4.
                    dRiwi = Math.Atan(dy / dx);
                    if (dx > 0 && dy < 0)
                    {
                        dRiwi += 2 * Math.PI;
                    }
                    if (dx < 0) //2. und 3. Quadrant
                    {
                        dRiwi += Math.PI;
                    }
                }
            }
            catch
            {
                dRiwi = 0;
            }
            _returnMethod = dRiwi;
            return _returnMethod;
        }
        #endregion

        #region riwi2
        /// <summary>
        /// Überladung (eq. riwi, aber man muß keine Coo3D anlegen)
        /// </summary>
        public static double Riwi2(double dY1, double dX1, double dY2, double dX2)
        {
            CCommon.Coo3D P1 = new CCommon.Coo3D();
            CCommon.Coo3D P2 = new CCommon.Coo3D();

            P1.dEast = dY1;
            P1.dNorth = dX1;
            P1.dHeight = 0;
            P2.dEast = dY2;
            P2.dNorth = dX2;
            P2.dHeight = 0;

            return Riwi(P1, P2);
        }
        #endregion Riwi2

        #region riwi2pkt
        /// <summary>
        /// Überladung (eq. riwi, aber man muß keine Koordinaten eintragen. Nur Abstand und Richtung)
        /// </summary>
        public static double Riwi2Pkt(double eDeltaY, double eDeltaX, ref double eRiwi, ref double eStrecke)
        {
            // Same bearing rules as Riwi, but on coordinate differences with a tolerance of 1e-7.
            // The distance is returned through eStrecke, and the bearing both through eRiwi and as
            // the return value.
            eStrecke = Math.Sqrt(eDeltaY * eDeltaY + eDeltaX * eDeltaX);
            if (Math.Abs(eStrecke) <= 0.0000001)			//Punkt selbst: undefiniert!
            {
                eRiwi = 0;
                return eRiwi;
            }
            else if (Math.Abs(eDeltaX) <= 0.0000001 & eDeltaY > 0)	//90°
            {
                eRiwi = (Math.PI / 2);
                return eRiwi;
            }
            else if (Math.Abs(eDeltaX) <= 0.0000001 & eDeltaY < 0)	//270°
            {
                eRiwi = (3 * Math.PI / 2);
                return eRiwi;
            }
            else                            //dX != 0!
            {
                eRiwi = Math.Atan(eDeltaY / eDeltaX);
                if ((eDeltaX > 0 & eDeltaY < 0))
                    eRiwi = eRiwi + 2 * Math.PI;
                if (eDeltaX < 0)			//2. und 3. Quadrant
                    eRiwi = eRiwi + Math.PI;
                return eRiwi;
            }
        }
        #endregion Riwi2pkt

        #region vangle
        /// <summary>
        /// Zenith angle from p1 raised by i to p2 raised by t; Math.Acos yields a value in [0, PI],
        /// so a level sight gives PI/2.
        /// </summary>
        public static double Vertikalwinkel(CCommon.Coo3D p1, double i, CCommon.Coo3D p2, double t)
        {
            CCommon.Coo3D P1 = new CCommon.Coo3D();
            CCommon.Coo3D P2 = new CCommon.Coo3D();
            P1.dEast = p1.dEast;
            P1.dNorth = p1.dNorth;
            P1.dHeight = p1.dHeight;
            P1.dHeight += i;
            P2.dEast = p2.dEast;
            P2.dNorth = p2.dNorth;
            P2.dHeight = p2.dHeight;
            P2.dHeight = P2.dHeight + t;
            double dh = (P2.dHeight - P1.dHeight);
            // Points on the same vertical: a target above or level returns 0, a target below
            // returns 2·PI.
            if (CCalc.Abstand2D(p1, p2) <= FASTNULL)
            {
                if (dh >= 0)
                    return 0;
                else
                    return 2 * Math.PI;
            }
            // The height difference and the 3D distance both include i and t.
            return Math.Acos(dh / Abstand3D(P1, P2));
        }
        #endregion

        #region distanz
        /// <summary>
        /// Horizontal distance from East and North only; heights are ignored.
        /// </summary>
        public static double Abstand2D(CCommon.Coo3D P1, CCommon.Coo3D P2)
        {
            double dxwaagr;
            double dywaagr;
            double dAbst;

            dAbst = 0;
            try
            {
                dxwaagr = P2.dEast - P1.dEast;
                dywaagr = P2.dNorth - P1.dNorth;
                dAbst = Math.Sqrt(dxwaagr * dxwaagr + dywaagr * dywaagr);
            }
            catch
            {
                dAbst = 0;
            }
            return dAbst;
        }
        #region abstand3d
        /// <summary>
        /// Spatial distance over East, North and height.
        /// </summary>
        public static double Abstand3D(CCommon.Coo3D P1, CCommon.Coo3D P2)
        {
            double dxwaagr;
            double dywaagr;
            double dzwaagr;
            double dAbst3D;

            dAbst3D = 0;
            dzwaagr = 0;
            try
            {
                dxwaagr = P2.dEast - P1.dEast;
                dywaagr = P2.dNorth - P1.dNorth;
                dzwaagr = P2.dHeight - P1.dHeight;
                dAbst3D = Math.Sqrt(dxwaagr * dxwaagr + dywaagr * dywaagr + dzwaagr * dzwaagr);
            }
            catch
            {
                dAbst3D = 0;
            }
            return dAbst3D;
        }
        #endregion
        #endregion

        #region polaranhaengen
        /// <summary>
        /// Polaranhaengen
        /// P = P1 + S( T ) im 2D
        /// </summary>
        /// <returns>RET_OK</returns>
        public static RETURNCODE polarAnhaengen2D(CCommon.Coo3D P1, double dT, double dS, ref CCommon.Coo3D P)
        {
            // Height is copied unchanged. Example: T = PI/2 and S = 10 move the point 10 East.
            P.dEast = P1.dEast + dS * Math.Sin(dT);
            P.dNorth = P1.dNorth + dS * Math.Cos(dT);
            P.dHeight = P1.dHeight;
            return RETURNCODE.OK;
        }

        public static RETURNCODE polarAnhaengen2D(double dEast, double dNorth, double dT, double dS,ref double dResEast, ref double dResNorth)
        {

            // Same attachment as the Coo3D overload but on plain coordinates, with no height.
            dResEast = dEast + dS * Math.Sin(dT);
            dResNorth = dNorth + dS * Math.Cos(dT);
            return RETURNCODE.OK;
        }

        /// <summary>
        /// polaranhaengen3D
        /// P = P1 + S( T , V , IH ) im 3D
        /// </summary>
        /// <returns>RET_OK</returns>
        public static RETURNCODE polarAnhaengen3D(CCommon.Coo3D P1, double dT, double dS, double dV,
                                               double dIh, double dTh, ref CCommon.Coo3D P)
        {
            // Hu = Horizontal-Winkel zum Neupunkt    Vu = Vertikalwinkel zum N, R = Refraktion
            // Ziel: 1-Hu      2-Vu      S = Strecke, AP,NZ
            // Aufgabe: Höhenbestimmung eines Zielpunktes

            double k = 0;

            // The refraction coefficient is fixed at 0 in this overload, so only earth curvature
            // enters.
            double dAbgel;

            dAbgel = double.NaN;
            double Dy = Math.Sin(dV) * dS;
            double Cy = (1 - k / 2) / ErRad;
            double Ex = Math.Cos(dV) * dS;
            double Dx = (1 - k) / (2 * ErRad);
            // Horizontal distance reduced by the height difference over the earth radius: Dy =
            // 1000 and Ex = 50 give a reduction of about 0.0078.
            dAbgel = Dy - (Cy) * (Ex) * Dy;
            // Height difference plus curvature on the unreduced horizontal distance: Dy = 1000
            // adds about 0.078.
            double Wx = Ex + (Dx) * Math.Pow(Dy, 2);

            P.dEast = P1.dEast + dAbgel * Math.Sin(dT);
            P.dNorth = P1.dNorth + dAbgel * Math.Cos(dT);
            // The result is the ground height of the target: + instrument height − target height.
            P.dHeight = P1.dHeight + Wx + dIh - dTh;

            return RETURNCODE.OK;
        }

        public static RETURNCODE polarAnhaengen3D(CCommon.Coo3D P1, double dT, double dS, double dV,
                                               double dIh, double dTh, double k , ref CCommon.Coo3D P)
        {
            // Hu = Horizontal-Winkel zum Neupunkt    Vu = Vertikalwinkel zum N, R = Refraktion
            // Ziel: 1-Hu      2-Vu      S = Strecke, AP,NZ
            // Aufgabe: Höhenbestimmung eines Zielpunktes
            // Lösung mit Refraktionskoeffizient

            double dAbgel;

            dAbgel = double.NaN;
            double Dy = Math.Sin(dV) * dS;
            double Cy = (1 - k / 2) / ErRad;
            double Ex = Math.Cos(dV) * dS;
            dAbgel = Dy - (Cy) * (Ex) * Dy;
            // Curvature and refraction together from the reduced horizontal distance: with k =
            // 0.13 at 1000 m this term is 0.87 · 0.078 ≈ 0.068.
            double dWx = (1-k)*Math.Pow(dAbgel,2)/(2*ErRad);

            P.dEast = P1.dEast + dAbgel * Math.Sin(dT);
            P.dNorth = P1.dNorth + dAbgel * Math.Cos(dT);
            P.dHeight = P1.dHeight + dS * Math.Cos(dV) + dWx + dIh - dTh;
            
            return RETURNCODE.OK;
        }

        /// <summary>
        /// Zenith angle that would produce the known height of P from station P1, after removing
        /// curvature/refraction and the instrument and target heights. The curvature term uses the
        /// slope distance dS. If the ratio leaves [−1, 1], Math.Acos returns NaN.
        /// </summary>
        public static double GetVAngleFromGivenPoints(CCommon.Coo3D P1, double dS, double dIh, double dTh, double k, CCommon.Coo3D P)
        {
            double dHoehenDifferenz = P1.dHeight - P.dHeight;
            double ast = Math.Sqrt(Math.Abs(Math.Pow(dS, 2) - Math.Pow(dHoehenDifferenz, 2)));
            double dEarthCurvature = (1 - k) * Math.Pow(dS, 2) / (2 * ErRad);
            double WZ = Math.Acos((P.dHeight - P1.dHeight - dEarthCurvature - dIh + dTh) / dS);

            return WZ;
        }

        /// <summary>
        /// As the first 3D overload, but the slope distance is multiplied by Scale before anything
        /// else, so the scale reaches both the horizontal and the vertical part.
        /// </summary>
        public static RETURNCODE polarAnhaengen3D(CCommon.Coo3D P1, double dT, double dS, double dV,
                                               double dIh, double dTh, ref CCommon.Coo3D P, double Scale)
        {
            double k = 0;
            double dAbgel;
            dAbgel = double.NaN;
            dS = dS * Scale;
            double Dy = Math.Sin(dV) * dS;
            double Cy = (1 - k / 2) / ErRad;
            double Ex = Math.Cos(dV) * dS;
            double Dx = (1 - k) / (2 * ErRad);
            dAbgel = Dy - (Cy) * (Ex) * Dy;
            double dWx = Ex + (Dx) * Math.Pow(Dy, 2);
            P.dEast = P1.dEast + dAbgel * Math.Sin(dT);
            P.dNorth = P1.dNorth + dAbgel * Math.Cos(dT);
            P.dHeight = P1.dHeight + dWx + dIh - dTh;
            return RETURNCODE.OK;
        }

        /// <summary>
        /// ScaleHD multiplies only the reduced horizontal distance; the height is still computed
        /// from the slope distance scaled by Scale alone.
        /// </summary>
        public static RETURNCODE polarAnhaengen3D(double ScaleHD, CCommon.Coo3D P1, double dT, double dS, double dV,
                                               double dIh, double dTh, ref CCommon.Coo3D P, double Scale)
        {
            double k = 0;
            double dAbgel;
            dAbgel = double.NaN;
            dS = dS * Scale;
            double Dy = Math.Sin(dV) * dS;
            double Cy = (1 - k / 2) / ErRad;
            double Ex = Math.Cos(dV) * dS;
            double Dx = (1 - k) / (2 * ErRad);
            dAbgel = (Dy - (Cy) * (Ex) * Dy) * ScaleHD;
            double dWx = Ex + (Dx) * Math.Pow(Dy, 2);
            P.dEast = P1.dEast + dAbgel * Math.Sin(dT);
            P.dNorth = P1.dNorth + dAbgel * Math.Cos(dT);
            P.dHeight = P1.dHeight + dWx + dIh - dTh;
            return RETURNCODE.OK;
        }

        /// <summary>
        /// Slope distance scaled first, then the same refraction formulas as the k overload without
        /// scale.
        /// </summary>
        public static RETURNCODE polarAnhaengen3D(CCommon.Coo3D P1, double dT, double dS, double dV,
                                               double dIh, double dTh, ref CCommon.Coo3D P, double Scale, double k)
        {
            double dAbgel;

            dAbgel = double.NaN;
            dS = dS * Scale;

            double Dy = Math.Sin(dV) * dS;
            double Cy = (1 - k / 2) / ErRad;
            double Ex = Math.Cos(dV) * dS;
            dAbgel = Dy - (Cy) * (Ex) * Dy;
            double dWx = (1 - k) * Math.Pow(dAbgel, 2) / (2 * ErRad);

            P.dEast = P1.dEast + dAbgel * Math.Sin(dT);
            P.dNorth = P1.dNorth + dAbgel * Math.Cos(dT);
            P.dHeight = P1.dHeight + dS*Math.Cos(dV) + dWx + dIh - dTh;

            return RETURNCODE.OK;
        }

        /// <summary>
        /// Plain trigonometric attachment without earth curvature or refraction; ScaleHD scales
        /// only the horizontal part.
        /// </summary>
        public static RETURNCODE polarAnhaengen3D_ohneErdkruemmung(double ScaleHD, CCommon.Coo3D P1, double dT, double dS, double dV,
                                                                double dIh, double dTh, ref CCommon.Coo3D P, double Scale)
        {
            double dAbgel;
            double dHoehe;

            dAbgel = double.NaN;
            dHoehe = double.NaN;

            dS = dS * Scale;

            dAbgel = Math.Sin(dV) * dS;
            dHoehe = Math.Cos(dV) * dS;
            dAbgel = dAbgel * ScaleHD;

            P.dEast = P1.dEast + dAbgel * Math.Sin(dT);
            P.dNorth = P1.dNorth + dAbgel * Math.Cos(dT);
            P.dHeight = P1.dHeight + dHoehe + dIh - dTh;

            return RETURNCODE.OK;
        }

        public static RETURNCODE polarAnhaengen3D(CCommon.Coo3D P1, double dT, double dS, double dV,
                                               double dIh, double dTh, ref CCommon.Coo3D P, double ScaleSD, double ScaleHD, double k)
        {
            P.dEast = P1.dEast + dS * Math.Sin(dT);
            P.dNorth = P1.dNorth + dS * Math.Cos(dT);
            P.dHeight = P1.dHeight;

            double dAbgel;

            dAbgel = double.NaN;
            // Only the scaled slope distance is used from here on; the horizontal part
            // additionally gets ScaleHD, and k enters both the reduction and the curvature term.
            dS *= ScaleSD;

            double dY = Math.Sin(dV) * dS;
            double dCy = (1 - k / 2) / ErRad;
            double dx = Math.Cos(dV) * dS;
            double dCx = (1 - k) / (2 * ErRad);
            dAbgel = (dY - (dCy) * (dx) * dY) * ScaleHD;
            double dWx = dx + (dCx) * Math.Pow(dY, 2);

            P.dEast = P1.dEast + dAbgel * Math.Sin(dT);
            P.dNorth = P1.dNorth + dAbgel * Math.Cos(dT);
            P.dHeight = P1.dHeight + dWx + dIh - dTh;

            return RETURNCODE.OK;
        }
        #endregion

        #region lotnach2d
        /// <summary>
        /// Foot of the perpendicular from PS onto the line through PG with bearing dT. PP is
        /// written in every case, and ABORT only means that the foot lies behind PG.
        /// </summary>
        public static RETURNCODE lotNach2D(CCommon.Coo3D PG, double dT, CCommon.Coo3D PS, ref CCommon.Coo3D PP)
        {
            //Berechnung der Koordinaten eines Punktes auf einer Linie exakt
            //am Lot nach 2D

            double dR;//Rechtswert-Festpunkt
            // Signed distance along the line: distance times the cosine of the angle between the
            // line and PG→PS. Example: PG at the origin, dT = 0, PS at (E 3, N 4) gives 5 · 0.8 =
            // 4 and the foot (0, 4).
            dR = Berechnung.CCalc.Abstand2D(PG, PS) * Math.Cos(CCalc.Riwi(PG, PS) - dT);

            CCalc.polarAnhaengen2D(PG, dT, dR, ref PP);
            if (dR < 0)
                return RETURNCODE.ABORT;
            else
                return RETURNCODE.OK;
            
        }
        #endregion
        #region lotnach3d
        /// <summary>
        /// Foot point on the spatial line p1→p2 from the law of cosines. OK is returned only when
        /// the foot lies between p1 and p2, tested by the distance sum p1→p→p2 against p1→p2
        /// through CCommon.isNull.
        /// </summary>
        public static RETURNCODE lotNach3D(CCommon.Coo3D p1, CCommon.Coo3D p2, CCommon.Coo3D pS, CCommon.Coo3D p)
        {
            //Berchnung der Lotfußpunktes eines Punktes auf einer Linie am Lot nach 3D
            //Mathematische Quelle:
            //S. Thaler "Mathematik in der Landesvermessung I" 1992 S. 350

            double a;//Streckenlänge
            double b;//Streckenlänge
            double c;//Streckenlänge
            double d;//Streckenlänge
            double e;//Riwi
            double SL;//Standlinie

            a = Abstand3D(p2, pS);
            b = Abstand3D(p1, p2);
            c = Abstand3D(p1, pS);
            // Signed projection length of p1→pS onto p1→p2. Example: p1 (0,0,0), p2 (0,10,0), pS
            // (3,4,0) give a² = 45, b = 10, c² = 25, so d = (100 + 25 − 45)/20 = 4.
            d = (b * b + c * c - a * a) / (2 * b);
            // Zenith angle of the line itself, so d·sin(e) is the horizontal and d·cos(e) the
            // vertical share of d.
            e = Math.Acos((p2.dHeight - p1.dHeight) / b);
            while (e < 0)
                e = e + 2 * Math.PI;
            
            SL = d * Math.Sin(e);
            polarAnhaengen2D(p1, Riwi(p1, p2), SL, ref p);

            p.dHeight = p1.dHeight + (d * Math.Cos(e));
            if (CCommon.isNull(Abstand3D(p1, p) + Abstand3D(p, p2) - Abstand3D(p1, p2)))
                return RETURNCODE.OK;
            else
                return RETURNCODE.ABORT;
        }

        /// <summary>
        /// Same projection as lotNach3D, but it returns the horizontal share d·sin(e) of the
        /// distance from p1 to the foot point. It also positions p through the curvature-applying
        /// polarAnhaengen3D overload with zero instrument and target heights.
        /// </summary>
        public static double lotNach3D_GetDistToFPkt(CCommon.Coo3D p1, CCommon.Coo3D p2, CCommon.Coo3D pS, CCommon.Coo3D p)
        {
            //Berchnung der Lotfußpunktes eines Punktes auf einer Linie am Lot nach 3D
            //Mathematische Quelle:
            //S. Thaler "Mathematik in der Landesvermessung I" 1992 S. 350
            //ist eine änderung von lotnach3d, hier wird allerdings der Abstand zum
            //Fußpunkt direkt zurückgeliefert.

            double a;//Streckenlänge
            double b;//Streckenlänge
            double c;//Streckenlänge
            double d;//Streckenlänge
            double e;//Riwi
            double ret;//ret-Wert

            a = Abstand3D(p2, pS);
            b = Abstand3D(p1, p2);
            c = Abstand3D(p1, pS);
            d = (b * b + c * c - a * a) / (2 * b);
            e = Math.Acos((p2.dHeight - p1.dHeight) / b);
            while (e < 0)
                e = e + 2 * Math.PI;
            ret = d * Math.Sin(e);
            polarAnhaengen3D(p1, Riwi(p1,p2), d, Vertikalwinkel(p1,0,p2,0), 0, 0, ref p);
            return ret;
        }
        #endregion

        #region diffpunktgerade
        /// <summary>
        /// Splits PG→PS into an across-line part dY (positive to the right of the bearing) and an
        /// along-line part dX. With PG at the origin, dT = 0 and PS at (E 3, N 4), the result is dY
        /// = 3 and dX = 4.
        /// </summary>
        public static void diffPunktGerade2D(CCommon.Coo3D PG, double dT, CCommon.Coo3D PS, ref double dY, ref double dX)
        {
            double dWinkel = 0;

            //Berchnung von y und x Abweichungen eines Punktes auf der Linie von einem
            //Messpunkt außerhalb der Linie
            dWinkel = AnpassungWinkel(Riwi(PG, PS) - dT);
            double dDist = Abstand2D(PG, PS);
            dY = dDist * Math.Sin(dWinkel);
            dX = dDist * Math.Cos(dWinkel);
        }

        #endregion

        #region geradegerade
        public static RETURNCODE geradeGerade(CCommon.Coo3D p1s, double t1, double a1, CCommon.Coo3D p2s, double t2, double a2, CCommon.Coo3D p)
        {
            //nach lehmann S.71 Tabelle1 2.Fall
            CCommon.Coo3D p1st = new CCommon.Coo3D();
            CCommon.Coo3D p2st = new CCommon.Coo3D();
            CCommon.Coo3D.punktSet2(CCommon.p000, ref p);
            // berechnung der versch. Punkte

            if (CCommon.runden(t1) == CCommon.runden(t2))
            {
                return RETURNCODE.ABORT;
            }
            // Each base point is moved perpendicular to its line, to the right for a positive
            // offset.
            polarAnhaengen2D(p1s, t1 + Math.PI / 2, a1, ref p1st);	//Neupunkte
            polarAnhaengen2D(p2s, t2 + Math.PI / 2, a2, ref p2st);	//Neupunkte

            t1 = AnpassungWinkel(t1);
            t2 = AnpassungWinkel(t2);

            // tan(t) is infinite for East/West bearings, so such bearings are nudged slightly; the
            // two lines are nudged in opposite directions.
            if (Math.Abs(t1 - (Math.PI / 2)) < 0.000000001 || Math.Abs(t1 - 3 * Math.PI / 2) < 0.000000001)
            {
                t1 += 0.000000001;
            }
            if (Math.Abs(t2 - (Math.PI / 2)) < 0.000000001 || Math.Abs(t2 - 3 * Math.PI / 2) < 0.000000001)
            {
                t2 -= 0.0000000005;//nicht kleiner machen, verursacht doppelt gemoppelt
            }

            p.dNorth = p1st.dNorth + (p2st.dEast - p1st.dEast - Math.Tan(t2) * (p2st.dNorth - p1st.dNorth)) / (Math.Tan(t1) - Math.Tan(t2));
            p.dEast = p1st.dEast + (p.dNorth - p1st.dNorth) * Math.Tan(t1);

            return RETURNCODE.OK;
        }
        #endregion

        #region Kreisgerade
        /// <summary>
        /// Intersections of the line from pG with bearing t and the circle around pM with the given
        /// radius; p1 ends up as the intersection nearer to pG. Example: pG at the origin, t = 0,
        /// centre (0, 10), radius 3 give intersections 7 and 13 along the line.
        /// </summary>
        public static RETURNCODE kreisGerade(CCommon.Coo3D pG, double t, CCommon.Coo3D pM, double radius, CCommon.Coo3D p1, CCommon.Coo3D p2)
        {
            //Austrittspunkt ist der Punkt, zu dem die Linie den gegebenen Radius der Linie durchstößt

            double dx = pM.dEast - pG.dEast;
            double dy = pM.dNorth - pG.dNorth;

            // height is the perpendicular offset of the centre from the line, width the distance
            // along the line to its foot.
            double height = (dy * Math.Sin(t)) - (dx * Math.Cos(t));
            double width = (dy * Math.Cos(t)) + (dx * Math.Sin(t));

            // Negative means the line misses the circle (ABORT); zero means a tangent, with both
            // points equal.
            double ai = radius * radius - height * height;

            if (ai < 0)
            {
                return RETURNCODE.ABORT;
            }
            ai = Math.Sqrt(ai);
            polarAnhaengen2D(pG, t, width - ai, ref p1);
            polarAnhaengen2D(pG, t, width + ai, ref p2);

            if (CCalc.Abstand2D(pG, p1) > CCalc.Abstand2D(pG, p2))
            {
                CCommon.Coo3D.punktSwap(p1, p2);
            }

            return RETURNCODE.OK;
        }
        #endregion

        #region runden
        /// <summary>
        /// Rounds to 'stellen' decimal places, half away from zero, by working on the absolute
        /// value: 1.25 with 1 place gives floor(0.5 + 12.5) = 13, so 1.3, and −1.25 gives −1.3.
        /// </summary>
        public static double runden(double zahl, int stellen)
        {
            double wert = 0;
            double dFaktor = 0;
            bool lNegativ = false;

            if (zahl < 0)
            {
                lNegativ = true;
                zahl *= -1;
            }
            wert = Math.Floor(0.5 + zahl * Math.Pow(10, stellen));
            dFaktor = Math.Pow(10, stellen);
			// Guards the divisor when a large negative number of places makes the factor underflow
			// toward zero.
			if (Math.Abs(dFaktor) < 1e-10)
			{
				dFaktor = 1e-10;
			}
            wert = wert / dFaktor;
            if (lNegativ)
                wert *= -1;
            return wert;
        }

        /// <summary>
        /// Ten decimal places; CCommon.runden is a separate method.
        /// </summary>
        public static double runden(double zahl)
        {
            return runden(zahl, 10);
        }
        #endregion

        #region error
        /// <summary>
        /// Writes the text to the console.
        /// </summary>
        public static void error(string h)
        {
            System.Console.WriteLine(h);
        }
        #endregion

        #region AngleConversions
        /// <summary>
        /// 200 gon correspond to PI radians, so 100 gon gives PI/2.
        /// </summary>
        public static double AngleGradToRad(double Angle) { return Angle * (Math.PI / 200); }
        public static double AngleDegToRad(double Angle) { return Angle * (Math.PI / 180); }
        public static double AngleRadToGrad(double Angle) { return Angle * 200 / Math.PI; }
        public static double AngleRadToDeg(double Angle) { return Angle * 180 / Math.PI; }
        #endregion

        #region Bodenausgleich_mit_Scale
        /// <summary>
        /// Signed lateral offset of ProofPoint from the line start→end, positive to the right when
        /// looking from start to end. For a line from (0,0) to (0,10) and the point (E 3, N 4) the
        /// result is 3. A zero-length line divides by zero and yields NaN.
        /// </summary>
        public static double RechneSeitlAbstAufLinie(CCommon.Coo3D PointLineStart, CCommon.Coo3D PointLineEnd, CCommon.Coo3D ProofPoint)
        {
            double East1 = ProofPoint.dEast;
            double East2 = PointLineStart.dEast;
            double North1 = ProofPoint.dNorth;
            double North2 = PointLineStart.dNorth;
            double StationLength = Abstand2D(PointLineStart, PointLineEnd);

            double CosBeta = (PointLineEnd.dEast - PointLineStart.dEast) / StationLength;
            double SinBeta = (PointLineEnd.dNorth - PointLineStart.dNorth) / StationLength;

            // For a line of non-zero length the denominator is 1, since both factors are
            // unit-vector components.
            double SeitlAb = (SinBeta * (East1 - East2) - CosBeta * (North1 - North2)) / (Math.Pow(CosBeta, 2) + Math.Pow(SinBeta, 2));
            return SeitlAb;
        }
        /// <summary>
        /// Distance along the line from its start to the foot of ProofPoint; with the same example
        /// line and point the result is 4.
        /// </summary>
        public static double RechneStationAufLinie(CCommon.Coo3D PointLineStart, CCommon.Coo3D PointLineEnd, CCommon.Coo3D ProofPoint)
        {
            double East1 = ProofPoint.dEast;
            double East2 = PointLineStart.dEast;
            double North1 = ProofPoint.dNorth;
            double North2 = PointLineStart.dNorth;
            double Strecke = Abstand2D(PointLineStart, PointLineEnd);

            double SinBeta = (PointLineEnd.dEast - PointLineStart.dEast) / Strecke;
            double CosBeta = (PointLineEnd.dNorth - PointLineStart.dNorth) / Strecke;

            double Station = (CosBeta * (North1 - North2) + SinBeta * (East1 - East2))
                              / (Math.Pow(CosBeta, 2) + Math.Pow(SinBeta, 2));
            return Station;
        }
        /// <summary>
        /// Height of ProofPoint relative to the straight-line height profile between start and end.
        /// Example: heights 100 and 102 over 10 m, station 4, give 100.8, so a point at 101 returns
        /// 0.2. Any NaN height returns NaN.
        /// </summary>
        public static double RechneHoeheAufLinie(CCommon.Coo3D StartPoint, CCommon.Coo3D EndPoint, CCommon.Coo3D ProofPoint)
        {
            if (double.IsNaN(StartPoint.dHeight) || double.IsNaN(EndPoint.dHeight) || double.IsNaN(ProofPoint.dHeight))
                return double.NaN;

            double dHoehenDiff = 0.0;
            double dHoehenAssumed = 0.0;
            double dGrenz = 0.0;
            double dSt = 0.0;
            dGrenz = Abstand2D(StartPoint, EndPoint);
            dSt = RechneStationAufLinie(StartPoint, EndPoint, ProofPoint);
            // A line no longer than 0.0001 uses the start height for the profile, which keeps the
            // division out.
            if (dGrenz > 0.0001)
                dHoehenAssumed = StartPoint.dHeight + (EndPoint.dHeight - StartPoint.dHeight) * dSt / dGrenz;
            else
                dHoehenAssumed = StartPoint.dHeight;

            dHoehenDiff = ProofPoint.dHeight - dHoehenAssumed;
            return dHoehenDiff;
        }

        #endregion

        #region Zeichnen

        #region RotationPunkt
        /// <summary>
        /// Rotation of (dY, dX) about the centre; the centre is subtracted and added back. With
        /// dDrehwinkel = PI/2, a point one unit in +Y from the centre moves one unit in −X.
        /// </summary>
        public static void RotationPunkt(double dZentrumY, double dZentrumX, double dDrehwinkel, double dY, double dX, ref double dYNeu, ref double dXNeu)
        {
            //dDrehwinkel soll im Bogenmaße als von der X-Achse ausgehend, positiv nach links drehend eingegeben werden.

            dYNeu = (dY - dZentrumY) * Math.Cos(-dDrehwinkel) - (((dX - dZentrumX) * Math.Sin(-dDrehwinkel)) - dZentrumY);
            dXNeu = (dY - dZentrumY) * Math.Sin(-dDrehwinkel) + (((dX - dZentrumX) * Math.Cos(-dDrehwinkel)) + dZentrumX);
        }
        #endregion

        #region HalfSine1
        /// <summary>
        /// Prepares a half-sine transition between the start (SS, NS, ES) and the end (SE, NE, EE)
        /// given as station, North and East. It computes the curve factors and the start azimuth
        /// that makes the computed curve end on the chord toward the real end point.
        /// </summary>
        public static void HalfSine1(double SS, double NS, double ES, double SE, double NE, double EE,
                                    double R, ref double ARC_VAL, ref double AA, ref double BB, ref double AZIS)
        {
            double DN = double.NaN;
            double DE = double.NaN;
            double AZI = double.NaN;
            double NX = double.NaN;
            double EX = double.NaN;
            double AZIX = double.NaN;

            POL(NE - NS, EE - ES, ref DN, ref DE, ref AZI);
            ARC_VAL = SE - SS;
            // Half the sine period spans the whole length: length 100 gives AA = PI/100 ≈ 0.0314.
            // R = 500 gives BB = 0.001.
            AA = Math.PI / ARC_VAL;
            BB = 0.5 / R;
            // Computes the curve end with start azimuth 0; the chord bearing of this local end
            // point is then subtracted from the real chord bearing.
            HalfSine2(SE, SS, NS, ES, 0, ARC_VAL, AA, BB, ref NX, ref EX, ref AZIX);
            POL(NX - NS, EX - ES, ref DN, ref DE, ref AZIS);
            AZIS = AnpassungWinkel(AZI) - AnpassungWinkel(AZIS);

        }
        #endregion

        #region HalfSine2
        /// <summary>
        /// Point at station SX on the half-sine curve: along-track and lateral offsets from series
        /// terms, then rotation by the start azimuth AZIS. At SX = SS all terms are 0, so the point
        /// is (NS, ES) and AZI = AZIS.
        /// </summary>
        public static void HalfSine2(double SX, double SS, double NS, double ES, double AZIS, double ARC_VAL, double AA, double BB, ref double NX, ref double EX, ref double AZI)
        {
            double DS;
            double ASCOEF;
            double BSCOEF;
            double DX;
            double DY;
            double HYP = double.NaN;
            double Y = double.NaN;

            NX = double.NaN; EX = double.NaN; AZI = double.NaN;
            double SA;
            double CSAS;
            double AXC;

            // Distance from the curve start; the series terms below all depend on DS·AA.
            DS = SX - SS;
            SA = Math.Sin(DS * AA);
            CSAS = Math.Cos(DS * AA);
            ASCOEF = 1.0 / 12 * Math.Pow(BB, 2) / Math.Pow(AA, 3) * (2 * Math.Pow(AA, 3) * Math.Pow(DS, 3) - 12 *
                     SA + 12 * AA * DS * CSAS - 3 * SA * CSAS + 3 * AA * DS);
            BSCOEF = 1.0 / 72 * (Math.Pow(BB, 3)) / Math.Pow(AA, 4) * (3 * Math.Pow(AA, 4) * Math.Pow(DS, 4) + 36 * Math.Pow(AA, 2) * Math.Pow(DS, 2) * CSAS - 60 *
                      CSAS - 72 * AA * SA - 18 * AA * DS * SA * CSAS + 9 * Math.Pow(DS, 2) * Math.Pow(AA, 2) - 9 * Math.Pow(CSAS, 2) - 4 * Math.Pow(CSAS, 3) + 73);
            AXC = BB / 2 * (Math.Pow(DS, 2) + 2 * (CSAS - 1) / (Math.Pow(AA, 2)));
            DX = DS - ASCOEF;
            DY = AXC - BSCOEF;

            POL(DX, DY, ref HYP, ref Y, ref AZI);
            // Replaces the angle from POL with the tangent azimuth at the point; DS/ARC_VAL·PI
            // equals DS·AA.
            AZI = AZIS + BB * (DS - 1 / AA * Math.Sin(DS / ARC_VAL * Math.PI));
            NX = NS + (HYP * Math.Cos(AZIS + Y));
            EX = ES + (HYP * Math.Sin(AZIS + Y));
        }
        #endregion


        #region RAD
        /// <summary>
        /// Degrees to radians.
        /// </summary>
        internal static double RAD(double ANGLE) { return ANGLE * Math.PI / 180; }
        #endregion

        #region POL
        /// <summary>
        /// North/East differences to distance, to an angle Y in (−PI, PI] measured from North
        /// toward East, and to the same angle in [0, 2·PI). Example DN = −1, DE = −1: Y = −3·PI/4
        /// and AZI = 5·PI/4.
        /// </summary>
        public static void POL(double DN, double DE, ref double HYP, ref double Y, ref double AZI)
        {
            HYP = double.NaN;
            Y = double.NaN;
            AZI = double.NaN;

            HYP = Math.Sqrt(Math.Pow(DN, 2) + Math.Pow(DE, 2));

            if (DN > 0)
                Y = Math.Atan(DE / DN);
            else if (DN < 0)
            {
                if (DE > 0)
                    Y = Math.PI + Math.Atan(DE / DN);
                else if (DE < 0)
                    Y = Math.Atan(DE / DN) - Math.PI;
                else
                    Y = Math.PI;
            }
            else if (DE > 0)
                Y = Math.PI / 2;
            else if (DE < 0)
                Y = -Math.PI / 2;
            else
                Y = 0;
            if (Y < 0)
                AZI = Y + 2 * Math.PI;
            else
                AZI = Y;
        }
        #endregion

        #region KarthNachPolar
        /// <summary>
        /// Rectangular to polar with bearings in [0, 2·PI). Only an exact dX of 0 takes the first
        /// branch, and the origin then gets PI/2. Example: dY = −1, dX = 1 gives atan = −PI/4, then
        /// 7·PI/4.
        /// </summary>
        public static void KarthNachPolar(double dY, double dX, ref double dRiwi, ref double dRadius)
        {
            if (dX == 0)
            {
                if (dY >= 0)
                    dRiwi = Math.PI / 2;
                else
                    dRiwi = 3 * Math.PI / 2;
            }
            else
            {
                dRiwi = Math.Atan(dY / dX);
                if (dX < 0)
                    dRiwi = dRiwi + Math.PI;
                if (dRiwi < 0)
                    dRiwi = dRiwi + 2 * Math.PI;
            }
            dRadius = Math.Sqrt(dY * dY + dX * dX);
        }
        #endregion

        #region PolarNachKarth
        /// <summary>
        /// Inverse of KarthNachPolar: bearing from North toward East, with East from the sine.
        /// </summary>
        public static void PolarNachKarth(double dRiwi, double dRadius, ref double dY, ref double dX)
        {
            dY = dRadius * Math.Sin(dRiwi);
            dX = dRadius * Math.Cos(dRiwi);
        }
        #endregion

        #region testeWinkel
        /// <summary>
        /// Checks whether w lies in the sector from wS turning positively to wE. A sector over
        /// North (wS &gt; wE) is shifted so that wS ≤ 0, and w moves with it only when w ≥ wS.
        /// Example: wS = 5.5, wE = 0.5: w = 6.0 → −0.283 and w = 0.2 are inside, w = 3 is not.
        /// </summary>
        public static RETURNCODE testeWinkel(double wS, double wE, double w)
        {
            //prüft, ob ein durch w beschriebener Winkel innerhalb des Winkelfeldes wS (Winkelstart),wE (Winkelende) liegt
            //im Sinne durch wS und einer positiven Drehung des Horizontalkreises.
            //Adjustieren der Startwinkel
            if (wS > wE)
            {
                if (w >= wS && w < 2 * Math.PI)
                {
                    for (; w > 0; w -= 2 * Math.PI) ;
                }
                for (; wS > 0; wS -= 2 * Math.PI) ;
            }
            // Both bounds are inclusive.
            if (w >= wS && w <= wE)
            {
                return RETURNCODE.OK;
            }
            else
            {
                return RETURNCODE.ABORT;
            }
        }
        #endregion

        #region winkelDiff
        /// <summary>
        /// Difference of two bearings in positive turning sense, in [0, 2·PI): t1 = 6.0 and t2 =
        /// 0.2 give −5.8 + 2·PI ≈ 0.483.
        /// </summary>
        public static double winkelDiff(double t1, double t2)
        {
            //Berechnung der Differenz zweier Fernrichtungen ausgehend von t1
            //Es wird die Differenz im Sinne der positiven Drehung des Hz-Kreises bestimmt.
            double w = t2 - t1;

            for (; w < 0; w += 2 * Math.PI) ;

            for (; w >= 2 * Math.PI; w -= 2 * Math.PI) ;

            return w;
        }

        #endregion

        #region geg_muittel
        /// <summary>
        /// Weighted mean of two values: 10 with weight 1 and 20 with weight 3 give 70/4 = 17.5.
        /// Returns 0 when CCommon.isNull reports the weight sum as zero.
        /// </summary>
        public static double gewichtetesMittel(double w1, double g1, double w2, double g2)
        {
            if (CCommon.isNull(g1 + g2))
                return 0;
            else
                return ((g1 * w1) + (g2 * w2)) / (g1 + g2);
        }
        #endregion



        #endregion
    }
}
