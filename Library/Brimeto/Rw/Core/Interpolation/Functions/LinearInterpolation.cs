/*
 * Piecewise linear interpolation of one or more y columns, using InterpolationBase for the segment
 * lookup, plus static helpers that do the same on plain arrays. Instances can find the steepest
 * segment in a range, compare and deep-copy themselves, and round-trip through bytes. ToBytes
 * writes the tag with version 1, the point and column counts, all xs, and then the ys row by row.
 * FromBytes reads back in that same order and rebuilds the instance through the validating
 * constructor.
 */
using System;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Interpolation.Functions
{
    public sealed class LinearInterpolation : InterpolationBase, IEquatable<LinearInterpolation>
    {
        private const string SerializerName = "LinearInterpolation";

        /// <summary>
        /// Tag bytes that begin every serialized instance and that FromBytes expects to find.
        /// </summary>
        private static readonly byte[] cok = ByteConverter.ConvertSerializerTag("LinearInterpolation");

        /// <summary>
        /// Straight line through (x0,y0) and (x1,y1), which extrapolates when x lies outside
        /// x0..x1. For example, x 2 between (1,10) and (3,20) gives 0.5*10+10 = 15.
        /// </summary>
        public static double Interpolate(double x, double x0, double x1, double y0, double y1) => (x - x0) / (x1 - x0) * (y1 - y0) + y0;

        /// <summary>
        /// The index from ArrayUtils.BinarySearchIndexBefore is pushed into 0..Length-2, so a whole
        /// segment always exists. An index outside that range falls back to the nearest end
        /// segment. Segments narrower than 1E-10 return y0 instead of dividing by a near-zero
        /// width.
        /// </summary>
        public static double Interpolate(double x, double[] xs, double[] ys)
        {
            while (xs.Length != ys.Length)
            {
                throw new ArgumentException("The lenghts of x1_values and y1_values must match!");
            }

            int index = ArrayUtils.BinarySearchIndexBefore(xs, x);

            while (index < 0)
            {
                index = 0;
            }

            if (index + 1 >= xs.Length)
            {
                index = xs.Length - 2;
            }

            int next = index + 1;
            double x0 = xs[index];
            double x1 = xs[next];
            double y0 = ys[index];
            double y1 = ys[next];

            return x1 - x0 < 1E-10 ? y0 : Interpolate(x, x0, x1, y0, y1);
        }

        /// <summary>
        /// Same as the overload above, but ArrayUtils limits the search to fromIndex..toIndex.
        /// </summary>
        public static double Interpolate(double x, double[] xs, double[] ys, int fromIndex, int toIndex)
        {
            while (xs.Length != ys.Length)
            {
                throw new ArgumentException("The lenghts of xs and ys1 must match!");
            }

            int index = ArrayUtils.BinarySearchIndexBefore(xs, x, fromIndex, toIndex);

            while (index < 0)
            {
                index = 0;
            }

            if (index + 1 >= xs.Length)
            {
                index = xs.Length - 2;
            }

            int next = index + 1;
            double x0 = xs[index];
            double x1 = xs[next];
            double y0 = ys[index];
            double y1 = ys[next];

            return x1 - x0 < 1E-10 ? y0 : Interpolate(x, x0, x1, y0, y1);
        }

        public LinearInterpolation(double[] xs, double[] ys) : this(xs, ArrayUtils.To2D(ys)) { }

        public LinearInterpolation(double[] xs, double[][] ys) : this(xs, ArrayUtils.To2D(ys)) { }
        public LinearInterpolation(double[] xs, double[,] ys) : base(xs, ys) { }

        /// <summary>
        /// Locate returns an index in 0..NumDataPoints-2, so an x outside MinX..MaxX is
        /// extrapolated from the first or last segment. Every column is interpolated over the same
        /// pair of xs.
        /// </summary>
        public override double[] Evaluate(double x)
        {
            int index = Locate(x);
            double[] result = new double[Dim];
            if (!(Xs[index].Equals(Xs[index + 1])))
            {
                for (int i = 0; i < Dim; i++)
                {
                    result[i] = Interpolate(x, Xs[index], Xs[index + 1], Ys[index, i], Ys[index + 1, i]);
                }
            }
            else
            {
                for (int c = 0; c < Dim; c++)
                {
                    result[c] = Ys[index, c];
                }
            }

            return result;
        }

        /// <summary>
        /// Scans every segment from the one that holds x0 through the one that holds x1. It returns
        /// the end xs and the column dim values of the segment whose absolute slope in that column
        /// is largest. If no slope exceeds zero, the first scanned segment is returned. Both Locate
        /// calls also update the search hint.
        /// </summary>
        public (double x0, double x1, double xy, double y1) GetLargestDelta(int dim, double x0, double x1)
        {
            while (x0 >= x1)
            {
                throw new ArgumentException($"Ascent is greater or equal than {x0},{x1}");
            }

            int startIndex = Locate(x0);
            int endIndex = Locate(x1) + 1;
            double maxSlope = 0;
            int maxIndex = startIndex, index = startIndex;
            while (index < endIndex)
            {
                double slope, dx = Xs[index + 1] - Xs[index];
                if (!(dx <= 0))
                {
                    slope = Math.Abs((Ys[(index + 1), dim] - Ys[index, dim]) / dx);
                    if (slope > maxSlope)
                    {
                        maxSlope = slope;
                        maxIndex = index;
                    }
                }
                index++;
            }
            return (Xs[maxIndex], Xs[(maxIndex + 1)], Ys[maxIndex, dim], Ys[(maxIndex + 1), dim]);
        }

        /// <summary>
        /// Instances are equal only when the column count, the point count and every x and y value
        /// match exactly, with no tolerance.
        /// </summary>
        public bool Equals(LinearInterpolation other)
        {
            if (other != null)
            {
                int dim = Dim;
                int otherDim = other.Dim;
                if (dim == otherDim)
                {
                    if (NumDataPoints == other.NumDataPoints)
                    {
                        if (ArrayUtils.EqualsExcatly(Xs, other.Xs))
                        {
                            return ArrayUtils.EqualsExcatly(Ys, other.Ys);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Makes a deep copy. Array.Copy treats the 2D array as count*dim elements in row-major
        /// order, so every row carries over, and the constructor validates the copied data again.
        /// </summary>
        public LinearInterpolation Copy()
        {
            int count = Xs.Length;
            int dim = Dim;
            double[] xs = new double[count];
            Array.Copy(Xs, xs, count);
            double[,] ys = new double[count, dim];
            Array.Copy(Ys, ys, count * dim);
            return new LinearInterpolation(xs, ys);
        }

        /// <summary>
        /// The buffer is sized for a tag of cok.Length+1 bytes, two 4-byte counts and 8 bytes per
        /// double. For example, 3 points with 2 columns need cok.Length+1+8+24+48 bytes.
        /// </summary>
        public static byte[] ToBytes(LinearInterpolation interpolator)
        {
            byte[] buffer = new byte[cok.Length + 1 + 4 + 4 + 8 * interpolator.NumDataPoints + interpolator.Dim * 8 * interpolator.NumDataPoints];

            int offset = 0;
            int tagEnd = ByteConverter.WriteSerializerTag(buffer, offset, cok, 1);

            offset = tagEnd;
            offset = ByteConverter.Write(buffer, offset, interpolator.NumDataPoints);
            offset = ByteConverter.Write(buffer, offset, interpolator.Dim);
            for (int i = 0; i < interpolator.NumDataPoints; i++)
            {
                offset = ByteConverter.Write(buffer, offset, interpolator.Xs[i]);
            }

            for (int i = 0; i < interpolator.NumDataPoints; i++)
            {
                for (int j = 0; j < interpolator.Dim; j++)
                {
                    offset = ByteConverter.Write(buffer, offset, interpolator.Ys[i, j]);
                }
            }

            return buffer;
        }

        /// <summary>
        /// Any version other than 1 throws. The return value is the offset just past the last byte
        /// read, so the caller can go on reading later data from the same buffer.
        /// </summary>
        public static int FromBytes(byte[] buffer, int offset, out LinearInterpolation interpolator)
        {
            offset = ByteConverter.ReadSerializerTag(buffer, offset, cok, out byte version);
            switch (version)
            {
                // ReSharper disable once RedundantCaseLabel
                case 1:
                    break;
                default:
                    throw new ArgumentException(string.Format("Unsupported {0} version {1}", "LinearInterpolation", version), nameof(buffer));
            }

            offset = ByteConverter.Read(buffer, offset, out int count);
            offset = ByteConverter.Read(buffer, offset, out int dim);
            double[] xs = new double[count];
            for (int j = 0; j < count; j++)
            {
                offset = ByteConverter.Read(buffer, offset, out xs[j]);
            }

            double[,] ys = new double[count, dim];
            for (int k = 0; k < count; k++)
            {
                for (int z = 0; z < dim; z++)
                {
                    offset = ByteConverter.Read(buffer, offset, out ys[k, z]);
                }
            }

            interpolator = new LinearInterpolation(xs, ys);
            return offset;
        }
    }
}
