/*
 * Turns raw trolley IMU samples and measurement-line descriptions into a processed trajectory: an
 * IMUTrack, per-segment IMUStatistics and the reference points between segments. The public
 * constructors run ImuProcessing.ProcessImuData to build a ProcessingInput and then UpdateResult,
 * which runs TrajectoryProcessor.ProcessPartial and splits the result into one statistic per pair
 * of neighbouring reference points. The static PreviewTrajectory overloads either process one line
 * or process each line on its own, align the segments and run a second pass over the joined data.
 * UpdateTrajectory later adds reference points to the same ProcessingInput and reruns the full
 * processing. RemoveInvalidTriggerSignals uses the pause and reverse-drive intervals to filter
 * trigger signals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Brimeto.Rw.Core.Devices.IMU.Merge;
using Brimeto.Rw.Core.IMU.Calculations;
using Brimeto.Rw.Core.Intervals;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    /// <summary>
    /// IMUDataProcessor
    /// </summary>
    public class IMUDataProcessor : IImuProcessingResult
    {
        #region Constructors

        /// <summary>
        /// Flattens the sublists into one list in their given order and processes it as a single
        /// recording with a default task list; measurements and reference points pass through
        /// unchanged to the public constructor, which runs the processing at once.
        /// </summary>
        public static IMUDataProcessor CreateWithCombinedData(IList<IEnumerable<TrolleyIMUDataPoint>> data, IList<IMUMeasurementLineInfo> measurements, List<IMUReferencePointInfo> usedReferencePoints, double referenceGauge, double cantBase)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            var allImuData = new List<TrolleyIMUDataPoint>();
            foreach (var sublist in data)
            {
                allImuData.AddRange(sublist);
            }

            return new IMUDataProcessor(allImuData, measurements, usedReferencePoints, new ProcessingTaskList(), referenceGauge, cantBase);
        }

        /// <summary>
        /// Preview IMU trajectory
        /// </summary>
        /// <param name="rawIMUData"></param>
        /// <param name="measurement"></param>
        /// <param name="referenceGauge"></param>
        /// <param name="baseCant"></param>
        /// <returns></returns>
        public static IMUDataProcessor PreviewTrajectory(IEnumerable<TrolleyIMUDataPoint> rawIMUData, IMUMeasurementLineInfo measurement, double referenceGauge, double baseCant)
        {
            // Only rotation and odometer scaling are enabled, so the single-line preview skips the
            // calibration and reverse-drive steps that the multi-line overload's second pass
            // enables.
            ProcessingTaskList taskList = new ProcessingTaskList()
            {
                RotateTrajectory = true,
                ScaleOdometer = true
            };

            return new IMUDataProcessor(rawIMUData, new List<IMUMeasurementLineInfo>() { measurement }, null, taskList, referenceGauge, baseCant);
        }

        /// <summary>
        /// Preview IMU trajectory
        /// </summary>
        /// <param name="rawIMUData"></param>
        /// <param name="referenceGauge"></param>
        /// <param name="baseCant"></param>
        /// <returns></returns>
        public static IMUDataProcessor PreviewTrajectory(IList<IEnumerable<TrolleyIMUDataPoint>> rawIMUData, IList<IMUMeasurementLineInfo> measurements, double referenceGauge, double baseCant)
        {
            // Each measurement line i is paired with rawIMUData[i], so rawIMUData needs at least
            // as many entries as measurements, and each entry needs two or more samples or its
            // constructor throws.
            if (rawIMUData == null)
            {
                throw new ArgumentNullException(nameof(rawIMUData));
            }

            if (measurements == null)
            {
                throw new ArgumentNullException(nameof(measurements));
            }

            List<IMUDataProcessor> results = new List<IMUDataProcessor>();

            for (int i = 0; i < measurements.Count; i++)
            {
                ProcessingTaskList taskList = new ProcessingTaskList()
                {
                    RotateTrajectory = true,
                    ScaleOdometer = true
                };

                results.Add(new IMUDataProcessor(
                    rawIMUData[i],
                    new List<IMUMeasurementLineInfo>() { measurements[i] },
                    null,
                    taskList, referenceGauge, baseCant));
            }

            // Measured points and point infos from all per-line processors are concatenated in
            // line order, which gives the aligner and the second pass one continuous list.
            List<MeasuredImuPoint> measuredImuPoints = results.SelectMany(x => x.MeasuredPoints).ToList();
            List<IMUPointInfo> measuredImuPointsInfo = results.SelectMany(y => y.measurementData.PointInfos).ToList();

            ImuSegmentAligner segmentAligner = new ImuSegmentAligner(measuredImuPoints);

            // Each processor's own Data list is collected, so corrections applied by the aligner
            // land in the lists that are then joined for the second pass.
            List<List<TrolleyIMUDataPoint>> imuData = results.Select(x => x.Data).ToList();
            segmentAligner.ApplyCorrections(imuData);
            LevelingData[] levelingData = results.SelectMany(x => x.measurementData.LevelingSets).ToArray();
            // The per-line factors are averaged, for example 1.00 and 1.02 give 1.01.
            double speed = results.Sum(y => y.measurementData.Factor) / results.Count;

            // No calibration and an empty reference point list go into the combined input; the
            // combined processor starts without any reference points.
            ProcessingInput measurementResult = new ProcessingInput(measuredImuPoints, measuredImuPointsInfo, null, levelingData, speed, new List<DistantReferencePoint>());

            ProcessingTaskList taskListProcessing = new ProcessingTaskList()
            {
                AccelerometerPreprocessing = true,
                CallibrateRollPitch = true,
                CallibrateYaw = true,
                RemoveReverseDirveRegions = true,
                RotateTrajectory = true,
                TransformOdometer = true,
                ScaleOdometer = true
            };

            // The private constructor does no processing of its own, so UpdateResult must follow
            // it here; until then IMUTrack is unset and MeasuredPoints cannot be read.
            IMUDataProcessor ret = new IMUDataProcessor(imuData.SelectMany(x => x), measurementResult, taskListProcessing, referenceGauge, baseCant);
            ret.UpdateResult();
            return ret;
        }

        /// <summary>
        /// Create a IMU Data Processor object from already processed input
        /// </summary>
        /// <param name="rawIMUData"></param>
        /// <param name="input"></param>
        /// <param name="taskList"></param>
        /// <param name="referenceGauge"></param>
        /// <param name="baseCant"></param>
        private IMUDataProcessor(IEnumerable<TrolleyIMUDataPoint> rawIMUData, ProcessingInput input, ProcessingTaskList taskList, double referenceGauge, double baseCant)
        {
            // Takes an existing ProcessingInput as is and skips ImuProcessing.ProcessImuData, so
            // the caller must call UpdateResult before reading the track or statistics.
            if (rawIMUData == null)
            {
                throw new ArgumentNullException(nameof(rawIMUData));
            }

            measurementData = input;
            data = rawIMUData.ToList();
            // A null task list is replaced by a default one, so TaskList is never null.
            this.taskList = taskList ?? new ProcessingTaskList();
            refGauge = referenceGauge;
            refCantBase = baseCant;
            Statistics = new List<IMUStatistics>();
        }

        /// <summary>
        /// Create a IMU Data Processor object
        /// </summary>
        /// <param name="rawIMUData"></param>
        /// <param name="measurement"></param>
        /// <param name="refGauge"></param>
        /// <param name="cantBase"></param>
        public IMUDataProcessor(IEnumerable<TrolleyIMUDataPoint> rawIMUData, IMUMeasurementLineInfo measurement, IList<IMUReferencePointInfo> referencePoints, double referenceGauge, double baseCant) :
            this(rawIMUData, new List<IMUMeasurementLineInfo>() { measurement }, referencePoints, null, referenceGauge, baseCant)
        {
        }

        /// <summary>
        /// Create a IMU Data Processor object
        /// </summary>
        /// <param name="rawIMUData"></param>
        /// <param name="measurements"></param>
        /// <param name="cantBase"></param>
        public IMUDataProcessor(IEnumerable<TrolleyIMUDataPoint> rawIMUData, IList<IMUMeasurementLineInfo> measurements, IList<IMUReferencePointInfo> referencePoints, ProcessingTaskList taskList, double referenceGauge, double baseCant)
        {
            // Checks
            if (rawIMUData == null)
            {
                // A single-line constructor elsewhere in the class forwards here with a null task
                // list and a one-element measurement list.
                throw new ArgumentNullException(nameof(rawIMUData));
            }

            // An empty measurement list is rejected with the same exception type as a null one.
            if (measurements == null || !measurements.Any())
            {
                throw new ArgumentNullException(nameof(measurements));
            }

            // Properties
            this.taskList = taskList ?? new ProcessingTaskList();
            refGauge = referenceGauge;
            refCantBase = baseCant;

            // Private member variables
            data = rawIMUData.ToList();
            // Statistics must exist before UpdateResult runs, because UpdateResult clears it and
            // then fills it.
            Statistics = new List<IMUStatistics>();

            // Check Minimum Data requirement
            if (Data.Count < 2)
            {
                // The count is checked after the input has been copied, so an enumerable with zero
                // or one sample throws only here.
                throw new ArgumentException("Not enough IMU data available");
            }

            // The task list given to ProcessImuData is the same instance whose Progress is set to
            // 100 once UpdateResult has finished.
            measurementData = ImuProcessing.ProcessImuData(Data, measurements, referencePoints, TaskList);
            UpdateResult();

            TaskList.Progress = 100;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the list of IMU data points provided during construction of the IMUDataProcessor.
        /// </summary>
        public List<TrolleyIMUDataPoint> Data
        {
            get
            {
                return this.data;
            }
        }

        /// <summary>
        /// Gets the track or path of the measuring trolly as IMU sees it.
        /// </summary>
        public IMUTrack IMUTrack { get; private set; }

        /// <summary>
        /// Gets the measured points of the calculated IMU track.
        /// </summary>
        public MeasuredImuPoint[] MeasuredPoints
        {
            get
            {
                // Reading this before UpdateResult has run throws, because IMUTrack is still null.
                return this.IMUTrack.MeasuredPoints;
            }
        }

        /// <summary>
        /// Gets the list of statistical analysis which was computed out of the measurement data.
        /// </summary>
        public IList<IMUStatistics> Statistics { get; private set; }

        /// <summary>
        /// Returns the live list from the processing input, so sorting or adding here changes what
        /// UpdateResult, CreateNewMeasurementStatistic and GetTrajectoryPointIndex see.
        /// </summary>
        public List<DistantReferencePoint> ReferencePoints
        {
            get
            {
                return measurementData.ReferencePoints;
            }
        }

        /// <summary>
        /// Gets the Processing Task List instance of IMUDataReducer
        /// THIS IS LEGACY. USE ProcessingTaskList for MergeOperation instead.
        /// </summary>
        public ProcessingTaskList TaskList
        {
            get
            {
                return taskList;
            }
        }

        /// <summary>
        /// ToString()
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Formats the first and last point numbers, for example points "101" and "117" give
            // "[101-117]"; an empty MeasuredPoints array throws.
            string firstPointNumber = this.MeasuredPoints[0].PointNo;
            string lastPointNumber = this.MeasuredPoints[this.MeasuredPoints.Length - 1].PointNo;
            return "[" + firstPointNumber + "-" + lastPointNumber + "]";
        }

        #endregion

        #region Methods

        /// <summary>
        /// Update IMU Processing results with new reference points
        /// </summary>
        /// <param name="refPoints"></param>
        public void UpdateTrajectory(List<DistantReferencePoint> refPoints)
        {
            // A null or empty list leaves the processor unchanged; past these checks
            // newMeasuredPoints is never empty.
            if (refPoints == null)
            {
                return;
            }
            if (refPoints.Count == 0)
            {
                return;
            }

            refPoints = refPoints.OrderBy(a => a.IMUData.TimeStamp).ToList();
            List<MeasuredImuPoint> newMeasuredPoints = new List<MeasuredImuPoint>();
            foreach (DistantReferencePoint distantPoint in refPoints)
            {
                // Seconds are turned into whole milliseconds by truncation, for example 12.3456 s
                // gives 12345 ms.
                int timestamp = (int)(distantPoint.IMUData.TimeStamp * 1000.0d);
                // Each reference point becomes a pause start and a pause end with the same id,
                // timestamp and sample, which GetAllMeasurementTimeIntervals later reads as a
                // zero-length pause.
                MeasuredImuPoint measuredImuPointStart = new MeasuredImuPoint(MeasurementPointType.MeasurementPauseStart, distantPoint.Id, timestamp, 0, distantPoint.IMUData);
                MeasuredImuPoint measuredImuPointEnd = new MeasuredImuPoint(MeasurementPointType.MeasurementPauseEnd, distantPoint.Id, timestamp, 0, distantPoint.IMUData);
                newMeasuredPoints.Add(measuredImuPointStart);
                newMeasuredPoints.Add(measuredImuPointEnd);
            }
            measurementData.MeasuredPoints.AddRange(newMeasuredPoints);
            // OrderBy is a stable sort, so for equal timestamps the start still comes before its
            // end, as it was added.
            List<MeasuredImuPoint> sortedMeasuredPoints = measurementData.MeasuredPoints.OrderBy(a => a.IMUData.TimeStamp).ToList();
            // The list is cleared and refilled rather than replaced, because the measurementData
            // field is readonly and other code holds the same list.
            measurementData.MeasuredPoints.Clear();
            measurementData.MeasuredPoints.AddRange(sortedMeasuredPoints);

            ReferencePoints.AddRange(refPoints);
            ReferencePoints.Sort((a, b) => a.IMUData.TimeStamp.CompareTo(b.IMUData.TimeStamp));
            // Neighbours that share the same IMUData object are treated as duplicates; removing
            // index i moves the later entry into place i, so the later one is kept.
            for (int i = 0; i < ReferencePoints.Count - 1; i++)
            {
                if (ReferenceEquals(ReferencePoints[i].IMUData, ReferencePoints[i + 1].IMUData))
                {
                    ReferencePoints.RemoveAt(i);
                }
            }

            // These flags are changed on the shared task list, so they stay off for later
            // processing and for any caller holding TaskList.
            TaskList.RotateTrajectory = false;
            TaskList.ScaleOdometer = false;

            // ProcessFull replaces the alignment result that UpdateResult made with
            // ProcessPartial; the track is then rebuilt from the merged, sorted measured points.
            measurementStatistics = TrajectoryProcessor.ProcessFull(Data, measurementData, TaskList);

            IMUTrack = IMUTrack.Create(Data, measurementData.MeasuredPoints.ToArray(), IMUTrackPointMinDistance, refGauge, refCantBase);

            // This picks the last statistic whose start is at or before the earliest new point.
            // Last throws if no statistic matches, and the index [0] relies on refPoints being
            // non-empty, which the checks above ensure.
            IMUStatistics measurementLineStatistic = Statistics.Last(a => a.StartPoint.TimestampMs <= newMeasuredPoints[0].TimestampMs);
            // The chosen statistic keeps only the line statistics that start and end within the
            // span of the new points, for example new points at 5000 and 9000 ms keep a line from
            // 5200 to 8800 ms but drop one from 4000 to 6000 ms.
            measurementLineStatistic.LineStatistics.Clear();
            foreach (var item in measurementStatistics.LineStatistics.Where(a => a.StartPoint.TimestampMs >= newMeasuredPoints[0].TimestampMs && a.EndPoint.TimestampMs <= newMeasuredPoints[newMeasuredPoints.Count - 1].TimestampMs))
            {
                measurementLineStatistic.LineStatistics.Add(item);
            }
        }

        /// <summary>
        /// Runs lazily as an iterator, so the data range and intervals are computed when the result
        /// is enumerated, not when the method is called.
        /// </summary>
        public IEnumerable<IMUTriggerSignal> RemoveInvalidTriggerSignals(IEnumerable<IMUTriggerSignal> triggerSignals, bool removeReverseDriveTrigger)
        {
            if (triggerSignals == null || !triggerSignals.Any())
            {
                yield break;
            }

            // The lower bound is truncated and the upper bound rounded up, so samples from 1.2345
            // s to 9.8761 s accept triggers from 1234 to 9877 ms.
            long firstTimestamp = (long)(this.Data[0].TimeStamp * 1000.0);
            long lastTimestamp = (long)Math.Ceiling(this.Data[this.Data.Count - 1].TimeStamp * 1000.0);

            // Pause intervals always count as invalid; reverse-drive intervals are added only on
            // request.
            var measurementTimes = GetAllMeasurementTimeIntervals().ToList();
            if (removeReverseDriveTrigger)
            {
                measurementTimes.AddRange(GetAllReverseDriveTimeIntervals());
            }

            foreach (IMUTriggerSignal trigger in triggerSignals)
            {
                long timestamp = trigger.TriggerTimestampMs;
                // A trigger is dropped when it lies outside the recorded time span or inside any
                // collected interval; all others are returned in their input order.
                if (timestamp < firstTimestamp || timestamp > lastTimestamp || measurementTimes.Exists(a => a.Contains(timestamp)))
                {
                    continue;
                }

                yield return trigger;
            }
        }

        #region private methods

        /// <summary>
        /// Rebuilds the track and statistics from the current processing input with ProcessPartial;
        /// both creation paths need it, because the private constructor leaves IMUTrack unset.
        /// </summary>
        private void UpdateResult()
        {
            measurementStatistics = TrajectoryProcessor.ProcessPartial(Data, measurementData, TaskList);
            IMUTrack = IMUTrack.Create(Data, measurementData.MeasuredPoints.ToArray(), IMUTrackPointMinDistance, refGauge, refCantBase);
            Statistics.Clear();

            // Without reference points, or after a cancellation, one statistic covering all data
            // is added.
            if (!measurementData.ReferencePoints.Any() || TaskList.WasCanceled)
            {
                Statistics.Add(CreateNewMeasurementStatistic(index: -1));
            }

            // Per-segment statistics are built only when there is exactly one line statistic per
            // pair of neighbouring reference points, for example 3 reference points need 2 line
            // statistics; with no reference points the expected count is -1, so this always
            // returns.
            if (measurementStatistics.LineStatistics.Count != measurementData.ReferencePoints.Count - 1)
            {
                return;
            }

            // With a cancelled run whose counts still match, the whole-data statistic is followed
            // by the per-segment ones.
            for (int i = 0; i < measurementData.ReferencePoints.Count - 1; i++)
            {
                Statistics.Add(CreateNewMeasurementStatistic(i));
            }
        }

        /// <summary>
        /// An index of -1 gives a statistic over all data; an index i of zero or more gives the
        /// segment between reference points i and i+1.
        /// </summary>
        private IMUStatistics CreateNewMeasurementStatistic(int index)
        {
            int start;
            int end;
            List<TrolleyIMUDataPoint> curData;
            List<MeasuredImuPoint> curMeasuredImuPoints;
            Matrix3D rot;
            double scale;

            if (index < 0) //unknown measurement pattern
            {
                // Takes the first leveling set that starts at or before the first sample, with the
                // sample time converted to milliseconds; FirstOrDefault gives null when none does.
                LevelingData levelingData = this.measurementData.LevelingSets.FirstOrDefault(a => a.FirstTimestampMs <= Data[0].TimeStamp * 1000);
                IMULineStatistics lineStatistics = new IMULineStatistics(Matrix3D.Identity, 1.0, this.measurementData.MeasuredPoints);

                return new IMUStatistics(this.Data, this.measurementData.Factor, this.measurementData.Calibration, levelingData, lineStatistics, this.measurementData.PointInfos, this.measurementData.MeasuredPoints);
            }

            start = this.GetTrajectoryPointIndex(measurementData.ReferencePoints[index]);
            end = this.GetTrajectoryPointIndex(measurementData.ReferencePoints[index + 1]);
            // The range includes both end samples, for example start 10 and end 25 give 16
            // samples.
            curData = this.Data.GetRange(start, end + 1 - start);

            curMeasuredImuPoints = this.measurementData.MeasuredPoints;
            rot = Matrix3D.Identity;
            scale = 1.0;
            // Rotation and scale are products over every line statistic up to and including this
            // one, for example index 1 gives R0*R1 and s0*s1.
            for (int i = 0; i < index + 1; i++)
            {
                rot *= measurementStatistics.LineStatistics[i].rotationMatrix;
                scale *= measurementStatistics.LineStatistics[i].RefPointOdometerScale;
            }

            MeasuredImuPoint[] linePoints = new MeasuredImuPoint[] { measurementStatistics.LineStatistics[index].StartPoint, measurementStatistics.LineStatistics[index].EndPoint };
            IMULineStatistics curTask = new IMULineStatistics(rot, scale, linePoints.ToList());
            // Takes the last leveling set that ends at or before the segment's end point, or null
            // when none does.
            LevelingData curLevelingData = this.measurementData.LevelingSets.LastOrDefault(a => a.LastTimestampMs <= linePoints[linePoints.Length - 1].TimestampMs);
            return new IMUStatistics(curData, measurementData.Factor, measurementData.Calibration, curLevelingData, curTask, measurementData.PointInfos, curMeasuredImuPoints);
        }

        /// <summary>
        /// The first and last reference points map to the first and last sample without a search;
        /// any other point is looked up in Data by its IMUData, and List.IndexOf gives -1 when it
        /// is absent.
        /// </summary>
        private int GetTrajectoryPointIndex(DistantReferencePoint distantRef)
        {
            if (ReferenceEquals(distantRef, this.ReferencePoints[0]))
            {
                return 0;
            }

            if (ReferenceEquals(distantRef, this.ReferencePoints[this.ReferencePoints.Count - 1]))
            {
                return this.Data.Count - 1;
            }

            return this.Data.IndexOf(distantRef.IMUData);
        }

        /// <summary>
        /// Pairs each pause start with the next pause end; a second start before an end is ignored,
        /// as is an end with no open start, so Start 100, Start 150, End 200, End 250 give one
        /// interval from 100 to 200.
        /// </summary>
        private IEnumerable<LongInterval> GetAllMeasurementTimeIntervals()
        {
            MeasuredImuPoint[] measuredPoints = this.MeasuredPoints;
            // -1 marks that no pause is open, which takes for granted that no real timestamp is
            // -1.
            long pauseStart = -1;

            for (int i = 0; i < measuredPoints.Length; i++)
            {
                MeasuredImuPoint currentPoint = measuredPoints[i];
                if (currentPoint.Type == MeasurementPointType.MeasurementPauseStart && pauseStart == -1)
                {
                    pauseStart = currentPoint.TimestampMs;
                }
                else if (currentPoint.Type == MeasurementPointType.MeasurementPauseEnd && pauseStart != -1)
                {
                    yield return new LongInterval(pauseStart, currentPoint.TimestampMs);
                    pauseStart = -1;
                }
            }
        }

        /// <summary>
        /// Reads the reverse-drive timestamps as consecutive start and end pairs: entries 0 and 1,
        /// then 2 and 3, and so on.
        /// </summary>
        private IEnumerable<LongInterval> GetAllReverseDriveTimeIntervals()
        {
            var reverseDriveTimestamps = IMUProcessingFunctions.IdentifyReverseDriveAreas(Data);
            for (int i = 0; i < reverseDriveTimestamps.Count; i += 2)
            {
                yield return new LongInterval(reverseDriveTimestamps[i], reverseDriveTimestamps[i + 1]);
            }
        }
        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Minimum distance between two consecutive IMU track points in meters.
        /// This value lets you adjust the number of points in the whole IMU track.
        /// </summary>
        public static double IMUTrackPointMinDistance { get; set; } = 1.0; // in meters

        /// <summary>
        /// Maximum inclination angle [rad] to be treated as level in pause visualization.
        /// This angle is used to identify a significant level change in IMU track!
        /// </summary>
        public static double MaxPauseLevelingAngle { get; set; } = Math.PI * 0.1;

        readonly double refGauge;

        readonly double refCantBase;

        /// <summary>
        /// The reference is readonly, but its lists are changed in place by UpdateTrajectory.
        /// </summary>
        readonly ProcessingInput measurementData;

        /// <summary>
        /// Set by UpdateResult from ProcessPartial and replaced by UpdateTrajectory from
        /// ProcessFull; CreateNewMeasurementStatistic reads its line statistics by segment index.
        /// </summary>
        AlignmentResult measurementStatistics;

        /// <summary>
        /// A private copy of the input samples, made with ToList when the object is built; the
        /// multi-line preview hands this list to the segment aligner.
        /// </summary>
        readonly List<TrolleyIMUDataPoint> data;

        /// <summary>
        /// Additional task list (e.g. task letting specify, if reverse drive actions should be excluded calculation or if the odometer should be scaled.)
        /// </summary>
        readonly ProcessingTaskList taskList;

        #endregion
    }
}
