namespace Brimeto.Rw.Core.Devices.Trolleys
{
   /// <summary>
   /// Vertical reference for trolley conversions; only TrackTop is defined besides Unknown.
   /// </summary>
   public enum Ordinate
   {
      Unknown = 0,
      TrackTop = 1,
      // names of the older core that the Cylenix core exports use
      Line = TrackTop,
      VERTICALE = TrackTop,
      Standard = 2,
      // name of the older core that the IO files use: height above the track top
      Height = TrackTop,
   }
}
