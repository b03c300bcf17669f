/*
 * Builds a sampled table that links internal track stations to the running rail-head length along
 * the left and the right rail, and uses it to correct chainages measured by an odometer on one
 * rail. The constructor reads the table from a binary cache file if it can, and otherwise computes
 * it from the spline track and writes it back. From that table it then builds three linear
 * interpolations: one from chainage to both rail lengths, and one back from each rail's length to
 * chainage. GetChainage turns a start chainage into a rail length, adds the travelled offset, and
 * maps the result back to a chainage. GetDistance returns the rail length between two chainages.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.Track.Geometry;

namespace Brimeto.Rw.Core.Track.Chainage
{
    /// <summary>
    /// This class performs chainage corrections.
    /// In order to correct the chainage of a certain point from a certain distance
    /// the function <see cref="M:GetChainage"/> should be used.
    /// </summary>
    public class ChainageCorrection
    {
        private readonly BSplineTrack track;
        private readonly string cacheFile;
        /// <summary>
        /// Each row holds the internal station, the cumulative left-rail length and the cumulative
        /// right-rail length, in that column order, sorted by spline parameter.
        /// </summary>
        private readonly double[][] chainageTable;
        /// <summary>
        /// Maps a station to a two-element array of left and right cumulative rail length.
        /// </summary>
        private readonly LinearInterpolation chainageInterpolation;
        /// <summary>
        /// Inverse lookup from cumulative left-rail length back to station; rightInterpolation does
        /// the same for the right rail.
        /// </summary>
        private readonly LinearInterpolation leftInterpolation;
        private readonly LinearInterpolation rightInterpolation;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChainageCorrection"/> class.
        /// </summary>
        /// <param name="Track">The track.</param>
        public ChainageCorrection(BSplineTrack Track)
            : this(Track, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChainageCorrection"/> class.
        /// </summary>
        /// <param name="Track">The track.</param>
        /// <param name="CacheFile">The cache file.</param>
        /// <exception cref="System.ArgumentNullException"></exception>
        public ChainageCorrection(BSplineTrack Track, string CacheFile)
        {
            track = Track ?? throw new ArgumentNullException(ResourceStrings.GetString(47602), ResourceStrings.GetString(47604));
            cacheFile = CacheFile;

            // A cache that is missing, truncated or has trailing bytes fails here, and the table
            // is then rebuilt from the track and the cache rewritten.
            try
            {
                // File.Exists returns false for an empty or null path, so the one-argument
                // constructor always computes the table, and WriteCache then skips writing.
                if (CacheFileExists())
                {
                    chainageTable = ReadCache();
                }
                else
                {
                    double[][] table = ComputeChainageTable();
                    WriteCache(table);
                    chainageTable = table;
                }
            }
            catch
            {
                // If computing the table throws, for example the FormatException for too few rows,
                // this second attempt throws as well and the exception reaches the constructor's
                // caller.
                double[][] table = ComputeChainageTable();
                WriteCache(table);
                chainageTable = table;
            }

            // The interpolations can only be built once chainageTable has been filled on one of
            // the paths above.
            double[] chainages = chainageTable.Select(row => row[0]).ToArray();
            double[][] distances = chainageTable.Select(row => new[] { row[1], row[2] }).ToArray();
            chainageInterpolation = new LinearInterpolation(chainages, distances);

            // Swaps the axes so that a left-rail length, after the offset is added, can be turned
            // back into a chainage.
            double[] leftDistances = chainageTable.Select(row => row[1]).ToArray();
            double[] leftChainages = chainageTable.Select(row => row[0]).ToArray();
            leftInterpolation = new LinearInterpolation(leftDistances, leftChainages);

            double[] rightDistances = chainageTable.Select(row => row[2]).ToArray();
            double[] rightChainages = chainageTable.Select(row => row[0]).ToArray();
            rightInterpolation = new LinearInterpolation(rightDistances, rightChainages);
        }

        /// <summary>
        /// Gets the chainage.
        /// </summary>
        /// <param name="StartChainage">The start chainage.</param>
        /// <param name="Offset">The offset.</param>
        /// <param name="OdometerSideChainage">The odometer side chainage mode.</param>
        /// <param name="Extrapolate">If set to true extrapolate.</param>
        /// <returns>The corrected chainage</returns>
        /// <exception cref="System.ArgumentException">
        /// </exception>
        public double GetChainage(double StartChainage, double Offset, Side OdometerSideChainage, bool Extrapolate)
        {
            switch (OdometerSideChainage)
            {
                case Side.Left:
                    return GetLeftChainage(StartChainage, Offset, Extrapolate);
                case Side.Right:
                    return GetRightChainage(StartChainage, Offset, Extrapolate);
                default:
                    throw new ArgumentException(ResourceStrings.GetString(47375));
            }
        }

        /// <summary>
        /// Gets the left chainage.
        /// </summary>
        /// <param name="StartChainage">The start chainage.</param>
        /// <param name="Offset">The offset.</param>
        /// <param name="Extrapolate">If set to true extrapolate.</param>
        /// <returns>The corrected chainage</returns>
        public double GetLeftChainage(double StartChainage, double Offset, bool Extrapolate)
        {
            // Start chainages outside the table's station range yield NaN, even when Extrapolate
            // is set.
            if (!IsWithinChainageRange(StartChainage))
            {
                return double.NaN;
            }

            // Element 0 of the evaluated pair is the left-rail length. For example, if station
            // 1200 maps to length 198 and Offset is 20, the length looked up is 218.
            double distance = chainageInterpolation.Evaluate(StartChainage)[0] + Offset;

            if (!IsWithinDistanceRange(distance, Side.Left))
            {
                if (!Extrapolate)
                {
                    return double.NaN;
                }

                // Outside the table, extrapolation assumes that one unit of rail length equals one
                // unit of chainage past the nearest end. For example, with left lengths 0 to 500
                // and stations 1000 to 1495, a length of 510 gives 510 - 500 + 1495 = 1505.
                if (distance < leftInterpolation.MinX)
                {
                    return distance - leftInterpolation.MinX + chainageInterpolation.MinX;
                }

                if (leftInterpolation.MaxX < distance)
                {
                    return distance - leftInterpolation.MaxX + chainageInterpolation.MaxX;
                }
                return double.NaN;
            }

            return leftInterpolation.Evaluate(distance)[0];
        }

        /// <summary>
        /// Gets the right chainage.
        /// </summary>
        /// <param name="StartChainage">The start chainage.</param>
        /// <param name="Offset">The offset.</param>
        /// <param name="Extrapolate">If set to true extrapolate.</param>
        /// <returns>The corrected chainage</returns>
        public double GetRightChainage(double StartChainage, double Offset, bool Extrapolate)
        {
            if (!IsWithinChainageRange(StartChainage))
            {
                return double.NaN;
            }

            // Same steps as GetLeftChainage, but using element 1, the right-rail length, and the
            // right inverse interpolation.
            var distance = chainageInterpolation.Evaluate(StartChainage)[1] + Offset;

            if (!IsWithinDistanceRange(distance, Side.Right))
            {
                if (!Extrapolate)
                {
                    return double.NaN;
                }

                if (distance < rightInterpolation.MinX)
                {
                    return distance - rightInterpolation.MinX + chainageInterpolation.MinX;
                }

                if (rightInterpolation.MaxX < distance)
                {
                    return distance - rightInterpolation.MaxX + chainageInterpolation.MaxX;
                }
                return double.NaN;
            }

            return rightInterpolation.Evaluate(distance)[0];
        }

        /// <summary>
        /// Gets the distance.
        /// </summary>
        /// <param name="StartChainage">The start chainage.</param>
        /// <param name="EndChainage">The end chainage.</param>
        /// <param name="OdometerSideChainage">The odometer side chainage mode.</param>
        /// <returns>The distance</returns>
        /// <exception cref="System.ArgumentException">
        /// </exception>
        public double GetDistance(double StartChainage, double EndChainage, Side OdometerSideChainage)
        {
            switch (OdometerSideChainage)
            {
                case Side.Left:
                    return GetLeftDistance(StartChainage, EndChainage);
                case Side.Right:
                    return GetRightDistance(StartChainage, EndChainage);
                default:
                    throw new ArgumentException(ResourceStrings.GetString(47386));
            }
        }

        /// <summary>
        /// Gets the left distance.
        /// </summary>
        /// <param name="StartChainage">The start chainage.</param>
        /// <param name="EndChainage">The end chainage.</param>
        /// <returns>The distance</returns>
        public double GetLeftDistance(double StartChainage, double EndChainage)
        {
            var start = chainageInterpolation.Evaluate(StartChainage);

            // Both chainages are mapped to cumulative left-rail length and the absolute difference
            // is taken, so the argument order does not matter. For example, 1000 maps to 0 and
            // 1200 to 198, giving 198. Unlike GetLeftChainage, there is no range check here.
            return Math.Abs(chainageInterpolation.Evaluate(EndChainage)[0] - start[0]);
        }

        /// <summary>
        /// Gets the right distance.
        /// </summary>
        /// <param name="StartChainage">The start chainage.</param>
        /// <param name="EndChainage">The end chainage.</param>
        /// <returns>The distance</returns>
        public double GetRightDistance(double StartChainage, double EndChainage)
        {
            var start = chainageInterpolation.Evaluate(StartChainage);

            return Math.Abs(chainageInterpolation.Evaluate(EndChainage)[1] - start[1]);
        }

        private double[][] ComputeChainageTable()
        {
            // Only spline parameters between the track's local begin and end stations are sampled.
            double beginParametric = track.EvaluateAtLocalStation(track.LocalBeginStation).ParametricSplineLocation;
            double endParametric = track.EvaluateAtLocalStation(track.LocalEndStation).ParametricSplineLocation;

            // The high-precision knot values in that interval are joined with both endpoints, then
            // de-duplicated and sorted, so the rail lengths accumulate in parameter order.
            var parametrics = track.LocalTrack.ComputeLinearizedKnotValues(LinearizationMode.HighPrecision)
                .Where(p => beginParametric <= p && p <= endParametric).Concat(new double[] { beginParametric, endParametric }).Distinct().OrderBy(p => p).ToArray();

            var leftDistance = 0d;
            var rightDistance = 0d;
            ITrackInfo previous = null;
            var rows = new List<double[]>();

            foreach (double parametric in parametrics)
            {
                // A parameter that fails to evaluate is skipped. previous stays on the last good
                // sample, so the next step is measured from there and no length is lost.
                try
                {
                    ITrackInfo info = track.EvaluateAtParametric(parametric);

                    double leftStep = 0d;
                    double rightStep = 0d;
                    double stationStep = 0d;

                    if (previous != null)
                    {
                        leftStep = previous.LeftRailAtMidOfRailHead.Distance(info.LeftRailAtMidOfRailHead);
                        rightStep = previous.RightRailAtMidOfRailHead.Distance(info.RightRailAtMidOfRailHead);
                        stationStep = info.InternalStation - previous.InternalStation;

                        // Lengths accumulate even when the row below is not added, so a later row
                        // still includes that stretch.
                        leftDistance += leftStep;
                        rightDistance += rightStep;
                    }

                    // The first sample is always kept. Later samples are kept only when the left
                    // step, the right step and the station step are all non-zero, which keeps
                    // repeated x values out of the interpolations.
                    if (previous == null || (!leftStep.Equals(0d) && !rightStep.Equals(0d) && !stationStep.Equals(0d)))
                    {
                        rows.Add(new double[] { info.InternalStation, leftDistance, rightDistance });
                    }

                    previous = info;
                }
                catch
                {
                    // this is fine! sometimes the evaluation has to be skipped
                }
            }

            // At least two rows are needed to span a range for interpolation.
            if (rows.Count < 2)
            {
                throw new FormatException();
            }

            return rows.ToArray();
        }

        private bool CacheFileExists()
        {
            return File.Exists(cacheFile);
        }

        private void WriteCache(double[][] table)
        {
            // An empty or null path disables caching.
            if (string.IsNullOrEmpty(cacheFile))
            {
                return;
            }

            // FileMode.Create overwrites any existing cache. The layout is the row count as an
            // Int32, then for each row its length as an Int32 followed by its doubles. ReadCache
            // expects exactly this layout.
            using (var stream = new FileStream(cacheFile, FileMode.Create, FileAccess.Write))
            {
                using (var writer = new BinaryWriter(stream))
                {
                    writer.Write(table.Length);
                    foreach (double[] row in table)
                    {
                        writer.Write(row.Length);
                        foreach (double value in row)
                        {
                            writer.Write(value);
                        }
                    }
                }
            }
        }

        private double[][] ReadCache()
        {
            using (var stream = new FileStream(cacheFile, FileMode.Open, FileAccess.Read))
            {
                using (var reader = new BinaryReader(stream))
                {
                    int count = reader.ReadInt32();
                    var table = new double[count][];
                    for (int rowIndex = 0; rowIndex < count; rowIndex++)
                    {
                        int length = reader.ReadInt32();
                        table[rowIndex] = new double[length];
                        for (int column = 0; column < length; column++)
                        {
                            table[rowIndex][column] = reader.ReadDouble();
                        }
                    }

                    // Leftover bytes mean the file does not match the expected layout. The
                    // IOException sends the constructor down its rebuild path.
                    if (stream.Position != stream.Length)
                    {
                        throw new IOException(ResourceStrings.GetString(47397));
                    }

                    return table;
                }
            }
        }

        private bool IsWithinChainageRange(double chainage)
        {
            return chainageInterpolation.MinX <= chainage && chainage <= chainageInterpolation.MaxX;
        }

        private bool IsWithinDistanceRange(double distance, Side side)
        {
            LinearInterpolation interpolation;
            switch (side)
            {
                case Side.Left:
                    interpolation = leftInterpolation;
                    break;
                // Any side other than Left is checked against the right-rail interpolation.
                default:
                    interpolation = rightInterpolation;
                    break;
            }

            // Both bounds are inclusive, so a length exactly at MinX or MaxX counts as in range
            // and is interpolated rather than extrapolated.
            if (distance < interpolation.MinX)
            {
                return false;
            }

            if (interpolation.MaxX < distance)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Gets the minimum chainage.
        /// </summary>
        /// <value>
        /// The minimum chainage.
        /// </value>
        public double MinChainage => chainageInterpolation.MinX;

        /// <summary>
        /// Gets the maximum chainage.
        /// </summary>
        /// <value>
        /// The maximum chainage.
        /// </value>
        public double MaxChainage => chainageInterpolation.MaxX;
    }

}
