using System;
using System.Text;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.Track.Metadata.Generic.Annotations
{
    /// <summary>
    /// Represents an image annotation in an attributes file.
    /// </summary>
    public sealed class TrackImageAnnotation : TrackAnnotation
    {
        //--Fields--
        private static readonly Encoding Utf8 = Encoding.UTF8;
        /// <summary>
        /// Zero byte used as the separator between the file name and the code in the serialized
        /// data.
        /// </summary>
        private const byte IndexOfStartOfStringNullCharacterInTrackNameData = 0;
        private readonly double _localStation;
        private readonly string _imgFileName;
        private readonly string _code;
        //--Constructor--
        /// <summary>
        /// Initializes a new instance of the <see cref="TrackImageAnnotation"/>
        /// class.
        /// </summary>
        /// <param name="localStation">
        /// The distance to the horizontal point along the track's
        /// horizontalal alignment measured from the station equation in advance but
        /// corrected for grid scale factor.
        /// </param>
        /// <param name="imgFileName">
        /// The name of the image file associated with the annotation.
        /// </param>
        /// <param name="automatic">
        /// <c>true</c> if the annotation is automatic.
        /// </param>
        /// <param name="code">
        /// A code for categorizing or identifying the annotation.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="localStation"/> is <see cref="double.NaN"/> or
        /// infinity.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="imgFileName"/> is <c>null</c>/<c>Nothing</c> or is
        /// white space (as defined by 
        /// <see cref="String.IsNullOrWhiteSpace(String)"/>).
        /// </exception>
        public TrackImageAnnotation(double localStation, string imgFileName, bool automatic, string code)
            : this(automatic ? TrackAnnotationType.CameraAutomaticPhoto : TrackAnnotationType.CameraManualPhoto, localStation, imgFileName, code)
        {
        }

        /// <summary>
        /// Takes the type directly so that deserialization and Copy keep the stored automatic or
        /// manual photo type. The public constructor maps the bool onto one of those two types.
        /// </summary>
        private TrackImageAnnotation(TrackAnnotationType type, double localStation, string imgFileName, string code)
            : base(type)
        {
            // A NaN or infinite station is rejected, so every stored station is finite.
            if (Double.IsNaN(localStation) || Double.IsInfinity(localStation)) { throw new ArgumentOutOfRangeException(nameof(localStation)); }

            // An image file name is required. Unlike a point annotation, a code alone is not
            // enough.
            if (string.IsNullOrWhiteSpace(imgFileName)) { throw new ArgumentNullException(nameof(imgFileName)); }

            _localStation = localStation;
            _imgFileName = imgFileName ?? string.Empty;
            // A null code is stored as empty, so Equals, serialization and ToString never meet
            // null.
            _code = code ?? string.Empty;
        }

        /// <summary>
        /// Gets the distance to the horizontal point along the track's horizontal
        /// alignment measured from the station equation in advance but corrected
        /// for grid scale factor.
        /// </summary>
        /// <returns>
        /// The distance to the horizontal point along the track's horizontal
        /// alignment measured from the station equation in advance but corrected
        /// for grid scale factor.
        /// </returns>
        public double LocalStation { get { return _localStation; } }

        /// <summary>
        /// Gets the name of the image file associated with the annotation.
        /// </summary>
        /// <returns>
        /// The name of the image file associated with the annotation.
        /// </returns>
        public string ImageFileName { get { return _imgFileName; } }

        /// <summary>
        /// Gets a code for categorizing or identifying the annotation.
        /// </summary>
        /// <returns>
        /// A code for categorizing or identifying the annotation.
        /// </returns>
        public string Code { get { return _code; } }

        /// <summary>
        /// Custom data is an 8-byte station followed by the UTF-8 name, a zero byte, then the UTF-8
        /// code. customDataSize covers all of it.
        /// </summary>
        internal static int ReadImageAnnotation(byte[] array, int location, TrackAnnotationType type, int customDataSize, out TrackAnnotation result)
        {
            location = ByteConverter.Read(array, location, out double additionalData);
            // Bytes left for the strings after the station. For example, a customDataSize of 20
            // leaves 12.
            int stringDataSize = customDataSize - sizeof(double);
            // IndexOf returns -1 when no zero byte is found, which makes the count negative and
            // selects the else branch.
            int imgNameByteCount = Array.IndexOf(array, IndexOfStartOfStringNullCharacterInTrackNameData, location, stringDataSize) - location;
            string name;
            string code;
            if (imgNameByteCount >= 0)
            {
                name = Utf8.GetString(array, location, imgNameByteCount);
                // The code takes whatever follows the separator. For example, 12 string bytes with
                // the zero at relative index 7 give a 7-byte name and a 4-byte code.
                code = Utf8.GetString(array, location + imgNameByteCount + 1, stringDataSize - imgNameByteCount - 1);
            }
            else
            {
                // With no separator, every string byte is the name and the code is empty.
                name = Utf8.GetString(array, location, stringDataSize);
                code = string.Empty;
            }
            // Advances past the whole string region whichever branch was taken, so the next record
            // starts at the right place.
            location += stringDataSize;
            // Throws ArgumentNullException if the decoded name is empty or white space.
            result = new TrackImageAnnotation(type, additionalData, name, code);
            return location;
        }

        /// <summary>
        /// The layout must stay in step with ReadImageAnnotation and with
        /// GetSizeInBytesOfCustomData.
        /// </summary>
        protected override int WriteCustomData(byte[] buffer, int offset)
        {
            //--Write local station--
            offset = ByteConverter.Write(buffer, offset, LocalStation);

            //--Write image file name--
            offset += Utf8.GetBytes(this.ImageFileName, 0, this.ImageFileName.Length, buffer, offset);

            //--Write null terminator and code--
            buffer[offset++] = IndexOfStartOfStringNullCharacterInTrackNameData;
            // GetBytes returns the bytes written, which can exceed the character count for
            // non-ASCII text.
            offset += Utf8.GetBytes(this.Code, 0, this.Code.Length, buffer, offset);
            return offset;
        }

        /// <summary>
        /// Counts UTF-8 bytes, not characters. For example, "é.jpg" has 5 characters but 6 bytes.
        /// </summary>
        protected override int GetSizeInBytesOfCustomData()
        {
            return sizeof(double) + Utf8.GetByteCount(this.ImageFileName) + sizeof(byte) + Utf8.GetByteCount(this.Code);
        }

        protected internal override TrackAnnotation Copy()
        {
            return new TrackImageAnnotation(this.Type, this.LocalStation, this.ImageFileName, this.Code);
        }

        /// <summary>
        /// The Type check keeps an automatic photo distinct from a manual photo that has the same
        /// station, file and code.
        /// </summary>
        public override bool Equals(TrackAnnotation other)
        {
            if (other == null) { return false; }
            if (other.Type != this.Type) { return false; }
            if (!(other is TrackImageAnnotation castOther)) { return false; }
            // double.Equals is used, so exact bit-level station differences count as unequal.
            if (!this.LocalStation.Equals(castOther.LocalStation)) { return false; }
            if (!this.ImageFileName.Equals(castOther.ImageFileName)) { return false; }
            return this.Code.Equals(castOther.Code);
        }

        public override string ToString()
        {
            var nfi = System.Globalization.NumberFormatInfo.InvariantInfo;
            {
                if (!string.IsNullOrEmpty(this.Code))
                {
                    return string.Format(nfi, "{{ {0}, {1:R}, {2}, {3} }}", this.LocalStation, this.ImageFileName, this.Code, this.Type);
                }
                return string.Format(nfi, "{{ {0}, {1:R}, {2} }}", this.LocalStation, this.ImageFileName, this.Type);
            }
        }
    }
}
