namespace Brimeto.Rw.JalneLin.Common.Solvalix
{
    /// <summary>
    /// Message texts of the Solvalix chainage, each written from the arguments its caller passes.
    /// </summary>
    internal static class Strings
    {
        internal const string NullArgString = "(null)";

        internal const string TrackDataNotMatchTrackResult = "No reference point lies within the track's station range.";

        /// <summary>{0} local station of the next point, {1} local station of this point.</summary>
        internal const string StationRangeNotValid = "Local station {0} does not follow local station {1}.";

        /// <summary>{0} driving edge station of the next point, {1} of this point.</summary>
        internal const string DrivingEdgeChainageNotValid = "Driving edge station {0} does not follow driving edge station {1}.";

        /// <summary>{0} local station, {1} driving edge station, {2} position reference rail.</summary>
        internal const string DrivingEdgeConvertedForStation = "Local station {0}: driving edge station {1} ({2} rail)";
    }
}
