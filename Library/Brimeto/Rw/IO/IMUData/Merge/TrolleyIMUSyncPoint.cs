/*
 * Pairs a trolley reading with an IMU reading of the same event, giving
 * TrolleyIMUTimeSynchronization matching timestamps and odometers on both devices.
 */
using Brimeto.Rw.Core.IMU.Models.Measurements;

namespace Brimeto.Rw.IO.IMUData.Merge
{
    public struct TrolleyIMUSyncPoint
    {
        /// <summary>
        /// Classifies the event through MeasurementPointType.
        /// </summary>
        public readonly MeasurementPointType Type;

        /// <summary>
        /// Trolley-side clock and odometer at the sync event.
        /// </summary>
        public readonly int TrolleyTimestampMs;
        public readonly int TrolleyOdometerRaw;

        /// <summary>
        /// IMU-side odometer and clock at the same event.
        /// </summary>
        public readonly int ImuOdometerRaw;
        public readonly int ImuTimestampMs;

        public TrolleyIMUSyncPoint(MeasurementPointType type, int trolleyTimestampMs, int trolleyOdometerRaw,
    int imuOdometerRaw, int imuTimestampMs)
        {
            Type = type;
            TrolleyTimestampMs = trolleyTimestampMs;
            TrolleyOdometerRaw = trolleyOdometerRaw;
            ImuOdometerRaw = imuOdometerRaw;
            ImuTimestampMs = imuTimestampMs;
        }
    }
}
