/*
 * Reduces a point sequence to one point with the smallest X and the running mean of Y, where the
 * start point counts as the first sample.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection;
using Brimeto.Rw.Core.VectorMath;

internal sealed class AverageYMinXStrategy : IPointSelectionStrategy {
    public Point2D Select(IEnumerable<Point2D> points, Point2D start) {
        double x1 = start.X;
        double y = start.Y;
        int count = 1;
        foreach (Point2D point in points) {
            x1 = Math.Min(x1, point.X);
            count = count + 1;
            // Incremental mean: start Y 0, then a point with Y 3 gives count 2 and Y 0 + (3 - 0) /
            // 2 = 1.5.
            y += (point.Y - y) / count;
        }
        return new Point2D(x1, y);
    }
}
