/*
 * Extends the clearance profile contract with queries that depend on a local chainage: a polyline
 * for drawing, the segments in effect there, and the throw offset.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic
{
   public interface IDynamicClearanceProfile : IClearanceProfile
   {
      double[][] GetLinearizedProfileForRendering(double localChainage);
      IEnumerable<ISegment2D> GetDynamicSegments(double localChainage);
      DynamicClearanceOffset GetThrow(double localChainage);
   }
}
