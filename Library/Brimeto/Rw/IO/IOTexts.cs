/*
 * Holds the message texts, column headings and comment markers of the IO formats as compile-time
 * constants, grouped in static classes. Texts with indexed placeholders such as {0} are filled by
 * string.Format, and the others have a value joined after them. The trolley log reader and writer
 * fill Resources.Errors.Unsupported_Trolley_Item_Type with a type value and a class name.
 */
namespace Brimeto.Rw.IO
{
    // Message texts of the file formats, under the resource table names the callers use; each
    // text is written from the arguments its caller passes.

    internal static class Res
    {
        /// <summary>{0} gauge.</summary>
        internal const string TROLLEY_DATA_MEASUREMENT_VALUES_GAUGE_INVALID = "Invalid trolley measurement: the gauge must be positive, but is {0}.";

        /// <summary>
        /// Has no placeholder, so it is used as it stands.
        /// </summary>
        internal const string TROLLEY_POINTNUMBER_INVALID_ARGUMENT = "A point number is required.";

        /// <summary>Followed by the class name and the _SYNC text.</summary>
        internal const string TROLLEY_BACKING_FIELD_NOT_INITIALIZED = "The duplicate flag is not set yet; ";

        /// <summary>
        /// The leading blank separates this text from the class name that comes before it.
        /// </summary>
        internal const string TROLLEY_BACKING_FIELD_NOT_INITIALIZED_SYNC = " marks the synchronization items when it is built.";

        /// <summary>Followed by the item.</summary>
        internal const string TROLLEY_DATAITEM_TYPE_ARGUMENT_NOT_SUPPORTED = "Item type not supported: ";

        /// <summary>
        /// A single character, which a line is checked against at its start.
        /// </summary>
        internal const string CommentIndication = "#";

        /// <summary>
        /// The same character as CommentIndication, so an exported header line starts with the
        /// comment marker.
        /// </summary>
        internal const string ExportFileTrackHeader = "#";

        /// <summary>Followed by the id.</summary>
        internal const string ReferenceIdExists = "Reference point id exists already: ";

        /// <summary>
        /// Has no placeholder, so no id is shown.
        /// </summary>
        internal const string ReferenceIdInvalid = "A reference point needs an id.";

        /// <summary>Followed by the point.</summary>
        internal const string ReferencePointInvalid = "Invalid reference point position: ";

        /// <summary>{0} column count, {1} line.</summary>
        internal const string ReferencePointInvalidFormat = "Reference point line has {0} columns instead of at least 4: {1}";

        /// <summary>Followed by the line and SeeTracelog.</summary>
        internal const string ScanPointLineInvalidLegacy = "Invalid scan point line: ";

        /// <summary>Followed by the value and SeeTracelog.</summary>
        internal const string ScanPointIntensityInvalidLegacy = "Invalid scan point intensity: ";

        /// <summary>
        /// Starts with a blank and is meant to go after the value that follows one of the Legacy
        /// texts.
        /// </summary>
        internal const string SeeTracelog = " (see the trace log)";

        /// <summary>
        /// Takes no counts, so neither number appears in the message.
        /// </summary>
        internal const string PtsCountLegacy = "The number of points does not match the count in the file.";

        /// <summary>
        /// Plain column headings with no placeholders and no unit, one per column, from the
        /// location id through the rails to the track confidence.
        /// </summary>
        internal const string ColumnLocationId = "ID";
        internal const string ColumnLeftX = "Left X";
        internal const string ColumnLeftY = "Left Y";
        internal const string ColumnLeftZ = "Left Z";
        internal const string ColumnCenterX = "Center X";
        internal const string ColumnCenterY = "Center Y";
        internal const string ColumnCenterZ = "Center Z";
        internal const string ColumnRightX = "Right X";
        internal const string ColumnRightY = "Right Y";
        internal const string ColumnRightZ = "Right Z";
        internal const string ColumnCant = "Cant";
        internal const string ColumnGauge = "Gauge";
        internal const string ColumnHeightRef = "Height Reference Rail";
        internal const string ColumnPositionRef = "Position Reference Rail";
        internal const string ColumnTrackSpacing = "Track Spacing";
        internal const string ColumnStationEstimate = "Station Estimate";
        internal const string ColumnTrackConfidence = "Confidence";
    }

    /// <summary>
    /// Groups the texts that take indexed placeholders, errors apart from state summaries.
    /// </summary>
    internal static class Resources
    {
        internal static class Errors
        {
            /// <summary>{0} item type, {1} class name.</summary>
            internal const string Unsupported_Trolley_Item_Type = "Unsupported trolley item type {0} ({1}).";

            /// <summary>
            /// Has no placeholder.
            /// </summary>
            internal const string InvalidScanningMode = "A single synchronization point does not give a scanning mode; at least two are needed.";

            /// <summary>{0} synchronization points, {1} chainage point numbers, {2} chainage values.</summary>
            internal const string UnableToRecognizeScanningMode = "Unable to recognize the scanning mode ({0} synchronization points, {1} chainage point numbers, {2} chainage values).";
        }

        /// <summary>
        /// Its three placeholders take counts in the order items, synchronization items, scanner
        /// stops.
        /// </summary>
        internal static class States
        {
            /// <summary>{0} items, {1} synchronization items, {2} stop triggers.</summary>
            internal const string TrolleyData_Summary = "{0} items, {1} synchronization items, {2} scanner stops";
        }
    }

    /// <summary>
    /// All four qualifiers are the same '#' but are kept as separate constants, so the marker of
    /// one format can change without touching the others.
    /// </summary>
    internal static class Constants
    {
        internal const string DefaultCommentQualifier = "#";
        internal const string CurveCommentQualifier = "#";
        internal const string MaterialListCommentQualifier = "#";
        internal const string PinCommentQualifier = "#";
    }
}

namespace Brimeto.Rw.IO.Localization
{
    /// <summary>
    /// Plain messages with no placeholders.
    /// </summary>
    internal static class Texts
    {
        internal const string NoDevicesInProject = "The scan geometry has no devices.";

        internal const string DeviceIDIsPresentInMultipleConfigurations = "A device id is present in more than one configuration.";
    }
}
