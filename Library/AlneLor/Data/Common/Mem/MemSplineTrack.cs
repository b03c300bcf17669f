/*
 * Holds a spline track as a name, a timestamp, a point distance and a byte array that ReadRawTrack
 * and WriteRawTrack get and set as they are. The copying constructor takes the bytes through the
 * source's ReadRawTrack. Source and TrackType accept no values, so the five-argument Init keeps
 * only the name, point distance and timestamp.
 */
using System;

namespace AlneLor.Data.Common.Mem
{
    public class MemSplineTrack : Common.SplineTrack
    {
        private byte[] rawData;
        private string name;
        private DateTime timestamp;
        private double pointDistance;

        public MemSplineTrack()
        { }

        public MemSplineTrack(SplineTrack spline)
        {
            this.Name = spline.Name;
            this.PointDistance = spline.PointDistance;
            this.Timestamp = spline.Timestamp;
            this.rawData = spline.ReadRawTrack();
        }


        public override string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public override DateTime Timestamp
        {
            get
            {
                return this.timestamp;
            }
            set
            {
                this.timestamp = value;
            }
        }

        public override double PointDistance
        {
            get
            {
                return this.pointDistance;
            }
            set
            {
                this.pointDistance = value;
            }
        }

        /// <summary>
        /// Both setters throw NotSupportedException. The five-argument Init below avoids them by
        /// dropping trackType and source.
        /// </summary>
        internal override IIdentifiable Source { set => throw new NotSupportedException(); }
        internal override ToggleState TrackType { set => throw new NotSupportedException(); }

        public override byte[] ReadRawTrack()
        {
            return this.rawData;
        }

        /// <summary>
        /// The array reference is stored without copying, so later changes the caller makes to that
        /// array show up in ReadRawTrack.
        /// </summary>
        public override void WriteRawTrack(byte[] data)
        {
            this.rawData = data;
        }

        public override void Init(string name, double pointDistance, DateTime timestamp)
        {
            this.Name = name;
            this.PointDistance = pointDistance;
            this.Timestamp = timestamp;
        }

        internal override void Init(string name, double pointDistance, DateTime timestamp, ToggleState trackType, IIdentifiable source)
        {
            this.Init(name, pointDistance, timestamp);
        }

        /// <summary>
        /// Every field is reset to an empty or zero state: an empty name, DateTime.MinValue, null
        /// data and zero point distance.
        /// </summary>
        internal override void Delete()
        {
            this.Name = "";
            this.Timestamp = DateTime.MinValue;
            this.rawData = null;
            this.PointDistance = 0;
        }

    }
}
