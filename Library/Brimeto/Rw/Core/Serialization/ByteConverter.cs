using System;
using System.IO;
using System.Text;

namespace Brimeto.Rw.Core.Serialization
{
    /// <summary>
    /// Writes values to and reads them from byte arrays in the machine byte order of
    /// <see cref="BitConverter"/> (little endian). Every method returns the offset just past the
    /// value. Strings are an int byte count followed by the UTF-8 bytes; double arrays an int
    /// count (-1 for null) followed by the values. A serializer tag is the tag bytes followed by
    /// one version byte.
    /// </summary>
    public static class ByteConverter
    {
        #region Serializer tags

        public static byte[] ConvertSerializerTag(string tag)
        {
            // Tag bytes are UTF-8. In a stream they are followed only by the version byte, so no
            // length is stored.
            return Encoding.UTF8.GetBytes(tag);
        }

        /// <summary>
        /// The buffer needs tag.Length + 1 free bytes at offset. Returns the offset just past the
        /// version byte.
        /// </summary>
        public static int WriteSerializerTag(byte[] buffer, int offset, byte[] tag, byte version)
        {
            Buffer.BlockCopy(tag, 0, buffer, offset, tag.Length);
            offset += tag.Length;
            buffer[offset++] = version;
            return offset;
        }

        /// <summary>
        /// Checks the tag bytes at offset and returns the version byte that follows them.
        /// </summary>
        /// <exception cref="InvalidDataException">The bytes at offset are not the tag.</exception>
        public static int ReadSerializerTag(byte[] buffer, int offset, byte[] tag, out byte version)
        {
            // The length is checked before comparing bytes, so short data throws
            // InvalidDataException rather than IndexOutOfRangeException.
            if (buffer.Length - offset < tag.Length + 1)
            {
                throw new InvalidDataException("Serializer tag " + Encoding.UTF8.GetString(tag) + " expected, but the data ends.");
            }
            for (int i = 0; i < tag.Length; i++)
            {
                if (buffer[offset + i] != tag[i])
                {
                    throw new InvalidDataException("Serializer tag " + Encoding.UTF8.GetString(tag) + " expected.");
                }
            }
            offset += tag.Length;
            version = buffer[offset++];
            return offset;
        }

        /// <summary>
        /// Reads the tag and the version byte from the stream and returns the version.
        /// </summary>
        public static byte ReadSerializerTag(Stream stream, byte[] tag)
        {
            var buffer = new byte[tag.Length + 1];
            stream.ReadFully(buffer, 0, buffer.Length);
            // A mismatching tag throws InvalidDataException from the buffer overload.
            ReadSerializerTag(buffer, 0, tag, out byte version);
            return version;
        }

        #endregion

        #region Sizes

        public static int SizeOf(string value)
        {
            // Null is counted as an empty string, matching Write. Example: "é" is 2 UTF-8 bytes,
            // so the size is 4 + 2 = 6.
            return 4 + Encoding.UTF8.GetByteCount(value ?? string.Empty);
        }

        public static int SizeOf(double[] values)
        {
            // Null still takes the 4-byte count. Example: 3 values take 4 + 24 = 28 bytes.
            return 4 + (values == null ? 0 : 8 * values.Length);
        }

        #endregion

        #region Write

        public static int Write(byte[] buffer, int offset, byte value)
        {
            buffer[offset] = value;
            return offset + 1;
        }

        public static int Write(byte[] buffer, int offset, bool value)
        {
            // Stored as 1 or 0. The reader takes any nonzero byte as true.
            buffer[offset] = value ? (byte)1 : (byte)0;
            return offset + 1;
        }

        public static int Write(byte[] buffer, int offset, short value)
        {
            return Copy(BitConverter.GetBytes(value), buffer, offset);
        }

        public static int Write(byte[] buffer, int offset, ushort value)
        {
            return Copy(BitConverter.GetBytes(value), buffer, offset);
        }

        public static int Write(byte[] buffer, int offset, int value)
        {
            return Copy(BitConverter.GetBytes(value), buffer, offset);
        }

        public static int Write(byte[] buffer, int offset, long value)
        {
            return Copy(BitConverter.GetBytes(value), buffer, offset);
        }

        public static int Write(byte[] buffer, int offset, double value)
        {
            return Copy(BitConverter.GetBytes(value), buffer, offset);
        }

        public static int Write(byte[] buffer, int offset, string value)
        {
            // Null is written as an empty string, so it reads back as "" and not as null.
            byte[] bytes = Encoding.UTF8.GetBytes(value ?? string.Empty);
            offset = Write(buffer, offset, bytes.Length);
            return Copy(bytes, buffer, offset);
        }

        public static int Write(byte[] buffer, int offset, double[] values)
        {
            if (values == null)
            {
                // A count of -1 marks null. The reader returns null for any negative count.
                return Write(buffer, offset, -1);
            }
            offset = Write(buffer, offset, values.Length);
            foreach (double value in values)
            {
                offset = Write(buffer, offset, value);
            }
            return offset;
        }

        /// <summary>
        /// The bytes as they are, without a length; the reader must know where they end.
        /// </summary>
        public static int Write(byte[] buffer, int offset, byte[] bytes)
        {
            // No length prefix is written here, unlike strings and double arrays.
            return Copy(bytes, buffer, offset);
        }

        private static int Copy(byte[] bytes, byte[] buffer, int offset)
        {
            Buffer.BlockCopy(bytes, 0, buffer, offset, bytes.Length);
            return offset + bytes.Length;
        }

        #endregion

        #region Read

        public static int Read(byte[] buffer, int offset, out byte value)
        {
            value = buffer[offset];
            return offset + 1;
        }

        public static int Read(byte[] buffer, int offset, out bool value)
        {
            // Any nonzero byte reads as true, not only 1.
            value = buffer[offset] != 0;
            return offset + 1;
        }

        public static int Read(byte[] buffer, int offset, out short value)
        {
            value = BitConverter.ToInt16(buffer, offset);
            return offset + 2;
        }

        public static int Read(byte[] buffer, int offset, out ushort value)
        {
            value = BitConverter.ToUInt16(buffer, offset);
            return offset + 2;
        }

        public static int Read(byte[] buffer, int offset, out int value)
        {
            value = BitConverter.ToInt32(buffer, offset);
            return offset + 4;
        }

        public static int Read(byte[] buffer, int offset, out long value)
        {
            value = BitConverter.ToInt64(buffer, offset);
            return offset + 8;
        }

        public static int Read(byte[] buffer, int offset, out float value)
        {
            value = BitConverter.ToSingle(buffer, offset);
            return offset + 4;
        }

        public static int Read(byte[] buffer, int offset, out double value)
        {
            value = BitConverter.ToDouble(buffer, offset);
            return offset + 8;
        }

        public static int Read(byte[] buffer, int offset, out string value)
        {
            offset = Read(buffer, offset, out int length);
            // The length comes from the data itself and must not reach past the end of the buffer.
            value = Encoding.UTF8.GetString(buffer, offset, length);
            return offset + length;
        }

        public static int Read(byte[] buffer, int offset, out double[] values)
        {
            offset = Read(buffer, offset, out int count);
            // Only a negative count means null; a count of 0 gives an empty array.
            if (count < 0)
            {
                values = null;
                return offset;
            }
            values = new double[count];
            for (int i = 0; i < count; i++)
            {
                offset = Read(buffer, offset, out values[i]);
            }
            return offset;
        }

        #endregion
    }
}
