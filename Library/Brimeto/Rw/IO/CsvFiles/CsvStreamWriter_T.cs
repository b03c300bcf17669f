/*
 * Turns items into separator-joined text lines on a StreamWriter: WriteCsvItem asks the subclass's
 * ToColumns for the fields, then WriteFields quotes each field that holds the field separator or
 * string delimiter, joins the fields and writes one line. WriteComment writes lines that start
 * with the comment qualifier. The separator, delimiter and qualifier are plain properties that can
 * be changed between writes, and each write uses their current values.
 */
using System.IO;
using System.Text;
using Brimeto.Rw.Core;

namespace Brimeto.Rw.IO.CsvFiles
{
    public abstract class CsvStreamWriter<T> : StreamWriter
    {
        #region Constants

        /// <summary>
        /// Default csv file extension
        /// </summary>
        public const string FileExtension = ".csv";
        /// <summary>
        /// Default csv file filter
        /// </summary>
        public const string FileFilter = "Comma Separated Files|*.csv";

        #endregion Constants

        #region Fields

        private char fieldSeparator;
        private char stringDelimiter;
        private string commentQualifier;

        #endregion Fields

        #region Abstract Methods

        /// <summary>
        /// Returns the fields of one item in column order; a null result makes WriteCsvItem write
        /// nothing, because WriteFields returns early on null.
        /// </summary>
        protected abstract string[] ToColumns(T item);

        #endregion Abstract Methods

        #region Constructors

        protected CsvStreamWriter(Stream stream)
            : base(stream)
        {
            FieldSeparator = ';';
            CommentQualifier = Constants.DefaultCommentQualifier;
            StringDelimiter = '"';
        }

        /// <summary>
        /// Each constructor sets ';' and '"' but picks its own comment qualifier constant, so the
        /// prefix WriteComment adds depends on which constructor built the writer.
        /// </summary>
        protected CsvStreamWriter(Stream stream, Encoding encoding)
            : base(stream, encoding)
        {
            FieldSeparator = ';';
            CommentQualifier = Constants.CurveCommentQualifier;
            StringDelimiter = '"';
        }

        /// <summary>
        /// The false argument opens the file for overwrite rather than append, so an existing file
        /// is truncated.
        /// </summary>
        protected CsvStreamWriter(string filename)
            : base(filename, false)
        {
            FieldSeparator = ';';
            CommentQualifier = Constants.MaterialListCommentQualifier;
            StringDelimiter = '"';
        }

        protected CsvStreamWriter(string filename, Encoding encoding)
            : base(filename, false, encoding)
        {
            FieldSeparator = ';';
            CommentQualifier = Constants.PinCommentQualifier;
            StringDelimiter = '"';
        }

        #endregion Constructors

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

        #endregion Public Properties
        #region Public Methods

        public void WriteComment(string comment)
        {
            if (CommentQualifier == null)
            {
                throw new System.InvalidOperationException("No comment qualifier specified");
            }

            // An empty or null comment still writes a line holding just the qualifier; text that
            // already begins with the qualifier is written as is, so it is not prefixed twice.
            if (string.IsNullOrEmpty(comment))
            {
                WriteLine(CommentQualifier);
            }
            else if (comment.StartsWith(CommentQualifier))
            {
                WriteLine(comment);
            }
            else
            {
                WriteLine(CommentQualifier + comment);
            }
        }

        public void WriteCsvItem(T item)
        {
            string[] columns = ToColumns(item);
            WriteFields(columns);
        }

        public void WriteFields(string[] fields)
        {
            // A null array writes no line at all, not even an empty one.
            if (fields == null)
            {
                return;
            }
            
            // Format each column to make sure it can be properly parsed back in
            string[] columns = QuoteColumns(fields);
            string outString = string.Join(FieldSeparator.ToString(), columns);
            WriteLine(outString);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Example with ';' and '"': a;b becomes "a;b", say "hi" becomes "say ""hi""", and plain
        /// text stays bare, which the reader's doubled-delimiter handling turns back into the
        /// original field.
        /// </summary>
        private string[] QuoteColumns(string[] original)
        {
            // Fields containing a separator or a string delimiter are quoted,
            // and string delimiters inside them are doubled
            char[] separators = new[] { StringDelimiter, FieldSeparator };

            string match = StringDelimiter.ToString();
            string replacement = new string(StringDelimiter, 2);
            string[] result = new string[original.Length];

            for (int i = 0; i < original.Length; i++)
            {
                string field = original[i];
                // Null fields become empty strings, so the join still keeps the column count.
                if (field == null)
                {
                    result[i] = string.Empty;
                    continue;
                }

                if (field.IndexOfAny(separators) == -1)
                {
                    // no strange characters, leave it alone
                    result[i] = field;
                    continue;
                }

                result[i] = StringDelimiter + field.Replace(match, replacement) + StringDelimiter;
            }

            return result;
        }
        #endregion
    }      
}
