/*
 * Abstract tamping point of a project: chainage, cant delta, raw, measured and ramp values of Dq
 * and Dh, gauge, reference sides, point type, and the Selected and Deleted flags. Origin and
 * Timestamp have no setter, so they enter only through the concrete Init, which takes every value
 * in one call. The non-abstract Init overload builds a copy on top of that call.
 */
using System;

namespace AlneLor.Data.CylenixTamp
{
    public abstract class TampPoint
    {
        public abstract string Name { get; set; }
        public abstract string Code { get; set; }
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract double DCant { get; set; }
        public abstract double DqRaw { get; set; }
        public abstract double DhRaw { get; set; }
        public abstract double DqMeas { get; set; }
        public abstract double DhMeas { get; set; }
        public abstract double DqRamp { get; set; }
        public abstract double DhRamp { get; set; }
        public abstract double Gauge { get; set; }
        public abstract AlneLor.VorsysPointType PointType { get; set; }
        public abstract AlneLor.Side HeightRefSide { get; set; }
        public abstract AlneLor.Side HorRefSide { get; set; }
        public abstract int dqTemp { get; set; }
        public abstract int dhTemp { get; set; }
        public abstract bool Selected { get; set; }
        public abstract bool Deleted { get; set; }
        public abstract void Delete();
        public abstract void Init(AlneLor.Data.CylenixTamp.CylenixTampProject parent, string name, string code, double refChainage, double globalChainage, double deltaCant, double refDqRaw, double refDhRaw, double inputDqMeas, double inputDhMeas, double outputDqRamp, double outputDhRamp, double gauge, AlneLor.Side refSideHeight, AlneLor.Side refSideHor, AlneLor.VorsysPointType pointType, AlneLor.Data.Basic.Origin origin, DateTime timestamp, bool deleted);
        /// <summary>
        /// Copies another point into this one and binds it to parent. Deleted, Origin and Timestamp
        /// are carried over, so a copy of a deleted point is itself deleted; Merger skips deleted
        /// points before calling this. Selected, dqTemp and dhTemp are not part of the copy and
        /// keep whatever the new object holds.
        /// </summary>
        public void Init(CylenixTampProject parent, TampPoint other)
        {
            // The argument order must follow the abstract Init exactly: the sides come as height
            // then horizontal, then PointType, Origin, Timestamp and Deleted.
            Init(parent, other.Name, other.Code, other.Chainage, other.GlobalChainage, other.DCant, other.DqRaw, other.DhRaw, other.DqMeas,
                other.DhMeas, other.DqRamp, other.DhRamp, other.Gauge, other.HeightRefSide, other.HorRefSide, other.PointType, other.Origin,
                other.Timestamp, other.Deleted);
        }
        public abstract AlneLor.Undo.IUndoContainer UndoContainer { get; }
        public abstract AlneLor.Data.Basic.Origin Origin { get; }
        public abstract DateTime Timestamp { get; }
    }
}
