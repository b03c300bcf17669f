/*
 * 64-bit flags for optional data a B-spline track carries, one bit each; Precamber|TrackSpeed is
 * 130.
 */
using System;

namespace Brimeto.Rw.Core.Track
{
   [Flags]
   public enum BSplineTrackFeatures : ulong
   {
      None = 0ul,
      StationEquations = 1ul,
      Precamber = 2ul,
      GaugeExtension = 4ul,
      PantographHeights = 8ul,
      AlignmentFiles = 16ul,
      TrackHeightOffsets = 32ul,
      ParallelOffset = 64ul,
      TrackSpeed = 128ul,
      Annotations = 256ul,
      ExtensionDataV1 = 512ul,
   }
}
