/*
 * Exposes a line as a B-spline together with its projection and the name of its reference track.
 */
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Projections;

namespace Brimeto.Rw.Core.Track.Lines
{
    public interface ILine
    {
        BSpline Line { get; }

        BSplineProjection Projection { get; }

        string ReferenceTrackName { get; }
    }
}
