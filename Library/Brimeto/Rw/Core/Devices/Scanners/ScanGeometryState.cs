/*
 * State of a scan geometry check: Valid (0) or one kind of problem, such as modified or
 * inconsistent configuration, an undefined tower position or scanner type, or missing trolley or
 * scan device geometry.
 */
namespace Brimeto.Rw.Core.Devices.Scanners
{
   public enum ScanGeometryState
   {
      Valid = 0,
      ModificationsDetected = 1,
      InconsistentConfigurationSections = 2,
      MissingTrolleyGeometry = 3,
      UndefinedTowerPosition = 4,
      UndefinedScannerType = 5,
      MissingScanDevices = 6,
      MissingScanDeviceGeometry = 7,
   }
}
