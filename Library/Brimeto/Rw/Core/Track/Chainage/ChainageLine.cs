using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track.Chainage
{
    /// <summary>
    /// The chainage axis of a track: a spline in plan whose data points carry internal (continuous)
    /// stations, and a <see cref="ChainageTable"/> that maps internal stations to the labelled global
    /// stations with their station equations (overlengths and voids).
    /// </summary>
    public sealed class ChainageLine : IEquatable<ChainageLine>
    {
        private static readonly byte[] _typeTagBytes = ByteConverter.ConvertSerializerTag("ChainageLine");

        private readonly BSpline _spline;
        private readonly double[] _stations;
        private readonly ChainageTable _table;
        private readonly HorizontalTrackElement[] _elements;
        private readonly ProjectionCorrection _correction;
        private BSplineProjection _projection;

        /// <summary>
        /// A chainage line without station equations from <paramref name="beginStation"/> to
        /// <paramref name="endStation"/>, spread over the points by plan length.
        /// </summary>
        public ChainageLine(IEnumerable<Point3D> points, double beginStation, double endStation)
            : this(new BSpline(points), null, new ChainageTable(new[] { beginStation, endStation }, new double[2]), null)
        {
        }

        /// <summary>
        /// As <see cref="ChainageLine(IEnumerable{Point3D}, double, double)"/>, dropping points closer
        /// than <paramref name="minDistance"/> to their predecessor.
        /// </summary>
        public ChainageLine(IEnumerable<Point3D> points, double minDistance, double beginStation, double endStation)
            : this(points.FilterMinDistance(minDistance), beginStation, endStation)
        {
        }

        /// <summary>
        /// A chainage line with station equations: <paramref name="equationStations"/> are the labelled
        /// stations (begin, ahead stations of the equations, end) and <paramref name="equationDeltas"/>
        /// the back minus ahead station of each (0 at begin and end). The internal stations are spread
        /// over the points by plan length.
        /// </summary>
        public ChainageLine(IEnumerable<Point3D> points, double[] equationStations, double[] equationDeltas)
            : this(new BSpline(points), null, new ChainageTable(equationStations, equationDeltas), null)
        {
        }

        /// <summary>
        /// A chainage line whose points carry the given internal <paramref name="stations"/>.
        /// </summary>
        public ChainageLine(IEnumerable<Point3D> points, IEnumerable<double> stations, double[] equationStations,
                            double[] equationDeltas, IEnumerable<HorizontalTrackElement> horizontalElements = null)
            : this(new BSpline(points), stations.ToArray(), new ChainageTable(equationStations, equationDeltas),
                   horizontalElements?.ToArray())
        {
        }

        private ChainageLine(BSpline spline, double[] stations, ChainageTable table, HorizontalTrackElement[] elements)
        {
            _spline = spline;
            _table = table;
            int n = spline.NumDataPoints;
            if (stations == null)
            {
                // Spread the internal range over the data points by plan length.
                double length = spline.Length2D();
                stations = new double[n];
                for (int i = 0; i < n; i++)
                    stations[i] = table.MinPosition + (table.MaxPosition - table.MinPosition)
                                  * spline.Length2D(0, spline.KnotValueForIndex(i)) / length;
            }
            if (stations.Length != n)
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "{0} stations given for {1} points", stations.Length, n), nameof(stations));
            _stations = stations;
            _elements = elements;
            if (elements != null && elements.Length > 0)
                _correction = new ProjectionCorrection(spline, ConvertInternalStationToParametric, elements);
        }

        /// <summary>
        /// The chainage line spline (in plan).
        /// </summary>
        public BSpline Spline => _spline;

        /// <summary>
        /// Whether any station equation (overlength or void) lies on this line.
        /// </summary>
        public bool HasStationEquations => _table.HasEquations;

        public double InternalBeginStation => _table.MinPosition;

        public double InternalEndStation => _table.MaxPosition;

        public IEnumerable<StationEquation> StationEquations => _table.GetEquations();

        public ChainageLine Copy()
        {
            return new ChainageLine(_spline.Copy(), (double[])_stations.Clone(), _table.Clone(), _elements);
        }

        /// <summary>
        /// The station interval (between equations) that holds <paramref name="station"/>, or null in
        /// an empty interval.
        /// </summary>
        public StationInterval GetStationInterval(Station station)
        {
            return _table.GetInterval(station);
        }

        /// <summary>
        /// Internal station of a global station. With <paramref name="unchecked"/> a station outside
        /// the line is converted as well; otherwise it throws <see cref="ArgumentOutOfRangeException"/>.
        /// A station in the void of an equation throws <see cref="ArgumentException"/>.
        /// </summary>
        public double ConvertGlobalToInternalStation(Station globalStation, bool @unchecked)
        {
            return @unchecked ? _table.PositionOfUnchecked(globalStation) : _table.PositionOf(globalStation);
        }

        /// <summary>
        /// Global station of an internal station, tied to this chainage line.
        /// </summary>
        public Station ConvertInternalToGlobalStation(double internalStation, bool @unchecked)
        {
            Station station = @unchecked ? _table.StationAtUnchecked(internalStation) : _table.StationAt(internalStation);
            Station.SetChainageLine(ref station, this);
            return station;
        }

        /// <summary>
        /// The global stations that a station value stands for, in line order: in an overlength the
        /// overlength notation (first pass) and the standard notation; none in a void or outside the line.
        /// </summary>
        public IEnumerable<Station> GetPossibleGlobalStations(double value)
        {
            var overlength = new Station(value, true, this);
            if (overlength.IsOverlength && _table.GetInterval(overlength) is StationInterval interval && interval.IsOverlengthRegion)
                yield return overlength;
            var standard = new Station(value, false, this);
            if (_table.IsValidStation(standard) && _table.GetInterval(standard) != null)
                yield return standard;
        }

        /// <summary>
        /// Projects a point in plan onto the chainage line (extrapolated beyond its ends) and gives the
        /// internal station of the foot point.
        /// </summary>
        public BSplineProjectionResult ProjectToChainage(Point3D point, out double chainage)
        {
            if (_projection == null)
                _projection = BSplineProjection.CreateProjection(_spline, false);
            BSplineProjectionResult result = _projection.Project(point, true);
            chainage = ConvertParametricToInternalStation(result.ParametricSplineLocation);
            if (_correction != null && _correction.TryProjectOntoSpline(_projection, result, chainage, out BSplineProjectionResult corrected))
            {
                result = corrected;
                chainage = ConvertParametricToInternalStation(result.ParametricSplineLocation);
            }
            return result;
        }

        /// <summary>
        /// Point and direction of the chainage line at an internal station (extrapolated beyond the ends).
        /// </summary>
        public Point3D EvaluateAtInternalStation(double internalStation, out Vector3D direction)
        {
            double t = ConvertInternalStationToParametric(internalStation);
            return t < 0 || t > 1 ? _spline.ExtrapolateAtParametric(t, out direction) : _spline.EvaluateAtParametric(t, out direction);
        }

        private double ConvertParametricToInternalStation(double t)
        {
            int n = _stations.Length;
            if (t <= 0)
                return _stations[0] - Point3D.Distance2D(_spline.EvaluateAtParametric(0), _spline.ExtrapolateAtParametric(t));
            if (t >= 1)
                return _stations[n - 1] + Point3D.Distance2D(_spline.EvaluateAtParametric(1), _spline.ExtrapolateAtParametric(t));
            int i = 0;
            while (i < n - 2 && _spline.KnotValueForIndex(i + 1) <= t)
                i++;
            double t0 = _spline.KnotValueForIndex(i), t1 = _spline.KnotValueForIndex(i + 1);
            double span = _spline.Length2D(t0, t1);
            double part = span > 0 ? _spline.Length2D(t0, Math.Min(t, t1)) / span : 0;
            return _stations[i] + (_stations[i + 1] - _stations[i]) * part;
        }

        private double ConvertInternalStationToParametric(double internalStation)
        {
            int n = _stations.Length;
            double length = _spline.Length2D();
            if (internalStation <= _stations[0])
                return (internalStation - _stations[0]) / length;
            if (internalStation >= _stations[n - 1])
                return 1 + (internalStation - _stations[n - 1]) / length;
            int i = 0;
            while (i < n - 2 && _stations[i + 1] <= internalStation)
                i++;
            double lo = _spline.KnotValueForIndex(i), hi = _spline.KnotValueForIndex(i + 1);
            for (int k = 0; k < 60 && hi - lo > 1e-12; k++)
            {
                double mid = (lo + hi) / 2;
                if (ConvertParametricToInternalStation(mid) < internalStation) lo = mid; else hi = mid;
            }
            return (lo + hi) / 2;
        }

        public bool Equals(ChainageLine other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return _spline.Equals(other._spline) && _stations.SequenceEqual(other._stations) && _table.Equals(other._table);
        }

        public override bool Equals(object obj) => Equals(obj as ChainageLine);

        public override int GetHashCode() => _table.MinPosition.GetHashCode() ^ _stations.Length;

        public override string ToString() => _table.ToString();

        /// <summary>
        /// Tag, spline, internal stations of the points, chainage table, count and bytes of the
        /// horizontal elements.
        /// </summary>
        public static byte[] ToBytes(ChainageLine line)
        {
            if (line == null)
                throw new ArgumentNullException(nameof(line));
            var bytes = new List<byte>();
            var tag = new byte[_typeTagBytes.Length + 1];
            ByteConverter.WriteSerializerTag(tag, 0, _typeTagBytes, 1);
            bytes.AddRange(tag);
            bytes.AddRange(BSpline.ToBytes(line._spline));
            var stations = new byte[ByteConverter.SizeOf(line._stations)];
            ByteConverter.Write(stations, 0, line._stations);
            bytes.AddRange(stations);
            bytes.AddRange(ChainageTable.Serialize(line._table));
            HorizontalTrackElement[] elements = line._elements ?? new HorizontalTrackElement[0];
            var count = new byte[4];
            ByteConverter.Write(count, 0, elements.Length);
            bytes.AddRange(count);
            foreach (HorizontalTrackElement element in elements)
                bytes.AddRange(TrackMetadataSerializer.SerializeHorizontalTrackElement(element));
            return bytes.ToArray();
        }

        public static int FromBytes(byte[] buffer, int offset, out ChainageLine line)
        {
            offset = ByteConverter.ReadSerializerTag(buffer, offset, _typeTagBytes, out byte version);
            if (version != 1)
                throw new NotSupportedException("Version " + version);
            offset = BSpline.FromBytes(buffer, offset, out BSpline spline);
            offset = ByteConverter.Read(buffer, offset, out double[] stations);
            offset = ChainageTable.Deserialize(buffer, offset, out ChainageTable table);
            offset = ByteConverter.Read(buffer, offset, out int count);
            HorizontalTrackElement[] elements = null;
            if (count > 0)
            {
                elements = new HorizontalTrackElement[count];
                for (int i = 0; i < count; i++)
                {
                    offset = TrackMetadataSerializer.ReadIntervalItem(buffer, offset, out IntervalMetadataItemBase item);
                    elements[i] = (HorizontalTrackElement)item;
                }
            }
            line = new ChainageLine(spline, stations, table, elements);
            return offset;
        }
    }
}
