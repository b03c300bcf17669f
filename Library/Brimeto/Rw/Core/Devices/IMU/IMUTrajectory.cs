using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.VectorMath;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.Regression;

namespace Brimeto.Rw.Core.Devices.IMU
{
    /// <summary>
    /// Collection of extension methods for IMU trajectories (and collections of them)
    /// </summary>
    public static class IMUTrajectory
    {
        /// <summary>
        /// Half-chord length used by CalculateCentripetalChange when turning a radius of curvature
        /// into a lateral gauge shift.
        /// </summary>
        private const double MAX_YAW_CHANGE = 0.4;
        #region Get points of interest

        /// <summary>
        /// Retrieves individual points of interest based on the desired time stamps.
        /// </summary>
        /// <param name="data">Collection of data points</param>
        /// <param name="timestamps">timestamps</param>
        /// <returns>Array of interesting points, one for each time stamp</returns>
        /// <remarks>
        /// If interpolated data values are not included in the trajectory
        /// data, it will use the closest values. In either case, the timestamp closest to the
        /// requested timestamp is returned.
        /// </remarks>
        public static TrolleyIMUDataPoint[] GetPointsOfInterestByTime(this IList<TrolleyIMUDataPoint> data,
                                                                      double[] timestamps)
        {
            // Time keys count as matched within 0.1 of a sample. Interpolation is off, so the list
            // is never modified here.
            return RetrieveIMUPointsOfinterest(data, timestamps, dp => dp.TimeStamp, "time", 0.1, false);
        }


        /// <summary>
        /// Retrieves individual points of interest based on the unmodified odometer values of interest.
        /// Also adds interpolated points based on the desired odometers.
        /// </summary>
        /// <param name="data">Collection of data points</param>
        /// <param name="unmodifiedOdometers">unmodified odometers</param>
        /// <returns>Array of interesting points, one for each odometer value</returns>
        /// <remarks>
        /// If interpolated data values are not included in the trajectory
        /// data, it will use the closest values. In either case, the unmodified odometer value closest to the
        /// requested odometer is returned.
        /// 
        /// If interpolation is enabled then interpolated points will be added to the underlying data.
        /// </remarks>
        public static TrolleyIMUDataPoint[] GetPointsOfInterestByOdometer(this IList<TrolleyIMUDataPoint> data,
                                                                          double[] unmodifiedOdometers)
        {
            // This overload inserts interpolated points into data, so the caller's list grows by
            // up to one point per key.
            return GetPointsOfInterestByOdometer(data, unmodifiedOdometers, true);
        }

        /// <summary>
        /// Retrieves individual points of interest based on the unmodified odometer values of interest.
        /// </summary>
        /// <param name="data">Collection of data points</param>
        /// <param name="unmodifiedOdometers">unmodified odometers</param>
        /// <param name="interpolate">true if interpolated points should be added, false otherwise</param>
        /// <returns>Array of interesting points, one for each odometer value</returns>
        /// <remarks>
        /// If interpolated data values are not included in the trajectory
        /// data, it will use the closest values. In either case, the unmodified odometer value closest to the
        /// requested odometer is returned.
        /// </remarks>
        public static TrolleyIMUDataPoint[] GetPointsOfInterestByOdometer(this IList<TrolleyIMUDataPoint> data,
                                                                          double[] unmodifiedOdometers,
                                                                          bool interpolate)
        {
            // Odometer keys count as matched within 0.025 of a sample's unmodified odometer.
            return RetrieveIMUPointsOfinterest(data, unmodifiedOdometers, dp => dp.UnmodifiedOdometer, "odometer", 0.025, interpolate);
        }

        /// <summary>
        /// Retrieves points of interest from the incoming data based on the keys provided with the incoming data,
        /// using the specifed functions <paramref name="resolver"/> to extract the "x" value as well as
        /// a string representing how to interpret the weights given on failure (i.e. "time" or "odometer").
        /// When allowed to interpolate, new points are inserted into the original data as needed to support
        /// the requested poi's.
        /// </summary>
        /// <param name="data">Collection of data points, assumed to be sorted by time</param>
        /// <param name="keys">keys to search for</param>
        /// <param name="resolver">functions used to extract the "x" value from <see cref="TrolleyIMUDataPoint"/></param>
        /// <param name="failureString">string used when populating exceptions</param>
        /// <param name="threshold">threshold used to compare points</param>
        /// <returns>points of interest, one for each key</returns>
        /// <remarks>
        /// Likely to have serious issues when <paramref name="data"/> is sorted in a strange way,
        /// such as when the odometer is reversed, or reversing directions.
        /// </remarks>
        /// <exception cref="ArgumentNullException">
        /// Thrown if <paramref name="keys"/> is <c>null</c>.
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// Thrown if the closest value for one of the desired keys returns a point that is off by more than <paramref name="threshold"/>.
        /// </exception>
        private static TrolleyIMUDataPoint[] RetrieveIMUPointsOfinterest(IList<TrolleyIMUDataPoint> data,
                                                                         double[] keys,
                                                                         Func<TrolleyIMUDataPoint, double> resolver,
                                                                         string failureString,
                                                                         double threshold,
                                                                         bool interpolate)
        {
            // An empty key array returns an empty result without touching data. A null key array
            // is rejected.
            if (keys == null)
            {
                throw new ArgumentNullException();
            }
            int n = keys.Length;
            TrolleyIMUDataPoint[] returns = new TrolleyIMUDataPoint[n];
            if (n == 0)
            {
                return returns;
            }

            // For each key, this holds the pair of neighbouring indices that brackets the key
            // around the closest sample. It is null when no interpolation is needed.
            int[][] indices = new int[returns.Length][];
            for (int i = 0; i < data.Count; i++) // this loop is only to initialize the return values with reasonable defaults
            {
                TrolleyIMUDataPoint currentPoint = data[i];
                double keyValue = resolver(currentPoint);
                for (int j = 0; j < n; j++)
                {
                    double key = keys[j];
                    double diff = keyValue - key;
                    // A sample farther than threshold from a key can never become that key's
                    // match. A key with no sample in range makes the second pass throw.
                    if (Math.Abs(diff) > threshold)
                    {
                        continue;
                    }

                    int[] currentIndices;
                    // A sample below the key is paired with the next sample, and a sample at or
                    // above it with the previous one. Example: the key is 5.0 and sample i is
                    // 4.98, so the pair is (i, i+1).
                    if (diff < 0 && i >= 0 && i + 1 < data.Count)
                    {
                        currentIndices = new int[] { i, i + 1 };
                    }
                    else if (diff >= 0 && i - 1 >= 0 && i < data.Count)
                    {
                        currentIndices = new int[] { i - 1, i };
                    }
                    else
                    {
                        // At either end of the list there is no neighbour on the needed side, so
                        // the closest sample is used as is.
                        currentIndices = null; // null is appropriate when the closest key has an exact match
                    }

                    if (returns[j] == null)
                    {
                        returns[j] = currentPoint;
                        indices[j] = currentIndices;
                    }
                    else
                    {
                        double currentDiff = Math.Abs(resolver(returns[j]) - key);
                        // Ties keep the earlier sample, because only a strictly smaller distance
                        // replaces the current match.
                        if (Math.Abs(diff) >= currentDiff)
                        {
                            continue;
                        }
                        returns[j] = currentPoint;
                        // Distances under 1e-5 count as exact, so no point is inserted for them.
                        if (Math.Abs(diff) < 0.00001) // exact match, no need to interpolate
                        {
                            indices[j] = null;
                        }
                        else
                        {
                            indices[j] = currentIndices;
                        }
                    }
                }
            }

            // now figure out which ones need to be interpolated
            for (int i = 0; i < returns.Length; i++)
            {
                // No sample lay within threshold of this key. The message reports the range
                // covered by the first and last samples.
                if (returns[i] == null)
                {
                    double keyValue = keys[i];
                    double startValue = resolver(data[0]);
                    double endValue = resolver(data[data.Count - 1]);
                    var message = string.Format(NumberFormatInfo.InvariantInfo,
                                                "Could not find an appropriate {0} near {1}; need in between [{2}, {3}]",
                                                failureString,
                                                keyValue,
                                                startValue,
                                                endValue);
                    throw new ArgumentOutOfRangeException(message);
                }

                // Keys without a bracket, or any key when interpolation is off, return the
                // existing sample itself.
                if (indices[i] == null || !interpolate)
                {
                    continue;
                }
                int maxIndex = indices[i].Max();
                TrolleyIMUDataPoint newPoint = Interpolate(data[indices[i][0]], data[indices[i][1]], keys[i], resolver);

                // Inserting at the higher index of the bracket places the new point between the
                // two samples. For the pair (i, i+1) it goes at i+1.
                data.Insert(maxIndex, newPoint);
                returns[i] = newPoint;

                // fix the indices, push them all up by one, because we just inserted one before
                for (int j = i; j < indices.Length; j++)
                {
                    // Every bracket for this key and later keys moves up by one to follow the
                    // insertion. Keys without a bracket are left alone.
                    if (indices[j] == null)
                    {
                        continue;
                    }
                    for (int k = 0; k < indices[j].Length; k++)
                    {
                        ++indices[j][k];
                    }
                }
            }

            return returns;
        }

        private static TrolleyIMUDataPoint Interpolate(TrolleyIMUDataPoint first,
                                                       TrolleyIMUDataPoint second,
                                                       double x,
                                                       Func<TrolleyIMUDataPoint, double> resolver)
        {
            double x0 = resolver(first);
            double x1 = resolver(second);
            // Equal x values give a zero-width interval. The first point is copied with an
            // undefined position instead of dividing by zero.
            if (x0.Equals(x1))
            {
                return new TrolleyIMUDataPoint(first, Point3D.Undefined);
            }

            double yaw = LinearInterpolation.Interpolate(x, x0, x1, first.Yaw, second.Yaw);
            double pitch = LinearInterpolation.Interpolate(x, x0, x1, first.Pitch, second.Pitch);
            double roll = LinearInterpolation.Interpolate(x, x0, x1, first.Roll, second.Roll);
            double gauge = LinearInterpolation.Interpolate(x, x0, x1, first.Gauge, second.Gauge);
            double modifiedOdometer = LinearInterpolation.Interpolate(x, x0, x1, first.ModifiedOdometer, second.ModifiedOdometer);
            // When x0 equals the first point's timestamp, the resolver is taken to be time. In
            // that case x is the new timestamp and the odometer is interpolated. Otherwise x is
            // the unmodified odometer and time is interpolated.
            if (Math.Abs(x0 - first.TimeStamp) < 0.000001)
            {
                double unmodifiedOdometer = LinearInterpolation.Interpolate(x, x0, x1, first.UnmodifiedOdometer, second.UnmodifiedOdometer);
                return new TrolleyIMUDataPoint(x, unmodifiedOdometer, modifiedOdometer, gauge, roll, pitch, yaw, Point3D.Undefined);
            }

            // Every interpolated point gets Point3D.Undefined, so it needs a trajectory rebuild
            // before its position is used.
            double timeStamp = LinearInterpolation.Interpolate(x, x0, x1, first.TimeStamp, second.TimeStamp);
            return new TrolleyIMUDataPoint(timeStamp, x, modifiedOdometer, gauge, roll, pitch, yaw, Point3D.Undefined);
        }
        #endregion

        #region Parse helpers
        /// <summary>
        /// Obtains the inverse of the measurement rate, that is the time between two points.
        /// </summary>
        /// <returns>time between points on average</returns>
        /// <remarks>
        /// Expensive operation. Actually has to iterate through part of the list.
        /// </remarks>
        public static double GetInverseRate(this IList<TrolleyIMUDataPoint> data)
        {
            // A null list gives 0 rather than throwing.
            if (data == null)
            {
                return 0;
            }

            double sum = 0;
            int i;
            // Averages at most the first 11 intervals. Example: timestamps 0, 0.01, 0.02 and
            // onward give 0.01. With fewer than two points i stays 0, and 0.0/0 gives NaN.
            for (i = 0; i <= 10 && i < data.Count - 1; i++) // only check the first few rate changes, very expensive
            {
                sum += data[i + 1].TimeStamp - data[i].TimeStamp;
            }

            return sum / i;
        }

        /// <summary>
        /// Retains data points between the provided start and stop points.
        /// Note: this method assumes that the trajectory's points are sorted according to time.
        /// </summary>
        /// <param name="data">data</param>
        /// <param name="startTime">start time, inclusive</param>
        /// <param name="stopTime">stop stime, inclusive</param>
        /// <returns>collection of data points from times startTime to stopTime</returns>
        public static IEnumerable<TrolleyIMUDataPoint> CropDataByTime(this IEnumerable<TrolleyIMUDataPoint> data,
                                                                      double startTime,
                                                                      double stopTime)
        {
            // Validation happens on the first MoveNext, because this is an iterator method. A
            // zero-length or inverted window is rejected.
            if (data == null || startTime >= stopTime)
            {
                throw new ArgumentException();
            }

            long currentIndex = 0;
            TrolleyIMUDataPoint startPoint = null;
            TrolleyIMUDataPoint stopPoint = null;
            foreach (TrolleyIMUDataPoint imu in data)
            {
                double timestamp = imu.TimeStamp;
                ++currentIndex;
                // The first timestamp past stopTime ends the scan, relying on data being sorted by
                // time.
                if (timestamp > stopTime)
                {
                    break;
                }

                if (timestamp < startTime)
                {
                    continue;
                }

                if (startPoint == null)
                {
                    startPoint = imu;
                }
                yield return imu;
                stopPoint = imu;
            }

            // These checks run only after the caller has enumerated to the end. A caller that
            // stops early never sees these exceptions, even after receiving points.
            if (startPoint == null)
            {
                throw new ArgumentException(string.Format(NumberFormatInfo.InvariantInfo,
                                                          "Could not find timestamps between {0} and {1}, examined {2} points",
                                                          startTime,
                                                          stopTime,
                                                          currentIndex));
            }

            /**
             * times have to be within 1 second to be more or less the same.
             */
            if (Math.Abs(startPoint.TimeStamp - startTime) > 1)
            {
                throw new ArgumentException(string.Format(NumberFormatInfo.InvariantInfo,
                                                          "Could not find timestamps between {0} and {1}, first point encountered had timestamp {2}",
                                                          startTime,
                                                          stopTime,
                                                          startPoint.TimeStamp));
            }

            if (Math.Abs(stopPoint.TimeStamp - stopTime) > 1)
            {
                throw new ArgumentException(string.Format(NumberFormatInfo.InvariantInfo,
                                                          "Could not find timestamps between {0} and {1}, last point encountered had timestamp {2}",
                                                          startTime,
                                                          stopTime,
                                                          stopPoint.TimeStamp));
            }
        }
        #endregion

        #region RemoveAdvancingModifiedOdometers
        /// <summary>
        /// Detects if the modified odometer is increasing or decreasing. If it is increasing
        /// then regions in the data with decreasing modified odometers are removed.
        /// If it is decreasing then regions in the data with increasing modified odometers are removed.
        /// </summary>
        /// <param name="data"></param>
        public static void RemoveReverseDriveRegions(this List<TrolleyIMUDataPoint> data)
        {
            if (data == null || data.Count == 0)
            {
                throw new ArgumentException("Cannot have a null or empty data set, " + data);
            }
            int count = data.Count;
            
            Func<TrolleyIMUDataPoint, double> resolver = dp => dp.ModifiedOdometer;
            // When the whole run decreases, negating the odometer lets the same rising-value logic
            // remove the forward-moving stretches.
            if (data[0].ModifiedOdometer > data[count - 1].ModifiedOdometer) // going backwards
            {
                resolver = dp => -dp.ModifiedOdometer;
            }

            bool advancing = false;
            var lastValue = double.NaN;
            var startIndex = 0;
            var indices = new List<int[]>(); // items indicating a start and stop index for removal
            for (int i = count - 1; i >= 0; --i)
            {
                TrolleyIMUDataPoint point = data[i];
                // Every point's position is invalidated here, including the points that are kept,
                // because removals break the path.
                point.Position = Point3D.Undefined;
                double checkValue = resolver(point);
                // The scan runs from the end. lastValue is the smallest value seen so far from the
                // right, so a point at or above it lies ahead of travel that comes later. Example:
                // values 0, 1, 2, 1.5, 3 mark index 2 (value 2 ≥ 1.5) for removal.
                if (!double.IsNaN(lastValue) && checkValue >= lastValue)
                {
                    if (!advancing)
                    {
                        advancing = true;
                        startIndex = i;
                    }
                }
                else
                {
                    // lastValue only ever decreases, which makes it a running minimum rather than
                    // the previous sample.
                    lastValue = checkValue;
                    if (advancing) // currently going backwards, need to stop
                    {
                        // The region runs from the point just after the current one up to
                        // startIndex, inclusive.
                        int first = i + 1;
                        indices.Add(new[] { first, startIndex });
                        advancing = false;
                    }
                }
            }
            // A region still open at index 0 reaches the start of the list.
            if (advancing)
            {
                indices.Add(new[] { 0, startIndex });
            }

            // Regions were found from the end toward the start, so removing them in list order
            // never shifts the indices of regions still waiting.
            foreach (int[] pairs in indices)
            {
                int first = pairs[0];
                int last = pairs[1];
                data.RemoveRange(first, last - first + 1);
            }
        }
        #endregion

        #region TransformOdometerSide
        /// <summary>
        /// Transforms the modified odometer to be on a fixed side of the rail, assumes that the outer wheel
        /// always follows the + x axis of the imu
        /// </summary>
        /// <param name="data">data to transform</param>
        /// <param name="halfRailWidth">1/2 the rail width, used when calculating</param>
        public static void TransformOdometerToFixedSideAndFixGauge(this IEnumerable<TrolleyIMUDataPoint> data,
                                                                   double halfRailWidth)
        {
            // A step of 1 means a window closes once the odometer has moved at least 1 unit.
            TransformOdometerToFixedSideAndFixGauge(data, 1, halfRailWidth);
        }

        /// <summary>
        /// Transforms the modified odometer to be on a fixed side of the rail, assumes that the outer wheel
        /// always follows the + x axis of the imu
        /// </summary>
        /// <param name="data">data to transform</param>
        /// <param name="stepSize">step size to use when evaluating, in points</param>
        /// <param name="halfRailWidth">1/2 the rail width, used when calculating</param>
        public static void TransformOdometerToFixedSideAndFixGauge(this IEnumerable<TrolleyIMUDataPoint> data,
                                                                   double stepSize,
                                                                   double halfRailWidth)
        {
            if (data == null)
            {
                return;
            }

            // Each window's fix is measured from its own first point. odometerDiff carries the
            // total correction so far into later windows.
            var prev = double.NaN;
            double odometerDiff = 0;
            double gaugeChange = 0;
            var valuesInWindow = new List<TrolleyIMUDataPoint>();
            foreach (TrolleyIMUDataPoint imu in data)
            {
                double odo = imu.ModifiedOdometer;
                if (valuesInWindow.Count == 0)
                {
                    prev = odo;
                }
                valuesInWindow.Add(imu);
                double diff = odo - prev;
                // Sign(diff)*diff is |diff|, so windows close for either direction of travel. A
                // window always needs at least two points.
                if (Math.Sign(diff) * diff < stepSize || valuesInWindow.Count < 2)
                {
                    continue;
                }

                odometerDiff += FixOdometerWithinWindow(valuesInWindow, odometerDiff, halfRailWidth, out gaugeChange);
                valuesInWindow.Clear();
            }

            // Points left after the last full window get the accumulated offset and the gauge
            // change of the last processed window. When no window ever closed, that change is 0.
            foreach (TrolleyIMUDataPoint imu in valuesInWindow)
            {
                imu.ModifiedOdometer += odometerDiff;
                imu.Position = Point3D.Undefined;
                imu.Gauge += gaugeChange;
            }
        }

        private static double FixOdometerWithinWindow(List<TrolleyIMUDataPoint> valuesInWindow,
                                                      double offsetOdometer,
                                                      double halfRailWidth,
                                                      out double gaugeChange)
        {
            TrolleyIMUDataPoint firstPoint = valuesInWindow[0];
            TrolleyIMUDataPoint lastPoint = valuesInWindow[valuesInWindow.Count - 1];
            double firstOdometer = firstPoint.ModifiedOdometer;
            double lastOdometer = lastPoint.ModifiedOdometer;

            double odometerDiff = lastOdometer - firstOdometer;
            int directionOfTravel = Math.Sign(odometerDiff);

            // This value is taken as half the track width, used to offset each end of the window
            // from the reference side to the other side.
            double halfOfGauge = (firstPoint.Gauge + lastPoint.Gauge + halfRailWidth) / 2;
            // we have to figure out the slope of the line that involves only odometer values

            gaugeChange = CalculateCentripetalChange(valuesInWindow);

            // we then have to take the first side, calculate it's movement
            // watch out for the projection unit
            Vector3D forward = firstPoint.Right * halfOfGauge + firstPoint.Forward * odometerDiff - lastPoint.Right * halfOfGauge;
            // The length of the side-shifted displacement replaces the raw odometer distance, with
            // the sign of the travel direction kept. On straight track, where Right barely
            // changes, the two match.
            double calculatedDiff = directionOfTravel * forward.Length();
            double baseOdometerValue = firstOdometer + offsetOdometer;
            // now lets apply the change to all the points in the window
            double newValue = baseOdometerValue + calculatedDiff;
            double lastValue = -1;
            foreach (TrolleyIMUDataPoint imu in valuesInWindow)
            {
                // Each point is mapped linearly from the raw range [firstOdometer, lastOdometer]
                // onto [base, base + calculatedDiff]. This keeps spacing proportional within the
                // window.
                lastValue = LinearInterpolation.Interpolate(imu.ModifiedOdometer, firstOdometer, lastOdometer, baseOdometerValue, newValue);
                imu.ModifiedOdometer = lastValue;
                imu.Gauge += gaugeChange;
                imu.Position = Point3D.Undefined;
            }
            // return the odometer difference plus the change to add on to the next window
            return calculatedDiff - odometerDiff;
        }

        /// <summary>
        /// Calculates the resulting centripetal change in gauge.
        /// </summary>
        /// <param name="vals">list of data points</param>
        /// <returns>resulting gauge change</returns>
        /// <remarks>
        /// The basic idea of this calculation is that fitting a line to the yaw vs. unmodified odometer
        /// graph results in an approximate radius of curvature, if we assume that near here we travel
        /// in a quasi-circular motion. We apply the radius from the doppler wheel (0.8) and apply it to
        /// a 1:7 incline rule to solve for the lateral shift.
        /// </remarks>
        private static double CalculateCentripetalChange(List<TrolleyIMUDataPoint> vals)
        {
            int count = vals.Count;
            var odometers = new double[count];
            var yaws = new double[count];
            for (int i = 0; i < count; i++)
            {
                TrolleyIMUDataPoint point = vals[i];
                odometers[i] = point.UnmodifiedOdometer;
                yaws[i] = point.Yaw;
            }

            // here we unroll the yaw, to account for going from -180 to 180
            var offset = 0;
            // Yaw is unwrapped so that a jump of more than π between neighbours, such as crossing
            // ±π, becomes continuous before the line fit.
            for (int i = 1; i < yaws.Length; i++)
            {
                double diff = yaws[i] - (yaws[i - 1] - offset * 2 * Math.PI);
                if (Math.Abs(diff) > Math.PI)
                {
                    offset -= Math.Sign(diff);
                }
                yaws[i] += offset * 2 * Math.PI;
            }

            var regression = new LinearRegression(odometers, yaws);
            // The slope is taken as yaw change per odometer unit, so its inverse is the radius. A
            // zero slope gives an infinite radius.
            double radiusOfCurvature = Math.Abs(1 / regression.Slope);
            // Radii under 10 or infinite are treated as unusable and give no gauge change.
            if (double.IsInfinity(radiusOfCurvature) || Math.Abs(radiusOfCurvature) < 10) // radius is too small to be useful
            {
                return 0;
            }
            // This is the sagitta of a 0.4 half-chord: r − √(r² − 0.4²). Example: r = 100 gives
            // about 0.0008. The sign is opposite to the turn direction.
            return -Math.Sign(regression.Slope) * (radiusOfCurvature - Math.Sqrt(radiusOfCurvature * radiusOfCurvature - MAX_YAW_CHANGE * MAX_YAW_CHANGE));
        }
        #endregion

        #region linear corrections
        /// <summary>
        /// Applies linear corrections to collections of IMU data starting at the tstart time
        /// </summary>
        /// <param name="data"></param>
        /// <param name="rotation"></param>
        /// <param name="odoScale"></param>
        /// <param name="tstart"></param>
        public static void LinearCorrections(this IEnumerable<TrolleyIMUDataPoint> data,
                                             Matrix3D rotation,
                                             double odoScale,
                                             double tstart)
        {
            if (data == null)
            {
                return;
            }

            var initialOdometer = double.NaN;
            var t0 = true;
            foreach (TrolleyIMUDataPoint point in data)
            {
                var t = point.TimeStamp;
                // With NaN as tstart, t < NaN is always false, so every point is corrected.
                var T = tstart;
                if (t < T)
                {
                    continue;
                }
                if (t0)
                {
                    t0 = false;
                    // Scaling is anchored at the first corrected point, so that point's odometer
                    // stays fixed.
                    initialOdometer = point.ModifiedOdometer;
                }
                point.RotateCoordinates(rotation);
                // Example: scale 1.01, anchor 100, value 200 gives 201.
                point.ModifiedOdometer = odoScale * (point.ModifiedOdometer - initialOdometer) + initialOdometer;
                point.Position = Point3D.Undefined;
            }
        }

        /// <summary>
        /// Applies linear corrections to collections of IMU data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="rotation"></param>
        /// <param name="odoScale"></param>
        public static void LinearCorrections(this IEnumerable<TrolleyIMUDataPoint> data,
                                             Matrix3D rotation,
                                             double odoScale)
        {
            data.LinearCorrections(rotation, odoScale, double.NaN);
        }
        #endregion

        #region Yaw, Pitch, Roll Corrections
        /// <summary>
        /// Applies yaw corrections to collections of IMU data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offsetYaw"></param>
        public static void YawCorrections(this IEnumerable<TrolleyIMUDataPoint> data, double offsetYaw)
        {
            if (data == null)
            {
                return;
            }
            foreach (TrolleyIMUDataPoint imu in data)
            {
                // Each point rotates about its own Up axis, so the correction follows the local
                // orientation rather than a global axis.
                Matrix3D matrixYaw = Matrix3D.Rotate(imu.Up, offsetYaw);
                imu.Right = matrixYaw*imu.Right;
                imu.Forward = matrixYaw*imu.Forward;
                imu.Position = Point3D.Undefined;
            }
        }

        /// <summary>
        /// Applies pitch corrections to collections of IMU data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offsetPitch"></param>
        public static void PitchCorrections(this IEnumerable<TrolleyIMUDataPoint> data, double offsetPitch)
        {
            if (data == null)
            {
                return;
            }
            foreach (TrolleyIMUDataPoint imu in data)
            {
                // Rotates about each point's own Right axis, leaving Right unchanged.
                Matrix3D matrixPitch = Matrix3D.Rotate(imu.Right, offsetPitch);
                imu.Forward = matrixPitch*imu.Forward;
                imu.Up = matrixPitch*imu.Up;
                imu.Position = Point3D.Undefined;
            }
        }

        /// <summary>
        /// Applies roll corrections to collections of IMU data
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offsetRoll"></param>
        public static void RollCorrections(this IEnumerable<TrolleyIMUDataPoint> data, double offsetRoll)
        {
            if (data == null)
            {
                return;
            }
            foreach (TrolleyIMUDataPoint imu in data)
            {
                // Rotates about each point's own Forward axis, leaving Forward unchanged.
                Matrix3D matrixRoll = Matrix3D.Rotate(imu.Forward, offsetRoll);
                imu.Right = matrixRoll*imu.Right;
                imu.Up = matrixRoll*imu.Up;
                imu.Position = Point3D.Undefined;
            }
        }
        #endregion

        #region Trajectory
        /// <summary>
        /// Builds positions starting at the origin. With no offset, the first point sits exactly at
        /// the origin.
        /// </summary>
        public static void LinearForwardTrajectory(this IEnumerable<TrolleyIMUDataPoint> data)
        {
            LinearForwardTrajectory(data, new Vector3D(0, 0, 0));
        }
        public static void LinearForwardTrajectory(this IEnumerable<TrolleyIMUDataPoint> data, Vector3D offset)
        {
            if (data == null)
            {
                return;
            }

            // Positions are integrated in order of enumeration, so data must be ordered along the
            // track.
            var position = new Point3D(0, 0, 0);
            var first = true;
            TrolleyIMUDataPoint previous = null;
            var previousVector = Vector3D.Undefined;
            foreach (TrolleyIMUDataPoint imu in data)
            {
                if (first)
                {
                    first = false;
                    imu.Position = position + offset;
                    previous = imu;
                    previousVector = imu.Forward;
                    continue;
                }
                double diff = imu.ModifiedOdometer - previous.ModifiedOdometer;
                Vector3D nextVector = imu.Forward;
                // Each step uses the trapezoidal rule, half along the previous heading and half
                // along the current one. Example: diff 2 with headings x and y adds (1, 1, 0).
                position += previousVector.ScaleToLength(diff/2) + nextVector.ScaleToLength(diff/2);
                imu.Position = position + offset;
                previous = imu;
                previousVector = nextVector;
            }
        }

        public static void ForwardBackwardTrajectory(this IEnumerable<TrolleyIMUDataPoint> data,
                                                     double[] odometerValues,
                                                     Vector3D[] targetOffsets)
        {
            if (data == null)
            {
                throw new ArgumentNullException();
            }
            if (odometerValues == null)
            {
                throw new ArgumentNullException();
            }
            if (targetOffsets == null)
            {
                throw new ArgumentNullException();
            }

            var length = odometerValues.Length;
            if (length < 2)
            {
                throw new ArgumentException("Need at least two points in order to compute this data, got " + length);
            }
            if (targetOffsets.Length != length)
            {
                throw new ArgumentException("Need the number of odometer values and target offsets to be the same, they were " + length + " and " + targetOffsets.Length);
            }
            // Reference values are reversed together with their offsets, so descending input is
            // accepted.
            if (odometerValues[0] > odometerValues[length - 1]) // value at index 0 has a bigger odo value than the last one
            {
                odometerValues = Enumerable.Reverse(odometerValues).ToArray();
                targetOffsets = Enumerable.Reverse(targetOffsets).ToArray();
            }

            for (int i = 1; i < length; i++)
            {
                // After any reversal, values must be strictly increasing. Duplicates are rejected
                // so that OffsetHelper never divides by zero.
                if (odometerValues[i - 1] >= odometerValues[i])
                {
                    throw new ArgumentException("Specified odometer values in wrong order");
                }
            }

            foreach (TrolleyIMUDataPoint point in data)
            {
                Vector3D vectorOffset = OffsetHelper(point.ModifiedOdometer, odometerValues, targetOffsets);
                // The offset is added to the existing position, so positions must already have
                // been built, for example by LinearForwardTrajectory.
                point.Position = point.Position + vectorOffset;
            }
        }

        /// <summary>
        /// Computes the point offset given the provided reference values and offsets.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="values"></param>
        /// <param name="offsets"></param>
        /// <returns></returns>
        private static Vector3D OffsetHelper(double value, double[] values, Vector3D[] offsets)
        {
            // Beyond either end of the reference range, the nearest end offset is held constant.
            if (value <= values[0])
            {
                return offsets[0];
            }
            int length = values.Length;
            if (value >= values[length - 1])
            {
                return offsets[length - 1];
            }

            int index = ArrayUtils.BinarySearchIndexBefore(values, value);
            double prev = values[index];
            double next = values[index + 1];
            double whole = next - prev;
            // fraction is the weight of the lower reference. Example: references 0 and 10 and a
            // value of 2.5 give 0.75·offsets[index] + 0.25·offsets[index+1].
            double fraction = (next - value) / whole;
            double fractionalRemainder = 1 - fraction;
            return fraction * offsets[index] + fractionalRemainder * offsets[index + 1];
        }
        #endregion
    }
}
