using System;

namespace AlneLor.Data.TrackSurvey.Util
{
    /// <summary>
    /// Orientation of a total station setup from its backsights.
    /// </summary>
    public static class BacksightManager
    {
        /// <summary>
        /// The mean over the enabled backsights with observations of grid bearing (setup to
        /// reference point) minus the observed horizontal circle, in gon within [0, 400); the
        /// differences are averaged as directions so that 399.9 and 0.1 give 0. NaN when no
        /// backsight counts.
        /// </summary>
        public static double CalculateOrientation(TotalstationSetup setup)
        {
            double sumSin = 0.0, sumCos = 0.0;
            int count = 0;
            foreach (var backsight in setup.GetBacksights())
            {
                if (!backsight.Enabled)
                    continue;
                foreach (var observation in backsight.GetObservations())
                {
                    double bearing = Math.Atan2(backsight.RefEast - setup.East, backsight.RefNorth - setup.North);
                    double difference = bearing - observation.Hz * Math.PI / 200.0;
                    sumSin += Math.Sin(difference);
                    sumCos += Math.Cos(difference);
                    count++;
                }
            }
            if (count == 0)
                return double.NaN;
            double orientation = Math.Atan2(sumSin, sumCos) * 200.0 / Math.PI;
            return orientation < 0.0 ? orientation + 400.0 : orientation;
        }
    }
}
