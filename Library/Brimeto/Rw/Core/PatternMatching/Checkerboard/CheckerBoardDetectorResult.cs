/*
 * Checkerboard detection status: negatives for not started or processing, 0 for success, positives
 * for failure reasons.
 */
namespace Brimeto.Rw.Core.PatternMatching.Checkerboard
{
   public enum CheckerBoardDetectorResult
   {
      DetectionNotStarted = -1,
      Ok = 0,
      Processing = -2,
      NotConverged = 1,
      LowCorrespondence = 2,
      NotEnoughPoints = 3,
      NotPlanar = 4,
      BadReflection = 5,
      Success = Ok,
   }
}
