/*
 * Writes a scan section as a header followed by its points, in the layout ScanSectionReader
 * expects. The constructor writes everything that comes before the points, so points can only be
 * written after construction. Each point encodes itself through its own Write method.
 */
using System;
using System.IO;
using System.Text;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track;

namespace Brimeto.Rw.IO.BinaryStreams.Sections
{
    public sealed class ScanSectionWriter : StreamWriterBase<ScanSectionPoint>
    {
        public const string FileExtension = ".sect";

        internal const byte FormatVersion = 1;

        internal const string SectionName = "ScanSection";

        public ScanSectionWriter(Stream stream, ScanSection section) : base(stream, SectionName, FormatVersion)
        {
            if (section == null) throw new ArgumentNullException();

            // Order must stay in step with the ScanSectionReader constructor and ReadScanSection;
            // the timestamp is stored as UTC ticks.
            BinaryWriter.Write(section.Timestamp.UtcTicks);
            BinaryWriter.Write(section.LocalChainage);
            BinaryWriter.Write(section.HalfSectionThickness);
            BinaryWriter.Write(section.SideTracks.Length);

            WriteUnicodeString(section.Analysis3DName);
            WriteBSplineTrack(section.Track);
            foreach (var sideTrack in section.SideTracks)
            {
                WriteBSplineTrack(sideTrack);
            }
        }

        private void WriteUnicodeString(string s)
        {
            var enc = Encoding.UTF8.GetBytes(s);
            // The prefix is the UTF-8 byte count, not the character count.
            BinaryWriter.Write(enc.Length);
            BinaryWriter.Write(enc);
        }

        private void WriteBSplineTrack(BSplineTrack track)
        {
            var bytes = BSplineTrack.ToBytes(track);
            BinaryWriter.Write(bytes.Length);
            BinaryWriter.Write(bytes);
        }

        protected override void DoWrite(BinaryWriter writer, ScanSectionPoint element) => element.Write(writer);
    }
}
