/*
 * Serializes an overhead line in the layout the matching reader expects: B-spline bytes, the
 * "<<IOSTF>>" marker, the point count and points, then a "<<REF>>" section with the UTF-8
 * reference name. All of it is buffered and prefixed with its length. Dispose closes the stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Track.Lines;

namespace Brimeto.Rw.IO.Track.Lines
{
  public class OverheadLineFileWriter : IDisposable
  {
    private readonly Stream stream;

    public OverheadLineFileWriter(string filename) : this(File.Create(filename))
    {
    }

    internal OverheadLineFileWriter(Stream stream)
    {
      this.stream = stream;
    }

    public void WriteOverheadLine(OverheadLine line)
    {
      var bytes = new List<byte>();

      var lineBytes = BSpline.ToBytes(line.Line);
      bytes.AddRange(lineBytes);
      bytes.AddRange(Encoding.ASCII.GetBytes("<<IOSTF>>"));
      bytes.AddRange(BitConverter.GetBytes(line.Points.Count));
      foreach (var point in line.Points)
      {
        bytes.AddRange(OverheadLinePoint.ToBytes(point));
      }

      var refOpen = Encoding.ASCII.GetBytes("<<REF>>");
      // The reference section is always written, so the reader's optional branch finds it.
      bytes.AddRange(refOpen);
      var refBytes = Encoding.UTF8.GetBytes(line.ReferenceTrackName);
      bytes.AddRange(BitConverter.GetBytes(refBytes.Length));
      bytes.AddRange(refBytes);

      // The prefix counts only the payload, not itself: a 120-byte payload is written as 124
      // bytes.
      bytes.InsertRange(0, BitConverter.GetBytes(bytes.Count));

      stream.Write(bytes.ToArray(), 0, bytes.Count);
    }

    public void Dispose()
    {
      stream.Close();
    }
  }
}
