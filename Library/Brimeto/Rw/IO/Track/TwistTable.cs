/*
 * Loads a twist table from a semicolon-separated CSV source, adding each station and roll-out pair
 * to the base table in file order.
 */
using System.Globalization;
using System.IO;
using static Brimeto.Rw.Core.Track.ItalyTwist;
using Brimeto.Rw.IO.CsvFiles;

namespace Brimeto.Rw.IO.Track
{
  public class TwistTable : Core.Track.ItalyTwist.TwistTable
  {
    public TwistTable(string filename)
    {
      using (var stream = new FileStream(filename, FileMode.Open))
      {
        LoadTable(stream);
      }
    }

    public TwistTable(Stream stream)
    {
      LoadTable(stream);
    }

    private void LoadTable(Stream stream)
    {
      var reader = new CsvStreamReader(stream);
      reader.CommentQualifier = "#";
      reader.FieldSeparator = ';';
      reader.StringDelimiter = '"';
      foreach (var row in reader.ReadCsvItems())
      {
        // Rows without exactly two fields are skipped. Values parse with the invariant culture, so
        // "12.5; 0.003" gives station 12.5 and roll-out 0.003, and malformed numbers throw.
        if (row.Length != 2) continue;
        var station = double.Parse(row[0].Trim(), CultureInfo.InvariantCulture);
        var rollOut = double.Parse(row[1].Trim(), CultureInfo.InvariantCulture);
        AddLine(station, rollOut);
      }
    }
  }
}
