/*
 * Classifies a cant element by comparing its two values: first larger gives Left, second larger
 * gives Right, equal gives None.
 */
using static IxmeTix.Berechnung.CTrasse;

namespace JalneLin.Alignments.ReferenceRails
{
  public sealed partial class CurvatureAndCantSegment
  {
    private static CurvatureAndCantSegmentSide GetDirection(ELEMENT_UEBER cant)
    {
      var a = cant.ueber1;
      var b = cant.ueber2;

      if (a > b)
        return CurvatureAndCantSegmentSide.Left;
      else if( b > a)
        return CurvatureAndCantSegmentSide.Right;

      return CurvatureAndCantSegmentSide.None;
    }
  }
}
