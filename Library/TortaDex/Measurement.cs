/*
 * Holds one measurement: a point together with its inclination and gauge. Any constructor that is
 * not given inclination and gauge sets them to NaN, so an unmeasured value stays distinct from a
 * real zero. All three properties have public setters, so a measurement can be filled in step by
 * step.
 */
namespace TortaDex
{
    public class Measurement
    {
        /// <summary>
        /// Starts with no point at all, so MeasuredPoint stays null until it is set.
        /// </summary>
        public Measurement()
        {
            MeasuredPoint = null;
            Inclination = double.NaN;
            Gauge = double.NaN;
        }

        public Measurement( AIPoint point, double inc, double gauge )
        {
            MeasuredPoint = point;
            Inclination = inc;
            Gauge = gauge;
        }

        /// <summary>
        /// Keeps the given point and leaves inclination and gauge as NaN for later assignment.
        /// </summary>
        public Measurement( AIPoint point )
        {
            MeasuredPoint = point;
            Inclination = double.NaN;
            Gauge = double.NaN;
        }

        private AIPoint measuredPoint;
        public AIPoint MeasuredPoint
        {
            get
            {
                return measuredPoint;
            }

            set
            {
                measuredPoint = value;
            }
        }


        private double gauge;
        public double Gauge
        {
            get
            {
                return gauge;
            }

            set
            {
                gauge = value;
            }
        }


        private double inclination;
        public double Inclination
        {
            get
            {
                return inclination;
            }

            set
            {
                inclination = value;
            }
        }


    }
}
