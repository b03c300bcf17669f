/*
 * Reads a stream in the ScanSectionWriter layout back into a ScanSection. After the base
 * constructor runs, the constructor reads the fixed header fields. ReadScanSection then reads the
 * main track, each side track and all points, in that order, and must run before any points are
 * consumed. ReadHeaderOnly stops after the header, so tracks and points are never decoded. Length
 * fields are checked against the remaining stream before buffers are allocated, when the stream
 * can seek.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;
using System.Runtime.CompilerServices;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track;

namespace Brimeto.Rw.IO.BinaryStreams.Sections
{
    public class ScanSectionReader : StreamReaderBase<ScanSectionPoint>
    {
        public const string FileExtension = ".sect";

        private readonly ScanSectionHeader header;

        /// <summary>
        /// Disposes the reader as soon as the header is parsed; tracks and points are left unread.
        /// </summary>
        public static ScanSectionHeader ReadHeaderOnly(Stream stream)
        {
            using (var reader = new ScanSectionReader(stream))
            {
                return reader.header;
            }
        }

        public static ScanSection Read(Stream stream, IProgress<int> progressCallback, CancellationToken ct)
        {
            using (var reader = new ScanSectionReader(stream))
            {
                return reader.ReadScanSection(progressCallback, ct);
            }
        }

        public ScanSectionReader(Stream stream) : base(stream, "ScanSection")
        {
            // Field order must match what ScanSectionWriter's constructor writes: UTC ticks, local
            // station, half thickness, side-track count, then the name.
            var timestamp = ReadDateAndTime();
            var localChainage = ReadDouble();
            var halfSectionThickness = ReadDouble();
            var numSideTracks = ReadInt();
            var analysis3DName = ReadString();

            header = new ScanSectionHeader(analysis3DName, timestamp, localChainage, halfSectionThickness,
                numSideTracks, Count);
        }

        public ScanSection ReadScanSection(IProgress<int> progressCallback, CancellationToken ct)
        {
            // A null callback is replaced by a Progress with no handler, so reports go nowhere.
            if (progressCallback == null) progressCallback = new Progress<int>();

            var progressPercentage = 0;
            progressCallback?.Report(progressPercentage);

            var numSideTracks = header.NumSideTracks;
            var track = ReadBSplineTrack();
            // Progress rises by one per decoded track before any point is read; with one main and
            // two side tracks it reaches 3.
            progressCallback?.Report(++progressPercentage);

            // Every side track needs at least its four-byte length, so a negative or oversized
            // count is rejected before the array is allocated; the long product avoids int
            // overflow.
            CheckAvailableBytes(numSideTracks * 4L);
            var sideTracks = new BSplineTrack[numSideTracks];
            for (int i = 0; i < numSideTracks; ++i)
            {
                sideTracks[i] = ReadBSplineTrack();
                progressCallback?.Report(++progressPercentage);
            }

            // Points must not have been consumed yet, because the array is filled from index zero.
            if (Position != 0) throw new InvalidOperationException("Section already read: " + Position);

            // A negative count is treated as empty; the check assumes at least one byte per point.
            var capacity = (Count >= 0) ? Count : 0;
            CheckAvailableBytes(capacity);
            var points = new ScanSectionPoint[capacity];
            var index = 0;
            foreach (var p in ReadAll())
            {
                // Cancellation returns null instead of throwing, so callers must check the result.
                if (ct.IsCancellationRequested) return null;
                points[index++] = p;
                // Percent of points read, reported only when it increases, e.g. 50 of 200 points
                // gives 25.
                var newProgress = (int)(100.0 * Position / Count);
                if (newProgress > progressPercentage)
                {
                    progressPercentage = newProgress;
                    progressCallback?.Report(progressPercentage);
                }
            }

            var section = new ScanSection(header.Analysis3DName, header.Timestamp, track, header.LocalStation,
                header.HalfSectionThickness, sideTracks, points);

            return section;
        }

        protected override void InitializeReader(byte version)
        {
            // Only version 1 is accepted, the same value as the writer's FormatVersion.
            if (version != 1) throw new NotSupportedException("Unsupported version: " + version);
        }

        private DateTimeOffset ReadDateAndTime()
        {
            var buffer = new byte[8];
            Stream.ReadFully(buffer, 0, 8);
            ByteConverter.Read(buffer, 0, out long ticks);
            // Ticks are taken as UTC, as the writer stores UtcTicks, then shifted to local time;
            // the instant is kept but the offset is not.
            return new DateTimeOffset(ticks, TimeSpan.Zero).ToLocalTime();
        }

        private int ReadInt()
        {
            var buffer = new byte[4];
            Stream.ReadFully(buffer, 0, 4);
            ByteConverter.Read(buffer, 0, out int n);
            return n;
        }

        private double ReadDouble()
        {
            var buffer = new byte[8];
            Stream.ReadFully(buffer, 0, 8);
            ByteConverter.Read(buffer, 0, out double n);
            return n;
        }

        private void CheckAvailableBytes(long byteCount)
        {
            // Non-seekable streams only get the negative check, since their remaining length is
            // unknown.
            if (byteCount < 0 || (Stream.CanSeek && byteCount > Stream.Length - Stream.Position))
                throw new InvalidDataException("Invalid length in section data: " + byteCount);
        }

        private string ReadString()
        {
            // Length-prefixed UTF-8, the layout WriteUnicodeString produces.
            var length = ReadInt();
            CheckAvailableBytes(length);
            var buffer = new byte[length];
            Stream.ReadFully(buffer, 0, length);
            return Encoding.UTF8.GetString(buffer);
        }

        private BSplineTrack ReadBSplineTrack()
        {
            // Length-prefixed blob decoded by BSplineTrack.FromBytes, matching WriteBSplineTrack.
            var length = ReadInt();
            CheckAvailableBytes(length);
            var buffer = new byte[length];
            Stream.ReadFully(buffer, 0, length);
            BSplineTrack.FromBytes(buffer, 0, out var track);
            return track;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected override ScanSectionPoint DoRead(Stream stream) => ScanSectionPoint.Read(stream);
    }
}
