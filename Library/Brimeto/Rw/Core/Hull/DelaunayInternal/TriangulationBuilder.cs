/*
 * Builds a Delaunay triangulation of 2D points by sweep-hull insertion. TriangulatePoints creates
 * a State, whose constructor copies the coordinates and sizes every array up front. Run picks a
 * seed triangle and sorts the points by squared distance from its circumcentre. It then inserts
 * them one by one, joining each to the hull edges it can see and handing the new edges to
 * Legalize, which flips edges until the empty-circle test holds. The hull is kept as a circular
 * linked list over point indices, plus an angular hash that finds a starting edge. On cancellation
 * Run returns early, and the triangle, half-edge and hull arrays come back null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Hull.DelaunayInternal
{
    /// <summary>
    /// Sweep-hull Delaunay triangulation (the delaunator scheme): points are added in order of
    /// distance from the seed triangle's circumcentre, each one joined to the visible hull edges,
    /// and edges are flipped until every triangle satisfies the empty-circle rule.
    /// Triangles are stored as three point indices each (clockwise, y up), half-edges hold the
    /// opposite half-edge or -1 on the hull, and the hull is listed clockwise.
    /// </summary>
    internal static class TriangulationBuilder
    {
        /// <summary>
        /// Tolerance within which a point and the point just before it in sorted order count as
        /// duplicates.
        /// </summary>
        private const double Epsilon = 2.220446049250313e-16;

        /// <summary>
        /// The bounding box comes straight from the input points, so it is returned even when the
        /// run is cancelled.
        /// </summary>
        public static (Bounds2D bbox, int[] triangles, int[] halfedges, int[] hull) TriangulatePoints(
            IReadOnlyList<Point2D> points, IProgress<int> progressCallback, CancellationToken ct)
        {
            var state = new State(points);
            state.Run(progressCallback, ct);
            return (new Bounds2D(points), state.Triangles, state.Halfedges, state.Hull);
        }

        private sealed class State
        {
            /// <summary>
            /// Interleaved coordinates: point i sits at 2i (x) and 2i + 1 (y).
            /// </summary>
            private readonly double[] coords;
            private readonly int n;
            private readonly int[] triangles;
            /// <summary>
            /// Half-edge j of triangle t has index 3t + j and runs from triangles[3t + j] to the
            /// next corner; halfedges holds its twin in the neighbouring triangle, or -1 on the
            /// hull.
            /// </summary>
            private readonly int[] halfedges;
            /// <summary>
            /// Bucket count of the angular hull hash, ceil(sqrt(n)); 10 points give 4 buckets.
            /// </summary>
            private readonly int hashSize;
            private readonly int[] hullPrev;
            /// <summary>
            /// A point that has left the hull is marked by hullNext[p] == p.
            /// </summary>
            private readonly int[] hullNext;
            /// <summary>
            /// For each hull point, the half-edge of the hull edge that starts at it.
            /// </summary>
            private readonly int[] hullTri;
            /// <summary>
            /// Hull points bucketed by pseudo-angle around the seed circumcentre. -1 marks an empty
            /// bucket, and an entry goes stale once its point leaves the hull.
            /// </summary>
            private readonly int[] hullHash;
            /// <summary>
            /// Half-edges that Legalize still has to check after a flip.
            /// </summary>
            private readonly int[] edgeStack = new int[512];
            private int trianglesLen;
            private int hullStart;
            /// <summary>
            /// Seed circumcentre: the origin for both the insertion order and the hash angles.
            /// </summary>
            private double cx, cy;

            public int[] Triangles;
            public int[] Halfedges;
            public int[] Hull;

            public State(IReadOnlyList<Point2D> points)
            {
                n = points.Count;
                coords = new double[2 * n];
                for (int i = 0; i < n; i++)
                {
                    coords[2 * i] = points[i].X;
                    coords[2 * i + 1] = points[i].Y;
                }
                // A triangulation of n points has at most 2n - 5 triangles, so the arrays never
                // grow. 10 points give 15 triangles and 45 slots, and fewer than 3 points give
                // none.
                int maxTriangles = Math.Max(2 * n - 5, 0);
                triangles = new int[maxTriangles * 3];
                halfedges = new int[maxTriangles * 3];
                hashSize = (int)Math.Ceiling(Math.Sqrt(n));
                hullPrev = new int[n];
                hullNext = new int[n];
                hullTri = new int[n];
                hullHash = Enumerable.Repeat(-1, hashSize).ToArray();
            }

            public void Run(IProgress<int> progressCallback, CancellationToken ct)
            {
                double minX = double.PositiveInfinity, minY = double.PositiveInfinity;
                double maxX = double.NegativeInfinity, maxY = double.NegativeInfinity;
                var ids = new int[n];
                for (int i = 0; i < n; i++)
                {
                    double x = coords[2 * i], y = coords[2 * i + 1];
                    minX = Math.Min(minX, x); minY = Math.Min(minY, y);
                    maxX = Math.Max(maxX, x); maxY = Math.Max(maxY, y);
                    ids[i] = i;
                }
                double mx = (minX + maxX) / 2, my = (minY + maxY) / 2;

                // Seed: the point nearest the centre, its nearest neighbour, and the third point
                // giving the smallest circumcircle.
                int i0 = 0, i1 = 0, i2 = 0;
                double minDist = double.PositiveInfinity;
                for (int i = 0; i < n; i++)
                {
                    // Squared distances are enough for finding the nearest point.
                    double d = Dist(mx, my, coords[2 * i], coords[2 * i + 1]);
                    if (d < minDist) { i0 = i; minDist = d; }
                }
                double i0x = coords[2 * i0], i0y = coords[2 * i0 + 1];
                minDist = double.PositiveInfinity;
                for (int i = 0; i < n; i++)
                {
                    if (i == i0) continue;
                    double d = Dist(i0x, i0y, coords[2 * i], coords[2 * i + 1]);
                    // d > 0 keeps a duplicate of i0 from becoming the second seed point.
                    if (d < minDist && d > 0) { i1 = i; minDist = d; }
                }
                double i1x = coords[2 * i1], i1y = coords[2 * i1 + 1];
                double minRadius = double.PositiveInfinity;
                for (int i = 0; i < n; i++)
                {
                    if (i == i0 || i == i1) continue;
                    double r = Circumradius(i0x, i0y, i1x, i1y, coords[2 * i], coords[2 * i + 1]);
                    if (r < minRadius) { i2 = i; minRadius = r; }
                }
                // A collinear triple makes the determinant in Circumcenter zero, which gives an
                // infinite or NaN radius. If no triple does better, or only two points exist,
                // minRadius stays there and the run stops.
                if (double.IsInfinity(minRadius) || double.IsNaN(minRadius))
                    throw new ArgumentException("No Delaunay triangulation exists for these points (all collinear or equal).");
                double i2x = coords[2 * i2], i2y = coords[2 * i2 + 1];

                // Orient returns true for counterclockwise, so swapping the last two points makes
                // the seed triangle clockwise, the winding that every triangle keeps.
                if (Orient(i0x, i0y, i1x, i1y, i2x, i2y))
                {
                    int t = i1; i1 = i2; i2 = t;
                    double tx = i1x; i1x = i2x; i2x = tx;
                    double ty = i1y; i1y = i2y; i2y = ty;
                }

                Circumcenter(i0x, i0y, i1x, i1y, i2x, i2y, out cx, out cy);
                var dists = new double[n];
                for (int i = 0; i < n; i++)
                    dists[i] = Dist(coords[2 * i], coords[2 * i + 1], cx, cy);
                // Array.Sort with a key array reorders ids together with dists, so points are
                // inserted outward from the circumcentre.
                Array.Sort(dists, ids);

                // Initial hull i0 → i1 → i2 → i0, with hullTri pointing at the seed triangle's
                // half-edges 0, 1 and 2.
                hullStart = i0;
                int hullSize = 3;
                hullNext[i0] = hullPrev[i2] = i1;
                hullNext[i1] = hullPrev[i0] = i2;
                hullNext[i2] = hullPrev[i1] = i0;
                hullTri[i0] = 0; hullTri[i1] = 1; hullTri[i2] = 2;
                hullHash[HashKey(i0x, i0y)] = i0;
                hullHash[HashKey(i1x, i1y)] = i1;
                hullHash[HashKey(i2x, i2y)] = i2;
                trianglesLen = 0;
                AddTriangle(i0, i1, i2, -1, -1, -1);

                double xp = 0, yp = 0;
                int lastPercent = -1;
                for (int k = 0; k < ids.Length; k++)
                {
                    if (ct.IsCancellationRequested)
                        return;
                    // The long product keeps 100 * k from overflowing on large inputs; point 250
                    // of 1000 gives 25.
                    int percent = (int)(100L * k / ids.Length);
                    if (percent != lastPercent)
                    {
                        progressCallback?.Report(percent);
                        lastPercent = percent;
                    }

                    int i = ids[k];
                    double x = coords[2 * i], y = coords[2 * i + 1];
                    // Near-duplicates and the seed points are skipped.
                    if (k > 0 && Math.Abs(x - xp) <= Epsilon && Math.Abs(y - yp) <= Epsilon) continue;
                    xp = x; yp = y;
                    if (i == i0 || i == i1 || i == i2) continue;

                    // A visible hull edge, found through the angular hash.
                    int start = 0;
                    // Probes the buckets from the point's own angle onward, wrapping around, until
                    // one holds a point that is still on the hull.
                    for (int j = 0, key = HashKey(x, y); j < hashSize; j++)
                    {
                        start = hullHash[(key + j) % hashSize];
                        if (start != -1 && start != hullNext[start]) break;
                    }
                    // Steps back one hull point so that the walk also covers the edge just before
                    // the hashed one.
                    start = hullPrev[start];
                    int e = start, q;
                    while (true)
                    {
                        q = hullNext[e];
                        // Edge e → q is visible when x, y, e, q turn counterclockwise, that is,
                        // when the point lies outside the clockwise hull at that edge.
                        if (Orient(x, y, coords[2 * e], coords[2 * e + 1], coords[2 * q], coords[2 * q + 1])) break;
                        e = q;
                        if (e == start) { e = -1; break; }
                    }
                    // A full loop with no visible edge: the point is skipped and no triangle is
                    // added.
                    if (e == -1) continue;

                    // First new triangle e, i, next(e). Its third half-edge is twinned with the
                    // old hull edge from e, and Legalize returns the half-edge that becomes i's
                    // hull edge.
                    int tr = AddTriangle(e, i, hullNext[e], -1, -1, hullTri[e]);
                    hullTri[i] = Legalize(tr + 2);
                    hullTri[e] = tr;
                    hullSize++;

                    // Forward along the hull.
                    int nx = hullNext[e];
                    // Walks forward while the next hull edge is also visible, adding a triangle on
                    // each edge and removing the point it passes.
                    while (Orient(x, y, coords[2 * nx], coords[2 * nx + 1], coords[2 * (q = hullNext[nx])], coords[2 * q + 1]))
                    {
                        tr = AddTriangle(nx, i, q, hullTri[i], -1, hullTri[nx]);
                        hullTri[i] = Legalize(tr + 2);
                        // The self-link marks nx as off the hull, which the hash probe relies on.
                        hullNext[nx] = nx;
                        hullSize--;
                        nx = q;
                    }

                    // Backward along the hull.
                    if (e == start)
                    {
                        // Needed only when the visible edge found was the walk's starting edge,
                        // since earlier edges may then be visible too; the same adding and removal
                        // runs backward.
                        while (Orient(x, y, coords[2 * (q = hullPrev[e])], coords[2 * q + 1], coords[2 * e], coords[2 * e + 1]))
                        {
                            tr = AddTriangle(q, i, e, -1, hullTri[e], hullTri[q]);
                            Legalize(tr + 2);
                            hullTri[q] = tr;
                            hullNext[e] = e;
                            hullSize--;
                            e = q;
                        }
                    }

                    // Splices i into the hull between e and nx and records both points in the hash
                    // again.
                    hullStart = hullPrev[i] = e;
                    hullNext[e] = hullPrev[nx] = i;
                    hullNext[i] = nx;
                    hullHash[HashKey(x, y)] = i;
                    hullHash[HashKey(coords[2 * e], coords[2 * e + 1])] = e;
                }

                // Collects the final hull by walking hullNext from hullStart.
                Hull = new int[hullSize];
                for (int i = 0, e = hullStart; i < hullSize; i++)
                {
                    Hull[i] = e;
                    e = hullNext[e];
                }
                // Trims to the slots actually used; trianglesLen counts half-edges, three per
                // triangle.
                Triangles = triangles.Take(trianglesLen).ToArray();
                Halfedges = halfedges.Take(trianglesLen).ToArray();
                progressCallback?.Report(100);
            }

            private int HashKey(double x, double y)
            {
                // PseudoAngle lies in [0, 1], and the modulo folds the value 1 back onto bucket 0.
                return (int)Math.Floor(PseudoAngle(x - cx, y - cy) * hashSize) % hashSize;
            }

            /// <summary>
            /// Flips edges until the triangles on both sides of each checked half-edge pass the
            /// empty-circle test, keeping pending edges on edgeStack instead of recursing.
            /// </summary>
            private int Legalize(int a)
            {
                int i = 0;
                int ar;
                while (true)
                {
                    int b = halfedges[a];
                    int a0 = a - a % 3;
                    // In triangle a0, al is the half-edge after a and ar the one before it; b is
                    // a's twin in triangle b0, and bl is the half-edge before b.
                    ar = a0 + (a + 2) % 3;
                    if (b == -1)
                    {
                        // A hull edge has no neighbour to test, so the next pending edge is popped
                        // or the method finishes.
                        if (i == 0) break;
                        a = edgeStack[--i];
                        continue;
                    }
                    int b0 = b - b % 3;
                    int al = a0 + (a + 1) % 3;
                    int bl = b0 + (b + 2) % 3;
                    // p0 is the corner opposite a in its triangle, pr and pl are the ends of the
                    // shared edge, and p1 is the corner opposite it in the other triangle.
                    int p0 = triangles[ar], pr = triangles[a], pl = triangles[al], p1 = triangles[bl];
                    bool illegal = InCircle(coords[2 * p0], coords[2 * p0 + 1], coords[2 * pr], coords[2 * pr + 1],
                        coords[2 * pl], coords[2 * pl + 1], coords[2 * p1], coords[2 * p1 + 1]);
                    // When p1 lies inside the circle through p0, pr and pl, the shared edge is
                    // replaced by the edge p0–p1.
                    if (illegal)
                    {
                        triangles[a] = p1;
                        triangles[b] = p0;
                        int hbl = halfedges[bl];
                        // The flipped edge may be referenced from the hull; point it at the new triangle.
                        if (hbl == -1)
                        {
                            // If bl was a hull edge, the hull point that referenced it must now
                            // use a; that point is found by walking the hull backward.
                            int e = hullStart;
                            do
                            {
                                if (hullTri[e] == bl)
                                {
                                    hullTri[e] = a;
                                    break;
                                }
                                e = hullPrev[e];
                            } while (e != hullStart);
                        }
                        Link(a, hbl);
                        Link(b, halfedges[ar]);
                        Link(ar, bl);
                        // br, the other changed edge of the neighbour, is queued so that it is
                        // rechecked after a.
                        int br = b0 + (b + 1) % 3;
                        if (i < edgeStack.Length)
                            edgeStack[i++] = br;
                    }
                    else
                    {
                        if (i == 0) break;
                        a = edgeStack[--i];
                    }
                }
                // ar of the last half-edge examined; Run stores it as the inserted point's hull
                // half-edge.
                return ar;
            }

            private void Link(int a, int b)
            {
                // Twins are set in both directions; -1 marks a hull edge and gets no back-link.
                halfedges[a] = b;
                if (b != -1) halfedges[b] = a;
            }

            private int AddTriangle(int i0, int i1, int i2, int a, int b, int c)
            {
                // Appends at trianglesLen and returns the first half-edge index; a, b and c become
                // the twins of the edges i0→i1, i1→i2 and i2→i0.
                int t = trianglesLen;
                triangles[t] = i0;
                triangles[t + 1] = i1;
                triangles[t + 2] = i2;
                Link(t, a);
                Link(t + 1, b);
                Link(t + 2, c);
                trianglesLen += 3;
                return t;
            }
        }

        /// <summary>
        /// True when p, q, r turn counterclockwise (y up).
        /// </summary>
        private static bool Orient(double px, double py, double qx, double qy, double rx, double ry)
        {
            // Sign of the cross product: p(0,0), q(1,0), r(1,1) give 0·0 − 1·1 = −1, so the result
            // is true.
            return (qy - py) * (rx - qx) - (qx - px) * (ry - qy) < 0;
        }

        private static double PseudoAngle(double dx, double dy)
        {
            // A cheap angle measure that rises monotonically with the true angle: (1,0) gives 0.5,
            // (0,1) 0.75, (−1,0) 0 and (0,−1) 0.25.
            double p = dx / (Math.Abs(dx) + Math.Abs(dy));
            return (dy > 0 ? 3 - p : 1 + p) / 4;
        }

        private static double Dist(double ax, double ay, double bx, double by)
        {
            double dx = ax - bx, dy = ay - by;
            // Squared distance; every caller only compares or sorts the values, so no square root
            // is needed.
            return dx * dx + dy * dy;
        }

        private static bool InCircle(double ax, double ay, double bx, double by, double cx, double cy, double px, double py)
        {
            double dx = ax - px, dy = ay - py;
            double ex = bx - px, ey = by - py;
            double fx = cx - px, fy = cy - py;
            double ap = dx * dx + dy * dy;
            double bp = ex * ex + ey * ey;
            double cp = fx * fx + fy * fy;
            // The 3×3 determinant of a, b and c relative to p, each row extended by its squared
            // length; Legalize takes a negative value as p lying inside their circle.
            return dx * (ey * cp - bp * fy) - dy * (ex * cp - bp * fx) + ap * (ex * fy - ey * fx) < 0;
        }

        private static double Circumradius(double ax, double ay, double bx, double by, double cx, double cy)
        {
            Circumcenter(ax, ay, bx, by, cx, cy, out double x, out double y);
            // Squared radius, because Dist returns squares.
            return Dist(x, y, ax, ay);
        }

        private static void Circumcenter(double ax, double ay, double bx, double by, double cx, double cy, out double x, out double y)
        {
            double dx = bx - ax, dy = by - ay;
            double ex = cx - ax, ey = cy - ay;
            double bl = dx * dx + dy * dy;
            double cl = ex * ex + ey * ey;
            // Zero for collinear points, which makes the centre infinite or NaN. For a(0,0),
            // b(2,0), c(0,2): d = 0.5/4 = 0.125 and the centre is (1, 1).
            double d = 0.5 / (dx * ey - dy * ex);
            x = ax + (ey * bl - dy * cl) * d;
            y = ay + (dx * cl - ex * bl) * d;
        }
    }
}
