/*
 * Pairs a column header with a per-item text value; contravariant T lets a base-type column serve
 * derived items.
 */
namespace Brimeto.Rw.IO.CsvFiles.Generic;

public interface ICsvExportColumn<in T>
{
    string Header { get; }

    string Value(T item);
}
