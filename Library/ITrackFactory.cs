using System;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.IO.Track.Factory;

/// <summary>
/// The callback overload replaces both the obsolete progress event and the ref abort flag, so one
/// delegate carries progress and cancellation.
/// </summary>
internal interface ITrackFactory
{
    /// <summary>Occurs if the progress of the track creation changed.</summary>
    [Obsolete("use CreateTrack(Func<int, bool> progressCallback) instead")]
    event EventHandler<ProgressChangedEventArgs> ProgressChanged;

    /// <summary>Creates the track.</summary>
    /// <returns>Track object</returns>
    BSplineTrack CreateTrack(Func<int, bool> progressCallback);

    /// <summary>Creates the track.</summary>
    /// <param name="aborted">aborts the creation of the track</param>
    /// <returns>Track object</returns>
    [Obsolete("use CreateTrack(Func<int, bool> progressCallback) instead")]
    BSplineTrack CreateTrack(ref bool aborted);
}
