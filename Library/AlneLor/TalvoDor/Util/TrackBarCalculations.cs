using System;
using AlneLor.Data.Basic;

namespace AlneLor.TalvoDor.Util
{
    /// <summary>
    /// Geometry of a track bar from the two prisms on its rails.
    /// </summary>
    public static class TrackBarCalculations
    {
        /// <summary>
        /// The rail points lie the target heights below the prisms. The inclination is the angle in
        /// gon of the bar against the horizontal, rising from the first to the second rail point;
        /// the gauge is the length of the bar between the rail points, so that sin(inclination)
        /// times the gauge is their height difference.
        /// </summary>
        public static void CalcInclinationGauge(IVelreRo first, IVelreRo second, double firstTargetHeight, double secondTargetHeight,
            out double inclination, out double gauge)
        {
            double horizontal = first.Dist2D(second);
            double height = (second.Elevation - secondTargetHeight) - (first.Elevation - firstTargetHeight);
            inclination = Math.Atan2(height, horizontal) * Constants.Geometry.RHO;
            gauge = Math.Sqrt(horizontal * horizontal + height * height);
        }
    }
}
