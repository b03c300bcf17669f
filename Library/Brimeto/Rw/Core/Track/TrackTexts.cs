namespace Brimeto.Rw.Core.Track
{
    // Message and display texts of the track layer, under the resource table names the callers use;
    // each text is written from the arguments its caller passes.

    internal static class Localization
    {
        internal static class Strings
        {
            /// <summary>{0} chainage, {1} begin, {2} end.</summary>
            internal const string ChainageOutsideValidRange = "Chainage {0} is outside the valid range {1} - {2}.";

            /// <summary>{0} given span, {1} measured span, {2} their ratio.</summary>
            internal const string TrackLocalChainagesAreNotPlausible = "The track local chainages are not plausible: span {0} given, {1} measured (ratio {2}).";
        }
    }

    internal static class Tsd
    {
        internal static class FineTuning
        {
            /// <summary>{0} local chainage of the data point, {1} reason.</summary>
            internal const string KnotInsertion = "Knot insertion failed at local chainage {0}: {1}";
        }
    }

    internal static class ExceptionTexts
    {
        internal const string TrackMetadataNotAvailable = "The track has no metadata.";

        /// <summary>{0} element type, {1} local station.</summary>
        internal const string MetadataElementNotFoundAtLocalChainage = "No {0} found at local chainage {1}.";

        /// <summary>{0} measured gauge, {1} reference gauge.</summary>
        internal const string GaugeMeasurementTooLarge = "The measured gauge {0} is too large for the reference gauge {1}.";

        /// <summary>{0} height reference rail, {1} position reference rail, {2} local station.</summary>
        internal const string UnexpectedEnumValue = "Unexpected reference rails (height {0}, position {1}) at local station {2}.";
    }

    internal static class StringConstants
    {
        internal const string OverheadLineIsNullOrEmpty = "The overhead line is null or empty.";
    }

    internal static class Resources
    {
        internal const string TrackVerticalArceRadiusMismatchMerge = "The tracks differ in reference gauge or cant base and cannot be merged.";

        internal const string TrackMergeSameId = "A track cannot be merged with itself.";
    }

    internal static class BrimetoText
    {
        /// <summary>{0} gauge in mm, {1} inclination in degrees, {2} easting, {3} northing, {4} elevation.</summary>
        internal const string TrackDataPointToStringFormat = "E={2}, N={3}, H={4}, inclination={1}°, gauge={0} mm";

        internal const string TrackDataPointToStringFormatForHeightReferenceRailOnLeft = "E={2}, N={3}, H={4}, inclination={1}°, gauge={0} mm, height reference rail left";

        internal const string TrackDataPointToStringFormatForHeightReferenceRailOnRight = "E={2}, N={3}, H={4}, inclination={1}°, gauge={0} mm, height reference rail right";
    }
}
