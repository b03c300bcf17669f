/*
 * Derives the two tangent lengths of a vertical curve at a point of a height profile from the
 * grades towards its previous and next points, measuring the run along Y or X as UsesYAxis
 * selects.
 */
using System;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;

internal struct CurveTransitionPoint
{
  public readonly double X;
  public readonly double Y;
  public readonly bool UsesYAxis;
  public readonly double Height;
  public readonly double Radius;

  public CurveTransitionPoint(
    double x,
    double y,
    bool usesYAxis,
    double height,
    double radius)
  {
    this.X = x;
    this.Y = y;
    this.UsesYAxis = usesYAxis;
    this.Height = height;
    this.Radius = radius;
  }

  public bool IsValid
  {
    get
    {
      return !double.IsNaN(this.X) && !double.IsNaN(this.Y);
    }
  }

  public bool TryGetCurveOffsets(
    CurveTransitionPoint previous,
    CurveTransitionPoint next,
    VerticalCurveType curveType,
    out double tangentH1,
    out double tangentH2)
  {
    // Outputs are zeroed first, so every false return still leaves defined values.
    tangentH1 = 0.0;
    tangentH2 = 0.0;
    if (this.Radius.Equals(0.0) || double.IsNaN(this.Radius))
      return false;
    double previousRun = this.UsesYAxis ? this.Y - previous.Y : this.X - previous.X;
    double nextRun = this.UsesYAxis ? next.Y - this.Y : next.X - this.X;
    // The neighbours must lie strictly behind and ahead along the chosen axis; otherwise no grade
    // can be formed.
    if (previousRun <= 0.0 || nextRun <= 0.0)
      return false;
    double length1 = this.Height - previous.Height;
    double length2 = next.Height - this.Height;
    switch (curveType)
    {
      case VerticalCurveType.TRANSITION:
        double previousGrade = length1 / previousRun;
        double gradeChange = length2 / nextRun - previousGrade;
        // Example: radius 10000 with grades 0.01 then -0.02 gives a change of -0.03 and tangents
        // of 150 on both sides. An unchanged grade yields zero and false.
        tangentH1 = Math.Abs(this.Radius / 2.0 * gradeChange);
        tangentH2 = tangentH1;
        return !gradeChange.Equals(0.0);
      case VerticalCurveType.UNROUNDED:
        double previousInclination = Math.Atan2(length1, previousRun);
        double nextInclination = Math.Atan2(length2, nextRun);
        double inclinationChange = nextInclination - previousInclination;
        // Uses the angle change instead of the grade change, then projects the tangent onto the
        // run axis with the cosine of each side's inclination.
        double tangent = Math.Abs(this.Radius * Math.Tan(inclinationChange / 2.0));
        tangentH1 = tangent * Math.Cos(previousInclination);
        tangentH2 = tangent * Math.Cos(nextInclination);
        return !inclinationChange.Equals(0.0);
      default:
        throw new ArgumentException(curveType.ToString());
    }
  }
}
