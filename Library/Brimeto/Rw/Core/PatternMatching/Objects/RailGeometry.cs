/*
 * Holds one rail cross-section as points for the left rail and derives the right rail by mirroring
 * it about x = 0. Callers read whole rails, both rails spread apart by a gauge, or one half of
 * each rail chosen by VisibleRailPart. Half profiles are rotated by the current RailInclination
 * about a fixed pivot and split at the horizontal midpoint of the left bounds. They are memoised
 * per inclination in four concurrent caches that share one lock, while whole-rail results skip the
 * rotation.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.PatternMatching.Objects {
   public class RailGeometry {
      private readonly Point2D[] points;
      private readonly string name;
      private readonly Bounds2D boundsLeft;
      private readonly Bounds2D boundsRight;
      private RailInclinationRatio railInclination;
      /// <summary>
      /// One cache per half, keyed by inclination; each array is computed once and then shared by
      /// every later enumeration of that half.
      /// </summary>
      private readonly IDictionary<RailInclinationRatio, Point2D[]> leftHalfOfLeftCache = new ConcurrentDictionary<RailInclinationRatio, Point2D[]>();
      private readonly IDictionary<RailInclinationRatio, Point2D[]> leftHalfOfRightCache = new ConcurrentDictionary<RailInclinationRatio, Point2D[]>();
      private readonly IDictionary<RailInclinationRatio, Point2D[]> rightHalfOfLeftCache = new ConcurrentDictionary<RailInclinationRatio, Point2D[]>();
      private readonly IDictionary<RailInclinationRatio, Point2D[]> rightHalfOfRightCache = new ConcurrentDictionary<RailInclinationRatio, Point2D[]>();
      /// <summary>
      /// Serialises cache fills so that two threads missing the same key do not both compute and
      /// Add it.
      /// </summary>
      private readonly object cacheLock = new object();

      /// <summary>
      /// Copies the points and tracks min and max in one pass. Example: points (0.01, 0) and (0.07,
      /// 0.17) give BoundsLeft X 0.01..0.07 and BoundsRight X -0.07..-0.01, with Y unchanged.
      /// </summary>
      public RailGeometry(string name, IList<Point2D> pointsLeft) {
         this.name = name;
         double minX = double.MaxValue;
         double minY = double.MaxValue;
         double maxX = double.MinValue;
         double maxY = double.MinValue;
         var lenght = pointsLeft.Count;
         // An empty list is rejected here; otherwise the bounds would keep their MaxValue and
         // MinValue seeds.
         if (lenght == 0) {
            throw new ArgumentException("Points needs at least one point");
         }
         points = new Point2D[lenght];
         for (int i = 0; i < lenght; i++) {
            Point2D point = pointsLeft[i];
            points[i] = point;
            minX = Math.Min(minX, point.X);
            minY = Math.Min(minY, point.Y);
            maxX = Math.Max(maxX, point.X);
            maxY = Math.Max(maxY, point.Y);
         }
         this.boundsLeft = new Bounds2D(minX, minY, maxX, maxY);
         this.boundsRight = new Bounds2D(-maxX, minY, -minX, maxY);
      }

      public string Name { get { return this.name; } }
      public Bounds2D BoundsLeft { get { return this.boundsLeft; } }
      public Bounds2D BoundsRight { get { return this.boundsRight; } }

      /// <summary>
      /// Changing this only affects half-rail calls made afterwards; earlier results stay cached
      /// under their own key.
      /// </summary>
      public RailInclinationRatio RailInclination { get { return this.railInclination; } set { this.railInclination = value; } }

      /// <summary>
      /// Example: gauge 1.435 gives an offset of 0.7175, so the left profile moves toward negative
      /// X and the mirrored right one toward positive X. Points are produced lazily as the caller
      /// enumerates.
      /// </summary>
      public IEnumerable<Point2D> GetBothRails(double gauge) {
         var offset = new Vector2D(gauge/2, 0);
         foreach (var point in this.GetLeftRail()) {
            yield return point - offset;
         }
         foreach (var point in this.GetRightRail()) {
            yield return point + offset;
         }
      }

      public IEnumerable<Point2D> GetBothRailsHalf(double gauge, VisibleRailPart visibleHalfSide) {
         var offset = new Vector2D(gauge / 2, 0);
         foreach (var point in this.GetHalfOfLeftRail(visibleHalfSide)) {
            yield return point - offset;
         }
         foreach (var point in this.GetHalfOfRightRail(visibleHalfSide)) {
            yield return point + offset;
         }
      }

      public IEnumerable<Point2D> GetLeftRail() {
         foreach (var point in this.points) {
            yield return point;
         }
      }

      public IEnumerable<Point2D> GetRightRail() {
         // Negating X mirrors the profile about x = 0; reversing the order keeps the mirrored
         // outline running in the same turning direction as the left one.
         foreach (var point in Enumerable.Reverse(this.points)) {
            yield return new Point2D(-point.X, point.Y);
         }
      }

      public IEnumerable<Point2D> GetHalfOfLeftRail(VisibleRailPart visibleHalfSide) {
         switch (visibleHalfSide) {
            case VisibleRailPart.Left:
               return GetLeftHalfOfLeftRail();
            case VisibleRailPart.Right:
            // Inside picks the right half of the left rail here and the left half of the right
            // rail below, the two halves that face each other between the rails.
            case VisibleRailPart.Inside:
               return GetRightHalfOfLeftRail();
            // Complete returns the unrotated profile, not the inclined one.
            case VisibleRailPart.Complete:
               return GetLeftRail();
            default:
               throw new ArgumentOutOfRangeException(nameof(visibleHalfSide), visibleHalfSide, visibleHalfSide.ToString());
         }
      }

      public IEnumerable<Point2D> GetHalfOfRightRail(VisibleRailPart visibleHalfSide) {
         switch (visibleHalfSide) {
            case VisibleRailPart.Left:
            case VisibleRailPart.Inside:
               return GetLeftHalfOfRightRail();
            case VisibleRailPart.Right:
               return GetRightHalfOfRightRail();
            case VisibleRailPart.Complete:
               return GetRightRail();
            default:
               throw new ArgumentOutOfRangeException(nameof(visibleHalfSide), visibleHalfSide, visibleHalfSide.ToString());
         }
      }

      public IEnumerable<Point2D> GetLeftHalfOfLeftRail() {
         // RailInclination is read now, when the iterator is created, while the lookup and any
         // computation run only on the first enumeration.
         return this.GetCached(this.RailInclination, this.leftHalfOfLeftCache, this.ComputeLeftHalfOfLeftRail);
      }
      public IEnumerable<Point2D> GetLeftHalfOfRightRail() {
         return this.GetCached(this.RailInclination, this.leftHalfOfRightCache, this.ComputeLeftHalfOfRightRail);
      }
      public IEnumerable<Point2D> GetRightHalfOfLeftRail() {
         return this.GetCached(this.RailInclination, this.rightHalfOfLeftCache, this.ComputeRightHalfOfLeftRail);
      }
      public IEnumerable<Point2D> GetRightHalfOfRightRail() {
         return this.GetCached(this.RailInclination, this.rightHalfOfRightCache, this.ComputeRightHalfOfRightRail);
      }

      private IEnumerable<Point2D> GetCached(RailInclinationRatio rir, IDictionary<RailInclinationRatio, Point2D[]> dictionary, Func<RailInclinationRatio, Point2D[]> generation) {
         Point2D[] points;
         // The first check reads without locking; the second, inside the lock, prevents a
         // duplicate Add, which would throw, when another thread filled the key in the meantime.
         if (!dictionary.TryGetValue(rir, out points)) {
            lock (cacheLock) {
               if (!dictionary.TryGetValue(rir, out points)) {
                  points = generation(rir);
                  dictionary.Add(rir, points);
               }
            }
         }
         foreach (var point in points) {
            yield return point;
         }
      }

      private Point2D[] ComputeLeftHalfOfLeftRail(RailInclinationRatio rir) {
         // Splits at the X midpoint of the unrotated left bounds, so a point exactly on it falls
         // in neither half. Example: X 0.01..0.07 gives 0.04.
         double cy = (this.BoundsLeft.MinX + this.BoundsLeft.MaxX) / 2;
         return this.ComputeInclinedPoints(rir).Where(p => p.X < cy).ToArray();
      }

      private Point2D[] ComputeLeftHalfOfRightRail(RailInclinationRatio rir)
      {
         double cy = (this.BoundsLeft.MinX + this.BoundsLeft.MaxX) / 2;
         // Keeps the inner points of the left profile, then negates X, so after mirroring they lie
         // on the left side of the right rail.
         return this.ComputeInclinedPoints(rir).Where(p => p.X > cy).Select(p => new Point2D(-p.X, p.Y)).ToArray();
      }

      private Point2D[] ComputeRightHalfOfLeftRail(RailInclinationRatio rir) {
         double cy = (this.BoundsLeft.MinX + this.BoundsLeft.MaxX) / 2;
         return this.ComputeInclinedPoints(rir).Where(p => p.X > cy).ToArray();
      }

      private Point2D[] ComputeRightHalfOfRightRail(RailInclinationRatio rir)
      {
         double cy = (this.BoundsLeft.MinX + this.BoundsLeft.MaxX) / 2;
         return this.ComputeInclinedPoints(rir).Where(p => p.X < cy).Select(p => new Point2D(-p.X, p.Y)).ToArray();
      }

      /// <summary>
      /// Rotates each point by the negated angle around a fixed pivot: subtracting the pivot moves
      /// it to the origin, the matrix rotates, and adding the pivot back returns to profile
      /// coordinates. With an angle of zero the points come back unchanged.
      /// </summary>
      private Point2D[] ComputeInclinedPoints(RailInclinationRatio rir) {
         var offset = new Vector2D(-0.0325, -0.014);
         var matrix = Matrix2D.Rotate(-rir.GetAngle());
         var lenght = this.points.Length;
         var offsetedPoints = new Point2D[lenght];
         for (int i = 0; i < lenght; i++) {
            Point2D p = this.points[i];
            offsetedPoints[i] = matrix * (p - offset) + offset;
         }
         return offsetedPoints;
      }
   }
}
