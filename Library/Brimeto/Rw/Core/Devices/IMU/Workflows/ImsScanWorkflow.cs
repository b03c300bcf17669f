/*
 * Keeps the set of distant reference points chosen for an IMU scan and recomputes the globally
 * referenced trajectory each time that set changes. Create runs a preview trajectory once, and
 * that result stays fixed as the local base. Every later recalculation feeds the current point
 * list into it, and the new result replaces GlobalResult only if the run was not cancelled. The
 * Try* methods only build and check a candidate point. AddAsync, RemovePointsAsync,
 * InitializeFromExistingSelection and RecalculateGnssTrajectoryAsync change the stored selection.
 * The transform methods move a point between the local and global tracks by projecting it to a
 * station and carrying its lateral and height offset across.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.Devices.Scanners;
using Brimeto.Rw.Core.IMU.Calculations;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Projections;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU.Workflows
{
    public sealed class ImsScanWorkflow
    {
        /// <summary>
        /// Preview result from Create, never reassigned: it is the starting point of every
        /// recalculation and the source of all local coordinates.
        /// </summary>
        private readonly IMUProcessorResult localResult;
        /// <summary>
        /// The current selection passed to ProcessTrajectory. AddAsync and
        /// InitializeFromExistingSelection keep it ordered by IMU timestamp, while
        /// RecalculateGnssTrajectoryAsync stores the points in the order given.
        /// </summary>
        private readonly List<DistantReferencePoint> localDistantReferencePoints = new List<DistantReferencePoint>();
        /// <summary>
        /// Known global coordinates by point id; checkerboard and track point candidates must name
        /// an id found here.
        /// </summary>
        private readonly Dictionary<string, Point3D> globalReferencePoints = new Dictionary<string, Point3D>();

        /// <summary>
        /// Returned by the Try* methods to say why a candidate point was or was not accepted.
        /// </summary>
        public enum PointSelectionStatus
        {
            Success,
            PointIdNotFound,
            PointIdAlreadyDefined,
            LocalCoordinateOutOfTrackRange,
            PointsToClose,
            Failed,
            InvalidGnssData
        }

        /// <summary>
        /// The preview runs synchronously on the calling thread. A cancelled preview yields null
        /// instead of a workflow, so callers must check for null.
        /// </summary>
        public static ImsScanWorkflow Create(IMUProcessorData data, IMUProcessorSettings settings, ScanGeometry scanGeometry, IProgress<int> progressCallback, CancellationToken ct)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            if (scanGeometry == null)
                throw new ArgumentNullException(nameof(scanGeometry));

            var globalResult = data.PreviewTrajectory(settings, progressCallback, ct);

            if (ct.IsCancellationRequested)
                return null;

            return new ImsScanWorkflow(data, settings, scanGeometry, globalResult);
        }

        private ImsScanWorkflow(IMUProcessorData data, IMUProcessorSettings settings, ScanGeometry scanGeometry, IMUProcessorResult globalResult)
        {
            Data = data;
            Settings = settings;
            // Right after construction, GlobalResult and localResult are the same object, so both
            // track properties read the same track until the first recalculation.
            localResult = globalResult ?? throw new ArgumentNullException(nameof(globalResult));

            ScanGeometry = scanGeometry;

            // The scanner plane projection is built for the device with the lowest DeviceId.
            var scannerDeviceId = scanGeometry.Devices.Min(s => s.DeviceId);
            ScannerPlaneProjection = new LocalTrackPlaneProjection(globalResult.IMUTrack.LocalTrack, scanGeometry, globalResult.IMUTrack.FixedSide, scannerDeviceId);

            GlobalResult = globalResult;
        }

        public IMUProcessorData Data { get; }
        public IMUProcessorSettings Settings { get; }

        public IMUProcessorResult GlobalResult { get; private set; }

        public IMUTrack GlobalImuTrack => GlobalResult.IMUTrack;

        public IReadOnlyList<DistantReferencePoint> DistantReferencePoints => GlobalResult.DistantReferencePoints;

        public IMUStatistics Statistics => GlobalResult.Statistics;

        public IMUTrack LocalImuTrack => localResult.IMUTrack;

        public IEnumerable<MeasuredImuPoint> LocalTrackPoints => LocalImuTrack.MeasuredPoints.Where(p => p.Type == MeasurementPointType.TrackPoint);

        public bool HasTrackPoints => LocalTrackPoints.Any();

        public IEnumerable<MeasuredImuPoint> LocalGnssPoints => LocalImuTrack.MeasuredPoints.Where(p => p.Type == MeasurementPointType.GNSSPoint);

        public bool HasGnssPoints => LocalGnssPoints.Any();

        public ScanGeometry ScanGeometry { get; }

        public LocalTrackPlaneProjection ScannerPlaneProjection { get; }

        public IReadOnlyDictionary<string, Point3D> GlobalReferencePoints => globalReferencePoints;

        /// <summary>
        /// Extra ids are allowed, but every currently selected point's id must be present so it can
        /// take its new coordinate; an empty list or any undefined point fails.
        /// </summary>
        public bool IsGlobalReferencePointListValid(IReadOnlyDictionary<string, Point3D> newRefPoints)
        {
            if (newRefPoints == null || newRefPoints.Count == 0)
                return false;

            if (newRefPoints.Values.Any(point => point.IsUndefined))
                return false;

            return localDistantReferencePoints.All(drp => newRefPoints.ContainsKey(drp.Id));
        }

        /// <summary>
        /// Allowed only while nothing is selected, because selected points carry their global
        /// coordinate and would keep the old values; no recalculation happens.
        /// </summary>
        public void ChangeGlobalReferencePointsWithoutRecalculation(IReadOnlyDictionary<string, Point3D> newRefPoints)
        {
            if (localDistantReferencePoints.Any())
                throw new InvalidOperationException();

            globalReferencePoints.Clear();
            foreach (var kv in newRefPoints)
            {
                globalReferencePoints.Add(kv.Key, kv.Value);
            }
        }

        /// <summary>
        /// An empty dictionary also raises ArgumentNullException. The stored coordinates and the
        /// selection are replaced before the recalculation, so after cancellation they hold the new
        /// values while GlobalResult keeps the old trajectory.
        /// </summary>
        public async Task ChangeGlobalReferencePointsAndUpdateTrajectoryAsync(IReadOnlyDictionary<string, Point3D> newRefPoints, IProgress<int> progressCallback, CancellationToken ct)
        {
            if (newRefPoints == null || newRefPoints.Count == 0)
                throw new ArgumentNullException(nameof(newRefPoints));

            if (!IsGlobalReferencePointListValid(newRefPoints))
                throw new ArgumentException("Invalid global reference point list.", nameof(newRefPoints));

            globalReferencePoints.Clear();
            foreach (var kv in newRefPoints)
            {
                globalReferencePoints.Add(kv.Key, kv.Value);
            }

            // The selected points take their new global coordinate by id, so the recalculation
            // runs through the new coordinates.
            for (int i = 0; i < localDistantReferencePoints.Count; i++)
            {
                var drp = localDistantReferencePoints[i];
                localDistantReferencePoints[i] = new DistantReferencePoint(drp.Id, drp.IMUData, drp.LocalOffsetRight, drp.LocalOffsetForward, drp.LocalOffsetUp, globalReferencePoints[drp.Id], drp.InclinationValue);
            }

            var result = await CalculateTrajectoryAsync(localDistantReferencePoints, progressCallback, ct).ConfigureAwait(false);
            if (ct.IsCancellationRequested)
                return;

            GlobalResult = result;
        }

        /// <summary>
        /// Projects the point onto the global track with extrapolation and accepts it only within
        /// 10 units beyond either end, e.g. stations 100 to 500 accept 90 to 510. Its lateral and
        /// height offsets are then applied at the same parametric location on the local track; any
        /// exception gives false.
        /// </summary>
        public bool TryTransformToLocal(Point3D globalPoint, out Point3D localPoint)
        {
            try
            {
                var localImuTrack = localResult.IMUTrack;
                var globalImuTrack = GlobalImuTrack;
                double boundaryOffset = 10.0;
                var globalTrackBeginStation = globalImuTrack.LocalBeginStation - boundaryOffset;
                var globalTrackEndStation = globalImuTrack.LocalEndStation + boundaryOffset;

                var globalProjection = globalImuTrack.LocalTrackProjection.ProjectAndExtrapolate(globalPoint, true);
                if (!globalProjection.IsValid() || globalTrackBeginStation > globalProjection.LocalStation || globalProjection.LocalStation > globalTrackEndStation)
                {
                    localPoint = default;
                    return false;
                }

                var global2LocalOffsetProjection = globalProjection.MeasureOffsetToCenter(true, true);
                localPoint = localImuTrack.LocalTrack
                    .ExtrapolateAtParametric(globalProjection.ParametricSplineLocation)
                    .TransformPointFromCenter(global2LocalOffsetProjection.Lateral, global2LocalOffsetProjection.Height, true, true);

                return true;
            }
            catch
            {
                localPoint = default;
                return false;
            }
        }

        /// <summary>
        /// Mirrors TryTransformToLocal, but the station window comes from the local track and the
        /// offset is applied to the global track at the local projection's parametric location.
        /// </summary>
        public bool TryTransformToGlobal(Point3D localPoint, out Point3D globalPoint)
        {
            try
            {
                var localImuTrack = localResult.IMUTrack;
                var globalImuTrack = GlobalImuTrack;
                double boundaryOffset = 10.0;
                var globalTrackBeginStation = localImuTrack.LocalBeginStation - boundaryOffset;
                var globalTrackEndStation = localImuTrack.LocalEndStation + boundaryOffset;

                var localProjection = localImuTrack.LocalTrackProjection.ProjectAndExtrapolate(localPoint, true);
                if (!localProjection.IsValid() || localProjection.LocalStation < globalTrackBeginStation || globalTrackEndStation < localProjection.LocalStation)
                {
                    globalPoint = default;
                    return false;
                }

                var local2GlobalOffsetProjection = localProjection.MeasureOffsetToCenter(true, true);
                globalPoint = globalImuTrack
                    .ExtrapolateAtParametric(localProjection.ParametricSplineLocation)
                    .TransformPointFromCenter(local2GlobalOffsetProjection.Lateral, local2GlobalOffsetProjection.Height, true, true);

                return true;
            }
            catch
            {
                globalPoint = default;
                return false;
            }
        }

        /// <summary>
        /// Checks run in order: unknown id, already selected id, projection off the track, then
        /// closeness. The point is not added to the selection. When PointsToClose is returned, drp
        /// is still the built point, so the caller can inspect it.
        /// </summary>
        public PointSelectionStatus TryCreateCheckerBoard(string pointId, Point3D localCoordinate, out DistantReferencePoint drp)
        {
            drp = null;

            if (!GlobalReferencePoints.TryGetValue(pointId, out var globalCoord))
                return PointSelectionStatus.PointIdNotFound;

            if (localDistantReferencePoints.Any(p => p.Id == pointId))
                return PointSelectionStatus.PointIdAlreadyDefined;

            // The local coordinate is projected through the scanner plane of the lowest-id device.
            if (!ScannerPlaneProjection.TryProject(localCoordinate, out var lpp))
                return PointSelectionStatus.LocalCoordinateOutOfTrackRange;

            drp = localResult.CreateDistantReferencePoint(lpp, pointId, globalCoord);
            if (EnumerateTooClosePoints(drp).Any())
                return PointSelectionStatus.PointsToClose;

            return PointSelectionStatus.Success;
        }

        public PointSelectionStatus TryCreateTrackPoint(string refPointId, string trackPointId, out DistantReferencePoint drp)
        {
            drp = null;

            if (!GlobalReferencePoints.TryGetValue(refPointId, out var globalCoord))
                return PointSelectionStatus.PointIdNotFound;

            // The track point must exist both in the raw measurement lines and among the local
            // track's measured points; missing either reports PointIdNotFound.
            var pointInfo = Data.Lines.SelectMany(l => l.Points).FirstOrDefault(p => p.Type == MeasurementPointType.TrackPoint && p.PointNo == trackPointId);
            var pointData = localResult.IMUTrack.MeasuredPoints.FirstOrDefault(p => p.Type == MeasurementPointType.TrackPoint && p.PointNo == trackPointId);
            if (pointInfo == null || pointData == null)
                return PointSelectionStatus.PointIdNotFound;

            // Duplicates are checked by the reference point id, not the track point number.
            if (localDistantReferencePoints.Any(p => p.Id == refPointId))
                return PointSelectionStatus.PointIdAlreadyDefined;

            var gauge = pointData.IMUData.Gauge;
            // Only the first component is set, to minus half the gauge: a gauge of 1.435 gives
            // -0.7175, with the other two components zero.
            var localOffset = new Vector3D(-gauge / 2.0, 0.0, 0.0);
            var pointWithReferenceInfo = pointInfo.ToReferencePointInfo(globalCoord, localOffset);
            // A failed creation is also reported as PointIdNotFound.
            if (!Data.TryCreateDistantReferencePoint(pointWithReferenceInfo, out drp))
                return PointSelectionStatus.PointIdNotFound;

            if (EnumerateTooClosePoints(drp).Any())
                return PointSelectionStatus.PointsToClose;

            return PointSelectionStatus.Success;
        }

        /// <summary>
        /// Only the GNSS data is checked here: the id is not looked up in the global list, and
        /// neither duplicates nor closeness are tested.
        /// </summary>
        public PointSelectionStatus TryCreateGnssPoint(string pointId, out DistantReferencePoint drp)
        {
            if (!Data.TryCreateDistantReferencePointFromGnss(pointId, out drp))
                return PointSelectionStatus.InvalidGnssData;

            return PointSelectionStatus.Success;
        }

        /// <summary>
        /// Lazily yields each selected point whose local station, evaluated at its unmodified
        /// odometer, is strictly closer than the minimum distance to the target's. With a minimum
        /// of 5 and the target at 100, a point at 104 is yielded and one at 105 is not.
        /// </summary>
        public IEnumerable<DistantReferencePoint> EnumerateTooClosePoints(DistantReferencePoint target)
        {
            var imuTrack = LocalImuTrack;
            var dmin = Settings.MinRefPointLocalStationDistance;
            var targetLocalStation = imuTrack.EvaluateAtOdometer(target.IMUData.UnmodifiedOdometer).LocalStation;
            foreach (var ld in localDistantReferencePoints)
            {
                var currentLocalStation = imuTrack.EvaluateAtOdometer(ld.IMUData.UnmodifiedOdometer).LocalStation;
                if (Math.Abs(currentLocalStation - targetLocalStation) < dmin)
                    yield return ld;
            }
        }

        public async Task AddAsync(DistantReferencePoint drp, IProgress<int> progress, CancellationToken ct)
        {
            // A negative search result is turned into the insertion index by complement, which
            // keeps the list in timestamp order.
            var index = localDistantReferencePoints.BinarySearch(drp.IMUData.TimeStamp, t => t.IMUData.TimeStamp);
            if (index < 0)
                index = ~index;

            // The calculation works on a copy, so the stored selection changes only after a result
            // arrives and the run was not cancelled.
            var modifiedList = new List<DistantReferencePoint>(localDistantReferencePoints);
            modifiedList.Insert(index, drp);
            var result = await CalculateTrajectoryAsync(modifiedList, progress, ct).ConfigureAwait(false);

            if (ct.IsCancellationRequested)
                return;

            localDistantReferencePoints.Insert(index, drp);
            GlobalResult = result;
        }

        public async Task RemovePointsAsync(IList<string> pointIds, IProgress<int> progress, CancellationToken ct)
        {
            // Removal happens before the recalculation, so after cancellation the list is already
            // shorter while GlobalResult still reflects the old selection. Ids that are not
            // selected are ignored; if nothing remains, the preview result comes back.
            localDistantReferencePoints.RemoveAll(i => pointIds.Contains(i.Id));
            var result = await CalculateTrajectoryAsync(localDistantReferencePoints, progress, ct).ConfigureAwait(false);
            if (ct.IsCancellationRequested)
                return;

            GlobalResult = result;
        }

        /// <summary>
        /// Runs synchronously, and only while GlobalResult has no distant reference points. Input
        /// is sorted by timestamp; an empty input leaves everything unchanged.
        /// </summary>
        public void InitializeFromExistingSelection(IEnumerable<DistantReferencePoint> distantRefPoints, IProgress<int> progressCallback, CancellationToken ct)
        {
            if (distantRefPoints == null)
                throw new ArgumentNullException(nameof(distantRefPoints));

            if (DistantReferencePoints.Any())
                throw new InvalidOperationException();

            var list = distantRefPoints.OrderBy(p => p.IMUData.TimeStamp).ToList();
            if (list.Count == 0)
                return;

            var result = localResult.ProcessTrajectory(Settings, list, progressCallback, ct);
            if (ct.IsCancellationRequested)
                return;

            localDistantReferencePoints.AddRange(list);
            GlobalResult = result;
        }

        public async Task<IMUProcessorResult> RecalculateGnssTrajectoryAsync(IList<DistantReferencePoint> gnssPoints, IProgress<int> progressCallback, CancellationToken ct)
        {
            // Requires at least one GNSS point on the local track.
            if (!HasGnssPoints)
                throw new InvalidOperationException();

            // An empty selection resets GlobalResult to the local trajectory and clears the stored
            // selection.
            if (gnssPoints == null || gnssPoints.Count == 0)
            {
                localDistantReferencePoints.Clear();
                GlobalResult = localResult;
                return GlobalResult;
            }

            // Every given point must match a GNSS point number on the local track; the first id
            // that does not is thrown as the exception message.
            var gnssInfos = new HashSet<string>(LocalGnssPoints.Select(i => i.PointNo));
            var p1 = gnssPoints.FirstOrDefault(p => !gnssInfos.Contains(p.Id));

            if (p1 != null)
                throw new InvalidOperationException(p1.Id);

            // The selection is replaced before the calculation. After cancellation it keeps the
            // new points, GlobalResult is unchanged and null is returned.
            localDistantReferencePoints.Clear();
            localDistantReferencePoints.AddRange(gnssPoints);
            var result = await CalculateTrajectoryAsync(gnssPoints, progressCallback, ct).ConfigureAwait(false);

            if (ct.IsCancellationRequested)
                return null;

            GlobalResult = result;
            return result;
        }

        private Task<IMUProcessorResult> CalculateTrajectoryAsync(IList<DistantReferencePoint> refPoints, IProgress<int> progressCallback, CancellationToken ct)
        {
            // Runs on the thread pool. Because the token is also passed to Task.Run, a token
            // already cancelled before the work starts makes the awaited task throw
            // OperationCanceledException instead of returning.
            return Task.Run(() => ComputeTrajectory(refPoints, progressCallback, ct), ct);
        }

        private IMUProcessorResult ComputeTrajectory(IList<DistantReferencePoint> refPoints, IProgress<int> progressCallback, CancellationToken ct)
        {
            // An empty selection returns the preview result itself without processing.
            if (refPoints.Count == 0)
                return localResult;

            return localResult.ProcessTrajectory(Settings, refPoints, progressCallback, ct);
        }
    }

}
