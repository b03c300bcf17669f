/*
 * Side of a curvature and cant segment, including transitions and Invalid.
 */
namespace JalneLin.Alignments.ReferenceRails;

public enum CurvatureAndCantSegmentSide
{
	None = 0,
	Left = 1,
	Right = 2,
	LeftToRight = 3,
	RightToLeft = 4,
	Invalid = 5
}
