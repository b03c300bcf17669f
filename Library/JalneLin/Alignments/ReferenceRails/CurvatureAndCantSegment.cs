/*
 * Builds a single ordered run of segments from an alignment's horizontal curve elements and its
 * cant elements, each segment pairing a curve direction with a canted side over a span of track
 * local chainage. Two private iterators first condense each element list into runs of equal side.
 * EnumerateAll then sweeps both run lists together with one index each, cutting at every boundary
 * of either list. Runs flagged as special are split in place by the partial helpers before being
 * paired, and every segment is immutable once built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Brimeto.Rw.Core.Track.Metadata.IntervalData;
using Brimeto.Rw.JalneLin.Interfaces;
using static IxmeTix.Berechnung.CTrasse;

namespace JalneLin.Alignments.ReferenceRails
{
  /// <summary>
  /// Represents a position curvature and direction (curvature and cant) pair as a single data
  /// construct arranged by track local chainage
  /// </summary>
  public sealed partial class CurvatureAndCantSegment
  {
    /// <summary>
    /// Gets a set of <see cref="CurvatureAndCantSegment"/> objects that represent the curvature and cant on
    /// an alignment grouped by track local chainage.
    /// </summary>
    /// <param name="alignment">The alignment to enumerate</param>
    /// <returns>A set of <see cref="CurvatureAndCantSegment"/> objects that represent the curvature and cant on <paramref name="alignment"/></returns>
    public static IEnumerable<CurvatureAndCantSegment> EnumerateAll(IAlignment alignment)
    {
      // A null alignment yields an empty sequence rather than throwing.
      if (alignment == null)
        yield break;

      // Both run lists are materialised because HandleSpecialCase edits them in place during the
      // sweep.
      var curve = EnumerateCurves(alignment).ToList();
      var cant = EnumerateCants(alignment).ToList();

      if (alignment.CantRef2Chainage)
        throw new NotSupportedException();

      int curveIndex = 0;
      int cantIndex = 0;

      // Curve runs ending at or before the first cant run are skipped, then cant runs ending at or
      // before the current curve run, so the sweep starts where both lists have coverage.
      while (curveIndex < curve.Count && curve[curveIndex].LocalStationEnd <= cant[cantIndex].LocalStationStart)
        curveIndex++;

      while (cantIndex < cant.Count && cant[cantIndex].LocalStationEnd <= curve[curveIndex].LocalStationStart)
        cantIndex++;

      // Each pass emits the overlap of the current curve and cant runs and advances whichever run
      // ends first, or both when the ends agree. For example, curve 0-100 Right against cant 0-60
      // Right and 60-120 Left yields 0-60 Right/Right, then 60-100 Right/Left, and the loop stops
      // once the curve list is exhausted.
      while (curveIndex < curve.Count && cantIndex < cant.Count)
      {
        CurvatureAndCantSegment curveSegment = curve[curveIndex];
        CurvatureAndCantSegment cantSegment = cant[cantIndex];

        var curveDirection = curveSegment.CurveDirection;
        var cantedSide = cantSegment.CantedSide;

        // After a split the indices point at the first halves, so the current runs and their sides
        // must be reread.
        if (curveDirection.IsSpecialCase() || cantedSide.IsSpecialCase())
        {
          HandleSpecialCase(curve, cant, curveIndex, cantIndex, alignment);
          curveSegment = curve[curveIndex];
          cantSegment = cant[cantIndex];

          curveDirection = curveSegment.CurveDirection;
          cantedSide = cantSegment.CantedSide;
        }

        // Starts and ends within 0.001 of each other count as equal.
        var sameStart = Math.Abs(curveSegment.LocalStationStart - cantSegment.LocalStationStart) < .001;
        var sameEnd = Math.Abs(curveSegment.LocalStationEnd - cantSegment.LocalStationEnd) < .001;

        // The later start is used, keeping the curve start when both agree.
        var start = (sameStart || curveSegment.LocalStationStart > cantSegment.LocalStationStart)
          ? curveSegment.LocalStationStart
          : cantSegment.LocalStationStart;

        if (sameEnd)
        {
          // In every branch the curve direction comes from the curve run and the canted side from
          // the cant run.
          yield return new CurvatureAndCantSegment(
            start,
            curveSegment.LocalStationEnd,
            curveDirection,
            cantedSide
          );
          curveIndex++;
          cantIndex++;
        }
        else if (curveSegment.LocalStationEnd < cantSegment.LocalStationEnd)
        {
          yield return new CurvatureAndCantSegment(
            start,
            curveSegment.LocalStationEnd,
            curveDirection,
            cantedSide
          );
          curveIndex++;
        }
        else
        {
          yield return new CurvatureAndCantSegment(
            start,
            cantSegment.LocalStationEnd,
            curveDirection,
            cantedSide
          );
          cantIndex++;
        }
      }
    }

    /// <summary>
    /// Merges consecutive curve elements of the same side into one run, emitting a run whenever the
    /// side changes. Elements after the first with zero or negative length, or of transition type,
    /// are skipped. Example: a straight at 0 of length 50, an arc at 50 with radii 500 and 500 of
    /// length 100, and a straight at 150 of length 30 give 0-50 None, 50-150 Right and 150-180
    /// None.
    /// </summary>
    private static IEnumerable<CurvatureAndCantSegment> EnumerateCurves(IAlignment alignment)
    {
      var kurve = alignment.Axis.K;
      ELEMENT_KURVE kurveLast = kurve[0];

      var start = kurveLast.station;
      var direction = GetDirection(kurveLast);

      for (int i = 1; i < kurve.Count; i++)
      {
        var curvature = kurve[i];
        if (curvature.laenge <= 0 || (HorizontalTrackElementType)curvature.art == HorizontalTrackElementType.Transition)
          continue;

        var curveDirection = GetDirection(curvature);

        if (direction != curveDirection)
        {
          yield return new CurvatureAndCantSegment(
            start,
            curvature.station,
            direction,
            CurvatureAndCantSegmentSide.None // unknown at this time
            );

          start = curvature.station;
          direction = curveDirection;
        }

        kurveLast = curvature;
      }

      // kurveLast is the last element not skipped, so a trailing transition does not extend the
      // final run.
      var end = kurveLast.station + kurveLast.laenge;

      // Nothing is emitted when the final run would be empty or reversed.
      if (start >= end)
        yield break;

      yield return new CurvatureAndCantSegment(
        start,
        end,
        direction,
        CurvatureAndCantSegmentSide.None // unknown at this time
      );
    }

    /// <summary>
    /// The side follows the signs of the two radii: both zero gives None, both nonnegative gives
    /// Right (e.g. 0 and 800), and both nonpositive gives Left. Mixed signs give RightToLeft when
    /// the first is larger (e.g. 500 and -500), otherwise LeftToRight.
    /// </summary>
    private static CurvatureAndCantSegmentSide GetDirection(ELEMENT_KURVE curvature)
    {
      var a = curvature.radius1;
      var b = curvature.radius2;

      if (a.Equals(0d) && b.Equals(0d))
        return CurvatureAndCantSegmentSide.None;
      else if (a >= 0 && b >= 0)
        return CurvatureAndCantSegmentSide.Right;
      else if (a <= 0 && b <= 0)
        return CurvatureAndCantSegmentSide.Left;
      else if (a > b)
        return CurvatureAndCantSegmentSide.RightToLeft;
      else
        return CurvatureAndCantSegmentSide.LeftToRight;
    }

    /// <summary>
    /// Merges consecutive cant elements of equal side into runs that end at the station where the
    /// side changes. A direct Left/Right flip between neighbouring elements becomes its own
    /// transition run spanning their two stations. Example: elements at 0 (None), 20 (Left) and 80
    /// (Right) give 0-20 None and 20-80 LeftToRight, and nothing more, since the trailing run would
    /// be empty.
    /// </summary>
    private static IEnumerable<CurvatureAndCantSegment> EnumerateCants(IAlignment alignment)
    {
      List<ELEMENT_UEBER> ranges = (alignment.CantRef2Chainage)
        ? alignment.Chainage.U
        : alignment.Axis.U;

      // firstcant is advanced each pass and holds the previous element from here on.
      ELEMENT_UEBER firstcant = ranges[0];
      double start = firstcant.station;
      var direction = GetDirection(firstcant);

      for (int i = 1; i < ranges.Count; i++)
      {
        ELEMENT_UEBER cant = ranges[i];

        CurvatureAndCantSegmentSide newDir = GetDirection(cant);

        if ((direction == CurvatureAndCantSegmentSide.Left && newDir == CurvatureAndCantSegmentSide.Right) ||
            (direction == CurvatureAndCantSegmentSide.Right && newDir == CurvatureAndCantSegmentSide.Left))
        {
          // Any run of the old side still open before the previous element is closed first, so the
          // transition run starts exactly at that element.
          if (start < firstcant.station)
          {
            yield return new CurvatureAndCantSegment(
              start,
              firstcant.station,
              CurvatureAndCantSegmentSide.None,
              direction
              );
            start = firstcant.station;
          }

          CurvatureAndCantSegmentSide special = (direction == CurvatureAndCantSegmentSide.Left)
            ? CurvatureAndCantSegmentSide.LeftToRight
            : CurvatureAndCantSegmentSide.RightToLeft;

          yield return new CurvatureAndCantSegment(
            start,
            cant.station,
            CurvatureAndCantSegmentSide.None,
            special
            );

          direction = newDir;
          start = cant.station;
        }
        else if (direction != newDir)
        {
          double end = (direction == CurvatureAndCantSegmentSide.Invalid)
            ? firstcant.station
            : cant.station;

          // Zero-length runs are dropped, but the new side is taken over regardless.
          if (!start.Equals(end))
          {
            yield return new CurvatureAndCantSegment(
              start,
              end,
              CurvatureAndCantSegmentSide.None,
              direction
              );
            start = end;
          }
          direction = newDir;
        }

        firstcant = cant;
      }

      // The trailing run stops at the last element's station and is dropped when empty.
      if (!start.Equals(firstcant.station))
      {
        yield return new CurvatureAndCantSegment(
          start,
          firstcant.station,
          CurvatureAndCantSegmentSide.None,
          direction
          );
      }
    }

    /// <summary>
    /// Returns <see langword="true"/> if the distance covered by this segment overlaps the
    /// distance covered by the specified <paramref name="other"/> segment; otherwise,
    /// <see langword="false"/>.
    /// </summary>
    /// <param name="other">The segment to compare.</param>
    /// <returns>
    /// <see langword="true"/> if the distance covered by this segment overlaps the
    /// distance covered by the specified <paramref name="other"/> segment; otherwise,
    /// <see langword="false"/>.
    /// </returns>
    public bool Overlaps(CurvatureAndCantSegment other)
    {
      // The comparison is strict, so segments that only touch, such as 0-50 and 50-80, do not
      // overlap, and a null other gives false.
      if (other is null)
        return false;

      double commonStart = Math.Max(LocalStationStart, other.LocalStationStart);
      return Math.Min(LocalStationEnd, other.LocalStationEnd) > commonStart;
    }


    public CurvatureAndCantSegment(double localStationStart, double localStationEnd, CurvatureAndCantSegmentSide curveDirection, CurvatureAndCantSegmentSide cantedSide)
    {
      _curveDirection = curveDirection;
      _cantedSide = cantedSide;
      _localStationStart = localStationStart;
      _localStationEnd = localStationEnd;
    }

    private readonly CurvatureAndCantSegmentSide _curveDirection;

    private readonly CurvatureAndCantSegmentSide _cantedSide;

    private readonly double _localStationStart;

    private readonly double _localStationEnd;

    /// <summary>
    /// Gets the direction of the curvature
    /// </summary>
    public CurvatureAndCantSegmentSide CurveDirection
    {
      get { return _curveDirection; }
    }

    /// <summary>
    /// Gets the side of the alignment that is elevated
    /// </summary>
    public CurvatureAndCantSegmentSide CantedSide
    {
      get { return _cantedSide; }
    }

    /// <summary>
    /// Gets the track local chainage where the segment starts
    /// </summary>
    public double LocalStationStart
    {
      get { return _localStationStart; }
    }

    /// <summary>
    /// Gets the track local chainage where the segment ends
    /// </summary>
    public double LocalStationEnd
    {
      get { return _localStationEnd; }
    }

    /// <summary>
    /// Gets a string representation of the elements of this segment
    /// </summary>
    /// <returns>A string representation of this segment</returns>
    public override string ToString()
    {
      var builder = new StringBuilder();
      switch (CurveDirection)
      {
        case CurvatureAndCantSegmentSide.Left: builder.Append("Curves Left"); break;
        case CurvatureAndCantSegmentSide.Right: builder.Append("Curves Right"); break;
        case CurvatureAndCantSegmentSide.LeftToRight: builder.Append("Curves Left-to-Right"); break;
        case CurvatureAndCantSegmentSide.RightToLeft: builder.Append("Curves Right-to-Left"); break;
        case CurvatureAndCantSegmentSide.None: builder.Append("Curves Unknown"); break;

        // Side values without a phrase of their own are written by their enum name.
        default: builder.Append(CurveDirection); break;
      }

      switch (CantedSide)
      {
        case CurvatureAndCantSegmentSide.Left: builder.Append(" with left cant"); break;
        case CurvatureAndCantSegmentSide.Right: builder.Append(" with right cant"); break;
        case CurvatureAndCantSegmentSide.RightToLeft: builder.Append(" with left transitioning to right cant"); break;
        case CurvatureAndCantSegmentSide.LeftToRight: builder.Append(" with right transitioning to left cant"); break;
        case CurvatureAndCantSegmentSide.None: builder.Append(" with unknown cant"); break;

        default: builder.Append(CantedSide); break;
      }

      // Stations are rounded to whole units in invariant culture, e.g. "Curves Right with left
      // cant to stations 60-100".
      builder.AppendFormat(CultureInfo.InvariantCulture, " to stations {0:F0}-{1:F0}", LocalStationStart, LocalStationEnd);

      return builder.ToString();
    }
  }
}
