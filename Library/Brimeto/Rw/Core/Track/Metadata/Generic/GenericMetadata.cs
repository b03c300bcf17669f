/*
 * Turns track metadata records into byte arrays and back, each record being a fixed header (type
 * code, type version, total size) followed by type-specific data. Serialize writes the header and
 * then asks the subclass to append its own bytes through WriteCustomData. Deserialize reads the
 * header, picks a type-specific reader by the type code and checks that exactly the declared
 * number of bytes was used. Records whose type is unknown, or whose reader throws, are kept as
 * OpaqueMetadata holding the raw payload, so they can be written back out unchanged.
 */
using System;
using System.Globalization;
using System.IO;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.Track.Metadata.Generic
{
    public abstract class GenericMetadata : IEquatable<GenericMetadata>
    {
        /// <summary>
        /// Covers the three int header fields (type, version, size) that Serialize writes before
        /// the custom data; SizeInBytes always includes it.
        /// </summary>
        protected internal const int HeaderSize = 12;

        private readonly int sizeInBytes;
        private readonly GenericMetadataType type;
        private readonly int typeVersion;

        protected GenericMetadata(int sizeInBytes, GenericMetadataType type, int typeVersion)
        {
            this.sizeInBytes = sizeInBytes;
            this.type = type;
            this.typeVersion = typeVersion;
        }

        internal int SizeInBytes => this.sizeInBytes;

        internal GenericMetadataType MetadataType => this.type;

        internal int TypeVersion => this.typeVersion;

        internal abstract bool SupportsTransform { get; }

        public abstract bool Equals(GenericMetadata other);

        internal abstract void Transform(Func<double, double> station);

        internal abstract GenericMetadata Copy();

        public override string ToString() => string.Format(NumberFormatInfo.InvariantInfo, "Type: {0}, typeVersion: {1})", this.MetadataType, this.TypeVersion);

        /// <summary>
        /// The buffer is sized from SizeInBytes, so a subclass must report a size equal to the
        /// header plus exactly what its WriteCustomData writes.
        /// </summary>
        internal byte[] Serialize()
        {
            var b = new byte[this.SizeInBytes];
            var o = 0;

            o = ByteConverter.Write(b, o, (int) this.MetadataType);
            o = ByteConverter.Write(b, o, this.TypeVersion);
            o = ByteConverter.Write(b, o, this.SizeInBytes);
            o = this.WriteCustomData(b, o);

            return b;
        }

        /// <summary>
        /// Returns the offset just past the record; size in the header counts the header itself, so
        /// a record with size 40 starting at offset 100 must end at 140.
        /// </summary>
        internal static int Deserialize(byte[] buffer, int offset, out GenericMetadata result)
        {
            // Start of the record, kept so the final check can compare against start plus declared
            // size.
            var o = offset;
            
            offset = ByteConverter.Read(buffer, offset, out int rawType);
            offset = ByteConverter.Read(buffer, offset, out int typeVersion);
            offset = ByteConverter.Read(buffer, offset, out int size);

            var type = (GenericMetadataType) rawType;
            try
            {
                switch (type)
                {
                    case GenericMetadataType.TrackHeightOffsetMetadata:
                        offset = HeightOffset.TrackHeightOffsetMetadata.DeserializeHeightOffset(typeVersion, buffer, offset, out result);
                        break;
                    case GenericMetadataType.AlignmentFilesMetadata:
                        offset = AlignmentFiles.AlignmentFilesMetadata.ReadMetadata(typeVersion, buffer, offset, out result);
                        break;
                    case GenericMetadataType.TrackSpeed:
                        offset = TrackSpeed.TrackSpeedMetadata.ReadTrackSpeed(typeVersion, buffer, offset, out result);
                        break;
                    case GenericMetadataType.ParallelOffsetTrack:
                        offset = ParallelOffset.ParallelOffsetTrackMetadata.DeserializeParallelOffset(typeVersion, buffer, offset, out result);
                        break;
                    case GenericMetadataType.Annotations:
                        offset = Annotations.TrackAnnotationMetadata.ReadMetadata(typeVersion, buffer, offset, out result);
                        break;
                    case GenericMetadataType.BSplineTrackExtensionDataV1:
                        offset = BSplineTrackExtensionData.DeserializeBSplineData(typeVersion, buffer, offset, out result);
                        break;
                    case GenericMetadataType.ChainageScalePoints:
                        offset = ChainageScalePoints.ChainageScalePointsMetadata.Deserialize(typeVersion, buffer, offset, out result);
                        break;
                    case GenericMetadataType.StringDictionary:
                        offset = StringDictionaryMetadata.Deserialize(typeVersion, buffer, offset, out result);
                        break;
                    // Unknown type codes are kept as raw bytes rather than rejected.
                    default:
                        offset = OpaqueMetadata.Deserialize(size, type, typeVersion, buffer, offset, out result);
                        break;
                }
            }
            catch
            {
                // If a type-specific reader threw, offset was never reassigned and still points
                // just past the header, so the payload is reread from there as opaque bytes.
                offset = OpaqueMetadata.Deserialize(size, type, typeVersion, buffer, offset, out result);
            }

            if (offset != o + size)
            {
                throw new InvalidDataException(string.Format(NumberFormatInfo.InvariantInfo, "Unexpected number of bytes read, estimated {0}, size {1}, actual {2}", o, size, offset));
            }

            return offset;
        }

        protected abstract int WriteCustomData(byte[] buffer, int offset);
    }
    
    /// <summary>
    /// Holds the payload of a record it cannot interpret as an untouched byte array, so Serialize
    /// reproduces the original bytes.
    /// </summary>
    internal sealed class OpaqueMetadata : GenericMetadata
    {
        private readonly byte[] bytes;

        public static int Deserialize(int size, GenericMetadataType type, int typeVersion, byte[] buffer, int offset, out GenericMetadata result)
        {
            // Computed as a long so a size below HeaderSize or near int.MaxValue cannot overflow;
            // a negative length or one running past the buffer end is rejected.
            var length = (long) size - HeaderSize;
            if (length < 0 || length > buffer.Length - (long) offset)
            {
                throw new InvalidDataException(string.Format(NumberFormatInfo.InvariantInfo, "Invalid metadata size {0}", size));
            }

            var buf = new byte[length];
            Array.Copy(buffer, offset, buf, 0, buf.Length);
            offset += buf.Length;
            result = new OpaqueMetadata(size, type, typeVersion, buf);
            return offset;
        }

        internal OpaqueMetadata(int sizeInBytes, GenericMetadataType type, int typeVersion, byte[] bytes) : base(sizeInBytes, type, typeVersion)
        {
            // Invariant relied on by Equals and WriteCustomData: the payload is exactly size minus
            // header bytes long.
            if (bytes.Length != sizeInBytes - HeaderSize)
            {
                throw new ArgumentException();
            }

            this.bytes = bytes;
        }

        public override bool Equals(GenericMetadata other)
        {
            var o2 = other as OpaqueMetadata;

            if (o2 == null || this.MetadataType != o2.MetadataType || this.TypeVersion != o2.TypeVersion)
            {
                return false;
            }

            if (this.SizeInBytes != o2.SizeInBytes)
            {
                return false;
            }

            // Both payloads have the same length here because equal SizeInBytes plus the
            // constructor invariant fix it at SizeInBytes minus HeaderSize.
            var end = this.bytes.Length;
            for (var i = 0; i < end; i++)
            {
                if (this.bytes[i] != o2.bytes[i])
                {
                    return false;
                }
            }

            return true;
        }

        internal override bool SupportsTransform => false;

        internal override void Transform(Func<double, double> station)
        {
            throw new NotSupportedException();
        }

        internal override GenericMetadata Copy()
        {
            // Cloned so the copy and the original never share a mutable payload.
            var bytes = (byte[]) this.bytes.Clone();
            return new OpaqueMetadata(this.SizeInBytes, this.MetadataType, this.TypeVersion, bytes);
        }

        protected override int WriteCustomData(byte[] buffer, int offset)
        {
            var length = this.SizeInBytes - HeaderSize;

            Array.Copy(this.bytes, 0, buffer, offset, length);

            return offset + length;
        }
    }

}
