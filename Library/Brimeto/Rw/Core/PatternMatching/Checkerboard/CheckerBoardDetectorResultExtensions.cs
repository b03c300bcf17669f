/*
 * Classifies detector states: success, processing and low correspondence count as carrying a
 * checkerboard result, and any other state does not.
 */
namespace Brimeto.Rw.Core.PatternMatching.Checkerboard
{
    public static class CheckerBoardDetectorResultExtensions
    {
        public static bool HasResult(this CheckerBoardDetectorResult value)
        {
            switch (value)
            {
                case CheckerBoardDetectorResult.Success:
                // Processing is set when matching stops before converging, but the last
                // iteration's translation is still available.
                case CheckerBoardDetectorResult.Processing:
                case CheckerBoardDetectorResult.LowCorrespondence:
                    return true;
                default:
                    return false;
            }
        }
    }
}
