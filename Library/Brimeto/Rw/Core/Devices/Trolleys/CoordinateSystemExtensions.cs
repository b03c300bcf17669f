namespace Brimeto.Rw.Core.Devices.Trolleys {
  /// <summary>
  /// Provides functionality for the <see cref="CoordinateSystem"/> enum
  /// </summary>
  public static class CoordinateSystemExtensions {

    /// <summary>
    /// Returns true if this <see cref="CoordinateSystem">Pick Up Point</see> references the <see cref="TrolleyPickUpPoint">laser</see>
    /// </summary>
    /// <param name="cs"></param>
    /// <returns></returns>
    public static bool IsTrolley(this CoordinateSystem cs) {
      // Trolley, Movement and Chainage each come in a canted and a perpendicular form; each of
      // these three checks matches exactly one pair.
      switch (cs) {
        case CoordinateSystem.CantedTrolley:
        case CoordinateSystem.PerpendicularTrolley:
          return true;
        // Any other enum value, including one added later, is not a trolley kind until listed
        // here.
        default:
          return false;
      }
    }

    /// <summary>
    /// Returns true if this <see cref="Brimeto.Rw.Core.Devices.Trolleys.CoordinateSystem">Pick Up Point</see> references the <see cref="Brimeto.Rw.Core.Devices.Trolleys.Movement">trolley surface</see>
    /// </summary>
    /// <param name="cs"></param>
    /// <returns></returns>
    public static bool IsMovement(this CoordinateSystem cs) {
      switch (cs) {
        case CoordinateSystem.CantedMovement:
        case CoordinateSystem.PerpendicularMovement:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Returns true if this <see cref="Brimeto.Rw.Core.Devices.Trolleys.CoordinateSystem">Pick Up Point</see> references the <see cref="Brimeto.Rw.Core.Devices.Trolleys.Chainage">Trolley's chainage</see>
    /// </summary>
    /// <param name="cs"></param>
    /// <returns></returns>
    public static bool IsChainage(this CoordinateSystem cs) {
      switch (cs) {
        case CoordinateSystem.CantedChainage:
        case CoordinateSystem.PerpendicularChainage:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// Returns true if this is a Canted type
    /// </summary>
    /// <returns></returns>
    public static bool IsCanted(this CoordinateSystem cs) { 
      // The canted and perpendicular checks each match one of every pair, so a value counted by
      // the checks above is exactly one of the two.
      switch (cs)
      {
        case CoordinateSystem.CantedTrolley:
        case CoordinateSystem.CantedMovement:
        case CoordinateSystem.CantedChainage:
          return true;

        default:
          return false;
      }
    }

    /// <summary>
    /// Returns true if this is a Perpendicular type
    /// </summary>
    /// <returns></returns>
    public static bool IsPerpendicular(this CoordinateSystem cs) { 
      switch (cs)
      {
        case CoordinateSystem.PerpendicularTrolley:
        case CoordinateSystem.PerpendicularMovement:
        case CoordinateSystem.PerpendicularChainage:
          return true;

        default:
          return false;
      }
    }
  }
}
