/*
 * A point measurement given by a name and three values, with a copy Init that forwards another
 * measurement's values.
 */
namespace AlneLor.Data.CylenixIms.PointMeasurements
{
    public abstract class CoordinatePointMeasurement : PointMeasurement
    {
        public abstract void Init(string name, double chainage, double deltaLateral, double deltaHeight);

        public void Init(CoordinatePointMeasurement other)
        {
            Init(other.Name, other.East, other.North, other.Elevation);
        }
    }
}
