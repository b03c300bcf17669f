/*
 * Reduces points to the smallest X among start and every point while keeping start's Y; an empty
 * sequence returns start's coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection;
using Brimeto.Rw.Core.VectorMath;

internal sealed class MinXStrategy : IPointSelectionStrategy {
    public Point2D Select(IEnumerable<Point2D> points, Point2D start) {
        double x1 = start.X;
        foreach (Point2D point in points) {
            x1 = Math.Min(x1, point.X);
        }
        return new Point2D(x1, start.Y);
    }
}
