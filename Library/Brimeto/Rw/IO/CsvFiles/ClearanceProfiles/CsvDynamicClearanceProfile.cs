using System.Linq;
using Brimeto.Rw.Core.ClearanceProfiles;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Csv;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.IO.CsvFiles.ClearanceProfiles
{
    /// <summary>
    /// The inner profile widened by the offsets of the CSV rows: vertices left of the centre line
    /// move out by Left, right of it by Right, those above the middle height up by Top, the others
    /// down by Bottom; between the rows' local chainages the vertices are interpolated linearly.
    /// </summary>
    public class CsvDynamicClearanceProfile : DynamicClearanceProfileBase2
    {
        /// <param name="items">The rows with their local chainages loaded on track, ascending.</param>
        public CsvDynamicClearanceProfile(string filename, string name, IClearanceProfile innerProfile, BSplineTrack track, CsvDynamicClearanceItem[] items)
            : this(innerProfile, items.Select(i => Widen(innerProfile, i)).ToArray(), items, filename, name)
        {
        }

        private CsvDynamicClearanceProfile(IClearanceProfile innerProfile, Point2D[][] vertices, CsvDynamicClearanceItem[] items, string filename, string name)
            : base(innerProfile, new LinearVerticesInterpolation(items.Select(i => i.LocalChainage).ToArray(), vertices),
                   vertices.Aggregate(innerProfile.Bounds, (b, v) => b.Including(v)), filename, name)
        {
        }

        private static Point2D[] Widen(IClearanceProfile profile, CsvDynamicClearanceItem item)
        {
            double middle = (profile.Bounds.MinY + profile.Bounds.MaxY) / 2;
            return profile.Points.Select(p => new Point2D(p[0] < 0 ? p[0] - item.Left : p[0] + item.Right,
                                                          p[1] > middle ? p[1] + item.Top : p[1] - item.Bottom)).ToArray();
        }
    }
}
