using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.Devices.IMU;

namespace Brimeto.Rw.Core.IMU.Calculations
{
    /// <summary>
    /// Functions on recorded IMU trajectories.
    /// </summary>
    public static class IMUProcessingFunctions
    {
        /// <summary>
        /// Finds the stretches where the modified odometer runs against the overall direction of
        /// travel, the same stretches <see cref="IMUTrajectory.RemoveReverseDriveRegions"/> removes.
        /// </summary>
        /// <returns>Start and end timestamp in ms of each stretch, as pairs in time order.</returns>
        public static List<long> IdentifyReverseDriveAreas(List<TrolleyIMUDataPoint> data)
        {
            var result = new List<long>();
            if (data == null || data.Count == 0)
                return result;

            int count = data.Count;
            double sign = data[0].ModifiedOdometer > data[count - 1].ModifiedOdometer ? -1.0 : 1.0;
            // Scanning from the end, a sample at or above the running minimum lies ahead of travel
            // that comes later, so it belongs to a reverse stretch.
            double lastValue = double.NaN;
            int endIndex = -1;
            for (int i = count - 1; i >= 0; --i)
            {
                double value = sign * data[i].ModifiedOdometer;
                if (!double.IsNaN(lastValue) && value >= lastValue)
                {
                    if (endIndex < 0)
                        endIndex = i;
                    continue;
                }

                lastValue = value;
                if (endIndex >= 0)
                {
                    AddArea(result, data, i + 1, endIndex);
                    endIndex = -1;
                }
            }

            if (endIndex >= 0)
                AddArea(result, data, 0, endIndex);

            return result;
        }

        private static void AddArea(List<long> result, List<TrolleyIMUDataPoint> data, int first, int last)
        {
            // Areas are found from the end, so each one goes in front of those found before.
            result.InsertRange(0, new[] { (long)(data[first].TimeStamp * 1000.0), (long)Math.Ceiling(data[last].TimeStamp * 1000.0) });
        }
    }
}
