/*
 * Writes rows that are already string arrays as CSV lines: each constructor only forwards to the
 * generic writer, and ToColumns hands the array back unchanged, so quoting and joining all happen
 * in the base class.
 */
using System.IO;
using System.Text;
using Brimeto.Rw.Core;

namespace Brimeto.Rw.IO.CsvFiles
{
    public class CsvStreamWriter : CsvStreamWriter<string[]>
    {
        #region Constructors

        public CsvStreamWriter(Stream stream)
            : base(stream)
        {
        }

        public CsvStreamWriter(Stream stream, Encoding encoding)
            : base(stream, encoding)
        {
        }

        public CsvStreamWriter(string filename)
            : base(filename)
        {
        }
        #endregion

        #region Protected Methods

        protected override string[] ToColumns(string[] item)
        {
            return item;
        }

        #endregion Protected Methods
    
        }
}
