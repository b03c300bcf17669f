/*
 * Writes three kinds of space-separated text files for rail survey observations, each class
 * wrapping its own CSV file that uses a double-quote qualifier and the platform newline. Each
 * constructor first adds a header row (an "ST" station row or a "$" row), then the append methods
 * add one row per observed point, and Save calls Utils.IO.CreatePathRecursive on the file name
 * before writing. Before writing, names and codes have any double quote replaced by an underscore,
 * and numbers are formatted in invariant culture with a fixed number of decimals.
 */
namespace Brimeto.Rw.Cylenix.Core.Exports
{
  using System;
  using System.Globalization;
  using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;
  using Brimeto.Rw.Core.Units;
  using Brimeto.Rw.Cylenix.Core.Utils;

  public class ExportKokesRail
  {
    public class KokesRailRecFile
    {
      private readonly CSVFile _file;

      public KokesRailRecFile(string stationingName, double instrumentHeight)
      {
        // The separators and qualifier are fixed here and are not exposed for callers to change.
        this._file = new CSVFile
        {
          FieldSeparator = ' ',
          LineSeparator  = Environment.NewLine,
          TextQualifier  = '\"'
        } ;
        var row = new CSVRow();
        row.Add("ST");
        // A name such as A"1 is written as A_1, so it cannot clash with the quote qualifier.
        row.Add(stationingName.Replace(this._file.TextQualifier, '_'));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.000}", instrumentHeight));
        this._file.Add(row);
      }

      /// <summary>
      /// Writes an "OR" row holding the name, the slope distance and prism height with three
      /// decimals, then the horizontal and vertical angles in gon with five decimals; an hz of
      /// 123.456789 gon is written as "123.45679".
      /// </summary>
      public void AppendOrientationPoint(string pointName, string pointCode, double sd, Angle hz, Angle v, double prismHeight)
      {
        var row = new CSVRow();
        row.Add("OR");
        row.Add(pointName.Replace(this._file.TextQualifier, '_'));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.000}", sd));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.000}", prismHeight));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.00000}", hz.Gon));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.00000}", v.Gon));
        // The code field is optional: an empty code gives a six-field row instead of seven.
        if (pointCode != string.Empty)
        {
          row.Add(pointCode.Replace(this._file.TextQualifier, '_'));
        }
        this._file.Add(row);
      }

      public void Save(string fileName)
      {
        // The path helper runs before the write so that its preparation of the path is done first.
        Utils.IO.CreatePathRecursive(fileName);
        this._file.Save(fileName);
      }
    }

    public class KokesRailMroFile
    {
      private readonly CSVFile _file;

      /// <summary>
      /// The header row holds "$" followed by the two prism offsets, each with three decimals.
      /// </summary>
      public KokesRailMroFile(double dqPrism, double dhPrism)
      {
        this._file = new CSVFile
        {
          FieldSeparator = ' ',
          LineSeparator  = Environment.NewLine,
          TextQualifier  = '\"'
        } ;
        var row = new CSVRow(); 
        row.Add("$");
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.000}", dqPrism));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.000}", dhPrism));
        this._file.Add(row);
      }

      /// <summary>
      /// The column order differs from the orientation row: the angles come before the slope
      /// distance, gauge and inclination get four decimals, and the code field is written even when
      /// it is empty.
      /// </summary>
      public void AppendPoint(string pointName, string pointCode, double sd, Angle hz, Angle v, double gauge, double inclination, double dhPrism)
      {
        var row = new CSVRow();
        row.Add(pointName.Replace(this._file.TextQualifier, '_'));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.00000}", hz.Gon));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.00000}", v.Gon));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.000}",   sd));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.000}",   dhPrism));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.0000}",  gauge));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.0000}",  inclination));
        row.Add(pointCode.Replace(this._file.TextQualifier, '_'));
        this._file.Add(row);
      }

      public void Save(string fileName)
      {
        Utils.IO.CreatePathRecursive(fileName);
        this._file.Save(fileName);
      }
    }

    public class KokesRailMapMroFile
    {
      private readonly CSVFile _file;

      /// <summary>
      /// The header row holds "$" and the stationing name.
      /// </summary>
      public KokesRailMapMroFile(string stationingName)
      {
        this._file = new CSVFile
        {
          FieldSeparator = ' ',
          LineSeparator  = Environment.NewLine,
          TextQualifier  = '\"'
        } ;
        var row = new CSVRow();
        row.Add("$");
        row.Add(stationingName.Replace(this._file.TextQualifier, '_'));
        this._file.Add(row);
      }

      /// <summary>
      /// Each row holds the name, hz and v with five decimals, sd and target height with three, and
      /// the prism constant with four.
      /// </summary>
      public void AppendPoint(string pointName, double sd, Angle hz, Angle v, double targetHeight, double prismConstant)
      {
        var row = new CSVRow();
        row.Add(pointName.Replace(this._file.TextQualifier, '_'));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.00000}", hz.Gon));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.00000}", v.Gon));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.000}",   sd));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.000}",   targetHeight));
        row.Add(string.Format(CultureInfo.InvariantCulture, "{0:0.0000}",  prismConstant));
        this._file.Add(row);
      }
      public void Save(string fileName)
      {
        Utils.IO.CreatePathRecursive(fileName);
        this._file.Save(fileName);
      }
    }
  }
}
