/*
 * Returns the given point unchanged and ignores the collection; the factory picks it when both
 * normal sums are zero.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.PointSelection;
using Brimeto.Rw.Core.VectorMath;

internal sealed class IdentitySelection : IPointSelectionStrategy
{
    public Point2D Select(IEnumerable<Point2D> points, Point2D point)
        => point;
}
