using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Brimeto.Rw.JalneLin.Interfaces;
using Brimeto.Rw.JalneLin.Precamber;

namespace Brimeto.Rw.JalneLin.IO.Import
{
    /// <summary>
    /// Reads a precamber (PRC) file: one span per line, "chainage midspan length" separated by
    /// blanks, invariant decimal point. Empty lines are skipped; any other line that is not three
    /// numbers throws FormatException.
    /// </summary>
    public class PrecamberReader
    {
        public List<IPrecamberRecord> Read(string path)
        {
            List<IPrecamberRecord> records = new List<IPrecamberRecord>();
            foreach (string line in File.ReadAllLines(path))
            {
                string[] col = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (col.Length == 0)
                {
                    continue;
                }
                if (col.Length != 3)
                {
                    throw new FormatException(line);
                }
                records.Add(new PrecamberRecord(double.Parse(col[0], CultureInfo.InvariantCulture), double.Parse(col[1], CultureInfo.InvariantCulture), double.Parse(col[2], CultureInfo.InvariantCulture)));
            }
            return records;
        }
    }
}
