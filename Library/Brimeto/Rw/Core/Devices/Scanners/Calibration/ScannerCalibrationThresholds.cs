/*
 * Fixed limits for judging scanner calibration quality: track length, deviations in dq, dh, cant
 * and gauge, sphere height and distance, track point spacing and residuals.
 */
namespace Brimeto.Rw.Core.Devices.Scanners.Calibration
{
   public static class ScannerCalibrationThresholds
   {
      public const double TrackMaxLengthWarning = 15d;
      /// <summary>
      /// For the track deviation pairs the warning limit lies below the error limit; a dq of 0.0045
      /// exceeds the 0.004 warning but not the 0.005 error.
      /// </summary>
      public const double TrackMaxDqWarning = 0.004;
      public const double TrackMaxDqError = 0.005;
      public const double TrackMaxDhWarning = 0.003;
      public const double TrackMaxDhError = 0.005;
      public const double TrackMaxDeltaCantWarning = 0.003;
      public const double TrackMaxDeltaCantError = 0.005;
      public const double TrackMaxDeltaGaugeWarning = 0.003;
      public const double TrackMaxDeltaGaugeError = 0.005;
      public const double SpheresHeightVariationWarning = 0.5;
      public const double SpheresHeightVariationError = 0.25;
      public const double SpheresDistanceMaxWarning = 7d;
      public const double SpheresDistanceMaxError = 9d;
      public const double SpheresDistanceVariationWarning = 0.5;
      public const double SpheresDistanceVariationError = 0.25;
      public const double TrackPointDistancesWarning = 6d;
      public const double TrackPointDistancesError = 10d;
      public const double ResidualWarning = 0.005;
      /// <summary>
      /// A separate residual warning limit applies to stations; at 0.01 it equals ResidualError.
      /// </summary>
      public const double ResidualWarningStation = 0.01;
      public const double ResidualError = 0.01;
   }
}
