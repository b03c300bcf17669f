namespace Brimeto.Rw.Core.IMU.Models.Measurements
{
   /// <summary>
   /// Type of a measured point, stored as a byte; Invalid is 0.
   /// </summary>
   public enum MeasurementPointType : byte
   {
      Invalid = 0,
      /// <summary>
      /// Start and stop, and pause start and end, come in pairs that bracket a section.
      /// </summary>
      StartPoint = 1,
      StopPoint = 2,
      TopoPoint = 3,
      TrackPoint = 4,
      GNSSPoint = 5,
      /// <summary>
      /// Start and end pairs for rail switches and scans.
      /// </summary>
      RailSwitchStart = 6,
      RailSwitchEnd = 7,
      MeasurementPauseStart = 8,
      MeasurementPauseEnd = 9,
      ConstraintPoint = 10,
      PlatformPoint = 11,
      IMSScanStart = 12,
      IMSScanStop = 13,
      /// <summary>
      /// Auto and manual variants mark how the point was created.
      /// </summary>
      HeightReferenceAutoMark = 14,
      HeightReferenceManualMark = 15,
      TriggerSignal = 16,
      CameraAutomaticPhoto = 17,
      CameraManualPhoto = 18,
      Undefined = Invalid,
      EndPoint = StopPoint,
      MeasurementGapStart = 19,
      MeasurementGapStop = 20,
      LeftExternalRailJointOrFixingScrew = 21,
      RightExternalRailJointOrFixingScrew = 22,
      // names the IO files use: the unset type, and the synchronization points of the trolley and IMU
      // clocks (north and south passes with either antenna)
      Unknown = Invalid,
      SyncNorth = 23,
      SyncNorth_RightAntenna = 24,
      SyncSouth = 25,
      SyncSouth_RightAntenna = 26,
      NorthPass = 27,
      SouthPass = 28,
   }
}
