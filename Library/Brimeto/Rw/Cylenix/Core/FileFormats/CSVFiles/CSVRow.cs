using System.Collections.Generic;
using System.Linq;

namespace Brimeto.Rw.Cylenix.Core.FileFormats.CSVFiles
{
    /// <summary>
    /// One line of a CSV file: its fields in order.
    /// </summary>
    public class CSVRow : List<string>
    {
        /// <summary>
        /// Joins the fields; a field holding the field separator, the text qualifier or a line break
        /// is enclosed in text qualifiers, with qualifiers inside it doubled.
        /// </summary>
        internal string ToLine(char fieldSeparator, char textQualifier)
        {
            string single = textQualifier.ToString();
            return string.Join(fieldSeparator.ToString(), this.Select(field =>
            {
                if (field == null)
                    return string.Empty;
                if (field.IndexOfAny(new[] { fieldSeparator, textQualifier, '\r', '\n' }) < 0)
                    return field;
                return single + field.Replace(single, single + single) + single;
            }).ToArray());
        }
    }
}
