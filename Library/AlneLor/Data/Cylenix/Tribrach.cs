/*
 * Describes tribrach settings as nine abstract properties whose storage is left to subclasses: a
 * tribrach type, an upper height and offset, three position deltas and three orientation
 * polynomial coefficients. Both concrete Init overloads funnel into the single abstract Init, so a
 * subclass implements only that one to support both a shortened setup and copying from another
 * tribrach.
 */
namespace AlneLor.Data.Cylenix
{
    /// <summary>
    /// Represents tribrach devices that are used in the style of surveying network
    /// </summary>
    public abstract class Tribrach
    {
        #region Abstract members

        public abstract double OrientationFactorPolynomA { get; set; }
        public abstract double OrientationFactorPolynomB { get; set; }
        public abstract double OrientationFactorPolynomC { get; set; }
        public abstract double DeltaHeight { get; set; }
        public abstract double DeltaLateral { get; set; }
        public abstract double DeltaChainage { get; set; }
        public abstract double InstrumentHeightUpper { get; set; }
        public abstract double InstrumentHeightOffset { get; set; }
        public abstract TrolleyTribrach TribrachType { get; set; }


        #endregion
        #region

        [System.ComponentModel.Description("Initalize the object")]
        public abstract void Init(TrolleyTribrach tribrachType, double ihu, double iho, double deltaLateral, double deltaHeight, double deltaChainage, double polynomA, double polynomB, double polynomC);

        [System.ComponentModel.Description("Initalize the object")]
        public void Init(TrolleyTribrach tribrachType, double ihu, double iho, double polynomA, double polynomB, double polynomC)
        {
            // The lateral, height and chainage deltas are fixed at zero, and only the type,
            // heights and polynomial coefficients come from the caller.
            this.Init(tribrachType, ihu, iho, 0.0, 0.0, 0.0, polynomA, polynomB, polynomC);
        }

        [System.ComponentModel.Description("Initalize the object")]
        public void Init(Tribrach tribrach)
        {
            // Reads every property of the source in the abstract Init's argument order; unlike
            // Weather.Init(Weather) there is no null check, so the source must not be null.
            this.Init(tribrach.TribrachType, tribrach.InstrumentHeightUpper, tribrach.InstrumentHeightOffset, tribrach.DeltaLateral, tribrach.DeltaHeight, tribrach.DeltaChainage, tribrach.OrientationFactorPolynomA, tribrach.OrientationFactorPolynomB, tribrach.OrientationFactorPolynomC);
        }
        #endregion
    }
}
