/*
 * Builds a new track from a design track's local geometry and a list of reference-rail sections.
 * The constructor validates the inputs, and CreateTrack combines them, keeping the design track's
 * chainage line and reporting progress at 0 and 100.
 */
using System;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.IO.Track.Factory;

internal class ReferenceRailTrackFactory : ITrackFactory
{
    private readonly BSplineTrack mDesignTrack;
    private readonly LocalReferenceRailInfo[] mReferenceRailInfo;

    private EventHandler<ProgressChangedEventArgs> mProgressChanged;

    internal ReferenceRailTrackFactory(BSplineTrack designTrack, LocalReferenceRailInfo[] referenceRailInfo)
    {
        mDesignTrack = designTrack ?? throw new ArgumentNullException();
        mReferenceRailInfo = referenceRailInfo ?? throw new ArgumentNullException();

        // Tracks generated from an alignment are rejected here.
        if (designTrack.TrackSource == BSplineTrackSource.AlignmentGenerated)
            throw new ArgumentException("design track is not a track alignment");

        if (referenceRailInfo.Length < 2)
            throw new ArgumentException("reference rail info contains less than two measured sections");

        // Test reference rail info
        CheckRailUsage(referenceRailInfo[0]);
        // Every section needs both rails defined, and parametric locations must rise strictly;
        // equal neighbouring locations are rejected too.
        for (var index = 1; index < referenceRailInfo.Length; index++)
        {
            CheckRailUsage(referenceRailInfo[index]);

            if (referenceRailInfo[index - 1].ParametricLocation >= referenceRailInfo[index].ParametricLocation)
                throw new ArgumentException("references rail info is not sorted");
        }
    }

    private static void CheckRailUsage(LocalReferenceRailInfo referenceRailInfo)
    {
        // Side.None on either the height or the position reference rail is refused; the message
        // appends the section's parametric location.
        if (referenceRailInfo.HeightReferenceRail == Side.None || referenceRailInfo.PositionReferenceRail == Side.None)
        {
            var message = "all reference rails have to be defined" + referenceRailInfo.ParametricLocation;
            throw new ArgumentException(message);
        }
    }

    public BSplineTrack CreateTrack(Func<int, bool> progressCallback)
    {
        if (progressCallback(0))
            return null;

        var measuredTrack = mDesignTrack.LocalTrack;
        var chainageLine = mDesignTrack.ChainageLine;
        // The reference-rail sections are applied in StepFunctionStayAtValue mode, and no metadata
        // is passed to the new track.
        var newTrack = new BSplineTrack(new LocalBSplineTrack(measuredTrack, mReferenceRailInfo, ReferenceRailCalculationMode.StepFunctionStayAtValue),chainageLine);
        if (progressCallback(100))
            return null;

        return newTrack;
    }


    [Obsolete("use CreateTrack(Func<int, bool> progressCallback) instead")]
    public BSplineTrack CreateTrack(ref bool cancellationRequested)
    {
        // Progress is reported through the ProgressChanged event; OnProgressChanged returns false,
        // so this path never cancels.
        return CreateTrack(OnProgressChanged);
    }

    [Obsolete("use CreateTrack(Func<int, bool> progressCallback) instead")]
    public event EventHandler<ProgressChangedEventArgs> ProgressChanged
    {
        add => mProgressChanged += value;
        remove => mProgressChanged -= value;
    }

    private bool OnProgressChanged(int progress)
    {
        mProgressChanged?.Invoke(this, new ProgressChangedEventArgs(progress));
        return false;
    }
}
