using System;
using System.IO;

namespace AlneLor.Data.Helper
{
    #region Filename

    public class Filename
    {
        #region Public Methods

        /// <summary>
        /// Method to convert a string into a valid filename
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string MakeValidFilename(string filename)
        {
            return MakeValidFilename(filename, '_');
        }

        /// <summary>
        /// Method to convert a string into a valid filename
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="replace">Character to replace invalid chars with</param>
        /// <returns></returns>
        public static string MakeValidFilename(string filename, char replace)
        {
            string s = "";                      // resulting string

            // A null filename throws here, as Trim is called on it directly.
            s = filename.Trim();
            // The replacement loop is skipped when nothing invalid is present; an empty or
            // whitespace-only name comes back empty.
            if (!string.IsNullOrEmpty(s) && !IsFilenameOK(s))
            {
                // for each of the invalid chars, replace them in the file string
                char[] invalidFileChars = Path.GetInvalidFileNameChars();
                for (int i = 0; i < invalidFileChars.Length; i++)
                {
                    // The replacement character itself is not checked, so passing an invalid
                    // character leaves the result invalid.
                    s = s.Replace(invalidFileChars[i], replace);
                }
            }

            // done
            return s;       // return result
        }

        /// <summary>
        /// Determines if a string is safe to use for filename
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsFilenameOK(string fileName)
        {
            bool result = true;                     // assume ok
            // scan filename for invalid chars
            char[] invalidFileChars = Path.GetInvalidFileNameChars();
            foreach (char s in invalidFileChars)
            {
                if (fileName.IndexOf(s) >= 0)
                {
                    return false;
                }
            }
            return result;
        }

        /// <summary>
        /// Determines if a string is safe to use for filename and path
        /// </summary>
        /// <param name="fileNameAndPath"></param>
        /// <returns></returns>
        public static bool IsFilenameAndPathOK(string fileNameAndPath)
        {
            bool result = true;                     // assume ok

            // check for filename
            string filename = Path.GetFileName(fileNameAndPath);
            // For a root path or a bare file name this can be null or empty, and a null here
            // throws at the IndexOf below.
            string path = Path.GetDirectoryName(fileNameAndPath);
            // An invalid file name is remembered but the path scan still runs; either failure
            // yields false.
            result = IsFilenameOK(filename);

            // scan path for invalid chars
            char[] invalidPathChars = Path.GetInvalidPathChars();
            foreach (char c in invalidPathChars)
            {
                if (path.IndexOf(c) >= 0)
                {
                    return false;
                }
            }

            return result;
        }
        #endregion
    }
    #endregion
}
