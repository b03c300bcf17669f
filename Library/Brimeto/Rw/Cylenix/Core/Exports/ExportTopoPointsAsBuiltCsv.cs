/*
 * Builds an as-built CSV of surveyed track points. The constructor writes nine translated column
 * headers into a CSVFile, each Append call formats one point into a row, and Save writes the file.
 * Numbers pass through replaceable formatter delegates, and Side values become the translated
 * left/right words, so output can be localised. The separator properties pass straight through to
 * the underlying CSVFile.
 */
using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;
using System.Collections.Generic;
using System.Globalization;
using Brimeto.Rw.Core;
using System;

namespace Brimeto.Rw.Cylenix.Core.Exports
{
    public class ExportTopoPointsAsBuiltCsv
    {
        private readonly CSVFile _CSVFile;
        private readonly string[] _Translations;

        /// <summary>
        /// Uses the English texts and the built-in invariant-culture formatters.
        /// </summary>
        public ExportTopoPointsAsBuiltCsv()
            : this(DefaultTranslations["en"], null, null) { }

        public ExportTopoPointsAsBuiltCsv(DistanceConverter DC, AngleConverter AC)
            : this(DefaultTranslations["en"], DC, AC) { }

        public ExportTopoPointsAsBuiltCsv(string[] Translations)
            : this(Translations, null, null) { }

        /// <summary>
        /// Each language holds 13 strings, the count the constructor demands. Indices 0–8 are
        /// column headers, 9 and 10 are the words written for left and right, and 11 and 12 are
        /// units put into a header's {0}. The Italian headers have no {0}, so no unit is inserted
        /// into them.
        /// </summary>
        public readonly static Dictionary<string, string[]> DefaultTranslations = new Dictionary<string, string[]>()
        {
            {
                "en", new string[]
                {
                    "Fix Point",            // 0
                    "Position",             // 1
                    "Chainage [{0}]",       // 2
                    "D0 [{0}]",             // 3
                    "H0 [{0}]",             // 4
                    "H [{0}]",              // 5
                    "Horiz. Projection of gauge [{0}]",
                                            // 6
                    "Measured superelevation [{0}]",
                                            // 7
                    "Superelevated rail",   // 8
                    "left",                 // 9
                    "right",                // 10
                    "m",                    // 11
                    "mm"                    // 12
                }
            },
            {
                "de", new string[]
                {
                    "Festpunkt",            // 0
                    "Position",             // 1
                    "Station [{0}]",        // 2
                    "D0 [{0}]",             // 3
                    "H0 [{0}]",             // 4
                    "H [{0}]",              // 5
                    "Horiz. Projektion der Spurweite [{0}]",
                                            // 6
                    "Gemessene Ueberhoehung [{0}]",
                                            // 7
                    "Überhoehte Schiene",   // 8
                    "links",                // 9
                    "rechts",               // 10
                    "m",                    // 11
                    "mm"                    // 12
                }
            },
            {
                "it", new string[]
                {
                    "Punto Fisso",          // 0
                    "Posizione",            // 1
                    "Progressiva",          // 2
                    "Do",                   // 3
                    "Ho",                   // 4
                    "H",                    // 5
                    "Proiezione OOrizzonale Scartamento",
                                            // 6
                    "Soperelevazione mm",   // 7
                    "Soperelevazione rotaia",
                                            // 8
                    "Sx",                   // 9
                    "Dx",                   // 10
                    "m",                    // 11
                    "mm"                    // 12
                }
            }
        };

        public delegate string AngleConverter(double AngleInGON, int Precision);
        /// <summary>
        /// Formats a distance to Precision decimals; Append passes DISTANCE_SMALL only for the cant
        /// column, whose header carries the second unit.
        /// </summary>
        public delegate string DistanceConverter(double DistanceInMeter, int Precision, DISTANCE_SCALE Scale);
        /// <summary>
        /// Default ignores Scale and prints the number as given, in fixed-point with invariant
        /// culture; for example, 1234.5 at precision 4 becomes 1234.5000. A non-null converter
        /// given to the constructor replaces it.
        /// </summary>
        private readonly DistanceConverter _DistanceConverter = (double DistanceInMeter, int Precision, DISTANCE_SCALE Scale) =>
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F" + Precision.ToString() + "}", DistanceInMeter);
        };
        /// <summary>
        /// Same fixed-point default for angles, with the value printed unconverted.
        /// </summary>
        private readonly AngleConverter _AngleConverter = (double AngleInGON, int Precision) =>
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:F" + Precision.ToString() + "}", AngleInGON);
        };

        public ExportTopoPointsAsBuiltCsv(string[] Translations, DistanceConverter DC, AngleConverter AC)
        {
            this._CSVFile = new CSVFile();
            // Exactly 13 entries are required; a null array fails on Length.
            if (Translations.Length != 13)
                throw new ArgumentOutOfRangeException("Translations");
            for (int headerindex = 0; headerindex < 9; ++headerindex)
                this._CSVFile.Headers.Add(string.Format(Translations[headerindex], headerindex.Equals(7) ? Translations[12] : Translations[11]));
            // Kept so Append can write the side words.
            this._Translations = Translations;
            // A null converter keeps the field-initializer default.
            this._DistanceConverter = (DC == null) ? this._DistanceConverter : DC;
            this._AngleConverter = (AC == null) ? this._AngleConverter : AC;
        }

        public string LineSeparator
        {
            get { return this._CSVFile.LineSeparator; }
            set { this._CSVFile.LineSeparator = value; }
        }

        public char FieldSeparator
        {
            get { return this._CSVFile.FieldSeparator; }
            set { this._CSVFile.FieldSeparator = value; }
        }

        public char TextQualifier
        {
            get { return this._CSVFile.TextQualifier; }
            set { this._CSVFile.TextQualifier = value; }
        }

        /// <summary>
        /// The Add order must match the header order built in the constructor; chainage uses 4
        /// decimals and the other distances 3.
        /// </summary>
        public void Append(string ID, Side Position, double Chainage, double D0, double H0, double H, double ProjectedGauge, double Cant, Side CantedRail)
        {
            CSVRow Row = this._CSVFile.NewRow();
            Row.Add(ID);                                                                        // Fix Point           // 0
            // Side.Left writes Translations[9]; any other value writes Translations[10].
            Row.Add(Position == Side.Left ? this._Translations[9] : this._Translations[10]);    // Position            // 1
            Row.Add(this._DistanceConverter(Chainage, 4, DISTANCE_SCALE.DISTANCE_BIG));         // Chainage [m]        // 2
            Row.Add(this._DistanceConverter(D0, 3, DISTANCE_SCALE.DISTANCE_BIG));               // D0 [m]              // 3
            Row.Add(this._DistanceConverter(H0, 3, DISTANCE_SCALE.DISTANCE_BIG));               // H0 [m]              // 4
            Row.Add(this._DistanceConverter(H, 3, DISTANCE_SCALE.DISTANCE_BIG));                // H [m]               // 5
            Row.Add(this._DistanceConverter(ProjectedGauge, 3, DISTANCE_SCALE.DISTANCE_BIG));   // Proj. Gauge [m]     // 6
            // With the default converter the cant value is written unscaled, so any conversion to
            // the second unit is left to a supplied converter.
            Row.Add(this._DistanceConverter(Cant, 3, DISTANCE_SCALE.DISTANCE_SMALL));           // Measured cant [mm]  // 7
            // Mapped as the Position column: any value other than Side.Left writes the index-10 word.
            Row.Add(CantedRail == Side.Left ? this._Translations[9] : this._Translations[10]);  // Superelevated Rail // 8
            this._CSVFile.Add(Row);
        }

        /// <summary>
        /// The whole write is handed to CSVFile.Save.
        /// </summary>
        public void Save(string Filename)
        {
            this._CSVFile.Save(Filename);
        }

    }
}
