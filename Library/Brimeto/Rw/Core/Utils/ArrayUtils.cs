using System;
using System.Collections.Generic;

namespace Brimeto.Rw.Core.Utils
{
    public static class ArrayUtils
    {
        /// <summary>
        /// Element-wise comparison with Equals, so NaN equals NaN and no tolerance applies.
        /// </summary>
        public static bool EqualsExcatly<T>(T[] a, T[] b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null || a.Length != b.Length) return false;
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < a.Length; i++)
            {
                if (!comparer.Equals(a[i], b[i])) return false;
            }
            return true;
        }

        public static bool EqualsExcatly(double[,] a, double[,] b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (a == null || b == null || a.GetLength(0) != b.GetLength(0) || a.GetLength(1) != b.GetLength(1)) return false;
            for (int i = 0; i < a.GetLength(0); i++)
            {
                for (int j = 0; j < a.GetLength(1); j++)
                {
                    if (!a[i, j].Equals(b[i, j])) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Index of the last element of the ascending array that is less than or equal to value,
        /// or -1 when value lies before the first element.
        /// </summary>
        public static int BinarySearchIndexBefore(double[] array, double value)
        {
            return BinarySearchIndexBefore(array, value, 0, array.Length);
        }

        /// <summary>
        /// Index of the last element in array[fromIndex..toIndex) (ascending) that is less than or
        /// equal to value, or fromIndex - 1 when value lies before array[fromIndex].
        /// </summary>
        public static int BinarySearchIndexBefore(double[] array, double value, int fromIndex, int toIndex)
        {
            int low = fromIndex, high = toIndex - 1;
            while (low <= high)
            {
                int mid = (low + high) >> 1;
                if (array[mid] <= value) low = mid + 1;
                else high = mid - 1;
            }
            return high;
        }

        /// <summary>
        /// Index of the first element of the ascending array that is greater than or equal to
        /// value, or array.Length when value lies after the last element.
        /// </summary>
        public static int BinarySearchIndexAfter(double[] array, double value)
        {
            int low = 0, high = array.Length - 1;
            while (low <= high)
            {
                int mid = (low + high) >> 1;
                if (array[mid] < value) low = mid + 1;
                else high = mid - 1;
            }
            return low;
        }

        /// <summary>
        /// True when the values never decrease from one element to the next.
        /// </summary>
        public static bool CheckOrder(double[] array)
        {
            for (int i = 1; i < array.Length; i++)
            {
                if (array[i] < array[i - 1]) return false;
            }
            return true;
        }

        /// <summary>
        /// One column: result[i, 0] = values[i].
        /// </summary>
        public static double[,] To2D(double[] values)
        {
            var result = new double[values.Length, 1];
            for (int i = 0; i < values.Length; i++)
            {
                result[i, 0] = values[i];
            }
            return result;
        }

        /// <summary>
        /// Row i is values[i]; all rows must have the same length.
        /// </summary>
        public static double[,] To2D(double[][] values)
        {
            int columns = values.Length == 0 ? 0 : values[0].Length;
            var result = new double[values.Length, columns];
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i].Length != columns)
                {
                    throw new ArgumentException("All rows must have the same length.", nameof(values));
                }
                for (int j = 0; j < columns; j++)
                {
                    result[i, j] = values[i][j];
                }
            }
            return result;
        }
    }
}
