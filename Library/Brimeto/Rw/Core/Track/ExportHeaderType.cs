/*
 * Column kinds for track export headers: east, north and elevation for left, right and center
 * points, then gradient elevation, cant, signed cant, gauge, chainage and reference rails,
 * numbered from 2.
 */
namespace Brimeto.Rw.Core.Track
{
   public enum ExportHeaderType
   {
      EastingLeft = 2,
      NorthingLeft = 3,
      ElevationLeft = 4,
      EastingRight = 5,
      NorthingRight = 6,
      ElevationRight = 7,
      EastingCenter = 8,
      NorthingCenter = 9,
      ElevationCenter = 10,
      ElevationGradient = 11,
      Cant = 12,
      SignedCant = 13,
      Gauge = 14,
      Chainage = 15,
      HeightReferenceRail = 16,
      PositionReferenceRail = 17,
      // names of the older core that the IO files use
      LeftPointEasting = EastingLeft,
      /// <summary>
      /// Each alias shares its target's value, so parsing either name yields the same member, while
      /// ToString may return either name.
      /// </summary>
      LeftPointNorthing = NorthingLeft,
      LeftPointElevation = ElevationLeft,
      RightPointEasting = EastingRight,
      RightPointNorthing = NorthingRight,
      RightPointElevation = ElevationRight,
      TrackCenterPointEasting = EastingCenter,
      TrackCenterPointNorthing = NorthingCenter,
      TrackCenterPointElevation = ElevationCenter,
      GradientBasedElevation = ElevationGradient,
      GlobalStation = Chainage,
      HeightReferenceSide = HeightReferenceRail,
      PositionReferenceSide = PositionReferenceRail,
   }
}
