using System;
using System.Globalization;

namespace Brimeto.Rw.Core.IMU.Models.Diagnostics
{
    /// <summary>
    /// Storage drive information
    /// </summary>
    public class DiskSpace
    {
        /// <summary>
        /// System drive nickname
        /// </summary>
        public const String SystemDriveName = "system";

        /// <summary>
        /// Data drive nickname
        /// </summary>
        public const String DataDriveName = "data";

        // Fields

        private String _driveName;
        private Int64 _totalBytes;
        private Int64 _freeBytes;
        private Int64 _usedBytes;

        /// <summary>
        /// Source OS/DeviceIO-friendly drive name
        /// </summary>
        public String DriveName { get => _driveName; set => _driveName = value; }

        /// <summary>
        /// Total drive size, in bytes
        /// </summary>
        public Int64 TotalBytes { get => _totalBytes; set => _totalBytes = value; }

        /// <summary>
        /// Free drive size, in bytes
        /// </summary>
        public Int64 FreeBytes { get => _freeBytes; set => _freeBytes = value; }

        /// <summary>
        /// Used drive size, in bytes
        /// </summary>
        public Int64 UsedBytes { get => _usedBytes; set => _usedBytes = value; }

        /// <summary>
        /// Cnstr
        /// </summary>
        public DiskSpace(String driveName, Int64 total, Int64 free)
        {
            DriveName = driveName;
            TotalBytes = total;
            FreeBytes = free;
            // Used space is derived once here and is not recomputed when TotalBytes or FreeBytes
            // are set later. A negative value results if free exceeds total.
            UsedBytes = total - free;
        }

        /// <summary>
        /// Serialize
        /// </summary>
        public override String ToString()
        {
            // 9.5367431640625e-07 is exactly 1/1048576, so bytes become MiB; for example
            // 1073741824 bytes prints as 1024. Invariant formatting keeps the decimal point a dot
            // on every locale.
            return String.Format(NumberFormatInfo.InvariantInfo,
                "[{0}] {1} MiB free of {2} MiB total",
                DriveName,
                FreeBytes * 9.5367431640625e-07,
                TotalBytes * 9.5367431640625e-07);
        }
    }
}
