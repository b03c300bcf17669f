namespace Brimeto.Rw.JalneLin;

/// <summary>
/// Numbering starts at 1, so 0 means unset.
/// </summary>
public enum VerticalCurveType
{
	CIRCLE = 1,
	PARABOLA = 2,
	// names the IO track builder (DesignAlignmentTrackBuilder) uses
	Parabolic = PARABOLA,
	CircularArc = CIRCLE
}
