/*
 * Writes GCVRow records one at a time to a newly created file as semicolon-separated text,
 * converting each row with ToGC2Row before it is appended. The constructor opens the file and sets
 * up a CSVStreamWriter over it, and Add passes rows to that writer. Close or Dispose releases the
 * writer and then closes the stream it was given, after which Add throws ObjectDisposedException.
 */
using System.IO;
using Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles;

namespace Brimeto.Rw.Cylenix.Core.FileFormats
{
    public class GC2Streamer : System.IDisposable
    {
        private CSVStreamWriter<GCVRow> _writer;
        private Stream _stream;
        public GC2Streamer(string Filename)
        {
            // File.Create creates the file or truncates an existing one, so any earlier content at
            // Filename is lost.
            _stream = System.IO.File.Create(Filename);
            _writer = new CSVStreamWriter<GCVRow>(_stream);
            _writer.LineSeparator = System.Environment.NewLine;
            _writer.CommentQualifier = '#';
            _writer.FieldSeparator = ';';
            _writer.TextQualifier = '"';
            _writer.Convert = (line) => line.ToGC2Row();
        }

        public void Add(GCVRow row)
        {
            // The writer field also serves as the open flag, because both Close and Dispose set it
            // to null.
            if (_writer == null)
                throw new System.ObjectDisposedException("GC2Streamer");
            _writer.Append(row);
        }
        public void Close()
        {
            if (_writer != null)
            {
                _writer.Dispose();
                _writer = null;
            }
            if (_stream != null)
            {
                _stream.Close();
                _stream = null;
            }
        }

        private bool disposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (_writer != null)
                    {
                        _writer.Dispose();
                        _writer = null;
                    }
                    if (_stream != null)
                    {
                        _stream.Close();
                        _stream = null;
                    }
                }
            }
            disposedValue = true;
        }

        // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in Dispose(bool disposing) weiter oben ein.
            Dispose(true);
        }
    }
}
