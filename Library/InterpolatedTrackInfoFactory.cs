/*
 * Replaces cant and gauge on a track info with interpolated values wherever its spline location
 * lies within the interpolation's range. It then hands the result to an optional parent factory,
 * so several factories can be chained.
 */
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Track;

/// <summary>
/// Local track info factory decorator that provides interpolated cant and gauge values.
/// </summary>
internal sealed class InterpolatedTrackInfoFactory : LocalTrackInfoFactory
{
    private readonly IInterpolation _interpolation;
    private readonly LocalTrackInfoFactory _parent;

    internal InterpolatedTrackInfoFactory(IInterpolation interpolation, LocalTrackInfoFactory parent)
    {
        _interpolation = interpolation;
        _parent = parent;
    }

    public ILocalTrackInfo Create(ILocalTrackInfo source)
    {
        var v = source.ParametricSplineLocation;
        // The range is inclusive: with MinX 10 and MaxX 20, a location of 20 is interpolated and
        // 20.5 passes through unchanged. Evaluate is read as cant first and gauge second.
        if (_interpolation.MinX <= v && v <= _interpolation.MaxX)
        {
            var values = _interpolation.Evaluate(v);
            var cant = values[0];
            var gauge = values[1];
            source = new ExtendedGaugeTrackInfo(
                v,
                source.LocalStation,
                source.TrackCenter,
                source.DirectionForward,
                source.Inclination,
                source.Gauge,
                source.GetCantOffset(),
                cant,
                gauge,
                source.HeightReferenceRail,
                source.PositionReferenceRail,
                source.ReferenceGauge,
                source.CantBase);
        }

        // A parent receives this factory's output and can change it further.
        return _parent == null
            ? source
            : _parent.Create(source);
    }
}
