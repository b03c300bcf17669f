using Brimeto.Rw.GO.Plugin.Interfaces.Psr;
using System.Collections.Generic;

namespace Brimeto.Rw.GO.Plugin.Data.Psr
{
    /// <summary>
    /// Job definition used to be passed between Brimeto Business Center and plugins.
    /// </summary>
    public class PsrJob : IPsrJob
    {
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="name">Name of the job.</param>
        /// <param name="alignment1">First alignment.</param>
        /// <param name="alignment2">Second alignment.</param>
        /// <param name="alignment1CoordList">Coordinate points along the first alignment.</param>
        /// <param name="alignment1RefpointList">Reference points along the first alignment.</param>
        /// <param name="data">Measurement data.</param>
        public PsrJob(string name,
                      IPsrAlignment alignment1,
                      IPsrAlignment alignment2,
                      List<IPsrChainageCoordinate> alignment1CoordList,
                      List<IPsrReferencePointFix> alignment1RefpointList,
                      IPsrData data)
        {
            // The lists and data are stored as given, not copied; changes made by the caller after
            // construction are visible to plugins.
            this.Name = name;
            this.Alignment1 = alignment1;
            this.Alignment2 = alignment2;
            // Coordinates and reference points are provided for the first alignment only; the
            // second alignment carries just its name and XML.
            this.Alignment1CoordinateList = alignment1CoordList;
            this.Alignment1ReferencePoints = alignment1RefpointList;
            // May stand for a job without measurements, since the interface describes this data as
            // not always needed.
            this.Data = data;
        }


        public string Name { get; private set; }
        public IPsrAlignment Alignment1 { get; private set; }
        public IPsrAlignment Alignment2 { get; private set; }
        public List<IPsrChainageCoordinate> Alignment1CoordinateList { get; private set; }
        public List<IPsrReferencePointFix> Alignment1ReferencePoints { get; private set; }
        public IPsrData Data { get; private set; }
    }
}
