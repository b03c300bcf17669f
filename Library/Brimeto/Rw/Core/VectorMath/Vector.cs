/*
 * A vector of doubles whose dimension is fixed at construction, with indexer access and
 * elementwise add, subtract and scale that each return a new Vector. The array constructor and
 * ToArray both copy, so callers never share the backing array; only the indexer setter changes an
 * existing instance.
 */
using System;
using System.Linq;

namespace Brimeto.Rw.Core.VectorMath
{
    /// <summary>
    /// Vector of any dimension.
    /// </summary>
    public class Vector
    {
        private readonly double[] _values;

        /// <summary>
        /// Zero vector.
        /// </summary>
        public Vector(int dimension)
        {
            _values = new double[dimension];
        }

        public Vector(double[] values)
        {
            _values = (double[])values.Clone();
        }

        public int Dimension() => _values.Length;

        public double this[int index]
        {
            get => _values[index];
            set => _values[index] = value;
        }

        public double[] ToArray() => (double[])_values.Clone();

        public static Vector operator +(Vector a, Vector b) => Combine(a, b, 1);

        public static Vector operator -(Vector a, Vector b) => Combine(a, b, -1);

        public static Vector operator *(Vector v, double d) => new Vector(v._values.Select(x => x * d).ToArray());

        public static Vector operator *(double d, Vector v) => v * d;

        private static Vector Combine(Vector a, Vector b, double sign)
        {
            // Mismatched dimensions throw before any work is done, and the message gives b's
            // dimension first, then a's. A sign of -1 turns the sum into a subtraction.
            if (a.Dimension() != b.Dimension())
                throw new ArgumentException(string.Format("Vector dimension is {0}, should be {1}.", b.Dimension(), a.Dimension()));
            var result = new double[a.Dimension()];
            for (int i = 0; i < result.Length; i++)
                result[i] = a._values[i] + sign * b._values[i];
            return new Vector(result);
        }
    }
}
