/*
 * Describes a trolley and tribrach pair with Ihu and Iho values, three orientation polynomial
 * coefficients (A, B, C) and the underlying TrolleyTribrach, and yields a Hz correction for a
 * given inclination.
 */
namespace AlneLor.Cylenix.Interfaces {
    /// <summary>
    /// Defines trolley/tribrach pair
    /// </summary>
    public interface ITrolleyTribrach {
        double Ihu {
            get;
            set;
        }
        double Iho {
            get;
            set;
        }

        double OrientationFactorPolynomA {
            get;
            set;
        }

        double OrientationFactorPolynomB {
            get;
            set;
        }

        double OrientationFactorPolynomC {
            get;
            set;
        }

        TrolleyTribrach Tribrach {
            get;
        }

        /// <summary>
        /// How the A, B and C coefficients turn an inclination into the returned correction is left
        /// to each implementation.
        /// </summary>
        double GetHzCorrection(double inclination);
    }
}
