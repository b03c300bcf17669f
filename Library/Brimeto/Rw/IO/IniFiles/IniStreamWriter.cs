using System.IO;

namespace Brimeto.Rw.IO.IniFiles
{
    /// <summary>
    /// Writes INI sections: a "[Name]" line followed by one "key=value" line per entry.
    /// </summary>
    public class IniStreamWriter : StreamWriter
    {
        public IniStreamWriter(Stream stream)
            : base(stream)
        {
        }

        public IniStreamWriter(string filename)
            : base(filename, false)
        {
        }

        public void WriteSection(IniSection section)
        {
            WriteLine(section.ToString());
            foreach (var entry in section)
            {
                WriteLine(entry.ToString());
            }
        }
    }
}
