namespace Brimeto.Rw.Core.Serialization
{
    /// <summary>
    /// Reads and writes integers and doubles in big-endian (network) byte order, most significant
    /// byte first, as device messages carry them.
    /// </summary>
    public static class BigEndian
    {
        public static short Int16(byte[] buffer, int offset)
        {
            // The unsigned value is reinterpreted, not range-checked: bytes 0xFF 0xFE give 65534,
            // which becomes -2.
            return (short)UInt16(buffer, offset);
        }

        public static ushort UInt16(byte[] buffer, int offset)
        {
            return (ushort)((buffer[offset] << 8) | buffer[offset + 1]);
        }

        public static int Int32(byte[] buffer, int offset)
        {
            // A first byte of 0x80 or above sets the sign bit, so the result is negative.
            return (buffer[offset] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
        }

        public static long Int64(byte[] buffer, int offset)
        {
            // The cast to uint stops the low half from sign-extending. Without it, a negative low
            // word would set all upper 32 bits to ones.
            return ((long)Int32(buffer, offset) << 32) | (uint)Int32(buffer, offset + 4);
        }

        public static double Double64(byte[] buffer, int offset)
        {
            // The 8 bytes are taken as the IEEE 754 bit pattern of the double, not converted as a
            // number.
            return System.BitConverter.Int64BitsToDouble(Int64(buffer, offset));
        }

        public static void WriteInt32(byte[] buffer, int offset, int value)
        {
            // Each cast to byte keeps only the low 8 bits of the shifted value.
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        public static void WriteInt64(byte[] buffer, int offset, long value)
        {
            WriteInt32(buffer, offset, (int)(value >> 32));
            WriteInt32(buffer, offset + 4, (int)value);
        }

        public static void WriteDouble64(byte[] buffer, int offset, double value)
        {
            WriteInt64(buffer, offset, System.BitConverter.DoubleToInt64Bits(value));
        }
    }
}
