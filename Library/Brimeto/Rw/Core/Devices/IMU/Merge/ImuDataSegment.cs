/*
 * Wraps one IMU processing result as a track segment that can be walked forwards or backwards,
 * caching the track evaluation at both local ends when it is built. The IsReversed flag swaps
 * which cached end counts as start or end, which measured point gives the start and end numbers,
 * and negates the forward and right directions, so callers always see the segment in its travel
 * order. BuildConnection relates this segment's end to another segment's start. If that start can
 * be projected onto this track, it yields an overlap with an along-track distance; otherwise it
 * yields a gap connection measured in this segment's end frame.
 */
using System;
using Brimeto.Rw.Core.Devices.IMU.Merge.Connection;

using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.VectorMath.Geometry;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Projections;
using System.Linq;


namespace Brimeto.Rw.Core.Devices.IMU.Merge
{
    public class ImuDataSegment
    {
        /// <summary>
        /// Evaluated once in the constructor at the track's local begin station; StartInfo and
        /// EndInfo pick between this and endInfo depending on IsReversed.
        /// </summary>
        private readonly ITrackInfo beginInfo;

        private readonly ITrackInfo endInfo;

        private readonly IImuProcessingResult data;

        /// <summary>
        /// Changed only through the internal setter; it drives StartPtNo, EndPtNo, StartInfo,
        /// EndInfo, both planes and the end directions.
        /// </summary>
        private bool isReversed;

        private ImuDataConnection connection;

        internal ImuDataSegment(IImuProcessingResult processingResult)
        {
            if (processingResult == null)
            {
                throw new ArgumentNullException();
            }
            if (processingResult.ReferencePoints == null)
            {
                throw new ArgumentException(ResourceStrings.GetString(64255));
            }
            IMUTrack track = processingResult.IMUTrack;
            // Only tracks fixed on the left side are accepted; any other side throws, and the
            // side's name is placed inside the message.
            if (track.FixedSide != Side.Left)
            {
                throw new ArgumentException(ResourceStrings.GetString(64064) + track.FixedSide.ToString() + ResourceStrings.GetString(64077));
            }
            data = processingResult;
            // The track is evaluated only here, so the segment keeps the begin and end geometry
            // from construction time.
            beginInfo = track.EvaluateAtLocalStation(track.LocalBeginStation);
            endInfo = track.EvaluateAtLocalStation(track.LocalEndStation);
        }

        public IImuProcessingResult Data
        {
            get
            {
                return data;
            }
        }

        public bool IsReversed
        {
            get
            {
                return isReversed;
            }
            internal set
            {
                isReversed = value;
            }
        }

        public string StartPtNo
        {
            get
            {
                string result;
                // In travel order a reversed segment starts at the last measured point.
                if (!IsReversed)
                {
                    result = this.Data.MeasuredPoints[0].PointNo;
                }
                else
                {
                    result = this.Data.MeasuredPoints.Last<Processing.MeasuredImuPoint>().PointNo;
                }
                return result;
            }
        }

        public string EndPtNo
        {
            get
            {
                string result;
                if (!IsReversed)
                {
                    result = this.Data.MeasuredPoints.Last<Processing.MeasuredImuPoint>().PointNo;
                }
                else
                {
                    result = this.Data.MeasuredPoints[0].PointNo;
                }
                return result;
            }
        }

        private ITrackInfo StartInfo
        {
            get
            {
                if (!IsReversed)
                {
                    return beginInfo;
                }
                return endInfo;
            }
        }

        private ITrackInfo EndInfo
        {
            get
            {
                if (!IsReversed)
                {
                    return endInfo;
                }
                return beginInfo;
            }
        }

        public Point3D StartTrackCenter
        {
            get
            {
                return StartInfo.TrackCenter;
            }
        }

        public Point3D EndTrackCenter
        {
            get
            {
                return EndInfo.TrackCenter;
            }
        }

        /// <summary>
        /// The plane sits on the start track center with its normal pointing in travel direction: a
        /// reversed segment's start is endInfo, and its normal is -endInfo.DirectionForward,
        /// pointing back toward the begin station.
        /// </summary>
        public Plane3D StartPlane
        {
            get
            {
                ITrackInfo trackInfo = StartInfo;
                if (!IsReversed)
                {
                    return new Plane3D(trackInfo.TrackCenter, trackInfo.DirectionForward);
                }
                return new Plane3D(trackInfo.TrackCenter, -trackInfo.DirectionForward);
            }
        }

        /// <summary>
        /// Same normal rule as StartPlane, applied to whichever cached end is the travel end.
        /// </summary>
        public Plane3D EndPlane
        {
            get
            {
                ITrackInfo trackInfo = EndInfo;
                if (!IsReversed)
                {
                    return new Plane3D(trackInfo.TrackCenter, trackInfo.DirectionForward);
                }
                return new Plane3D(trackInfo.TrackCenter, -trackInfo.DirectionForward);
            }
        }

        internal ImuDataConnection Connection
        {
            get
            {
                return connection;
            }
            set
            {
                connection = value;
            }
        }

        /// <summary>
        /// Requires a non-null other that is a different instance and wraps a different processing
        /// result; each violation throws ArgumentException or ArgumentNullException.
        /// </summary>
        internal ImuDataConnection BuildConnection(ImuDataSegment other, ImuMergeSettings settings)
        {
            if (other == null)
            {
                throw new ArgumentNullException();
            }
            var self = this;
            var target = other;

            if (self == target)
            {
                throw new ArgumentException(ResourceStrings.GetString(64102));
            }
            bool sameData = Data == other.Data;
            if (sameData)
            {
                throw new ArgumentException(ResourceStrings.GetString(63883));
            }
            string endPtNo = EndPtNo;
            bool reversed = this.IsReversed;
            string otherStartPtNo = other.StartPtNo;
            bool otherReversed = other.IsReversed;
            Point3D startTrackCenter = other.StartTrackCenter;
            ITrackProjectionResult projection;
            Vector3D right;
            Vector3D forward;
            Vector3D up;
            // When the other segment's start center projects onto this track, the two are treated
            // as overlapping rather than separated by a gap.
            if (Data.IMUTrack.TryProject(true, startTrackCenter, true, out projection))
            {
                GetProjectedDirections(projection, out right, out forward, out up);
                Vector3D projectedOffsetVector = new Vector3D(projection.TrackCenter, startTrackCenter);
                // Expresses the other start's offset from the projected center in the right,
                // forward and up axes at that point, already flipped for a reversed segment.
                CoordinateOffset3D projectedOffset = CoordinateOffset3D.Calculate(right, forward, up, projectedOffsetVector);
                // For unit vectors this is the cosine between this travel direction and the
                // other's start normal: same direction gives 1, opposite gives -1.
                double projectedAlignment = Vector3D.DotProduct(forward, other.StartPlane.NormalVector);
                double distance = this.GetDistanceToEnd(projection);
                return ImuDataConnection.CreateOverlap(endPtNo, reversed, otherStartPtNo, otherReversed, distance, projectedOffset, projectedAlignment, settings);
            }
            // No projection means a gap, so the offset frame is taken at this segment's travel end
            // instead of at a projected point.
            this.GetEndDirections(out right, out forward, out up);
            Vector3D offsetVector = new Vector3D(this.EndTrackCenter, startTrackCenter);
            CoordinateOffset3D offset = CoordinateOffset3D.Calculate(right, forward, up, offsetVector);
            double alignment = Vector3D.DotProduct(forward, other.StartPlane.NormalVector);
            return ImuDataConnection.CreateConnection(endPtNo, reversed, otherStartPtNo, otherReversed, offset, alignment, settings);
        }

        /// <summary>
        /// Names the measured start and end point numbers in travel order, using a separate format
        /// string for each orientation.
        /// </summary>
        public override string ToString()
        {
            IMUTrack track = this.Data.IMUTrack;
            if (this.IsReversed)
            {
                return string.Format(ResourceStrings.GetString(63913), track.MeasuredEndPoint.PointNo, track.MeasuredStartPoint.PointNo);
            }
            return string.Format(ResourceStrings.GetString(63920), track.MeasuredStartPoint.PointNo, track.MeasuredEndPoint.PointNo);
        }

        /// <summary>
        /// When reversed, the travel end is the begin station; right and forward are negated and up
        /// is kept. Negating two axes is a half turn about up, so the frame keeps its handedness.
        /// </summary>
        private void GetEndDirections(out Vector3D right, out Vector3D forward, out Vector3D up)
        {
            bool reversed = IsReversed;
            if (reversed)
            {
                Vector3D reversedRight = -this.beginInfo.DirectionRight;
                right = reversedRight;
                forward = -this.beginInfo.DirectionForward;
                up = +this.beginInfo.DirectionUpwards;
                return;
            }
            right = this.endInfo.DirectionRight;
            forward = this.endInfo.DirectionForward;
            up = this.endInfo.DirectionUpwards;
        }

        /// <summary>
        /// Applies the same reversal rule as GetEndDirections, but to the directions at the
        /// projected point.
        /// </summary>
        private void GetProjectedDirections(ITrackProjectionResult projection, out Vector3D right, out Vector3D forward, out Vector3D up)
        {
            bool reversed = IsReversed;
            if (reversed)
            {
                Vector3D reversedRight = -projection.DirectionRight;
                right = reversedRight;
                forward = -projection.DirectionForward;
                up = +projection.DirectionUpwards;
                return;
            }
            right = projection.DirectionRight;
            forward = projection.DirectionForward;
            up = projection.DirectionUpwards;
        }

        /// <summary>
        /// Absolute difference of stations, so it does not depend on direction: a projection at 120
        /// with an end at 150 gives 30. For a reversed segment the end is the begin station, so at
        /// 0 the result is 120.
        /// </summary>
        private double GetDistanceToEnd(ITrackProjectionResult projection)
        {
            return Math.Abs(projection.LocalStation - this.EndInfo.LocalStation);
        }
    }
}
