/*
 * Converts an overhead line point to a flat byte layout and reads it back. The layout is a UTF-8
 * point number prefixed by its 4-byte length, then the coordinate bytes, then the type as a 32-bit
 * int. FromBytes advances a caller-owned offset, so consecutive points can be read from one
 * buffer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.VectorMath;

namespace Brimeto.Rw.Core.Track.Lines
{
    public struct OverheadLinePoint
    {
        private string pointNumber;
        private readonly OverheadLinePointType type;
        private readonly Point3D coordinate;

        public OverheadLinePoint(string pointNumber, OverheadLinePointType type, Point3D coordinate)
        {
            PointNumber = pointNumber;
            this.type = type;
            this.coordinate = coordinate;
        }

        public string PointNumber { get => this.pointNumber; set => this.pointNumber = value; }
        public OverheadLinePointType Type => this.type;
        public Point3D Coordinate => this.coordinate;

        public static byte[] ToBytes(OverheadLinePoint point)
        {
            var buffer = new List<byte>();

            // A null point number makes GetBytes throw, so such a point cannot be written.
            var pointNumber = Encoding.UTF8.GetBytes(point.PointNumber);
            buffer.AddRange(BitConverter.GetBytes(pointNumber.Length));
            buffer.AddRange(pointNumber);

            // FromBytes skips exactly 24 bytes here, so the round trip holds only while the
            // coordinate's byte form is that long.
            buffer.AddRange(point.Coordinate.ToBytes());

            buffer.AddRange(BitConverter.GetBytes((int)point.Type));

            // For example, point number "A1" gives 4 + 2 + 24 + 4 = 34 bytes.
            return buffer.ToArray();
        }

        /// <summary>
        /// The offset must sit on a length prefix; afterwards it points just past this point's type
        /// field.
        /// </summary>
        public static OverheadLinePoint FromBytes(byte[] buffer, ref int offset)
        {
            var pointNumberLength = BitConverter.ToInt32(buffer, offset);
            offset += 4;


            string pointNumber = Encoding.UTF8.GetString(buffer, offset, pointNumberLength);
            offset += pointNumberLength;


            var coordinate = new Point3D(buffer, offset);
            offset += 24;

            var type = (OverheadLinePointType)BitConverter.ToInt32(buffer, offset);
            offset += 4;

            return new OverheadLinePoint(pointNumber, type, coordinate);
        }
    }
}
