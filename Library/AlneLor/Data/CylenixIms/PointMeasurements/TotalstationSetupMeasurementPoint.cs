/*
 * Describes one point observed during a totalstation setup, holding measured and reference
 * coordinates together with its Observation, Target and point type. It does not derive from
 * PointMeasurement, so it declares its own Name, coordinates and Delete. Both Init overloads take
 * the owning setup measurement as parent; the second copies from another point.
 */
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    public abstract class TotalstationSetupMeasurementPoint
    {
        #region Properties
        public abstract string Name { get; set; }

        public abstract string Code { get; set; }

        public abstract Observation Observation { get; set; }

        public abstract double East { get; set; }

        public abstract double North { get; set; }

        public abstract double Elevation { get; set; }

        /// <summary>
        /// Reference values paired with the measured East, North and Elevation above; Init fills
        /// them from refEast, refNorth and refElev.
        /// </summary>
        public abstract double RefEast { get; set; }

        public abstract double RefNorth { get; set; }

        public abstract double RefElevation { get; set; }

        public abstract Target Target { get; set; }

        public abstract RwPointType PointType { get; set; }

        #endregion

        #region Methods
        public abstract void Delete();

        /// <summary>
        /// In this order, the target and observation follow the six coordinates, and the point type
        /// comes last.
        /// </summary>
        public abstract void Init(
            TotalstationSetupMeasurement parent,
            string name,
            string code,
            double east,
            double north,
            double elevation,
            double refEast,
            double refNorth,
            double refElev,
            Target target,
            Observation observation,
            RwPointType pointType
        );

        public abstract void Init(TotalstationSetupMeasurement parent, TotalstationSetupMeasurementPoint measurementPoint);
        #endregion
    }
}
