/*
 * Splits a curve run or a cant run whose side changes inside it into two single-sided runs, at a
 * chainage computed from the alignment. HandleSpecialCase asks the curve run for that chainage
 * first and the cant run second. SplitAt then cuts each special run of the pair at that one
 * station, editing both lists in place. Afterwards the caller's indices point at the first piece
 * of each split run.
 */
using System;
using System.Collections.Generic;
using Brimeto.Rw.JalneLin.Interfaces;
using static IxmeTix.Berechnung.CTrasse;

namespace JalneLin.Alignments.ReferenceRails
{
  public sealed partial class CurvatureAndCantSegment
  {
    /// <summary>
    /// Course correction (LeftToRight RightToLeft)
    /// </summary>
    private static void HandleSpecialCase(List<CurvatureAndCantSegment> curve, List<CurvatureAndCantSegment> cant, int curveIndex, int cantIndex, IAlignment alignment)
    {
      var curveSegment = curve[curveIndex];
      var cantSegment = cant[cantIndex];

      // If the curve run is special and yields a chainage, the cant run is never consulted.
      if (curveSegment.CurveDirection.IsSpecialCase())
      {
        if (TryGetChainageFromKurve(curveSegment, alignment, out double station))
        {
          SplitAt(curve, cant, curveIndex, cantIndex, station);
          return;
        }
      }

      if (cantSegment.CantedSide.IsSpecialCase())
      {
        if (TryGetChainageFromCant(cantSegment, alignment, out double station))
        {
          SplitAt(curve, cant, curveIndex, cantIndex, station);
          return;
        }
      }

      // Reached when no lookup produced a chainage.
      throw new NotSupportedException("Error retrieving the chainage of the special case");
    }

    /// <summary>
    /// Runs that are not special are left as they are, and each half keeps the other attribute of
    /// the original run.
    /// </summary>
    private static void SplitAt(List<CurvatureAndCantSegment> curve, List<CurvatureAndCantSegment> cant, int curveIndex, int cantIndex, double atStation)
    {
      var curveSegment = curve[curveIndex];
      if (curveSegment.CurveDirection.IsSpecialCase())
      {
        // RightToLeft becomes Right then Left, and any other special value becomes Left then
        // Right, here and for the cant run below.
        var curveDirection1 = (curveSegment.CurveDirection == CurvatureAndCantSegmentSide.RightToLeft)
          ? CurvatureAndCantSegmentSide.Right
          : CurvatureAndCantSegmentSide.Left
          ;

        var curveDirection2 = (curveSegment.CurveDirection == CurvatureAndCantSegmentSide.RightToLeft)
          ? CurvatureAndCantSegmentSide.Left
          : CurvatureAndCantSegmentSide.Right
          ;

        var curveSegment1 = new CurvatureAndCantSegment(
          curveSegment.LocalStationStart,
          atStation,
          curveDirection1,
          curveSegment.CantedSide
        );

        var curveSegment2 = new CurvatureAndCantSegment(
          atStation,
          curveSegment.LocalStationEnd,
          curveDirection2,
          curveSegment.CantedSide
        );

        // Replacing then inserting keeps chainage order and leaves curveIndex on the first half: a
        // run 100-200 cut at 140 becomes 100-140 at curveIndex and 140-200 after it.
        curve[curveIndex] = curveSegment2;
        curve.Insert(curveIndex, curveSegment1);
      }

      var cantSegment = cant[cantIndex];
      if (cantSegment.CantedSide.IsSpecialCase())
      {
        var cantedSide1 = (cantSegment.CantedSide == CurvatureAndCantSegmentSide.RightToLeft)
          ? CurvatureAndCantSegmentSide.Right
          : CurvatureAndCantSegmentSide.Left
          ;

        var cantedSide2 = (cantSegment.CantedSide == CurvatureAndCantSegmentSide.RightToLeft)
          ? CurvatureAndCantSegmentSide.Left
          : CurvatureAndCantSegmentSide.Right
          ;

        var cantSegment1 = new CurvatureAndCantSegment(
          cantSegment.LocalStationStart,
          atStation,
          cantSegment.CurveDirection,
          cantedSide1
        );

        var cantSegment2 = new CurvatureAndCantSegment(
          atStation,
          cantSegment.LocalStationEnd,
          cantSegment.CurveDirection,
          cantedSide2
        );

        cant[cantIndex] = cantSegment2;
        cant.Insert(cantIndex, cantSegment1);
      }
    }

    private static bool TryGetChainageFromKurve(CurvatureAndCantSegment segment, IAlignment alignment, out double station)
    {
      // The curve element must start exactly at the run start, and an exception or NaN from
      // TrackSection counts as failure.
      ELEMENT_KURVE s = alignment.Axis.K.Find(seg => seg.station.Equals(segment.LocalStationStart));
      try
      {
        station = TrackSection.ComputeCurveChainage(s, alignment);
        return !double.IsNaN(station);
      }
      catch (System.Exception)
      {
        station = double.NaN;
        return false;
      }
    }

    private static bool TryGetChainageFromCant(CurvatureAndCantSegment segment, IAlignment alignment, out double station)
    {
      // On the chainage list the run start is converted to internal chainage and matched within
      // 0.001, while on the axis list the match must be exact.
      if (alignment.CantRef2Chainage)
      {
        var u = alignment.Chainage.U;
        var internalStation = alignment.LocalToInternalChainage(segment.LocalStationStart);
        var index = u.FindIndex(s => Math.Abs(s.station - internalStation) < .001);
        station = TrackSection.ComputeCrossingChainage(u, index, alignment, alignment.Axis.K);
      }
      else
      {
        var u = alignment.Axis.U;
        var index = u.FindIndex(s => s.station.Equals(segment.LocalStationStart));
        station = TrackSection.ComputeCrossingChainage(u, index, alignment, alignment.Axis.K);
      }

      return !double.IsNaN(station);
    }
  }
}
