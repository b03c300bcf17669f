/*
 * Holds a triangle mesh as a shared point array plus a flat index array in which triangle t owns
 * half-edges 3t, 3t+1 and 3t+2, each naming its start vertex. The constructor validates the
 * indices and builds a twin table that pairs opposite half-edges of neighbouring triangles, with
 * -1 where no neighbour exists. Area, uniform random surface sampling and a debug table are
 * derived from these arrays through TriMesh's index arithmetic. Write and Read convert the mesh to
 * and from a line format of "v;x;y;z" and "t;i;j;k" records.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;

namespace Brimeto.Rw.Core.Hull
{
	public sealed class Mesh3D
	{
		private readonly Point3D[] points;


		/// <summary>
		/// Three vertex indices per triangle; entry e is the start vertex of half-edge e, and its
		/// end vertex is the entry at TriMesh.NextHalfEdge(e).
		/// </summary>
		private readonly int[] triangleEdges;


		/// <summary>
		/// Parallel to triangleEdges: entry e is the opposite half-edge in the neighbouring
		/// triangle, or -1 on a boundary.
		/// </summary>
		private readonly int[] adjacentTriangleEdges;

		public Mesh3D(Point3D[] vertices, int[] triangleEdges)
		{
			if (vertices == null || triangleEdges == null)
			{
				throw new ArgumentNullException("Argument is null");
			}
			// Adjacency is computed before any field is set, so invalid input throws without
			// leaving a partly built mesh; the caller's arrays are kept by reference, not copied.
			this.adjacentTriangleEdges = Mesh3D.ComputeAdjacentEdges(triangleEdges, vertices.Length);
			this.points = vertices;
			this.triangleEdges = triangleEdges;
		}

		/// <summary>
		/// For each half-edge start-&gt;end, scans only the half-edges of later triangles for one
		/// running end-&gt;start and records the pair in both directions; a later half-edge running
		/// start-&gt;end means two triangles disagree in winding and is rejected. Also requires
		/// every vertex index to be referenced at least once. The scan is quadratic in the number
		/// of half-edges.
		/// </summary>
		private static int[] ComputeAdjacentEdges(int[] triangleEdges, int numberOfVertices)
		{
			int edgeCount = triangleEdges.Length;
			if (edgeCount % 3 != 0)
			{
				throw new ArgumentException("Triangle indices not multiple of 3");
			}
			// With no vertices the index range check is skipped and an empty table is returned.
			if (numberOfVertices == 0)
			{
				return Array.Empty<int>();
			}
			HashSet<int> usedVertices = new HashSet<int>();
			int[] result = Mesh3D.Fill(edgeCount, -1);
			int edge = 0;
			while (edge < edgeCount)
			{
				int startVertex = triangleEdges[edge];
				if (startVertex < 0 || startVertex >= numberOfVertices)
				{
					throw new ArgumentException(string.Format("Bad vertex index {0}, must be between 0 and {1}", startVertex, numberOfVertices));
				}
				usedVertices.Add(startVertex);
				int endVertex = triangleEdges[TriMesh.NextHalfEdge(edge)];
				// First half-edge of the next triangle, e.g. edge 4 gives 4 + 3 - 1 = 6, so a
				// triangle never pairs with itself.
				int i = edge + 3 - edge % 3;
				while (i < edgeCount)
				{
					if (triangleEdges[i] == endVertex)
					{
						if (triangleEdges[TriMesh.PreviousHalfEdge(i)] == startVertex)
						{
							throw new ArgumentException(string.Format("Non-orientable edge {0} to {1}", startVertex, endVertex));
						}
						if (triangleEdges[TriMesh.NextHalfEdge(i)] == startVertex)
						{
							result[edge] = i;
							result[i] = edge;
						}
					}
					i++;
				}
				edge++;
			}
			// A vertex that no triangle uses makes the counts differ and is rejected.
			if (usedVertices.Count != numberOfVertices)
			{
				throw new ArgumentException(string.Format("Vertex count mismatch: found {0}, was provided {1}", usedVertices.Count, numberOfVertices));
			}
			return result;
		}

		private static int[] Fill(int n, int value)
		{
			int[] array = new int[n];
			for (int i = 0; i < n; i++)
			{
				array[i] = value;
			}
			return array;
		}

		public int NumberOfPoints
		{
			get
			{
				return this.points.Length;
			}
		}

		public int NumberOfTriangles
		{
			get
			{
				return this.triangleEdges.Length / 3;
			}
		}

		public int NumberOfEdges
		{
			get
			{
				return this.triangleEdges.Length;
			}
		}

		public IReadOnlyList<Point3D> Vertices
		{
			get
			{
				return this.points;
			}
		}

		public IReadOnlyList<int> TriangleEdges
		{
			get
			{
				return this.triangleEdges;
			}
		}

		/// <summary>
		/// These three properties return the stored arrays themselves, typed as read-only lists.
		/// </summary>
		public IReadOnlyList<int> AdjacentHalfEdges
		{
			get
			{
				return this.adjacentTriangleEdges;
			}
		}

		public void GetTriangle(int t, out Point3D a, out Point3D b, out Point3D c)
		{
			int i;
			int j;
			int k;
			this.GetTriangleIndices(t, out i, out j, out k);
			a = this.points[i];
			b = this.points[j];
			c = this.points[k];
		}

		/// <summary>
		/// Triangle t reads entries 3t to 3t+2, e.g. t = 2 needs entries 6, 7 and 8, so the array
		/// must hold at least 9 entries.
		/// </summary>
		public void GetTriangleIndices(int t, out int i, out int j, out int k)
		{
			int num = 3 * t;
			int num2 = num + 1;
			int num3 = num + 2;
			if (num < 0 || num3 >= this.triangleEdges.Length)
			{
				throw new ArgumentOutOfRangeException("Triangle index out of range");
			}
			i = this.triangleEdges[num];
			j = this.triangleEdges[num2];
			k = this.triangleEdges[num3];
		}

		public double GetArea()
		{
			double num = 0.0;
			for (int i = 0; i < this.NumberOfTriangles; i++)
			{
				num += this.GetAreaOfTriangle(i);
			}
			return num;
		}

		/// <summary>
		/// Half the length of the cross product of the two edges leaving the first vertex.
		/// </summary>
		public double GetAreaOfTriangle(int t)
		{
			Point3D p;
			Point3D q;
			Point3D point3D;
			this.GetTriangle(t, out p, out q, out point3D);
			Vector3D a = new Vector3D(p, q);
			Vector3D b = new Vector3D(p, point3D);
			Vector3D vector3D = Vector3D.CrossProduct(a, b);
			return vector3D.Length() / 2.0;
		}
		public OrientedBoundingBox3D GetBoundingBox()
		{
			return new OrientedBoundingBox3D(Vector3D.YAxis, this.points, false);
		}

		/// <summary>
		/// Gives each triangle a share of the samples proportional to its area, rounded up, then
		/// removes the surplus one at a time from randomly chosen triangles that still have
		/// samples. Example: 10 samples over three equal triangles gives ceil(3.33) = 4 each, 12 in
		/// total, so 2 are removed. Points are produced lazily, triangle by triangle.
		/// </summary>
		public IEnumerable<Point3D> SampleMesh(int samples, Random rnd = null)
		{
			int n = this.NumberOfTriangles;
			if (n == 0 || samples <= 0)
			{
				yield break;
			}
			if (rnd == null)
			{
				rnd = new Random();
			}
			double[] areas = new double[n];
			double totalArea = 0.0;
			for (int i = 0; i < n; i++)
			{
				double areaOfTriangle = this.GetAreaOfTriangle(i);
				totalArea += areaOfTriangle;
				areas[i] = areaOfTriangle;
			}
			int[] distribution = new int[n];
			int endDist = 0;
			for (int j = 0; j < n; j++)
			{
				int num = (int)Math.Ceiling((double)samples * areas[j] / totalArea);
				endDist += num;
				distribution[j] = num;
			}
			int rnem = endDist - samples;
			// Only triangles with a positive count are decremented, so no count goes negative.
			while (rnem > 0)
			{
				int num2 = rnd.Next(n);
				if (distribution[num2] > 0)
				{
					distribution[num2]--;
					rnem--;
				}
			}
			for (int t = 0; t < n; t++)
			{
				using (IEnumerator<Point3D> enumerator2 = this.SampleTriangle(t, distribution[t], rnd).GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						Point3D point = enumerator2.Current;
						yield return point;
					}
				}
			}
			yield break;
		}

		/// <summary>
		/// Draws two uniform numbers and, when their sum exceeds 1, reflects both so the point
		/// falls in the triangle rather than the other half of the parallelogram; e.g. 0.7 and 0.6
		/// become 0.3 and 0.4. This keeps the distribution uniform over the triangle.
		/// </summary>
		public IEnumerable<Point3D> SampleTriangle(int t, int samples, Random rnd = null)
		{
			if (rnd == null)
			{
				rnd = new Random();
			}
			Point3D a;
			Point3D b;
			Point3D c;
			this.GetTriangle(t, out a, out b, out c);
			Vector3D vector3D = new Vector3D(a, b);
			Vector3D v = new Vector3D(a, c);
			while (samples > 0)
			{
				double num = rnd.NextDouble();
				double num2 = rnd.NextDouble();
				if (num + num2 > 1.0)
				{
					num = 1.0 - num;
					num2 = 1.0 - num2;
				}
				Point3D point = a + num * vector3D + num2 * v;
				yield return point;
				samples--;
			}
			yield break;
		}

		public override string ToString()
		{
			double area = this.GetArea();
			return string.Format(NumberFormatInfo.InvariantInfo, "Mesh3D: {0} triangles, {1} points, area {2}", this.NumberOfTriangles, this.NumberOfPoints, area);
		}

		/// <summary>
		/// One row per half-edge: start and end vertex, next and previous half-edge, owning
		/// triangle and twin (-1 on a boundary).
		/// </summary>
		public string ToTableString()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("Edges: start end next prev triangle adjacent");
			stringBuilder.AppendLine("----------------------------------------------");
			int i = 0;
			while (i < this.NumberOfEdges)
			{
				int num = TriMesh.TriangleOfEdge(i);
				stringBuilder.AppendFormat(NumberFormatInfo.InvariantInfo, "{0,4} {1,4} {2,4} {3,4} {4,8} {5,8}", new object[]
				{
					this.triangleEdges[i],
					this.triangleEdges[TriMesh.NextHalfEdge(i)],
					TriMesh.NextHalfEdge(i),
					TriMesh.PreviousHalfEdge(i),
					num,
					this.adjacentTriangleEdges[i]
				});
				stringBuilder.AppendLine();
				i++;
			}
			return stringBuilder.ToString();
		}


		/// <summary>
		/// Writes all vertices first, then triangles, with invariant culture so the text reads back
		/// the same on any locale; E14 keeps enough digits for a close round trip of each double.
		/// </summary>
		public static void Write(Mesh3D mesh, TextWriter w)
		{
			if (mesh == null)
			{
				throw new ArgumentNullException("mesh");
			}
			if (w == null)
			{
				throw new ArgumentNullException("w");
			}
			NumberFormatInfo numberFormatInfo = NumberFormatInfo.InvariantInfo;
			Point3D[] array = mesh.points;
			for (int i = 0; i < array.Length; i++)
			{
				Point3D point3D = array[i];
				w.WriteLine(string.Format(numberFormatInfo, "v;{0:E14};{1:E14};{2:E14}", new object[]
				{
					point3D.X,
					point3D.Y,
					point3D.Z
				}));
			}
			for (int j = 0; j < mesh.NumberOfTriangles; j++)
			{
				int num = mesh.triangleEdges[3 * j];
				int num2 = mesh.triangleEdges[3 * j + 1];
				int num3 = mesh.triangleEdges[3 * j + 2];
				w.WriteLine(string.Format(numberFormatInfo, "t;{0};{1};{2}", new object[]
				{
					num,
					num2,
					num3
				}));
			}
		}

		/// <summary>
		/// Blank lines are skipped; every other line must have exactly four semicolon-separated
		/// fields with a one-character tag of 'v' or 't', or InvalidDataException carries the line.
		/// Triangle indices refer to vertices in the order read, and the constructor then checks
		/// them.
		/// </summary>
		public static Mesh3D Read(TextReader r)
		{
			if (r == null)
			{
				throw new ArgumentNullException("r");
			}
			NumberFormatInfo numberFormatInfo = NumberFormatInfo.InvariantInfo;
			List<Point3D> vertices = new List<Point3D>();
			List<int> triangleEdges = new List<int>();
			string line;
			while ((line = r.ReadLine()) != null)
			{
				if (line.Length != 0)
				{
					string[] fields = line.Split(new char[]
					{
						';'
					});
					if (fields.Length != 4 || fields[0].Length != 1)
					{
						throw new InvalidDataException(line);
					}
					char c = fields[0][0];
					if (c != 't')
					{
						if (c != 'v')
						{
							throw new InvalidDataException(line);
						}
						double x;
						double y;
						double z;
						if (!double.TryParse(fields[1], NumberStyles.Float, numberFormatInfo, out x) || !double.TryParse(fields[2], NumberStyles.Float, numberFormatInfo, out y) || !double.TryParse(fields[3], NumberStyles.Float, numberFormatInfo, out z))
						{
							throw new InvalidDataException(line);
						}
						vertices.Add(new Point3D(x, y, z));
					}
					else
					{
						int i;
						int j;
						int k;
						if (!int.TryParse(fields[1], NumberStyles.Integer, numberFormatInfo, out i) || !int.TryParse(fields[2], NumberStyles.Integer, numberFormatInfo, out j) || !int.TryParse(fields[3], NumberStyles.Integer, numberFormatInfo, out k))
						{
							throw new InvalidDataException(line);
						}
						triangleEdges.Add(i);
						triangleEdges.Add(j);
						triangleEdges.Add(k);
					}
				}
			}
			if (vertices.Count == 0)
			{
				throw new InvalidDataException("No vertices");
			}
			return new Mesh3D(vertices.ToArray(), triangleEdges.ToArray());
		}
	}
}
