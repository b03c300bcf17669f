using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Brimeto.Rw.JalneLin.Interfaces;

namespace Brimeto.Rw.JalneLin.IO.Export
{
    /// <summary>
    /// Writes a precamber (PRC) file in the layout PrecamberReader reads: "chainage midspan length"
    /// per span, ASCII with invariant decimal point; an existing file is overwritten.
    /// </summary>
    public class PrecamberWriter
    {
        public void Write(List<IPrecamberRecord> records, string path)
        {
            using (var sw = new StreamWriter(path, false, Encoding.ASCII))
            {
                foreach (IPrecamberRecord record in records)
                {
                    sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,-10:f3} {1,10:f4} {2,10:f3}", record.Chainage, record.Midspan, record.Length));
                }
            }
        }
    }
}
