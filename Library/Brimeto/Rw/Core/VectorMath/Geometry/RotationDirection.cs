/*
 * Gives a rotation sense: counterclockwise is 0 and clockwise is 1.
 */
namespace Brimeto.Rw.Core.VectorMath.Geometry {

	public enum RotationDirection {
		Counterclockwise = 0,
		Clockwise = 1
	}
}
