using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.PatternMatching.Objects
{
    /// <summary>
    /// A geometry defining a platform instance that can move through space. 
    /// Quickly can be used by robots to search for their platforms and 
    /// dynamically update along their movement paths.
    /// </summary>
    public class PlatformGeometry : IGeometry
    {
        readonly string name;
        Func<Point2D, Point2D> transformation;
        readonly Point2D[] points;
        readonly Point2D poi;

        public string Name => name;
        public Func<Point2D, Point2D> Transformation {
            get => transformation;
            internal set => transformation = value;
        }
        public Point2D PointOfInterest => poi;

        public PlatformGeometry(string name, List<Point2D> points, Point2D pointOfInterest) {
            this.name = name;
            // Copied to an array, so later changes to the caller's list have no effect on this
            // geometry.
            this.points = points.ToArray();
            Transformation = p => p;
            poi = pointOfInterest;

        }

        public IEnumerable<Point2D> RasterPoints() {
            foreach( Point2D element in points) {
                yield return element;
            }
        }

        public PlatformGeometry Clone() {
            // Points are copied before they are shared, so AddTransformation on the clone leaves
            // this instance's points unchanged. The clone keeps the same composed Transformation.
            return new PlatformGeometry(Name, points.ToList(), PointOfInterest) { Transformation = Transformation };
        }

        public Bounds2D GetSize() {
            return new Bounds2D((IEnumerable<Point2D>)points);
        }

        /// <summary>
        /// Adds a new transformation that applies to the geometry. Will set the original
        /// transformation
        /// </summary>
        public void AddTransformation(Func<Point2D, Point2D> transformation) {
            // Points are rewritten in place, so they always hold the result of every
            // transformation applied so far.
            for (int i = 0; i < points.Length; i++) {
                points[i] = transformation(points[i]);
            }
            // The old delegate is captured first; reading Transformation inside the lambda would
            // make it call itself.
            Func<Point2D, Point2D> previous = Transformation;
            Transformation = p => { return transformation(previous(p)); };
        }
    }
}
