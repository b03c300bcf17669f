/*
 * Holds one survey observation: two points, a distance, height and span for each side, offsets,
 * tilt, and front and rear targets. ApplyOrientation compares a new orientation's FixSide with the
 * stored one. When they differ it calls SwapSides so the side-dependent values follow the new
 * reference side. StationKey is set once in the constructor, and SurveyExporter groups records by
 * it.
 */
using AlneLor;
using AlneLor.Data.Cylenix;
using AlneLor.Data.CylenixRec;

internal class SurveyRecord
{
    public SurveyRecord(Station station, string label, string route, string section, System.DateTime timestamp, bool isEnabled, double heading, double lateralOffset, double verticalOffset, double tilt, double firstX, double firstY, double firstZ, double span, double distance, double height, double secondX, double secondY, double secondZ, double altSpan, double altDistance, double altHeight, Target frontTarget, Target rearTarget, LinePointType pointKind, Weather weather, Trolley trolley, TrolleyOrientation orientation)
    {
        Station = station;
        Heading = heading;
        Label = label;
        Section = section;
        Route = route;
        Tilt = tilt;
        FirstPoint = new AlneLor.Data.Basic.BasicPoint(firstX, firstY, firstZ);
        SecondPoint = new AlneLor.Data.Basic.BasicPoint(secondX, secondY, secondZ);
        Distance = distance;
        Height = height;
        Span = span;
        AltDistance = altDistance;
        AltHeight = altHeight;
        AltSpan = altSpan;
        LateralOffset = lateralOffset;
        VerticalOffset = verticalOffset;
        PointKind = pointKind;
        Trolley = trolley;
        Orientation = orientation;
        Weather = weather;
        Timestamp = timestamp;
        FrontTarget = frontTarget;
        RearTarget = rearTarget;
        IsEnabled = isEnabled;
        // IsSwapped always starts false, and only SwapSides sets it.
        IsSwapped = false;

        // Station and Section have public setters, but StationKey is never recomputed, so it keeps
        // the key built from the constructor's values.
        StationKey = SurveyImport.BuildKey(Station, Section);
    }

    public Station Station { get; set; }
    public double LateralOffset { get; set; }
    public double VerticalOffset { get; set; }
    public double Heading { get; set; }
    public double Tilt { get; set; }

    public LinePointType PointKind { get; set; }
    public string Label { get; set; }
    public string Section { get; set; }
    public string Route { get; set; }
    public bool IsEnabled { get; set; }
    public System.DateTime Timestamp { get; }
    public double Distance { get; set; }
    public double Height { get; set; }
    public double Span { get; set; }
    public double AltDistance { get; set; }
    public double AltHeight { get; set; }
    public double AltSpan { get; set; }
    public AlneLor.Data.Basic.VelreRo SecondPoint { get; private set; }
    public AlneLor.Data.Basic.VelreRo FirstPoint { get; private set; }
    public Target FrontTarget { get; set; }
    public Target RearTarget { get; set; }
    public TrolleyOrientation Orientation { get; set; }
    public Trolley Trolley { get; set; }
    public Weather Weather { get; set; }
    public bool IsSwapped { get; set; }

    public string StationKey { get; private set; }

    /// <summary>
    /// Exchanges each front/rear and first/second pair and negates LateralOffset and Tilt, leaving
    /// Heading and VerticalOffset unchanged. A second call restores all the values, but IsSwapped
    /// stays true.
    /// </summary>
    public void SwapSides()
    {
        var tgt = FrontTarget;
        FrontTarget = RearTarget;
        RearTarget = tgt;

        var tm = FirstPoint;
        FirstPoint = SecondPoint;
        SecondPoint = tm;

        var ts = Distance;
        Distance = AltDistance;
        AltDistance = ts;

        var ss = Height;
        Height = AltHeight;
        AltHeight = ss;

        var ts1 = Span;
        Span = AltSpan;
        AltSpan = ts1;

        // For example, a LateralOffset of 0.12 becomes -0.12 and a Tilt of -0.5 becomes 0.5.
        LateralOffset *= -1;
        Tilt *= -1;
        IsSwapped = true;
    }

    public void ApplyOrientation(TrolleyOrientation trlOrn)
    {
        // The else binds to the innermost if, so nothing happens unless both trlOrn and Trolley
        // are non-null. When no Orientation is set yet, trlOrn is taken as is.
        if (trlOrn != null)
        if (Trolley != null)
        if (Orientation == null)
        {
            Orientation = trlOrn;
        }
        else
        if (Orientation.FixSide != (trlOrn.FixSide))
        {
            SwapSides();
            Orientation = trlOrn;
        }
    }

    /// <summary>
    /// Builds one line from both points' own ToString, LateralOffset and Tilt to two decimals
    /// (-0.127 gives -0.13), and the orientation's four sides.
    /// </summary>
    public override string ToString()
    {
        // Used as the orientation text when Orientation is null.
        string strTrl = "[نامشخص]";
        if (Orientation != null)
            strTrl = string.Format("نقطه مرجع: {0}، مغایره: {1}، پاشنه عقب: {2}، هدف: {3}", Orientation.FixSide, Orientation.HeightRefSide, Orientation.HorRefSide, Orientation.PrismSide);
        // The format string "0.00" is a custom pattern giving two decimals.
        return string.Format("مختصات قائم{0}، مختصات هدف{1}، فاصله: {2:0.00}، اریب: {3:0.00}، {4}"
            , FirstPoint, SecondPoint, LateralOffset, Tilt, strTrl);
    }
}
