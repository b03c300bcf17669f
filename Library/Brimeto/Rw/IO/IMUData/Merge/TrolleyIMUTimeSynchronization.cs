using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.Regression;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.IO.IMUData.Merge
{
    /// <summary>
    /// Time synchronization of trolley and IMU data
    /// </summary>
    public class TrolleyIMUTimeSynchronization
    {
        /// <summary>
        /// Initializes trolley-to-IMU time synchronization from  trolley data, IMU data and IMU sync points
        /// </summary>
        /// <param name="trolleyData">Trolley gauge and odometer data</param>
        /// <param name="reader">Reader of the IMU data</param>
        /// <param name="syncPoints">IMU sync points</param>
        public TrolleyIMUTimeSynchronization(IEnumerable<TrolleyGaugeOdometer> trolleyData, IMUBinaryReader2 reader, IList<TrolleyIMUSyncPoint> syncPoints) 
            : this(trolleyData, ReadMessages(reader), syncPoints)
        {
        }


        /// <summary>
        /// Initializes trolley-to-IMU time synchronization from trolley data, IMU data and IMU sync points
        /// </summary>
        /// <param name="trolleyData">Trolley gauge and odometer data</param>
        /// <param name="messages">IMU messages</param>
        /// <param name="syncPoints">IMU sync points</param>
        public TrolleyIMUTimeSynchronization(IEnumerable<TrolleyGaugeOdometer> trolleyData, IEnumerable<IImuDataMessage> messages, IList<TrolleyIMUSyncPoint> syncPoints)
        {
            // Each pair holds X = trolley timestamp and Y = trolley time minus IMU time, so Y is
            // the clock offset at that moment.
            var pairs = CreateMeasPairs(trolleyData.ToArray(), messages, syncPoints);

            var filteredPairs = pairs;
            // Only the first four pairs (at most) are checked for outliers, against statistics
            // that include the candidate itself. Removing an entry shifts the next one into index
            // i, and the loop skips it.
            for (var i = 0; i < Math.Min(filteredPairs.Count, 4); i++)
            {
                // Filter outliers based on the time offsets being normal distributed
                if (!IsValid(filteredPairs.Select(p => p.Y).ToList(), filteredPairs[i].Y))
                    filteredPairs.RemoveAt(i);
            }

            var regressionTime = new LinearRegression(filteredPairs.Select(p => p.X).ToArray(), filteredPairs.Select(p => p.Y).ToArray());
            // The fit models offset = Intercept + Slope * trolley time, so IMU time is trolley
            // time minus that offset. For example, Intercept 200 and Slope 0.001 map trolley time
            // 10000 to 10000 - 200 - 10 = 9790.
            TrolleyToIMUTime = x => (int)Math.Round(x - regressionTime.Intercept - regressionTime.Slope * x);
            // This divides by the count before filtering, not by the number of points used in the
            // fit. With a single pair it divides by zero.
            Chi2 = regressionTime.Chi2 / (pairs.Count - 1);
        }

        private static List<Point2D> CreateMeasPairs(TrolleyGaugeOdometer[] trolleyData, IEnumerable<IImuDataMessage> messages, IList<TrolleyIMUSyncPoint> syncPoints)
        {
            var pairs = new List<Point2D>();
            // The first north sync point and the last south sync point bound the run. If none
            // matches, the default struct has type Unknown and the first or last sync point in the
            // list is used instead.
            var f = syncPoints.FirstOrDefault(x =>
                x.Type == MeasurementPointType.SyncNorth || x.Type == MeasurementPointType.SyncNorth_RightAntenna);
            var last = syncPoints.LastOrDefault(x =>
                x.Type == MeasurementPointType.SyncSouth || x.Type == MeasurementPointType.SyncSouth_RightAntenna);

            if (f.Type == MeasurementPointType.Unknown) f = syncPoints[0];
            if (last.Type == MeasurementPointType.Unknown) last = syncPoints[syncPoints.Count - 1];

            // The two boundary sync points give direct offsets. They are added first so later
            // odometer matches can be screened against them.
            pairs.Add(new Point2D(f.TrolleyTimestampMs, f.TrolleyTimestampMs - f.ImuTimestampMs));
            pairs.Add(new Point2D(last.TrolleyTimestampMs, last.TrolleyTimestampMs - last.ImuTimestampMs));
            using (var imuEnumerator = messages.GetEnumerator())
            {
                CreateMeasPairs(imuEnumerator, trolleyData, syncPoints, f, last, pairs);
            }

            return pairs;
        }

        private static void CreateMeasPairs(IEnumerator<IImuDataMessage> enumerator, TrolleyGaugeOdometer[] trolleyData, IList<TrolleyIMUSyncPoint> syncPoints, TrolleyIMUSyncPoint start, TrolleyIMUSyncPoint end, ICollection<Point2D> pairs)
        {
            // The first IMU message is the starting "previous" sample. If the sequence is empty,
            // Current is undefined.
            enumerator.MoveNext();
            var previous = enumerator.Current;
            // Offset the odometer values, to account fo the solid tire diameter.
            var odometerOffset = (start.ImuOdometerRaw - start.TrolleyOdometerRaw + end.ImuOdometerRaw - end.TrolleyOdometerRaw) / 2;
            var first = trolleyData.First();
            // This is +1 when the odometer rises over the run and -1 when it falls. Multiplying by
            // it lets one comparison serve both directions. If it is 0, every trolley point is
            // skipped.
            var isMovingUpGauge = Math.Sign(trolleyData.Last().OdometerRaw - first.OdometerRaw);
            var j = 0;
            var inNorthPass = false;
            foreach (var point in trolleyData)
            {
                // Skip trolley points whose odometer value has not passed the previous IMU odometer value
                if (isMovingUpGauge * (point.OdometerRaw + odometerOffset - previous.OdometerRaw) <= 0)
                    continue;

                // Step to the next sync interval once the trolley time passes its end. The run
                // stops at the last interval, so syncPoints[j + 1] stays in range.
                if (syncPoints[j + 1].TrolleyTimestampMs < point.TimeStampMs)
                {
                    j++;
                    if (j >= syncPoints.Count - 1)
                        return;
                    // Points inside a NorthPass interval, up to the next SouthPass, produce no
                    // pairs.
                    if (syncPoints[j].Type == MeasurementPointType.NorthPass)
                        inNorthPass = true;
                    else
                        if (syncPoints[j].Type == MeasurementPointType.SouthPass)
                        inNorthPass = false;
                }

                if (inNorthPass)
                    continue;
                // The IMU enumerator is shared across all trolley points, so the IMU stream is
                // read forward only once.
                while (enumerator.MoveNext())
                {
                    var current = enumerator.Current;
                    // An IMU step is used only if it moves in the run direction and crosses the
                    // shifted trolley odometer value.
                    if (Math.Sign(current.OdometerRaw - previous.OdometerRaw) == isMovingUpGauge && isMovingUpGauge * (current.OdometerRaw - (point.OdometerRaw + odometerOffset)) > 0)
                    {
                        // Have to check this for boundary issue
                        if (isMovingUpGauge * (previous.OdometerRaw - point.OdometerRaw - odometerOffset) > 0)
                        {
                            break;
                        }
                        // This finds the IMU time at which the IMU odometer equalled the shifted
                        // trolley odometer, interpolated between the two bracketing messages.
                        var imuTimestamp = LinearInterpolation.Interpolate(point.OdometerRaw + odometerOffset, previous.OdometerRaw, current.OdometerRaw,
                            previous.TimestampMs, current.TimestampMs);
                        // An offset more than five sample standard deviations from the current
                        // pairs is rejected, and the search continues with later IMU messages.
                        if (IsValid(pairs.Select(p => p.Y).ToList(), point.TimeStampMs - imuTimestamp))
                        {
                            pairs.Add(new Point2D(point.TimeStampMs, point.TimeStampMs - imuTimestamp));
                            break;
                        }
                    }
                    previous = current;
                }
            }
        }

        private static bool IsValid(ICollection<double> samples, double x)
        {
            // With fewer than two samples no spread can be estimated, so any value is accepted.
            if (samples == null || samples.Count < 2)
                return true;
            var s = ComputeStats(samples);
            return Math.Abs(x - s.Mean[0]) <= 5.0 * s.SampleStandardDeviation[0];
        }

        private static OnlineStatistics ComputeStats(IEnumerable<double> samples)
        {
            var onlinestats = new OnlineStatistics();
            foreach (var sample in samples)
            {
                onlinestats.AddData(sample);
            }
            return onlinestats;
        }
        
        /// <summary>
        /// Gets all IMU measurements from file read stream
        /// </summary>
        /// <param name="reader">Reader of the IMU data</param>
        private static IEnumerable<IImuDataMessage> ReadMessages(IMUBinaryReader2 reader)
        {
            if (reader == null)
                throw new ArgumentNullException();

            // The enumerator is disposed even if the consumer stops iterating early.
            using (var store = reader.ReadRaw().GetEnumerator())
            {
                while (store.MoveNext())
                {
                    var x = store.Current;
                    yield return x;
                }
            }
        }

        /// <summary>
        /// Returns a function that computes the equivalent IMU time from the data from the gauge odometer file
        /// </summary>
        public Func<int, int> TrolleyToIMUTime { get; private set; }

        /// <summary>
        /// The chi2 residual sum of the IMU-trolley time synchronization
        /// </summary>
        public double Chi2 { get; private set; }
    }
}
