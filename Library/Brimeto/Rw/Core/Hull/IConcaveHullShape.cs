/*
 * Concave hull result as Delaunay edges, with counts and checks for whether the edges form an open
 * or closed polyline, which ToPolyLine returns as points.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.Hull.DelaunayInternal;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Hull
{
   public interface IConcaveHullShape
   {
      int NumberOfDistinctPoints { get; }
      int NumberOfEdges { get; }
      bool IsPolyLine { get; }
      bool IsClosedPolyLine { get; }

      IEnumerable<Point2D> ToPolyLine();

      IEnumerable<DelaunayEdge> Edges { get; }
   }
}
