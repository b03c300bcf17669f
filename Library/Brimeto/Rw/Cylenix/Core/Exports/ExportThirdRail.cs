/*
 * Reads and writes a semicolon-separated measurement file whose lines are either measured data
 * (type "0") or configuration (type "1"), and resamples the measured data along the station axis.
 * The class is itself the row collection. Its constructor hooks Read and Write in as the base
 * class's load and save conversions, and these pass the current string/distance converters to the
 * row classes, whose constructors and ToRow fix the column order. Scale and Interpolate build new
 * instances from DataRows, and Save adds header comment lines before the base class writes the
 * file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Globalization;
using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;

namespace Brimeto.Rw.Cylenix.Core.Exports
{
    public class ExportThirdRail : CSVFile<ExportThirdRail.Row>
    {
        /// <summary>
        /// Swappable number-formatting pair. Both default to invariant culture, so values are
        /// written and parsed with '.' as the decimal mark on any locale; replace them together so
        /// saved text can be read back.
        /// </summary>
        public delegate String ConvertDistanceToStringDelegate (Double DistanceInMeter, Int32 Precision);
        public delegate Double ConvertStringToDistanceDelegate (String Distance);
        private ConvertDistanceToStringDelegate _ConvertDistanceToString = (DistanceInMeter, Precision) =>
        {
            return String.Format(CultureInfo.InvariantCulture, "{0:F" + Precision.ToString() + "}", DistanceInMeter);
        };
        private ConvertStringToDistanceDelegate _ConvertStringToDistance = (Distance) =>
        {
            return Double.Parse(Distance, CultureInfo.InvariantCulture);
        };

        public static readonly Dictionary<string, string[]> DefaultHeaders = new Dictionary<string, string[]>() 
        { 
            { "en", new string[] { "Name", "Date/Time", "Internal Timestamp", "Chainage", "Code", "Gauge", "Cant", "DQ", "DH", "Manual" } },
            { "de", new string[] { "Name", "Datum/Uhrzeit", "Interner Zeitstempel", "Station", "Code", "Spurweite", "Ueberhoehung", "DQ", "DH", "Manuell" } }
        };
        // See .Y-File specification
        public static readonly Version FileVersion = new Version(1,0,0,0);
        /// <summary>
        /// Shared by both row types for writing and parsing timestamps; FFF drops trailing zeros of
        /// the fraction, so half a second is written as .5.
        /// </summary>
        internal static String DateTimeFormat = "yyyy-MM-dd HH:mm:ss.FFF";

        public ExportThirdRail() 
        {
            // Read and Write become the per-row conversions the base class uses when loading and
            // saving, so each file line maps to one Row object.
            ConvertLoading  = Read;
            ConvertSaving   = Write;

            // Default file layout; Save records the field separator in a comment line.
            FieldSeparator   = ';';
            LineSeparator    = "\r\n";
            TextQualifier    = '"';
            CommentQualifier = '#';
        }
        /// <summary>
        /// Adds the given rows in enumeration order after the default setup.
        /// </summary>
        public ExportThirdRail(IEnumerable<Row> collection) : this()
        {
            foreach (Row item in collection) 
                Add(item);
        }

        #region Load/Save
        /// <summary>
        /// Picks the row type from the first field. A row with only one field, which is what a line
        /// becomes when split on a separator it doesn't contain, raises
        /// InvalidFieldSeparatorException. An unknown type code raises NotSupportedException.
        /// </summary>
        internal Row Read(CSVRow Row)
        {
            // Minimum header = 2 (RowType, first data field: e.g. "2010-01-01 00:00:00.000")
            if (Row.Count <= 1) 
                throw new InvalidFieldSeparatorException();
            
            switch (Row[0])
            {
                case "0":
                    return new DataRow(Row, _ConvertStringToDistance);
                case "1":
                    return new ConfigRow(Row, _ConvertStringToDistance);
                default:
                    throw new NotSupportedException();
            }
        }
        /// <summary>
        /// Each row formats itself with the current distance converter, so changing
        /// ConvertDistanceToString before saving changes every number written.
        /// </summary>
        internal CSVRow Write(Row Object)
        {
            return Object.ToRow(_ConvertDistanceToString);
        }
        // User friendly properties
        public ConvertDistanceToStringDelegate ConvertDistanceToString
        {
            get { return _ConvertDistanceToString; }
            set { _ConvertDistanceToString = value; }
        }
        public ConvertStringToDistanceDelegate ConvertStringToDistance
        {
            get { return _ConvertStringToDistance; }
            set { _ConvertStringToDistance = value; }
        }
        #endregion

        #region Utility methods
        /// <summary>
        /// Scale the .Y-File to a range of defined stations.
        /// </summary>
        /// <param name="startStation">The station the first station of the .Y-File is mapped to</param>
        /// <param name="endStation">The station the last station of the .Y-File is mapped to</param>
        /// <hint>Scaling can be used when the a new measurement is made and a part of the measured stations are buffered.</hint>
        public ExportThirdRail Scale(Double startStation, Double endStation)
        {
            // Fewer than two rows give no range to map from. The result is then an empty file, or
            // a new file holding the single row unchanged, whatever its type.
            if (Count == 0)
            {
                return new ExportThirdRail();
            }
            else if (Count == 1)
            {
                return new ExportThirdRail() { this[0] };
            }

            ExportThirdRail scaled = new ExportThirdRail();
            // The reference stations come from the first and last DataRow in stored order, not
            // from the minimum and maximum. The mapping therefore relies on rows being stored by
            // station. ConfigRows are skipped here and left out of the result.
            Double s0 = this.Where(item => item is DataRow).Cast<DataRow>().First().Station;
            Double s1 = this.Where(item => item is DataRow).Cast<DataRow>().Last().Station;
            foreach (DataRow item in this.Where(item => item is DataRow).Cast<DataRow>().OrderBy(item => item.Station))
            {
                // Only the station changes; every other field is carried into a new DataRow.
                // According to the doc comment, s0 lands on startStation and s1 on endStation.
                // With a linear map, stations 100..200 scaled to 0..50 put 150 at 25.
                DataRow copy = new DataRow(item.TS, item.Timestamp, Brimeto.Rw.Core.Interpolation.Functions.LinearInterpolation.Interpolate(item.Station, s0, s1, startStation, endStation), item.Code, item.Gauge, item.Cant, item.Dq, item.Dh, item.Manual);
                scaled.Add(copy);
            }
                
            return scaled;
        }

        /// <summary>
        /// Interpolates the .Y-File to a range of defined stations. Duplicate stations are discarded.
        /// </summary>
        /// <param name="startStation">The first station to consider. If =NaN start at first station of .Y-File</param>
        /// <param name="endStation">The last station to consider. If =NaN end at last station of .Y-File</param>
        /// <param name="stepSize">The step size used for resampling</param>
        public ExportThirdRail Interpolate(Double startStation, Double endStation, Double stepSize)
        {
            // A single row can't form an interpolation segment, so one row, like none, yields an
            // empty file. A step of zero or less would never advance the sampling loop and is
            // rejected.
            if (Count == 0)
                return new ExportThirdRail();
            else if (Count == 1)
                return new ExportThirdRail();
            else if (stepSize <= 0)
                throw new ArgumentOutOfRangeException();

            // NaN bounds default to the smallest and largest DataRow station.
            startStation = Double.IsNaN(startStation) ? this.Where(item => item is DataRow).Cast<DataRow>().Min(item => item.Station) : startStation;
            endStation = Double.IsNaN(endStation) ? this.Where(item => item is DataRow).Cast<DataRow>().Max(item => item.Station) : endStation;

            // Switch start and endStation if startStation > endStation
            if (startStation > endStation)
            {
                Double swapStation = endStation;
                endStation = startStation;
                startStation = swapStation;
            }

            // Correct to min and max possible values
            startStation = Math.Max(startStation, this.Where(item => item is DataRow).Cast<DataRow>().Min(item => item.Station));
            // Together with the line above, this clamps the range to the measured stations so no
            // sample lies outside them.
            endStation = Math.Min(endStation, this.Where(item => item is DataRow).Cast<DataRow>().Max(item => item.Station));

            ExportThirdRail returnValue = new ExportThirdRail();
            // Builds the interpolator from one DataRow per distinct station, keeping the first in
            // stored order, sorted by station. Both arrays use the same grouping and order, so x
            // and y stay aligned. Each y vector holds TS, timestamp ticks, gauge, cant, DQ and DH,
            // so all six are interpolated together.
            Brimeto.Rw.Core.Interpolation.Functions.LinearInterpolation i =  new Brimeto.Rw.Core.Interpolation.Functions.LinearInterpolation(
                this.Where(item => item is DataRow).Cast<DataRow>().GroupBy(item => item.Station).Select(group => group.First()).OrderBy(item => item.Station).Select(item => item.Station).ToArray(),
                this.Where(item => item is DataRow).Cast<DataRow>().GroupBy(item => item.Station).Select(group => group.First()).OrderBy(item => item.Station).Select(item => new Double[] { item.TS, item.Timestamp.Ticks, item.Gauge, item.Cant, item.Dq, item.Dh }).ToArray());

            // Samples from startStation in steps of stepSize until past endStation. With stations
            // 0, 10 and 20, a NaN start, an end of 15 and a step of 5, the samples are 0, 5, 10
            // and 15.
            for (Double p = startStation; p <= endStation; p += stepSize)
            {
                Double[] Result = i.Evaluate(p);
                // The interpolated TS and ticks are truncated back to integers. Code is left empty
                // and Manual false, and ConfigRows do not appear in the result.
                returnValue.Add(new DataRow((UInt64)Result[0], new DateTime((Int64)Result[1]), p, "", Result[2], Result[3], Result[4], Result[5], false));
            }

            return returnValue;
        }

        public override void Save()
        {
            Save(FileName);
        }
        public override void Save(string FileName)
        {
            if ((Comments.Count < 1) || !Comments[0].ToLower().StartsWith("thirdrail"))
                Comments.Insert(0, String.Format("ThirdRail - Version: {0}", FileVersion));
            if ((Comments.Count < 2) || !Comments[1].ToLower().StartsWith("fieldseparator"))
                Comments.Insert(1, String.Format("Fieldseparator: '{0}'", FieldSeparator));
            if ((Comments.Count < 3) || !Comments[2].ToLower().StartsWith("format"))
                Comments.Insert(2, String.Format("Format: '{0}'", ConvertDistanceToString(0, 4)));

            base.Save(FileName);
        }
        #endregion

        #region Row types
        /// <summary>
        /// Base class
        /// </summary>
        public abstract class Row
        {
            /// <summary>
            /// Returns the fields of one file line for this row; the first field is the type code
            /// that Read switches on.
            /// </summary>
            public abstract CSVRow ToRow(ConvertDistanceToStringDelegate ConvertDistanceToString);
            public abstract int RowType { get; }
            public abstract double Station { get; set; }
        }

        /// <summary>
        /// Class representing config data
        /// </summary>
        public class ConfigRow : Row
        {

            /// <summary>
            /// Unset values stay NaN or DateTime.MinValue, and ToRow writes them out as they are.
            /// </summary>
            private DateTime _timestamp = DateTime.MinValue;
            private Double _station = Double.NaN;
            private DateTime _lastCalibration = DateTime.MinValue;
            private Double _dq = Double.NaN;
            private Double _dh = Double.NaN;
            private Double _dqSensorCorrectionFactor = Double.NaN;
            private Double _dqSensorCorrectionOffset = Double.NaN;
            private Double _dhSensorCorrectionFactor = Double.NaN;
            private Double _dhSensorCorrectionOffset = Double.NaN;
            private Double _railWidth = Double.NaN;

            public ConfigRow(DateTime Timestamp, Double Station, DateTime LastCalibration, Double Dq, Double Dh, Double dqSensorCorrectionFactor, Double dqSensorCorrectionOffset,
                Double dhSensorCorrectionFactor, Double dhSensorCorrectionOffset, Double railWidth)
            {
                this.Timestamp = Timestamp;
                this.Station = Station;
                this.LastCalibration = LastCalibration;
                this.Dq = Dq;
                this.Dh = Dh;
                this.dqSensorCorrectionFactor = dqSensorCorrectionFactor;
                this.dqSensorCorrectionOffset = dqSensorCorrectionOffset;
                this.dhSensorCorrectionFactor = dhSensorCorrectionFactor;
                this.dhSensorCorrectionOffset = dhSensorCorrectionOffset;
                this.railWidth = railWidth;
            }
            /// <summary>
            /// Column layout: type code, timestamp, station, last calibration, DQ, DH, the four
            /// sensor factor/offset values and rail width, eleven fields in all. Every numeric
            /// column, factors included, goes through the distance parser, and a wrong type code
            /// throws a plain Exception.
            /// </summary>
            internal ConfigRow(CSVRow Row, ConvertStringToDistanceDelegate DistanceConverter)
            {
                if (Row[0] != "1")
                    throw new Exception();

                Timestamp                = DateTime.ParseExact(Row[1], DateTimeFormat, CultureInfo.InvariantCulture);
                Station                  = DistanceConverter(Row[2]);
                LastCalibration          = DateTime.ParseExact(Row[3], DateTimeFormat, CultureInfo.InvariantCulture);
                Dq                       = DistanceConverter(Row[4]);
                Dh                       = DistanceConverter(Row[5]);
                dqSensorCorrectionFactor = DistanceConverter(Row[6]);
                dqSensorCorrectionOffset = DistanceConverter(Row[7]);
                dhSensorCorrectionFactor = DistanceConverter(Row[8]);
                dhSensorCorrectionOffset = DistanceConverter(Row[9]);
                railWidth                = DistanceConverter(Row[10]);
            }

            /// <summary>
            /// Writes the same eleven columns in the order the reading constructor expects, with
            /// every number at 4 decimals.
            /// </summary>
            public override CSVRow ToRow(ConvertDistanceToStringDelegate ConvertDistanceToString)
            {
                return new CSVRow()
                {
                    "1", 
                    Timestamp.ToString(DateTimeFormat, CultureInfo.InvariantCulture), 
                    ConvertDistanceToString(Station, 4), 
                    LastCalibration.ToString(DateTimeFormat, CultureInfo.InvariantCulture), 
                    ConvertDistanceToString(Dq, 4), 
                    ConvertDistanceToString(Dh, 4), 
                    ConvertDistanceToString(dqSensorCorrectionFactor, 4), 
                    ConvertDistanceToString(dqSensorCorrectionOffset, 4), 
                    ConvertDistanceToString(dhSensorCorrectionFactor, 4), 
                    ConvertDistanceToString(dhSensorCorrectionOffset, 4), 
                    ConvertDistanceToString(railWidth, 4), 
                };
            }
            public override int RowType
            {
                get { return 1; }
            }
            public DateTime Timestamp
            {
                get { return _timestamp; }
                set { _timestamp = value; }
            }
            public override Double Station
            {
                get { return _station; }
                set { _station = value; }
            }
            public DateTime LastCalibration
            {
                get { return _lastCalibration; }
                set { _lastCalibration = value; }
            }
            public Double Dq 
            {
                get { return _dq; }
                set { _dq = value; }
            }
            public Double Dh
            {
                get { return _dh; }
                set { _dh = value; }
            }
            public Double dqSensorCorrectionFactor 
            {
                get { return _dqSensorCorrectionFactor; }
                set { _dqSensorCorrectionFactor = value; }
            }
            public Double dqSensorCorrectionOffset
            {
                get { return _dqSensorCorrectionOffset; }
                set { _dqSensorCorrectionOffset = value; }
            }
            public Double dhSensorCorrectionFactor
            {
                get { return _dhSensorCorrectionFactor; }
                set { _dhSensorCorrectionFactor = value; }
            }
            public Double dhSensorCorrectionOffset
            {
                get { return _dhSensorCorrectionOffset; }
                set { _dhSensorCorrectionOffset = value; }
            }
            public Double railWidth
            {
                get { return _railWidth; }
                set { _railWidth = value; }
            }
        }

        /// <summary>
        /// Class representing measured data
        /// </summary>
        public class DataRow : Row
        {
            /// <summary>
            /// TS is an unsigned integer kept apart from Timestamp; Interpolate treats it as one of
            /// the interpolated values.
            /// </summary>
            private UInt64 _ts;
            private Boolean _manual;
            private DateTime _timestamp = DateTime.MinValue;
            private Double _station = Double.NaN;
            private String _code = String.Empty;
            private Double _gauge = Double.NaN;
            private Double _cant = Double.NaN;
            private Double _dq = Double.NaN;
            private Double _dh = Double.NaN;

            public DataRow(UInt64 TS, DateTime Timestamp, Double Station, String Code, Double Gauge, Double Cant, Double Dq, Double Dh, Boolean Manual)
            {
                this.TS = TS;
                this.Timestamp = Timestamp;
                this.Station = Station;
                this.Code = Code;
                this.Gauge = Gauge;
                this.Cant = Cant;
                this.Dq = Dq;
                this.Dh = Dh;
                this.Manual = Manual;
            }
            /// <summary>
            /// Column layout: type code, date/time, TS, station, code, gauge, cant, DQ, DH and
            /// manual flag, matching the ten default header titles. Any manual value other than "0"
            /// counts as true, and TS is parsed with the current culture.
            /// </summary>
            internal DataRow(CSVRow Row, ConvertStringToDistanceDelegate DistanceConverter)
            {
                if (Row[0] != "0")
                    throw new Exception();

                Timestamp = DateTime.ParseExact(Row[1], DateTimeFormat, CultureInfo.InvariantCulture);
                TS        = UInt64.Parse(Row[2]);
                Station   = DistanceConverter(Row[3]);
                Code      = Row[4];
                Gauge     = DistanceConverter(Row[5]);
                Cant      = DistanceConverter(Row[6]);
                Dq        = DistanceConverter(Row[7]);
                Dh        = DistanceConverter(Row[8]);
                Manual    = Row[9] != "0";
            }

            public override int RowType
            {
                get { return 0; }
            }
 
            public UInt64 TS { get { return _ts; } set { _ts = value; } }
            public DateTime Timestamp { get { return _timestamp; } set { _timestamp = value; } }
            public override Double Station { get { return _station; } set { _station = value; } }
            public String Code { get { return _code; } set { _code = value; } }
            public Double Gauge { get { return _gauge; } set { _gauge = value; } }
            public Double Cant { get { return _cant; } set { _cant = value; } }
            public Double Dq { get { return _dq; } set { _dq = value; } }
            public Double Dh { get { return _dh; } set { _dh = value; } }
            public Boolean Manual { get { return _manual; } set { _manual = value; } }

            /// <summary>
            /// Mirrors the reading constructor column for column, writing Manual as "1" or "0".
            /// </summary>
            public override CSVRow ToRow(ConvertDistanceToStringDelegate ConvertDistanceToString)
            {
                return new CSVRow()
                { 
                    "0", 
                    Timestamp.ToString(DateTimeFormat, CultureInfo.InvariantCulture), 
                    TS.ToString(), 
                    ConvertDistanceToString(Station, 4), 
                    Code, 
                    ConvertDistanceToString(Gauge, 4), 
                    ConvertDistanceToString(Cant, 4), 
                    ConvertDistanceToString(Dq, 4), 
                    ConvertDistanceToString(Dh, 4), 
                    Manual ? "1" : "0"
                };
            }
        }
        #endregion
    }

    /// <summary>
    /// Raised by Read when a line yields only a single field.
    /// </summary>
    public class InvalidFieldSeparatorException : Exception
    {
        public InvalidFieldSeparatorException() { ; }
    }
}
