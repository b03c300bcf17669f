using System;
using System.Globalization;
using System.Text;

namespace Brimeto.Rw.IO.CsvFiles.Track
{
    public partial class GaugeCantTwistWriter
    {
        /// <summary>
        /// Takes the one-character column separator and writes the header row.
        /// </summary>
        void Init(string columnSeparator, NumberFormatInfo nf)
        {
            if (columnSeparator == null || columnSeparator.Length != 1)
                throw new ArgumentException(columnSeparator);
            FieldSeparator = columnSeparator[0];
            WriteFields(GetHeaderFields());
        }

        /// <summary>
        /// Appends a distance in the large unit style, followed by the separator.
        /// </summary>
        void AppendDistanceField(double d, StringBuilder bldr)
        {
            bldr.Append(large.Format(d, nf));
            bldr.Append(FieldSeparator);
        }
    }
}
