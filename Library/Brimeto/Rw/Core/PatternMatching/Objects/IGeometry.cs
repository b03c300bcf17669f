/*
 * Pattern geometry with a point of interest, its raster points and its 2D size as bounds.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.PatternMatching.Objects
{
   public interface IGeometry
   {
      Point2D PointOfInterest { get; }

      IEnumerable<Point2D> RasterPoints();
      Bounds2D GetSize();
   }
}
