/*
 * Abstract named spline track with a point distance and a timestamp, whose track data is read and
 * written as raw bytes. Copying another track first sets these values through Init and then writes
 * the other track's bytes.
 */
using System;

namespace AlneLor.Data.Common
{
    public abstract class SplineTrack
    {
        public abstract string Name { get; set; }
        public abstract DateTime Timestamp { get; set; }
        public abstract double PointDistance { get; set; }
        internal abstract ToggleState TrackType { set; }
        internal abstract IIdentifiable Source { set; }

        public abstract byte[] ReadRawTrack();
        public abstract void WriteRawTrack(byte[] data);

        internal abstract void Init(string name, double pointDistance, DateTime timestamp, ToggleState trackType, IIdentifiable source);
        public abstract void Init(string name, double pointDistance, DateTime timestamp);
        internal abstract void Delete();

        public void Init(SplineTrack track)
            {Init(track.Name, track); }

        public void Init (string name, SplineTrack track)
        {
            Init(name, track.PointDistance, track.Timestamp);

            // Only non-empty data is written, so when the source returns null or zero bytes,
            // WriteRawTrack is not called.
            byte[] treeData = track.ReadRawTrack();
            if (treeData != null && treeData.Length > 0)
                { WriteRawTrack(treeData); }
        }
    }
}
