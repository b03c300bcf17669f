/*
 * Reads overhead-line records one at a time from a stream. Each record is a 4-byte length prefix,
 * then a payload holding a B-spline, an "<<IOSTF>>" marker, a point count with its points, and an
 * optional "<<REF>>" section carrying a UTF-8 reference track name. When the stream is a
 * FileStream, the file name without extension becomes the line number and the parent folder name
 * becomes the track name. The line number is stamped on every line read. Dispose closes the
 * stream, so the reader owns even a stream passed in.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Text;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Track.Lines;

namespace Brimeto.Rw.IO.Track.Lines
{
  public class OverheadLineFileReader : IDisposable
  {
    private readonly Stream stream;
    private readonly string lineNumber;
    private readonly string trackName;

    public OverheadLineFileReader(string filename) : this(File.OpenRead(filename))
    {
      var fileInfo = new FileInfo(filename);
      lineNumber = Path.GetFileNameWithoutExtension(fileInfo.Name);
      trackName = fileInfo.Directory?.Name;
    }

    public OverheadLineFileReader(Stream stream)
    {
      this.stream = stream;
      if (!(stream is FileStream fileStream)) return;
      var fileInfo = new FileInfo(fileStream.Name);
      lineNumber = Path.GetFileNameWithoutExtension(fileInfo.Name);
      trackName = fileInfo.Directory?.Name;
    }

    /// <summary>
    /// Throws when the reader was built on a stream that is not a FileStream, because then no name
    /// was taken.
    /// </summary>
    public string LineNumber => lineNumber ?? throw new InvalidOperationException("Not set.");

    public string TrackName => trackName ?? throw new InvalidOperationException("Not set.");

    public OverheadLine ReadOverheadLine()
    {
      var arrayCountBytes = new byte[4];
      if (stream.Read(arrayCountBytes, 0, 4) != 4) throw new InvalidDataException();

      var lineByteCount = BitConverter.ToInt32(arrayCountBytes, 0);
      // A negative prefix throws before the buffer is allocated, as does, on a seekable stream,
      // one larger than the bytes left; a short read also throws.
      if (lineByteCount < 0 || (stream.CanSeek && lineByteCount > stream.Length - stream.Position))
        throw new InvalidDataException();
      var linebytes = new byte[lineByteCount];

      if (stream.Read(linebytes, 0, lineByteCount) != lineByteCount) throw new InvalidDataException();

      var extraBytes = 0;
      BSpline line;

      // FromBytes returns how many bytes the spline used, and that count becomes the offset for
      // everything parsed after it.
      extraBytes = BSpline.FromBytes(linebytes, 0, out line);

      var iostfBytes = new byte[Encoding.ASCII.GetBytes("<<IOSTF>>").Length];
      Array.Copy(linebytes, extraBytes, iostfBytes, 0, iostfBytes.Length);

      if (Encoding.ASCII.GetString(iostfBytes) != "<<IOSTF>>")
        throw new SerializationException();

      extraBytes += iostfBytes.Length;

      var pointCountBytes = new byte[4];
      Array.Copy(linebytes, extraBytes, pointCountBytes, 0, 4);
      extraBytes += 4;

      var points = new System.Collections.Generic.List<OverheadLinePoint>();
      for (int i = 0; i < BitConverter.ToInt32(pointCountBytes, 0); i++)
      {
        points.Add(OverheadLinePoint.FromBytes(linebytes, ref extraBytes));
      }

      var rv = new OverheadLine(line, points, "") { LineNumber = lineNumber };

      // A payload may end after the points: with at most one byte left, as at offset 99 in a
      // 100-byte payload, the line is returned without a reference name.
      if (linebytes.Length <= extraBytes + 1)
        return rv;

      var refBytes = new byte[Encoding.ASCII.GetBytes("<<REF>>").Length];
      Array.Copy(linebytes, extraBytes, refBytes, 0, refBytes.Length);
      extraBytes += refBytes.Length;

      if (Encoding.ASCII.GetString(refBytes) != "<<REF>>")
        return rv;

      var referenceByteCount = new byte[4];
      Array.Copy(linebytes, extraBytes, referenceByteCount, 0, 4);
      extraBytes += 4;

      var referenceByteLength = BitConverter.ToInt32(referenceByteCount, 0);
      if (referenceByteLength < 0 || referenceByteLength > linebytes.Length - extraBytes)
        throw new InvalidDataException();
      var stringData = new byte[referenceByteLength];
      Array.Copy(linebytes, extraBytes, stringData, 0, referenceByteLength);

      rv.ReferenceTrackName = Encoding.UTF8.GetString(stringData);

      return rv;
    }

    public void Dispose()
    {
      stream.Close();
    }
  }
}
