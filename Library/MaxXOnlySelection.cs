/*
 * Raises X to the largest X found among the point and the given points, while keeping the point's
 * own Y unchanged. An empty collection returns the point as it is.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection;
using Brimeto.Rw.Core.VectorMath;

internal sealed class MaxXOnlySelection : IPointSelectionStrategy
{
    public Point2D Select(IEnumerable<Point2D> points, Point2D point)
    {
        var x = point.X;

        foreach (var p in points)
            x = System.Math.Max(x, p.X);

        return new(x, point.Y);
    }
}
