/*
 * Holds the merge steps shared by the strategy classes: each subclass supplies GetTrimmedTracks,
 * and GetLocalBSplineTrack turns the two trimmed tracks into one LocalBSplineTrack. The gap
 * between the segments' end planes decides the path: above the tolerance a bridging spline is
 * built through GetDisjointTrack, otherwise both reference splines are stitched directly. In both
 * paths the cant/gauge and reference rail values of each input are remapped through the stitch's
 * knot transforms into the merged parameter range. Reference gauge and base cant always come from
 * the left track.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.Interpolation.Parametric;
using Brimeto.Rw.Core.Interpolation.Parametric.Internal;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.Track.Factory;
using Brimeto.Rw.Core.Track.Geometry;
using Brimeto.Rw.Core.Track.Merge;
using Brimeto.Rw.Core.VectorMath.Geometry;

internal abstract class TrackMergerImpl : ITrackMergeProvider
{
    private readonly TrackMergeStrategy _strategy;
    private readonly LocalTrackMerge _merge;

    internal abstract void GetTrimmedTracks(out LocalBSplineTrack left, out LocalBSplineTrack right);

    /// <summary>
    /// The merge steps read segments, settings and the track source through Merge, so impl must not
    /// be null.
    /// </summary>
    protected TrackMergerImpl(TrackMergeStrategy strategy, LocalTrackMerge impl)
    {
        _strategy = strategy;
        _merge = impl ?? throw new ArgumentNullException(nameof(impl));
    }

    #region Properties

    public TrackMergeStrategy Strategy
    {
        get
        {
            return _strategy;
        }
    }

    public LocalTrackMerge Merge
    {
        get
        {
            return _merge;
        }
    }

    #endregion

    #region Utilities

    /// <summary>
    /// Trimming comes first, so stations and splines come from the trimmed tracks, while the gap
    /// test uses the untrimmed segments' end planes.
    /// </summary>
    public virtual LocalBSplineTrack GetLocalBSplineTrack()
    {
        TrackSegment first = Merge.GetPrecedingSegment();
        TrackSegment second = Merge.GetFollowingSegment();
        TrackMergeSettings settings = Merge.Settings;

        GetTrimmedTracks(out LocalBSplineTrack left, out LocalBSplineTrack right);

        // Always be sure to use LocalBeginStation
        Double localBeginStation = left.LocalBeginStation;
        // NaN unless the merge is design data with no reversed segment.
        Double localEndStation = GetTopologicalEndStation(right);

        // Calculate distances between end points of the planes
        Double referencePlaneDistance = first.GetDominantGap(second);
        Double maximumErrorTolerance = settings.MaximumLateralHeightOffset;

        // The gap is signed and is the smaller in magnitude of the two plane distances, e.g. 0.3
        // from the end plane and 0.2 from the start plane gives 0.2; only a gap above the
        // tolerance takes the disjoint path, so a negative gap never does while the tolerance is
        // non-negative.
        if (referencePlaneDistance > maximumErrorTolerance)
        {
            // The tracks are not supposed to be merged, return a disjoint
            // result track.
            return GetDisjointTrack(
                left, right, localBeginStation, localEndStation);
        }

        // Build a stitch
        BSplineMerging stitch = BSplineMerging.Create(left.ReferenceSpline, right.ReferenceSpline);

        // Get the renewed spline
        BSpline renewedSpline = stitch.Spline;

        // Adjust cant and gauge values
        var cantValues = GetAdjustedCantValues(stitch,
            left, right);
        var railValues = GetAdjustedRailValues(stitch,
            left, right);

        // The merged track carries the stitched spline, the remapped data and the left track's
        // begin station.
        return new LocalBSplineTrack(
            renewedSpline,
            cantValues,
            railValues,
            Merge.TrackSource,
            left.ReferenceGauge,
            left.BaseCant,
            localBeginStation,
            localEndStation);
    }

    /// <summary>
    /// Only design data with neither segment reversed keeps the right track's end station;
    /// otherwise NaN is returned in place of a station.
    /// </summary>
    internal Double GetTopologicalEndStation(LocalBSplineTrack right)
    {
        return (Merge.IsDesignData && Merge.IsNoneReversed)
        ? right.LocalEndStation
        : double.NaN;
    }

    /// <summary>
    /// Left values are mapped through LeftKnotTransform, then the last one is removed and its
    /// location kept as a lower bound for the right values mapped through RightKnotTransform, so at
    /// the junction the right track's value wins. For example, left values landing at 0, 0.3 and
    /// 0.5 with right values at 0.5 and 1 give 0, 0.3, 0.5 from the right, and 1. The left track
    /// must yield at least one value, since the last entry is read by index.
    /// </summary>
    internal static List<InclinationAndGauge> GetAdjustedCantValues(BSplineMerging stitch,
            LocalBSplineTrack left, LocalBSplineTrack right)
    {
        List<InclinationAndGauge> result = new List<InclinationAndGauge>();

        // Adjust the cant and gauge values from the left track
        BSplineKnotTransform t = stitch.LeftKnotTransform;
        foreach (InclinationAndGauge iag in left.EnumerateInclinationAndGaugeValues())
        {
            Double newParamLocation = t.Transform(iag.ParametricLocation);
            result.Add(new InclinationAndGauge(
                newParamLocation, iag.Inclination, iag.Gauge));
        }

        // Adjust the cant and gauge values from the right track
        Double rightBegin = result[result.Count - 1].ParametricLocation;
        result.RemoveAt(result.Count - 1);

        // The first value of the right track takes the place of the removed junction value.
        t = stitch.RightKnotTransform;
        foreach (InclinationAndGauge iag in right.EnumerateInclinationAndGaugeValues())
        {
            Double newParamLocation = t.Transform(iag.ParametricLocation);
            // Right values mapped before the junction fall in the left part and are skipped; one
            // exactly at it is kept.
            if (newParamLocation < rightBegin)
                continue; //ignore val

            result.Add(new InclinationAndGauge(
                newParamLocation, iag.Inclination, iag.Gauge));
        }
        return result;
    }

    /// <summary>
    /// Unlike the cant list, locations here must strictly increase: a value at or before the last
    /// one added is skipped, so at a shared junction location the left track's value is kept and
    /// the right one's dropped. Starting from negative infinity lets the first left value through.
    /// </summary>
    internal static List<LocalReferenceRailInfo> GetAdjustedRailValues(
        BSplineMerging stitch,
            LocalBSplineTrack left, LocalBSplineTrack right)
    {
        List<LocalReferenceRailInfo> result =
            new List<LocalReferenceRailInfo>();

        // Adjust the reference rail values from the left track
        BSplineKnotTransform t = stitch.LeftKnotTransform;
        Double lastAdded = Double.NegativeInfinity;
        foreach (LocalReferenceRailInfo iag in left.EnumerateReferenceRailData())
        {
            Double newParamLocation = t.Transform(iag.ParametricLocation);
            if (newParamLocation <= lastAdded)
                continue; // Ignore value, overlap
            result.Add(new LocalReferenceRailInfo(
                newParamLocation,
                iag.HeightReferenceRail,
                iag.PositionReferenceRail));
            lastAdded = newParamLocation;
        }

        // Adjust the reference rail values from the right track
        t = stitch.RightKnotTransform;
        foreach (LocalReferenceRailInfo iag in right.EnumerateReferenceRailData())
        {
            Double newParamLocation = t.Transform(iag.ParametricLocation);
            if (newParamLocation <= lastAdded)
                continue; // Ignore value, overlap
            result.Add(new LocalReferenceRailInfo(
                newParamLocation,
                iag.HeightReferenceRail,
                iag.PositionReferenceRail));
            lastAdded = newParamLocation;
        }

        return result;
    }

    /// <summary>
    /// FillGap builds a spline between the two reference splines and GetMiddleTrack gives it data;
    /// left and gap are stitched into an intermediate track, which is then stitched with right. The
    /// intermediate track gets NaN as end station; only the final track receives localEndStation.
    /// </summary>
    internal LocalBSplineTrack GetDisjointTrack(
        LocalBSplineTrack left, LocalBSplineTrack right, Double localBeginStation,
        Double localEndStation)
    {
        // Create continuous track from track-to-merge to new fitting
        // poly line
        BSplineTrackSource source = Merge.TrackSource;
        Double referenceGauge = left.ReferenceGauge;
        Double baseCant = left.BaseCant;
        BSpline spline = BSplineMerging.FillGap(
            left.ReferenceSpline, right.ReferenceSpline);

        LocalBSplineTrack middle = GetMiddleTrack(
            left, right, spline, source);

        BSplineMerging stitch1 = BSplineMerging.Create(left.ReferenceSpline, spline);

        // The middle track takes the right role here, so its data is remapped the same way as in
        // the direct path.
        List<InclinationAndGauge> inclinationAndGauge1 = GetAdjustedCantValues(stitch1,
            left, middle);
        List<LocalReferenceRailInfo> refRailData1 = GetAdjustedRailValues(stitch1,
            left, middle);
        BSpline res1 = stitch1.Spline;
        LocalBSplineTrack res1Track = new LocalBSplineTrack(res1,
            inclinationAndGauge1, refRailData1, source,
            referenceGauge, baseCant, localBeginStation,
            Double.NaN);

        // The second stitch starts from the first result's spline, so its left transform applies
        // to the intermediate track's already remapped data.
        BSplineMerging stitch2 = BSplineMerging.Create(res1, right.ReferenceSpline);

        List<InclinationAndGauge> inclinationAndGauge2 = GetAdjustedCantValues(stitch2,
           res1Track, right);
        List<LocalReferenceRailInfo> refRailData2 = GetAdjustedRailValues(stitch2,
            res1Track, right);

        return new LocalBSplineTrack(stitch2.Spline,
            inclinationAndGauge2, refRailData2, source,
            referenceGauge, baseCant, localBeginStation,
            localEndStation);
    }

    /// <summary>
    /// Gives the gap spline exactly two entries in each list: the left track's end values at
    /// parametric 0 and the right track's start values at parametric 1. Reference gauge, base cant
    /// and begin station come from left; the end station is NaN.
    /// </summary>
    private static LocalBSplineTrack GetMiddleTrack(
        LocalBSplineTrack left, LocalBSplineTrack right, BSpline middleSpline,
        BSplineTrackSource source)
    {
        Double referenceGauge = left.ReferenceGauge;
        Double baseCant = left.BaseCant;

        Double localBeginStation = left.LocalBeginStation;
        ILocalTrackInfo lastInfo = left.EvaluateAtParametric(1d);
        ILocalTrackInfo fistInfo = right.EvaluateAtParametric(0d);

        List<InclinationAndGauge> middleInclinationAndGauge = new List<InclinationAndGauge>
        {
            new InclinationAndGauge(0d, lastInfo.Inclination, lastInfo.Gauge),
            new InclinationAndGauge(1d, fistInfo.Inclination, fistInfo.Gauge)
        };

        List<LocalReferenceRailInfo> middleRefRailData = new List<LocalReferenceRailInfo>
        {
            new LocalReferenceRailInfo(0d, lastInfo.HeightReferenceRail,
                lastInfo.PositionReferenceRail),
            new LocalReferenceRailInfo(1d, fistInfo.HeightReferenceRail,
                fistInfo.PositionReferenceRail)
        };

        return new LocalBSplineTrack(middleSpline,
            middleInclinationAndGauge, middleRefRailData, source,
            referenceGauge, baseCant, localBeginStation,
            Double.NaN);
    }
    #endregion
}
