/*
 * Main point classes; the ByCP names alias the first three values.
 */
namespace Brimeto.Rw.JalneLin.Mainpoints;

public enum MainpointClass : byte
{
	Horizontal = 1,
	Vertical,
	Cant,
	CurveByCP = Horizontal,
	HeightByCP = Vertical,
	CantByCP = Cant
}
