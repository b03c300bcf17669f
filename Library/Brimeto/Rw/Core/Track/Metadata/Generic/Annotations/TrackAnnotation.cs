using System;
using System.Runtime.Serialization;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.Track.Metadata.Generic.Annotations
{
    /// <summary>
    ///     Represents a track annotation which refers to one or more track positions, e.g. speed limit.
    /// </summary>
    public abstract class TrackAnnotation : IEquatable<TrackAnnotation>
    {
        readonly TrackAnnotationType type;

        /// <summary>
        ///     Gets the type of annotation.
        /// </summary>
        public TrackAnnotationType Type => this.type;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TrackAnnotation" /> class.
        /// </summary>
        /// <param name="type">The type of the annotation.</param>
        protected TrackAnnotation(TrackAnnotationType type)
        {
            this.type = type;
        }

        /// <summary>
        ///     Gets the size in bytes.
        /// </summary>
        internal int GetSerializedSize()
        {
            // The 7 bytes cover the header: two marker bytes, one type byte and a 4-byte size.
            return 7 + this.GetSizeInBytesOfCustomData();
        }

        internal int Serialize(byte[] buffer, int offset)
        {
            var size = GetSizeInBytesOfCustomData();

            // The two marker bytes let Deserialize detect a misaligned or foreign buffer before
            // trusting the type and size that follow.
            buffer[offset++] = (byte)'A';// Annotation!
            buffer[offset++] = (byte)'n';
            // The type is stored in a single byte, so only type values from 0 to 255 round-trip.
            buffer[offset++] = (byte)this.Type;
            offset = ByteConverter.Write(buffer, offset, size);
            offset = WriteCustomData(buffer, offset);
            return offset;
        }

        internal static int Deserialize(byte[] buffer, int offset, out TrackAnnotation metadata)
        {
            // Both marker bytes must match; otherwise the reader is not at the start of an
            // annotation and reading stops with an exception.
            if (buffer[offset++] != 'A' || buffer[offset++] != 'n')
            {
                throw new SerializationException();
            }

            var type = (TrackAnnotationType)buffer[offset++];

            offset = ByteConverter.Read(buffer, offset, out int size);

            switch (type)
            {
                case TrackAnnotationType.Point:
                    return TrackPointAnnotation.ReadPointAnnotation(buffer, offset, type, size, out metadata);
                case TrackAnnotationType.Image:
                case TrackAnnotationType.Marker:
                    return TrackImageAnnotation.ReadImageAnnotation(buffer, offset, type, size, out metadata);
                // Unknown types are kept as raw bytes using the stored size, so annotations from
                // newer writers survive a read and rewrite.
                default:
                    var customData = new byte[size];
                    Array.Copy(buffer, offset, customData, 0, size);
                    metadata = new BinaryTrackAnnotation(type, customData);
                    return offset + size;
            }
        }

        /// <summary>
        ///     Writes the specific content of the annotation into a buffer and returns the updated offset.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        /// <param name="offset">The offset.</param>
        protected abstract int WriteCustomData(byte[] buffer, int offset);

        /// <summary>
        ///     Gets the size in bytes of the specific content.
        /// </summary>
        protected abstract int GetSizeInBytesOfCustomData();

        /// <summary>
        ///     Create a deep copy of the current instance.
        /// </summary>
        protected internal abstract TrackAnnotation Copy();

        /// <summary>
        /// Gets a value indicating whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        public abstract bool Equals(TrackAnnotation other);

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>
        /// A string that represents the current object.
        /// </returns>
        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
