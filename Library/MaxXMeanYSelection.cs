/*
 * Returns the largest X together with the arithmetic mean Y of the given point and all the points
 * in the collection. The mean is updated one point at a time, and i counts the values seen so far.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection;
using Brimeto.Rw.Core.VectorMath;

internal sealed class MaxXMeanYSelection : IPointSelectionStrategy
{
    public Point2D Select(IEnumerable<Point2D> points, Point2D point)
    {
        var x = point.X;

        var y = point.Y;

        var i = 1;

        foreach (var p in points)
        {
            x = System.Math.Max(x, p.X);

            // Worked example: a starting Y of 0 followed by Y values 2 and 4 gives 1 after the
            // first point and 2 after the second.
            y += (p.Y - y) / ++i;
        }

        return new(x, y);
    }
}
