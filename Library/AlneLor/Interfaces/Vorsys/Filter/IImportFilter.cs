using System.Collections.Generic;
using AlneLor.Data.Vorsys;

namespace AlneLor.Interfaces.Vorsys.Filter {
    /// <summary>
    /// Defines an interface for a VorsysImportSettings object
    /// </summary>
    public interface IImportFilter {
        /// <summary>
        /// Get a Basic filter
        /// </summary>
        IVorsysPointFilter PointFilter { get; }
    }

    /// <summary>
    /// Defines an interface for a BasicFilter object
    /// </summary>
    public interface IVorsysPointFilter {
        /// <summary>
        /// Returns the filtered list of points; the input list is passed in whole.
        /// </summary>
        List<VorsysPoint> Filter(List<VorsysPoint> pointList);
    }
}
