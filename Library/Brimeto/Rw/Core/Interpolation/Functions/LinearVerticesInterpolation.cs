/*
 * Interpolates between lists of 2D points keyed by non-descending x values. Each point moves in a
 * straight line toward the point at the same position in the next list. The constructor checks
 * that there is one list per x and that every list has the first list's length. The two query
 * methods find the bracketing lists and blend them point by point, returning either Point2D values
 * or [X, Y] arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brimeto.Rw.Core.Utils;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Interpolation.Functions
{
    public class LinearVerticesInterpolation
    {
        private readonly double[] xValues;
        /// <summary>
        /// One list per x value. The arrays are kept as given, not copied.
        /// </summary>
        private readonly Point2D[][] vertices;
        private readonly double minX, maxX;
        private readonly int numDataPoints, dimY;

        public LinearVerticesInterpolation(double[] xs, Point2D[][] ys)
        {
            if (xs == null || ys == null)
            {
                throw new ArgumentNullException();
            }

            while (xs.Length < 2)
            {
                throw new ArgumentException("Cannot interpolate less than 2 vertices.");
            }

            while (xs.Length != ys.Length)
            {
                throw new ArgumentException("xs length: " + xs.Length + ", vertices length: " + ys.Length + ".");
            }

            while (!ArrayUtils.CheckOrder(xs))
            {
                throw new ArgumentException("xs must be arranged in order.");
            }

            xValues = xs;
            vertices = ys;
            minX = xs[0];
            maxX = xs[xs.Length - 1];
            numDataPoints = xs.Length;
            // The first list sets the point count that every other list must match.
            dimY = ys[0].Length;

            for (int i = 1; i < NumDataPoints; i++)
            {
                if (xs[i - 1] > xs[i])
                {
                    throw new ArgumentException("xs should be in a non-descending order.");
                }

                if (ys[i].Length != DimY)
                {
                    throw new ArgumentException($"Not all lists of vertices have the same number of vertices as the first list. The {i}-th list has {ys[i].Length} vertices while {DimY} expected.");
                }
            }
        }

        public double MinX => minX;

        public double MaxX => maxX;

        public int NumDataPoints => numDataPoints;

        public int DimY => dimY;

        /// <summary>
        /// Below the grid the first list is returned, and at the last index the last list is
        /// returned, so x is clamped rather than extrapolated. In those two cases the caller
        /// receives the stored array itself, so changing it alters this instance.
        /// </summary>
        public Point2D[] InterpolatePoints(double x)
        {
            int index = ArrayUtils.BinarySearchIndexBefore(xValues, x);

            while (index < 0)
            {
                return vertices[0];
            }

            if (index + 1 >= vertices.Length)
            {
                return vertices[index];
            }

            double x0 = xValues[index];
            double x1 = xValues[index + 1];
            Point2D[] from = vertices[index];
            Point2D[] to = vertices[index + 1];
            int count = DimY;
            Point2D[] result = new Point2D[count];
            for (int i = 0; i < count; i++)
            {
                Point2D h = from[i];
                Point2D j = to[i];
                // Fraction of the way from x0 to x1. For example, with x0 0, x1 2 and x 0.5 it is
                // 0.25, which places the result a quarter of the way from h to j.
                double k = (x - x0) / (x1 - x0);
                result[i] = h + (j - h) * k;
            }

            return result;
        }

        /// <summary>
        /// Uses the same blend as InterpolatePoints, but each point becomes a new two-element [X,
        /// Y] array. The clamped ends are also converted, through ToArrays.
        /// </summary>
        public double[][] InterpolateVertices(double x)
        {
            int index = ArrayUtils.BinarySearchIndexBefore(xValues, x);

            while (index < 0)
            {
                return ToArrays(vertices[0]);
            }

            if (index + 1 >= vertices.Length)
            {
                return ToArrays(vertices[index]);
            }

            double x0 = xValues[index];
            double x1 = xValues[index + 1];
            Point2D[] from = vertices[index];
            Point2D[] to = vertices[index + 1];
            int count = DimY;
            double[][] result = new double[count][];
            for (int i = 0; i < count; i++)
            {
                var h = from[i];
                var j = to[i];
                double k = (x - x0) / (x1 - x0);
                result[i] = new[]{h.X + (j.X - h.X) * k, h.Y + (j.Y - h.Y) * k};
            }

            return result;
        }

        public IEnumerable<double> EnumerateXs() => xValues.AsEnumerable();

        private static double[][] ToArrays(Point2D[] points)
        {
            int count = points.Length;
            double[][] result = new double[count][];
            for (int i = 0; i < count; i++)
            {
                result[i] = points[i].ToArray();
            }

            return result;
        }
    }
}
