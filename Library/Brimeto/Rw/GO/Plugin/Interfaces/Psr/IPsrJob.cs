using System.Collections.Generic;

namespace Brimeto.Rw.GO.Plugin.Interfaces.Psr
{
    /// <summary>
    /// A plugin can get all PSR related information through this interface.
    /// </summary>
    public interface IPsrJob
    {
        /// <summary>
        /// Name of the job.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Get information about the first alignment in this PSR job aka Appelbahn.
        /// </summary>
        IPsrAlignment Alignment1 { get; }

        /// <summary>
        /// Get information about the second alignment in this PSR job aka Anlagengrenze.
        /// </summary>
        IPsrAlignment Alignment2 { get; }

        /// <summary>
        /// Get coordinate points along the first alignment in this PSR job.
        /// </summary>
        List<IPsrChainageCoordinate> Alignment1CoordinateList { get; }

        /// <summary>
        /// Get theoretical position of track marking points along the first alignment in this PSR job.
        /// </summary>
        List<IPsrReferencePointFix> Alignment1ReferencePoints { get; }

        /// <summary>
        /// Get data of the PSR measurements. It is not needed always. Useful to check track geometry.
        /// </summary>
        IPsrData Data { get; }
    }
}
