/*
 * Compares the reference track info found by a projection with the track info rebuilt from one
 * trolley measurement, and reports their differences as lateral and height offsets, gauge and cant
 * deltas, plus design values read from track metadata. TrolleyMeasurement.TryProjectAndExtrapolate
 * builds it from a reference info and the measured positions, and both are kept as predefined
 * copies. ReferenceTrackInfo and MeasuredTrackInfo expose the pair in use.
 * ChangeHeightAndPositionReference replaces that pair with rebuilt infos that use other reference
 * rails, and ResetHeightAndPositionReference restores the predefined pair, so every Delta method
 * reflects whichever of these calls ran last. The design radius and precamber properties look up
 * interval metadata at a local station through GetMetadata.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Metadata;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.Core.Units;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track.Projections
{
    /// <summary>
    /// Comparison between reference track information and a single measurement.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506", Justification = "Maintainability not a priority")]
    public sealed class TrolleyMeasurementProjection
    {
        /// <summary>
        /// The unchanged reference info from the projection. ChangeHeightAndPositionReference
        /// always rebuilds from this, so repeated side changes never build on each other.
        /// </summary>
        private readonly ITrackInfo predefinedReferenceTrackInfo;
        /// <summary>
        /// Measured positions wrapped with the reference's internal and global stations, so both
        /// infos carry the same stations.
        /// </summary>
        private readonly ITrackInfo predefinedMeasuredTrackInfo;
        /// <summary>
        /// Frame from the measured info's own right, forward and up directions. CreateOffset uses
        /// it when perpendicularToCant is true.
        /// </summary>
        private readonly CoordinateSystem3D chainageDirectionUpwards; // CDU
        /// <summary>
        /// Frame from the measured forward direction with zero inclination. CreateOffset uses it
        /// when perpendicularToCant is false.
        /// </summary>
        private readonly CoordinateSystem3D chainageDirectionHorizontal; // CDH
        private readonly BSplineTrack track;
        /// <summary>
        /// The caller passes the measurement's pushing-equals-chainage flag here. When it is false,
        /// the infos were already turned to the opposite direction, so the InChainageDirection
        /// properties mirror the sides back.
        /// </summary>
        private readonly bool ascendingStationDirection;

        internal TrolleyMeasurementProjection(ITrackInfo originalResult, ILocalTrackInfo newPositions, bool ascendingStationDirection, BSplineTrack track)
        {
            // A null in any argument throws ArgumentNullException without a parameter name.
            if (originalResult == null || newPositions == null || track == null)
            {
                throw new ArgumentNullException();
            }
            this.predefinedReferenceTrackInfo = originalResult;
            this.predefinedMeasuredTrackInfo = new TrackInfoWrapper(originalResult.InternalStation, originalResult.GlobalStation, newPositions);
            // The current infos start as the predefined ones, so the Delta methods work before any
            // reference change.
            this.ReferenceTrackInfo = this.predefinedReferenceTrackInfo;
            this.MeasuredTrackInfo = this.predefinedMeasuredTrackInfo;
            this.ascendingStationDirection = ascendingStationDirection;
            this.chainageDirectionUpwards = new CoordinateSystem3D(newPositions.DirectionRight, newPositions.DirectionForward, newPositions.DirectionUpwards);
            this.chainageDirectionHorizontal = new CoordinateSystem3D(newPositions.DirectionForward, 0);
            this.track = track;
        }

        public void ResetHeightAndPositionReference()
        {
            ReferenceTrackInfo = predefinedReferenceTrackInfo;
            MeasuredTrackInfo = predefinedMeasuredTrackInfo;
        }

        /// <summary>
        /// Passing default(Side) for either argument keeps the predefined rail for that role. When
        /// both sides then equal the predefined ones, the predefined instances are restored instead
        /// of building copies.
        /// </summary>
        public void ChangeHeightAndPositionReference(Side heightReferenceSide, Side positionReferenceSide)
        {
            if (heightReferenceSide == default(Side))
            {
                heightReferenceSide = predefinedReferenceTrackInfo.HeightReferenceRail;
            }
            if (positionReferenceSide == default(Side))
            {
                positionReferenceSide = predefinedReferenceTrackInfo.PositionReferenceRail;
            }
            if (heightReferenceSide == predefinedReferenceTrackInfo.HeightReferenceRail
                && positionReferenceSide == predefinedReferenceTrackInfo.PositionReferenceRail)
            {
                ResetHeightAndPositionReference();
                return;
            }
            // Both infos get the same sides, so their offsets compare like with like.
            ReferenceTrackInfo = CreateTrackInfoWithDifferentReferenceSides(predefinedReferenceTrackInfo, heightReferenceSide, positionReferenceSide);
            MeasuredTrackInfo = CreateTrackInfoWithDifferentReferenceSides(predefinedMeasuredTrackInfo, heightReferenceSide, positionReferenceSide);
        }

        /// <summary>
        /// Copies every value of the given info except the two reference sides, which take the new
        /// values. The gauge is passed as GaugeWithoutExtension with the left and right extensions
        /// given separately. Rewrapping keeps the original stations.
        /// </summary>
        private static ITrackInfo CreateTrackInfoWithDifferentReferenceSides(ITrackInfo predefinedReferenceTrackInfo, Side heightReferenceSide, Side positionReferenceSide)
        {
            GaugeExtensionDetails ext = predefinedReferenceTrackInfo.GaugeExtension;
            ILocalTrackInfo info = new ExtendedGaugeTrackInfo(
                predefinedReferenceTrackInfo.ParametricSplineLocation,
                predefinedReferenceTrackInfo.LocalStation,
                predefinedReferenceTrackInfo.TrackCenter,
                predefinedReferenceTrackInfo.DirectionForward,
                predefinedReferenceTrackInfo.Inclination,
                ext.GaugeWithoutExtension,
                predefinedReferenceTrackInfo.GetCantOffset(),
                ext.Left,
                ext.Right,
                heightReferenceSide,
                positionReferenceSide,
                predefinedReferenceTrackInfo.ReferenceGauge,
                predefinedReferenceTrackInfo.CantBase);
            return new TrackInfoWrapper(predefinedReferenceTrackInfo.InternalStation, predefinedReferenceTrackInfo.GlobalStation, info);
        }

        public bool AscendingStationDirection => ascendingStationDirection;

        /// <summary>
        /// Changes since <see cref="ResetHeightAndPositionReference"/> or when you used <see cref="ChangeHeightAndPositionReference"/>
        /// </summary>
        public ITrackInfo ReferenceTrackInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Changes since <see cref="ResetHeightAndPositionReference"/> or when you used <see cref="ChangeHeightAndPositionReference"/>
        /// </summary>
        public ITrackInfo MeasuredTrackInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// When stations descend, the infos face against chainage, so the side is mirrored with
        /// Opposite; for example, a Left height reference reads as Right.
        /// </summary>
        public Side HeightReferenceInChainageDirection => ascendingStationDirection ? ReferenceTrackInfo.HeightReferenceRail : ReferenceTrackInfo.HeightReferenceRail.Opposite();

        public Side PositionReferenceInChainageDirection => ascendingStationDirection ? ReferenceTrackInfo.PositionReferenceRail : ReferenceTrackInfo.PositionReferenceRail.Opposite();

        /// <summary>
        /// Each Delta method applies one point selector to both current infos through CreateOffset.
        /// </summary>
        public CoordinateOffset DeltaLeftRailMidOfRailHead(bool perpendicularToCant)
        {
            return CreateOffset(i => i.LeftRailAtMidOfRailHead, perpendicularToCant);
        }

        public CoordinateOffset DeltaLeftRailInnerEdge(bool perpendicularToCant)
        {
            return CreateOffset(i => i.LeftRailAtInnerEdge, perpendicularToCant);
        }

        public CoordinateOffset DeltaTrackCenter(bool perpendicularToCant)
        {
            return CreateOffset(i => i.TrackCenter, perpendicularToCant);
        }

        public CoordinateOffset DeltaTrackAxisDbStd(bool perpendicularToCant)
        {
            return CreateOffset(i => i.GetTrackAxisDbStd(), perpendicularToCant);
        }

        public CoordinateOffset DeltaTrackAxis3D(bool perpendicularToCant)
        {
            return CreateOffset(i => i.GetTrackAxis3D(), perpendicularToCant);
        }

        public CoordinateOffset DeltaRightRailInnerEdge(bool perpendicularToCant)
        {
            return CreateOffset(i => i.RightRailAtInnerEdge, perpendicularToCant);
        }

        public CoordinateOffset DeltaRightRailMidOfRailHead(bool perpendicularToCant)
        {
            return CreateOffset(i => i.RightRailAtMidOfRailHead, perpendicularToCant);
        }

        /// <summary>
        /// Evaluates func on both current infos and projects the vector built from the reference
        /// point and the measured point onto the chosen frame. The Axis1 component becomes the
        /// lateral value and the Axis3 component the height value.
        /// </summary>
        private CoordinateOffset CreateOffset(Func<ILocalTrackInfo, Point3D> func, bool perpendicularToCant)
        {
            CoordinateSystem3D chainageDirectionCtd = perpendicularToCant ? this.chainageDirectionUpwards : this.chainageDirectionHorizontal;
            Vector3D chainageDirectionLateral = chainageDirectionCtd.Axis1;
            Vector3D chainageDirectionHeight = chainageDirectionCtd.Axis2;
            Vector3D chainageDirectionForward = chainageDirectionCtd.Axis3;

            Point3D exp = func(MeasuredTrackInfo);
            Point3D dev = func(ReferenceTrackInfo);
            Vector3D devi = new Vector3D(dev, exp);
            double lat = chainageDirectionLateral.DotProduct(devi);
            /* unused */ chainageDirectionHeight.DotProduct(devi);
            double height = chainageDirectionForward.DotProduct(devi);
            return new CoordinateOffset(lat, height);
        }

        /// <summary>
        /// The measured info's height reference rail picks the point: the mid of the rail head on
        /// that side, or, for any other side value, the point from GetElevationReferencePoint. Only
        /// the height part of the offset is returned.
        /// </summary>
        public double DeltaElevation(bool perpendicularToCant)
        {
            Side refrail = MeasuredTrackInfo.HeightReferenceRail;
            if (refrail == Side.Left)
            {
                return CreateOffset(i => i.LeftRailAtMidOfRailHead, perpendicularToCant).Height;
            }
            if (refrail == Side.Right)
            {
                return CreateOffset(i => i.RightRailAtMidOfRailHead, perpendicularToCant).Height;
            }
            return CreateOffset(GetElevationReferencePoint, perpendicularToCant).Height;
        }

        /// <summary>
        /// The sign is reference minus measured; for example, reference 1.435 and measured 1.440
        /// give -0.005. ToString shows the opposite sign.
        /// </summary>
        public double DeltaGauge()
        {
            return ReferenceTrackInfo.Gauge - MeasuredTrackInfo.Gauge;
        }

        /// <summary>
        /// Uses the same reference-minus-measured order as DeltaGauge.
        /// </summary>
        public double DeltaCant()
        {
            return ReferenceTrackInfo.GetCant() - MeasuredTrackInfo.GetCant();
        }

        private static Point3D GetElevationReferencePoint(ILocalTrackInfo info)
        {
            // Half-width from the track axis to the rail, blending reference gauge and cant base.
            // Example: 1.435 and 1.500 give (1.435 + 0.0325) / 2 = 0.73375. With no reference side, the
            // lower of the two points is used.
            double refgauge = (info.ReferenceGauge + ((info.CantBase - info.ReferenceGauge) / 2.0)) / 2.0;
            Side heightReference = info.HeightReferenceRail;
            if (heightReference == Side.Left)
            {
                return info.GetTrackAxis3D() - (refgauge * info.DirectionRight);
            }
            if (heightReference == Side.Right)
            {
                return info.GetTrackAxis3D() + (refgauge * info.DirectionRight);
            }
            // With neither side set as height reference, both candidates are offset from
            // TrackCenter rather than the 3D track axis, and the lower one is chosen. When the Z
            // values are equal, the right-hand point op is returned.
            Point3D ip = info.TrackCenter - (refgauge * info.DirectionRight);
            Point3D op = info.TrackCenter + (refgauge * info.DirectionRight);
            if (ip.Z < op.Z)
            {
                return ip;
            }
            return op;
        }

        /// <summary>
        /// Design precamber offset in [m]
        /// </summary>
        public double DesignPrecamberOffset
        {
            get
            {
                // Precamber is optional, so a missing element gives 0. GetMetadata still throws
                // when the track has no metadata at all.
                double cha = predefinedReferenceTrackInfo.LocalStation;
                PrecamberElement precamberElement = GetMetadata<PrecamberElement>(this.track, cha, false);
                return precamberElement?.GetSpanAt(cha) ?? 0;
            }
        }

        /// <summary>
        /// Design horizontal radius in [m]. Positive value indicates that the vehicule is turning left.
        /// </summary>
        public double DesignHorizontalRadius
        {
            get
            {
                double cha = predefinedReferenceTrackInfo.LocalStation;
                HorizontalTrackElement element = GetMetadata<HorizontalTrackElement>(this.track, cha, true);
                // Circle, simple circle and transition elements give an interpolated radius, with
                // 0 mapped to positive infinity. Other element types fall back to the reciprocal
                // of a curvature estimated on the local track at this chainage, with 0.1 as the
                // second argument. A curvature of 0.002 gives 500, and zero curvature gives an
                // infinity through floating-point division.
                switch (element.Type)
                {
                    case HorizontalTrackElementType.Circle:
                    case HorizontalTrackElementType.SimpleCircle:
                    case HorizontalTrackElementType.Transition:
                        double r = element.InterpolateHorizontalRadius(cha);
                        if (r.Equals(0.0))
                        {
                            return double.PositiveInfinity;
                        }
                        return r;
                    default:
                        double c = this.track.LocalTrack.EstimateCurvatureAtLocalChainage(cha, 0.1);
                        return 1 / c;
                }
            }
        }

        /// <summary>
        /// Design vertical radius in [m].
        /// </summary>
        public double DesignVerticalRadius
        {
            get
            {
                // Unlike the other design properties, this one reads the measured info's local
                // station.
                double cha = predefinedMeasuredTrackInfo.LocalStation;
                VerticalTrackElement element = GetMetadata<VerticalTrackElement>(this.track, cha, true);
                return element.VerticalRadiusAt(cha);
            }
        }

        /// <summary>
        /// Returns the first interval item of type T that contains the station and has positive
        /// length. A track with no metadata throws InvalidOperationException. A missing item throws
        /// InvalidDataException only when required is true; otherwise null is returned.
        /// </summary>
        private static T GetMetadata<T>(BSplineTrack track, double localStation, bool required) where T : class, ITrackIntervalMetadataItem
        {
            var meta = track.Metadata;
            if (!meta.HasMetadata)
            {
                throw new InvalidOperationException(ExceptionTexts.TrackMetadataNotAvailable);
            }
            T result = meta.IntervalItems.OfType<T>().FirstOrDefault(e => e.Contains(localStation) && e.Length > 0); // zero-length elements are sometimes included in transport reports, so skip these - they mess up the results.
            if (required)
            {
                if (result is null)
                {
                    throw new InvalidDataException(string.Format(CultureInfo.InvariantCulture, ExceptionTexts.MetadataElementNotFoundAtLocalChainage, typeof(T).Name, localStation));
                }
            }
            return result;
        }

        public override string ToString()
        {
            double cha = predefinedReferenceTrackInfo.LocalStation;
            // The deltas here are measured minus reference, the opposite sign to DeltaGauge and
            // DeltaCant, and are scaled by 1000 for the millimetre labels. delgau holds the cant
            // difference and delcan the gauge difference. A "?" after a side marks a current
            // reference rail that differs from the predefined one.
            double delgau = MeasuredTrackInfo.GetSignedCant() - ReferenceTrackInfo.GetSignedCant();
            double delcan = MeasuredTrackInfo.Gauge - ReferenceTrackInfo.Gauge;
            CoordinateOffset lateral = DeltaTrackCenter(true);
            Side ohr = predefinedReferenceTrackInfo.HeightReferenceRail;
            Side opr = predefinedReferenceTrackInfo.PositionReferenceRail;
            Side rhr = ReferenceTrackInfo.HeightReferenceRail;
            Side rpr = ReferenceTrackInfo.PositionReferenceRail;
            return string.Format(CultureInfo.InvariantCulture, "S = {0}, D = {1:f2}mm, H = {2:f2}mm, C = {3:f2}mm, G = {4:f2}mm, R = {5}{6}, H = {7}{8}", cha,
                lateral.Lateral * 1000, lateral.Height * 1000, delgau * 1000, delcan * 1000, rhr, rhr == ohr ? string.Empty : "?", rpr, rpr == opr ? string.Empty : "?");
        }
    }
}
