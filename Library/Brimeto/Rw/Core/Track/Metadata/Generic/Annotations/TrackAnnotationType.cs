/*
 * Stores annotation kinds in one byte; Point, Image and Marker are aliases that share the values
 * 0, 17 and 18.
 */
namespace Brimeto.Rw.Core.Track.Metadata.Generic.Annotations
{
    public enum TrackAnnotationType : byte
    {
        TrackPoint = 0,
        CameraAutomaticPhoto = 17,
        CameraManualPhoto = 18,
        Point = TrackPoint,
        Image = CameraAutomaticPhoto,
        Marker = CameraManualPhoto,
    }
}
