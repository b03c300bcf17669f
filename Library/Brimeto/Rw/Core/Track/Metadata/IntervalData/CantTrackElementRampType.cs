/*
 * Numbers cant ramp shapes with sparse explicit values, so a cast from an arbitrary int can yield
 * an unnamed value; Parabola, Bloss, Bloss1 and ViennaArc carry the same numbers as in
 * HorizontalTrackElementType.
 */
namespace Brimeto.Rw.Core.Track.Metadata.IntervalData
{

    public enum CantTrackElementRampType
    {
        Linear = 0, // TV_TYPELINEAR
        Parabola = 3, // TV_TYPEPARABOLA
        Bloss = 4, // TV_TYPEBLOSS
        Cosinusoidal = 10, // TV_TYPECOSINUSOIDAL
        SShape = 12, // TV_TYPE_S_FORM
        Bloss1 = 13, // TV_TYPEBLOSS1
        ViennaArc = 14, // TV_TYPEVIENNAARC    
        VFC_LinearAdjacentFixedRampBegin = 20,
        VFC_ThirdOrderAdjacentFixedRampEnd = 21,
        /// <summary>
        /// Upper-case names alias existing members, while SINE and BIQUADRATIC add new values 22
        /// and 23.
        /// </summary>
        LINEAR = Linear,
        S_SHAPED = SShape,
        BLOSS = Bloss,
        COSINE = Cosinusoidal,
        VIENNESE_BEND = ViennaArc,
        SINE = 22,
        BIQUADRATIC = 23
    }
}
