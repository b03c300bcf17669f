/*
 * Writes track data as a CSV file whose columns the caller picks. Each requested column definition
 * is mapped once, at construction, to a function that pulls one value out of an ITrackInfo. Rows
 * come either from the reference spline's knots or from stepped samples. The constructors must
 * store the header flag and comments before setting the separator, because setting the separator
 * immediately writes the comment lines and header row. Only after that may rows be written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.IO.CsvFiles.Generic;
using Brimeto.Rw.IO.Track;
using Side = Brimeto.Rw.Core.Side;

namespace Brimeto.Rw.IO.CsvFiles.Track
{
    public class UserDefinedTrackWriter : GenericCsvStreamWriter<ITrackInfo>
    {
        private readonly bool _exportHeaders;
        private readonly string[] _comments;

        /// <summary>
        /// Builds the column set before the base constructor runs, so the header row can be written
        /// right after the fields below are assigned.
        /// </summary>
        public UserDefinedTrackWriter(TrackCoordinateProvider provider, Stream stream, string columnSeparator,
            NumberFormatInfo nf, bool exportHeaders, IGenericCsvColumn[] headers, string[] comments)
            : base(stream, new UTF8Encoding(true), GetExportColumns(headers, provider, nf))
        {
            _exportHeaders = exportHeaders;
            _comments = comments;

            // Must come after both field assignments: it reads _exportHeaders and _comments and
            // may write the header at once.
            SetColumnSeparator(columnSeparator);
        }

        public UserDefinedTrackWriter(TrackCoordinateProvider provider, String filename, string columnSeparator,
            NumberFormatInfo nf, bool exportHeaders, IGenericCsvColumn[] headers, string[] comments)
            : base(filename, new UTF8Encoding(true), GetExportColumns(headers, provider, nf))
        {
            _exportHeaders = exportHeaders;
            _comments = comments;

            // Same ordering rule as the stream constructor: fields first, then the separator,
            // which may emit the header.
            SetColumnSeparator(columnSeparator);
        }

        /// <summary>
        /// Writes one row per spline knot that lies within the track's local begin-to-end range, so
        /// rows fall at the spline's own breakpoints rather than at fixed steps.
        /// </summary>
        public void WriteTrack(BSplineTrack track)
        {
            if (track == null) throw new ArgumentNullException(nameof(track));

            // Converts the begin and end stations to parametric spline positions so they can be
            // compared directly with knot values.
            var start = ((ILocalTrackInfo)track.EvaluateAtLocalStation(track.LocalBeginStation)).ParametricSplineLocation;
            var end = ((ILocalTrackInfo)track.EvaluateAtLocalStation(track.LocalEndStation)).ParametricSplineLocation;

            var knots = track.LocalTrack.ReferenceSpline.Knots;
            double lastStation = double.NaN;
            // The break on value > end assumes knots are in ascending order; an unsorted knot list
            // would stop early.
            foreach (double value in knots)
            {
                if (value < start)
                    continue;
                if (value > end)
                    break;
                var ti = track.EvaluateAtParametric(value);
                var localStation = ((ILocalTrackInfo)ti).LocalStation;
                // lastStation starts as NaN and any comparison with NaN fails, so the first knot
                // in range is always written. After that, knots mapping to within 0.001 of the
                // last written station are skipped. For example, knots 0, 0, 0, 1, 2, 2, 2 yield
                // three rows, not seven.
                if (Math.Abs(localStation - lastStation) < 0.001)
                    continue;
                lastStation = localStation;
                WriteCsvItem(ti);
            }
        }

        /// <summary>
        /// Writes rows sampled along the track every stepSize; generating the sample positions is
        /// left to TrackWriter.GenerateData.
        /// </summary>
        public void WriteTrack(BSplineTrack track, double stepSize, bool roundToNextMultiple)
        {
            if (track == null) throw new ArgumentNullException(nameof(track));

            // Rejects NaN, either infinity, zero and negative steps; for example, 0 or -0.5 throws
            // before anything is written.
            if (double.IsNaN(stepSize) || double.IsInfinity(stepSize) || stepSize <= 0)
                throw new ArgumentOutOfRangeException(nameof(stepSize), "Unsupported Step Size: " + stepSize.ToString());

            foreach (var value in TrackWriter.GenerateData(track, stepSize, roundToNextMultiple))
            {
                WriteCsvItem(value);
            }
        }

        /// <summary>
        /// Sets the ColumnSeparator of the writer.
        /// 
        /// The provided string must have a length of 1.
        /// 
        /// Also outputs the header if the writer hasn't already written a line.
        /// </summary>
        /// <param name="columnSeparator">The column separator.</param>
        private void SetColumnSeparator(string columnSeparator)
        {
            if (columnSeparator.Length != 1)
                throw new ArgumentException(columnSeparator);
            // Set before WriteHeader so the header row uses the same separator as the data rows.
            FieldSeparator = columnSeparator[0];

            if (_exportHeaders)
            {
                // Comment lines are only written together with the header; with _exportHeaders
                // false, _comments is not read.
                CommentQualifier = "#";
                foreach (var comment in _comments)
                {
                    WriteComment(comment);
                }
                WriteHeader();
            }
        }

        /// <summary>
        /// Output column order follows the input order. A column whose ExportHeaderType has no case
        /// below is dropped silently, so the file can have fewer columns than were passed in.
        /// </summary>
        private static ICsvExportColumn<ITrackInfo>[] GetExportColumns(IGenericCsvColumn[] columns, TrackCoordinateProvider provider, IFormatProvider nf)
        {
            var list = new List<ICsvExportColumn<ITrackInfo>>();

            foreach (var column in columns)
            {
                // Each lambda captures this iteration's own column, since a foreach variable is
                // fresh per iteration, so each column reads its own header and translation table.
                switch (column.ExportHeaderType)
                {
                    case ExportHeaderType.HeightReferenceSide:
                        list.Add(new StringExportColumn<ITrackInfo>(column.Header,
                            x =>
                            {
                                // TriStateTranslation is looked up with key -1 for the left rail,
                                // 1 for the right rail and 0 for any other side value.
                                if (x.HeightReferenceRail == Side.LeftRail)
                                    return column.TriStateTranslation[-1];
                                if (x.HeightReferenceRail == Side.RightRail)
                                    return column.TriStateTranslation[1];
                                return column.TriStateTranslation[0];
                            }));
                        break;
                    case ExportHeaderType.PositionReferenceSide:
                        list.Add(new StringExportColumn<ITrackInfo>(column.Header,
                            x =>
                            {
                                if (x.PositionReferenceRail == Side.LeftRail)
                                    return column.TriStateTranslation[-1];
                                if (x.PositionReferenceRail == Side.RightRail)
                                    return column.TriStateTranslation[1];
                                return column.TriStateTranslation[0];
                            }));
                        break;
                    case ExportHeaderType.LeftPointEasting:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            provider.LeftPointXFunc));
                        break;
                    case ExportHeaderType.LeftPointNorthing:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            provider.LeftPointYFunc));
                        break;
                    case ExportHeaderType.LeftPointElevation:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            provider.LeftPointZFunc));
                        break;
                    case ExportHeaderType.RightPointEasting:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            provider.RightPointXFunc));
                        break;
                    case ExportHeaderType.RightPointNorthing:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            provider.RightPointYFunc));
                        break;
                    case ExportHeaderType.RightPointElevation:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            provider.RightPointZFunc));
                        break;
                    case ExportHeaderType.TrackCenterPointEasting:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            provider.MidPointXFunc));
                        break;
                    case ExportHeaderType.TrackCenterPointNorthing:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            provider.MidPointYFunc));
                        break;
                    case ExportHeaderType.TrackCenterPointElevation:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            provider.MidPointZFunc));
                        break;
                    case ExportHeaderType.GlobalStation:
                        // An overlength station makes GetRegularStationValue throw while a row is
                        // being written, aborting the export part way through the file.
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            x => GetRegularStationValue(x.GlobalStation)));
                        break;
                    case ExportHeaderType.Cant:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            x => x.GetCant()));
                        break;
                    case ExportHeaderType.SignedCant:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            x => x.GetSignedCant()));
                        break;
                    case ExportHeaderType.Gauge:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            x => x.Gauge));
                        break;
                    case ExportHeaderType.GradientBasedElevation:
                        list.Add(new DoubleExportColumn<ITrackInfo>(column.Header, column.UnitDisplayStyle, nf,
                            x => x.GetElevationOnGradient(true)));
                        break;
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Returns the plain numeric value of a station and refuses overlength stations, which have
        /// no such single value here.
        /// </summary>
        private static double GetRegularStationValue(Station station)
        {
            if (station.IsOverlength)
                throw new NotSupportedException(station.ToString());
            return station.Value;
        }
    }
}
