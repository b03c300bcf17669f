/*
 * Holds an ordered set of chainage scale points, each pairing a parametric location with an
 * internal station, and converts it to and from parallel double arrays and a binary form.
 * FromArrays, Copy and Deserialize all go through the public constructor, which needs at least two
 * points that pass ChainageScalePoint.ValidateScalePoints. The base class receives the byte size
 * and CurrentVersion up front. WriteCustomData writes the count and then each point's two doubles,
 * and Deserialize reads them back in that order.
 */
using System;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.Track.Metadata.Generic.ChainageScalePoints
{
    /// <summary>
    ///     Represents information for track scaling based
    /// </summary>
    public sealed class ChainageScalePointsMetadata : GenericMetadata
    {
        /// <summary>
        /// Passed to the base class with the data; Deserialize refuses any stored version greater
        /// than this.
        /// </summary>
        private const int CurrentVersion = 1;

        private readonly ChainageScalePoint[] scalePoints;

        /// <summary>
        /// Builds points pairwise from two parallel arrays; e.g. locations [0, 1] and stations
        /// [100, 250] give points (0, 100) and (1, 250). A length mismatch throws ArgumentException
        /// with the first array's length as its message. The constructor still applies its
        /// two-point and validation rules.
        /// </summary>
        internal static ChainageScalePointsMetadata FromArrays(double[] parametricLocations, double[] internalStations)
        {
            if (parametricLocations == null) { throw new ArgumentNullException(nameof(parametricLocations)); }
            if (internalStations == null) { throw new ArgumentNullException(nameof(internalStations)); }

            var length = parametricLocations.Length;
            if (internalStations.Length != length) { throw new ArgumentException(length.ToString(), nameof(internalStations)); }

            var scalePoints = new ChainageScalePoint[length];
            for (int i = 0; i < length; i++)
            {
                scalePoints[i] = new ChainageScalePoint(parametricLocations[i], internalStations[i]);
            }

            return new ChainageScalePointsMetadata(scalePoints);
        }

        /// <summary>
        /// ComputeSizeInBytes runs in the base call before this body, so a null array throws
        /// ArgumentNullException there, before the Length check. Fewer than two points throw
        /// ArgumentException; points rejected by ValidateScalePoints throw NotSupportedException.
        /// </summary>
        public ChainageScalePointsMetadata(ChainageScalePoint[] scalePoints)
            : base(ComputeSizeInBytes(scalePoints), GenericMetadataType.ChainageScalePoints, CurrentVersion)
        {
            if (scalePoints.Length < 2) { throw new ArgumentException(scalePoints.Length.ToString(), nameof(scalePoints)); }
            if (!ChainageScalePoint.ValidateScalePoints(scalePoints)) { throw new NotSupportedException(); }

            this.scalePoints = scalePoints;
        }

        /// <summary>
        /// The stored array itself is returned, so callers can change points without revalidation;
        /// Copy makes its own array for that reason.
        /// </summary>
        public ChainageScalePoint[] ScalePoints => this.scalePoints;

        /// <summary>
        /// Inverse of FromArrays: splits each point into two new arrays of equal length, keeping
        /// the same index.
        /// </summary>
        internal void ToArrays(out double[] parametricLocations, out double[] internalStations)
        {
            var sourceScalePoints = this.ScalePoints;
            var length = sourceScalePoints.Length;
            parametricLocations = new double[length];
            internalStations = new double[length];
            for (int i = 0; i < length; i++)
            {
                var scalePoint = sourceScalePoints[i];
                parametricLocations[i] = scalePoint.ParametricLocation;
                internalStations[i] = scalePoint.InternalStation;
            }
        }

        internal override bool SupportsTransform => true;

        /// <summary>
        /// Equal only to another ChainageScalePointsMetadata with the same count and pairwise-equal
        /// points in the same order; a null or other-typed argument yields false through the as
        /// cast.
        /// </summary>
        public override bool Equals(GenericMetadata other)
        {
            var casted = other as ChainageScalePointsMetadata;
            if (casted == null) { return false; }

            var thisSP = this.ScalePoints;
            var castedSP = casted.ScalePoints;
            if (thisSP.Length != castedSP.Length)
            {
                return false;
            }

            for (int i = 0; i < thisSP.Length; i++)
            {
                if (!thisSP[i].Equals(castedSP[i]))
                {
                    return false;
                }
            }

            return true;
        }

        internal override void Transform(Func<double, double> transform)
        {
        }

        /// <summary>
        /// Array.Copy fills a new array, so replacing elements through either instance's
        /// ScalePoints does not reach the other. The copy passes through the constructor and is
        /// validated again.
        /// </summary>
        internal override GenericMetadata Copy()
        {
            var count = this.scalePoints.Length;
            var scalePoints = new ChainageScalePoint[count];
            Array.Copy(this.scalePoints, scalePoints, count);
            return new ChainageScalePointsMetadata(scalePoints);
        }

        /// <summary>
        /// Layout: the point count, then location and station for each point in array order;
        /// Deserialize depends on this order.
        /// </summary>
        protected override int WriteCustomData(byte[] buffer, int offset)
        {
            var wrappedScalePoints = this.scalePoints;

            offset = ByteConverter.Write(buffer, offset, wrappedScalePoints.Length);
            foreach (var scalePoint in wrappedScalePoints)
            {
                offset = ByteConverter.Write(buffer, offset, scalePoint.ParametricLocation);
                offset = ByteConverter.Write(buffer, offset, scalePoint.InternalStation);
            }

            return offset;
        }

        /// <summary>
        /// Versions up to CurrentVersion are read with the same layout. The points go through the
        /// constructor, so a stored count below two or points failing validation throw instead of
        /// yielding metadata.
        /// </summary>
        internal static int Deserialize(int version, byte[] buffer, int offset, out GenericMetadata metadata)
        {
            if (version > CurrentVersion)
            {
                throw new NotSupportedException(version.ToString());
            }

            offset = ByteConverter.Read(buffer, offset, out int count);
            var scalePoints = new ChainageScalePoint[count];
            for (int i = 0; i < count; i++)
            {
                offset = ByteConverter.Read(buffer, offset, out double parametricLocation);
                offset = ByteConverter.Read(buffer, offset, out double internalStation);
                scalePoints[i] = new ChainageScalePoint(parametricLocation, internalStation);
            }

            metadata = new ChainageScalePointsMetadata(scalePoints);
            return offset;
        }


        /// <summary>
        /// Adds two doubles per point to a fixed 16, e.g. 3 points give 16 + 2 * 3 * 8 = 64.
        /// Throwing on null here acts as the constructor's null guard.
        /// </summary>
        static int ComputeSizeInBytes(ChainageScalePoint[] scalePoints)
        {
            if (scalePoints == null) { throw new ArgumentNullException(nameof(scalePoints)); }

            var length = scalePoints.Length;
            var size = 16 + 2 * length * sizeof(double);
            return size;
        }
    }
}
