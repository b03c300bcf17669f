namespace Brimeto.Rw.Core.Track.Metadata.Generic.HeightOffset
{
    using System;
    using System.Globalization;
    using System.Text;
    using Serialization;

    /// <summary> Holds height info for one station position. </summary>
    public sealed class TrackHeightOffsetMetadataItem : IEquatable<TrackHeightOffsetMetadataItem>
    {
        private const byte ConstantByteSize = 255;

        private static readonly NumberFormatInfo FormatProvider = NumberFormatInfo.InvariantInfo;

        private static readonly Encoding Encoding = Encoding.UTF8;

        private readonly double localStation;
        private readonly double offsetLeft;
        private readonly double offsetRight;
        private readonly string pointName;
        private readonly string code;

        /// <summary>
        /// Parses one line of text into a height offset item.
        /// </summary>
        /// <param name="textLine">
        /// The line to parse: local station, left offset in millimetres, right offset in millimetres, optional name and optional code, separated by ','.
        /// </param>
        /// <param name="result">The parsed item, or null if parsing failed.</param>
        /// <returns>True if was able to succesfully parse the string.</returns>
        internal static bool TryParseLine(string textLine, out TrackHeightOffsetMetadataItem result)
        {
            result = null;

            if (string.IsNullOrEmpty(textLine))
            {
                return false;
            }

            string[] items = textLine.Split(',');

            // Station, left and right are required; a line with fewer than three fields is
            // rejected, not padded with defaults.
            if (items.Length < 3)
            {
                return false;
            }

            // InvariantInfo makes '.' the decimal separator whatever the machine culture. A ','
            // cannot act as a decimal mark anyway, because Split has already cut the line on
            // commas.
            if (!double.TryParse(items[0], NumberStyles.Float, FormatProvider, out double station)
                || !double.TryParse(items[1], NumberStyles.Float, FormatProvider, out double left)
                || !double.TryParse(items[2], NumberStyles.Float, FormatProvider, out double right))
            {
                return false;
            }

            // Text offsets are in millimetres, but items store metres, so an input of 50 becomes
            // 0.05.
            left /= 1000;
            right /= 1000;
            // Spaces are removed from the name and code, so padding around the commas such as "
            // TKTB1" does not become part of the stored text.
            var name = items.Length > 3 ? items[3].Replace(@" ", string.Empty) : string.Empty;
            var code = items.Length > 4 ? items[4].Replace(@" ", string.Empty) : string.Empty;
            result = new TrackHeightOffsetMetadataItem(station, left, right, name, code);
            return true;
        }

        /// <summary>
        /// Get the byte count for the metadata item.
        /// </summary>
        /// <param name="value"> Value to calculate size for. </param>
        /// <returns> Byte count for the value. </returns>
        internal static int GetSerializedSize(TrackHeightOffsetMetadataItem value)
        {
            // Each string is capped at 255 bytes to match Write, which stores its length in a
            // single byte. For example, a 300-byte name is counted as 255.
            var nameSize = Math.Min(Encoding.GetByteCount(value.PointName), 255);
            var codeSize = Math.Min(Encoding.GetByteCount(value.Code), 255);
            // The 25 bytes are three 8-byte doubles plus one length byte for the name, and the 1
            // before codeSize is the code's length byte. For example, name "AB" and empty code
            // give 25 + 2 + 1 + 0 = 28.
            return 25 + nameSize + 1 + codeSize;
        }

        /// <summary>
        /// Writes data to byte array.
        /// </summary>
        /// <param name="buffer"> Buffer to serialize to. </param>
        /// <param name="offset"> Offset to start at. </param>
        /// <param name="heightOffset"> Data to serialize. </param>
        /// <returns> Offset after the written data. </returns>
        internal static int Serialize(byte[] buffer, int offset, TrackHeightOffsetMetadataItem heightOffset)
        {
            var pointNameLen = Encoding.GetByteCount(heightOffset.PointName);
            var codeLen = Encoding.GetByteCount(heightOffset.Code);
            offset = ByteConverter.Write(buffer, offset, heightOffset.LocalStation);
            offset = ByteConverter.Write(buffer, offset, heightOffset.OffsetLeft);
            offset = ByteConverter.Write(buffer, offset, heightOffset.OffsetRight);
            offset = Write(heightOffset.PointName, pointNameLen, buffer, offset);
            offset = Write(heightOffset.Code, codeLen, buffer, offset);
            return offset;
        }

        private static int Write(string data, int dataLen, byte[] buffer, int offset)
        {
            // The length byte can express at most 255, so longer UTF-8 text is cut to 255 bytes.
            // The cut can split a multi-byte character; Deserialize trims the resulting
            // replacement characters.
            if (dataLen > ConstantByteSize)
            {
                buffer[offset++] = ConstantByteSize;

                //// Write only as many bytes as the size byte can express
                Array.Copy(Encoding.GetBytes(data), 0, buffer, offset, ConstantByteSize);
                offset += ConstantByteSize;
            }
            else
            {
                //// Write size followed by data using exact byte size
                buffer[offset++] = (byte)dataLen;
                offset += Encoding.GetBytes(data, 0, data.Length, buffer, offset);
            }

            return offset;
        }

        /// <summary>
        /// Read data from byte array.
        /// </summary>
        /// <param name="buffer"> Buffer to deserialize from. </param>
        /// <param name="offset"> Offset to start at. </param>
        /// <param name="result"> Data deserialized. </param>
        /// <returns> Offset after the read data. </returns>
        internal static int Deserialize(byte[] buffer, int offset, out TrackHeightOffsetMetadataItem result)
        {
            double localStation, offsetLeft, offsetRight;
            offset = ByteConverter.Read(buffer, offset, out localStation);
            offset = ByteConverter.Read(buffer, offset, out offsetLeft);
            offset = ByteConverter.Read(buffer, offset, out offsetRight);

            // Each string is stored as a one-byte length followed by exactly that many UTF-8
            // bytes, which is the layout Write produces.
            var pointNameByteCount = buffer[offset++];
            var pointName = Encoding.GetString(buffer, offset, pointNameByteCount);
            offset += pointNameByteCount;
            var codeByteCount = buffer[offset++];
            var code = Encoding.GetString(buffer, offset, codeByteCount);
            offset += codeByteCount;

            // This removes the U+FFFD characters that a multi-byte character split by the 255-byte
            // cut in Write decodes to.
            pointName = pointName.TrimEnd('\uFFFD');
            code = code.TrimEnd('\uFFFD');
            result = new TrackHeightOffsetMetadataItem(localStation, offsetLeft, offsetRight, pointName, code);
            return offset;
        }

        /// <summary> Initializes a new instance of the <see cref="TrackHeightOffsetMetadataItem"/> class. </summary>
        /// <param name="localStation">LocalStation.</param>
        /// <param name="offsetLeft">
        /// The vertical offset from track reference height by the left rail in metres.
        /// A negative value will transpose the track downwards, a positive value will transpose it upwards.
        /// </param>
        /// <param name="offsetRight">
        /// The vertical offset from track reference height by the right rail in metres.
        /// A negative value will transpose the track downwards, a positive value will transpose it upwards.
        /// </param>
        /// <param name="pointName">Name.</param>
        /// <param name="code">Code.</param>
        public TrackHeightOffsetMetadataItem(double localStation, double offsetLeft, double offsetRight, string pointName, string code)
        {
            this.localStation = localStation;
            this.offsetLeft = offsetLeft;
            this.offsetRight = offsetRight;
            // Null strings are stored as empty, so serialization and Equals never see null.
            this.pointName = pointName ?? string.Empty;
            this.code = code ?? string.Empty;
        }

        /// <summary> Gets LocalStation value. </summary>
        public double LocalStation
        {
            get { return this.localStation; }
        }

        /// <summary>
        /// When ApplyOffsets method is called on track info then this height offset will be applied to this track before calculating various properties of track.
        /// Gets the vertical offset from track reference height by the left rail in metres. A negative value will transpose the track downwards, a positive value will transpose it upwards.
        /// </summary>
        public double OffsetLeft
        {
            get { return this.offsetLeft; }
        }

        /// <summary>
        /// When ApplyOffsets method is called on a track info object then this height offset will be applied to this track before calculating various properties of a track.
        /// Gets the vertical offset from track reference height by the right rail in metres. A negative value will transpose the track downwards, a positive value will transpose it upwards.
        /// </summary>
        public double OffsetRight
        {
            get { return this.offsetRight; }
        }

        /// <summary>
        /// Gets the value containing name associated with this height offset. Name is not used in any track computations neither is it user changeable.
        /// </summary>
        public string PointName
        {
            get { return this.pointName; }
        }

        /// <summary>
        /// Gets the value containing code associated with this height offset. Code is not used in any track computations neither is it user changeable.
        /// </summary>
        public string Code
        {
            get { return this.code; }
        }

        /// <summary>
        /// Returns a new instance with given track offsets applied.
        /// </summary>
        /// <param name="ti"><see cref="ILocalTrackInfo"/></param>
        /// <returns> A new <see cref="ILocalTrackInfo"/> class with this height offset applied. </returns>
        public ILocalTrackInfo ApplyOffsets(ILocalTrackInfo ti)
        {
            if (ti == null)
            {
                return null;
            }

            // The offsets of the two rails are averaged to move the track centre. For example,
            // left 0.02 and right 0.04 move it by 0.03, along the negative DirectionUpwards.
            var center = (0.5 * this.OffsetLeft) + (0.5 * this.OffsetRight);
            var position = ti.TrackCenter - (center * ti.DirectionUpwards);
            // A difference between the two rails tilts the track, so the inclination changes by
            // the angle that the height difference makes over the cant base.
            var inc = ti.Inclination - this.GetDeltaInclination(ti.CantBase);
            var gauge = ti.GaugeExtension;
            // The result type follows the input: a zero gauge extension gives a standard-gauge
            // info, otherwise the left and right extensions are carried over.
            return gauge.IsZero
                       ? (ILocalTrackInfo)new StandardGaugeTrackInfo(
                           ti.ParametricSplineLocation,
                           ti.LocalStation,
                           position,
                           ti.DirectionForward,
                           inc,
                           ti.Gauge,
                           ti.GetCantOffset(),
                           ti.HeightReferenceRail,
                           ti.PositionReferenceRail,
                           ti.ReferenceGauge,
                           ti.CantBase)
                       : new ExtendedGaugeTrackInfo(
                           ti.ParametricSplineLocation,
                           ti.LocalStation,
                           position,
                           ti.DirectionForward,
                           inc,
                           ti.Gauge,
                           ti.GetCantOffset(),
                           ti.GaugeExtension.Left,
                           ti.GaugeExtension.Right,
                           ti.HeightReferenceRail,
                           ti.PositionReferenceRail,
                           ti.ReferenceGauge,
                           ti.CantBase);
        }

        /// <summary> Calculates the angle representing the deltaInclination that this height offset applies to track. </summary>
        /// <param name="cantBase"> Cant base value. </param>
        /// <returns> The angle in radians. </returns>
        public double GetDeltaInclination(double cantBase)
        {
            // The argument of Asin is the rail height difference divided by cantBase. For example,
            // 0.01 / 1.5 gives about 0.00667 rad. If cantBase is zero or smaller than the
            // difference, the result is infinite or NaN.
            return Math.Asin((this.OffsetRight - this.OffsetLeft) / cantBase);
        }

        /// <summary> Calculates the change of cant that this height offset applies to track. </summary>
        /// <param name="heightRefLeft"> Value indicating if left rail is the rail to use as the height reference for the operation. </param>
        /// <returns> The delta cant in metres. </returns>
        public double GetDeltaCant(bool heightRefLeft)
        {
            // The sign depends on which rail is the height reference: with the left rail as
            // reference, left minus right; otherwise right minus left.
            return heightRefLeft ? this.OffsetLeft - this.OffsetRight : -this.OffsetLeft + this.OffsetRight;
        }

        /// <summary> Returns status whether this object instance have same values as passed in object. </summary>
        /// <param name="other"> Object to compare to. </param>
        /// <returns> True if all values are the same. </returns>
        public bool Equals(TrackHeightOffsetMetadataItem other)
        {
            return other != null
                   && this.PointName == other.PointName
                   && this.Code == other.Code
                   && this.LocalStation.Equals(other.LocalStation)
                   && this.OffsetLeft.Equals(other.OffsetLeft)
                   && this.OffsetRight.Equals(other.OffsetRight);
        }

        /// <summary> Formats as string. </summary>
        /// <returns> Debug info. </returns>
        override public string ToString()
        {
            // The output uses millimetres again, matching the text input, even though the values
            // are stored in metres.
            return string.Format(
                FormatProvider,
                "PointName: {0}, LocalStation: {1}, OffsetLeft: {2}mm, OffsetRight: {3}mm",
                this.PointName,
                this.LocalStation,
                1000 * this.OffsetLeft,
                1000 * this.OffsetRight);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A cloned <see cref="TrackHeightOffsetMetadataItem"/> class.</returns>
        internal TrackHeightOffsetMetadataItem Clone()
        {
            return new TrackHeightOffsetMetadataItem(this.LocalStation, this.OffsetLeft, this.OffsetRight, this.PointName, this.Code);
        }
    }
}
