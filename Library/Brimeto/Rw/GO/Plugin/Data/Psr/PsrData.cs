/*
 * Measurement container whose constructor starts both point lists empty rather than null, so
 * callers can add to them at once; the setters can still replace either list.
 */
using System.Collections.Generic;
using Brimeto.Rw.GO.Plugin.Interfaces.Psr;

namespace Brimeto.Rw.GO.Plugin.Data.Psr
{
    public class PsrData : IPsrData
    {
        public PsrData()
        {
            this.TampMeasurePoints = new List<IPsrTampMeasPoint>();
            this.ReferencePoints = new List<IPsrRefpointMeas>();
        }


        public List<IPsrTampMeasPoint> TampMeasurePoints { get; set; }
        public List<IPsrRefpointMeas> ReferencePoints { get; set; }
    }
}
