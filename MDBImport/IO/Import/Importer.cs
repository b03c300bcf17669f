/*
 * Dispatches an import on Options.Mode: All uses FileImportAllMDB, Refpoints uses
 * FileImportRefpointsMDB, and any other mode returns false. Each path first empties a temp folder,
 * then passes TmpPath and Filename to its importer and returns that importer's result.
 */
using MDBImport.Data;
using System.IO;
using System.Windows.Forms;

namespace MDBImport.IO.Import
{
    /// <summary>
    /// Zentraler Import-Controller: Einstieg für beide Modi.
    /// </summary>
    internal class Importer
    {

        public bool Import(Options options)
        {
            if (options.Mode == ImportMode.All)
            {
                return ImportAll(options);
            }
            else if (options.Mode == ImportMode.Refpoints)
            {
                return ImportRefpoints(options);
            }
            return false;
        }


        // ********************
        // *** Import ALL ***
        // ********************


        private bool ImportAll(Options options)
        {
            if (options != null)
            {
                clearTempFolder(options.TmpPath);
                FileImportAllMDB import = new FileImportAllMDB(options.TmpPath);
                return import.Import(options.Filename);
            }
            return false;
        }


        // ********************
        // *** Import Only Refpoints ***
        // ********************


        private bool ImportRefpoints(Options options)
        {
            if (options != null)
            {
                // Clears the folder that contains TmpPath, whereas ImportAll clears TmpPath
                // itself.
                clearTempFolder(Path.GetDirectoryName(options.TmpPath));
                FileImportRefpointsMDB import = new FileImportRefpointsMDB(options.TmpPath);
                return import.Import(options.Filename);
            }
            return false;
        }


        // ********************
        // *** Hilfsfunktionen ***
        // ********************


        /// <summary>Enthaltene Dateien löschen.</summary>
        private bool clearTempFolder(string folder)
        {
            bool success = true;
            // A missing folder deletes nothing and counts as success.
            if (Directory.Exists(folder))
            {
                string filter = "*.*";
                // Deletes files in subdirectories too, but leaves the directories themselves.
                foreach (string file in Directory.GetFiles(folder, filter, SearchOption.AllDirectories))
                {
                    try
                    {
                        File.Delete(file);
                    }
                    catch
                    {
                        // A file that cannot be deleted is skipped and the rest are still tried.
                        // The return value reports this, but both callers ignore it.
                        success = false;
                    }
                }
            }
            return success;
        }
    }
}
