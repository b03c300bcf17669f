/*
 * Base for angle units: each subclass converts an angle given in gons to its own unit and formats
 * it as text.
 */
namespace Units
{
    public abstract class AngleUnit
    {
        public abstract double GetValue(double angleInGons);

        public abstract string GetValueAsString(double angleInGons, int metricDecimals, bool addExtension);

        public abstract string Extension { get; set; }

        protected AngleUnit()
        {
        }
    }
}
