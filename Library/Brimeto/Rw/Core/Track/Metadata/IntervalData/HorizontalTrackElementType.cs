namespace Brimeto.Rw.Core.Track.Metadata.IntervalData
{

    public enum HorizontalTrackElementType
    {
        /// <summary>
        /// Values follow the element type codes named in the trailing comments, so they must not be
        /// renumbered.
        /// </summary>
        StraightLine = 0, // TV_TYPESTRAIGHTLINE

        CircularArc = 1, // TV_TYPECIRCULARARC
        
        /// <summary>
        /// Clothoid spiral (Euler spiral).
        /// </summary>
        Clothoid = 2, // TV_TYPECLOTHOID

        Parabola = 3, // TV_TYPEPARABOLA

        Bloss = 4, // TV_TYPEBLOSS

        SinusoidalCurve = 5, // TV_TYPESINUSOIDAL

        /// <summary>
        /// Not a curve shape: marks an angle change in the alignment.
        /// </summary>
        DirectionChange = 6, // TV_TYPEANGLECHANGE

        /// <summary>
        /// Not a geometric element: marks a chainage jump.
        /// </summary>
        ChainageJump = 7, // TV_TYPEWP

        /// <summary>
        /// Third-order cubic parabola.
        /// </summary>
        CubicParabola = 8,

        /// <summary>
        /// Not a geometric element: marks the end of the element sequence.
        /// </summary>
        End = 9, // TV_TYPEENDE

        /// <summary>
        /// Cosinusoidal curve.
        /// </summary>
        CosinusoidalCurve = 10, // TV_TYPE_KOSINUSFOERMIG

        /// <summary>
        /// Cubic parabola as used in Greece.
        /// </summary>
        CubicParabolaGreece = 11, // TV_TYPE_GRIECHENLAND

        /// <summary>
        /// Shares value 12 with SShape in CantTrackElementRampType.
        /// </summary>
        Schramm1 = 12,

        Bloss1 = 13, // TV_TYPEBLOSS1

        ViennaArc = 14, // TV_TYPEVIENNAARC
        CubicParabolaKorea = 15, // TV_TYPE_KOREA
        CubicParabolaItaly = 16, // TV_TYPE_ITALIEN
        CubicParabolaNewSouthWales = 17, // TV_TYPE_NEWSOUTHWALES
        CubicSplineAustralia = 18, // TV_TYPE_AUSTRALIEN_SPLINE
        CubicParabolaMx = 19, // TV_TYPE_MX
        /// <summary>
        /// None is 99 rather than 0, so the default value 0 is StraightLine, not None.
        /// </summary>
        None = 99, // TV_TYPENICHT 

        /// <summary>
        /// Half sine curve.
        /// </summary>
        HalfSine = 100,

        /// <summary>
        /// Railroad chord.
        /// </summary>
        RailroadChord = 101,

        Line = StraightLine,
        Arc = CircularArc,
        Circle = CircularArc,
        Transition = Clothoid,
        SimpleCircle = 102,

        // Names the JalneLin alignments give the element types (main points and reference rails); the types without a
        // band code of their own get new numbers.
        STRAIGHT = StraightLine,
        CIRCULAR_ARC = CircularArc,
        CLOTHOID = Clothoid,
        S_SHAPED = Parabola,
        BLOSS = Bloss,
        SINUSOID = SinusoidalCurve,
        DIRECTION_CHANGE = DirectionChange,
        KINK = ChainageJump,
        CUBIC_PARABOLA = CubicParabola,
        POLYNOMIAL_3 = CubicParabolaGreece,
        BIQUADRATIC = Schramm1,
        VIENNESE_BEND = ViennaArc,
        POLYNOMIAL_5 = CubicParabolaKorea,
        POLYNOMIAL_7 = CubicParabolaItaly,
        POLYNOMIAL = CubicParabolaNewSouthWales,
        CUBIC_SPIRAL = CubicSplineAustralia,
        COSINE = CosinusoidalCurve,
        Ucos = CosinusoidalCurve,
        SINE = HalfSine,
        Undefined = None,
        VIENNESE_COMPOUND = 103,
        DeltaR = 104,
        Turnout = 105,
        TurnoutReverse = 106,
        Crossing = 107,

        // names of the older core that the IO files use; Begin marks a second start of chainage in a band
        StationEquation = ChainageJump,
        Begin = 108
    }
}
