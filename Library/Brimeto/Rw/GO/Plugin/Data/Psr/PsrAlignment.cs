/*
 * Pairs an alignment name with its XML document; the name can still be changed after construction,
 * but the document reference is fixed.
 */
using System.Xml.Linq;
using Brimeto.Rw.GO.Plugin.Interfaces.Psr;

namespace Brimeto.Rw.GO.Plugin.Data.Psr
{
    public class PsrAlignment : IPsrAlignment
    {
        public PsrAlignment(string name, XDocument alignment)
        {
            this.Name = name;
            this.Alignment = alignment;
        }


        public string Name { get; set; }
        public XDocument Alignment { get; private set; }
    }
}
