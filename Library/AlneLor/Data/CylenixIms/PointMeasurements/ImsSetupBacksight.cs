/*
 * Backsight type for a setup measurement; its one abstract Init links a named reference point, its
 * dimension, enabled flag and target.
 */
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    public abstract class ImsSetupBacksight : SetupBacksight
    {
        public abstract void Init(TotalstationSetupMeasurement measurement, string Name, string Code, double refEast, double refNorth, double refElevation, PointDimension pointDimenstion, bool enabled, Target target);
    }
}
