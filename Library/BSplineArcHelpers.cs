/*
 * Extends a B-spline past its last or first data point with a quadratic arc that then becomes a
 * straight line, and returns the point and the unit direction at a given parameter. ComputeEndArc
 * and ComputeStartArc take the boundary point, its tangent and a nearby data point. From these
 * they derive a far parameter, a reflected point and a control point. The Evaluate methods then
 * run de Casteljau's construction on those points. The arc and the line meet at the reflected
 * point, so the position is continuous at the far parameter.
 */
using System;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.VectorMath;

internal static class BSplineArcHelpers
{
    /// <summary>
    /// This is compared against a squared distance, so neighbouring data points closer than 0.25
    /// count as coincident.
    /// </summary>
    private const double PointDistTol = 0.0625;

    internal static Point3D EvaluateAtEndArc(BSpline spline, double distToPoint, out Vector3D proj)
    {
        ComputeEndArc(spline, out var endT, out var end, out var midT, out var control, out var farT,
            out var reflected);

        // Only parameters at or past the end knot are handled, because the arc begins at endT.
        if (distToPoint < endT) throw new ArgumentOutOfRangeException();

        if (distToPoint < farT)
        {
            // Between endT and farT, t runs from 0 to 1 over a quadratic Bezier
            // end→control→reflected; halfway gives t = 0.5, and proj is the direction p0→p1, which
            // is the curve's tangent there.
            var t = (distToPoint - endT) / (farT - endT);
            var p0 = Point3D.Lerp(end, control, t);
            var p1 = Point3D.Lerp(control, reflected, t);
            proj = new Vector3D(p0, p1).Normalize();
            return Point3D.Lerp(p0, p1, t);
        }

        // Beyond farT the curve follows the line control→reflected, with s measured from midT: for
        // endT = 1 and a last span of 0.2, farT = 1.2 and midT = 1.1, so d = 1.3 gives s = 2, and
        // d = farT gives s = 1, the reflected point where the arc ends.
        var s = (distToPoint - midT) / (farT - midT);
        proj = new Vector3D(control, reflected).Normalize();
        return Point3D.Lerp(control, reflected, s);
    }

    internal static Point3D EvaluateAtStartArc(BSpline spline, double distToPoint, out Vector3D proj)
    {
        ComputeStartArc(spline, out var farT, out var reflected, out var midT, out var control, out var startT,
            out var start);

        // Mirror of the end case: only parameters at or before the start knot are handled.
        if (distToPoint > startT) throw new ArgumentOutOfRangeException();

        if (distToPoint > farT)
        {
            var t = (distToPoint - farT) / (startT - farT);
            var p0 = Point3D.Lerp(reflected, control, t);
            var p1 = Point3D.Lerp(control, start, t);
            proj = new Vector3D(p0, p1).Normalize();
            return Point3D.Lerp(p0, p1, t);
        }

        // For d below farT, s is negative and the point moves past reflected, away from control;
        // with startT = 0 and a span of 0.2, d = −0.3 gives s = −1.
        var s = (distToPoint - farT) / (midT - farT);
        proj = new Vector3D(reflected, control).Normalize();
        return Point3D.Lerp(reflected, control, s);
    }

    private static void ComputeEndArc(BSpline spline, out double endT, out Point3D end, out double midT,
        out Point3D control, out double farT, out Point3D reflected)
    {
        endT = spline.KnotValueForIndex(spline.NumDataPoints - 1);
        end = spline.EvaluateAtParametric(endT, out Vector3D tangent);

        var t = spline.KnotValueForIndex(spline.NumDataPoints - 2);
        var prev = spline.EvaluateAtParametric(t);

        // If the previous data point lies within 0.25 of the end and there are three or more
        // points, the one before it is used instead, so a near-duplicate point does not collapse
        // the span.
        if (Point3D.SquaredDistance(end, prev) < PointDistTol && spline.NumDataPoints >= 3)
        {
            t = spline.KnotValueForIndex(spline.NumDataPoints - 3);
            prev = spline.EvaluateAtParametric(t);
        }

        // The extension covers the same parameter length as the last span.
        var len = endT - t;
        farT = endT + len;

        var delta = new Vector3D(prev, end);
        var proj = Vector3D.DotProduct(delta, tangent);
        // With a unit tangent, this mirrors prev across the plane through end that is
        // perpendicular to the tangent.
        reflected = prev + 2 * proj * tangent;

        midT = endT + len / 2;

        // radius = |delta| / (2 sin(b0/2)): a chord-to-tangent angle of 30° gives b0 = 120° and
        // radius = |delta| / 1.732, an angle of 0 gives |delta| / 2, and as the angle nears 90°
        // the divisor nears zero.
        var b0 = Math.PI - 2 * Vector3D.Angle(delta, tangent);
        var radius = delta.Length() / (2 * Math.Sin(b0 / 2));
        control = end + radius * tangent;
    }

    private static void ComputeStartArc(BSpline spline, out double farT, out Point3D reflected, out double midT,
        out Point3D control, out double startT, out Point3D start)
    {
        // Same construction as ComputeEndArc, mirrored: it uses the first data point and the
        // second (or third), and places reflected and control behind the start along the negative
        // tangent.
        startT = spline.KnotValueForIndex(0);
        start = spline.EvaluateAtParametric(startT, out Vector3D tangent);

        var t = spline.KnotValueForIndex(1);
        var next = spline.EvaluateAtParametric(t);

        if (Point3D.SquaredDistance(start, next) < PointDistTol && spline.NumDataPoints >= 3)
        {
            t = spline.KnotValueForIndex(2);
            next = spline.EvaluateAtParametric(t);
        }

        var len = t - startT;
        farT = startT - len;

        var delta = new Vector3D(start, next);
        var proj = Vector3D.DotProduct(delta, tangent);
        reflected = next - 2 * proj * tangent;

        midT = startT - len / 2;

        var b0 = Math.PI - 2 * Vector3D.Angle(delta, tangent);
        var radius = delta.Length() / (2 * Math.Sin(b0 / 2));
        control = start - radius * tangent;
    }
}
