namespace Brimeto.Rw.Core.Track.Metadata.Generic.ParallelOffset
{
    using System;
    using Serialization;

    /// <summary>
    /// Metadata representing data about track offset and direction.
    /// </summary>
    public sealed class ParallelOffsetTrackMetadata : GenericMetadata
    {
        /// <summary> Size of the serialized data in bytes. </summary>
        private const int UicDataSize = 30;

        /// <summary> Lateral distance from spline. </summary>
        private readonly double lateral;

        /// <summary> Height offset from spline. </summary>
        private readonly double height;

        /// <summary> Value indicating if parallelism is to be calculated perpendicular to the cant section of the spline. </summary>
        private readonly bool perpendicularToCant;

        /// <summary> Value indicating if parallelism is to be calculated perpendicular to the gradient of the spline. </summary>
        private readonly bool perpendicularToGradient;

        /// <summary>
        /// <para>
        /// Initializes a new instance of the <see cref="ParallelOffsetTrackMetadata" /> class.
        /// </para>
        /// <para>
        /// An instance of this class can be used to hold parallel offset track data.
        /// Parallel offset track data provides details on the track's position and orientation.
        /// </para>
        /// </summary>
        /// <param name="lateral">
        /// The lateral distance from the spline.
        /// </param>
        /// <param name="height">
        /// The height offset from the spline.
        /// </param>
        /// <param name="perpendicularToCant">
        /// The value indicating if parallelism is to be calculated perpendicular to the cant section of the spline.
        /// </param>
        /// <param name="perpendicularToGradient">
        /// The value indicating if parallelism is to be calculated perpendicular to the gradient of the spline.
        /// </param>
        public ParallelOffsetTrackMetadata(double lateral, double height, bool perpendicularToCant, bool perpendicularToGradient)
            : base(UicDataSize, GenericMetadataType.ParallelOffsetTrack, 1)
        {
            // All four values are stored as given, with no range checks; a negative lateral or
            // height is kept as it stands.
            this.lateral = lateral;
            this.height = height;
            this.perpendicularToCant = perpendicularToCant;
            this.perpendicularToGradient = perpendicularToGradient;
        }

        /// <summary>
        /// Gets the lateral distance from the spline.
        /// </summary>
        public double Lateral
        {
            get
            {
                return this.lateral;
            }
        }

        /// <summary>
        /// Gets the height offset from the spline.
        /// </summary>
        public double Height
        {
            get
            {
                return this.height;
            }
        }

        /// <summary>
        /// Gets a value indicating whether parallelism is to be calculated perpendicular to the cant section of the spline.
        /// </summary>
        public bool PerpendicularToCant
        {
            get
            {
                return this.perpendicularToCant;
            }
        }

        /// <summary>
        /// Gets a value indicating whether parallelism is to be calculated perpendicular to the gradient of the spline.
        /// </summary>
        public bool PerpendicularToGradient
        {
            get
            {
                return this.perpendicularToGradient;
            }
        }

        /// <summary>
        /// Offsets are absolute distances, so this metadata does not take part in scaling
        /// transforms, and Transform throws.
        /// </summary>
        internal override bool SupportsTransform
        {
            get { return false; }
        }

        internal override void Transform(Func<double, double> multiplier)
        {
            throw new NotSupportedException();
        }

        internal override GenericMetadata Copy()
        {
            // The copy is made from the getters, so it carries the same four values and a new
            // instance with its own base data.
            return new ParallelOffsetTrackMetadata(this.Lateral, this.Height, this.PerpendicularToCant, this.PerpendicularToGradient);
        }

        /// <summary>
        /// Test whether equal to other object.
        /// </summary>
        /// <param name="other">Object to compare agains.</param>
        /// <returns>True if equal.</returns>
        public override bool Equals(GenericMetadata other)
        {
            var metadata = other as ParallelOffsetTrackMetadata;
            if (metadata == null)
            {
                return false;
            }

            // Doubles are compared with Equals, so two NaN values count as equal here, whereas ==
            // would treat them as different.
            return this.PerpendicularToCant == metadata.PerpendicularToCant
                   && this.PerpendicularToGradient == metadata.PerpendicularToGradient
                   && this.Lateral.Equals(metadata.Lateral)
                   && this.Height.Equals(metadata.Height);
        }

        /// <summary>
        /// Serialize the data into the provided byte array from given offset.
        /// </summary>
        /// <param name="buffer">The byte array to serialize to.</param>
        /// <param name="offset">The offset in the byte array to start at.</param>
        /// <returns>Updated offset.</returns>
        protected override int WriteCustomData(byte[] buffer, int offset)
        {
            // Field order here must match the read order in DeserializeParallelOffset; swapping
            // any two writes would make old data load with values in the wrong fields.
            offset = ByteConverter.Write(buffer, offset, this.Lateral);
            offset = ByteConverter.Write(buffer, offset, this.Height);
            offset = ByteConverter.Write(buffer, offset, this.PerpendicularToCant);
            offset = ByteConverter.Write(buffer, offset, this.PerpendicularToGradient);
            return offset;
        }

        /// <summary>
        /// Static deserializer.
        /// </summary>
        /// <param name="version">Generic metadata version.</param>
        /// <param name="buffer">Byte array.</param>
        /// <param name="offset">Offset in array.</param>
        /// <param name="result">Serialized metadata.</param>
        /// <returns>Index after deserialization.</returns>
        internal static int DeserializeParallelOffset(int version, byte[] buffer, int offset, out GenericMetadata result)
        {
            // Only version 1 is understood, because the layout of two doubles followed by two
            // booleans is fixed to that version passed to the base constructor.
            if (version != 1)
            {
                throw new NotSupportedException();
            }

            double lat, height;
            bool perpCant, perpGrad;
            // Reads happen in the same order as WriteCustomData writes: lateral, height, cant
            // flag, gradient flag.
            offset = ByteConverter.Read(buffer, offset, out lat);
            offset = ByteConverter.Read(buffer, offset, out height);
            offset = ByteConverter.Read(buffer, offset, out perpCant);
            offset = ByteConverter.Read(buffer, offset, out perpGrad);
            result = new ParallelOffsetTrackMetadata(lat, height, perpCant, perpGrad);
            return offset;
        }
    }
}
