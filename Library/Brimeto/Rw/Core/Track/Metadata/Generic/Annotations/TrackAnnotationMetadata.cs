/*
 * Holds a track's annotations as generic metadata and converts them to and from bytes. The
 * constructor snapshots the annotations and gives the base a payload size: a 16-byte header plus
 * each annotation's serialized size. WriteCustomData writes a count followed by each annotation,
 * and ReadMetadata reads that same layout back through TrackAnnotation.Deserialize. Transform
 * rescales point and image stations in place, and Copy builds a deep copy by copying each
 * annotation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.Track.Metadata.Generic.Annotations
{
    /// <summary>
    /// Represents the track annotations metadata in the attributes file.
    /// </summary>
    public sealed class TrackAnnotationMetadata : GenericMetadata
    {
        //--Fields--
        private const int SupportedVersion = 1;
        /// <summary>
        /// This fixed part is added to the annotations' serialized sizes to give the payload size;
        /// for example, annotations of 30 and 25 bytes give 16 + 55 = 71.
        /// </summary>
        private const int BytesOfMetadataPayloadDataHeader = 16;
        private readonly TrackAnnotation[] _annotations;
        //--Constructor--
        /// <summary>
        /// Initializes a new instance of the <see cref="TrackAnnotationMetadata"/>
        /// class.
        /// </summary>
        /// <param name="annotations">
        /// An list containing the <see cref="TrackAnnotation"/> instances
        /// comprising the annotations list.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="annotations"/> is <c>null</c>/&#160;<c>Nothing</c>.
        /// </exception>
        public TrackAnnotationMetadata(IList<TrackAnnotation> annotations)
            : base(GetSizeInBytesOfPayloadData(annotations), GenericMetadataType.Annotations, SupportedVersion)
        {
            if (annotations == null) { throw new ArgumentNullException(nameof(annotations)); }
            // ToArray copies the list, so later changes to the caller's list don't reach this
            // instance.
            _annotations = annotations.ToArray();
        }

        /// <summary>
        /// Gets the annotations that comprise the track annotations metadata.
        /// </summary>
        /// <returns>
        /// The annotations that comprise the track annotations metadata.
        /// </returns>
        public TrackAnnotation[] Annotations { get { return _annotations; } }

        internal override bool SupportsTransform { get { return true; } }

        public override bool Equals(GenericMetadata other)
        {
            return other is TrackAnnotationMetadata castOther
                && this.Annotations.SequenceEqual(castOther.Annotations);
        }

        internal override void Transform(Func<double, double> scale)
        {
            if (this.Annotations == null) { return; }

            for (int location = 0; location < this.Annotations.Length; location++)
            {
                // Each slot gets a new annotation built by ApplyScale, and the array returned by
                // Annotations sees the result.
                this.Annotations[location] = ApplyScale(this.Annotations[location], scale);
            }
        }

        private static TrackAnnotation ApplyScale(TrackAnnotation annotation, Func<double, double> scale)
        {
            // Only point and image annotations can be rescaled.
            if (annotation is TrackPointAnnotation castAnnotation)
            {
                // Name and Code are carried over unchanged; only the station passes through scale.
                return new TrackPointAnnotation(scale(castAnnotation.LocalStation), castAnnotation.Name, castAnnotation.Code);
            }
            if (annotation is TrackImageAnnotation imageAnnotation)
            {
                // The automatic flag is recovered from Type, so the rebuilt annotation keeps
                // CameraAutomaticPhoto or CameraManualPhoto.
                return new TrackImageAnnotation(scale(imageAnnotation.LocalStation), imageAnnotation.ImageFileName, imageAnnotation.Type == TrackAnnotationType.CameraAutomaticPhoto, imageAnnotation.Code);
            }
            // Any other kind throws here, so Transform stops partway. Elements already rescaled
            // stay rescaled.
            throw new NotSupportedException(annotation.Type.ToString());
        }

        internal override GenericMetadata Copy()
        {
            int size = this.Annotations.Length;
            TrackAnnotation[] copyArray = new TrackAnnotation[size];
            for (int location = 0; location < size; location++)
            {
                // Each annotation's own Copy is used, so the new metadata shares no annotation
                // objects with this one.
                copyArray[location] = this.Annotations[location].Copy();
            }
            return new TrackAnnotationMetadata(copyArray);
        }

        protected override int WriteCustomData(byte[] buffer, int offset)
        {
            int count = this.Annotations.Length;
            offset = ByteConverter.Write(buffer, offset, count);
            TrackAnnotation[] annotations = this.Annotations;
            for (int location = 0; location < annotations.Length; location++)
            {
                TrackAnnotation annotation = annotations[location];
                // The expected end is taken before serializing. If Serialize advances by a
                // different amount than GetSerializedSize reported, the payload size given to the
                // base would not match the bytes written, so a SerializationException is thrown.
                int afterAnnotationByteLocation = offset + annotation.GetSerializedSize();
                offset = annotation.Serialize(buffer, offset);
                if (offset != afterAnnotationByteLocation) { throw new SerializationException(); }
            }
            return offset;
        }

        internal static int ReadMetadata(int version, byte[] buffer, int offset, out GenericMetadata metadata)
        {
            if (version != SupportedVersion) { throw new NotSupportedException(); }
            offset = ByteConverter.Read(buffer, offset, out int count);
            // A negative count, or one larger than the bytes left, is rejected before the array is
            // allocated; for example, with 10 bytes left a count of 20 throws.
            if (count < 0 || count > buffer.Length - offset) { throw new SerializationException(); }
            TrackAnnotation[] annotations = new TrackAnnotation[count];
            for (int location = 0; location < count; location++)
            {
                // Deserialize returns the offset after each annotation, so annotations are read
                // back to back in the order they were written.
                offset = TrackAnnotation.Deserialize(buffer, offset, out annotations[location]);
            }
            metadata = new TrackAnnotationMetadata(annotations);
            return offset;
        }

        //--Helper functions--
        private static int GetSizeInBytesOfPayloadData(IList<TrackAnnotation> annotations)
        {
            // A null list yields -1 rather than throwing from Sum while the base constructor's
            // arguments are evaluated.
            if (annotations == null) { return -1; }
            return BytesOfMetadataPayloadDataHeader + annotations.Sum(annotation => annotation.GetSerializedSize());
        }
    }
}
