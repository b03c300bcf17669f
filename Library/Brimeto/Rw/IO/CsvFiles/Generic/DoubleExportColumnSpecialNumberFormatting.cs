/*
 * Number formatting choices for double columns: Default is zero, OmitNanAndInfinity is one.
 */
namespace Brimeto.Rw.IO.CsvFiles.Generic;

public enum DoubleExportColumnSpecialNumberFormatting
{
    Default,
    OmitNanAndInfinity
}
