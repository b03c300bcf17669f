using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Utils;

namespace Brimeto.Rw.IO.CsvFiles
{
    /// <summary>
    /// Describes the csv column separator and decimal separator
    /// </summary>
    public struct CsvSeparators
    {
        public readonly char FieldSeparator;
        public readonly char DecimalSeparator;

        public CsvSeparators(char fieldSeparator, char decimalSeparator)
        {
            FieldSeparator = fieldSeparator;
            DecimalSeparator = decimalSeparator;
        }
    }

    /// <summary>
    /// Base class for comma/semicolon separated sheets
    /// </summary>
    public abstract class CsvStreamReader<T> : StreamReader
    {
        #region Fields

        private NumberFormatInfo numberFormat;
        private char fieldSeparator;
        private char stringDelimiter;
        private string commentQualifier;

        #endregion Fields

        /// <summary>
        /// must return the object that was parsed or null in case of skip
        /// </summary>
        protected abstract T ParseFields(IList<string> fields);

        #region Constructors

        protected CsvStreamReader(Stream stream)
            : base(stream)
        {
            // The stream constructor uses the default comment qualifier, while the filename
            // constructor below uses the curve qualifier.
            FieldSeparator = ';';
            StringDelimiter = '"';
            CommentQualifier = Constants.DefaultCommentQualifier;
        }

        protected CsvStreamReader(string filename)
            : base(filename)
        {
            FieldSeparator = ';';
            StringDelimiter = '"';
            CommentQualifier = Constants.CurveCommentQualifier;
        }

        #endregion Constructors

        #region Virtual Methods

        protected virtual void ParseComment(string comment)
        {
        }

        #endregion Virtual Methods

        #region Public Properties

        public char FieldSeparator
        {
            get { return fieldSeparator; }
            set { fieldSeparator = value; }
        }

        public char StringDelimiter
        {
            get { return stringDelimiter; }
            set { stringDelimiter = value; }
        }

        public string CommentQualifier
        {
            get { return commentQualifier; }
            set { commentQualifier = value; }
        }

        /// <summary>
        /// With no format set, parsing follows the current thread culture, so results can differ
        /// from machine to machine.
        /// </summary>
        public NumberFormatInfo NumberFormatInfo
        {
            get { return numberFormat ?? NumberFormatInfo.CurrentInfo; }
            set { numberFormat = value; }
        }

        #endregion Public Properties

        #region Public Methods


        /// <summary>
        /// Tries to determine the correct field separator and number format by
        /// reading the first lines of CSV data, then
        /// finding the number format whose group/decimal separators are used.
        /// </summary>
        public void GuessFieldSeparatorAndNumberFormat()
        {
            // Need a seekable stream (probably a FileStream) to guess
            if (!BaseStream.CanSeek)
            {
                throw new InvalidOperationException("Stream must be seekable to guess CSV field properties");
            }

            // Make a list of the first several Sample strings
            var lines = new List<string>(5);
            {
                string line;
                // Sampling stops at the first empty line, at end of stream, or after five
                // non-comment lines. Comment lines do not count towards the five.
                while ((line = ReadLine()) != null
                    && lines.Count < 5
                    && !string.IsNullOrEmpty(line))
                {
                    // skip comment lines
                    if (CommentQualifier != null && line.StartsWith(CommentQualifier))
                    {
                        continue;
                    }

                    lines.Add(line);
                }
            }

            // Return to the beginning
            ResetStreamToBeginning();

            // get the separators
            char fieldSeparator, decimalSeparator;
            ParserUtils.GuessCsvSeparators(lines, out fieldSeparator, out decimalSeparator);

            // save the field separator
            FieldSeparator = fieldSeparator;

            // create a number format info
            NumberFormatInfo = new NumberFormatInfo
            {
                NumberDecimalSeparator = decimalSeparator.ToString(),
                PercentDecimalSeparator = decimalSeparator.ToString(),
                CurrencyDecimalSeparator = decimalSeparator.ToString(),
                NumberGroupSeparator = string.Empty,
                PercentGroupSeparator = string.Empty,
                CurrencyGroupSeparator = string.Empty
            };
        }

        /// <summary>
        /// Reset the underlying Stream and this StreamReader to the beginning
        /// </summary>
        public void ResetStreamToBeginning()
        {
            // Need to be a seekable stream
            if (!BaseStream.CanSeek)
            {
                throw new InvalidOperationException("Stream must be seekable to reset stream position");
            }

            // Discard the StreamReader's buffered data
            DiscardBufferedData();

            // Get the encoding's preamble, if any
            byte[] preamble = CurrentEncoding.GetPreamble();
            int length = preamble.Length;
            var actual = new byte[length];

            // Seek to the beginning, read off that many bytes
            BaseStream.Seek(0, SeekOrigin.Begin);
            // The encoding's byte order mark is skipped if present, so it does not end up as text
            // in the first field.
            BaseStream.ReadFully(actual, 0, length);

            // If they weren't the same, seek back to the beginning, otherwise leave at the end of the preamble.
            if (!actual.SequenceEqual(preamble))
            {
                BaseStream.Seek(0, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Enumerates the objects parsed from the csv file, ignores comments and skipped rows
        /// </summary>
        public IEnumerable<T> ReadCsvItems()
        {
            string line;
            while ((line = ReadLine()) != null)
            {
                // Lines are trimmed before the comment check, so an indented comment is still
                // recognised. Whitespace just inside the first and last fields is lost.
                line = line.Trim();
                
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }
                    
                // check for comments
                if (CommentQualifier != null && line.StartsWith(CommentQualifier))
                {
                    string comment = line.Substring(CommentQualifier.Length);
                    ParseComment(comment);
                    continue;
                }

                // extract the fields
                IList<string> fields = SplitFields(line);

                // get the item out of this csv row
                T item;
                try
                {
                    item = ParseFields(fields);
                }
                catch (Exception ex)
                {
                    // wrap the exception
                    string line1 = string.Join(FieldSeparator.ToString(), fields.ToArray());
                    var ex2 = new InvalidDataException("Invalid CSV line: \"" + line1 + "\".", ex);
                    // Source holds the file name when reading from a file, and otherwise the line
                    // text.
                    ex2.Source = BaseStream is FileStream ? ((FileStream)BaseStream).Name : line1;
                    throw ex2;
                }

                // ignore skipped rows
                if (Equals(item, default(T)))
                {
                    continue;
                }

                // give it back
                yield return item;
            }
        }

        #endregion Public Methods


        #region Private Methods

        // parses one CSV line into fields taking into account Field Separators inside strings and double string delimiters inside strings
        internal IList<string> SplitFields(string line)
        {
            var fields = new List<string>();

            ParseState parseState = ParseState.Start;
            var currentField = new StringBuilder();

            // iterate over each character in the string
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];

                switch (parseState)
                {
                    case ParseState.Start:
                    {
                        // did we just find an empty field?
                        if (c == FieldSeparator)
                        {
                            fields.Add(string.Empty);
                            break;
                        }

                        // a string delimiter opens a quoted field
                        if (c == StringDelimiter)
                        {
                            parseState = ParseState.InQuoted;
                            break;
                        }

                        // just part of a regular field
                        parseState = ParseState.InUnquoted;
                        currentField.Append(c);
                        break;
                    }
                    case ParseState.InUnquoted:
                    {
                        if (c == FieldSeparator)
                        {
                            // reached end of the field
                            fields.Add(currentField.ToString());

                            // start the next field
                            currentField = new StringBuilder();
                            parseState = ParseState.Start;
                            break;
                        }

                        currentField.Append(c);
                        break;
                    }
                    case ParseState.InQuoted:
                    {
                        if (c == StringDelimiter)
                        {
                            parseState = ParseState.AfterQuote;
                            break;
                        }

                        currentField.Append(c);
                        break;
                    }
                    case ParseState.AfterQuote:
                    {
                        if (c == FieldSeparator)
                        {
                            // reached end of the field
                            fields.Add(currentField.ToString());

                            // start the next field
                            currentField = new StringBuilder();
                            parseState = ParseState.Start;
                        }
                        else if (c == StringDelimiter)
                        {
                            // a doubled string delimiter stands for one delimiter inside the quoted field
                            currentField.Append(c);
                            parseState = ParseState.InQuoted;
                        }
                        else
                        {
                            currentField.Append(c);
                            parseState = ParseState.InUnquoted;
                        }

                        break;
                    }
                    default:
                        break;
                }
            }

            // The last field has no separator after it and is added here. An unterminated quote
            // keeps its text so far.
            fields.Add(currentField.ToString());

            return fields;
        }

        // this state machine enables reading from strings with escaped and unescaped delimiters, etc
        private enum ParseState
        {
            Start,
            InUnquoted,
            InQuoted,
            AfterQuote
        }

        #endregion Private Methods
    }
}
