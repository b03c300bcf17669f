/*
 * One measurement sample at a chainage, with lateral and height delta values; public setters stand
 * behind the interface's get-only members, so the values can be changed later through the class
 * type.
 */
using Brimeto.Rw.GO.Plugin.Interfaces.Psr;

namespace Brimeto.Rw.GO.Plugin.Data.Psr
{
    public class PsrTampMeasPoints : IPsrTampMeasPoint
    {
        public PsrTampMeasPoints(double chainage,
                                 double dLateral,
                                 double dHeight)
        {
            this.Chainage = chainage;
            this.DeltaLateral = dLateral;
            this.DeltaHeight = dHeight;
        }


        public double Chainage { get; set; }

        public double DeltaLateral { get; set; }

        public double DeltaHeight { get; set; }
    }
}
