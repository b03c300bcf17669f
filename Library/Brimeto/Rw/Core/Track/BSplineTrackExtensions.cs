namespace Brimeto.Rw.Core.Track
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brimeto.Rw.Core.Interpolation.Functions;
    using Brimeto.Rw.Core.Track.Chainage;
    using Brimeto.Rw.Core.Track.Factory;
    using Brimeto.Rw.Core.Track.Geometry;
    using Brimeto.Rw.Core.Track.Metadata;
    using Brimeto.Rw.Core.Track.Metadata.ChainageData;
    using Brimeto.Rw.Core.Track.Metadata.Generic.ParallelOffset;
    using Brimeto.Rw.Core.Track.Metadata.IntervalData;
    using Brimeto.Rw.Core.Track.Projections;
    using Brimeto.Rw.Core.VectorMath;
    using Brimeto.Rw.Core.VectorMath.Geometry;

    public static class BSplineTrackExtensions
    {
        /// <summary>
        /// Calculates the local track station based on the internal track station.
        /// </summary>
        /// <param name="track">This <see cref="T:BSplineTrack"/>.</param>
        /// <param name="internalStation">Internal track station.</param>
        /// <returns>Local track station.</returns>
        public static double ConvertInternalToLocalStation(this BSplineTrack track, double internalStation)
        {
            if (track == null)
            {
                throw new ArgumentNullException();
            }

            // Evaluate
            ITrackInfo trackInfo = track.EvaluateAtInternalStation(internalStation);
            return trackInfo.LocalStation;
        }

        /// <summary>
        /// Calculates the internal track station based on the local track station.
        /// </summary>
        /// <remarks>
        /// The internal track station is the track station that is used in all calculations. The internal track station
        /// corresponds to the hidden chainage axis chainage, so it may differ from the local track station. Advanced techniques exist
        /// to achieve differences in local track station and internal track station as well as between local and measured
        /// track station.
        /// </remarks>
        /// <param name="track">This <see cref="T:Brimeto.Rw.Core.Track.BSplineTrack"/>.</param>
        /// <param name="localStation">Local track station to convert to internal track station.</param>
        /// <returns>Internal track station.</returns>
        public static double ConvertLocalToInternalStation(this BSplineTrack track, double localStation)
        {
            if (track == null)
            {
                throw new ArgumentNullException();
            }

            // Evaluate...
            ILocalTrackInfo localTrackInfo = track.LocalTrack.EvaluateAtLocalStation(localStation);
            Point3D trackCenter = localTrackInfo.TrackCenter;
            // The local track center is projected onto the chainage line, and that chainage is
            // taken as the internal station.
            track.ChainageLine.ProjectToChainage(trackCenter, out double chainage);

            return chainage;
        }

        /// <summary>
        /// Finds the part of this track that overlaps the other track, with both ends as track info
        /// on this track, and returns the relative direction. Throws when either track is null or
        /// when no direction can be established.
        /// </summary>
        public static Direction GetSharedRange(
            this BSplineTrack track,
            BSplineTrack other,
            bool indirectCalculation,
            bool perpendicularToGradient,
            out ITrackInfo validMin,
            out ITrackInfo validMax)
        {
            if (track == null)
            {
                throw new ArgumentNullException();
            }

            if (other == null)
            {
                throw new ArgumentNullException();
            }

            Point3D test1 = other.LocalTrack.EvaluateAtLocalStation(other.LocalBeginStation).TrackCenter;
            Point3D test2 = other.LocalTrack.EvaluateAtLocalStation(other.LocalEndStation).TrackCenter;

            ITrackInfo d1 = GetValidClosestPoint(track, indirectCalculation, test1, perpendicularToGradient);
            ITrackInfo d2 = GetValidClosestPoint(track, indirectCalculation, test2, perpendicularToGradient);

            Direction direction;
            // Direction reports whether the other track runs the same way as this track
            // (Ascending) or the opposite way (Descending), judged by its begin and end stations.
            if (d1.LocalStation < d2.LocalStation)
            {
                validMin = d1;
                validMax = d2;

                direction = Direction.Ascending;
            }
            else if (d2.LocalStation < d1.LocalStation)
            {
                validMin = d2;
                validMax = d1;

                direction = Direction.Descending;
            }
            else
            {
                // Both ends of the other track project onto the same station (for example, a
                // perpendicular track), so no range or direction exists.
                throw new ArgumentOutOfRangeException("d1.LocalStation", "d1.LocalStation must be either less than, or greater than, or even unequal to d2.LocalStation.");
            }

            // Test
            double d1Distance = Point3D.Distance(direction == Direction.Ascending ? test1 : test2, validMin.TrackCenter);
            double d2Distance = Point3D.Distance(direction == Direction.Ascending ? test2 : test1, validMax.TrackCenter);

            ITrackInfo local = track.EvaluateAtLocalStation(track.LocalBeginStation);
            // An end of this track that lies closer to the other track than the clamped projection
            // of the other track's end is taken as the bound instead, so the range is limited by
            // whichever track ends first.
            if (other.TryProject(indirectCalculation, local.TrackCenter, perpendicularToGradient, out ITrackProjectionResult minResult))
            {
                if (minResult.TrackCenter.Distance(minResult.OriginalPoint) < d1Distance)
                {
                    validMin = local;
                }
            }

            local = track.EvaluateAtLocalStation(track.LocalEndStation);
            if (other.TryProject(indirectCalculation, local.TrackCenter, perpendicularToGradient, out ITrackProjectionResult maxResult) &&
                maxResult.TrackCenter.Distance(maxResult.OriginalPoint) < d2Distance)
            {
                validMax = local;
            }

            return direction;
        }

        /// <summary>
        /// Projects the test point onto the track and clamps the station to the track's local begin
        /// and end, so the result is always evaluable. When the full projection fails, it falls
        /// back to the local track projection.
        /// </summary>
        private static ITrackInfo GetValidClosestPoint(BSplineTrack track, bool forceEvaluation, Point3D testPoint, bool perpendicularToGradient)
        {
            double min = track.LocalBeginStation;
            double max = track.LocalEndStation;

            if (track.TryProject(forceEvaluation, testPoint, perpendicularToGradient, out ITrackProjectionResult result))
            {
                // Make sure the result is within the range of the track.
                if (result.LocalStation < min)
                {
                    return track.EvaluateAtLocalStation(min);
                }

                if (result.LocalStation > max)
                {
                    return track.EvaluateAtLocalStation(max);
                }

                return result;
            }

            // The test point does not have a valid result, so the local track projection is used instead.
            ILocalTrackProjectionResult r2 = track.LocalTrackProjection.Project(testPoint, perpendicularToGradient);
            if (r2.LocalStation < min)
            {
                return track.EvaluateAtLocalStation(min);
            }

            if (r2.LocalStation > max)
            {
                return track.EvaluateAtLocalStation(max);
            }

            return track.EvaluateAtLocalStation(r2.LocalStation);
        }

        /// <summary>
        /// Determines whether the point in local coordinates
        /// falls within the overlap of this track with respect
        /// to the other track
        /// </summary>
        /// <remarks>
        /// The resulting <see cref="T:ILocalTrackInfo"/> is calculated using the local track from this track. Note that this local track may differ from 
        /// the measured local track, so these <see cref="T:ILocalTrackInfo"/> are not related when retrieved from the other track using the 
        /// local track of the other track (the other track may have a redefined local track). Rule of thumb: Check the results using the 
        /// local tracks or select the intersection point from the internal track station.
        /// </remarks>
        public static bool TryGetSharedLocalRange(this BSplineTrack track, BSplineTrack other, bool perpendicularToGradient, out ILocalTrackInfo validMin, out ILocalTrackInfo validMax, out Direction direction)
        {
            if (track == null)
            {
                throw new ArgumentNullException();
            }

            if (other == null)
            {
                throw new ArgumentNullException();
            }

            LocalBSplineTrack local = track.LocalTrack;
            LocalBSplineTrack otherLocal = other.LocalTrack;

            Point3D start = otherLocal.EvaluateAtLocalStation(other.LocalBeginStation).TrackCenter;
            Point3D end = otherLocal.EvaluateAtLocalStation(other.LocalEndStation).TrackCenter;

            LocalTrackProjection p = track.LocalTrackProjection;
            ILocalTrackInfo d1 = p.Project(start, perpendicularToGradient);
            ILocalTrackInfo d2 = p.Project(end, perpendicularToGradient);

            direction = Direction.Unknown;

            // If this track is purely perpendicular with respect to the other track, false is returned.
            if (d1.LocalStation.Equals(d2.LocalStation))
            {
                validMin = null;
                validMax = null;

                return false;
            }

            // Make sure the result is within the range of the track.
            double min = track.LocalBeginStation;
            double max = track.LocalEndStation;

            d1 = d1.LocalStation < min ?
                     local.EvaluateAtLocalStation(min)
                     : d1.LocalStation > max ? local.EvaluateAtLocalStation(max)
                     : d1;

            d2 = d2.LocalStation < min ?
                     local.EvaluateAtLocalStation(min)
                     : d2.LocalStation > max ? local.EvaluateAtLocalStation(max)
                     : d2;

            if (d1.LocalStation < d2.LocalStation)
            {
                validMin = d1;
                validMax = d2;

                direction = Direction.Ascending;
            }
            else if (d2.LocalStation < d1.LocalStation)
            {
                validMin = d2;
                validMax = d1;

                direction = Direction.Descending;
            }
            else
            {
                validMin = null;
                validMax = null;

                direction = Direction.Unknown;

                return false;
            }

            double d1Distance = Point3D.Distance(direction == Direction.Ascending ? start : end, validMin.TrackCenter);
            double d2Distance = Point3D.Distance(direction == Direction.Ascending ? end : start, validMax.TrackCenter);

            ITrackInfo local2 = track.EvaluateAtLocalStation(track.LocalBeginStation);
            ILocalTrackProjectionResult pt2 = other.LocalTrackProjection.Project(local2.TrackCenter, perpendicularToGradient);

            // Invalid projections of this track's ends are ignored, keeping the clamped bounds.
            if (pt2.IsValid())
            {
                Point3D trackCenter = pt2.TrackCenter;

                if (trackCenter.Distance(pt2.OriginalPoint) < d1Distance)
                {
                    validMin = local2;
                }
            }

            local2 = track.EvaluateAtLocalStation(track.LocalEndStation);
            pt2 = other.LocalTrackProjection.Project(local2.TrackCenter, perpendicularToGradient);

            if (pt2.IsValid())
            {
                Point3D trackCenter = pt2.TrackCenter;

                if (trackCenter.Distance(pt2.OriginalPoint) < d2Distance)
                {
                    validMax = local2;
                }
            }

            return true;
        }

        /// <summary>
        /// Tries to project a track center point onto another track.
        /// In this case, the adjustment is calculated for the track center point.
        /// </summary>
        public static bool TryProjectTrackCenterToStation(
            this BSplineTrack track,
            double internalStation,
            LocalBSplineTrack measuredLocalTrack,
            bool perpendicular2Gradient,
            out ITrackProjectionResult result)
        {
            // The selector picks the track center of each estimate, so the plane test uses the
            // center point.
            return TryProjectToStation(track, internalStation, measuredLocalTrack, perpendicular2Gradient, (input) => input.TrackCenter, out result);
        }

        /// <summary>
        /// Tries to project a point on this track onto the other track.
        /// </summary>
        /// <remarks>This method features an algorithm to quickly
        /// calculate the 'to station' of the other track</remarks>
        /// <param name="selector">Selects either start, end or track center point of the original point</param>
        /// <param name="result">Gets the output of the algorithm.</param>

        public static bool TryProjectToStation(
            this BSplineTrack track,
            double internalStation,
            LocalBSplineTrack measuredLocalTrack,
            bool perpendicular2Gradient,
            Func<ILocalTrackInfo, Point3D> selector,
            out ITrackProjectionResult result)
        {
            // Every failure path leaves result null and returns false instead of throwing.
            result = null;

            if (track == null)
            {
                return false;
            }

            if (measuredLocalTrack == null)
            {
                return false;
            }

            if (selector == null)
            {
                return false;
            }

            if (!track.TryEvaluateAtInternalStation(internalStation, out ITrackInfo trackInfo))
            {
                return false;
            }

            // Determine hyperplane
            if (!CalculatePlane(measuredLocalTrack, trackInfo, perpendicular2Gradient, out Plane3D plane, out ILocalTrackInfo trackProject))
            {
                return false;
            }

            double min = measuredLocalTrack.LocalBeginStation;
            double max = measuredLocalTrack.LocalEndStation;

            // Iterate
            for (int i = 0; i < 100; i++)
            {
                Point3D pt = selector(trackProject);
                double signedDistance = plane.SignedDistance(pt);
                // Converges once the selected point lies within 1e-5 of the plane; only then is
                // the point projected back onto this track, with forced evaluation.
                if (Math.Abs(signedDistance) < 1e-5)
                {
                    return track.TryProject(true, pt, perpendicular2Gradient, out result);
                }

                // Newton-style step: the signed distance to the plane is taken as the station
                // correction, which assumes the track direction is close to the plane normal
                // (checked in CalculatePlane). Example: station 120.0 with signed distance 0.3
                // moves to 119.7.
                double newStation = trackProject.LocalStation - signedDistance;

                // Out of range, return false
                if (newStation < min || newStation > max)
                {
                    return false;
                }

                trackProject = measuredLocalTrack.EvaluateAtLocalStation(newStation);
            }

            // Projection not within tolerance, return false
            return false;
        }

        /// <summary>
        /// Builds the cutting plane through this track's point, normal to its forward direction,
        /// and returns the first estimate on the measured track. Returns false when the tracks are
        /// too far from parallel.
        /// </summary>
        private static bool CalculatePlane(
            LocalBSplineTrack track,
            ILocalTrackInfo info,
            bool perpendicular2Gradient,
            out Plane3D plane,
            out ILocalTrackInfo trackProject)
        {
            Point3D point = info.TrackCenter;

            Vector3D normal = info.DirectionForward;
            if (!perpendicular2Gradient)
            {
                // Project onto 2D plane
                Vector3D downwardVector = new Vector3D(normal.X, normal.Y, 0.0d);
                normal = downwardVector.Normalize();
            }

            var perpendicularTestTrack = new LocalTrackProjection(track);

            // Project the track center point onto the other track
            // in order to find the tangent direction at this location
            trackProject = perpendicularTestTrack.Project(point, true);

            // Compare the tangent direction with the plane normal
            double swap = Vector3D.DotProduct(trackProject.DirectionForward, normal);

            // Take into account that the hyperplane normal is unknown...
            plane = swap > 0d ?
                new Plane3D(point, normal) :
                new Plane3D(point, -normal);

            // Verify the plane
            return Math.Abs(swap) >= 0.70710678;
        }

        /// <summary>
        /// Creates and returns a new track rigidly moved (offset) in constant direction from the given track.
        /// </summary>
        /// <param name="track"><see cref="T:BSplineTrack"/></param>
        /// <param name="lateral">Parallel lateral distance. Positive to the right, negative to the left (along track).</param>
        /// <param name="height">Parallel height distance. Positive up, negative down (along track).</param>
        /// <param name="perpendicularToCant">Whether or not to move in the slope direction of the cant. With cant, the track rolls.</param>
        /// <param name="perpendicularToGradient">Whether or not to move in the slope direction of the gradient. With gradient, the track lifts.</param>
        /// <returns>The created track if the track was not null; otherwise <value>null</value>.</returns>
        public static BSplineTrack CreateOffsetTrack(this BSplineTrack track, double lateral, double height, bool perpendicularToCant, bool perpendicularToGradient)
        {
            if (track == null)
            {
                return null;
            }

            // Create track

            // STEP 1 - move track points along reference spline and with same properties.
            //          Copy all properties except for gauge, in case this is used for a switch creation
            LocalBSplineTrack local = track.LocalTrack;
            var rfSpline = local.ReferenceSpline;
            var dataPoints = new List<TrackDataPoint>(rfSpline.NumDataPoints);
            for (int i = 0; i < rfSpline.NumDataPoints; i++)
            {
                // Calculate transformed track center point
                double internalCH = rfSpline.KnotValueForIndex(i);
                ILocalTrackInfo tc = local.EvaluateAtParametric(internalCH);

                // Inclination, gauge and the reference rails are copied from the original point,
                // so the offset track keeps the cant and gauge data of the source.
                Point3D pt = tc.TransformPointFromCenter(lateral, height, perpendicularToGradient, perpendicularToCant);

                // Add track data point
                var dp = new TrackDataPoint(pt.X, pt.Y, pt.Z, tc.Inclination, tc.Gauge, tc.HeightReferenceRail, tc.PositionReferenceRail);
                dataPoints.Add(dp);
            }

            LocalBSplineTrack offsetLocalTrack = new LocalBSplineTrack(dataPoints, BSplineTrackSource.ParallelOffset, track.ReferenceGauge, track.BaseCant, 0, double.NaN);

            // STEP 2 - copy chainage axis
            //          By using a new chainage axis, the chainage axis can be changed without affecting this track
            ChainageLine chainageAxis = track.ChainageLine.Copy();

            // Maps local chainages of the original track onto the offset track, whose curve length
            // differs from the original wherever it is curved.
            var lerp = TrackInterpolationFactory.CreateChainageInterpolation(track.LocalTrack, offsetLocalTrack);

            // STEP 3 - detach and couple metadata
            IEnumerable<ChainageMetadataItemBase> newMainPoints = convertMainPoints(track.Metadata.MainPoints, lerp).ToList();
            List<IntervalMetadataItemBase> newIntervals = convertIntervals(track.Metadata.HorizontalElements, lerp, lateral).ToList();
            // Other generic metadata of the source is not carried over; only the offset parameters
            // are recorded, which lets the offset be reproduced.
            var genericMetadataReduced = new List<Brimeto.Rw.Core.Track.Metadata.Generic.GenericMetadata>()
            {
                new ParallelOffsetTrackMetadata(lateral, height, perpendicularToCant, perpendicularToGradient)
            };

            var offset = new TrackMetadata(newMainPoints, newIntervals, genericMetadataReduced);

            // STEP 4 - Create track
            return new BSplineTrack(offsetLocalTrack, chainageAxis, offset);
        }

        /// <summary>
        /// Converts <see cref="TrackMainPoint"/> to their respective track of lerp.Y
        /// based on the chainage of track.LocalTrack, applying the lerp.
        /// </summary>
        /// <param name="track">Track main points.</param>
        /// <param name="lerp">The interpolation object between two coordinate systems.</param>
        /// <returns>Converted <see cref="TrackMainPoint"/>.</returns>
        private static IEnumerable<ChainageMetadataItemBase> convertMainPoints(IEnumerable<TrackMainPoint> track, LinearInterpolation lerp)
        {
            foreach (TrackMainPoint mainPoint in track)
            {
                // Metadata now tracks chainages of LocalBSplineTrack....
                // Convert chainage such that a LocalBSplineTrack can be created using its own chainages...
                double chainage = lerp.EvaluateSingle(mainPoint.LocalChainage);

                var newPoint = new TrackMainPoint(chainage, mainPoint.Class, mainPoint.Type);
                yield return newPoint;
            }
        }

        /// <summary>
        /// Converts <see cref="HorizontalTrackElement"/> to their respective track of lerp.Y
        /// based on the chainage of track.LocalTrack, applying the lerp.
        /// </summary>
        /// <param name="track">The original track with the intervals.</param>
        /// <param name="lerp">The lerp x, y.</param>
        /// <param name="lateral">The offset in chainage axis normal direction.</param>
        private static IEnumerable<IntervalMetadataItemBase> convertIntervals(
            IEnumerable<HorizontalTrackElement> track,
            LinearInterpolation lerp,
            double lateral)
        {
            foreach (HorizontalTrackElement interval in track)
            {
                // Metadata now tracks chainages of LocalBSplineTrack....
                // Convert chainage such that a LocalBSplineTrack can be created using its own chainages...
                double startChainage = lerp.EvaluateSingle(interval.LocalStartChainage);
                double endChainage = lerp.EvaluateSingle(interval.LocalEndChainage);

                // Direction change elements only carry a start chainage and a direction change,
                // neither of which depends on the lateral offset.
                if (interval is HorizontalDirectionChangeElement direction)
                {
                    yield return new HorizontalDirectionChangeElement(startChainage, direction.DirectionChange);
                }
                else
                {
                    // A radius of 0 is kept as 0; other radii are shifted by the lateral offset.
                    double newStartRadius = interval.RadiusStart.Equals(0) ?
                            0d
                            : interval.RadiusStart - lateral;

                    double newEndRadius = interval.RadiusEnd.Equals(0) ?
                        0d
                        : interval.RadiusEnd - lateral;

                    yield return new HorizontalTrackElement(startChainage, endChainage, interval.Type, newStartRadius, newEndRadius);
                }
            }
        }
    }
}
