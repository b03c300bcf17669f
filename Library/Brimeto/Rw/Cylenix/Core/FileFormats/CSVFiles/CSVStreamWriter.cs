using System;
using System.IO;

namespace Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles
{
    /// <summary>
    /// Writes items to a stream as CSV lines as they are appended; Convert turns an item into a row.
    /// Disposing flushes the writer and leaves the stream open.
    /// </summary>
    public class CSVStreamWriter<T> : IDisposable
    {
        private readonly StreamWriter _writer;

        public string LineSeparator { get; set; } = Environment.NewLine;
        public char FieldSeparator { get; set; } = ';';
        public char TextQualifier { get; set; } = '"';
        public char CommentQualifier { get; set; } = '#';
        public Func<T, CSVRow> Convert { get; set; }

        public CSVStreamWriter(Stream stream)
        {
            _writer = new StreamWriter(stream, new System.Text.UTF8Encoding(false), 1024, true);
        }

        public void Append(T item)
        {
            _writer.Write(Convert(item).ToLine(FieldSeparator, TextQualifier));
            _writer.Write(LineSeparator);
        }

        public void Dispose()
        {
            _writer.Dispose();
        }
    }
}
