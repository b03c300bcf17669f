/*
 * Tags generic metadata kinds with explicit int values: 0 to 5 are contiguous, while 100 and 101
 * form a separate block.
 */
namespace Brimeto.Rw.Core.Track.Metadata.Generic
{
    public enum GenericMetadataType : int
    {
        TrackHeightOffsetMetadata = 0,
        AlignmentFilesMetadata = 1,
        TrackSpeed = 2,
        ParallelOffsetTrack = 3,
        Annotations = 4,
        ChainageScalePoints = 5,
        BSplineTrackExtensionDataV1 = 100,
        StringDictionary = 101
    }
}
