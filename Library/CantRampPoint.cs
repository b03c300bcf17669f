/*
 * Classifies a point of a cant table as a ramp start or ramp end by comparing the absolute left
 * and right offsets with those of its neighbours. ClassifyMainpoint reduces the step into and out
 * of the point to a Slope each via Compare, then maps a ramp type through ToMainPointType. The
 * previous point's ramp type governs the segment before this point, and this point's own type
 * governs the segment after it.
 */
using System;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.JalneLin.Mainpoints;

internal struct CantRampPoint
{
  /// <summary>
  /// Result of combining the left and right comparisons when one rail rises and the other falls.
  /// </summary>
  private const Slope Mixed = Slope.Rising | Slope.Falling;

  public readonly double X;
  public readonly double Y;
  public readonly double LeftOffset;
  public readonly double RightOffset;
  public readonly CantTrackElementRampType RampType;

  public CantRampPoint(
    double x,
    double y,
    double leftOffset,
    double rightOffset,
    CantTrackElementRampType rampType)
  {
    this.X = x;
    this.Y = y;
    this.LeftOffset = leftOffset;
    this.RightOffset = rightOffset;
    this.RampType = rampType;
  }

  public bool IsValid
  {
    get
    {
      return !double.IsNaN(this.X) && !double.IsNaN(this.Y);
    }
  }

  /// <summary>
  /// Throws InvalidOperationException when this point has a NaN coordinate. Example with LINEAR
  /// ramps and equal rails: offsets 0, 0, 0.1 give before Flat and after Rising, so RA. Offsets
  /// 0.1, 0.15, 0.15 give before Rising and after Flat, so RE from the previous point's ramp type.
  /// </summary>
  public MainpointType ClassifyMainpoint(CantRampPoint previous, CantRampPoint next)
  {
    if (!this.IsValid)
      throw new InvalidOperationException();
    Slope before = CantRampPoint.Compare(previous.LeftOffset, this.LeftOffset) | CantRampPoint.Compare(previous.RightOffset, this.RightOffset);
    Slope after = CantRampPoint.Compare(this.LeftOffset, next.LeftOffset) | CantRampPoint.Compare(this.RightOffset, next.RightOffset);
    if (before == Mixed && after == Mixed)
      return MainpointType.NONE;
    if (before == Mixed)
      return CantRampPoint.ToMainPointType(previous.RampType, false);
    if (after == Mixed)
      return CantRampPoint.ToMainPointType(this.RampType, false);
    if (before == Slope.Flat && after == Slope.Flat)
      return MainpointType.NONE;
    if (before == Slope.Flat)
      return CantRampPoint.ToMainPointType(this.RampType, after == Slope.Rising);
    if (after == Slope.Flat)
      return CantRampPoint.ToMainPointType(previous.RampType, before != Slope.Rising);
    return CantRampPoint.ToMainPointType(previous.RampType, before != Slope.Rising);
  }

  /// <summary>
  /// Compares magnitudes only, so a change from -0.1 to 0.1 counts as Flat.
  /// </summary>
  private static Slope Compare(double a, double b)
  {
    double difference = Math.Abs(b) - Math.Abs(a);
    if (difference > 0.0)
      return Slope.Rising;
    if (difference < 0.0)
      return Slope.Falling;
    return Slope.Flat;
  }

  private static MainpointType ToMainPointType(
    CantTrackElementRampType ramptype,
    bool isStart)
  {
    switch (ramptype)
    {
      case CantTrackElementRampType.LINEAR:
        return isStart ? MainpointType.RA : MainpointType.RE;
      case CantTrackElementRampType.S_SHAPED:
        return isStart ? MainpointType.RAs : MainpointType.REs;
      case CantTrackElementRampType.BLOSS:
        return isStart ? MainpointType.RAB : MainpointType.REB;
      case CantTrackElementRampType.COSINE:
        return isStart ? MainpointType.RAcoss : MainpointType.REcoss;
      case CantTrackElementRampType.SINE:
        return isStart ? MainpointType.RAss : MainpointType.REss;
      case CantTrackElementRampType.BIQUADRATIC:
        return isStart ? MainpointType.RAbs : MainpointType.REbs;
      case CantTrackElementRampType.VIENNESE_BEND:
        return isStart ? MainpointType.RAwb : MainpointType.REwb;
      // Ramp types without a mapping throw, with the type's name as the message.
      default:
        throw new ArgumentException(ramptype.ToString());
    }
  }
}
