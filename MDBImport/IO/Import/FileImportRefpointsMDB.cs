/*
 * Imports reference points from an MDB file. An MdbReader loads the file, and the import checks
 * that it yielded records and both reference-system lists. The user then picks one coordinate
 * system and one height system in an MdbReaderDlg, and the reader writes the records to the
 * temporary file. Every failure shows an error box and returns false.
 */
using MDBImport.Forms.Dialogs;
using MDBImport.IO.Reader;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MDBImport.IO.Import
{
    internal class FileImportRefpointsMDB
    {
        /// <summary>
        /// Output path for the written file, set once by the constructor.
        /// </summary>
        private string _TmpFile = "";

        public FileImportRefpointsMDB(string tmpFile)
        {
            _TmpFile = tmpFile;
        }

        public bool Import(string fileName)
        {
            MdbReaderDlg dlg = null;

            // Datei einlesen
            MdbReader reader = new MdbReader(fileName);
            bool success = reader.ReadFromDB();
            // Stays -1 only while reading fails; that path returns early, so later checks see
            // reader.Count.
            int n = -1;
            if (success)
            {
                n = reader.Count;
            }

            if (!success)
            {
                // Fehler beim Lesen der Datei melden
                string msg = "";
                // The message depends on the reader's error code: -1 and -2 append the reader's
                // message, and -3 shows it as the line of a format error.
                if (reader.ErrorCode == -1 || reader.ErrorCode == -2)
                {
                    msg = "Fehler beim Lesen der Datei " + fileName + "\r\n" + reader.ErrorMsg;
                }
                else if (reader.ErrorCode == -3)
                {
                    msg = "Fehler beim Lesen der Datei " + fileName + "\r\n" +
                          "Formatfehler in Zeile " + reader.ErrorMsg;
                }
                else if (reader.ErrorCode == -3)
                    msg = "Datei " + fileName + " nicht vorhanden.";

                MessageBox.Show(msg, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            if (n == 0)
            {
                MessageBox.Show("Keine Festpunkte aus der Datei gelesen.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // .mdb-Liste der Bezugssysteme pruefen
            List<string> coords = reader.CoordSystemList;
            List<string> heights = reader.HeightSystemList;
            // The dialog needs an entry in each list, and the message collects every empty one; if
            // both are empty it gets both lines.
            if ((coords.Count == 0) || (heights.Count == 0))
            {
                string msg = "";
                if (coords.Count == 0)
                {
                    msg += "Keine Lagebezugssysteme.\r\n";
                }
                if (heights.Count == 0)
                {
                    msg += "Keine Höhenbezugssysteme.";
                }
                MessageBox.Show(msg, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            dlg = new MdbReaderDlg(coords, heights);
            // Runs the dialog modally. Its selections are read only after it closes, and Cancel
            // ends the import before anything is written.
            Application.Run(dlg);

            if (dlg.DialogResult == DialogResult.Cancel)
            {
                return false;
            }

            // Datei im PruefungSin-Format auf Temp-Verzeichnis schreiben
            success = reader.WriteToFile(_TmpFile, "", dlg.SelectedCoordSystem, dlg.SelectedHeightSystem);

            // The write error carries the reader's own message text.
            if (!success)
            {
                MessageBox.Show("Fehler beim Schreiben der *.csv Datei\r\n" + reader.ErrorMsg, "Fehler",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }
    }
}
