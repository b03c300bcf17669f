/*
 * Holds three lists of design data along a track's local chainage: items at one chainage, interval
 * items and generic items. The copy constructor clones all items and then maps each chainage
 * through a conversion function, leaving the source unchanged. ToBytes and FromBytes use one
 * binary layout: a type tag with version byte 1, then the three lists in the same order, each
 * written as a 4-byte count followed by its items. SetLocalChainages changes the generic list
 * after construction, and the list properties show that change because they return the lists
 * themselves.
 */
namespace Brimeto.Rw.Core.Track.Metadata
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Brimeto.Rw.Core.Serialization;
    using Brimeto.Rw.Core.Track.Metadata.ChainageData;
    using Brimeto.Rw.Core.Track.Metadata.Generic;
    using Brimeto.Rw.Core.Track.Metadata.IntervalData;

    /// <summary>
    /// The design data of a track along its local chainage: items at one chainage (main points,
    /// vertical intersection points), interval items (horizontal, cant, gauge extension, vertical
    /// elements) and generic metadata.
    /// </summary>
    public sealed class TrackMetadata
    {
        /// <summary>
        /// Computed once and used by both ToBytes and FromBytes, so writer and reader match the
        /// same tag.
        /// </summary>
        private static readonly byte[] _typeTagBytes = ByteConverter.ConvertSerializerTag("TrackMetadata");

        private readonly List<ChainageMetadataItemBase> _chainageItems;
        private readonly List<IntervalMetadataItemBase> _intervalItems;
        private readonly List<GenericMetadata> _genericItems;

        public TrackMetadata(IEnumerable<ChainageMetadataItemBase> chainageItems,
                             IEnumerable<IntervalMetadataItemBase> intervalItems,
                             IEnumerable<GenericMetadata> genericMetadataItems)
        {
            // ToList copies the input, so later changes to the caller's collection do not reach
            // this metadata, and null becomes an empty list.
            _chainageItems = chainageItems?.ToList() ?? new List<ChainageMetadataItemBase>();
            _intervalItems = intervalItems?.ToList() ?? new List<IntervalMetadataItemBase>();
            _genericItems = genericMetadataItems?.ToList() ?? new List<GenericMetadata>();
        }

        /// <summary>
        /// A copy of <paramref name="other"/> with every chainage mapped through
        /// <paramref name="chainageConversion"/>; generic items that cannot be transformed are left out.
        /// </summary>
        public TrackMetadata(TrackMetadata other, Func<double, double> chainageConversion)
            : this(other._chainageItems.Select(i => i.Clone()),
                   other._intervalItems.Select(i => i.Clone()),
                   other._genericItems.Where(g => g.SupportsTransform).Select(g => g.Copy()))
        {
            // The base constructor call has already cloned the items, so these in-place transforms
            // change only the copies.
            foreach (ChainageMetadataItemBase item in _chainageItems)
                item.TransformChainage(chainageConversion);
            foreach (IntervalMetadataItemBase item in _intervalItems)
                item.TransformChainage(chainageConversion);
            foreach (GenericMetadata item in _genericItems)
                item.Transform(chainageConversion);
        }

        /// <summary>
        /// New metadata without items (a new instance each time, as it can take local chainages).
        /// </summary>
        public static TrackMetadata Empty => new TrackMetadata(null, null, null);

        /// <summary>
        /// These return the lists themselves, not copies, so later changes such as
        /// SetLocalChainages show through.
        /// </summary>
        public IReadOnlyList<ITrackChainageMetadataItem> ChainageItems => _chainageItems;

        public IReadOnlyList<ITrackIntervalMetadataItem> IntervalItems => _intervalItems;

        public IReadOnlyList<GenericMetadata> GenericItems => _genericItems;

        /// <summary>
        /// Filtered again on each enumeration, in list order.
        /// </summary>
        public IEnumerable<TrackMainPoint> MainPoints => _chainageItems.OfType<TrackMainPoint>();

        public IEnumerable<HorizontalTrackElement> HorizontalElements => _intervalItems.OfType<HorizontalTrackElement>();

        public IEnumerable<GaugeExtensionElement> GaugeExtensionElements => _intervalItems.OfType<GaugeExtensionElement>();

        /// <summary>
        /// True as well when the only item is generic, such as the one SetLocalChainages adds.
        /// </summary>
        public bool HasMetadata => _chainageItems.Count > 0 || _intervalItems.Count > 0 || _genericItems.Count > 0;

        /// <summary>
        /// Keeps the local chainage and track base height of the spline knots of a track built from
        /// design data, replacing earlier ones.
        /// </summary>
        internal void SetLocalChainages(double[] localChainage, double[] trackBaseHeight)
        {
            // Removes every earlier BSplineTrackExtensionData, so one instance remains after each
            // call.
            _genericItems.RemoveAll(g => g is BSplineTrackExtensionData);
            // Clones both arrays, so later changes by the caller do not change the stored data;
            // the first array is empty.
            _genericItems.Add(new BSplineTrackExtensionData(new double[0], (double[])localChainage.Clone(), (double[])trackBaseHeight.Clone()));
        }

        /// <summary>
        /// The horizontal radius at a local station from the horizontal element that holds it
        /// (0 on a straight); false where no element holds it.
        /// </summary>
        public bool TryInterpolateHorizontalRadius(double localStation, out double radius)
        {
            // Where more than one element contains the station, the first in list order decides.
            HorizontalTrackElement element = HorizontalElements.FirstOrDefault(e => e.Contains(localStation));
            if (element == null)
            {
                // NaN together with false tells the caller there is no radius here.
                radius = double.NaN;
                return false;
            }
            radius = element.InterpolateHorizontalRadius(localStation);
            return true;
        }

        internal static byte[] ToBytes(TrackMetadata metadata)
        {
            var bytes = new List<byte>();
            // One byte beyond the tag holds the version, written as 1, which FromBytes requires.
            var header = new byte[_typeTagBytes.Length + 1];
            ByteConverter.WriteSerializerTag(header, 0, _typeTagBytes, 1);
            bytes.AddRange(header);
            // Lists are written in the order chainage, interval, generic; FromBytes reads them in
            // that same order.
            AddItems(bytes, metadata._chainageItems.Select(i => i.ToBytes()));
            AddItems(bytes, metadata._intervalItems.Select(i => i.ToBytes()));
            AddItems(bytes, metadata._genericItems.Select(i => i.Serialize()));
            return bytes.ToArray();
        }

        private static void AddItems(List<byte> bytes, IEnumerable<byte[]> items)
        {
            // The list is built first so its count can be written before its items.
            List<byte[]> list = items.ToList();
            var count = new byte[4];
            ByteConverter.Write(count, 0, list.Count);
            bytes.AddRange(count);
            foreach (byte[] item in list)
                bytes.AddRange(item);
        }

        internal static int FromBytes(byte[] buffer, int offset, out TrackMetadata metadata)
        {
            // Returns the offset just past the tag and the version byte.
            offset = ByteConverter.ReadSerializerTag(buffer, offset, _typeTagBytes, out byte version);
            // Only version 1 is read; any other version throws before the counts are read.
            if (version != 1)
                throw new NotSupportedException("Version " + version);
            offset = ByteConverter.Read(buffer, offset, out int count);
            var chainageItems = new List<ChainageMetadataItemBase>();
            for (int i = 0; i < count; i++)
            {
                // Each reader returns the offset just past its item, and the next read starts
                // there.
                offset = TrackMetadataSerializer.ReadChainageItem(buffer, offset, out ChainageMetadataItemBase item);
                chainageItems.Add(item);
            }
            offset = ByteConverter.Read(buffer, offset, out count);
            var intervalItems = new List<IntervalMetadataItemBase>();
            for (int i = 0; i < count; i++)
            {
                offset = TrackMetadataSerializer.ReadIntervalItem(buffer, offset, out IntervalMetadataItemBase item);
                intervalItems.Add(item);
            }
            offset = ByteConverter.Read(buffer, offset, out count);
            var genericItems = new List<GenericMetadata>();
            for (int i = 0; i < count; i++)
            {
                offset = GenericMetadata.Deserialize(buffer, offset, out GenericMetadata item);
                genericItems.Add(item);
            }
            metadata = new TrackMetadata(chainageItems, intervalItems, genericItems);
            // The returned offset lies past the last generic item, so a caller can go on reading
            // the same buffer.
            return offset;
        }
    }
}
