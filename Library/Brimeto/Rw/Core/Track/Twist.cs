/*
 * Computes track twist from cant values at stations. The first two overloads measure the cant
 * change over a twist base ending at point C, after mapping each cant onto C's height reference
 * side; the shorter form passes NaN for the middle point. The obsolete overloads convert cants to
 * inclinations and divide their sine difference by the station distance. CalculateSigned divides
 * the signed cant change between two track infos by their station distance.
 */
using System;
using System.Globalization;
using Brimeto.Rw.Core.Units;

namespace Brimeto.Rw.Core.Track
{
    public static class Twist
    {
        public static double Calculate
            (
                double stationA, double seA, Side heightReferenceA,
                double stationB, double seB, Side heightReferenceB,
                double stationC, double seC, Side heightReferenceC,
                double cantBase, double twistBase
            )
        {
            // f and g are -1 when A or B uses a different height reference side than C; this flips
            // that cant so all three sit on C's side. Math.Sign leaves ±1 unchanged.
            var f = Math.Sign(heightReferenceA == heightReferenceC ? 1 : -1);
            var g = Math.Sign(heightReferenceB == heightReferenceC ? 1 : -1);

            // With B given, the line through A and B is evaluated at twistBase short of C's
            // distance from A, and C's cant is compared against that value.
            if (!double.IsNaN(stationB))
            {
                seA *= f;
                seB *= g;

                var dsA = Math.Abs(stationB - stationA);
                var dsB = Math.Abs(stationC - stationA);
                return seC - (seA + (seB - seA) / dsA * (dsB - twistBase));
            }

            // Without B, the result reduces to (seC - seA) * twistBase / ds. For example, seA 0,
            // seC 0.01, ds 10 and twistBase 3 give 0.01 - 0.007 = 0.003. If A and C share a
            // station, ds is zero and the double division gives a non-finite result.
            seA *= f;

            var ds = Math.Abs(stationC - stationA);
            return seC - (seA + (seC - seA) / ds * (ds - twistBase));
        }

        public static double Calculate
            (
                double stationA, double seA, Side heightReferenceA,
                double stationB, double seB, Side heightReferenceB,
                double cantBase, double twistBase
            )
        {
            // The NaN station for B selects the two-point branch, with this overload's B taking
            // the role of C.
            return Calculate
                (
                    stationA, seA, heightReferenceA,
                    double.NaN, double.NaN, Side.Unknown,
                    stationB, seB, heightReferenceB,
                    cantBase, twistBase
                );
        }

        [Obsolete("S1123 DON'T KNOW WHY?")]
        public static double Calculate(double stationA, Side heightReferenceA, double cantA, double stationB, Side heightReferenceB, double cantB, double cantBase)
        {
            return Calculate(stationB - stationA, heightReferenceA, cantA, heightReferenceB, cantB, cantBase);
        }

        /// <summary>
        /// Unknown sides throw. Each cant becomes an inclination via Asin(cant / cantBase), negated
        /// unless the side is Left; a ratio outside [-1, 1] yields NaN.
        /// </summary>
        [Obsolete("S1123 DON'T KNOW WHY?")]
        public static double Calculate(double deltaStation, Side heightReferenceA, double cantA, Side heightReferenceB, double cantB, double cantBase)
        {
            if (heightReferenceA == Side.Unknown)
                throw new ArgumentException(nameof(heightReferenceA));

            if (heightReferenceB == Side.Unknown)
                throw new ArgumentException(nameof(heightReferenceB));

            var inclinationA = Angle.FromRad(Math.Asin(cantA / cantBase) * (heightReferenceA == Side.Left ? 1 : -1));
            var inclinationB = Angle.FromRad(Math.Asin(cantB / cantBase) * (heightReferenceB == Side.Left ? 1 : -1));
            return Calculate(deltaStation, inclinationA, inclinationB, cantBase);
        }

        [Obsolete("S1123 DON'T KNOW WHY?")]
        public static double Calculate(double stationA, Angle inclinationA, double stationB, Angle inclinationB, double cantBase)
        {
            return Calculate(stationB - stationA, inclinationA, inclinationB, cantBase);
        }

        /// <summary>
        /// Since sin undoes the Asin, this is the absolute cant difference per unit station. For
        /// example, cant 0.1 Left and 0.05 Right with cantBase 1.5 over 10 give |-0.0333 - 0.0667|
        /// * 1.5 / 10 = 0.015.
        /// </summary>
        [Obsolete("S1123 DON'T KNOW WHY?")]
        public static double Calculate(double deltaStation, Angle inclinationA, Angle inclinationB, double cantBase)
        {
            return Math.Abs((Math.Sin(inclinationB.Rad) - Math.Sin(inclinationA.Rad)) * cantBase / deltaStation);
        }

        /// <summary>
        /// Signed twist: next must lie more than 0.001 station units beyond current, otherwise
        /// ArithmeticException is thrown, so a zero or reversed distance never reaches the
        /// division.
        /// </summary>
        public static double CalculateSigned(ITrackInfo current, ITrackInfo next)
        {
            if (current == null)
                throw new ArgumentNullException();

            if (next == null)
                throw new ArgumentNullException();

            var deltaStation = next.InternalStation - current.InternalStation;
            if (deltaStation <= 0.001)
                throw new ArithmeticException(string.Format(CultureInfo.InvariantCulture, "Delta station is: {0:N3}", deltaStation));

            return (next.GetSignedCant() - current.GetSignedCant()) / deltaStation;
        }
    }
}
