/*
 * Reduces points to one point holding the smallest X and the smallest Y seen, the start point
 * included; an empty sequence returns start's coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection;
using Brimeto.Rw.Core.VectorMath;

internal sealed class MinXMinYStrategy : IPointSelectionStrategy {
    public Point2D Select(IEnumerable<Point2D> points, Point2D start) {
        double x1 = start.X;
        double y = start.Y;
        foreach (Point2D point in points) {
            x1 = Math.Min(x1, point.X);
            y = Math.Min(y, point.Y);
        }
        return new Point2D(x1, y);
    }
}
