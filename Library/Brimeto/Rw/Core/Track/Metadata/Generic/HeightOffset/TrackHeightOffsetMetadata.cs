namespace Brimeto.Rw.Core.Track.Metadata.Generic.HeightOffset
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Serialization;

    /// <summary> Track metadata class containing reference heights for different track stations. </summary>
    public class TrackHeightOffsetMetadata : GenericMetadata, LocalTrackInfoFactory
    {
        private readonly TrackHeightOffsetMetadataItem[] items;
        private readonly double first;
        private readonly double last;
        private readonly double[] localStations;

        /// <summary>
        /// Parses TrackHeightOffset from a text stream, in the same format that’s read from text files.
        /// </summary>
        /// <param name="reader"> Text stream of TrackHeightOffset to be parsed. </param>
        /// <param name="result">
        /// <para>
        /// If parsing is successful, this out parameter will contain an instance of the parsed TrackHeightOffset.
        /// The format for the text representation is:
        /// local-station, height-offset-left, height-offset-right, point-name, code
        /// The height offsets are given in millimetres; point-name and code are optional.
        /// There must at least be one item to parse. The values are separated by one ',' (comma)
        /// </para>
        /// <para>
        /// Padding the fields with a space before or after the ',' (comma) symbol is allowed, but not needed. e.g.:
        /// 0.0000000 , 50, 50, TKTB1
        /// </para>
        /// </param>
        /// <returns>True if TrackHeightOffset was successfully parsed.</returns>
        public static bool TryParse(System.IO.TextReader reader, out TrackHeightOffsetMetadata result)
        {
            if (reader == null)
            {
                throw new ArgumentNullException();
            }

            // Lines that fail to parse, such as headers or blank lines, are skipped silently, not
            // treated as errors.
            var items = new List<TrackHeightOffsetMetadataItem>();
            while (true)
            {
                string textLine;
                if ((textLine = reader.ReadLine()) == null)
                {
                    break;
                }

                TrackHeightOffsetMetadataItem item;
                if (!TrackHeightOffsetMetadataItem.TryParseLine(textLine, out item))
                {
                    continue;
                }

                items.Add(item);
            }

            // At least one valid line is required, because the constructor needs a first and last
            // station.
            if (items.Count == 0)
            {
                result = null;
                return false;
            }

            result = new TrackHeightOffsetMetadata(items);
            return true;
        }

        /// <summary> Initializes a new instance of the <see cref="TrackHeightOffsetMetadata"/> class. </summary>
        /// <param name="items"> A list of track height offset items to be de serialized into this track height offset instance. </param>
        public TrackHeightOffsetMetadata(IList<TrackHeightOffsetMetadataItem> items)
            : base(DataSize(items), GenericMetadataType.TrackHeightOffsetMetadata, 1)
        {
            // Items are kept sorted by station so that GetClosestItem can binary-search the
            // parallel localStations array. An empty list makes the indexing below throw.
            this.items = items.OrderBy(v => v.LocalStation).ToArray();
            this.localStations = this.items.Select(v => v.LocalStation).ToArray();
            this.first = this.localStations[0];
            this.last = this.localStations[this.localStations.Length - 1];
        }

        /// <summary> Gets all track height offset values. </summary>
        public IEnumerable<TrackHeightOffsetMetadataItem> Items
        {
            get { return this.items; }
        }

        #region LocalTrackInfoFactory

        /// <summary> Retrieve the closest height offset item and apply that height offset to the passed in object instance. </summary>
        /// <param name="ti"> Track object to apply height reference </param>
        /// <returns> Track height offset applied track. </returns>
        public ILocalTrackInfo Create(ILocalTrackInfo ti)
        {
            // The item closest to the station is applied as a step value; offsets are not
            // interpolated between stations.
            return ti == null ? null : this.GetClosestItem(ti.LocalStation).ApplyOffsets(ti);
        }
        #endregion

        /// <summary> Retrieve the closest track height offset item to the spline location closest local station. </summary>
        /// <param name="localStation">
        /// The local station on the track spline that you want to retrieve offset for (can be limited by spline length property).
        /// </param>
        /// <returns>Closest offset.</returns>
        public TrackHeightOffsetMetadataItem GetClosestItem(double localStation)
        {
            // Stations outside the covered range clamp to the first or last item instead of
            // extrapolating.
            if (localStation <= this.first)
            {
                return this.items[0];
            }
            else if (localStation >= this.last)
            {
                return this.items[this.items.Length - 1];
            }

            // If stations are duplicated, an exact match may return any one of the equal entries.
            var index = Array.BinarySearch(this.localStations, localStation);
            if (index >= 0)
            {
                return this.items[index]; // exact match
            }

            // The complement of a negative BinarySearch result is the index of the first larger
            // station. The clamping above guarantees that index is between 1 and Length-1, so
            // index-1 is valid.
            index = ~index;
            var diff1 = localStation - this.localStations[index - 1];
            var diff2 = this.localStations[index] - localStation;
            // When the station is exactly midway between two items, the later item wins. For
            // example, between stations 10 and 20, station 15 picks 20.
            return diff1 < diff2 ? this.items[index - 1] : this.items[index];
        }

        /// <summary> Test whether two track height offsets are same. </summary>
        /// <param name="other"> Other track height offset to compare to. </param>
        /// <returns> True if they are identically same. </returns>
        public override bool Equals(GenericMetadata other)
        {
            var offset = other as TrackHeightOffsetMetadata;
            if (offset == null)
            {
                return false;
            }

            if (!this.first.Equals(offset.first))
            {
                return false;
            }

            if (!this.last.Equals(offset.last))
            {
                return false;
            }

            var pts = this.items;
            var ptsOther = offset.items;
            var count = pts.Length;
            if (ptsOther.Length != count)
            {
                return false;
            }

            for (var i = 0; i < count; i++)
            {
                if (!pts[i].Equals(ptsOther[i]))
                {
                    return false;
                }
            }

            return true;
        }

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
            var pts = new List<TrackHeightOffsetMetadataItem>(this.items.Length);
            pts.AddRange(this.items.Select(v => v.Clone()));
            return new TrackHeightOffsetMetadata(pts);
        }

        /// <summary>
        /// Serialize the data into the provided byte array from given offset.
        /// </summary>
        /// <param name="buffer"> Byte array. </param>
        /// <param name="offset"> Offset in byte array. </param>
        /// <returns> Index after serialization. </returns>
        protected override int WriteCustomData(byte[] buffer, int offset)
        {
            var count = this.items.Length;
            offset = ByteConverter.Write(buffer, offset, count);
            var data = this.items;
            for (var i = 0; i < data.Length; i++)
            {
                var hm = data[i];
                offset = TrackHeightOffsetMetadataItem.Serialize(buffer, offset, hm);
            }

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
        internal static int DeserializeHeightOffset(int version, byte[] buffer, int offset, out GenericMetadata result)
        {
            switch (version)
            {
                case 1:
                    {
                        int count;
                        offset = ByteConverter.Read(buffer, offset, out count);

                        //// Each item holds three doubles and two length bytes at minimum
                        const int minItemSize = 26;
                        // This bounds the count by the bytes remaining, so a corrupt count cannot
                        // allocate a huge array. 26 bytes is three doubles plus two length bytes,
                        // with empty strings.
                        if (count < 0 || count > (buffer.Length - offset) / minItemSize)
                        {
                            throw new ArgumentException("Invalid height offset item count.", nameof(buffer));
                        }

                        var offsets = new TrackHeightOffsetMetadataItem[count];
                        for (var i = 0; i < count; i++)
                        {
                            offset = TrackHeightOffsetMetadataItem.Deserialize(buffer, offset, out var offset1);
                            offsets[i] = offset1;
                        }

                        // Items are sorted again in the constructor, so the data does not depend
                        // on the written order.
                        result = new TrackHeightOffsetMetadata(offsets);
                        return offset;
                    }
                default:
                    throw new NotSupportedException(version.ToString());
            }
        }

        /// <summary>
        /// The 16 fixed bytes come before the per-item sizes from GetSerializedSize, which already
        /// cap strings the same way Serialize does.
        /// </summary>
        private static int DataSize(IEnumerable<TrackHeightOffsetMetadataItem> data) => 16 + data.Sum(v => TrackHeightOffsetMetadataItem.GetSerializedSize(v));
    }
}
