using System;

namespace Brimeto.Rw.Core.PatternMatching.Objects
{
    /// <summary>
    /// Track inclination ratio
    /// </summary>
    public enum RailInclinationRatio
    {
        None,

        OneToTwenty,

        OneToFourty
    }

    public static class RailInclinationRatioExtensions
    {
        // RailInclinationRatio is a 1:20 ratio (which is 5 by 100) to get an angle from this means we need to compute atan of 5 by 100
        private static readonly double RailInclinationOneToTwenty = Math.Atan(5.0 / 100); 
        /// <summary>
        /// 1:40 is 2.5 per 100, so the angle is atan(0.025), about 0.025 rad; atan(0.05) for 1:20
        /// is about 0.0500 rad.
        /// </summary>
        private static readonly double RailInclinationOneToFourty = Math.Atan(2.5 / 100);

        /// <summary>
        /// Get the angle from the track inclination
        /// </summary>
        /// <param name="railInclination">rail inclination ratio</param>
        /// <returns>raisl inclination angle in radians</returns>
        public static double GetAngle(this RailInclinationRatio railInclination)
        {
            // Any value outside the three named members, such as a cast integer, reaches the
            // default branch and throws.
            switch (railInclination)
            {
                case RailInclinationRatio.None:
                    return 0;
                case RailInclinationRatio.OneToTwenty:
                    return RailInclinationOneToTwenty;
                case RailInclinationRatio.OneToFourty:
                    return RailInclinationOneToFourty;
                default:
                    throw new ArgumentOutOfRangeException(ResourceStrings.GetString(50247), railInclination, null);
            }
        }
    }
}
