using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Rw.Core.VectorMath.Geometry
{
    /// <summary>
    /// Extension methods for <see cref="ISegment2D"/>.
    /// </summary>
    public static class Segment2DExtensions
    {
        /// <summary>
        /// Creates a sequence of closed shapes formed by consecutive segments,
        /// where the start point of a segment coincides with the end point of a later segment.
        /// Each yielded array represents one closed loop of segments.
        /// Acts as an O(n²) closed-loop chain detector.
        /// </summary>
        /// <param name="enumerable">A collection of segments to analyze.</param>
        /// <returns>
        /// A sequence of segment arrays, each forming a closed shape where
        /// the start of the first segment coincides with the end of the last.
        /// </returns>
        public static IEnumerable<ISegment2D[]> EnumerateClosedShapes(this IEnumerable<ISegment2D> enumerable)
        {
            if (enumerable is null) yield break;

            ISegment2D[] segments = enumerable.ToArray();
            int count = segments.Length;
            // Marks segments that have an exactly reversed partner later in the list; those never
            // start a closed loop.
            bool[] isPartOfClosed = new bool[count];

            for (int i = 0; i < count; i++)
            {
                ISegment2D first = segments[i];
                for (int j = i + 1; j < count; j++)
                {
                    ISegment2D second = segments[j];
                    if (!AreConnected(first, second)) continue;
                    isPartOfClosed[i] = true;
                    break;
                }
            }

            // reference loop, detecting closed sections (by checking for duplicate points)
            for (int i = 0; i < count; i++)
            {
                if (isPartOfClosed[i]) continue;
                Point2D start = segments[i].StartPoint;

                for (int j = i + 1; j < count; j++)
                {
                    Point2D end = segments[j].EndPoint;

                    // Closure needs exact coincidence, with zero squared distance and no
                    // tolerance.
                    if (start.SquaredDistance(end) > 0d) continue;
                    // The loop is the run from i through j in input order; segments in between are
                    // not checked for connection.
                    yield return SubArray(segments, i, j);
                    // Continues after j, so closed runs found this way never overlap.
                    i = j; // skip closed sequence
                    break;
                }
            }
        }


        /// <summary>
        /// Returns cloned subArray from the parent collection
        /// </summary>
        /// <param name="collection">Parent array</param>
        /// <param name="begin">Start reference</param>
        /// <param name="end">End reference</param>
        /// <returns>Sliced array</returns>
        private static ISegment2D[] SubArray(IList<ISegment2D> collection, int begin, int end)
        {
            // Both ends are inclusive, so begin 2, end 4 gives 3 segments.
            ISegment2D[] result = new ISegment2D[end - begin + 1];
            for (int i = begin; i <= end; i++)
            {
                result[i - begin] = collection[i];
            }
            return result;
        }

        /// <summary>
        /// Checks if two line segments connect end to start in both directions
        /// </summary>
        /// <returns>true if both connect</returns>
        private static bool AreConnected(ISegment2D s1, ISegment2D s2)
        {
            switch (s1.SegmentType)
            {
                // Only line pairs qualify, and the start of each must meet the end of the other
                // exactly.
                case SegmentType.Line: //only line segments are considered
                    if (s2.SegmentType is not SegmentType.Line) return false;
                    if (s1.StartPoint.SquaredDistance(s2.EndPoint) > 0d)
                        break;
                    return s2.StartPoint.SquaredDistance(s1.EndPoint) <= 0d;

                default:
                    return false;
            }

            return false;
        }
    }
}
