/*
 * Piecewise-constant interpolation over the base class's Xs and Ys table. Evaluate returns a fresh
 * copy of the Ys row at an exact x match; otherwise it returns the row of the next or previous x,
 * depending on SnapToNext, clamped to the table ends. Equals compares dimension, point count,
 * values and the flag, and Copy builds an instance from new arrays. ToBytes and FromBytes share
 * one tagged, versioned layout: flag, point count, dimension, all xs, then Ys row by row.
 */
using System;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Utils;

namespace Brimeto.Rw.Core.Interpolation.Functions
{
    public sealed class StepFunctionInterpolation : InterpolationBase, IEquatable<StepFunctionInterpolation>
    {
        /// <summary>
        /// Tag text and format version; a layout change needs a new version case in FromBytes.
        /// </summary>
        private const string SerializerName = "StepFunctionInterpolation";
        private const byte SerializerVersion = 1;

        public StepFunctionInterpolation(double[] xs, double[,] ys, bool snapToNext)
            : base(xs, ys)
        {
            this.SnapToNext = snapToNext;
        }

        private bool snapToNext;

        /// <summary>
        /// If your x value is not within the list of allocated x values,
        /// should the function snap to the next available element in case of forward evaluation.
        /// In case of backward evaluation, the function will snap to the previous available element.
        /// </summary>
        public bool SnapToNext
        {
            get { return this.snapToNext; }
            set { this.snapToNext = value; }
        }

        public override double[] Evaluate(double x)
        {
            // BinarySearch needs Xs sorted ascending; a miss returns the bitwise complement of the
            // index of the first larger element.
            int i = Array.BinarySearch(this.Xs, x);
            if (i < 0)
            {
                // With Xs {0, 10, 20}, x = 15 gives -3, so left is 2 (x 20), or 1 (x 10) without
                // SnapToNext. x = 25 gives 3, clamped to 2, and x = -5 without SnapToNext gives
                // -1, clamped to 0.
                int left = (-i) - 1;

                if (!SnapToNext) { left--; }

                if (left < 0)
                {
                    // uncovered point from the left
                    left = 0;
                }
                else if (left >= this.Xs.Length)
                {
                    // uncovered point from the right
                    left = this.Xs.Length - 1;
                }

                // A new array is returned, so callers cannot change the table through it.
                double[] data = new double[this.Dim];
                for (int k = 0; k < this.Dim; k++)
                {
                    data[k] = this.Ys[left, k];
                }
                return data;
            }
            else
            {
                double[] data = new double[this.Dim];
                for (int j = 0; j < this.Dim; j++)
                {
                    data[j] = this.Ys[i, j];
                }
                return data;
            }
        }

        public bool Equals(StepFunctionInterpolation other)
        {
            if (other is null)
                return false;

            if (this.Dim != other.Dim)
                return false;

            if (this.NumDataPoints != other.NumDataPoints)
                return false;

            if (!ArrayUtils.EqualsExcatly(this.Xs, other.Xs))
                return false;

            if (!ArrayUtils.EqualsExcatly(this.Ys, other.Ys))
                return false;

            return this.SnapToNext == other.SnapToNext;
        }

        public StepFunctionInterpolation Copy()
        {
            // Array.Copy treats the two-dimensional Ys as one row-major sequence, so copying n × d
            // elements into an array of the same shape copies every row.
            int n = this.Xs.Length;
            int d = this.Dim;
            var xs = new double[n];
            Array.Copy(this.Xs, xs, n);
            var ys = new double[n, d];
            Array.Copy(this.Ys, ys, n * d);
            return new StepFunctionInterpolation(xs, ys, this.SnapToNext);
        }

        private static readonly byte[] tag = ByteConverter.ConvertSerializerTag(SerializerName);

        public static byte[] ToBytes(StepFunctionInterpolation interpolator)
        {
            if (interpolator is null) throw new ArgumentNullException("interpolator");
            // Reserves room for the tag, one byte each for version and flag, four each for count
            // and dimension, and eight per x and per y value; e.g. 3 points of dimension 2 need
            // the tag plus 82 bytes.
            byte[] buffer = new byte[tag.Length + 1 + 1 + 4 + 4 + 8 * interpolator.NumDataPoints + interpolator.Dim * 8 * interpolator.NumDataPoints];
            int offset = 0;
            offset = ByteConverter.WriteSerializerTag(buffer, offset, tag, SerializerVersion);
            offset = ByteConverter.Write(buffer, offset, interpolator.SnapToNext);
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
        /// Reads one instance starting at offset and returns the offset just past it, so reads can
        /// be chained through a larger buffer; an unknown version throws ArgumentException.
        /// </summary>
        public static int FromBytes(byte[] buffer, int offset, out StepFunctionInterpolation interpolator)
        {
            offset = ByteConverter.ReadSerializerTag(buffer, offset, tag, out byte versionTag);
            switch (versionTag)
            {
                case SerializerVersion:
                    offset = ByteConverter.Read(buffer, offset, out bool snapToNext);
                    offset = ByteConverter.Read(buffer, offset, out int numElements);
                    offset = ByteConverter.Read(buffer, offset, out int numDim);

                    var xs = new double[numElements];
                    for (int i = 0; i < numElements; i++)
                    {
                        offset = ByteConverter.Read(buffer, offset, out xs[i]);
                    }

                    var ys = new double[numElements, numDim];
                    for (int i = 0; i < numElements; i++)
                    {
                        for (int j = 0; j < numDim; j++)
                        {
                            offset = ByteConverter.Read(buffer, offset, out ys[i, j]);
                        }
                    }
                    interpolator = new StepFunctionInterpolation(xs, ys, snapToNext);
                    return offset;

                default:
                    // The format puts the serializer name in {0} and the unknown version in {1}.
                    throw new ArgumentException(string.Format("Unknown tag {1} to deserialize {0} from.", SerializerName, versionTag), nameof(buffer));
            }
        }
    }
}
