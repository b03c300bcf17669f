using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Brimeto.Rw.Core.Utils
{
    /// <summary>
    /// Useful string extension methods.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Alignment possibilities.
        /// </summary>
        public enum Alignment
        {
            /// <summary>
            /// Unknown is the default value and makes Align throw NotSupportedException.
            /// </summary>
            Unknown = 0,

            /// <summary>
            /// Left alignment.
            /// </summary>
            Left,

            /// <summary>
            /// Right alignment.
            /// </summary>
            Right,

            /// <summary>
            /// Centre alignment.
            /// </summary>
            Center,
        }

        /// <summary>
        /// Aligns the string to the left.
        /// </summary>
        /// <param name="str">String to align.</param>
        /// <param name="size">Size to align the string to.</param>
        /// <returns></returns>
        public static string LeftAlign(this string str, int size)
        {
            return str.Align(size, Alignment.Left);
        }

        /// <summary>
        /// Aligns the string to the right.
        /// </summary>
        /// <param name="str">String to align.</param>
        /// <param name="size">Size to align the string to.</param>
        /// <returns></returns>
        public static string RightAlign(this string str, int size)
        {
            return str.Align(size, Alignment.Right);
        }

        /// <summary>
        /// Aligns the string to the centre.
        /// </summary>
        /// <param name="str">String to align.</param>
        /// <param name="size">Size to align the string to.</param>
        /// <returns></returns>
        public static string CenterAlign(this string str, int size)
        {
            return str.Align(size, Alignment.Center);
        }

        /// <summary>
        /// Aligns a string to a certain size.
        /// </summary>
        /// <param name="str">String to align.</param>
        /// <param name="size">Size to align the string to.</param>
        /// <param name="align">Side or centre alignment.</param>
        /// <returns></returns>
        public static string Align(this string str, int size, Alignment align)
        {
            const int maxSize = 10000;
            // The size is capped at 10000 characters; a negative or larger size throws before a
            // null string is checked.
            if (size < 0 || size > maxSize)
            {
                throw new ArgumentOutOfRangeException("size", "The size must be between 0 and " + maxSize + ", found " + size);
            }

            if (str == null)
            {
                return new string(' ', size);
            }

            var n = str.Length;
            if (n > size)
            {
                // Longer strings are cut to the size, keeping the start, whatever the alignment.
                return str.Substring(0, size);
            }

            switch (align)
            {
                case Alignment.Left:
                    return str.PadRight(size);

                case Alignment.Right:
                    return str.PadLeft(size);

                case Alignment.Center:
                    // Odd leftover space goes to the right, e.g. "ab" at size 5 pads to " ab  ".
                    var diff = (size - n) / 2;
                    return str.PadLeft(diff + n).PadRight(size);

                default:
                    throw new NotSupportedException("Unknown alignment: " + align.ToString());
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance contains the specified substring.
        /// </summary>
        /// <param name="source">The source string.</param>
        /// <param name="value">The substring.</param>
        /// <param name="comparisonType">Indicates how to compare.</param>
        /// <returns><c>true</c> if found, otherwise <c>false</c>.</returns>
        public static bool Contains(this string source, string value, StringComparison comparisonType)
        {
            if (source == null || value == null)
            {
                return false;
            }

            return source.IndexOf(value, comparisonType) >= 0;
        }

        /// <summary>
        /// Replaces the last occurrence of a string in this instance.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="oldValue">Old string to be replaced by new string.</param>
        /// <param name="newValue">New string.</param>
        /// <param name="comparisonType">Type of comparison.</param>
        /// <returns>The string with the last occurrence of the string replaced.</returns>
        public static string ReplaceLastOccurrence(this string str, string oldValue, string newValue, StringComparison comparisonType)
        {
            if (str == null)
            {
                return null;
            }

            if (oldValue == null)
            {
                return str;
            }

            int i = str.LastIndexOf(oldValue, comparisonType);
            if (i == -1)
            {
                return str;
            }

            string newString = newValue ?? string.Empty;
            return str.Remove(i, oldValue.Length).Insert(i, newString);
        }

        /// <summary>
        /// Splits the string into several strings, skipping empty entries.
        /// </summary>
        /// <param name="str">The string.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>The list of substrings.</returns>
        public static List<string> SplitAndSkipEmpty(this string str, char separator)
        {
            // A null string throws even though the list is already allocated.
            var list = new List<string>(4);
            if (str == null)
            {
                throw new ArgumentNullException();
            }

            int start = 0;
            int l = str.Length;
            for (int i = 0; i < l; i++)
            {
                if (str[i] == separator)
                {
                    var length = i - start;
                    // Empty pieces from adjacent, leading or trailing separators are dropped, e.g.
                    // ",a,,b," gives "a" and "b".
                    if (length > 0)
                    {
                        list.Add(str.Substring(start, length));
                    }

                    start = i + 1;
                }
            }

            if (start != l)
            {
                list.Add(str.Substring(start, l - start));
            }

            return list;
        }

        /// <summary>
        /// Increments a string.
        /// </summary>
        /// <param name="str">The string to increment.</param>
        /// <returns></returns>
        public static string Increment(this string str)
        {
            return str.Increment(1);
        }

        /// <summary>
        /// Increments a string.
        /// </summary>
        /// <param name="str">The string to increment.</param>
        /// <param name="increment">The increment.</param>
        /// <returns></returns>
        public static string Increment(this string str, int increment)
        {
            if (increment == 0)
            {
                return str;
            }

            try
            {
                // A trailing number is preferred; the lazy label keeps all trailing digits in Int,
                // so "A09" becomes "A10", keeping at least the original digit count.
                var match1 = Regex.Match(str, @"^(?<Label>.*?)(?<Int>\d+)$");
                if (match1.Success)
                {
                    var label = match1.Groups["Label"].Value;
                    var numberStr = match1.Groups["Int"].Value;
                    // long.Parse can overflow on very long digit runs; that and a null str land in
                    // the catch, which just appends the increment.
                    var nextValue = long.Parse(numberStr) + increment;
                    // A negative result wraps by a power of ten that is three orders above the
                    // decrement, e.g. "A0" with -1 gives -1 + 1000 = "A999".
                    if (nextValue < 0 && increment < 0)
                    {
                        nextValue += (long)Math.Pow(10, Math.Floor(Math.Log10(-increment)) + 3);
                    }

                    // The width of the D format keeps leading zeros; a shorter value is padded
                    // back to the original width.
                    return string.Format(CultureInfo.InvariantCulture, "{0}{1:D" + numberStr.Length + "}", label, nextValue);
                }
                else
                {
                    // Tried only when the string does not end in digits, so it catches a leading
                    // number, e.g. "3rd" becomes "4rd".
                    var match2 = Regex.Match(str, @"^(?<Int>\d+)(?<Label>.*)$");

                    if (match2.Success)
                    {
                        var numberStr = match2.Groups["Int"].Value;
                        var label = match2.Groups["Label"].Value;
                        var nextValue = long.Parse(numberStr) + increment;
                        if (nextValue < 0 && increment < 0)
                        {
                            nextValue += (long)Math.Pow(10, Math.Floor(Math.Log10(-increment)) + 3);
                        }

                        return string.Format(CultureInfo.InvariantCulture, "{0:D" + numberStr.Length + "}{1}", nextValue, label);
                    }
                    else
                    {
                        if (increment < 0)
                        {
                            // Without any digits the same wrap applies to the appended number,
                            // e.g. "Row" with -1 gives "Row999".
                            return string.Format(CultureInfo.InvariantCulture, "{0}{1}", str, (long)Math.Pow(10, Math.Floor(Math.Log10(-increment)) + 3) + increment);
                        }
                        else
                        {
                            return string.Format(CultureInfo.InvariantCulture, "{0}{1}", str, increment);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}{1}", str, increment);
            }
        }
    }
}
