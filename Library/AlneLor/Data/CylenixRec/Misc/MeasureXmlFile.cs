using System;
using System.IO;

namespace AlneLor.Data.CylenixRec.Misc {
    /// <summary>
    /// Recognises measurement XML files written by the recorder.
    /// </summary>
    public class MeasureXmlFile {

        /// <summary>
        /// Looks only at the first 50 lines for one line that holds both "&lt;Meas&gt;" and
        /// "CYLENIX_REC". It returns false for a missing, locked or unreadable file, and never throws.
        /// </summary>
        public static bool IsCylenixRecMeasFile(string fileName) {

            bool retVal = true;
            FileStream fileStream = null;
            StreamReader sr = null;

            try {
                fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                sr = new StreamReader(fileStream);

                int lineCount = 0;
                bool found = false;
                string input = "";

                while ((input = sr.ReadLine()) != null) {
                    lineCount++;
                    // The check stops once line 51 is read, so a marker after line 50 is never
                    // found.
                    if (lineCount > 50) {
                        break;
                    }
                    // Both tokens must be on the same line; a file that puts them on separate
                    // lines is rejected.
                    if (input.Contains("<Meas>") && input.Contains("CYLENIX_REC")) {
                        found = true;
                        break;
                    }
                }

                sr.Close();
                fileStream.Close();

                retVal &= found;
            } catch (Exception) {
                // The readers are closed here as well, so a failed read does not leave the file
                // locked.
                if (sr != null) {
                    sr.Close();
                }
                if (fileStream != null) {
                    fileStream.Close();
                }

                retVal = false;
            }
            return retVal;
        }

    }
}
