namespace Brimeto.Rw.Core.Track
{
    /// <summary>
    /// Creates the track info that a <see cref="Geometry.LocalBSplineTrack"/> returns from a base
    /// track info, e.g. to add height offsets or gauge extensions from track metadata.
    /// </summary>
    public interface LocalTrackInfoFactory
    {
        ILocalTrackInfo Create(ILocalTrackInfo source);
    }
}
