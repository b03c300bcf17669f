using System;
using System.Collections.Generic;
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixRec {

    /// <summary>
    /// A profiler scan of a measure point
    /// </summary>
    public abstract class Scan {

        /// <summary>
        /// Sensor readings taken with the scan: inclination, gauge and the chainage at the scan
        /// position.
        /// </summary>
        protected double m_Inclination;
        protected double m_Gauge;
        protected double m_TrueChainage;
        /// <summary>
        /// Returned through Date.
        /// </summary>
        protected DateTime m_Timestamp;

        /// <summary>
        /// Returns the timestamp of this scan
        /// </summary>
        public abstract DateTime Date { get; }

        /// <summary>
        /// Gets or sets the inclination
        /// </summary>
        public abstract double Inclination { get; set; }

        /// <summary>
        /// Gets or sets the gauge
        /// </summary>
        public abstract double Gauge { get; set; }

        /// <summary>
        /// Gets or sets true chainage
        /// </summary>
        public abstract double TrueChainage { get; set; }

        /// <summary>
        /// Returns the trolley used to measure this scan
        /// </summary>
        public abstract Trolley Trolley { get; set; }

        /// <summary>
        /// Returns the trolley orientation used to measure this scan
        /// </summary>
        public abstract TrolleyOrientation TrolleyOrientation { get; set; }

        /// <summary>
        /// Returns the profiler used to measure this scan
        /// </summary>
        public abstract Profiler Profiler { get; set; }

        /// <summary>
        /// Returns the station this point belongs to
        /// </summary>
        public abstract Station Station { get; }

        /// <summary>
        /// Returns the measure point this scan belongs to
        /// </summary>
        public abstract LineMeasurePoint MeasurePoint { get; }

        /// <summary>
        /// Returns the count of scan points
        /// </summary>
        public abstract int ScanPointCount { get; }

        /// <summary>
        /// Returns the profiler point at index. If out of range then null is returned.
        /// </summary>
        /// <param name="index">The index</param>
        /// <returns>The scan point</returns>
        public abstract ScanPoint GetScanPoint(int index);

        /// <summary>
        /// The whole list of scan points; GetScanPoint returns null for an index that is out of
        /// range, while indexing this list throws.
        /// </summary>
        public abstract List<ScanPoint> ScanPoints { get; }

        /// <summary>
        /// Initializes this scan
        /// </summary>
        public abstract void Init(Job job, DateTime timestamp, Trolley trolley, TrolleyOrientation trolleyOri, Profiler profiler, double inclination, double gauge, double chainage);
        
        /// <summary>
        /// Initializes this scan
        /// </summary>
        public abstract void Init(Job job, DateTime timestamp, LineMeasurePoint point, Trolley trolley, TrolleyOrientation trolleyOri, Profiler profiler);

        /// <summary>
        /// Gives only the point count, so scans can be told apart in a debugger or log.
        /// </summary>
        public override string ToString() {
            return "n=" + this.ScanPointCount;
        }
    }
}
