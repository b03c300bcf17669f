namespace Brimeto.Rw.Core.Devices.Trolleys
{
   /// <summary>
   /// Reference frames for trolley conversions: canted or perpendicular, relative to trolley,
   /// movement or chainage, or world coordinates.
   /// </summary>
   public enum CoordinateSystem
   {
      Unknown = 0,
      CantedTrolley = 1,
      CantedMovement = 2,
      CantedChainage = 3,
      PerpendicularTrolley = 4,
      PerpendicularMovement = 5,
      PerpendicularChainage = 6,
      Worldcoordinates = 7,
      Tracking = 8,
      // names of the older core that the Cylenix core exports use, on the systems they stand for
      TRACK_HORZVERT = PerpendicularChainage,
      TRACK_LEFTRIGHT = CantedChainage,
      TRACK = PerpendicularChainage,
      TOTAL_STATION = Tracking,
      // name of the older core that the IO files use
      Track = PerpendicularChainage,
   }
}
