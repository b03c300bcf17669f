/*
 * Writes and reads shape-tracing lines as length-prefixed binary records. Each record holds a
 * "<<STL>>" marker, a point count, the points, then two marked strings: the reference track name
 * under "<<REF>>" and the feature code under "<<FC>>". Write buffers the record and emits it in
 * one call. Read loads the whole payload first and walks it with one offset, which the string
 * helper advances. Both strings must be present and in this order when reading, otherwise a
 * SerializationException is thrown.
 */
using Brimeto.Rw.Core.Track.Lines;
using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.IO.Track.Lines
{
  public static class ShapeTracingLineIo
  {
    public static void Write(Stream stream, ShapeTracingLine line)
    {
      if (stream == null)
        throw new ArgumentNullException(nameof(stream));

      if (line == null)
        throw new ArgumentNullException(nameof(line));

      var bytes = new List<byte>();
      var open = Encoding.ASCII.GetBytes("<<STL>>");
      bytes.AddRange(open);
      bytes.AddRange(BitConverter.GetBytes(line.Coordinates.Length));
      foreach (var point in line.Coordinates)
        bytes.AddRange(point.ToBytes());

      writeStringProperty(bytes, "<<REF>>", line.ReferenceTrackName);
      writeStringProperty(bytes, "<<FC>>", line.FreatureCode);

      // The prefix excludes its own 4 bytes and tells Read how much to load.
      bytes.InsertRange(0, BitConverter.GetBytes(bytes.Count));

      stream.Write(bytes.ToArray(), 0, bytes.Count);
    }

    /// <summary>
    /// Each string is stored as its ASCII marker, then a 4-byte UTF-8 byte count, then the UTF-8
    /// bytes.
    /// </summary>
    private static void writeStringProperty(List<byte> bytes, string name, string value)
    {
      var header = Encoding.ASCII.GetBytes(name);
      bytes.AddRange(header);
      var fcBytes = Encoding.UTF8.GetBytes(value);
      bytes.AddRange(BitConverter.GetBytes(fcBytes.Length));
      bytes.AddRange(fcBytes);
    }

    public static ShapeTracingLine Read(Stream stream)
    {
      if (stream == null)
        throw new ArgumentNullException(nameof(stream));

      var arrayCountBytes = new byte[4];
      if (stream.Read(arrayCountBytes, 0, 4) != 4)
        throw new InvalidDataException();

      var lineByteCount = BitConverter.ToInt32(arrayCountBytes, 0);
      // Negative counts are rejected before allocating, as are, on a seekable stream, counts past
      // the stream's end; short reads throw too.
      if (lineByteCount < 0 || (stream.CanSeek && lineByteCount > stream.Length - stream.Position))
        throw new InvalidDataException();
      var lineBytes = new byte[lineByteCount];
      if (stream.Read(lineBytes, 0, lineByteCount) != lineByteCount)
        throw new InvalidDataException();

      var bytesRead = 0;
      var iostfBytes = new byte[Encoding.ASCII.GetBytes("<<STL>>").Length];
      Array.Copy(lineBytes, bytesRead, iostfBytes, 0, iostfBytes.Length);
      if (Encoding.ASCII.GetString(iostfBytes) != "<<STL>>")
        throw new SerializationException();

      bytesRead = iostfBytes.Length;

      var pointCountBytes = new byte[4];
      Array.Copy(lineBytes, bytesRead, pointCountBytes, 0, 4);
      bytesRead += 4;

      var pointCount = BitConverter.ToInt32(pointCountBytes, 0);
      // Each point takes 24 bytes, so the count may not exceed what is left: with 100 bytes
      // remaining, at most 4 points pass (100 / 24 = 4).
      if (pointCount < 0 || pointCount > (lineBytes.Length - bytesRead) / 24)
        throw new InvalidDataException();

      var points = new Point3D[pointCount];
      for (var i = 0; i < pointCount; i++)
      {
        var pointBytes = new byte[24];
        Array.Copy(lineBytes, bytesRead, pointBytes, 0, 24);
        bytesRead += 24;

        points[i] = new Point3D(pointBytes, 0);
      }

      var referenceTrackName = readString(lineBytes, "<<REF>>", ref bytesRead);
      var featureCode = readString(lineBytes, "<<FC>>", ref bytesRead);
      // The constructor takes the feature code before the reference name, the reverse of their
      // order in the data.
      return new ShapeTracingLine(points, featureCode, referenceTrackName);
    }

    private static string readString(byte[] lineBytes, string expectedMarker, ref int bytesRead)
    {
      // Unlike the overhead-line reader, a missing or different marker here throws instead of
      // ending the read.
      var refBytes = new byte[Encoding.ASCII.GetBytes(expectedMarker).Length];
      Array.Copy(lineBytes, bytesRead, refBytes, 0, refBytes.Length);
      bytesRead += refBytes.Length;

      if (Encoding.ASCII.GetString(refBytes) != expectedMarker)
        throw new SerializationException();

      var referenceByteCount = new byte[4];
      Array.Copy(lineBytes, bytesRead, referenceByteCount, 0, 4);
      bytesRead += 4;

      var referenceByteLength = BitConverter.ToInt32(referenceByteCount, 0);
      if (referenceByteLength < 0 || referenceByteLength > lineBytes.Length - bytesRead)
        throw new InvalidDataException();
      var stringData = new byte[referenceByteLength];
      Array.Copy(lineBytes, bytesRead, stringData, 0, referenceByteLength);
      bytesRead += referenceByteLength;

      return Encoding.UTF8.GetString(stringData);
    }
  }
}
