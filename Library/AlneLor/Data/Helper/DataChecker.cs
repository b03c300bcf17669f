using System;
using System.Text.RegularExpressions;

namespace AlneLor.Data.Helper
{
    #region DataChecker

    /// <summary>
    /// This provides methods to check data string for non allowed characters
    /// </summary>
    public static class DataChecker
    {
        /// <summary>
        /// This method will return a SQL escaped string.
        /// Specifically: Single quote, Double quote, Newline and Backslash will be replaced
        /// You may use this in place of Replace(' , '') method
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public static string SQLEscape(string sValue)
        {
            //      Single Quote                Double Quote                New Line                Backslash
            return sValue == null ? null : Regex.Replace(sValue.Trim(), @"['""\r\n\\]", @"\$0");
        }

        /// <summary>
        /// This method will validate a string.
        /// Specifically: Series of Non-Word characters are replaced with a space. NOTE: Non-Word characters that occur
        /// together are replaced with only one space
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public static string ValidateString(string sValue)
        {
            // The single-space replacement collapses each run of disallowed characters, so "a / b"
            // becomes "a b" (the runs " / " turn into one space).
            return DataChecker.ValidateString(sValue, " ");
        }

        /// <summary>
        /// This method will validate a string.
        /// Specifically: Series of Non-Word characters are replaced with a space. NOTE: Non-Word characters that occur
        /// together are replaced with only one space
        /// And we replace [space] with [_]
        /// </summary>
        /// <param name="sValue"></param>
        /// <returns></returns>
        public static string ValidateStringNoWhiteSpace(string sValue)
        {
            // The swap runs after validation, so every collapsed run ends up as a single
            // underscore, e.g. "a  b" gives "a_b".
            return DataChecker.ValidateString(sValue).Replace(' ', '_');
        }


        /// <summary>
        /// This method will clean up a string by replacing non-allowed characters with a custom replacement expression
        /// </summary>
        /// <param name="sValue"></param>
        /// <param name="replacement"></param>
        /// <returns></returns>
        public static string ValidateString(string sValue, string replacement)
        {
            // A null input stays null rather than throwing, unlike the CreateValid methods which
            // return an empty string.
            if (sValue == null)
            {
                return null;
            }
            // The trim happens before the replace, so leading or trailing disallowed characters
            // other than whitespace still become the replacement; word characters, '-' and '.' are
            // kept, and a whole run of others maps to one replacement.
            return Regex.Replace(sValue.Trim(), @"[^\w\-\.]+", replacement);
        }

        /// <summary>
        /// Validate series name
        /// </summary>
        public static string CreateValidName(string sValue)
        {
            // Null and empty both give an empty string; a whitespace-only value trims to empty as
            // well.
            if (string.IsNullOrEmpty(sValue))
            {
                return "";
            }
            return sValue.Trim();
        }

        /// <summary>
        /// Validate point name
        /// </summary>
        public static string CreateValidPointName(string sValue)
        {
            if (string.IsNullOrEmpty(sValue))
            {
                return "";
            }
            return sValue.Trim();
        }

        /// <summary>
        /// Validate code
        /// </summary>
        public static string CreateValidCode(string sValue)
        {
            if (string.IsNullOrEmpty(sValue))
            {
                return "";
            }
            return sValue.Trim();
        }
    }
    #endregion
}
