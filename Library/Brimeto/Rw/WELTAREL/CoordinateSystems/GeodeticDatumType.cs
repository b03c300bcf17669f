/*
 * Assigns each geodetic datum kind a fixed integer code, with minus one marking an unknown kind.
 */
namespace Brimeto.Rw.WELTAREL.CoordinateSystems;

public enum GeodeticDatumType
{
    Unknown = -1,
    Wgs84 = 0,
    Molodensky = 1,
    MultipleRegression = 2,
    SevenParameter = 3,
    GridDatum = 4,
    RecordWgs84TypeUnusedHere = 5,
    RtcmDatum = 6
}
