/*
 * Checks ByteConverter's little-endian writes and reads, including strings, nullable arrays,
 * points and versioned serializer tags, plus the BigEndian helpers. Each Write or Read returns the
 * offset just past what it handled, and the next call is chained from that offset.
 */
using System;
using System.IO;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.VectorMath;
using Xunit;

namespace Tests.CoreVectors
{
    public class SerializationTests
    {
        [Fact]
        public void ByteConverterWritesLittleEndianAndReadsBack()
        {
            // The buffer holds an int (4 bytes), a double (8 bytes) and a string written as a
            // 4-byte length of 2 followed by the two UTF-8 bytes of "Ä".
            var buffer = new byte[4 + 8 + 6];
            int end = ByteConverter.Write(buffer, 0, 0x01020304);
            end = ByteConverter.Write(buffer, end, 1.0);
            end = ByteConverter.Write(buffer, end, "Ä");

            Assert.Equal(buffer.Length, end);
            // The double 1.0 is IEEE 754 0x3FF0000000000000 stored low byte first, which is why
            // 0xF0, 0x3F close its eight bytes.
            Assert.Equal(new byte[] { 4, 3, 2, 1, 0, 0, 0, 0, 0, 0, 0xF0, 0x3F, 2, 0, 0, 0, 0xC3, 0x84 }, buffer);

            int offset = ByteConverter.Read(buffer, 0, out int i);
            offset = ByteConverter.Read(buffer, offset, out double d);
            offset = ByteConverter.Read(buffer, offset, out string s);
            Assert.Equal((0x01020304, 1.0, "Ä", end), (i, d, s, offset));
        }

        [Fact]
        public void ArraysAndPointsRoundTrip()
        {
            var values = new[] { 1.5, double.NaN };
            // The buffer is sized exactly from SizeOf, including the null array, so the final read
            // offset must equal the write end.
            var buffer = new byte[ByteConverter.SizeOf(values) + ByteConverter.SizeOf((double[])null)];
            int end = ByteConverter.Write(buffer, 0, values);
            end = ByteConverter.Write(buffer, end, (double[])null);

            int offset = ByteConverter.Read(buffer, 0, out double[] back);
            offset = ByteConverter.Read(buffer, offset, out double[] none);
            // The NaN entry must come back as NaN for the arrays to be equal.
            Assert.Equal(values, back);
            Assert.Null(none);
            Assert.Equal(end, offset);

            var point = new Point3D(1, -2, 3.25);
            Assert.Equal(point, new Point3D(point.ToBytes(), 0));
        }

        [Fact]
        public void SerializerTagIsCheckedAndGivesTheVersion()
        {
            byte[] tag = ByteConverter.ConvertSerializerTag("TMeta");
            var buffer = new byte[tag.Length + 1];
            // Five tag bytes plus one version byte put the end at 6.
            Assert.Equal(6, ByteConverter.WriteSerializerTag(buffer, 0, tag, 2));
            Assert.Equal(new byte[] { (byte)'T', (byte)'M', (byte)'e', (byte)'t', (byte)'a', 2 }, buffer);

            Assert.Equal(6, ByteConverter.ReadSerializerTag(buffer, 0, tag, out byte version));
            Assert.Equal(2, version);
            Assert.Equal(2, ByteConverter.ReadSerializerTag(new MemoryStream(buffer), tag));
            // A tag that differs only in its last character is rejected with InvalidDataException.
            // A stream cut to 3 bytes ends before the tag and throws EndOfStreamException.
            Assert.Throws<InvalidDataException>(() => ByteConverter.ReadSerializerTag(buffer, 0, ByteConverter.ConvertSerializerTag("TMetb"), out _));
            Assert.Throws<EndOfStreamException>(() => ByteConverter.ReadSerializerTag(new MemoryStream(buffer, 0, 3), tag));
        }

        [Fact]
        public void BigEndianReadsMostSignificantByteFirst()
        {
            var raw = new byte[] { 0x01, 0x02, 0x03, 0x04, 0xFF, 0xFE, 0x80, 0x00 };

            Assert.Equal(0x01020304, BigEndian.Int32(raw, 0));
            // As a signed 16-bit value 0xFFFE is -2, while unsigned it stays 65534.
            Assert.Equal(-2, BigEndian.Int16(raw, 4));
            Assert.Equal(0xFFFE, BigEndian.UInt16(raw, 4));
            Assert.Equal(0x01020304FFFE8000L, BigEndian.Int64(raw, 0));

            var buffer = new byte[8];
            BigEndian.WriteDouble64(buffer, 0, 1.0);
            Assert.Equal(new byte[] { 0x3F, 0xF0, 0, 0, 0, 0, 0, 0 }, buffer);
            Assert.Equal(1.0, BigEndian.Double64(buffer, 0));
            // Two's complement -2 is FF FF FF FE. Only bytes 4 to 7 are checked, after they
            // overwrite the low half of the double.
            BigEndian.WriteInt32(buffer, 4, -2);
            Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFE }, new ArraySegment<byte>(buffer, 4, 4));
        }
    }
}
