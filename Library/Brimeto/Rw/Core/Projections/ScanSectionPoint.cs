/*
 * Holds one scan-section sample as three floats and a 16-bit reflection value, with value equality
 * over all four fields and a fixed 14-byte binary form. Write emits the fields in declaration
 * order, and Read takes exactly SizeInBytes from a stream and decodes them in that same order, so
 * the two must change together.
 */
using System;
using System.Globalization;
using System.IO;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.Projections
{
    public readonly struct ScanSectionPoint : IEquatable<ScanSectionPoint>
    {
        /// <summary>
        /// Three 4-byte floats plus a 2-byte ushort give 14; Read sizes its buffer from this, so it
        /// must match what Write emits.
        /// </summary>
        public const int SizeInBytes = 2 * sizeof(float) + sizeof(float) + sizeof(ushort); // 14 bytes

        public readonly float Lateral;
        public readonly float Height;
        public readonly float DeltaChainage;
        public readonly ushort Reflection16;

        public ScanSectionPoint(float lateral, float height, float deltaChainage, ushort reflection)
        {
            Lateral = lateral;
            Height = height;
            DeltaChainage = deltaChainage;
            Reflection16 = reflection;
        }

        /// <summary>
        /// Keeps only the high byte; for example 51200 &gt;&gt; 8 gives 200.
        /// </summary>
        public byte Reflection => (byte) (Reflection16 >> 8);

        /// <summary>
        /// Reflection is left out, and invariant formatting keeps the decimal point a period
        /// whatever the current culture.
        /// </summary>
        public override string ToString() => string.Format(NumberFormatInfo.InvariantInfo, @"{0},{1},{2}", Lateral, Height, DeltaChainage);

        public bool Equals(ScanSectionPoint other)
        {
            return Lateral.Equals(other.Lateral) && Height.Equals(other.Height) && DeltaChainage.Equals(other.DeltaChainage) && Reflection16.Equals(other.Reflection16);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Lateral.GetHashCode();
                hashCode = (hashCode * 397) ^ Height.GetHashCode();
                hashCode = (hashCode * 397) ^ DeltaChainage.GetHashCode();
                hashCode = (hashCode * 397) ^ Reflection16;
                return hashCode;
            }
        }

        public void Write(BinaryWriter writer)
        {
            writer.Write(Lateral);
            writer.Write(Height);
            writer.Write(DeltaChainage);
            writer.Write(Reflection16);
        }

        public static ScanSectionPoint Read(Stream stream)
        {
            var byteArray = new byte[SizeInBytes];
            stream.ReadFully(byteArray, 0, SizeInBytes);
            return new ScanSectionPoint(byteArray);
        }

        /// <summary>
        /// Each ByteConverter.Read returns the offset just past the value it decoded, and that
        /// offset feeds the next read.
        /// </summary>
        private ScanSectionPoint(byte[] bytes)
        {
            int offset = 0;
            offset = ByteConverter.Read(bytes, offset, out Lateral);
            offset = ByteConverter.Read(bytes, offset, out Height);
            offset = ByteConverter.Read(bytes, offset, out DeltaChainage);
            ByteConverter.Read(bytes, offset, out Reflection16);
        }
    }
}
