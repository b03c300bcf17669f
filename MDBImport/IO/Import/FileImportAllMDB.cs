using MDBImport.IO.Reader;
using System.IO;
using System.Windows.Forms;

namespace MDBImport.IO.Import
{
    /// <summary>
    /// Writes every table of an Access file as &lt;table&gt;.csv into the temp folder given at construction;
    /// characters a file name can't hold become '_'.
    /// </summary>
    internal class FileImportAllMDB
    {
        private string _TmpPath = "";

        public FileImportAllMDB(string tmpPath)
        {
            _TmpPath = tmpPath;
        }

        /// <summary>Returns false and shows an error message when a table can't be read or written.</summary>
        public bool Import(string fileName)
        {
            string tables, csv, error;
            bool ok = MdbReader.RunTool("mdb-tables", "-1 \"" + fileName + "\"", out tables, out error) == 0;
            if (ok)
            {
                Directory.CreateDirectory(_TmpPath);
                foreach (string table in tables.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    ok = MdbReader.RunTool("mdb-export", "\"" + fileName + "\" \"" + table + "\"", out csv, out error) == 0;
                    if (!ok)
                    {
                        break;
                    }
                    try
                    {
                        File.WriteAllText(Path.Combine(_TmpPath, string.Join("_", table.Split(Path.GetInvalidFileNameChars())) + ".csv"), csv);
                    }
                    catch (System.Exception ex)
                    {
                        ok = false;
                        error = ex.Message;
                        break;
                    }
                }
            }
            if (!ok)
            {
                MessageBox.Show("Fehler beim Lesen der Datei " + fileName + "\r\n" + error, "Fehler",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
    }
}
