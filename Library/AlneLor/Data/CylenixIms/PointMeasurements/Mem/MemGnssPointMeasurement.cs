/*
 * Concrete class with only an empty constructor and no members.
 */
using AlneLor.Data.Cylenix;

namespace AlneLor.Data.CylenixIms.PointMeasurements.Mem
{
    public class MemGnssPointMeasurement
    {
        public MemGnssPointMeasurement()
        {
        }
    }
}
