/*
 * Returns the mean X and the largest Y over the point and all the given points. The mean is
 * updated incrementally, so a starting X of 0 followed by 2 and 4 ends at 2.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection;
using Brimeto.Rw.Core.VectorMath;

internal sealed class MeanXMaxYSelection : IPointSelectionStrategy
{
    public Point2D Select(IEnumerable<Point2D> points, Point2D point)
    {
        var x = point.X;

        var y = point.Y;

        var i = 1;

        foreach (var p in points)
        {
            x += (p.X - x) / ++i;

            y = Math.Max(y, p.Y);
        }

        return new(x, y);
    }
}
