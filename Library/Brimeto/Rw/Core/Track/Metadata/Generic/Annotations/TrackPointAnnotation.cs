using System;
using System.Text;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.Track.Metadata.Generic.Annotations
{
    /// <summary>
    /// Represents a point annotation in an attributes file.
    /// </summary>
    public sealed class TrackPointAnnotation : TrackAnnotation
    {
        //--Fields--
        private static readonly Encoding Utf8 = Encoding.UTF8;
        /// <summary>
        /// Zero byte used as the separator between the name and the code in the serialized data.
        /// </summary>
        private const byte IndexOfStartOfStringNullCharacterInTrackNameData = 0;
        private readonly double _localStation;
        private readonly string _name;
        private readonly string _code;
        //--Constructor--
        /// <summary>
        /// Initializes a new instance of the <see cref="TrackPointAnnotation"/>
        /// class.
        /// </summary>
        /// <param name="localStation">
        /// The distance to the horizontal point along the track's
        /// horizontalal alignment measured from the station equation in advance but
        /// corrected for grid scale factor.
        /// </param>
        /// <param name="name">A description of the point.</param>
        /// <param name="code">
        /// A code for categorizing or identifying the annotation.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="localStation"/> is <see cref="double.NaN"/> or
        /// infinity.
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// Both <paramref name="name"/> and <paramref name="code"/> are
        /// <c>null</c>/<c>Nothing</c> or white space (as defined by 
        /// <see cref="String.IsNullOrWhiteSpace(String)"/>).
        /// </exception>
        public TrackPointAnnotation(double localStation, string name, string code)
            : this(TrackAnnotationType.Point, localStation, name, code)
        {
        }

        /// <summary>
        /// At least one of name and code must hold non-white-space text. Either may be empty on its
        /// own.
        /// </summary>
        private TrackPointAnnotation(TrackAnnotationType type, double localStation, string name, string code)
            : base(type)
        {
            // A NaN or infinite station is rejected, so every stored station is finite. This also
            // applies to values produced by Transform scaling.
            if (Double.IsNaN(localStation) || Double.IsInfinity(localStation)) { throw new ArgumentOutOfRangeException(nameof(localStation)); }

            if (string.IsNullOrWhiteSpace(name) && string.IsNullOrWhiteSpace(code)) { throw new ArgumentNullException(nameof(name)); }

            _localStation = localStation;
            _name = name ?? string.Empty;
            // Null strings are stored as empty, so Equals and serialization never meet null.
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
        /// Gets a description of the point.
        /// </summary>
        /// <returns>
        /// A description of the point.
        /// </returns>
        public string Name { get { return _name; } }

        /// <summary>
        /// Gets a code for categorizing or identifying the annotation.
        /// </summary>
        /// <returns>
        /// A code for categorizing or identifying the annotation.
        /// </returns>
        public string Code { get { return _code; } }

        /// <summary>
        /// Custom data is an 8-byte station followed by the UTF-8 name, a zero byte, then the UTF-8
        /// code.
        /// </summary>
        internal static int ReadPointAnnotation(byte[] array, int location, TrackAnnotationType type, int customDataSize, out TrackAnnotation result)
        {
            location = ByteConverter.Read(array, location, out double additionalData);
            // For example, "Ab" with code "X": 8 + 2 + 1 + 1 = 12 bytes of custom data, leaving 4
            // string bytes.
            int stringDataSize = customDataSize - sizeof(double);
            // -1 from IndexOf means there is no separator. The result is then negative.
            int trackNameByteCount = Array.IndexOf(array, IndexOfStartOfStringNullCharacterInTrackNameData, location, stringDataSize) - location;
            string trackName;
            string trackId;
            if (trackNameByteCount >= 0)
            {
                trackName = Utf8.GetString(array, location, trackNameByteCount);
                // Using the example above: the zero is at index 2, so the name is 2 bytes and the
                // code is 4 - 2 - 1 = 1 byte.
                trackId = Utf8.GetString(array, location + trackNameByteCount + 1, stringDataSize - trackNameByteCount - 1);
            }
            else
            {
                trackName = Utf8.GetString(array, location, stringDataSize);
                trackId = string.Empty;
            }
            // Skips the whole string region, so the next record starts right after it.
            location += stringDataSize;
            // Throws if both decoded strings are empty or white space.
            result = new TrackPointAnnotation(type, additionalData, trackName, trackId);
            return location;
        }

        /// <summary>
        /// The layout must stay in step with ReadPointAnnotation and with
        /// GetSizeInBytesOfCustomData.
        /// </summary>
        protected override int WriteCustomData(byte[] buffer, int offset)
        {
            //--Write local station--
            offset = ByteConverter.Write(buffer, offset, LocalStation);

            //--Write name--
            offset += Utf8.GetBytes(this.Name, 0, this.Name.Length, buffer, offset);

            //--Write null terminator and code--
            buffer[offset++] = IndexOfStartOfStringNullCharacterInTrackNameData;
            offset += Utf8.GetBytes(this.Code, 0, this.Code.Length, buffer, offset);
            return offset;
        }

        protected override int GetSizeInBytesOfCustomData()
        {
            // The size is the 8-byte station, the UTF-8 name, the 1-byte separator and the UTF-8
            // code.
            return sizeof(double) + Utf8.GetByteCount(this.Name) + sizeof(byte) + Utf8.GetByteCount(this.Code);
        }

        protected internal override TrackAnnotation Copy()
        {
            return new TrackPointAnnotation(this.Type, this.LocalStation, this.Name, this.Code);
        }

        public override bool Equals(TrackAnnotation other)
        {
            if (other == null) { return false; }
            if (other.Type != this.Type) { return false; }
            if (!(other is TrackPointAnnotation castOther)) { return false; }
            if (!this.LocalStation.Equals(castOther.LocalStation)) { return false; }
            if (!this.Name.Equals(castOther.Name)) { return false; }
            return this.Code.Equals(castOther.Code);
        }

        public override string ToString()
        {
            var nfi = System.Globalization.NumberFormatInfo.InvariantInfo;
            {
                if (!string.IsNullOrEmpty(this.Code))
                {
                    return string.Format(nfi, "{{ {0:R}, {1}, {2} }}", this.LocalStation, this.Name, this.Code);
                }
                return string.Format(nfi, "{{ {0:R}, {1} }}", this.LocalStation, this.Name);
            }
        }
    }
}
