/*
 * Holds a reference point's offset, coordinate and millisecond timestamp, all fixed at
 * construction; only Id can change afterwards, and the constructor leaves it null.
 */
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    public class IMUReferencePointInfo
    {
        public CoordinateOffset3D Offset { get; private set; }

        public Point3D Coordinate { get; private set; }

        public int TimeStampMs { get; private set; }

        public string Id { get; set; }

        public IMUReferencePointInfo(CoordinateOffset3D offset, Point3D coordinate, int timeStampMs)
        {
            Offset = offset;
            Coordinate = coordinate;
            TimeStampMs = timeStampMs;
        }
    }
}
