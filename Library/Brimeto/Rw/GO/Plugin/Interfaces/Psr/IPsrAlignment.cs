/*
 * Read-only contract for a named alignment stored as an XML document.
 */
using System.Xml.Linq;

namespace Brimeto.Rw.GO.Plugin.Interfaces.Psr
{
    public interface IPsrAlignment
    {
        string Name { get; }

        XDocument Alignment { get; }
    }
}
