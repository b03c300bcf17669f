/*
 * Two total station scale types: Free is zero and Fixed is one.
 */
namespace Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles;

public enum TotalStationScaleType
{
    Free,
    Fixed
}
