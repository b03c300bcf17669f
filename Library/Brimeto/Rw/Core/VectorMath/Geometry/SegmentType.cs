/*
 * Byte codes for segment kinds; Line aliases LineSegment2D at zero.
 */
namespace Brimeto.Rw.Core.VectorMath.Geometry {

	public enum SegmentType: byte {
		LineSegment2D = 0x00,
		Arc2D = 0x01,
		Line = LineSegment2D
	}
}
