/*
 * Represents one alignment file as its type, bare file name, chainage flag and raw bytes, and
 * encodes and decodes that record for AlignmentFilesMetadata. An entry is built either from a path
 * on disk through TryCreate or directly from bytes. GetSerializedSize, WriteTo and ReadFrom must
 * stay in step on the field order: type, flag, content length, name, content.
 */
using System;
using System.IO;
using System.Linq;

using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.Track.Metadata.Generic.AlignmentFiles
{
    public sealed class AlignmentFilesMetadataEntry : IEquatable<AlignmentFilesMetadataEntry>
    {
        private readonly AlignmentFilesMetadata.FileType _type;
        private readonly string _fileName;
        private readonly bool _refersToChainage;
        private readonly byte[] _content;

        public static bool TryCreate(AlignmentFilesMetadata.FileType type, string fileName, out AlignmentFilesMetadataEntry entry)
        {
            return TryCreate(type, fileName, false, out entry);
        }

        /// <summary>
        /// Returns false only when File.Exists reports no file, and errors from File.ReadAllBytes
        /// still throw. Only the name part of the path is kept, so any path ending in axis.txt is
        /// stored as axis.txt.
        /// </summary>
        public static bool TryCreate(AlignmentFilesMetadata.FileType type, string fileName, bool refersToChainage, out AlignmentFilesMetadataEntry entry)
        {
            if (!File.Exists(fileName))
            {
                entry = null;
                return false;
            }

            var content = File.ReadAllBytes(fileName);
            var shortFileName = Path.GetFileName(fileName);
            entry = new AlignmentFilesMetadataEntry(type, shortFileName, refersToChainage, content);
            return true;
        }

        /// <summary>
        /// content is stored by reference, so the caller's array and Content remain the same
        /// object.
        /// </summary>
        public AlignmentFilesMetadataEntry(AlignmentFilesMetadata.FileType type, string fileName, bool refersToChainage, byte[] content)
        {
            _type = type;
            _fileName = fileName;
            _refersToChainage = refersToChainage;
            _content = content;
        }

        internal AlignmentFilesMetadata.FileType Type
        {
            get { return _type; }
        }

        internal string FileName
        {
            get { return _fileName; }
        }

        internal bool RefersToChainage
        {
            get { return _refersToChainage; }
        }

        internal byte[] Content
        {
            get { return _content; }
        }

        /// <summary>
        /// Duplicates the content bytes so that the copy shares no mutable array with this entry.
        /// </summary>
        internal AlignmentFilesMetadataEntry Copy()
        {
            var array = new byte[Content.Length];
            Array.Copy(Content, array, Content.Length);
            return new AlignmentFilesMetadataEntry(Type, FileName, RefersToChainage, array);
        }

        /// <summary>
        /// Content is compared byte by byte, so two entries holding equal bytes in different arrays
        /// are equal.
        /// </summary>
        public bool Equals(AlignmentFilesMetadataEntry other)
        {
            if (other == null) return false;
            if (this == other) return true;
            if (Type != other.Type) return false;
            if (FileName != other.FileName) return false;
            if (RefersToChainage != other.RefersToChainage) return false;
            if (!Content.SequenceEqual(other.Content)) return false;
            return true;
        }

        internal int GetSerializedSize()
        {
            // For example, a 100-byte content gives 9 + 100 plus whatever ByteConverter.SizeOf
            // returns for the name.
            var baseLength = 4 + // type (int)
                             1 + // flag refers to chainage (bool)
                             4; // content size (int)

            baseLength += ByteConverter.SizeOf(FileName);
            baseLength += Content.Length;

            return baseLength;
        }

        internal int WriteTo(byte[] buffer, int offset)
        {
            offset = ByteConverter.Write(buffer, offset, (int)Type);

            offset = ByteConverter.Write(buffer, offset, RefersToChainage);

            var count = Content.Length;
            // The content length is written before the name even though the content bytes follow
            // the name, and ReadFrom depends on this order.
            offset = ByteConverter.Write(buffer, offset, count);
            offset = ByteConverter.Write(buffer, offset, FileName);

            Array.Copy(Content, 0, buffer, offset, count);
            offset += count;
            return offset;
        }

        internal static int ReadFrom(byte[] buffer, int offset, out AlignmentFilesMetadataEntry entry)
        {
            int type;
            offset = ByteConverter.Read(buffer, offset, out type);

            bool refersToChainage;
            offset = ByteConverter.Read(buffer, offset, out refersToChainage);

            int length;
            offset = ByteConverter.Read(buffer, offset, out length);

            string name;
            offset = ByteConverter.Read(buffer, offset, out name);

            // The length was read before the name but is checked only after the name is consumed,
            // against the bytes that remain past it. A negative or oversized length throws
            // InvalidDataException before any allocation.
            if (length < 0 || length > buffer.Length - offset)
            {
                throw new InvalidDataException();
            }

            var content = new byte[length];

            Array.Copy(buffer, offset, content, 0, length);
            offset += length;
            entry = new AlignmentFilesMetadataEntry((AlignmentFilesMetadata.FileType)type, name, refersToChainage, content);
            return offset;
        }
    }
}
