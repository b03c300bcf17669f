/*
 * Wraps a successful projection of a 3D point onto a B-spline track, paired with a required
 * identifier, and exposes the projection's original point, local and global stations and offset to
 * the centerline. Instances come only from the static try-method, which returns false with a null
 * result when projection fails. Equality and hashing use the identifier alone, while ordering
 * sorts by local station first and then by identifier.
 */
namespace Brimeto.Rw.Core.Track.Projections
{
    using System;
    using System.Globalization;

    using VectorMath;

    public sealed class MappedReferencePoint : IEquatable<MappedReferencePoint>, IComparable<MappedReferencePoint>
    {        
        public static bool TryMapReferencePoint(string id, Point3D refPoint, BSplineTrack track, out MappedReferencePoint result)
        {
            ITrackProjectionResult projectionResult;
            // Only a successful projection yields an instance; even then the constructor can still
            // throw for a null or empty id.
            if (track.TryProject(true, refPoint, true, out projectionResult))
            {
                result = new MappedReferencePoint(id, projectionResult);
                return true;
            }
            result = null;
            return false;
        }

        private readonly ITrackProjectionResult trackInfo;

        private readonly string identifier;

        private MappedReferencePoint(string id, ITrackProjectionResult trackInfo)
        {
            // A null or empty id is rejected because equality, hashing and the ordering tie-break
            // all depend on it.
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentException(ResourceStrings.GetString(43652));
            }

            identifier = id;
            this.trackInfo = trackInfo;
        }

        public string Id
        {
            get { return identifier; }
        }

        public Point3D ReferencePoint
        {
            get { return TrackInfo.OriginalPoint; }
        }

        public double LocalChainage
        {
            get { return TrackInfo.LocalStation; }
        }

        public Station GlobalChainage
        {
            get { return TrackInfo.GlobalStation; }
        }

        public ITrackProjectionResult TrackInfo
        {
            get
            {
                return trackInfo;
            }
        }

        public CoordinateOffset TrackOffset
        {
            get
            {
                // The offset is recomputed from the projection on every read rather than stored.
                return TrackInfo.MeasureOffsetToCenter(true, true);
            }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MappedReferencePoint);
        }

        public bool Equals(MappedReferencePoint other)
        {
            if (other != null)
            {
                if (ReferenceEquals(this, other))
                {
                    return true;
                }

                // Ordinal, case-sensitive match on id only, so the same id at different stations
                // counts as equal even though CompareTo would not return 0.
                return string.Equals(Id, other.Id);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format(NumberFormatInfo.InvariantInfo, ResourceStrings.GetString(43673), Id, LocalChainage, ReferencePoint);
        }

        public int CompareTo(MappedReferencePoint other)
        {
            if(ReferenceEquals(this, other))
            {
                return 0;
            }

            if (other != null)
            {
                // Example: chainages 10.0 and 12.5 give -1; equal chainages fall back to ordinal
                // id order, so "A" sorts before "B".
                var thisChainage = LocalChainage;
                var otherChainage = other.LocalChainage;
                if(thisChainage > otherChainage) { return 1; }
                if(thisChainage < otherChainage) { return -1; }

                return string.Compare(Id, other.Id, StringComparison.Ordinal);
            }

            // A null argument sorts before this instance, as the IComparable convention expects.
            return 1;
        }
    }


}
