/*
 * Holds a CSV file as a list. Load splits the whole file text into comment lines and rows, and
 * ReadRow parses one row at a time from a position the two methods share. The first row becomes
 * Headers when asked for; every other row becomes an item through ConvertLoading. Save writes the
 * comments, then the headers, then the items through ConvertSaving, each line ending with
 * LineSeparator. Load and Save both remember the file name for the parameterless Save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles
{
    /// <summary>
    /// A CSV file held as a list of items; ConvertLoading turns each loaded row into an item and
    /// ConvertSaving each item into a row. Comment lines start with CommentQualifier.
    /// </summary>
    public class CSVFile<T> : List<T>
    {
        public string LineSeparator { get; set; } = Environment.NewLine;
        public char FieldSeparator { get; set; } = ';';
        public char TextQualifier { get; set; } = '"';
        public char CommentQualifier { get; set; } = '#';

        public Func<CSVRow, T> ConvertLoading { get; set; }
        public Func<T, CSVRow> ConvertSaving { get; set; }

        public List<string> Headers { get; } = new List<string>();
        public List<string> Comments { get; } = new List<string>();
        public string FileName { get; set; } = string.Empty;

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Reads the file; with HasHeaders the first row that is no comment becomes Headers.
        /// </summary>
        public virtual void Load(string FileName, bool HasHeaders)
        {
            string text = File.ReadAllText(FileName);
            // Without headers the first row is already data; with them, headersRead turns true
            // after the first row that is no comment.
            bool headersRead = !HasHeaders;
            int pos = 0;
            while (pos < text.Length)
            {
                // A comment is recognised only at the start of a line; a qualifier in a quoted
                // field that spans lines is read by ReadRow as text. Comments, headers and items
                // are added to what the lists already hold.
                if (text[pos] == CommentQualifier)
                {
                    int end = text.IndexOf(LineSeparator, pos, StringComparison.Ordinal);
                    if (end < 0) end = text.Length;
                    Comments.Add(text.Substring(pos + 1, end - pos - 1));
                    // For a last line without separator end is text.Length, so pos passes the end
                    // and the loop stops.
                    pos = end + LineSeparator.Length;
                    continue;
                }
                CSVRow row = ReadRow(text, ref pos);
                if (!headersRead)
                {
                    Headers.AddRange(row);
                    headersRead = true;
                }
                else
                    Add(ConvertLoading(row));
            }
            // Set only after a successful read, so a Load that throws keeps the former name.
            this.FileName = FileName;
        }

        /// <summary>
        /// Reads from pos to the end of one row and leaves pos at the start of the next. A
        /// qualifier switches quoting on or off anywhere in a field, so ab"c;d"e gives abc;de. A
        /// doubled qualifier inside quotes gives one qualifier, so "x""y";z gives x"y and z.
        /// </summary>
        private CSVRow ReadRow(string text, ref int pos)
        {
            CSVRow row = new CSVRow();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            while (pos < text.Length)
            {
                char c = text[pos];
                if (quoted)
                {
                    if (c == TextQualifier && pos + 1 < text.Length && text[pos + 1] == TextQualifier)
                    {
                        field.Append(c);
                        pos++;
                    }
                    else if (c == TextQualifier)
                        quoted = false;
                    else
                        field.Append(c);
                }
                else if (string.CompareOrdinal(text, pos, LineSeparator, 0, LineSeparator.Length) == 0)
                {
                    // Only outside quotes does LineSeparator end the row; inside quotes its
                    // characters stay in the field.
                    pos += LineSeparator.Length;
                    break;
                }
                else if (c == TextQualifier)
                    quoted = true;
                else if (c == FieldSeparator)
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else
                    field.Append(c);
                pos++;
            }
            // The last field is always added, so an empty line gives one empty field and a;b;
            // gives three fields.
            row.Add(field.ToString());
            return row;
        }

        public virtual void Save()
        {
            // FileName is empty until Load or Save(string) has run.
            Save(FileName);
        }

        public virtual void Save(string FileName)
        {
            StringBuilder text = new StringBuilder();
            foreach (string comment in Comments)
                text.Append(CommentQualifier).Append(comment).Append(LineSeparator);
            if (Headers.Count > 0)
            {
                CSVRow header = new CSVRow();
                header.AddRange(Headers);
                text.Append(header.ToLine(FieldSeparator, TextQualifier)).Append(LineSeparator);
            }
            foreach (T item in this)
            {
                // Without ConvertSaving each item must itself be a CSVRow, or the cast throws.
                CSVRow row = ConvertSaving != null ? ConvertSaving(item) : (CSVRow)(object)item;
                text.Append(row.ToLine(FieldSeparator, TextQualifier)).Append(LineSeparator);
            }
            File.WriteAllText(FileName, text.ToString());
            this.FileName = FileName;
        }
    }
}
