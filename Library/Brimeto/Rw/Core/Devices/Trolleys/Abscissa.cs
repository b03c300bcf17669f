namespace Brimeto.Rw.Core.Devices.Trolleys
{
   /// <summary>
   /// Lateral reference positions on the trolley; fixed and movable rails are listed separately
   /// from left and right.
   /// </summary>
   public enum Abscissa
   {
      Unknown = 0,
      RailleftOuter = 1,
      RailleftCenter = 2,
      RailleftInner = 3,
      RailrightInner = 4,
      RailrightCenter = 5,
      RailrightOuter = 6,
      RailfixedOuter = 7,
      RailfixedCenter = 8,
      RailfixedInner = 9,
      RailmovableInner = 10,
      RailmovableCenter = 11,
      RailmovableOuter = 12,
      Trackcenter = 13,
      Trackaxis = 14,
      // names of the older core that the Cylenix core exports use, on the values they stand for
      Track = Trackaxis,
      LeftRailHead = RailleftInner,
      LeftRailCenter = RailleftCenter,
      RightRailHead = RailrightInner,
      RightRailCenter = RailrightCenter,
      ASSE_STESA = Trackaxis,
      PPC = RailleftInner,
      ASSE_TRANSVER = RailleftCenter,
      PPCPRO = RailrightInner,
      PPCPRO_H = RailrightCenter,
      Standard = 15,
      // name of the older core that the IO files use: lateral offset from the track axis
      Horizontal = Trackaxis,
   }
}
