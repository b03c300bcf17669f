/*
 * Defines an abstract trackbar measurement whose values are all abstract properties, so subclasses
 * decide where they are stored. The values are the polar observations (Hz, V, SD) and coordinates
 * of a fixed and a moving target, centre coordinates, and derived values such as cant and gauge.
 * The nested classes group one side's values so that Init can take them as objects.
 */
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.Trackbar
{
    public abstract class TrackbarMeasurement
    {
        public abstract string Name { get; set; }
        public abstract string Code { get; set; }
        public abstract string TimeStamp { get; set; }
        public abstract string LineId { get; set; }
        public abstract TotalstationSetup Station { get; set; }
        public abstract TrackbarDevice Trackbar { get; set; }
        public abstract MeasurementSegment Segment { get; set; }


        public abstract Target FixedTarget { get; set; }
        public abstract double FixedHz { get; set; }
        public abstract double FixedV { get; set; }
        public abstract double FixedSD { get; set; }
        public abstract double FixedEast { get; set; }
        public abstract double FixedNorth { get; set; }
        public abstract double FixedElevation { get; set; }
        /// <summary>
        /// Builds a new BasicPoint from the three abstract coordinates on every read, so changing
        /// the returned point never writes back to FixedEast, FixedNorth or FixedElevation.
        /// </summary>
        public BasicPoint FixedBasicPoint => new BasicPoint(FixedEast, FixedNorth, FixedElevation);

        public abstract Target MovingTarget { get; set; }
        public abstract double MovingHz { get; set; }
        public abstract double MovingV { get; set; }
        public abstract double MovingSD { get; set; }
        public abstract double MovingEast { get; set; }
        public abstract double MovingNorth { get; set; }
        public abstract double MovingElevation { get; set; }
        public BasicPoint MovingBasicPoint => new BasicPoint(MovingEast, MovingNorth, MovingElevation);

        public abstract double CenterEast { get; set; }
        public abstract double CenterNorth { get; set; }
        public abstract double CenterElevation { get; set; }
        
        public abstract double Cant { get; set; }
        public abstract double Gauge { get; set; }
        public abstract double StakeoutChainage { get; set; }
        public abstract double RangeDistance { get; set; }
        public abstract double TargetsAzimuth { get; set; }
        public abstract double TargetsInclination { get; set; }
        public abstract int Misc { get; set; }

        /// <summary>
        /// Holds plain east, north and elevation values with no checks; a new instance has all
        /// three at 0.
        /// </summary>
        public class BaseMeasurement
        {
            private double dEast;
            private double dNorth;
            private double dElevation;

            public double East { get => dEast; set => dEast = value; }
            public double North { get => dNorth; set => dNorth = value; }
            public double Elevation { get => dElevation; set => dElevation = value; }

            public BaseMeasurement() { }
        }

        /// <summary>
        /// Adds a Target reference and the Hz, V and SD observations on top of the inherited
        /// coordinates.
        /// </summary>
        public class SingleSideMeasurement : BaseMeasurement
        {
            private Target m_Target;

            private double m_Hz;
            private double m_V;
            private double m_SD;

            public Target Target { get => m_Target; set => m_Target = value; }
            public double Hz { get => m_Hz; set => m_Hz = value; }
            public double V { get => m_V; set => m_V = value; }
            public double SD { get => m_SD; set => m_SD = value; }
            public SingleSideMeasurement() : base() { }
        }

        /// <summary>
        /// Adds a TotalstationSetup reference, so one object carries the observation, its
        /// coordinates and its station.
        /// </summary>
        public class SingleSideMeasurementWithStation : SingleSideMeasurement
        {
            private TotalstationSetup m_Station;

            public TotalstationSetup Station { get => m_Station; set => m_Station = value; }
            public SingleSideMeasurementWithStation() : base() { }
        }

        /// <summary>
        /// Adds no members; it only marks the centre coordinates as a separate type when passed to
        /// Init.
        /// </summary>
        public class CenterMeasurement : BaseMeasurement
        {
            public CenterMeasurement() : base() { }
        }

        /// <summary>
        /// The fixed, moving and centre values arrive as the nested grouping objects, and the rest
        /// arrive as single arguments. The Misc property has no matching parameter, so Init cannot
        /// set it.
        /// </summary>
        public abstract void Init(string strName, string strCode, string strTimeStamp, string strLineId,
            TotalstationSetup totalstationSetup, TrackbarDevice trackbar, MeasurementSegment segment,
            SingleSideMeasurement measurementFixed, SingleSideMeasurement measurementMoving, CenterMeasurement measurementCenter,
            double dCant, double dGauge, double dChainage, double dDistance, double dAzimuth, double dInclination);

        public abstract void Delete();

        /// <summary>
        /// Protected, so only subclasses can create instances.
        /// </summary>
        protected TrackbarMeasurement()
        {
        }
    }
}
