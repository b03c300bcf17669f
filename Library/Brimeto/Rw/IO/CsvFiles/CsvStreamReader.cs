using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Brimeto.Rw.Core;

namespace Brimeto.Rw.IO.CsvFiles
{
    /// <summary>
    /// Advanced CSV Reader, supports number delimiters and auto reset of stream
    /// </summary>
    public class CsvStreamReader : CsvStreamReader<string[]>
    {
        /// <summary>
        /// Tries to detect the encoding of the file
        /// </summary>
        public static Encoding DetectEncoding(string filename)
        {
            // Files shorter than four bytes leave the remaining bytes as zero, so only byte order
            // marks are recognised.
            var bytes = new byte[4];
            using (var fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                fs.ReadFully(bytes, 0, 4);
            }

            if (bytes[0] == 0x2b && bytes[1] == 0x2f && bytes[2] == 0x76)
            {
                // UTF7
                return Encoding.UTF7;
            }

            if (bytes[0] == 0xef && bytes[1] == 0xbb && bytes[2] == 0xbf)
            {
                // Utf8
                return Encoding.UTF8;
            }

            // An FF FE start is taken as UTF-16 little endian, so a UTF-32 little endian byte
            // order mark would also match here.
            if (bytes[0] == 0xff && bytes[1] == 0xfe)
            {
                // Unicode
                return Encoding.Unicode;
            }

            if (bytes[0] == 0xfe && bytes[1] == 0xff)
            {
                // Unicode Big Endian
                return Encoding.BigEndianUnicode;
            }

            if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0xfe && bytes[3] == 0xff)
            {
                // UTF32 Big Endian
                return new UTF32Encoding(true, true);
            }

            // we must use default encodinc
            return null;
        }

        public CsvStreamReader(Stream stream)
            : base(stream)
        {
        }

        public CsvStreamReader(string filename)
            : base(filename)
        {
        }

        #region Protected Methods

        protected override string[] ParseFields(IList<string> fields)
        {
            return fields.ToArray();
        }

        #endregion Protected Methods
    }
}
