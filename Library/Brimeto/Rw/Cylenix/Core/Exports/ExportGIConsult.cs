/*
 * Builds a table of named track points with easting, northing, elevation, gauge and cant, and
 * writes it out as a CSV file. The constructor turns a nine-entry header array into seven column
 * titles and can swap in custom converters. Append formats one point per row through the distance
 * converter, and Save writes all collected rows. The separator and qualifier properties pass
 * straight through to the wrapped CSV file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;


namespace Brimeto.Rw.Cylenix.Core.Exports
{
  public class ExportGIConsult
  {
 
    /// <summary>
    /// Each array holds seven column titles followed by two unit labels: titles 2 to 4 take the
    /// unit at index 7 ("m") and titles 5 and 6 the unit at index 8 ("mm") through their {0}
    /// placeholder.
    /// </summary>
    public static readonly Dictionary<string, string[]> DefaultHeaders = new Dictionary<string, string[]>
    {
      {"de" , new string[]{"Name","Code","Rechtswert(Mitte)[{0}]","Hochwert(Mitte)[{0}]","Höhe[{0}]","Spurweite[{0}]","Überhöhung[{0}]","m","mm"}},
      {"en" , new string[]{"Name","Code","Easting(Center)[{0}]","Northing(Center)[{0}]","Elevation[{0}]","Gauge[{0}]","Cant[{0}]","m","mm"}},
    };
 
    
    public delegate string DistanceConverter(double DistanceInMeter, int Precision, DISTANCE_SCALE scale);

    public delegate string AngleConverter(double AngleInGON, int Precision);

    /// <summary>
    /// Formats as fixed-point with Precision decimals in invariant culture. DISTANCE_SMALL
    /// multiplies by 1000, so a gauge of 1.4352 at precision 4 becomes "1435.2000", while
    /// DISTANCE_BIG leaves the value unscaled.
    /// </summary>
    private readonly DistanceConverter _DistanceConverter = (DistanceInMeter, Precision, Scale) => string.Format(CultureInfo.InvariantCulture, "{0:F" + Precision + "}", (((Scale == DISTANCE_SCALE.DISTANCE_SMALL) ? 1000 : 1) * DistanceInMeter));
    /// <summary>
    /// Formats an angle in gon as fixed-point with Precision decimals in invariant culture.
    /// </summary>
    private readonly AngleConverter _AngleConverter = (AngleInGON, Precision) => string.Format(CultureInfo.InvariantCulture, "{0:F" + Precision + "}", AngleInGON);

    private readonly CSVFile          _CSVFile = new CSVFile();
    public string LineSeparator
    {
      get { return _CSVFile.LineSeparator; }
      set { _CSVFile.LineSeparator = value; }
    }
    public char FieldSeparator
    {
      get { return _CSVFile.FieldSeparator; }
      set { _CSVFile.FieldSeparator = value; }
    }
    public char TextQualifier
    {
      get { return _CSVFile.TextQualifier; }
      set { _CSVFile.TextQualifier = value; }
    }
    
    
    public ExportGIConsult() : this(DefaultHeaders["en"], null, null) {}

    public ExportGIConsult(DistanceConverter DC, AngleConverter AC) : this(DefaultHeaders["en"], DC, AC) { }

    public ExportGIConsult(string[] Headers) : this(Headers, null, null) { }

    public ExportGIConsult(string[] Headers, DistanceConverter DC, AngleConverter AC)
    {
      // Exactly nine entries are required because indices 7 and 8 are unit labels that are
      // inserted into the other titles.
      if (Headers.Length != 9)
        throw new ArgumentOutOfRangeException("Headers");
      // Only the first seven entries become columns; for example "Gauge[{0}]" with "mm" becomes
      // "Gauge[mm]". Entries 0 and 1 are added verbatim and are not passed through string.Format.
      for (int i = 0; i < 7; i++)
      {
        if ((i == 0) || (i == 1))
          _CSVFile.Headers.Add(Headers[i]); else
        if ((i == 2) || (i == 3) || (i == 4))
          _CSVFile.Headers.Add(string.Format(CultureInfo.InvariantCulture, Headers[i], Headers[7])); else
          _CSVFile.Headers.Add(string.Format(CultureInfo.InvariantCulture, Headers[i], Headers[8]));
      }

      // A null argument keeps the initializer's default, so a caller may replace one converter
      // without supplying the other.
      _DistanceConverter = (DC == null) ? _DistanceConverter : DC;
      _AngleConverter    = (AC == null) ? _AngleConverter    : AC;
    }

    public void Append(string ID, string Code, double Easting, double Northing, double Elevation, double Gauge, double Cant)
    {
      var R = _CSVFile.NewRow();
      R.Add(ID);
      R.Add(Code);
      // Coordinates and elevation use the big scale and gauge and cant the small one, which with
      // the default converter matches the m and mm header units; every value gets four decimals.
      R.Add(_DistanceConverter.Invoke(Easting  , 4, DISTANCE_SCALE.DISTANCE_BIG));
      R.Add(_DistanceConverter.Invoke(Northing , 4, DISTANCE_SCALE.DISTANCE_BIG));
      R.Add(_DistanceConverter.Invoke(Elevation, 4, DISTANCE_SCALE.DISTANCE_BIG));
      R.Add(_DistanceConverter.Invoke(Gauge    , 4, DISTANCE_SCALE.DISTANCE_SMALL));
      R.Add(_DistanceConverter.Invoke(Cant     , 4, DISTANCE_SCALE.DISTANCE_SMALL));
      _CSVFile.Add(R);
    }

    public void Save(string Filename)
    {
      _CSVFile.Save(Filename);
    }
  }
}
