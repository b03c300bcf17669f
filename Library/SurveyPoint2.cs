/*
 * Bundles the data for one point: trolley orientation, sight target and profiler references, a set
 * of limit and reading objects, three strings, a classification, a point kind, a mark flag, an
 * index and a timestamp. Two constructors fill these public fields, and IsValidPole reads
 * Classification and Geometry to decide whether the point counts as a pole with usable geometry.
 */
using System;

class SurveyPoint2
{
    /// <summary>
    /// The three device references start null, while Measurements and the six limit or reading
    /// objects are created fresh. The strings start empty rather than null, and Timestamp takes the
    /// local clock time at construction.
    /// </summary>
    public SurveyPoint2()
    {
        Orientation = null;
        SightTarget = null;
        ProfilerUnit = null;
        Measurements = new CutoffTriple();

        Offsets = new ToleranceLimits();
        State = new CombinedLimits();
        Scan = new SpreadLimits();
        Calibrated = new SearchLimits();
        Reading = new RailInfo();
        Geometry = new ErrorLimits();
        Label = "";
        Code = "";
        Note = "";
        Classification = AlneLor.PointClassification.UNKNOWN;
        IsMarked = false;
        Index = 0;
        Timestamp = DateTime.Now;
        PointKind = AlneLor.LinePointType.Normal;
    }

    /// <summary>
    /// Each argument is stored as given, with no checks, so any field, Geometry included, can end
    /// up null.
    /// </summary>
    public SurveyPoint2(AlneLor.Data.Cylenix.TrolleyOrientation orientation, AlneLor.Data.Cylenix.Target sightTarget, AlneLor.Data.Cylenix.Profiler profilerUnit, CutoffTriple measurements, ToleranceLimits offsets, CombinedLimits state, SpreadLimits scan, SearchLimits calibrated, RailInfo reading, ErrorLimits geometry, string label, string code, string note, AlneLor.PointClassification classification, AlneLor.LinePointType pointKind, bool isMarked, int index, DateTime timestamp)
    {
        this.Orientation = orientation;
        this.SightTarget = sightTarget;
        this.ProfilerUnit = profilerUnit;
        this.Measurements = measurements;
        this.Offsets = offsets;
        this.State = state;
        this.Scan = scan;
        this.Calibrated = calibrated;
        this.Reading = reading;
        this.Geometry = geometry;
        this.Label = label;
        this.Code = code;
        this.Note = note;
        this.Classification = classification;
        this.PointKind = pointKind;
        this.IsMarked = isMarked;
        this.Index = index;
        this.Timestamp = timestamp;
    }

    /// <summary>
    /// True only for the three pole-like classifications, and only when Geometry exists and its
    /// ErrorThree is not NaN by the constants helper.
    /// </summary>
    public bool IsValidPole()
    {
        switch (this.Classification)
        {
            case AlneLor.PointClassification.BLOCKING_ATTACHMENT_POINT:
            case AlneLor.PointClassification.MAST:
            case AlneLor.PointClassification.POLE:
                // Guards the case where the full constructor was given a null Geometry.
                if (this.Geometry == null)
                    return false;
                return !AlneLor.TalvoDor.Constants.Values.IsNan(this.Geometry.ErrorThree);
            default:
                return false;
        }
    }

    public AlneLor.Data.Cylenix.TrolleyOrientation Orientation;
    public AlneLor.Data.Cylenix.Target SightTarget;
    public AlneLor.Data.Cylenix.Profiler ProfilerUnit;

    public CutoffTriple Measurements;
    public ToleranceLimits Offsets;
    public CombinedLimits State;
    public SpreadLimits Scan;
    public SearchLimits Calibrated;
    public RailInfo Reading;
    public ErrorLimits Geometry;

    public string Label;
    public string Code;
    public string Note;

    public AlneLor.PointClassification Classification;
    public AlneLor.LinePointType PointKind;

    public bool IsMarked;
    public int Index;
    public DateTime Timestamp;
}
