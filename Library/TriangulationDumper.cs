/*
 * Builds a text dump of a triangulation: fixed section headers, one NODE block for each given
 * point index, one EDGE block for each DelaunayEdge, then a closing COORDS header. DumpHull
 * derives the edges from a half-edge array and passes them to DumpMesh, which does all the
 * writing. Node coordinates are multiplied by the shared CoordinateScale and Y is negated.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Brimeto.Rw.Core.Hull;
using Brimeto.Rw.Core.Hull.DelaunayInternal;
using Brimeto.Rw.Core.VectorMath;

internal static class TriangulationDumper
{
    #region Public member functions

    public static string DumpHull(
        IReadOnlyList<Point2D> points,
        IReadOnlyList<int> halfedges)
    {
        // There is one DelaunayEdge for each entry of halfedges, so an empty array produces a dump
        // with headers and nodes but no EDGE blocks.
        var dedges = new DelaunayEdge[halfedges.Count];

        for (int i = 0; i < halfedges.Count; ++i)
        {
            int j = TriMesh.NextHalfEdge(i);
            // Pairs the halfedges value at i with the value at the half-edge returned by
            // TriMesh.NextHalfEdge(i).
            dedges[i] = new DelaunayEdge(i, halfedges[i], halfedges[j], 0.0);
        }

        // Every point index from 0 to Count-1 gets a node, whether or not any edge refers to it.
        return DumpMesh(points, Enumerable.Range(0, points.Count), dedges);
    }

    public static string DumpMesh(
        IReadOnlyList<Point2D> points,
        IEnumerable<int> indices,
        IEnumerable<DelaunayEdge> edges)
    {
        var sb = new StringBuilder();

        sb.AppendLine("[TABLES]");
        sb.AppendLine("[NODES]");
        sb.AppendLine(ResourceStrings.GetString(55947));
        sb.AppendLine(ResourceStrings.GetString(56002));
        sb.AppendLine(ResourceStrings.GetString(56057));

        // All nodes are written before any edge. Each index must be a valid position in points.
        foreach (var i in indices)
            dumpHalfEdgesNode(sb, i, points[i]);

        foreach (var e in edges)
        {
            dumpHalfEdgesEdge(sb, e);
        }

        sb.AppendLine("");
        sb.AppendLine("[COORDS]");

        return sb.ToString();
    }
    #endregion

    #region Private member functions

    private static void dumpHalfEdgesNode(StringBuilder sb,
        int index, Point2D point)
    {
        var provider = NumberFormatInfo.InvariantInfo;
        sb.AppendFormat(provider, "NODE {0}", index);
        sb.AppendLine();
        sb.AppendLine("@TRAVERSE,0");
        sb.AppendLine(ResourceStrings.GetString(55904));
        // Y is negated after scaling. For example, with the default scale the point (1, 2) is
        // written as 5000 and -10000.
        sb.AppendFormat(provider, ResourceStrings.GetString(55930),
            CoordinateScale * point.X,
            -CoordinateScale * point.Y);
        sb.AppendLine();
        sb.AppendFormat(provider, "@NAME, n{0}", index);
        sb.AppendLine();
        sb.AppendLine("*");
        sb.AppendLine(ResourceStrings.GetString(55807));
        sb.AppendLine(ResourceStrings.GetString(55561));
    }

    private static void dumpHalfEdgesEdge(StringBuilder sb,
        DelaunayEdge e)
    {
        var provider = NumberFormatInfo.InvariantInfo;
        // The half-edge number serves as the EDGE id and is written again below as the external
        // id.
        sb.AppendFormat(provider, "EDGE {0} {1} {2} 1",
            e.HalfEdge, // Use half-edge as id
            e.A,
            e.B
        );
        sb.AppendLine();
        sb.AppendLine("@TRAVERSE,0");
        sb.AppendLine(ResourceStrings.GetString(55646));
        sb.AppendFormat(provider, "@EXTERNALID 0, {0}",
            e.HalfEdge
        );
        sb.AppendLine();
        sb.AppendLine("*");
        sb.AppendLine(ResourceStrings.GetString(55482));
        sb.AppendLine(ResourceStrings.GetString(55492));
    }
    #endregion

    #region constants
    /// <summary>
    /// This is a public, writable static field, so changing it affects every later dump.
    /// </summary>
    public static double CoordinateScale = 5000.0;
    #endregion
}
