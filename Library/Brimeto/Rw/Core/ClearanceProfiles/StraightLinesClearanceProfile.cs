/*
 * Builds a clearance profile from a closed outline of straight segments and answers containment
 * and distance queries for it. Create checks that every vertex has exactly two coordinates and
 * grows an axis-aligned box, then passes the vertices and box to the base class. IsPointInside
 * rejects points outside that box before running a winding-number test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.ClearanceProfiles
{
    public class StraightLinesClearanceProfile : ClearanceProfileBase
    {
        public static IClearanceProfile Create(string filename, IList<double[]> vertices)
        {
            if(vertices == null) throw new ArgumentNullException();

            var minX = double.MaxValue;
            var minY = double.MaxValue;
            var maxX = double.MinValue;
            var maxY = double.MinValue;

            foreach(var vertex in vertices)
            {
                if(vertex == null) throw new ArgumentException("Invalid vertex definition: null");
                // Five-value arc vertices are rejected here, so only straight segments reach the
                // winding test.
                if(vertex.Length != 2) throw new ArgumentException($"Invalid vertex definition with {vertex.Length} coordinates");

                minX = Math.Min(minX, vertex[0]);
                maxX = Math.Max(maxX, vertex[0]);
                minY = Math.Min(minY, vertex[1]);
                maxY = Math.Max(maxY, vertex[1]);
            }

            // For vertices (0,0), (2,0) and (2,3), the box runs from (0,0) to (2,3).
            var bounds = new Bounds2D(minX, minY, maxX, maxY);

            return new StraightLinesClearanceProfile(filename, vertices.ToArray(), bounds);
        }

        private StraightLinesClearanceProfile(string name, double[][] vertices, Bounds2D bounds) : base(name, vertices, bounds)
        {
        }

        public override bool IsPointInside(double x, double y, double localChainage)
        {
            var bounds = Bounds;

            if(bounds.DoesNotContain(x, y))
            {
                return false;
            }

            // The polyline profile is always considered to be valid and open at localChainage == 0.0,
            // since the polyarc segments must always lie in the XY-plane

            return ComputeWindingNumber(x, y, Points) != 0;
        }

        public override double ComputeDistanceToProfile(double x, double y, double localChainage)
        {
            int windingNumber;
            // The winding number and localChainage are both ignored, and only the nearest segment
            // distance is returned.
            var dist = FindNearestSegmentDistance(x, y, Points, out windingNumber);
            return dist;
        }
    }
}
