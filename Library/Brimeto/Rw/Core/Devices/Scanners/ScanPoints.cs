/*
 * Carries one scanned point, 2D or 3D, as a readonly struct whose explicit layout lets the
 * coordinates be read either as the Point2D/Point3D value or as separate doubles, with a 16-bit
 * reflection stored after them. Each constructor first zeroes the struct, then fills either the
 * point or the separate coordinates. Reflection is stored either raw or scaled from a 0..1 float,
 * and Intensity turns it back into 0..1.
 */
namespace Brimeto.Rw.Core.Devices.Scanners
{
    using System.Runtime.InteropServices;
    using VectorMath;

    /// <summary>
    /// Used to shuttle IScanLibraryDevice.ReadPoints.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public readonly struct ScanPoint2D
    {
        /// <summary>
        /// Overlaps X at offset 0, so writing one changes what the other reads.
        /// </summary>
        [FieldOffset(0)]
        public readonly Point2D Point2D;

        [FieldOffset(0)]
        public readonly double X;

        /// <summary>
        /// y in meter
        /// </summary>
        [FieldOffset(sizeof(double) * 1)]
        public readonly double Y;

        /// <summary>
        /// Reflection strength between 0x0000 and 0xFFFF
        /// </summary>
        [FieldOffset(sizeof(double) * 2)]
        public readonly ushort Reflection;

        public ScanPoint2D(Point2D point, ushort reflection)
        {
            // Because the fields overlap, the compiler cannot see X and Y as assigned through
            // Point2D; zeroing the whole struct first satisfies definite assignment and leaves no
            // stale bytes.
            this = default;
            Point2D = point;
            Reflection = reflection;
        }

        /// <summary>
        /// Scales a 0..1 float to the ushort range and truncates, so 0.5f gives 32767.5, stored as
        /// 32767.
        /// </summary>
        public ScanPoint2D(double x, double y, float reflection) : this(x, y, (ushort)(reflection * 65_535))
        {
            X = x;
            Y = y;
            Reflection = (ushort)(reflection * 65_535);
        }

        public ScanPoint2D(double x, double y, ushort reflection)
        {
            this = default;
            X = x;
            Y = y;
            Reflection = reflection;
        }

        /// <summary>
        /// Reverses the scaling: 32767 / 65535 is about 0.49999, which ToString shows as 50% after
        /// F0 rounding.
        /// </summary>
        public float Intensity => (float)Reflection / 65_535;

        public override string ToString()
        {
            // Invariant culture keeps the decimal point fixed whatever the thread culture; F3
            // prints metres to three decimals.
            return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "x:{0:F3}m, y:{1:F3}m, refl:{2:F0}%", X, Y, Intensity * 100);
        }
    }

    /// <summary>
    /// Used to shuttle IScanLibraryDevice.ReadPoints.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public readonly struct ScanPoint3D
    {
        /// <summary>
        /// position in meter
        /// </summary>
        [FieldOffset(0)]
        public readonly Point3D Point;

        [FieldOffset(0)]
        public readonly double X;

        /// <summary>
        /// y in meter
        /// </summary>
        [FieldOffset(sizeof(double) * 1)]
        public readonly double Y;

        /// <summary>
        /// z in meter
        /// </summary>
        [FieldOffset(sizeof(double) * 2)]
        public readonly double Z;

        /// <summary>
        /// Reflection strength between 0 and 65535
        /// </summary>
        [FieldOffset(sizeof(double) * 3)]
        public readonly ushort Reflection;

        public ScanPoint3D(Point3D point, ushort reflection)
        {
            // Same reason as the 2D struct: Point overlaps X, Y and Z, so the struct is zeroed
            // before it is assigned.
            this = default;
            Point = point;
            Reflection = reflection;
        }

        public ScanPoint3D(double x, double y, double z, float reflection)
        {
            this = default;
            X = x;
            Y = y;
            Z = z;
            Reflection = (ushort)(reflection * 65_535);
        }

        public ScanPoint3D(double x, double y, double z, ushort reflection)
        {
            this = default;
            X = x;
            Y = y;
            Z = z;
            Reflection = reflection;
        }

        /// <summary>
        /// Reflection strength between 0 and 1
        /// </summary>
        public float Intensity => (float)Reflection / 65_535;

        public override string ToString()
        {
            return string.Format(System.Globalization.NumberFormatInfo.InvariantInfo, "x:{0:F3}m, y:{1:F3}m, z:{2:F3}m, refl:{3:F0}%", X, Y, Z, Intensity * 100);
        }
    }
}
