/*
 * Classifies a CurvatureAndCantSegmentSide value: one test accepts exactly Left or Right, the
 * other exactly the LeftToRight or RightToLeft transitions.
 */
namespace JalneLin.Alignments.ReferenceRails {

	public static class CurvatureAndCantSegmentSideExtensions {

		public static bool IsEitherLeftXorRight(this CurvatureAndCantSegmentSide s) {
			return s == CurvatureAndCantSegmentSide.Left || s == CurvatureAndCantSegmentSide.Right;
		}

		public static bool IsSpecialCase(this CurvatureAndCantSegmentSide s) {
			return s == CurvatureAndCantSegmentSide.LeftToRight
				|| s == CurvatureAndCantSegmentSide.RightToLeft;
		}
	}

}
