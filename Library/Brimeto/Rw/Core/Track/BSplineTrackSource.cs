/*
 * Origin of a B-spline track's data, stored by value; numbering runs from 0 to 13 without gaps,
 * and the obsolete member keeps value 2 so later members keep their numbers.
 */
using System;

namespace Brimeto.Rw.Core.Track
{
   public enum BSplineTrackSource
   {
      CylenixDesignData = 0,
      CylenixOfficeCompleteTrack = 1,
      [Obsolete("not used anymore, CYLENIX Scan Process is not supported anymore")]
      CylenixScanProcessSynchronization = 2,
      CylenixRecTrackData = 3,
      LocalOdometerStraight = 4,
      TrackDetection = 5,
      GenericCsvImport = 6,
      IMUTrajectory = 7,
      Merged = 8,
      TaTrackGaugeSurvey = 9,
      ParallelOffset = 10,
      BrimetoBusinessCenter = 11,
      AlignmentGenerated = 12,
      CorrectableTrackMerge = 13,
   }
}
