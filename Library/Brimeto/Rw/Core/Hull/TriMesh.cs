/*
 * Index arithmetic for meshes whose triangles own consecutive half-edges 3t, 3t+1 and 3t+2, plus a
 * walk around a vertex using a twin table in which -1 marks a boundary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Brimeto.Rw.Core.Hull
{
	public static class TriMesh
	{
		public static ValueTuple<int, int, int> EdgesOfTriangle(int t)
		{
			int item = 3 * t;
			return new ValueTuple<int, int, int>(item, item + 1, item + 2);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int TriangleOfEdge(int e)
		{
			return e / 3;
		}

		/// <summary>
		/// Cycles within the triangle, e.g. 5 (5 % 3 = 2) goes back to 3.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int NextHalfEdge(int e)
		{
			if (e % 3 != 2)
			{
				return e + 1;
			}
			return e - 2;
		}

		/// <summary>
		/// Cycles backwards, e.g. 3 goes to 5.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static int PreviousHalfEdge(int e)
		{
			if (e % 3 != 0)
			{
				return e - 1;
			}
			return e + 2;
		}

		/// <summary>
		/// Yields e, then half-edges that end at the same vertex as e, stepping through the twin of
		/// each next half-edge. If that walk hits a boundary instead of returning to e, it
		/// continues in the other direction from e's twin.
		/// </summary>
		public static IEnumerable<int> EdgesAroundPoint(int e, int[] halfEdges)
		{
			yield return e;
			int rev = halfEdges[TriMesh.NextHalfEdge(e)];
			while (rev != -1 && rev != e)
			{
				yield return rev;
				rev = halfEdges[TriMesh.NextHalfEdge(rev)];
			}
			if (rev != e)
			{
				rev = TriMesh.PreviousHalfEdge(halfEdges[e]);
				while (rev > -1 && rev != e)
				{
					yield return rev;
					rev = TriMesh.PreviousHalfEdge(halfEdges[rev]);
				}
			}
			yield break;
		}
	}
}
