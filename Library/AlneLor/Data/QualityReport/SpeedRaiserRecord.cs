/*
 * Abstract row of a speed-raiser result: measured deviations at one chainage along with an int
 * class for each deviation and a SpeedClass. Concrete subclasses supply storage and the long Init.
 * The combined lateral and height classes are computed here from the absolute and change classes.
 * Init(parent, record) copies all stored values of another row under a given SpeedRaiser.
 */
using System;
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;
namespace AlneLor.Data.QualityReport
{
    public abstract class SpeedRaiserRecord
    {
        #region "Properties"
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract SRTrackType TrackType { get; set; }
        public abstract double DeltaLateralAbsolute { get; set; }
        public abstract double DeltaLateralChange { get; set; }
        public abstract double DeltaHeightAbsolute { get; set; }
        public abstract double DeltaHeightChange { get; set; }
        public abstract bool PointInReverseVerticalCurve { get; set; }
        public abstract bool PointOnTransitionCurve { get; set; }
        public abstract double DeltaCant { get; set; }
        public abstract double Twist { get; set; }
        public abstract double Gauge { get; set; }
        /// <summary>
        /// Classes are plain ints stored alongside the raw values; nothing here derives them from
        /// the deviations.
        /// </summary>
        public abstract int DeltaLateralClassAbsolute { get; set; }
        public abstract int DeltaHeightClassAbsolute { get; set; }
        public abstract int DeltaLateralClassChange { get; set; }
        public abstract int DeltaHeightClassChange { get; set; }
        public abstract int DeltaCantClass { get; set; }
        public abstract int TwistClass { get; set; }
        public abstract int GaugeClass { get; set; }
        public abstract int SpeedClass { get; set; }
        public abstract Side HRef { get; set; }
        #endregion "Properties"

        #region "Init"
        /// <summary>
        /// Order differs from the properties: gauge comes before twist, and the class parameters
        /// run lateral-abs, lateral-change, height-abs, height-change, cant, gauge, twist, speed.
        /// </summary>
        public abstract void Init(
            SpeedRaiser parent,
            double chainage,
            double globalChainage,
            SRTrackType trackType,
            double deltaLateralAbs,
            double deltaLateralChange,
            double deltaHeightAbs,
            double deltaHeightChange,
            double deltaCant,
            double gauge,
            double twist,
            int dLateralClassAbs,
            int dLateralClassChange,
            int dHeightClassAbs,
            int dHeightClassChange,
            int dCantClass,
            int gaugeClass,
            int twistClass,
            int speedClass,
            bool pointInReverseVerticalCurve,
            bool pointOnTransitionCurve,
            Side hRef);

        /// <summary>
        /// The smaller of the absolute and change classes wins, e.g. absolute 3 and change 1 gives
        /// 1; computed on each read and not stored.
        /// </summary>
        public int DeltaLateralClass => Math.Min(this.DeltaLateralClassAbsolute, this.DeltaLateralClassChange);

        /// <summary>
        /// Same rule for height: absolute 2 and change 4 gives 2.
        /// </summary>
        public int DeltaHeightClass => Math.Min(this.DeltaHeightClassAbsolute, this.DeltaHeightClassChange);

        /// <summary>
        /// Values come from record and the owner from parent; the derived DeltaLateralClass and
        /// DeltaHeightClass follow automatically because they are recomputed from the copied
        /// classes.
        /// </summary>
        public void Init(SpeedRaiser parent, SpeedRaiserRecord record)
        {
            this.Init(parent,
                record.Chainage,
                record.GlobalChainage,
                record.TrackType,
                record.DeltaLateralAbsolute,
                record.DeltaLateralChange,
                record.DeltaHeightAbsolute,
                record.DeltaHeightChange,
                record.DeltaCant,
                record.Gauge,
                record.Twist,
                record.DeltaLateralClassAbsolute,
                record.DeltaLateralClassChange,
                record.DeltaHeightClassAbsolute,
                record.DeltaHeightClassChange,
                record.DeltaCantClass,
                record.GaugeClass,
                record.TwistClass,
                record.SpeedClass,
                record.PointInReverseVerticalCurve,
                record.PointOnTransitionCurve,
                record.HRef);
        }
        #endregion "Init"
    }
}
