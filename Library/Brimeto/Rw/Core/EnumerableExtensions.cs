namespace Brimeto.Rw.Core
{
    using Brimeto.Rw.Core.Exceptions;
    using Brimeto.Rw.Core.VectorMath;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class EnumerableExtensions
    {
        /// <summary>
        /// Returns all elements that are containted in <paramref name="points"/>, except for those elements
        /// that lie in a radius less than <paramref name="minDistance"/> to the last selected element.
        /// </summary>
        /// <param name="points">The points to filter.</param>
        /// <param name="minDistance">The minimum allowed distance between two points.</param>
        public static IEnumerable<Point3D> FilterMinDistance(this IEnumerable<Point3D> points, double minDistance)
        {
            if (points == null)
                throw new ArgumentNullException();
            if (minDistance <= 0)
                throw new ArgumentOutOfRangeException(nameof(minDistance), "Value '" + minDistance + "' is not greater than zero.");

            // After the first point, first holds the pending candidate. It is emitted only once a
            // later point lies at least minDistance from it, so every emitted pair is at least
            // minDistance apart.
            Point3D first = Point3D.Undefined;
            Point3D last = Point3D.Undefined;
            bool isFirst = true;
            // This stays true until some point first reaches minDistance from the start point.
            // While it is true, nothing after the start point has been emitted.
            bool discardLast = true;

            foreach (Point3D station in points)
            {
                if (isFirst)
                {
                    yield return station;
                    first = station;
                    isFirst = false;
                    continue;
                }

                if (discardLast)
                {
                    if (Point3D.Distance(first, station) >= minDistance)
                    {
                        discardLast = false;
                        first = station;
                    }
                }
                else
                {
                    if (Point3D.Distance(first, station) >= minDistance)
                    {
                        yield return first;
                        first = station;
                    }
                }

                last = station;
            }

            // With a single input point, last is never assigned, so only that point is returned.
            if (isFirst || last.IsUndefined)
                yield break;

            // If no point ever reached minDistance, the final point is still emitted when it is
            // more than a tenth of minDistance away. This keeps short paths from collapsing to
            // their start point.
            if (discardLast)
            {
                if (!(Point3D.Distance(first, last) > 0.1 * minDistance))
                    yield break;
            }

            // The final point is always emitted once any candidate was accepted, and a pending
            // candidate that was not yet emitted is dropped in its favour. For example, with
            // minDistance 10 and x = 0, 10, 20, 25, the output is 0, 10, 25.
            yield return last;
        }

        /// <summary>
        /// Returns all elements of type T in <paramref name="source"/> after selecting distinct <see cref="Point3D"/> entries using <paramref name="selector"/>,
        /// except for those elements that lie in a radius less than <paramref name="minDistance"/> to the last selected element.
        /// </summary>
        /// <param name="source">The source to filter.</param>
        /// <param name="minDistance">The minimum allowed distance between two points.</param>
        public static IEnumerable<T> FilterMinDistance<T>(this IEnumerable<T> source, Func<T, Point3D> selector, double minDistance) where T : class
        {
            return FilterMinDistance(source, selector, minDistance, _ => { });
        }

        /// <summary>
        /// Returns all elements of type T in <paramref name="source"/> after selecting distinct <see cref="Point3D"/> entries using <paramref name="selector"/>,
        /// except for those elements that lie in a radius less than <paramref name="minDistance"/> to the last selected element.
        /// </summary>
        /// <param name="source">The source to filter.</param>
        /// <param name="minDistance">The minimum allowed distance between two points.</param>
        /// <param name="storedIndexCallback">Will be notified of the index of each stored point.</param>
        public static IEnumerable<T> FilterMinDistance<T>(this IEnumerable<T> source, Func<T, Point3D> selector, double minDistance, Action<int> storedIndexCallback) where T : class
        {
            if (source == null)
                throw new ArgumentNullException();
            if (minDistance <= 0)
                throw new ArgumentOutOfRangeException(nameof(minDistance), "Value '" + minDistance + "' is not greater than zero.");

            Point3D first = Point3D.Undefined;
            Point3D last = Point3D.Undefined;
            T firstItem = default(T);
            T lastItem = default(T);
            int i = 0;
            // This is the source position of the pending candidate held in firstItem.
            int index = -1;
            bool discardLast = true;

            foreach (T item in source)
            {
                Point3D station = selector(item);
                if (i == 0)
                {
                    storedIndexCallback(0);
                    yield return item;
                    first = station;
                    firstItem = item;
                    index = 0;
                    i++;
                    continue;
                }

                if (discardLast)
                {
                    if (Point3D.Distance(first, station) >= minDistance)
                    {
                        discardLast = false;
                        first = station;
                        firstItem = item;
                        index = i;
                    }
                }
                else
                {
                    if (Point3D.Distance(first, station) >= minDistance)
                    {
                        storedIndexCallback(index);
                        yield return firstItem;
                        first = station;
                        firstItem = item;
                        index = i;
                    }
                }

                last = station;
                lastItem = item;
                i++;
            }

            // A single-element source yields only its first item.
            if (i < 2)
                yield break;

            if (discardLast)
            {
                if (!(Point3D.Distance(first, last) > 0.1 * minDistance))
                    yield break;
            }

            storedIndexCallback(i - 1);
            yield return lastItem;
        }

        /// <summary>
        /// For each adjacent pair of points, calculates the angle between those two, and discards all points whos angle is less than the given threshold.
        /// </summary>
        /// <param name="points">The points to filter.</param>
        public static IEnumerable<Point3D> VerifyContinousDirection(this IEnumerable<Point3D> points)
        {
            return VerifyContinousDirection(points, 0.7071);
        }

        /// <summary>
        /// For each adjacent pair of points, calculates the angle between those two, and discards all points whos angle is less than the given threshold.
        /// </summary>
        /// <param name="points">The points to filter.</param>
        /// <param name="threshold">Defines the minimal allowed cosine between two adjacent vectors.</param>
        public static IEnumerable<Point3D> VerifyContinousDirection(this IEnumerable<Point3D> points, double threshold)
        {
            if (points == null)
                throw new ArgumentNullException();
            if (threshold < 0 || threshold >= 1)
                throw new ArgumentOutOfRangeException(nameof(threshold), "Value '" + threshold + "' is outside of the allowed, half open range [ 0.0, 1.0 ).");

            Vector3D lastVector = Vector3D.Undefined;
            Point3D lastStation = Point3D.Undefined;
            int index = 0;

            foreach (var station in points)
            {
                var vector = new Vector3D(lastStation, station);

                double squaredLengthLast = lastVector.SquaredLength();
                double squaredLengthVector = vector.SquaredLength();

                // On the first point lastStation is undefined, and on the second point lastVector
                // is still undefined. A zero-length segment from a repeated point also skips the
                // test here. It then becomes lastVector, so the following point is not tested
                // either.
                if (squaredLengthLast > 0 && squaredLengthVector > 0)
                {
                    var cos = Vector3D.DotProduct(lastVector, vector) / Math.Sqrt(squaredLengthLast * squaredLengthVector);
                    if (cos < threshold)
                        throw InvalidPointException.CreateDirectionChange(lastVector, vector, index, station);
                }

                lastStation = station;
                lastVector = vector;

                yield return station;
                ++index;
            }
        }

        /// <summary>
        /// For each adjacent pair of points, calculates the angle between those two, and stores only those points whos angle is greater equal than the given threshold.
        /// </summary>
        /// <param name="points">The points to filter.</param>
        public static IEnumerable<Point3D> FilterContinousDirection(this IEnumerable<Point3D> points)
        {
            return FilterContinousDirection(points, 0.7071);
        }

        /// <summary>
        /// For each adjacent pair of points, calculates the angle between those two, and stores only those points whos angle is greater equal than the given threshold.
        /// </summary>
        /// <param name="points">The points to filter.</param>
        /// <param name="threshold">Defines the minimal allowed cosine between two adjacent vectors.</param>
        public static IEnumerable<Point3D> FilterContinousDirection(this IEnumerable<Point3D> points, double threshold)
        {
            if (points == null)
                throw new ArgumentNullException();
            if (threshold < 0 || threshold >= 1)
                throw new ArgumentOutOfRangeException(nameof(threshold), "Value '" + threshold + "' is outside of the allowed, half open range [ 0.0, 1.0 ).");

            Vector3D lastVector = Vector3D.Undefined;
            Point3D lastStation = Point3D.Undefined;
            bool isFirst = true;

            foreach (var station in points)
            {
                if (isFirst)
                {
                    yield return station;
                    lastStation = station;
                    isFirst = false;
                    continue;
                }

                var vector = new Vector3D(lastStation, station);

                double squaredLengthVector = vector.SquaredLength();
                // A repeated point would give a zero-length vector and a division by zero in the
                // cosine.
                if (squaredLengthVector <= double.Epsilon)
                    continue;

                double squaredLengthLast = lastVector.SquaredLength();
                // The first non-degenerate segment has nothing to compare with, so it is always
                // accepted.
                if (double.IsNaN(squaredLengthLast)) // lastVector == Vector3D.Undefined
                {
                    yield return station;
                    lastStation = station;
                    lastVector = vector;
                    continue;
                }

                var cos = Vector3D.DotProduct(lastVector, vector) / Math.Sqrt(squaredLengthLast * squaredLengthVector);
                if (cos >= threshold)
                {
                    yield return station;
                    lastStation = station;
                    lastVector = vector;
                }
            }
        }

        /// <summary>
        /// For each adjacent pair of points, calculates the angle between those two, and stores only those points whos angle is greater equal than the given threshold.
        /// </summary>
        /// <param name="source">The element to filter.</param>
        /// <param name="threshold">Defines the minimal allowed cosine between two adjacent vectors.</param>
        public static IEnumerable<T> FilterContinuousDirection<T>(this IEnumerable<T> source, Func<T, Point3D> selector, double threshold)
        {
            if (source == null || selector == null)
                throw new ArgumentNullException();
            if (threshold < 0 || threshold >= 1)
                throw new ArgumentOutOfRangeException(nameof(threshold), "Value '" + threshold + "' is outside of the allowed, half open range [ 0.0, 1.0 )");

            Vector3D lastVector = Vector3D.Undefined;
            Point3D lastStation = Point3D.Undefined;
            bool isFirst = true;

            foreach (T element in source)
            {
                if (isFirst)
                {
                    yield return element;
                    lastStation = selector(element);
                    isFirst = false;
                    continue;
                }

                Point3D station = selector(element);
                var vector = new Vector3D(lastStation, station);

                double squaredLengthVector = vector.SquaredLength();
                if (squaredLengthVector <= double.Epsilon)
                    continue;

                double squaredLengthLast = lastVector.SquaredLength();
                if (double.IsNaN(squaredLengthLast)) // lastVector == Vector3D.Undefined
                {
                    yield return element;
                    lastStation = station;
                    lastVector = vector;
                    continue;
                }

                var cos = Vector3D.DotProduct(lastVector, vector) / Math.Sqrt(squaredLengthLast * squaredLengthVector);
                if (cos >= threshold)
                {
                    yield return element;
                    lastStation = station;
                    lastVector = vector;
                }
            }
        }

        /// <summary>
        /// Calculates the overlapping Allan Variance of the given sequence.
        /// </summary>
        /// <param name="sequence">The observed sequence of values itself.</param>
        /// <param name="sampleFrequency">Sample frequency of the IMU, in Hz (e.g. 200Hz).</param>
        /// <param name="tau">Clustering durations in seconds. A minimum of 9 different durations is recommended.</param>
        /// <remarks>
        /// For more details see https://en.wikipedia.org/wiki/Allan_variance#Overlapping_and_total_variance and https://de.wikipedia.org/wiki/Allan-Varianz#Allan-Varianz
        /// </remarks>
        public static double AllanVariance(this IEnumerable<double> sequence, double sampleFrequency, double tau)
        {
            if (tau <= 0)
            {
                throw new ArgumentException("");
            }

            if (sampleFrequency <= 0)
            {
                throw new ArgumentException("");
            }

            Func<double, double> normalize = (x) => x * (1.0 / sampleFrequency);
            // This is the cluster length in samples, rounded to the nearest integer. For example,
            // 200 Hz and tau = 0.0024 s give 0.48, which rounds to 0 and is rejected below.
            int m = (int)Math.Round(sampleFrequency * tau);

            if (m < 1)
            {
                throw new ArgumentException("Sample frequency or timespan is too low");
            }

            // The running sum turns rate readings into an integrated signal, and normalize then
            // scales it by the sample period. The whole sequence is materialised here because it
            // is indexed at three offsets.
            var originalData = sequence.CumulativeSum().ToArray();

            // With m rounded as above, the data must hold at least 2m cumulative samples. For
            // example, 200 Hz and tau = 1 s give m = 200, so at least 400 readings are needed.
            if (2 * m > originalData.Count())
            {
                throw new ArgumentException("Timespan is too long. You need at least 2*m samples in your data in order to calculate the Allan Variance");
            }

            var data = originalData.Select(normalize).ToArray();

            var sum = 0.0;

            // There are N - 2m overlapping second differences of the integrated signal. Each one
            // spans two adjacent clusters of m samples, i.e. (θ[k+2m] - θ[k+m]) - (θ[k+m] - θ[k]).
            for (var k = 0; k < originalData.Count() - 2 * m; k++)
            {
                var term = data[2 * m + k] - 2 * data[m + k] + data[k];
                sum += Math.Pow(term, 2.0);
            }

            // The divisor is 2·τ²·(N - 2m), where τ = m / sampleFrequency is the cluster time
            // after rounding, not the requested tau. For example, 200 Hz, m = 200 and N = 1000
            // give 2·1²·600 = 1200.
            var tauD = 2 * Math.Pow(m / sampleFrequency, 2.0) * (originalData.Count() - 2.0 * m);

            return sum / tauD;
        }

        public static double AllanDeviation(this IEnumerable<double> sequence, double sampleFrequency, double tau)
        {
            return Math.Sqrt(sequence.AllanVariance(sampleFrequency, tau));
        }

        /// <summary>
        /// Calculates the Angle Random Walk parameter for the data coming from a MEMS gyroscope
        /// </summary>
        /// <param name="sequence">Observed values of the MEMS gyroscope output in °/s</param>
        /// <param name="sampleFrequency">Sample frequency of the IMU, in Hz (e.g. 200).</param>
        /// <returns>ARW parameter in °/sh</returns>
        public static double AngleRandomWalk(this IEnumerable<double> sequence, int sampleFrequency)
        {
            // http://www.mdpi.com/1424-8220/13/9/11822/pdf-vor equation 4.
            return sequence.AllanDeviation(sampleFrequency, 1.0) * 60.0;
        }

        /// <summary>
        /// This is lazy and runs over the sequence once. For example, 1, 2, 3 gives 1, 3, 6.
        /// </summary>
        public static IEnumerable<double> CumulativeSum(this IEnumerable<double> sequence)
        {
            double sum = 0.0;
            foreach (var element in sequence)
            {
                sum += element;
                yield return sum;
            }
        }

        public static double SampleVariance(this IEnumerable<double> sequence)
        {
            double mean = 0.0;
            double s = 0.0;
            int count = 0;

            foreach (double element in sequence)
            {
                count++;
                double delta = element - mean;
                mean += delta / count;
                // This is Welford's update. s accumulates the sum of squared deviations from the
                // running mean, without a second pass or a large intermediate sum.
                s += delta * (element - mean);
            }

            // Dividing by n - 1 needs at least two elements. For example, 1, 2, 3 gives s = 2 and
            // a variance of 1.
            if (count < 2)
                throw new ArgumentException("Insufficient number of elements", "sequence");

            // Welford has computed var_n to be the unbiased sample variance s².
            // For the biased variance see http://en.wikipedia.org/wiki/Variance
            return s / (count - 1);
        }

        public static double SampleStandardDeviation(this IEnumerable<double> sequence)
        {
            return Math.Sqrt(sequence.SampleVariance());
        }

        public static double Variance(this IEnumerable<double> sequence)
        {
            double mean = 0.0;
            double s = 0.0;
            int count = 0;

            foreach (double element in sequence)
            {
                count++;
                double delta = element - mean;
                mean += delta / count;
                s += delta * (element - mean);
            }

            // This is the population variance, divided by n, so a single element gives 0. For
            // example, 1, 2, 3 gives 2 / 3.
            if (count < 1)
                throw new ArgumentException("Insufficient number of elements", "sequence");

            // See http://en.wikipedia.org/wiki/Variance
            return s / count;
        }

        public static double StandardDeviation(this IEnumerable<double> sequence)
        {
            return Math.Sqrt(sequence.Variance());
        }
    }
}
