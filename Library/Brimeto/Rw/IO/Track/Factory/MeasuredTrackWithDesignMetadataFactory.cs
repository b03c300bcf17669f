/*
 * Merges a measured track with the metadata of a design track that was generated from an
 * alignment. TestMerge decides whether the two tracks overlap far enough and lie close enough, and
 * the constructor repeats that test and refuses inputs that fail it. CreateTrack samples the
 * measured track at every unit of station and projects each point onto the design track to build a
 * station lookup. The design metadata is re-expressed through that lookup, and the measured
 * geometry is trimmed to the span of the resulting horizontal elements. The result is combined
 * with one of the two chainage lines, with progress reported at 0, 50 and 100, and a true answer
 * from the callback cancels with null.
 */
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Metadata;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Rw.IO.Track.Factory
{
    public sealed class MeasuredTrackWithDesignMetadataFactory : ITrackFactory
    {
        /// <summary>
        /// One value serves both as the shortest accepted shared station range and as the largest
        /// accepted lateral or height offset between the tracks at its ends.
        /// </summary>
        private const double MINIMUM_REMAINING_COMMON_RANGE = 10;
        private const double MAXIMUM_ACCEPTED_MEASURED_TRACK_DISTANCE = MINIMUM_REMAINING_COMMON_RANGE;

        private readonly BSplineTrack mMeasuredTrack;
        private readonly BSplineTrack mDesignTrack;
        private readonly bool mUseMeasuredAlignment;

        private EventHandler<ProgressChangedEventArgs> mProgressChanged;

        public static MergeTestResult TestMerge(BSplineTrack measuredTrack, BSplineTrack designTrack)
        {
            if (measuredTrack == null)
                throw new ArgumentNullException("measuredTrack");
            if (designTrack == null)
                throw new ArgumentNullException("designTrack");

            // The shared range is taken in design-track local stations; merging needs some overlap
            // at all.
            if (!designTrack.TryGetSharedLocalRange(measuredTrack, true, out var designStart, out var designEnd, out _))
                return MergeTestResult.Failed;

            // A shared range shorter than 10 fails, e.g. design stations 100 to 108 give 8.
            if (designEnd.LocalStation - designStart.LocalStation < MINIMUM_REMAINING_COMMON_RANGE)
                return MergeTestResult.Failed;

            // Only the two ends of the shared range are checked, and the worse of the two decides.
            var maxDistance = Math.Max(CalculateMaxDistance(measuredTrack, designStart), CalculateMaxDistance(measuredTrack, designEnd));
            if (maxDistance > MAXIMUM_ACCEPTED_MEASURED_TRACK_DISTANCE)
                return MergeTestResult.MeasuredTrackTooFarAway;

            // An overlap that ends exactly at the design track's begin or end station is reported
            // as partial; an overlap lying strictly inside the design track is fully valid.
            if (designStart.LocalStation.Equals(designTrack.LocalBeginStation) || designEnd.LocalStation.Equals(designTrack.LocalEndStation))
                return MergeTestResult.ValidPartial;

            return MergeTestResult.Valid;
        }

        /// <summary>
        /// Projects the design track's center at the given station onto the measured track and
        /// returns the larger absolute offset component, e.g. lateral -3 and height 1.5 give 3.
        /// </summary>
        private static double CalculateMaxDistance(BSplineTrack measuredTrack, ILocalTrackInfo refLocalTrackInfo)
        {
            var proj = measuredTrack.LocalTrackProjection.Project(refLocalTrackInfo.TrackCenter, true);
            var offset = proj.MeasureOffsetToCenter(true, true);
            var lat = Math.Abs(offset.Lateral);
            var height = Math.Abs(offset.Height);

            return Math.Max(lat, height);
        }

        internal MeasuredTrackWithDesignMetadataFactory(BSplineTrack measuredTrack, BSplineTrack designTrack, bool useMeasuredAlignment)
        {
            mMeasuredTrack = measuredTrack ?? throw new ArgumentNullException("measuredTrack");
            mDesignTrack = designTrack ?? throw new ArgumentNullException("designTrack");
            mUseMeasuredAlignment = useMeasuredAlignment;

            // The measured track must carry no metadata yet, and the design track must be
            // alignment-generated and carry metadata to hand over.
            if (measuredTrack.Metadata.HasMetadata)
                throw new InvalidOperationException("Measured track already holds metadata");

            if (designTrack.TrackSource != BSplineTrackSource.AlignmentGenerated || !designTrack.Metadata.HasMetadata)
                throw new InvalidOperationException("The design track is invalid for a merging track alignment: " +
                                                    $"Source = {designTrack.TrackSource}; HasMetadata: {designTrack.Metadata.HasMetadata}");

            // Any result other than Valid or ValidPartial rejects the pair.
            var result = TestMerge(measuredTrack, designTrack);
            if (result != MergeTestResult.Valid && result != MergeTestResult.ValidPartial)
                throw new ArgumentOutOfRangeException();
        }

        /// <summary>
        /// A callback returning true at any of the three checkpoints cancels and yields null.
        /// </summary>
        public BSplineTrack CreateTrack(Func<int, bool> progressCallback)
        {
            if (progressCallback(0))
                return null;

            var x = CreateLookupFunction();

            if (progressCallback(50))
                return null;

            // The lookup is handed to TrackMetadata as the station mapping for the design
            // metadata.
            var metadata = new TrackMetadata(mDesignTrack.Metadata, x.EvaluateSingle);

            if (progressCallback(100))
                return null;

            // The span covered by the mapped horizontal elements bounds the new track; measured
            // geometry reaching beyond it on either side is cut to it.
            var min = metadata.HorizontalElements.Select(e => e.LocalStartChainage).Min();
            var max = metadata.HorizontalElements.Select(e => e.LocalEndChainage).Max();

            var track = mMeasuredTrack.LocalTrack;
            if (track.LocalBeginStation < min || track.LocalEndStation > max)
                track = mMeasuredTrack.LocalTrack.CutLocalBSplineTrack(min, max);

            // The flag chosen in the constructor picks whose chainage line the new track uses.
            var chainageLine = mUseMeasuredAlignment ? mMeasuredTrack.ChainageLine : mDesignTrack.ChainageLine;
            var newTrack = new BSplineTrack(track, chainageLine, metadata);

            return newTrack;
        }

        [Obsolete("use CreateTrack(Func<int, bool> progressCallback) instead")]
        public BSplineTrack CreateTrack(ref bool cancellationRequested)
        {
            // Progress goes to the ProgressChanged event instead; OnProgressChanged returns false,
            // so this path never cancels.
            return CreateTrack(OnProgressChanged);
        }

        /// <summary>
        /// For each measured station the list named measuredStations receives the projected
        /// design-track station and designStations the measured station; points whose projection is
        /// invalid are skipped, and the arrays are passed to LinearInterpolation in that order.
        /// </summary>
        private LinearInterpolation CreateLookupFunction()
        {
            var measuredTrack = mMeasuredTrack.LocalTrack;
            var designProjection = mDesignTrack.LocalTrackProjection;

            var begin = mMeasuredTrack.LocalBeginStation;
            var end = mMeasuredTrack.LocalEndStation;

            const double STEP = 1;
            // Room for every sample plus the two padding values, e.g. begin 0 and end 100.5 give
            // 101 + 2 = 103.
            var estimatedNumberOfValues = (int)Math.Ceiling((end - begin) / STEP) + 2;

            var measuredStations = new List<double>(estimatedNumberOfValues);
            var designStations = new List<double>(estimatedNumberOfValues);

            // Take rough samples
            for (var measuredStation = begin; measuredStation <= end; measuredStation += STEP)
            {
                var measuredPoint = measuredTrack.EvaluateAtLocalStation(measuredStation);

                var designTrackInfo = designProjection.Project(measuredPoint.TrackCenter, true);

                if (!designTrackInfo.IsValid())
                    continue;

                measuredStations.Add(designTrackInfo.LocalStation);
                designStations.Add(measuredPoint.LocalStation);
            }

            // Insert after sampling so the extension is guaranteed to add greater values
            measuredStations.Insert(0, measuredStations[0] - 1);
            // Each list is padded by one unit before its first sample and after its last.
            designStations.Insert(0, designStations[0] - 1);

            measuredStations.Add(measuredStations[measuredStations.Count - 1] + 1);
            designStations.Add(designStations[designStations.Count - 1] + 1);

            return new LinearInterpolation(measuredStations.ToArray(), designStations.ToArray());
        }

        [Obsolete("use CreateTrack(Func<int, bool> progressCallback) instead")]
        public event EventHandler<ProgressChangedEventArgs> ProgressChanged
        {
            add => mProgressChanged += value;
            remove => mProgressChanged -= value;
        }

        /// <summary>
        /// Always returns false, so progress reported through the event never requests
        /// cancellation.
        /// </summary>
        private bool OnProgressChanged(int progress)
        {
            mProgressChanged?.Invoke(this, new ProgressChangedEventArgs(progress));

            return false;
        }

        public enum MergeTestResult
        {
            Valid,
            ValidPartial,
            MeasuredTrackTooFarAway,
            Failed
        }
    }
}
