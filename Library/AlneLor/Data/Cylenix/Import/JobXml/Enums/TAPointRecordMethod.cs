/*
 * Lists the ways a point record can be taken, with Unsupported as the zero default.
 */
namespace AlneLor.Data.Cylenix.Import.JobXml.Enums {
    public enum TAPointRecordMethod {
        Unsupported = 0,
        Coordinates = 1,
        DirectReading = 2,
        AngleOnly = 3,
        HorizontalAngleOnly = 4
    }
}
