using System;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.Units;

namespace Brimeto.Rw.IO.Track.Factory
{
    public static class BSplineTrackFactory
    {
        public static BSplineTrack CreateTrackFromCompleteTrack(StreamReader fileStream, 
            double minDistance, DistanceUnitSystem unitSystem, 
            double referenceGauge, double baseCant)
        {
            // This overload always builds without data point smoothing.
            CompleteTrackFileTrackFactory trackFactory =
                new CompleteTrackFileTrackFactory(fileStream, minDistance,
                    unitSystem, referenceGauge, baseCant, false /*no smoothing*/);

            // Provide TrackFactory backwards compatibility (i.e. no progress reporting) 
            // via dummy progress callback
            BSplineTrack track = trackFactory.CreateTrack(progress => false);
            return track;
        }

        public static BSplineTrack CreateTrackFromCompleteTrack(StreamReader fileStream,
            double minDistance, DistanceUnitSystem unitSystem,
            double referenceGauge, double baseCant, bool smoothDataPoints)
        {
            CompleteTrackFileTrackFactory trackFactory =
                new CompleteTrackFileTrackFactory(fileStream, minDistance,
                    unitSystem, referenceGauge, baseCant, smoothDataPoints);

            // Provide TrackFactory backwards compatibility (i.e. no progress reporting) 
            // via dummy progress callback
            BSplineTrack track = trackFactory.CreateTrack(progress => false);
            return track;
        }

        public static BSplineTrack CreateTrackWithCustomReferences(BSplineTrack measuredTrack,
            BSplineTrack refTrack)
        {
            ILocalTrackInfo start;
            ILocalTrackInfo end;
            Core.Direction direction;
            // The shared range is requested in spline parameters, and direction tells whether the
            // tracks run opposite ways.
            var success = refTrack.TryGetSharedLocalRange(measuredTrack, true, out start, out end, out direction);
            if (!success)
            {
                throw new ArgumentException("measured track and reference track have no shared range!");
            }

            // Both reference rails must be defined at the first shared location, because they seed
            // the rail info at parameter 0.
            var seed = direction == Core.Direction.Forwards ? start : end;
            if (seed.HeightReferenceRail == Core.Side.None ||
                seed.PositionReferenceRail == Core.Side.None)
            {
                throw new ArgumentException("reference track must have defined reference rail at start location.");
            }

            var localReferences = new System.Collections.Generic.List<LocalReferenceRailInfo>();
            
            // When the tracks run opposite ways, the reference track's end becomes the measured
            // track's start, and left and right swap.
            if (direction == Core.Direction.Forwards)
            {
                localReferences.Add(new LocalReferenceRailInfo(0, start.HeightReferenceRail,
                    start.PositionReferenceRail));
            }
            else
            {
                // Rail sides are mirrored because left and right swap along with the direction of
                // travel.
                localReferences.Add(new LocalReferenceRailInfo(0, 
                    end.HeightReferenceRail.Opposite(), 
                    end.PositionReferenceRail.Opposite()));
            }

            // Rail changes are mirrored for opposite directions, like the rail info at the
            // start. There the rails that hold after a change along the measured track are the
            // ones before it along the reference track, so the previous change's rails are taken;
            // the reference track's first rail info has none and is skipped.
            ILocalTrackInfo previousChange = null;
            foreach (var railChange in refTrack.EnumerateReferenceRailChanges())
            {
                var rails = direction == Core.Direction.Forwards ? railChange : previousChange;
                previousChange = railChange;

                ITrackProjectionResult result;
                // Rail changes that do not project onto the measured track are skipped.
                if (rails == null || !measuredTrack.TryProject(true, railChange.TrackCenter, true, out result))
                    continue;

                var railInfo = new LocalReferenceRailInfo(
                    result.ParametricSplineLocation,
                    direction == Core.Direction.Forwards ? rails.HeightReferenceRail : rails.HeightReferenceRail.Opposite(),
                    direction == Core.Direction.Forwards ? rails.PositionReferenceRail : rails.PositionReferenceRail.Opposite());

                localReferences.Add(railInfo);
            }

            // Projections can come out of order, especially for reversed tracks, so they are
            // sorted by parameter.
            var factory = new ReferenceRailTrackFactory(
                measuredTrack, localReferences.OrderBy(i => i.ParametricLocation).ToArray());

            return factory.CreateTrack(progress => false);
        }

        /// <summary>Combines a track of unreferenced positioning data with the design of a track. 
        /// Positioning data is expected to employ absolute height reference 
        /// and no position reference.</summary>
        /// <param name="measuredTrack">BSplineTrack referencing the measured positioning data.</param>
        /// <param name="designTrack">BSplineTrack referencing the design data.</param>
        /// <param name="useDesignChainage">If 'true' measured track is recalculated to chainage from <paramref name="designTrack"/>. 
        /// Otherwise measured track's chainage is copied.</param>
        /// <returns>Resulting BSplineTrack with measured position and height and design reference rails and cant.</returns>
        public static BSplineTrack CreateTrackWithDesignMetadata(BSplineTrack measuredTrack,
            BSplineTrack designTrack, bool useDesignChainage = false)
        {
            // By default the measured chainage is kept; design chainage is used only when
            // requested.
            MeasuredTrackWithDesignMetadataFactory factory =
                new MeasuredTrackWithDesignMetadataFactory(measuredTrack, designTrack, useDesignChainage);

            // Provide TrackFactory backwards compatibility (i.e. no progress reporting) 
            // via dummy progress callback
            return factory.CreateTrack(progress => false);
        }

        /// <summary>
        /// Maximum permitted offset of JalneLin beeing null at higher chainage bounds
        /// </summary>
        public static double JalneLinMaxOffset { get; set; }

        static BSplineTrackFactory()
        {
            // Default allowed offset is 100 m; it is read whenever an alignment is created.
            JalneLinMaxOffset = 100.0; // [m]
        }

        [Obsolete("Create Brimeto.Rw.JalneLin.Alignment -> ConvertToBSplineTrackAlignment() -> GetBSplineTrack()")]
        public static BSplineTrack CreateTrackFromDesignData(DesignTrackType designTrackType,
            Core.Side db2020FieldSide,string horizontalAlignmentFile, string verticalAlignmentFile,
            VerticalCurveType verticalCurveType, string cantFile, double referenceGauge, double cantBase,
            Func<int, bool> progressCallback)
        {
            // Without a chainage file, vertical and cant data refer to the horizontal axis
            // stations.
            BravarenCylenixFiles files = new BravarenCylenixFiles(horizontalAlignmentFile, verticalAlignmentFile, cantFile);
            DesignAlignmentTrackBuilder factory = new DesignAlignmentTrackBuilder(designTrackType, db2020FieldSide,
                verticalCurveType, files, referenceGauge, cantBase);
            return factory.CreateTrack(progressCallback);
        }

        [Obsolete("Create Brimeto.Rw.JalneLin.Alignment -> ConvertToBSplineTrackAlignment() -> GetBSplineTrack()")]
        public static BSplineTrack CreateTrackFromDesignData(DesignTrackType designTrackType,
            Core.Side db2020FieldSide, string horizontalAlignmentFile, string verticalAlignmentFile,
            VerticalCurveType verticalCurveType, string cantFile, double referenceGauge, double cantBase,
            string chainageFile, bool vertAlignRefersToChainageline, bool cantRefersToChainageLine,
            Func<int, bool> progressCallback)
        {
            BravarenCylenixFiles files = 
                new BravarenCylenixFiles(horizontalAlignmentFile, chainageFile, verticalAlignmentFile, 
                    vertAlignRefersToChainageline, cantFile, cantRefersToChainageLine);
            DesignAlignmentTrackBuilder factory = new DesignAlignmentTrackBuilder(designTrackType, db2020FieldSide,
                verticalCurveType, files, referenceGauge, cantBase);
            return factory.CreateTrack(progressCallback);
        }

        [Obsolete("Create Brimeto.Rw.JalneLin.Alignment -> ConvertToBSplineTrackAlignment() -> GetBSplineTrack()")]
        public static BSplineTrack CreateTrackFromDesignData(DesignTrackType designTrackType,
            Core.Side db2020FieldSide, VerticalCurveType verticalCurveType, BravarenCylenixFiles files,
            double referenceGauge, double cantBase, Func<int, bool> progressCallback)
        {
            DesignAlignmentTrackBuilder factory = new DesignAlignmentTrackBuilder(designTrackType, db2020FieldSide,
                verticalCurveType, files, referenceGauge, cantBase);
            return factory.CreateTrack(progressCallback);
        }
    }
}
