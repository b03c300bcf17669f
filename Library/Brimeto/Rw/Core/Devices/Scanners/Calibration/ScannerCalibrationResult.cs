/*
 * Result of a scanner calibration: NotCalculated by default, else Valid or a failure reason.
 */
namespace Brimeto.Rw.Core.Devices.Scanners.Calibration
{
   public enum ScannerCalibrationResult
   {
      NotCalculated = 0,
      Valid = 1,
      NotEnoughReferencePoints = 2,
      HeteregenousReferencePointCount = 3,
   }
}
