/*
 * Abstract start and end value pair; both protected fields start at 1E08.
 */
namespace AlneLor.Data.Common
{
    public abstract class ValueFilter
    {
        protected double m_StartValue = 1E08;
        protected double m_EndValue = 1E08;

        public abstract double StartValue { get; set; }
        public abstract double EndValue { get; set; }
    }
}
