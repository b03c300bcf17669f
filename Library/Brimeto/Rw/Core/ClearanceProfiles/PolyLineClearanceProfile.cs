/*
 * Builds a clearance profile from a closed outline whose vertices are plain points or arc starts,
 * and answers containment and distance queries for it. Create checks each vertex, grows an
 * axis-aligned box over the points and the arc extents, and passes the vertices and box to the
 * base class. IsPointInside uses that box as a quick reject before a winding-number test that
 * handles arcs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.ClearanceProfiles
{
    public class PolyLineClearanceProfile : ClearanceProfileBase
    {
        public static IClearanceProfile Create(string filename, IList<double[]> vertices)
        {
            // A null list is rejected, but an empty list passes and leaves each minimum at
            // double.MaxValue and each maximum at double.MinValue.
            if(vertices == null) throw new ArgumentNullException();

            var minX = double.MaxValue;
            var minY = double.MaxValue;
            var maxX = double.MinValue;
            var maxY = double.MinValue;

            for(var i = 0; i < vertices.Count; i++)
            {
                var vertex = vertices[i] ?? throw new ArgumentException("Invalid vertex definition: null");

                // Normal point with 2 coordinates
                if(vertex.Length == 2)
                {
                    minX = Math.Min(minX, vertex[0]);
                    maxX = Math.Max(maxX, vertex[0]);
                    minY = Math.Min(minY, vertex[1]);
                    maxY = Math.Max(maxY, vertex[1]);
                }

                // Special arc point with additional two coordinates for arc center and rotation direction
                else if(vertex.Length == 5)
                {
                    var xc = vertex[2];
                    var yc = vertex[3];
                    // A negative fifth value selects enum value 1; any other value, zero included,
                    // selects 0.
                    var rotDir = (RotationDirection) (vertex[4] < 0 ? 1 : 0);

                    // The arc ends at the following vertex, and the modulo wraps the last vertex
                    // back to the first to close the outline.
                    var nextVertex = vertices[(i + 1) % vertices.Count];

                    var arc = new Arc2D(new Point2D(xc, yc), new Point2D(vertex[0], vertex[1]), new Point2D(nextVertex[0], nextVertex[1]), rotDir);
                    // The arc's own bounds are used instead of its endpoints, since a curved arc
                    // can reach past both of them.
                    var arcBounds = arc.GetBounds();

                    minX = Math.Min(minX, arcBounds.MinX);
                    maxX = Math.Max(maxX, arcBounds.MaxX);
                    minY = Math.Min(minY, arcBounds.MinY);
                    maxY = Math.Max(maxY, arcBounds.MaxY);
                }
                else throw new ArgumentException($"Invalid vertex definition with {vertex.Length} coordinates");
            }

            var bounds = new Bounds2D(minX, minY, maxX, maxY);

            return new PolyLineClearanceProfile(filename, vertices.ToArray(), bounds);
        }

        private PolyLineClearanceProfile(string name, double[][] vertices, Bounds2D bounds) : base(name, vertices, bounds)
        {
        }

        /// <summary>
        /// The result depends only on x and y, because localChainage is not read.
        /// </summary>
        public override bool IsPointInside(double x, double y, double localChainage)
        {
            var bounds = Bounds;
            if(bounds.DoesNotContain(x, y))
            {
                return false;
            }

            // The polyline profile is always considered to be valid and open at localChainage == 0.0,
            // since the polyarc segments must always lie in the XY-plane
            
            return ComputeWindingNumberWithArcs(x, y, Points) != 0;
        }

        public override double ComputeDistanceToProfile(double x, double y, double localChainage)
        {
            int windingNumber;
            // The winding number is discarded and only the distance is returned.
            var dist = FindNearestSegmentDistance(x, y, Points, out windingNumber);
            return dist;
        }
    }
}
