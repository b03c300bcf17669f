/*
 * Track standard kinds, with Unknown as the zero default.
 */
namespace Brimeto.Rw.JalneLin;

public enum TrackType
{
	Unknown = 0,
	DBNorm = 1,
	Singapore = 2,
	Switzerland = 3,
	Manually = 4,
	DB2020 = 5
}
