using System;
using System.Collections.Generic;
using System.Globalization;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Metadata;
using Brimeto.Rw.Core.Track.Projections;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track
{
    /// <summary>
    /// A track: its geometry (<see cref="LocalBSplineTrack"/>, along the local station), its chainage
    /// axis (<see cref="Chainage.ChainageLine"/>, giving the internal and global stations) and its
    /// design metadata. The internal station of a track position is that of its track center
    /// projected onto the chainage line.
    /// </summary>
    public class BSplineTrack
    {
        private static readonly byte[] _typeTagBytes = ByteConverter.ConvertSerializerTag("BSplineTrack");

        private LocalTrackProjection _localTrackProjection;

        public BSplineTrack(LocalBSplineTrack localTrack, ChainageLine chainageLine)
            : this(localTrack, chainageLine, TrackMetadata.Empty)
        {
        }

        public BSplineTrack(LocalBSplineTrack localTrack, ChainageLine chainageLine, TrackMetadata metadata)
        {
            LocalTrack = localTrack ?? throw new ArgumentNullException(nameof(localTrack));
            ChainageLine = chainageLine ?? throw new ArgumentNullException(nameof(chainageLine));
            Metadata = metadata ?? TrackMetadata.Empty;
            LocalTrack.LoadMetadata(Metadata);
        }

        public LocalBSplineTrack LocalTrack { get; }

        public ChainageLine ChainageLine { get; }

        public TrackMetadata Metadata { get; }

        public double ReferenceGauge => LocalTrack.ReferenceGauge;

        public double BaseCant => LocalTrack.BaseCant;

        public BSplineTrackSource TrackSource => LocalTrack.Source;

        public double LocalBeginStation => LocalTrack.LocalBeginStation;

        public double LocalEndStation => LocalTrack.LocalEndStation;

        public double InternalBeginStation => EvaluateAtLocalStation(LocalBeginStation).InternalStation;

        public double InternalEndStation => EvaluateAtLocalStation(LocalEndStation).InternalStation;

        public Station BeginStation => EvaluateAtLocalStation(LocalBeginStation).GlobalStation;

        public Station EndStation => EvaluateAtLocalStation(LocalEndStation).GlobalStation;

        /// <summary>
        /// The projection onto the local track, built on first use.
        /// </summary>
        public LocalTrackProjection LocalTrackProjection => _localTrackProjection ?? (_localTrackProjection = new LocalTrackProjection(LocalTrack));

        public ITrackInfo EvaluateAtParametric(double t)
        {
            return AddStations(LocalTrack.EvaluateAtParametric(t));
        }

        public ITrackInfo ExtrapolateAtParametric(double t)
        {
            return AddStations(LocalTrack.ExtrapolateAtParametric(t));
        }

        /// <exception cref="ArgumentOutOfRangeException">The station lies outside the local track.</exception>
        public ITrackInfo EvaluateAtLocalStation(double localStation)
        {
            return AddStations(LocalTrack.EvaluateAtLocalStation(localStation));
        }

        /// <summary>
        /// The track position whose track center projects onto the chainage line at
        /// <paramref name="internalStation"/>.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The station lies outside the chainage line or
        /// the track.</exception>
        public ITrackInfo EvaluateAtInternalStation(double internalStation)
        {
            Station globalStation = ChainageLine.ConvertInternalToGlobalStation(internalStation, false);
            Point3D point = ChainageLine.EvaluateAtInternalStation(internalStation, out Vector3D _);
            var projection = (LocalTrackProjectionResult)LocalTrackProjection.Project(point, false);
            if (!projection.IsValid())
                throw new ArgumentOutOfRangeException(nameof(internalStation), string.Format(CultureInfo.InvariantCulture,
                    "Internal station {0} lies outside the track {1} - {2}", internalStation, LocalBeginStation, LocalEndStation));
            return new TrackInfoWrapper(internalStation, globalStation, LocalTrack.EvaluateAtParametric(projection.ParametricSplineLocation));
        }

        /// <summary>
        /// Whether a global station lies on the chainage line within the stretch of this track.
        /// </summary>
        public bool Contains(Station globalStation)
        {
            double internalStation;
            try
            {
                internalStation = ChainageLine.ConvertGlobalToInternalStation(globalStation, false);
            }
            catch (ArgumentException)
            {
                return false;
            }
            double begin = InternalBeginStation, end = InternalEndStation;
            return Math.Min(begin, end) <= internalStation && internalStation <= Math.Max(begin, end);
        }

        public double EstimateCurvatureAtLocalChainage(double localChainage, double arcLength)
        {
            return LocalTrack.EstimateCurvatureAtLocalChainage(localChainage, arcLength);
        }

        public bool TryEvaluateAtLocalStation(double localStation, out ITrackInfo trackInfo)
        {
            if (localStation < LocalBeginStation || localStation > LocalEndStation || double.IsNaN(localStation))
            {
                trackInfo = null;
                return false;
            }
            trackInfo = EvaluateAtLocalStation(localStation);
            return true;
        }

        public bool TryEvaluateAtInternalStation(double internalStation, out ITrackInfo trackInfo)
        {
            try
            {
                trackInfo = EvaluateAtInternalStation(internalStation);
                return true;
            }
            catch (ArgumentException)
            {
                trackInfo = null;
                return false;
            }
        }

        /// <summary>
        /// False for a station outside the chainage line or the track, or in the void of a station equation.
        /// </summary>
        public bool TryEvaluateAtGlobalStation(Station globalStation, out ITrackInfo trackInfo)
        {
            double internalStation;
            try
            {
                internalStation = ChainageLine.ConvertGlobalToInternalStation(globalStation, false);
            }
            catch (ArgumentException)
            {
                trackInfo = null;
                return false;
            }
            return TryEvaluateAtInternalStation(internalStation, out trackInfo);
        }

        /// <summary>
        /// Projects a point onto the track. False when the point lies beyond the track ends (no
        /// perpendicular foot point). With <paramref name="indirectCalculation"/> the internal station
        /// is that of the foot point on the track (taken also beyond the chainage line); otherwise the
        /// point itself is projected onto the chainage line, which must hold it.
        /// </summary>
        public bool TryProject(bool indirectCalculation, Point3D point, bool perpendicularToGradient, out ITrackProjectionResult result)
        {
            var local = (LocalTrackProjectionResult)LocalTrackProjection.Project(point, perpendicularToGradient);
            return TryAddStations(indirectCalculation, local, out result);
        }

        /// <summary>
        /// As <see cref="TryProject"/>, but beyond the track ends the track is extrapolated up to
        /// <paramref name="maximumExtrapolationLength"/>.
        /// </summary>
        public bool TryProjectAndExtrapolate(bool indirectCalculation, Point3D point, bool perpendicularToGradient,
                                             double maximumExtrapolationLength, out ITrackProjectionResult result)
        {
            var local = (LocalTrackProjectionResult)LocalTrackProjection.ProjectAndExtrapolate(point, perpendicularToGradient);
            double t = local.ParametricSplineLocation;
            if (t < 0 || t > 1)
            {
                Point3D end = LocalTrack.EvaluateAtParametric(t < 0 ? 0 : 1).TrackCenter;
                if (Point3D.Distance(end, local.TrackCenter) > maximumExtrapolationLength)
                {
                    result = null;
                    return false;
                }
            }
            return TryAddStations(indirectCalculation, local, out result);
        }

        private bool TryAddStations(bool indirectCalculation, LocalTrackProjectionResult local, out ITrackProjectionResult result)
        {
            result = null;
            if (!local.IsValid())
                return false;
            Point3D onTrackOrPoint = indirectCalculation ? local.TrackCenter : local.OriginalPoint;
            BSplineProjectionResult onChainage = ChainageLine.ProjectToChainage(onTrackOrPoint, out double internalStation);
            if (!indirectCalculation && !onChainage.IsValid())
                return false;
            Station globalStation;
            try
            {
                globalStation = ChainageLine.ConvertInternalToGlobalStation(internalStation, indirectCalculation);
            }
            catch (ArgumentException)
            {
                return false;
            }
            result = new TrackProjectionResult(local.Projection, local, internalStation, globalStation, indirectCalculation);
            return true;
        }

        private ITrackInfo AddStations(ILocalTrackInfo info)
        {
            ChainageLine.ProjectToChainage(info.TrackCenter, out double internalStation);
            Station globalStation = ChainageLine.ConvertInternalToGlobalStation(internalStation, true);
            return new TrackInfoWrapper(internalStation, globalStation, info);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}, chainage {1}", LocalTrack, ChainageLine);
        }

        /// <summary>
        /// Tag, local track, chainage line and metadata.
        /// </summary>
        public static byte[] ToBytes(BSplineTrack track)
        {
            if (track == null)
                throw new ArgumentNullException(nameof(track));
            var bytes = new List<byte>();
            var tag = new byte[_typeTagBytes.Length + 1];
            ByteConverter.WriteSerializerTag(tag, 0, _typeTagBytes, 1);
            bytes.AddRange(tag);
            bytes.AddRange(LocalBSplineTrack.ToBytes(track.LocalTrack));
            bytes.AddRange(ChainageLine.ToBytes(track.ChainageLine));
            bytes.AddRange(TrackMetadata.ToBytes(track.Metadata));
            return bytes.ToArray();
        }

        /// <returns>The next free buffer index after the track.</returns>
        public static int FromBytes(byte[] buffer, int offset, out BSplineTrack track)
        {
            offset = ByteConverter.ReadSerializerTag(buffer, offset, _typeTagBytes, out byte version);
            if (version != 1)
                throw new NotSupportedException("Version " + version);
            offset = LocalBSplineTrack.FromBytes(buffer, offset, out LocalBSplineTrack localTrack);
            offset = ChainageLine.FromBytes(buffer, offset, out ChainageLine chainageLine);
            offset = TrackMetadata.FromBytes(buffer, offset, out TrackMetadata metadata);
            track = new BSplineTrack(localTrack, chainageLine, metadata);
            return offset;
        }
    }
}
