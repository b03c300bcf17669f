using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.IO.CsvFiles.Generic;
using Brimeto.Rw.IO.Track;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Brimeto.Rw.IO.CsvFiles.Track
{
    /// <summary>
    /// A csv file generator for track data.
    /// </summary>
    public class TrackWriter : GenericCsvStreamWriter<ITrackInfo>
    {
        #region Public Constructors

        /// <summary>
        /// Initializes a new instance of the TrackWriter class.
        /// </summary>
        /// <param name="provider">The TrackCoordinateProvider specifying how left, mid,
        /// and right point coordinates are generated for export. If the track has been widened,
        /// the left and right points will be the extremities of the widened track.</param>
        /// <param name="stream">Destination stream.</param>
        /// <param name="system">The distance unit system of the output.</param>
        /// <param name="large">The unit display style for large units.</param>
        /// <param name="small">The unit display style for small units.</param>
        /// <param name="columnSeparator">The separator character to use between columns.</param>
        /// <param name="nf">The number decimal format used for numeric values</param>
        /// <param name="globalStationFormat">The format to use for the global
        /// station output columns.</param>
        /// <exception cref="ArgumentException">Thrown when specified separator character
        /// is empty or has more than one character.</exception>
        /// <exception cref="ArgumentException">Thrown when provided separator
        /// conflicts with NumberedDecimalSeparator.</exception>
        /// <exception cref="ArgumentNullException">Thrown when either nf or
        /// provider is null.</exception>
        public TrackWriter(TrackCoordinateProvider provider, Stream stream, DistanceUnitSystem system,
            UnitDisplayStyle large, UnitDisplayStyle small, string columnSeparator, NumberFormatInfo nf,
            GlobalStationFormat globalStationFormat)
            : base(stream, GetTrackWriterColumns(large, small, nf, provider, globalStationFormat))
        {
            // Options must be set right after the base constructor, before any row can be written,
            // because SetWriterOptions emits the comment and header lines.
            SetWriterOptions(system, columnSeparator, nf);
        }

        /// <summary>
        /// Initializes a new instance of the TrackWriter class.
        /// </summary>
        /// <param name="provider">The TrackCoordinateProvider specifying how left, mid,
        /// and right point coordinates are generated for export. If the track has been widened,
        /// the left and right points will be the extremities of the widened track.</param>
        /// <param name="filename">output filename</param>
        /// <param name="system">The distance unit system of the output.</param>
        /// <param name="large">The unit display style for large units.</param>
        /// <param name="small">The unit display style for small units.</param>
        /// <param name="columnSeparator">The separator character to use between columns.</param>
        /// <param name="nf">The number decimal format used for numeric values</param>
        /// <param name="globalStationFormat">The format to use for the global
        /// station output columns.</param>
        /// <exception cref="ArgumentException">Thrown when specified separator character
        /// is empty or has more than one character.</exception>
        /// <exception cref="ArgumentException">Thrown when provided separator
        /// conflicts with NumberedDecimalSeparator.</exception>
        /// <exception cref="ArgumentNullException">Thrown when either nf or
        /// provider is null.</exception>
        public TrackWriter(TrackCoordinateProvider provider, string filename, DistanceUnitSystem system,
            UnitDisplayStyle large, UnitDisplayStyle small, string columnSeparator, NumberFormatInfo nf,
            GlobalStationFormat globalStationFormat)
            : base(filename, GetTrackWriterColumns(large, small, nf, provider, globalStationFormat))
        {
            // Same ordering requirement as the stream constructor: separator, comment and header
            // are written before any rows.
            SetWriterOptions(system, columnSeparator, nf);
        }
        #endregion Public Constructors

        #region Private Static Methods

        static ICsvExportColumn<ITrackInfo>[] GetTrackWriterColumns(UnitDisplayStyle large,
            UnitDisplayStyle small, NumberFormatInfo nf, TrackCoordinateProvider provider,
            GlobalStationFormat globalStationFormat)
        {
            // Column order fixes the file layout read by other tools; inserting or reordering
            // columns shifts every field after it.
            return new ICsvExportColumn<ITrackInfo>[]
            {
                new AutoincrementExportColumn<ITrackInfo>("ID"),
                // some RWE and Railworks require an empty label
                new StringExportColumn<ITrackInfo>("Label", (x) => string.Empty),
                new DoubleExportColumn<ITrackInfo>("Left X", large, nf, provider.LeftPointXFunc),
                new DoubleExportColumn<ITrackInfo>("Left Y", large, nf, provider.LeftPointYFunc),
                new DoubleExportColumn<ITrackInfo>("Left Z", large, nf, provider.LeftPointZFunc),
                new DoubleExportColumn<ITrackInfo>("Mid X", large, nf, provider.MidPointXFunc),
                new DoubleExportColumn<ITrackInfo>("Mid Y", large, nf, provider.MidPointYFunc),
                new DoubleExportColumn<ITrackInfo>("Mid Z", large, nf, provider.MidPointZFunc),
                new DoubleExportColumn<ITrackInfo>("Right X", large, nf, provider.RightPointXFunc),
                new DoubleExportColumn<ITrackInfo>("Right Y", large, nf, provider.RightPointYFunc),
                new DoubleExportColumn<ITrackInfo>("Right Z", large, nf, provider.RightPointZFunc),
                 new DoubleExportColumn<ITrackInfo>("Cant", small, nf, (x) => x.GetSignedCant()),
                 new DoubleExportColumn<ITrackInfo>("Gauge", small, nf, (x) => x.Gauge),
                 new GlobalStationExportColumn<ITrackInfo>("Global Station", large, nf, GlobalStationFormat.Auto,(x)=>x.GlobalStation),
                 new DoubleExportColumn<ITrackInfo>("Local Station", large, nf, (x) => x.LocalStation),
                 new GlobalStationExportColumn<ITrackInfo>("Real Length", large, nf, globalStationFormat,(x)=>x.GlobalStation),
                 new StringExportColumn<ITrackInfo>("OFF", (x) => ""),
                 new StringExportColumn<ITrackInfo>("? MoveDir", (x) => "" + 1),
                 new StringExportColumn<ITrackInfo>("HeightReferenceRail", (x) => GetSideString(x.HeightReferenceRail)),
                 new StringExportColumn<ITrackInfo>("PositionReferenceRail", (x) => GetSideString(x.PositionReferenceRail))
            };
        }

        static string GetSideString(Side x)
        {
            // Any side other than Left is written as "R".
            return x == Side.Left ? "L" : "R";
        }

        static Double Validate(Station x)
        {
            // Overlength stations have no plain numeric value to export, so they raise an error
            // rather than being written.
            if (x.IsOverlength)
                throw new NotSupportedException(x.ToString());
            return x.Value;
        }

        #endregion Private Static Methods

        #region Private Methods

        private void SetWriterOptions(DistanceUnitSystem unitSystem, string columnSeparator, NumberFormatInfo nf)
        {
            // Only a single-character separator is accepted; both an empty string and a longer
            // string fall to the default case and throw.
            int sepLength = columnSeparator.Length;
            switch (sepLength)
            {
                case 1:
                    char ch = columnSeparator[0];
                    FieldSeparator = ch;
                    // The format line is written as a comment ahead of the header, so readers that
                    // honour ';' comments skip it, while others can parse the unit system and
                    // decimal point from it.
                    CommentQualifier = ";";
                    string s = "Format:" + unitSystem.ToString() + FieldSeparator + "DecimalPoint:" +
                                nf.NumberDecimalSeparator;
                    WriteComment(s);
                    break;
                default:
                    throw new ArgumentException(columnSeparator);
            }
            // The header must follow the format comment, and both must be written before any data
            // row, so this runs last in the constructors.
            WriteHeader();
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// Creates a csv file of track data from a BSpline track.
        /// </summary>
        /// <param name="track">Track to use as data source.</param>
        /// <exception cref="ArgumentNullException">Thrown when the supplied track is null.</exception>
        public void WriteTrack(BSplineTrack track)
        {
            if (track == null)
                throw new ArgumentNullException("track");

            // fit curve with reasonable amount of points within the portion in which it is defined by
            // a spline
            double minParametric = track.EvaluateAtLocalStation(track.LocalBeginStation).ParametricSplineLocation;
            // Only the parametric range between the local begin and end stations is sampled, so
            // knots of the reference spline outside the track are skipped.
            double maxParametric = track.EvaluateAtLocalStation(track.LocalEndStation).ParametricSplineLocation;
            double lastStation = double.NaN;
            foreach (double knot in track.LocalTrack.ReferenceSpline.Knots)
            {
                // skip values outside spline support interval
                if (knot < minParametric)
                    continue;
                // Knots are read in order, so once one passes the end of the defined range, none
                // of the rest can fall inside it.
                if (knot > maxParametric)
                    break;
                // Each surviving knot becomes one row, so row density follows the spline's knot
                // spacing rather than a fixed distance.
                ITrackInfo sample = track.EvaluateAtParametric(knot);
                // skip overlaps at knots
                if (Math.Abs(sample.LocalStation - lastStation) < 1.0e-3)
                    continue;
                lastStation = sample.LocalStation;
                WriteCsvItem(sample);
            }
        }

        /// <summary>
        /// Creates a csv file of track data from a BSplineTrack.
        /// The outputted track samples are equidistant.
        /// </summary>
        /// <param name="track">Track to use as data source.</param>
        /// <param name="stepSize">The distance in between points in the center.</param>
        /// <param name="roundToNextMultiple">
        /// Use true to make points fit to multiples of stepSize,
        /// e.g. useful when the track has multiple tiles in which
        /// the points shall not overlap e.g. from 0 to 1000 and 1000 to 2000.
        /// </param>
        /// <exception cref="ArgumentNullException">Thrown when the supplied track is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when the stepSize is NaN,
        /// Infinity, or less than or equal to Zero.</exception>
        public void WriteTrack(BSplineTrack track, double stepSize, bool roundToNextMultiple)
        {
            if (track == null)
                throw new ArgumentNullException("track");
            if (Double.IsNaN(stepSize) || Double.IsInfinity(stepSize) || stepSize <= 0.0)
                throw new ArgumentOutOfRangeException("stepSize", "Must be positive non zero." + stepSize);

            foreach (ITrackInfo sample in GenerateData(track, stepSize, roundToNextMultiple))
            {
                WriteCsvItem(sample);
            }
        }

        /// <summary>
        /// Generates track data from a BSpline track as an IEnumerable
        /// used by write track.
        /// </summary>
        /// <param name="track">Track to use as data source.</param>
        /// <param name="stepSize">The distance in between points in the center.</param>
        /// <param name="roundToNextMultiple">Use true to make points fit to multiples of stepSize e.g. useful
        /// when the track has multiple tiles and the points shall not overlap.</param>
        /// <exception cref="ArgumentNullException">Thrown when the supplied track is null.</exception>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when stepSize is NaN or less
        /// than or equal to zero.</exception>
        /// <returns>Returns an IEnumerable for generating track data.</returns>
        public static IEnumerable<ITrackInfo> GenerateData(BSplineTrack track, double stepSize, bool roundToNextMultiple)
        {
            if (track == null)
                throw new ArgumentNullException("track");
            // This check runs only when enumeration starts, not when GenerateData is called,
            // because the method is an iterator. Infinity is not rejected here; WriteTrack rejects
            // it before enumerating.
            if (Double.IsNaN(stepSize) || stepSize <= 0.0)
                throw new ArgumentOutOfRangeException("stepSize");

            #region Yield Data
            double firstStation = track.InternalBeginStation;
            // The true begin station is always yielded first, even when rounding is requested, so
            // the exported track never starts later than the real track.
            ITrackInfo firstSample = track.EvaluateAtInternalStation(firstStation);
            yield return firstSample;
            // Round first measurement position 
            if (roundToNextMultiple)
            {
                // Moves the start up to the next multiple of stepSize so tiles exported separately
                // share the same grid. With begin 1013 and stepSize 25 the grid starts at 1025.
                firstStation = firstStation.CeilingToNearest(stepSize);
                // Only emit the rounded start as an extra row when it lies more than 0.01 past the
                // true begin station; otherwise the begin row already stands for it and a
                // near-duplicate row is avoided.
                if (firstStation - firstSample.InternalStation > 1.0e-2)
                {
                    firstSample = track.EvaluateAtInternalStation(firstStation);
                    yield return firstSample;
                }
            }

            // Equidistant sample the track
            {
                double stationOffset = 0;
                double endStation = track.InternalEndStation;
                // Each station is computed as firstStation plus a whole multiple of stepSize
                // instead of adding stepSize repeatedly, so rounding error does not accumulate
                // along long tracks. With firstStation 1000 and stepSize 25 the stations are 1025,
                // 1050, 1075 and so on. The end station itself is excluded here and handled after
                // the loop.
                for (double station = firstStation + (++stationOffset) * stepSize; station < endStation;
                    station = firstStation + (++stationOffset) * stepSize)
                {
                    ITrackInfo info = track.EvaluateAtInternalStation(station);
                    // firstSample is reused to hold the last row yielded, so the end-point check
                    // below compares against the most recent sample, whether it came from this
                    // loop or from the start.
                    firstSample = info;
                    yield return info;
                }
                // Ensure that the track end point is included (only include the point if
                // it is not too close to the previous point).
                if (endStation - firstSample.InternalStation > 1.0e-2)
                {
                    yield return track.EvaluateAtInternalStation(endStation);
                }
            }

            #endregion
        }

        #endregion Public Methods
    }
}
