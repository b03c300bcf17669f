/*
 * Enumerates five total station resection types, valued zero through four.
 */
namespace Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles;

public enum TotalStationResectionType
{
    Helmert,
    Standard,
    StationSetupPlus,
    FromScFile,
    Local
}
