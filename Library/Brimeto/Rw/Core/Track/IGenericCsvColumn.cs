/*
 * One generic CSV column: header text, unit display style, export header kind, and a settable map
 * from integer states to text.
 */
using System.Collections.Generic;
using Brimeto.Rw.Core.Units;

namespace Brimeto.Rw.Core.Track
{
   public interface IGenericCsvColumn
   {
      string Header { get; }
      UnitDisplayStyle UnitDisplayStyle { get; }
      ExportHeaderType ExportHeaderType { get; }
      Dictionary<int, string> TriStateTranslation { get; set; }
   }
}
