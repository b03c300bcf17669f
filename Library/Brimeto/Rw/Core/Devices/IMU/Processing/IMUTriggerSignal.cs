/*
 * Finds the odometer reading at the moment of a trigger by interpolating between two consecutive
 * raw IMU messages over their timestamps. It keeps the trigger time, the rounded interpolated
 * odometer and the odometer change across the message pair.
 */
using System;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.Interpolation.Functions;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    public readonly struct IMUTriggerSignal
    {
        public readonly int TriggerTimestampMs;
        public readonly int OdometerRaw;
        public readonly int DeltaOdometerRaw;

        public IMUTriggerSignal(int triggerTimestampMs, int odometerRaw, int deltaOdometerRaw)
        {
            this.TriggerTimestampMs = triggerTimestampMs;
            this.OdometerRaw = odometerRaw;
            this.DeltaOdometerRaw = deltaOdometerRaw;
        }

        /// <summary>
        /// The trigger time comes from next. prev must hold an older trigger and a different
        /// timestamp.
        /// </summary>
        public static IMUTriggerSignal InterpolateFrom(ImuRawDataMessage prev, ImuRawDataMessage next)
        {
            var timeOfTrigger = next.LastTriggerMs;

            var measuredTime0 = prev.TimestampMs;
            var measuredTime1 = next.TimestampMs;
            var odometerTime0 = prev.OdometerRaw;
            var odometerTime1 = next.OdometerRaw;

            // If both messages report the same trigger time, no new trigger fell between them.
            // Equal timestamps give a zero-width interval to interpolate over.
            if (prev.LastTriggerMs == timeOfTrigger || measuredTime0 == measuredTime1)
                throw new InvalidOperationException();

            var odometerPointInterpolated = LinearInterpolation.Interpolate(timeOfTrigger, measuredTime0, measuredTime1, odometerTime0, odometerTime1);
            // Math.Round defaults to rounding halves to even, so an interpolated 1100.5 becomes
            // 1100.
            var odometerPointInterpolatedInt = (int)Math.Round(odometerPointInterpolated);
            // The delta covers the whole message pair, not just the span up to the trigger.
            return new IMUTriggerSignal(timeOfTrigger, odometerPointInterpolatedInt, odometerTime1 - odometerTime0);
        }

        public override string ToString()
        {
            return this.TriggerTimestampMs.ToString();
        }
    }
}
