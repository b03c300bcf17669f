/*
 * Decides whether a file is a measurement file by reading at most its first 50 lines and looking
 * for one line that holds both StringTable.pao text markers. A missing or unreadable file gives
 * false instead of an exception.
 */
using System;
using System.IO;

namespace AlneLor.Data.CylenixTrack.Misc
{
    public class MeasureXmlFile
    {
        public static bool IsCylenixTrackMeasFile(string fileName)
        {
            FileStream fs = null;
            StreamReader sr = null;
            bool isVorsysXmlFile = true;

            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                sr = new StreamReader(fs);
                int lineCount = 0;
                bool optimiertFound = false;
                string line = "";

                while ((line = sr.ReadLine()) != null)
                {
                    lineCount++;
                    // The scan stops after 50 lines, so markers that first appear later in the
                    // file count as not found.
                    if (lineCount > 50)
                    {
                        break;
                    }
                    
                    if (line.Contains(StringTable.pao(19391)) && line.Contains(StringTable.pao(19383)))
                    {
                        optimiertFound = true;
                        break;
                    }
                }

                sr.Close();
                fs.Close();

                // isVorsysXmlFile starts true and nothing else changes it here, so the result is
                // simply optimiertFound.
                isVorsysXmlFile = isVorsysXmlFile && optimiertFound;
            }
            catch (Exception)
            {
                if (sr != null)
                {
                    sr.Close();
                }
                if ( fs != null)
                {
                    fs.Close();
                }
                isVorsysXmlFile = false;             
            }

            return isVorsysXmlFile;
        }
    }
}
