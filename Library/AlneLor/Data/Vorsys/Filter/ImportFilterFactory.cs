using AlneLor.Interfaces.Vorsys.Filter;

namespace AlneLor.Data.Vorsys.Filter
{
    /// <summary>
    /// create import filters for io
    /// </summary>
    public class ImportFilterFactory
    {
        /// <summary>
        /// Create all pointmeasurements filter
        /// </summary>
        /// <returns></returns>
        public static IImportFilter CreateImportFilter()
        {
            // Returns a filter that keeps every point.
            return new ImportFilter();
        }
    }
}
