/*
 * Builds one B-spline track from an ordered list of IMU trajectory segments. Merge walks
 * neighbouring pairs: where the earlier segment's connection is an overlap, the subclass's
 * OverlapStrategy supplies the points, otherwise that segment's raw points are thinned to the
 * target spline resolution. The final segment is thinned and appended after the loop. A first
 * spline built from those points serves as the target onto which every segment's reference-rail
 * entries are projected. The spline is then rebuilt with that rail data and paired with a chainage
 * line from zero to its 2D length.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;

using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Chainage;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Projections;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU.Merge
{
    /// <summary>
    /// IMU merge strategy.
    /// </summary>
    /// <remarks>
    /// abstract
    /// </remarks>
    public abstract class ImuMergeStrategy : IImuMergeStrategy
    {
        /// <summary>
        /// The default Imu merge strategy.
        /// </summary>
        /// <remarks>
        /// immutable
        /// </remarks>
        public static readonly IImuMergeStrategy Default = new OverlapMergeStrategy();

        /// <summary>
        /// Merges the IMU trajectory segments.
        /// </summary>
        /// <param name="segments">The segments.</param>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        public virtual BSplineTrack Merge(IList<ImuDataSegment> segments, ImuMergeSettings settings)
        {          
            Contract.Requires<ArgumentNullException>(segments != null, nameof(segments));
            Contract.Requires<ArgumentNullException>(settings != null, nameof(settings));

            int segmentCount = segments.Count;

            // A single segment is rejected as well as an empty list, so callers must pass at least
            // two segments.
            if (segmentCount < 2)
            {
                throw new InvalidOperationException(SR.Resource.ImuCanNotCreateTrackWithoutSegments);
            }

            // Gauge and base cant are read from the first segment only and applied to the whole
            // merged track.
            IMUTrack imuTrack = segments[0].Data.IMUTrack;
            double referenceGauge = imuTrack.ReferenceGauge;
            double baseCant = imuTrack.BaseCant;
            var trackData = new List<TrackDataPoint>();

            // Each pass handles the pair (iCurrent - 1, iCurrent). With three segments the pairs
            // are (0,1) and (1,2), and segment 2 is added after the loop.
            for (int iCurrent = 1; iCurrent < segments.Count; iCurrent++)
            {
                ImuDataSegment current = segments[iCurrent - 1];
                ImuDataSegment next = segments[iCurrent];
                // Only the connection stored on the earlier segment of the pair decides which path
                // is taken; the next segment's own connection is examined on the following pass.
                if (current.Connection.IsOverlap)
                {
                    trackData.AddRange(OverlapStrategy(current, next, settings));
                }
                else
                {
                    trackData.AddRange(EnumerateReducedTrackData(current, settings));
                }
            }
            // Add last segment
            ImuDataSegment last = segments.Last();
            // The last segment is appended in full whatever its connection says, after any points
            // OverlapStrategy returned for the final pair.
            trackData.AddRange(EnumerateReducedTrackData(last,settings));

            double mergedMinDistance = settings.TargetSplineResolution;
            // This first spline has no reference-rail data. It exists so GetReferenceRails has a
            // merged curve to project onto.
            var localTrack = new LocalBSplineTrack(trackData, mergedMinDistance, BSplineTrackSource.IMUTrajectory, referenceGauge, baseCant, 0);
            IList<LocalReferenceRailInfo> mergedRailData = GetReferenceRails(segments, localTrack);

            // The spline is rebuilt from the first one plus the merged rail list, which must be
            // ordered by parametric location as GetReferenceRails produces it.
            localTrack = new LocalBSplineTrack(localTrack, mergedRailData, ReferenceRailCalculationMode.StepFunctionStayAtValue);
            ChainageLine chainageLine = FakeChainageLine(trackData, mergedMinDistance, localTrack);

            return new BSplineTrack(localTrack, chainageLine);
        }

        /// <summary>
        /// Overlaps the strategy.
        /// </summary>
        /// <param name="current">The current.</param>
        /// <param name="next">The next.</param>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        protected abstract IEnumerable<TrackDataPoint> OverlapStrategy(ImuDataSegment current, ImuDataSegment next, ImuMergeSettings settings);

        /// <summary>
        /// Enumerates the reduced track data.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <param name="settings">The settings.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        protected IEnumerable<TrackDataPoint> EnumerateReducedTrackData(ImuDataSegment segment, ImuMergeSettings settings)
        {
            Contract.Requires<ArgumentNullException>(segment != null, nameof(segment));
            Contract.Requires<ArgumentNullException>(settings != null, nameof(settings));

            // Reduce distance between raw track data points to avoid oscillation of b-splines
            bool isReversed = segment.IsReversed;
            // Evaluation is lazy: nothing is read until the caller enumerates. Points are thinned
            // by position using TargetSplineResolution as the spacing, and each kept point is
            // converted with the segment's reversed flag so its data matches the travel direction.
            return
                EnumerateRawData(segment)
                .FilterMinDistance(raw=> raw.Position, settings.TargetSplineResolution)
                .Select(raw=> raw.GetTrackDataPoint(isReversed));
        }

        /// <summary>
        /// Enumerates the raw track data.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        protected IEnumerable<TrolleyIMUDataPoint> EnumerateRawData(ImuDataSegment segment)
        {
            Contract.Requires<ArgumentNullException>(segment != null, nameof(segment));

            // Because this method is an iterator, none of its body, including the contract check
            // above, runs until the first element is requested.
            bool isReversed = segment.IsReversed;
            var data = segment.Data.Data;
            int dataCount = data.Count;

            // if not reversed use beginning to end
            if (!isReversed)
            {
                for (int iData = 0; iData < dataCount; iData++)
                {
                    yield return data[iData];
                }
            }

            // else use end to beginning
            else
            {
                // Reversed segments yield their points from last to first, so the merged point
                // list always runs in one direction.
                for (int iData = dataCount - 1; iData >= 0; iData--)
                {
                    yield return data[iData];
                }
            }
        }

        /// <summary>
        /// Fakes the chainage line.
        /// </summary>
        /// <param name="trackData">The track data.</param>
        /// <param name="minDistance">The minimum distance.</param>
        /// <param name="localTrack">The local track.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        protected ChainageLine FakeChainageLine(List<TrackDataPoint> trackData, double minDistance, LocalBSplineTrack localTrack)
        {
            Contract.Requires<ArgumentNullException>(trackData != null);
            Contract.Requires<ArgumentNullException>(localTrack != null);
            double startChainage = 0.0;
            // The chainage span equals the 2D length of the reference spline; a spline 250.0 long
            // gives chainage 0.0 to 250.0.
            double trackLength = localTrack.ReferenceSpline.Length2D();
            double endChainage = startChainage + trackLength;

            return new ChainageLine(
                trackData.Select(data => data.GetPoint()),
                minDistance,
                startChainage,
                endChainage);
        }

        #region HeightReferenceRailAndPositionReferenceRail trajectory

        /// <summary>
        /// Gets the height reference rail & position reference rail trajectory.
        /// </summary>
        /// <param name="segments">The segments.</param>
        /// <param name="localTrack">The merged local track.</param>
        /// <returns></returns>
        private static IList<LocalReferenceRailInfo> GetReferenceRails(IEnumerable<ImuDataSegment> segments, LocalBSplineTrack localTrack)
        {
            // All segments' rail entries are located on the merged spline through this one
            // projection.
            var projection = new LocalTrackProjection(localTrack);
            IEnumerable<LocalReferenceRailInfo> allRailData = segments.
                SelectMany(seg => EnumerateReferenceRailData(seg, projection));

            var mergedRailData = new List<LocalReferenceRailInfo>();
            // The merged list keeps parametric locations strictly increasing. An entry at or
            // before the last kept location replaces that entry instead of being inserted, so
            // later entries win. Example: kept locations 0.2 and 0.5, incoming 0.4 gives 0.2 and
            // 0.4.
            foreach (LocalReferenceRailInfo rail in allRailData)
            {
                int count = mergedRailData.Count;
                if (count == 0)
                {
                    mergedRailData.Add(rail);
                    continue;
                }
                int lastRailIndex = count - 1;
                double lastParametricLocation = mergedRailData[lastRailIndex].ParametricLocation;
                if (rail.ParametricLocation > lastParametricLocation)
                {
                    mergedRailData.Add(rail);
                }
                else
                {
                    // same parametric value will overwrite the rail data
                    mergedRailData[lastRailIndex] = rail;
                }
            }

            return mergedRailData;
        }

        /// <summary>
        /// Enumerates the reference rail data.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <param name="projection">The projection.</param>
        /// <returns></returns>
        private static IEnumerable<LocalReferenceRailInfo> EnumerateReferenceRailData(ImuDataSegment segment, LocalTrackProjection projection)
        {
            bool isReverse = segment.IsReversed;
            IMUTrack segmentTrack = segment.Data.IMUTrack;
            LocalBSplineTrack localTrack = segmentTrack.LocalTrack;
            // For reversed segments the rail list is reversed, so entries come out in merged track
            // order.
            List<LocalReferenceRailInfo> railData = isReverse ? localTrack.EnumerateReferenceRailData().Reverse().ToList() : localTrack.EnumerateReferenceRailData().ToList();

            for (int iRail = 0; iRail < railData.Count; iRail++)
            {
                // Only the first and last entries of a reversed segment have their height and
                // position sides swapped through Opposite; interior entries and all entries of
                // forward segments keep their sides.
                bool firstOrLastRail = (iRail == 0 || iRail == railData.Count - 1);
                LocalReferenceRailInfo data = railData[iRail];
                // Each entry is evaluated on its own segment's spline, and the resulting track
                // centre is projected onto the merged spline to get its merged parametric
                // location.
                ILocalTrackInfo info = localTrack.EvaluateAtParametric(data.ParametricLocation);
                double parametricLocationMerged = projection.Project(info.TrackCenter, true).ParametricSplineLocation;
                Side heightReferenceRail = firstOrLastRail && isReverse ? data.HeightReferenceRail.Opposite() : data.HeightReferenceRail;
                Side positionReferenceRail = firstOrLastRail && isReverse ? data.PositionReferenceRail.Opposite() : data.PositionReferenceRail;
                yield return new LocalReferenceRailInfo(parametricLocationMerged, heightReferenceRail, positionReferenceRail);
            }
        }

        #endregion
    }
}
