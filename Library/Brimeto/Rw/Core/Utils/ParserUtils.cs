using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Brimeto.Rw.Core.Utils
{
    /// <summary>
    /// Utility class for simple parsing of different text-based file formats
    /// </summary>
    public static class ParserUtils
    {
        /// <summary>
        /// Guesses the CSV separators.
        /// </summary>
        /// <param name="lines">The lines.</param>
        /// <param name="columnSeparator">The column separator.</param>
        /// <param name="decimalSeparator">The decimal separator.</param>
        /// <exception cref="InvalidDataException">Thrown if the separators cannot be determined.</exception>
        public static void GuessCsvSeparators(IEnumerable<string> lines, out char columnSeparator, out char decimalSeparator)
        {
            const char semicSep = ';';
            const char commaSep = ',';
            const char dotSep = '.';

            int semicN = 0, commaN = 0, dotN = 0;
            // Only characters are counted, not their positions, so separators inside quoted fields
            // count too.
            foreach (var line in lines)
            {
                for (int i = 0; i < line.Length; i++)
                {
                    var c = line[i];
                    switch (c)
                    {
                        case commaSep:
                            commaN++;
                            break;
                        case dotSep:
                            dotN++;
                            break;
                        case semicSep:
                            semicN++;
                            break;
                    }
                }
            }

            // Fewer dots than both semicolons and commas is read as semicolon columns with comma
            // decimals, the usual European layout.
            if (dotN < semicN && dotN < commaN)
            {
                columnSeparator = semicSep;
                decimalSeparator = commaSep;
                return;
            }

            // Also accepts comma-only text with at least two commas, for example a single numeric
            // column written with a thousands separator or a plain comma list.
            if ((semicN < commaN && semicN < dotN) || (semicN == 0 && dotN == 0 && commaN >= 2)) // may be a file with just one column
            {
                columnSeparator = commaSep;
                decimalSeparator = dotSep;
                return;
            }

            // Commas rarer than both other characters means semicolon columns with dot decimals.
            if (commaN < semicN && commaN < dotN)
            {
                columnSeparator = semicSep;
            }
            else if (semicN >= 2 && commaN == 0 && dotN == 0)
            {
                columnSeparator = semicSep;
            }
            else
            {
                // Ties between the counts, for example empty input where all are zero, end here.
                throw new InvalidDataException(string.Format(
                    "Either a semicolon, a colon, or a dot must be used as the column separator! #({0}) = semicolons, #({1}) = commas, #(2) = dots", semicN,
                    commaN, dotN));
            }

            decimalSeparator = dotSep;
        }

        /// <summary>
        /// Guesses the CSV separators.
        /// </summary>
        /// <param name="lines">The lines.</param>
        /// <param name="columnSeparator">The column separator.</param>
        /// <param name="decimalSeparator">The decimal separator.</param>
        /// <param name="commentPrefixes">The comment prefixes.</param>
        /// <exception cref="InvalidDataException">Thrown if the separators cannot be determined.</exception>
        public static void GuessCsvSeparators(IEnumerable<string> lines, out char columnSeparator, out char decimalSeparator, params string[] commentPrefixes)
        {
            // Comment lines are filtered lazily, so their separators never affect the counts.
            GuessCsvSeparators(lines.Where(line => !IsCommentLine(line, commentPrefixes)), out columnSeparator, out decimalSeparator);
        }

        private static bool IsCommentLine(string line, string[] commentPrefixes)
        {
            foreach (var commentPrefix in commentPrefixes)
            {
                // Uses culture-sensitive StartsWith; an empty prefix matches every line, so all
                // lines would be skipped.
                if (line.StartsWith(commentPrefix))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
