/*
 * Reports no intersection, one shared point or a coincident overlap, as ints 0 to 2.
 */
namespace Brimeto.Rw.Core.VectorMath.Geometry {

	public enum LineSegment2DIntersectionType : int {
		None = 0,
		SinglePointIntersection = 1,
		CoincidentOverlap = 2
	}
}
