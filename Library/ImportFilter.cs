/*
 * Holds the point filter used by an import; the parameterless constructor passes every point
 * through, the other accepts any IVorsysPointFilter.
 */
using AlneLor.Interfaces.Vorsys.Filter;

class ImportFilter : IImportFilter
{
    #region Properties
    public IVorsysPointFilter PointFilter { get; private set; }
    #endregion //Properties

    /// <summary>
    /// Default get all measurements
    /// </summary>
    public ImportFilter()
        : this(new PassThroughPointFilter())
    {}

    public ImportFilter(IVorsysPointFilter vorsyPointFilter)
    {
        PointFilter = vorsyPointFilter;
    }
}
