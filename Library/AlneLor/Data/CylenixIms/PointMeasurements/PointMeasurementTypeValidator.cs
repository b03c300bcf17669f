/*
 * Static check that receives a count of enum entries and returns without acting.
 */
namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    public class PointMeasurementTypeValidator
    {
        public static void CheckPointMeasurementType(int enumEntries)
        {
        }
    }
}
