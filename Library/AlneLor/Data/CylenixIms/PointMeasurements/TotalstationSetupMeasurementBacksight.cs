/*
 * Backsight bound to a setup measurement: one Init builds it from reference coordinates and a
 * target, the other from an existing SetupBacksight.
 */
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    public abstract class TotalstationSetupMeasurementBacksight : SetupBacksight
    {
        public abstract void Init(TotalstationSetupMeasurement measurement, string name, string code, double refEast, double refNorth, double refElevation, PointDimension pointDimension, bool enabled, Target target);

        public abstract void Init(TotalstationSetupMeasurement measurement, SetupBacksight backsight);
    }
}
