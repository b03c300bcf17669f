/*
 * Integrates the sine or cosine of a direction angle over the normalized interval 0 to
 * Station/LaengeWB with Romberg's method: trapezoid sums on 2^k subintervals, refined by
 * Richardson extrapolation. Romberg stores its start values in fields that f reads on each
 * evaluation, so the instance carries the state of the last call. KindOfCalculation selects sine
 * (X) or cosine (Y).
 */
using System;
using static System.Math;
using static System.Convert;
using static IxmeTix.Berechnung.Romberg_WienerBogen;

namespace IxmeTix.Berechnung
{
    /// <summary>
    /// Klasse zur Berechnung eines Wienerbogenchainages mitterls Romberegelung
    /// </summary>
    public class Romberg_WienerBogen
    {
        private Double xi;
        private Double riwiStart;
        private Double kruemmungStart;
        private Double s;
        private Double l;
        /// <summary>
        /// K must hold at least 17 entries; f reads indices 11 to 16 only.
        /// </summary>
        private Double[] K;

        private KindOfCalculationEnumeration kindOfCalculation;

        /// <summary>
        /// "X"=1, "Y"=2
        /// </summary>
        public KindOfCalculationEnumeration KindOfCalculation
        {
            get { return kindOfCalculation; }
            set { kindOfCalculation = value; }
        }

        /// <summary>Konstruktor</summary>
        public Romberg_WienerBogen(Double[] Konstante, KindOfCalculationEnumeration kindOfCalculation)
        {
            K = Konstante;
            this.kindOfCalculation = kindOfCalculation;
        }

        /// <summary>Berechnung</summary>
        public Double Romberg(Double RiwiAnfang, Double KruemmungAnfang, Double Station, Double LaengeWB, Double eps, Int32 MAX)
        {
            
            // An infinite start curvature is replaced by zero before the integration.
            if (double.IsInfinity(KruemmungAnfang)) 
            {
                KruemmungAnfang = 0;
            }
            var iMAX = MAX; riwiStart = RiwiAnfang; kruemmungStart = KruemmungAnfang; s = Station; l = LaengeWB;
            // R is used 1-based: row and column 0 stay unused, hence the size MAX+2.
            Double[,] R = new Double[iMAX + 2, iMAX + 2];
            Int32 n = 1, k = 0, i = 1, j = 1;
            Double A = 0, B = s / l, E = 0;
            R[1, 1] = Trapezregel(n, A, B);
            
            // E starts just above eps so that the loop runs at least once.
            E = 1.1 * eps;
            k = 0;
            while (E > eps && k <= iMAX)
            {
                // No convergence after MAX refinements gives NaN; with MAX 0 this returns NaN
                // right after the first trapezoid.
                if (k == iMAX)
                {
                    return Double.NaN;
                }
                // Each pass doubles the subintervals: k = 3 gives n = 8.
                k = k + 1; n = ToInt32(Pow(2.0, ((Double)(k))));
                R[k + 1, 1] = Trapezregel(n, A, B);
                //hier eine Verfeinerung der Trapezregel mit folgender Extrapolation
                j = 2;
                while (j <= k + 1)
                {
                    i = 2 + k - j;
                    // Richardson step: for j = 2 this is (4 · finer − coarser) / 3, cancelling the
                    // leading error term of the trapezoid rule.
                    R[i, j] = Pow(4.0, ((Double)(j - 1))) * R[i + 1, j - 1] - R[i, j - 1];
                    R[i, j] = R[i, j] / (Pow(4.0, ((Double)(j - 1))) - 1);
                    j = j + 1;
                } // j - Schleife
                // Relative change in percent between the last two extrapolated values, so eps is a
                // percentage. A previous value of 0 gives Infinity or NaN, and NaN ends the loop.
                E = Abs((R[1, k + 1] - R[1, k]) / R[1, k]) * 100;
            } // while
            return R[1, k + 1];
        }

        private Double Trapezregel(Int32 n, Double a, Double b)
        {
            Double summe = 0; Double r = (b - a) / n; Double x = Double.NaN;
            for (Int32 i = 1; i < n; i++)
            {
                x = a + i * r;
                summe += f(x);
            }
            // Composite trapezoid rule: for n = 1 it reduces to (b − a) · (f(a) + f(b)) / 2.
            return (b - a) * (f(a) + 2 * summe + f(b)) / 2 / n;
        }

        private Double f(Double x)
        {
            Double KindResult = Double.NaN;
            Double riwi = Double.NaN;
            xi = x;
            Double bogensegment = x * l;
            // The angle is the start direction plus start curvature times arc length plus xi³
            // times a fifth-degree polynomial in Horner form with K[11] to K[16].
            riwi = riwiStart + kruemmungStart * bogensegment + (K[11] + xi * (K[12] + xi * (K[13] + xi * (K[14] + xi * (K[15] + K[16] * xi))))) * Pow(xi, 3.0);
            // A value outside X and Y leaves the result NaN.
            switch (KindOfCalculation)
            {
                case KindOfCalculationEnumeration.X:
                    KindResult = Sin(riwi);
                    break;
                case KindOfCalculationEnumeration.Y:
                    KindResult = Cos(riwi);
                    break;
            }
            return KindResult;
        }

        /// <summary>
        /// "X"=1, "Y"=2
        /// </summary>
        public enum KindOfCalculationEnumeration
        {
            X = 1,
            Y = 2,
        }
    }
}
