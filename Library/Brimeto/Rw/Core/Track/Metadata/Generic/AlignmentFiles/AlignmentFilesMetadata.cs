/*
 * Holds a track's design alignment source files as byte blobs keyed by FileType, together with a
 * DesignTrackType, and round-trips them through the generic metadata binary format. The
 * constructor validates the entry set, the query members answer lookups by type, and
 * WriteCustomData and ReadMetadata must agree on the layout: track type, entry count, then each
 * entry as AlignmentFilesMetadataEntry lays it out. A file's chainage flag is reported as true
 * only when a Chainage entry is also present.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Brimeto.Rw.Core.Serialization;
using Brimeto.Rw.Core.Track.Factory;

namespace Brimeto.Rw.Core.Track.Metadata.Generic.AlignmentFiles
{
    public sealed class AlignmentFilesMetadata : GenericMetadata
    {
        public enum FileType
        {
            Axis,
            Gradient,
            Cant,
            Chainage,
            GaugeExtension,
            Precamber,
            CantOffsets
        }
        private const int ClassVersion = 1;

        private readonly AlignmentFilesMetadataEntry[] _entries;
        private readonly DesignTrackType _trackType;

        /// <summary>
        /// The serialized length is computed from files before the array copy is made, so files is
        /// enumerated twice. Axis, Gradient and Cant must each appear. Because CheckFIleExists uses
        /// SingleOrDefault, a duplicated required type throws InvalidOperationException there, and
        /// only duplicates among the optional types reach the ArgumentException below.
        /// </summary>
        public AlignmentFilesMetadata(DesignTrackType trackType, IList<AlignmentFilesMetadataEntry> files)
            : base(CalculateLength(files), GenericMetadataType.AlignmentFilesMetadata, ClassVersion)
        {
            _trackType = trackType;
            _entries = files.ToArray();

            CheckFIleExists(FileType.Axis);
            CheckFIleExists(FileType.Gradient);
            CheckFIleExists(FileType.Cant);

            var duplicate = _entries.GroupBy(x => x.Type).FirstOrDefault(x => x.Count() > 1);

            if (duplicate != null)
            {
                throw new ArgumentException(ResourceStrings.GetString(45056) + duplicate.Key);
            }
        }

        public DesignTrackType TrackType
        {
            get { return _trackType; }
        }

        public bool HasChainageLine
        {
            get { return _entries.Any(x => x.Type == FileType.Chainage); }
        }

        public bool GradientRefersToChainage
        {
            // Single cannot fail here because the constructor leaves exactly one Gradient entry.
            // The same holds for Cant in the next property.
            get { return HasChainageLine && _entries.Single(x => x.Type == FileType.Gradient).RefersToChainage; }
        }

        public bool CantRefersToChainage
        {
            get { return HasChainageLine && _entries.Single(x => x.Type == FileType.Cant).RefersToChainage; }
        }

        public bool GaugeExtensionRefersToChainage
        {
            get
            {
                // GaugeExtension is optional, so FirstOrDefault with a null check is used instead
                // of Single.
                var gauge = _entries.FirstOrDefault(x => x.Type == FileType.GaugeExtension);
                return HasChainageLine && gauge != null && gauge.RefersToChainage;
            }
        }

        /// <summary>
        /// Types come out in the order the entries were passed to the constructor.
        /// </summary>
        public IEnumerable<FileType> AvailableFiles
        {
            get { return _entries.Select(x => x.Type); }
        }

        public bool TryGetFile(FileType type, out string fileName, out byte[] content)
        {
            var refersToChainage = false;
            return TryGetFile(type, out fileName, out content, out refersToChainage);
        }

        /// <summary>
        /// The stored byte array is returned itself, not a copy, so writing into content changes
        /// this metadata. refersToChainage is masked by HasChainageLine: for example, a Gradient
        /// entry flagged true yields false when no Chainage entry exists.
        /// </summary>
        public bool TryGetFile(FileType type, out string fileName, out byte[] content, out bool refersToChainage)
        {
            var file = _entries.FirstOrDefault(x => x.Type == type);

            if (file == null)
            {
                fileName = null;
                content = null;
                refersToChainage = false;
                return false;
            }

            fileName = file.FileName;
            content = file.Content;
            refersToChainage = HasChainageLine && file.RefersToChainage;
            return true;
        }

        /// <summary>
        /// Entries are compared by index, so the same entries in a different order compare unequal.
        /// </summary>
        public override bool Equals(GenericMetadata other)
        {
            var another = other as AlignmentFilesMetadata;
            if (another == null) return false;
            if (another._trackType != _trackType) return false;
            if (another._entries.Length != _entries.Length) return false;

            for (int i = 0; i < _entries.Length; i++)
            {
                if (!_entries[i].Equals(another._entries[i])) return false;
            }

            return true;
        }

        /// <summary>
        /// Reuses the existing entry objects and their byte arrays, unlike Copy, which duplicates
        /// each entry's content. Going through the constructor reruns the validation.
        /// </summary>
        public AlignmentFilesMetadata CloneWithNewTrackType(DesignTrackType newType)
        {
            return new AlignmentFilesMetadata(newType, _entries);
        }

        /// <summary>
        /// Transform always throws NotSupportedException, so callers are expected to check this
        /// flag first.
        /// </summary>
        internal sealed override bool SupportsTransform { get { return false; } }

        internal sealed override void Transform(Func<double, double> scale)
        {
            throw new NotSupportedException();
        }

        internal sealed override GenericMetadata Copy()
        {
            var array = _entries.Select(x => x.Copy()).ToArray();
            return new AlignmentFilesMetadata(TrackType, array);
        }

        /// <summary>
        /// Writes the track type, then the entry count, then each entry in array order.
        /// ReadMetadata reads in the same order, and CalculateLength must count exactly these bytes
        /// along with the other four-byte fields listed in its baseLength.
        /// </summary>
        protected override int WriteCustomData(byte[] buffer, int offset)
        {
            var count = _entries.Length;

            offset = ByteConverter.Write(buffer, offset, (int)TrackType);
            offset = ByteConverter.Write(buffer, offset, count);

            foreach (var entry in _entries)
            {
                offset = entry.WriteTo(buffer, offset);
            }

            return offset;
        }

        /// <summary>
        /// Versions up to ClassVersion use this layout, and a newer version throws
        /// NotSupportedException carrying the version number. The result goes through the public
        /// constructor, so a stream lacking Axis, Gradient or Cant, or repeating a type, fails the
        /// same validation as direct construction.
        /// </summary>
        internal static int ReadMetadata(int version, byte[] buffer, int offset, out GenericMetadata metadata)
        {
            if (version <= ClassVersion)
            {
                int type;
                offset = ByteConverter.Read(buffer, offset, out type);

                int count;
                offset = ByteConverter.Read(buffer, offset, out count);
                // Rejects negative counts and counts larger than the bytes left before the array
                // is allocated. Every entry takes more than one byte, so a larger count cannot be
                // valid: with 40 bytes left, a count of 50 throws InvalidDataException.
                if (count < 0 || count > buffer.Length - offset)
                {
                    throw new InvalidDataException();
                }
                var files = new AlignmentFilesMetadataEntry[count];
                for (var i = 0; i < count; i++)
                {
                    offset = AlignmentFilesMetadataEntry.ReadFrom(buffer, offset, out files[i]);
                }

                metadata = new AlignmentFilesMetadata((DesignTrackType)type, files);
            }
            else
            {
                throw new NotSupportedException(version.ToString());
            }

            return offset;
        }

        private void CheckFIleExists(FileType type)
        {
            var file = _entries.SingleOrDefault(x => x.Type == type);

            if (file == null)
            {
                throw new ArgumentException(ResourceStrings.GetString(45069) + type);
            }
        }

        private static int CalculateLength(IEnumerable<AlignmentFilesMetadataEntry> files)
        {
            const int baseLength = 4 + 4 + 4 + 4 + 4; // class version, metadata type, track type (int), number of entries, length of entry (int)
            // For example, entries whose GetSerializedSize values are 30 and 50 give 20 + 80 = 100
            // bytes.
            return baseLength + files.Sum(x => x.GetSerializedSize());
        }

    }
}
