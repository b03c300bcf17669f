/*
 * Stores a speed for each stretch of track, given as a list of (station, speed) points kept sorted
 * by station. A point's speed applies from its station up to the next point's station, and
 * TryGetSpeed finds the stretch that holds a track position. The constructor validates and sorts
 * the points, and every other member relies on that order. WriteCustomData and ReadTrackSpeed
 * write and read a version 1 layout: a flag, an item count, then station/speed pairs of doubles.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.Track.Metadata.Generic.TrackSpeed
{
    public sealed class TrackSpeedMetadata : GenericMetadata
    {
        private readonly bool stationRefersToChainageLine;
        private readonly TrackSpeedMetadataItem[] items;

        /// <summary>
        /// The base initializer runs before the body, so GetSizeInBytes must tolerate null items;
        /// the null check in the body then throws.
        /// </summary>
        public TrackSpeedMetadata(IList<TrackSpeedMetadataItem> items, bool stationRefersToChainageLine) : base(GetSizeInBytes(items), GenericMetadataType.TrackSpeed, 1)
        {
            if (items == null || items.Count == 0)
            {
                throw new ArgumentNullException(nameof(items));
            }

            // Infinite speeds are allowed, but NaN speeds and NaN or infinite stations are not.
            if (items.Any(x => x.IsUndefined))
            {
                throw new ArgumentException($"{nameof(items)} should not contain any NaN or null items!");
            }

            // With duplicate stations rejected, sorting gives strictly increasing stations, so
            // each position falls into at most one stretch.
            if (items.Select(x => x.Station).Distinct().Count() != items.Count)
            {
                throw new ArgumentException($"{nameof(items)} should not contain items with the same Station distance!");
            }

            this.stationRefersToChainageLine = stationRefersToChainageLine;
            this.items = items.OrderBy(x => x.Station).ToArray();
        }

        public bool StationRefersToChainageLine => this.stationRefersToChainageLine;
        public TrackSpeedMetadataItem[] Items => this.items;

        public bool TryGetSpeed(ITrackInfo ti, out double speed)
        {
            if (ti == null)
            {
                speed = double.NaN;
                return false;
            }

            // Uses the chainage-line station or the local station, depending on which one the
            // stored stations were measured on.
            var station = this.StationRefersToChainageLine ? ti.InternalStation : ti.LocalStation;
            var items = this.Items;
            var count = items.Length;
            // Items (0,80), (100,120), (250,60): station 150 gives 120; station 250 or above, or
            // below 0, matches no pair; a single item never matches.
            for (var i = 1; i < count; i++)
            {
                var left = items[i - 1];
                var right = items[i];

                if (left.Station <= station && station < right.Station)
                {
                    speed = left.Speed;
                    return true;
                }
            }

            // Outside every stretch the result is false with speed 0, whereas a null track
            // position gives NaN.
            speed = 0;
            return false;
        }

        public override string ToString() => string.Format(NumberFormatInfo.InvariantInfo, "{0} items, stationRefersToChainageLine: {1}", this.Items.Length, this.StationRefersToChainageLine ? "Yes" : "No");

        internal override bool SupportsTransform => false;

        public override bool Equals(GenericMetadata other)
        {
            var tsm = other as TrackSpeedMetadata;

            if (tsm == null)
            {
                return false;
            }

            var count = this.Items.Length;
            if (tsm.StationRefersToChainageLine != this.StationRefersToChainageLine || tsm.Items.Length != count)
            {
                return false;
            }

            // Comparing by index works because both arrays were sorted by the constructor.
            for (var i = 0; i < count; i++)
            {
                var left = tsm.Items[i];
                var right = this.Items[i];

                if (!left.Equals(right))
                {
                    return false;
                }
            }

            return true;
        }

        internal override void Transform(Func<double, double> station)
        {
            throw new NotSupportedException();
        }

        internal override GenericMetadata Copy()
        {
            // The constructor sorts the items into a new array, so the copy does not share the
            // original's array.
            return new TrackSpeedMetadata(this.Items, this.StationRefersToChainageLine);
        }

        /// <summary>
        /// Writes 1 + 4 + 16 × count bytes in sorted order; GetSizeInBytes assumes this same
        /// layout.
        /// </summary>
        protected override int WriteCustomData(byte[] buffer, int offset)
        {
            offset = ByteConverter.Write(buffer, offset, this.StationRefersToChainageLine);
            offset = ByteConverter.Write(buffer, offset, this.Items.Length);
            foreach (var pair in this.Items)
            {
                offset = ByteConverter.Write(buffer, offset, pair.Station);
                offset = ByteConverter.Write(buffer, offset, pair.Speed);
            }

            return offset;
        }

        /// <summary>
        /// Any exception here, such as an unsupported version, a bad count or duplicate stations,
        /// is caught by GenericMetadata.Deserialize, which then keeps the record as opaque bytes.
        /// </summary>
        internal static int ReadTrackSpeed(int typeVersion, byte[] buffer, int offset, out GenericMetadata result)
        {
            if (typeVersion != 1)
            {
                throw new NotSupportedException();
            }

            offset = ByteConverter.Read(buffer, offset, out bool stationRefersToChainageLine);
            offset = ByteConverter.Read(buffer, offset, out int count);
            // Each item takes 16 bytes, so a count larger than the remaining buffer could hold is
            // rejected before the array is allocated.
            if (count < 0 || count > (buffer.Length - offset) / (2 * sizeof(double)))
            {
                throw new InvalidDataException(string.Format(NumberFormatInfo.InvariantInfo, "Invalid item count {0}", count));
            }

            var items = new TrackSpeedMetadataItem[count];
            for (var i = 0; i < count; i++)
            {
                offset = ByteConverter.Read(buffer, offset, out double station);
                offset = ByteConverter.Read(buffer, offset, out double speed);
                items[i] = new TrackSpeedMetadataItem(station, speed);
            }

            result = new TrackSpeedMetadata(items, stationRefersToChainageLine);
            return offset;
        }
        
        private static int GetSizeInBytes(IList<TrackSpeedMetadataItem> items)
        {
            if (items == null)
            {
                return GenericMetadata.HeaderSize + sizeof(bool) + sizeof(int);
            }

            // Three items give 12 + 1 + 4 + 48 = 65 bytes.
            return GenericMetadata.HeaderSize + sizeof(bool) + sizeof(int) + items.Count * 2 * sizeof(double);
        }
    }

    public readonly struct TrackSpeedMetadataItem : IEquatable<TrackSpeedMetadataItem>
    {
        public readonly double Station;
        public readonly double Speed;


        public TrackSpeedMetadataItem(double station, double speed)
        {
            this.Station = station;
            this.Speed = speed;
        }

        /// <summary>
        /// Flags the values the TrackSpeedMetadata constructor rejects; an infinite speed does not
        /// count as undefined.
        /// </summary>
        public bool IsUndefined => double.IsNaN(this.Station) || double.IsInfinity(this.Station) || double.IsNaN(this.Speed);

        public bool Equals(TrackSpeedMetadataItem other) => this.Station.Equals(other.Station) && this.Speed.Equals(other.Speed);

        public override string ToString() => string.Format(NumberFormatInfo.InvariantInfo, "Station: {0}, Speed: {1}", this.Station, this.Speed);
    }
}
