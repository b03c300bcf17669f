/*
 * Abstract base for point measurements: each concrete subclass reports its measurement kind and
 * implements deletion and cloning.
 */
using AlneLor.Data.Basic;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    public abstract class PointMeasurement : VelreRo
    {
        #region Properties
        public abstract ImuPointMeasurement MeasurementType { get; }
        #endregion

        #region Methods
        public abstract void Delete();

        public abstract PointMeasurement Clone();
        #endregion
    }
}
