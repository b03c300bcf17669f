/*
 * Strategy contract that merges a list of IMU data segments into one B-spline track using the
 * given settings.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.Track;

namespace Brimeto.Rw.Core.Devices.IMU.Merge
{
   public interface IImuMergeStrategy
   {
      BSplineTrack Merge(IList<ImuDataSegment> segments, ImuMergeSettings settings);
   }
}
