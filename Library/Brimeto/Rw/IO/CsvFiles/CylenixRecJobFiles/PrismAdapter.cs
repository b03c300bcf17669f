/*
 * Enumerates three prism adapter positions, valued zero, one and two.
 */
namespace Brimeto.Rw.IO.CsvFiles.CylenixRecJobFiles;

public enum PrismAdapter
{
    Left,
    Center,
    Right
}
