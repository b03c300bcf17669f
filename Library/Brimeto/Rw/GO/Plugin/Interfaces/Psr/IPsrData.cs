/*
 * Read-only access to both measured point lists; the contents of each list can still be changed.
 */
using System.Collections.Generic;

namespace Brimeto.Rw.GO.Plugin.Interfaces.Psr
{
    public interface IPsrData
    {
        List<IPsrTampMeasPoint> TampMeasurePoints { get; }
        List<IPsrRefpointMeas> ReferencePoints { get; }
    }
}
