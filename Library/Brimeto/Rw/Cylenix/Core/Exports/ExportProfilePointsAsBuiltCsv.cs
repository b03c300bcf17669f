/*
 * Produces an as-built CSV of profile points measured from a track trolley, reporting each point
 * against one of two rail reference positions. The constructor builds nine column headers from a
 * thirteen-entry translation array and keeps that array for the side labels. Append converts the
 * profiler measurement into the origin frame, then into track coordinates against several trolley
 * abscissa references. It picks the reference by the sign of the point's X and writes one row.
 * Save writes every collected row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Devices.Prisms;
using Brimeto.Rw.Core.Devices.Profilers;
using Brimeto.Rw.Core.Devices.Trolleys;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;


namespace Brimeto.Rw.Cylenix.Core.Exports
{
  public class ExportProfilePointsAsBuiltCsv
  {
    /// <summary>
    /// Entries 0 to 8 are column titles, 9 and 10 are the left and right labels, and 11 and 12 are
    /// the units. The Italian titles have no placeholder, so no unit appears in them.
    /// </summary>
    public static readonly Dictionary<string, string[]> DefaultTranslations = new Dictionary<string, string[]>
    {
      {"en" , new string[]{"Fix Point","Position","Chainage [{0}]","D0 [{0}]","H0 [{0}]","H [{0}]","Horiz. Projection of gauge [{0}]","Measured superelevation [{0}]","Superelevated rail","left","right","m","mm"}},
      {"de" , new string[]{"Festpunkt" ,"Position","Station [{0}]","D0 [{0}]","H0 [{0}]","H [{0}]","Horiz. Projektion der Spurweite [{0}]","Gemessene Ueberhoehung [{0}]","Überhoehte Schiene","links","rechts","m","mm"}},
      {"it" , new string[]{"Punto Fisso","Posizione","Progressiva","Do","Ho","H","Proiezione OOrizzonale Scartamento","Soperelevazione mm","Soperelevazione rotaia","Sx","Dx","m","mm"}},
    };
    
    public delegate string DistanceConverter(double DistanceInMeter, int Precision, DISTANCE_SCALE Scale);

    public delegate string AngleConverter(double AngleInGON, int Precision);

    private readonly CSVFile        _CSVFile;
    private readonly string[]       _Translations;


    /// <summary>
    /// This default ignores Scale, so a DISTANCE_SMALL value is written unscaled rather than
    /// multiplied by 1000.
    /// </summary>
    private readonly DistanceConverter _DistanceConverter = (DistanceInMeter, Precision, Scale) => string.Format(CultureInfo.InvariantCulture, "{0:F" + Precision + "}", DistanceInMeter);
    private readonly AngleConverter    _AngleConverter    = (AngleInGON,         Precision)        => string.Format(CultureInfo.InvariantCulture, "{0:F" + Precision + "}", AngleInGON);

    public ExportProfilePointsAsBuiltCsv() : this(DefaultTranslations["en"], null, null) {}

    public ExportProfilePointsAsBuiltCsv(DistanceConverter DC, AngleConverter AC) : this(DefaultTranslations["en"], DC, AC) { }

    public ExportProfilePointsAsBuiltCsv(string[] Translations) : this(Translations, null, null) { }

    
    public ExportProfilePointsAsBuiltCsv(string[] Translations, DistanceConverter DC, AngleConverter AC)
    {
      _CSVFile = new CSVFile();
      if (Translations.Length != 13)
        throw new ArgumentOutOfRangeException("Translations");
      // Only column 7 takes the unit at index 12; every other title takes index 11, so "H [{0}]"
      // becomes "H [m]".
      for (int i = 0; i < 9; i++)
        _CSVFile.Headers.Add(string.Format(Translations[i], (i == 7) ? Translations[12] : Translations[11]));
      _Translations = Translations;
      _DistanceConverter = (DC == null) ? _DistanceConverter : DC;
      _AngleConverter    = (AC == null) ? _AngleConverter    : AC;

    }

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

    public void Append(string ID, double Station, GEDOCE20 Trolley, CYLENIXProfiler20 Profiler, Prism Prism, double DistanceInMeter, Angle Theta, bool UseCenterOfRailAsHeightReference)
    {
      var PPC    = Point3D.Undefined;
      var PPCPRO = Point3D.Undefined;
      var PNT    = Point3D.Undefined;
      // When a prism is given, the prism-aware overload computes the point; otherwise the overload
      // without a prism is used.
      if (Prism != null)
        PNT = Profiler.CalculateToOrigin(DistanceInMeter, Theta, Prism);
      else
        PNT = Profiler.CalculateToOrigin(DistanceInMeter, Theta);
      // Only the sign of Pnt2.X is used, to choose the side and the label.
      var Pnt2     = Trolley.ConvertFromOrigin(PNT, Abscissa.ASSE_STESA, Ordinate.VERTICALE, CoordinateSystem.TRACK);
      var innerPPX = Trolley.ConvertFromOrigin(PNT, Abscissa.PPC, Ordinate.VERTICALE, CoordinateSystem.TRACK).X;
      // X always comes from the PPC conversion, while Z comes from ASSE_TRANSVER when
      // UseCenterOfRailAsHeightReference is set; Y is set to zero.
      PPC = Trolley.ConvertFromOrigin(PNT, (UseCenterOfRailAsHeightReference) ? Abscissa.ASSE_TRANSVER : Abscissa.PPC, Ordinate.VERTICALE, CoordinateSystem.TRACK);
      PPC = new Point3D(innerPPX, 0.0, PPC.Z);

      var outerPPX = Trolley.ConvertFromOrigin(PNT, Abscissa.PPCPRO, Ordinate.VERTICALE, CoordinateSystem.TRACK).X;
      // PPCPRO is built the same way: its X comes from PPCPRO, and its Z comes from PPCPRO_H when
      // rail-centre height is requested.
      PPCPRO = Trolley.ConvertFromOrigin(PNT, (UseCenterOfRailAsHeightReference) ? Abscissa.PPCPRO_H : Abscissa.PPCPRO, Ordinate.VERTICALE, CoordinateSystem.TRACK);
      PPCPRO = new Point3D(outerPPX, 0.0, PPCPRO.Z);

      Point3D Measure;
      // A negative X selects PPC and the label at index 9; zero or positive selects PPCPRO and
      // index 10. For example, Pnt2.X = -0.8 gives "left" in English and reports PPC's offset.
      if (Pnt2.X < 0.0)
        Measure = PPC;
      else
        Measure = PPCPRO;

      var row = _CSVFile.NewRow();
      row.Add(ID);
      row.Add((Pnt2.X < 0.0) ? _Translations[9] : _Translations[10]);
      row.Add(_DistanceConverter(Station, 4, DISTANCE_SCALE.DISTANCE_BIG));
      // D0 is the absolute horizontal offset of the chosen reference, and H0 is its height.
      row.Add(_DistanceConverter(Math.Abs(Measure.X), 3, DISTANCE_SCALE.DISTANCE_BIG));
      row.Add(_DistanceConverter(Measure.Z          , 3, DISTANCE_SCALE.DISTANCE_BIG));
      // The H column takes the Z of PPC when LowerRailChainage is Left, and of PPCPRO otherwise.
      row.Add(_DistanceConverter((Trolley.LowerRailChainage == Side.Left) ? PPC.Z : PPCPRO.Z, 3, DISTANCE_SCALE.DISTANCE_BIG));
      // The horizontal span between the two references; X values of -0.7175 and 0.7175 give 1.435.
      row.Add(_DistanceConverter(Math.Abs(PPC.X - PPCPRO.X), 3, DISTANCE_SCALE.DISTANCE_BIG));
      // The superelevation and its rail label are written only when the magnitude is below 0.5;
      // otherwise both cells are left empty. HeightReferenceChainage equal to Right writes the
      // label at index 9, and any other value writes index 10.
      row.Add((Math.Abs(Trolley.Superelevation) < 0.5) ? _DistanceConverter(Trolley.Superelevation, 3, DISTANCE_SCALE.DISTANCE_SMALL): string.Empty);
      row.Add((Math.Abs(Trolley.Superelevation) < 0.5) ? ((Trolley.HeightReferenceChainage == Side.Right) ? _Translations[9] : _Translations[10]) : string.Empty);
      _CSVFile.Add(row);
    }

    public void Save(string Filename)
    {
      _CSVFile.Save(Filename);
    }
  }
}
