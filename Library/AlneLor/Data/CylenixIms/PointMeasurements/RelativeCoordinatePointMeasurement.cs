/*
 * Describes a point placed relative to an alignment by chainage, lateral and elevation offsets,
 * alongside its absolute coordinates and code. Subclasses store the values, and the copy Init
 * passes each property of another instance to the abstract Init.
 */
using System;

using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    /// <summary>
    /// Punkt der relative Koordinaten zum Alignment besitzt.
    /// </summary>
    public abstract class RelativeCoordinatePointMeasurement : PointMeasurement
    {
        #region Properties
        public abstract string Code { get; set; }

        public abstract double Chainage { get; set; }

        public abstract double GlobalChainage { get; set; }

        public abstract double DeltaLateral { get; set; }

        public abstract double DeltaElevation { get; set; }

        public abstract DateTime Timestamp { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Order: name, code, both chainages, coordinates, then the two deltas and the timestamp.
        /// </summary>
        public abstract void Init(string name, string code, double chainage, double golbalChainage, double east, double north, double elevation, double deltaLateral, double deltaElevation, DateTime timestamp);

        /// <summary>
        /// A null argument throws NullReferenceException on the first property read.
        /// </summary>
        public void Init(RelativeCoordinatePointMeasurement coordPoint)
        {
            this.Init(coordPoint.Name, coordPoint.Code, coordPoint.Chainage, coordPoint.GlobalChainage, coordPoint.East, coordPoint.North, coordPoint.Elevation, coordPoint.DeltaLateral, coordPoint.DeltaElevation, coordPoint.Timestamp);
        }
        #endregion
    }
}
