/*
 * Contract of a 2D clearance profile: its outline as point arrays, bounds, name and file, plus
 * point-inside and distance tests at a local chainage, its static segments, and an oriented box
 * enclosing the profile swept along a track between two positions.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.ClearanceProfiles
{
   public interface IClearanceProfile
   {
      double[][] Points { get; }
      double[][] Linearized { get; }
      Bounds2D Bounds { get; }
      string Filename { get; }
      string Name { get; }
      int TotalWindingNumber { get; }

      bool IsPointInside(double x, double y, double localChainage);
      OrientedBoundingBox3D ComputeOientedBoundingBoxAlongTrack(BSplineTrack track, ILocalTrackInfo from, ILocalTrackInfo to, double tolerance);
      double ComputeDistanceToProfile(double x, double y, double localChainage);
      IEnumerable<ISegment2D> GetStaticSegments();
   }
}
