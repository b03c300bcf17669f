/*
 * Read-only view of an IMU processing result: the trolley IMU data points, the track built from
 * them, reference points and measured points.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.Devices.IMU.Processing;

namespace Brimeto.Rw.Core.Devices.IMU.Merge
{
   public interface IImuProcessingResult
   {
      List<TrolleyIMUDataPoint> Data { get; }
      IMUTrack IMUTrack { get; }
      List<DistantReferencePoint> ReferencePoints { get; }
      MeasuredImuPoint[] MeasuredPoints { get; }
   }
}
