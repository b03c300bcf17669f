/*
 * Returns the largest X and the smallest Y, each taken on its own axis over the vertex and all the
 * given points. With an empty collection, it returns the vertex's own coordinates.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection;
using Brimeto.Rw.Core.VectorMath;

internal sealed class MaxXMinYSelection : IPointSelectionStrategy
{
    public Point2D Select(IEnumerable<Point2D> points, Point2D vertex)
    {
        var maxX = vertex.X;
        var minY = vertex.Y;

        foreach (var point in points)
        {
            maxX = Math.Max(maxX, point.X);
            minY = Math.Min(minY, point.Y);
        }

        return new(maxX, minY);
    }
}
