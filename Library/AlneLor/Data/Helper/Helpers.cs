using System;
using System.IO;

namespace AlneLor.Data.Helper
{
    public class Helpers
    {
        /// <summary>
        /// True when the file can be opened for reading and writing; false when it is missing,
        /// read-only or locked.
        /// </summary>
        public static bool CheckOpenForWrite(string fileName)
        {
            try
            {
                using (new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite))
                {
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
