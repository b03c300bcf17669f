/*
 * Names the main point at the junction between a horizontal track element and the one following
 * it. GetMainpoints first lets TryGetMainpoint decide from the element types; a straight or
 * circular arc on either side yields a single point. When neither side is one, GetMainpoints
 * reports the end of this element and the start of the next. GetTransitionMainpoint turns an
 * element and a position into a point type, using the radii at both ends to choose between
 * start-type and end-type names.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.JalneLin.Mainpoints;

internal struct TrackElementMainpoints
{
  public readonly double StartStation;
  public readonly double EndStation;
  public readonly HorizontalTrackElementType ElementType;
  public readonly double Length;
  public readonly double StartRadius;
  public readonly double EndRadius;

  public TrackElementMainpoints(
    double startStation,
    double endStation,
    HorizontalTrackElementType elementType,
    double length,
    double startRadius,
    double endRadius)
  {
    this.StartStation = startStation;
    this.EndStation = endStation;
    this.ElementType = elementType;
    this.Length = length;
    this.StartRadius = startRadius;
    this.EndRadius = endRadius;
  }

  public IEnumerable<MainpointType> GetMainpoints(TrackElementMainpoints next)
  {
    MainpointType mainpoint;
    if (this.TryGetMainpoint(next, out mainpoint))
    {
      if (mainpoint != MainpointType.NONE)
        yield return mainpoint;
    }
    else
    {
      // The junction has neither a straight nor an arc on either side, for example transition to
      // transition. Both the end of this element and the start of the next are then reported, each
      // only when it is not NONE.
      MainpointType endMainpoint = this.GetTransitionMainpoint(false);
      MainpointType startMainpoint = next.GetTransitionMainpoint(true);
      if (endMainpoint != MainpointType.NONE)
        yield return endMainpoint;
      if (startMainpoint != MainpointType.NONE)
        yield return startMainpoint;
    }
  }

  private bool TryGetMainpoint(TrackElementMainpoints next, out MainpointType mainpoint)
  {
    HorizontalTrackElementType current = this.ElementType;
    HorizontalTrackElementType following = next.ElementType;
    // Straight checks come before arc checks. A straight followed by an arc therefore reports BA
    // from the arc, and an arc followed by a straight reports BE.
    if (current == HorizontalTrackElementType.STRAIGHT && following == HorizontalTrackElementType.STRAIGHT)
    {
      mainpoint = MainpointType.RP;
      return true;
    }
    if (current == HorizontalTrackElementType.STRAIGHT)
    {
      mainpoint = next.GetTransitionMainpoint(true);
      return true;
    }
    if (following == HorizontalTrackElementType.STRAIGHT)
    {
      mainpoint = this.GetTransitionMainpoint(false);
      return true;
    }
    if (current == HorizontalTrackElementType.CIRCULAR_ARC && following == HorizontalTrackElementType.CIRCULAR_ARC)
    {
      mainpoint = MainpointType.BW;
      return true;
    }
    if (current == HorizontalTrackElementType.CIRCULAR_ARC)
    {
      mainpoint = next.GetTransitionMainpoint(true);
      return true;
    }
    if (following == HorizontalTrackElementType.CIRCULAR_ARC)
    {
      mainpoint = this.GetTransitionMainpoint(false);
      return true;
    }
    // GetMainpoints does not use the out value when false is returned.
    mainpoint = MainpointType.UNBEKANNT;
    return false;
  }

  private MainpointType GetTransitionMainpoint(bool atStart)
  {
    double startCurvature = Math.Abs(TrackElementMainpoints.Curvature(this.StartRadius));
    double endCurvature = Math.Abs(TrackElementMainpoints.Curvature(this.EndRadius));
    // Opposite signs of the two radii mean the curvature changes side within the element; a zero
    // radius counts as neither sign.
    bool reversesCurvature = (this.StartRadius < 0.0 && this.EndRadius > 0.0)
      || (this.StartRadius > 0.0 && this.EndRadius < 0.0);
    // Start-type names go to the end with the smaller absolute curvature. Example: a clothoid from
    // radius 0 to 500 has curvatures 0 and 0.002, so its start gives UA and its end UE. Run from
    // 500 to 0, it gives UE at the start and UA at the end. Equal curvatures or a reversal give
    // end-type names at both ends.
    bool useStartType = !reversesCurvature
      && (atStart ? startCurvature < endCurvature : startCurvature > endCurvature);
    switch (this.ElementType)
    {
      // Arcs, direction changes and kinks are named by position alone, and the latter two report
      // only at their start.
      case HorizontalTrackElementType.CIRCULAR_ARC:
        return atStart ? MainpointType.BA : MainpointType.BE;
      case HorizontalTrackElementType.CLOTHOID:
        return useStartType ? MainpointType.UA : MainpointType.UE;
      case HorizontalTrackElementType.S_SHAPED:
        return useStartType ? MainpointType.UAs : MainpointType.UEs;
      case HorizontalTrackElementType.BLOSS:
        return useStartType ? MainpointType.UAB : MainpointType.UEB;
      case HorizontalTrackElementType.SINUSOID:
        return useStartType ? MainpointType.UAS : MainpointType.UES;
      case HorizontalTrackElementType.DIRECTION_CHANGE:
        return atStart ? MainpointType.RP : MainpointType.NONE;
      case HorizontalTrackElementType.KINK:
        return atStart ? MainpointType.KS : MainpointType.NONE;
      case HorizontalTrackElementType.CUBIC_PARABOLA:
      case HorizontalTrackElementType.CUBIC_SPIRAL:
      case HorizontalTrackElementType.POLYNOMIAL_3:
      case HorizontalTrackElementType.POLYNOMIAL_5:
      case HorizontalTrackElementType.POLYNOMIAL_7:
      case HorizontalTrackElementType.POLYNOMIAL:
        return useStartType ? MainpointType.UAcp : MainpointType.UEcp;
      case HorizontalTrackElementType.COSINE:
        return useStartType ? MainpointType.UAC : MainpointType.UEC;
      case HorizontalTrackElementType.SINE:
        return useStartType ? MainpointType.UAss : MainpointType.UEss;
      case HorizontalTrackElementType.BIQUADRATIC:
        return useStartType ? MainpointType.UAbs : MainpointType.UEbs;
      case HorizontalTrackElementType.VIENNESE_BEND:
        return useStartType ? MainpointType.UAwb : MainpointType.UEwb;
      case HorizontalTrackElementType.VIENNESE_COMPOUND:
        return useStartType ? MainpointType.UAwc : MainpointType.UEwc;
      // Element types not listed here report nothing.
      default:
        return MainpointType.NONE;
    }
  }

  /// <summary>
  /// A zero radius is treated as a straight, giving curvature zero instead of a division by zero.
  /// </summary>
  private static double Curvature(double radius)
  {
    if (!radius.Equals(0.0))
      return 1.0 / radius;
    return 0.0;
  }
}
