using System;
using System.Globalization;
using System.IO;
using JalneLin;
using JalneLin.Interfaces;
using Brimeto.Rw.Core;

namespace Brimeto.Rw.JalneLin.Common.Solvalix
{
    /// <summary>
    /// Contains node element data like: local alignment station, driving edge station,
    /// reference rail side (height side and position side). Represents the minimal
    /// requirements in a LandXml file for the SOLVALIX standard.
    /// <para>
    /// Note the following terminology:
    /// <para><c>Centerline Station</c> - a non-normalized back chainage (found at the element
    /// <c>nd</c> in the <c>centerline</c> section) measured from the alignment's begin station.</para>
    /// <para><c>Driving edge Station</c> - the driving edge station chainage measured from the
    /// alignment's begin station (not existing in a standard LandXml file).</para>
    /// <para><c>Position Chainage</c> - a standard back chainage (found at the element <c>nd</c> of
    /// the feature <c>ChainageRail</c> in a standard LandXml file) measured from the position reference
    /// rail of the alignment's begin station.</para>
    /// <para><c>Height Chainage</c> - a standard back chainage (found at the element <c>nd</c>
    /// of the feature <c>ChainageRail</c> in a standard LandXml file) measured from the height reference
    /// rail of the alignment's begin station.</para>
    /// </para>
    /// </summary>
    public sealed class SolvalixReferenceRailData : IAlignmentReferenceRailData
    {
        /// <summary>
        /// Tolerance used to identify matching local stations.
        /// </summary>
        public const double LocalStationTolerance = 0.01; // m

        public SolvalixReferenceRailData(double localStation, double drivingEdgeStation, Side heightReferenceRail,
            Side positionReferenceRail)
        {
            LocalStation = localStation;
            HeightReferenceRail = heightReferenceRail;
            PositionReferenceRail = positionReferenceRail;
            DrivingEdgeStation = drivingEdgeStation;
        }

        /// <summary>
        /// Returns a new node element data from the specified back chainage elements.
        /// The reference rail side is expected to be terminated with an 'L' for rail
        /// left and 'R' for right.
        /// <para>
        /// Example string for reference rail side (height side or position side): "L".
        /// </para>
        /// </summary>
        /// <param name="localStation">The local alignment station.</param>
        /// <param name="drivingEdgeStation">The driving edge station for the position reference rail side.</param>
        /// <param name="heightReferenceRail">The height reference rail side.</param>
        /// <param name="positionReferenceRail">The position reference rail side.</param>
        /// <exception cref="ArgumentException">Thrown in case the specified reference rail string
        /// values does not conform to the specification.</exception>
        public SolvalixReferenceRailData(double localStation, double drivingEdgeStation, string heightReferenceRail,
            string positionReferenceRail)
            : this(localStation, drivingEdgeStation, ParseReferenceRail(heightReferenceRail), ParseReferenceRail(positionReferenceRail))
        {
        }

        static Side ParseReferenceRail(string referenceRail)
        {
            // Accepts one or two characters, and only the last one decides the side,
            // case-insensitively. For example "L" and "rl" both give Left.
            if (string.IsNullOrEmpty(referenceRail) || referenceRail.Length > 2)
            {
                throw new ArgumentException(referenceRail ?? Strings.NullArgString);
            }

            // With any other final character the input is rejected with an ArgumentException.
            switch (char.ToUpperInvariant(referenceRail[referenceRail.Length - 1]))
            {
                case 'L':
                    return Side.Left;
                case 'R':
                    return Side.Right;
                default:
                    throw new ArgumentException(referenceRail);
            }
        }

        public double LocalStation { get; private set; } // m

        public Side HeightReferenceRail { get; private set; }

        public Side PositionReferenceRail { get; private set; }

        /// <summary>
        /// Driving edge station chainage. Specified by <see cref="PositionReferenceRail"/>.
        /// </summary>
        public double DrivingEdgeStation { get; private set; } // m

        /// <summary>
        /// Accepts points inside [begin, end], and pulls points up to 0.01 m outside onto the
        /// nearest bound. Points further out are rejected.
        /// </summary>
        internal bool TryCreateSampleWithin(double localBeginStation, double localEndStation, out SolvalixReferenceRailData shifted)
        {
            var localStation = LocalStation;
            if (localBeginStation <= localStation && localStation <= localEndStation)
            {
                shifted = this;
                return true;
            }

            // The driving edge station moves by the same delta as the station. Example: a point at
            // -0.004 with driving edge 100 becomes station 0 with driving edge 100.004.
            var stationDelta = localBeginStation - localStation;
            if (0 < stationDelta && stationDelta <= LocalStationTolerance)
            {
                // Localization has resulted in begin station being slightly off compared to
                // specified track stations -> compress station data.
                shifted = new SolvalixReferenceRailData(localBeginStation, DrivingEdgeStation + stationDelta, HeightReferenceRail, PositionReferenceRail);
                return true;
            }

            stationDelta = localStation - localEndStation;
            if (0 < stationDelta && stationDelta <= LocalStationTolerance)
            {
                // Localization has resulted in end station being slightly off compared to
                // specified track stations -> compress station data.
                shifted = new SolvalixReferenceRailData(localEndStation, this.DrivingEdgeStation - stationDelta, HeightReferenceRail, PositionReferenceRail);
                return true;
            }

            shifted = null;
            return false;
        }

        /// <summary>
        /// Verifies that this point follows the specified preceding point, both in terms of
        /// local station and driving edge station.
        /// </summary>
        internal void ValidateSuccessor(SolvalixReferenceRailData rangeTo)
        {
            // A null predecessor is the first kept point, which has nothing to be checked against.
            if (rangeTo == null)
            {
                return;
            }

            var fromLocalBegin = rangeTo.LocalStation;
            var toLocalEnd = this.LocalStation;
            // Local stations must strictly increase, and equal stations are rejected. Spans
            // between points rely on a positive length.
            if (fromLocalBegin >= toLocalEnd)
            {
                throw new InvalidDataException(string.Format(NumberFormatInfo.InvariantInfo, Strings.StationRangeNotValid, rangeTo.LocalStation, LocalStation));
            }

            // Driving edge stations must also strictly increase, or the interpolated chainage
            // would not be monotonic.
            if (rangeTo.DrivingEdgeStation >= DrivingEdgeStation)
            {
                throw new InvalidDataException(string.Format(NumberFormatInfo.InvariantInfo, Strings.DrivingEdgeChainageNotValid, rangeTo.DrivingEdgeStation, DrivingEdgeStation));
            }
        }

        public override string ToString()
        {
            return string.Format(NumberFormatInfo.InvariantInfo, Strings.DrivingEdgeConvertedForStation, LocalStation, DrivingEdgeStation, PositionReferenceRail);
        }
    }
}
