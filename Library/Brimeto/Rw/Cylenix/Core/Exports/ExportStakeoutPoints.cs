/*
 * Collects stakeout comparison results as rows of an in-memory CSV table and writes them to a
 * file. A constructor fixes the 18 header titles and the number formatting. Append then adds one
 * row per point, turning every numeric value into text through the distance converter. Save writes
 * the table using the separators and qualifier set through the forwarding properties, with rows in
 * the order Append was called.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;
using System.Globalization;

namespace Brimeto.Rw.Cylenix.Core.Exports
{
    public class ExportStakeoutPoints
    {
        /// <summary>
        /// Header sets keyed by language code, each with 18 titles in the same order as the fields
        /// Append writes; a custom header array must follow that order too.
        /// </summary>
        public static readonly Dictionary<string, string[]> DefaultHeaders = new Dictionary<string, string[]>()
        { 
            { "de", new [] {  "Name", "Code", "Soll-Station", "Ist-Station", "Soll-Q", "Soll-H", "Ist-Q", "Ist-H", "Soll-Rechtswert", "Soll-Hochwert", "Soll-Hoehe", "Ist-Rechtswert", "Ist-Hochwert", "Ist-Hoehe", "delta Rechtswert", "delta Hochwert", "delta Hoehe", "Sollueberhoehung" } },
            { "en", new [] {  "Name", "Code", "Chainage (ref)", "Chainage (meas)", "Horizontal offset (ref)", "Vertical offset (ref)", "Horizontal offset (meas)", "Vertical offset (meas)", "Easting (ref)", "Northing (ref)", "Elevation (ref)", "Easting (meas)", "Northing (meas)", "Elevation (meas)", "dEast", "dNorth", "dElevation", "Design cant" } }
        };
        public delegate String DistanceConverter(Double DistanceInMeter, Int32 Precision);
        public delegate String AngleConverter(Double AngleInGON, Int32 Precision);

        /// <summary>
        /// Fallback used when no converter is passed: invariant culture and fixed decimals, so
        /// 12.3456789 with precision 4 becomes "12.3457" whatever the machine's locale.
        /// </summary>
        readonly DistanceConverter _DistanceConverter = (DistanceInMeter, Precision) =>
        {
            return String.Format(CultureInfo.InvariantCulture, "{0:F" + Precision.ToString() + "}", DistanceInMeter);
        };
        readonly AngleConverter _AngleConverter = (AngleInGON, Precision) =>
        {
            return String.Format(CultureInfo.InvariantCulture, "{0:F" + Precision.ToString() + "}", AngleInGON);
        };
        
        readonly CSVFile _CSVFile = new CSVFile();

        public ExportStakeoutPoints() : this(DefaultHeaders["en"], null, null) { }
        public ExportStakeoutPoints(DistanceConverter DC, AngleConverter AC) : this(DefaultHeaders["en"], DC, AC) { }
        public ExportStakeoutPoints(String[] Headers) : this(Headers, null, null) { }
        public ExportStakeoutPoints(String[] Headers, DistanceConverter DC, AngleConverter AC)
        {
            // Exactly 18 titles are required so the headers line up one-to-one with the 18 fields
            // of every appended row.
            if (Headers.Length != 18)
                throw new ArgumentOutOfRangeException("Headers");
            for (Int32 c = 0; c < 18; c++)
                _CSVFile.Headers.Add(Headers[c]);

            // A null converter keeps the default set by the field initializer, which has already
            // run before this constructor body.
            _DistanceConverter = DC == null ? _DistanceConverter : DC;
            _AngleConverter = AC == null ? _AngleConverter : AC;
        }

        /// <summary>
        /// Forwarded to the underlying table, so changes made before Save affect the written file.
        /// </summary>
        public string LineSeparator { get { return _CSVFile.LineSeparator; } set { _CSVFile.LineSeparator = value; } }
        public char FieldSeparator { get { return _CSVFile.FieldSeparator; } set { _CSVFile.FieldSeparator = value; } }
        public char TextQualifier { get { return _CSVFile.TextQualifier; } set { _CSVFile.TextQualifier = value; } }

        public void Append(String ID, String Code, Double RefChainage, Double MeasChainage, Double RefHorizontalOffset, Double RefVerticalOffset, Double MeasHorizontalOffset, Double MeasVerticalOffset, 
            Double RefEasting, Double RefNorthing, Double RefElevation, Double MeasEasting, Double MeasNorthing, Double MeasElevation, Double dEast, Double dNorth, Double dElevation, Double Cant)
        {
            // ID and Code go out as given. The 16 numbers that follow, cant included, all use the
            // distance converter with 4 decimals, in header order.
            CSVRow Row = _CSVFile.NewRow();
            Row.Add(ID);
            Row.Add(Code);
            Row.Add(_DistanceConverter(RefChainage, 4));
            Row.Add(_DistanceConverter(MeasChainage, 4));
            Row.Add(_DistanceConverter(RefHorizontalOffset, 4));
            Row.Add(_DistanceConverter(RefVerticalOffset, 4));
            Row.Add(_DistanceConverter(MeasHorizontalOffset, 4));
            Row.Add(_DistanceConverter(MeasVerticalOffset, 4));
            Row.Add(_DistanceConverter(RefEasting, 4));
            Row.Add(_DistanceConverter(RefNorthing, 4));
            Row.Add(_DistanceConverter(RefElevation, 4));
            Row.Add(_DistanceConverter(MeasEasting, 4));
            Row.Add(_DistanceConverter(MeasNorthing, 4));
            Row.Add(_DistanceConverter(MeasElevation, 4));
            Row.Add(_DistanceConverter(dEast, 4));
            Row.Add(_DistanceConverter(dNorth, 4));
            Row.Add(_DistanceConverter(dElevation, 4));
            Row.Add(_DistanceConverter(Cant, 4));
            _CSVFile.Add(Row);
        }

        public void Save(String Filename)
        {
            _CSVFile.Save(Filename);
        }
    }
}
