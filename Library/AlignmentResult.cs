/*
 * Carries the outcome of an alignment: the offset found for the trajectory start and the per-line
 * statistics gathered with it.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.VectorMath;

internal struct AlignmentResult
{
    internal readonly Vector3D Offset;
    internal readonly List<IMULineStatistics> LineStatistics;

    internal AlignmentResult(Vector3D offset, List<IMULineStatistics> lineStatistics)
    {
        LineStatistics = lineStatistics;
        Offset = offset;
    }
}
