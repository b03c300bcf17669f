using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Units;

namespace Brimeto.Rw.IO.Track.Factory
{
    /// <summary>
    /// Builds a track from a complete track file, the layout the track CSV export writes: a
    /// ';'-comment with the format, the header row with the unit of each column in brackets, then
    /// one row per track point (ID; label; left, mid and right X, Y, Z; cant; gauge; global
    /// station; curve ID; real length; OFF; move direction; height and position reference rail as
    /// "L" or "R"). Numbers use the decimal point; the units are those of the given unit system.
    /// </summary>
    internal class CompleteTrackFileTrackFactory
    {
        private const char Separator = ';';
        private const int MidX = 5, Cant = 11, Gauge = 12, GlobalStation = 13, HeightReference = 18, PositionReference = 19;
        private static readonly Regex UnitRegex = new Regex(@"\[(?<unit>[^\]]+)\]");

        private readonly StreamReader reader;
        private readonly double minDistance;
        private readonly DistanceUnitSystem unitSystem;
        private readonly double referenceGauge;
        private readonly double baseCant;
        private readonly bool smoothDataPoints;

        internal CompleteTrackFileTrackFactory(StreamReader reader, double minDistance, DistanceUnitSystem unitSystem,
            double referenceGauge, double baseCant, bool smoothDataPoints)
        {
            this.reader = reader ?? throw new ArgumentNullException(nameof(reader));
            this.minDistance = minDistance;
            this.unitSystem = unitSystem;
            this.referenceGauge = referenceGauge;
            this.baseCant = baseCant;
            this.smoothDataPoints = smoothDataPoints;
        }

        /// <summary>
        /// Returns null if the callback returns true, at 0 before reading or at 100 when done.
        /// </summary>
        public BSplineTrack CreateTrack(Func<int, bool> progressCallback)
        {
            if (progressCallback(0))
                return null;

            Unit[] units = null;
            var points = new List<TrackDataPoint>();
            var stations = new List<double>();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0)
                    continue;
                // The header is written as a comment whose first field is quoted, e.g. "\";ID\";Label;Left X [m];..."
                var fields = line.Replace("\"", string.Empty).TrimStart(Separator).Split(Separator);
                if (line[0] == Separator || line[0] == '"')
                {
                    if (units == null && fields.Length > PositionReference && UnitRegex.IsMatch(fields[MidX]))
                        units = fields.Select(ParseUnit).ToArray();
                    continue;
                }
                if (units == null)
                    throw new InvalidDataException("Track data row before the header row: " + line);
                if (fields.Length <= PositionReference)
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture,
                        "Track data row has {0} fields instead of {1}: {2}", fields.Length, PositionReference + 1, line));

                double x = Read(fields, units, MidX), y = Read(fields, units, MidX + 1), z = Read(fields, units, MidX + 2);
                double inclination = Math.Asin(Read(fields, units, Cant) / baseCant);
                points.Add(new TrackDataPoint(x, y, z, inclination, Read(fields, units, Gauge),
                    ParseSide(fields[HeightReference]), ParseSide(fields[PositionReference])));
                stations.Add(Read(fields, units, GlobalStation));
            }

            if (smoothDataPoints)
                points = Smooth(points);

            var localTrack = new LocalBSplineTrack(points, minDistance, BSplineTrackSource.CylenixOfficeCompleteTrack,
                referenceGauge, baseCant, 0);
            var chainageLine = new ChainageLine(points.Select(p => p.GetPoint()), minDistance, stations.First(), stations.Last());
            var track = new BSplineTrack(localTrack, chainageLine);
            if (progressCallback(100))
                return null;
            return track;
        }

        private Unit ParseUnit(string header)
        {
            var match = UnitRegex.Match(header);
            return match.Success ? unitSystem.ParseSymbol(match.Groups["unit"].Value.Trim()) : default(Unit);
        }

        private static double Read(string[] fields, Unit[] units, int index)
        {
            var value = double.Parse(fields[index], NumberStyles.Float, NumberFormatInfo.InvariantInfo);
            return value / units[index].ConversionFactor();
        }

        private static Side ParseSide(string field)
        {
            return field.Trim() == "L" ? Side.Left : Side.Right;
        }

        /// <summary>
        /// Each inner point's position becomes the 1-2-1 weighted mean of it and its neighbours;
        /// the end points stay.
        /// </summary>
        private static List<TrackDataPoint> Smooth(List<TrackDataPoint> points)
        {
            var result = new List<TrackDataPoint>(points);
            for (int i = 1; i < points.Count - 1; i++)
            {
                TrackDataPoint a = points[i - 1], p = points[i], b = points[i + 1];
                result[i] = new TrackDataPoint((a.Easting + 2 * p.Easting + b.Easting) / 4, (a.Northing + 2 * p.Northing + b.Northing) / 4,
                    (a.Elevation + 2 * p.Elevation + b.Elevation) / 4, p.Inclination, p.Gauge, p.HeightReferenceRail, p.PositionReferenceRail);
            }
            return result;
        }
    }
}
