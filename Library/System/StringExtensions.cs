/*
 * Checks strings against one character set and strips that set: invalid path characters, ';',
 * single and double quotes, '?', codes 0 to 30 and anything above 127. IsSane rejects text
 * containing any of them and Sanitize deletes them, so Sanitize's result always passes IsSane.
 * Both methods throw on null text.
 */
using System.Linq;
using System.Text;
using System.IO;

namespace System
{
    public static class StringExtensions
    {
        public static bool IsSane(this string text)
        {
            if (text.Contains(Path.GetInvalidPathChars()))
                return false;
            if (text.Contains(';'))
                return false;
            if (text.Contains('\''))
                return false;
            if (text.Contains('"'))
                return false;
            if (text.Contains('?'))
                return false;
            // Enumerable.Range(0, 31) yields 0 through 30, so code 31 is not part of this set.
            if (text.Contains(Enumerable.Range(0, 31).Select(c => (char)c).ToArray()))
                return false;
            return text.ToCharArray().Where(p => p > 127).Count() == 0;
        }
        public static string Sanitize(this string text)
        {
            char[] invalid_path_chars = Path.GetInvalidPathChars();
            char[] invalid_file_chars = Enumerable.Range(0, 31).Select(c => (char)c).ToArray();
            return new string(
                text
                .Replace(invalid_path_chars, "")
                .Replace(';', "")
                .Replace('\'', "")
                .Replace('"', "")
                .Replace('?', "")
                .Replace(invalid_file_chars, "")
                .Where(p => p <= 127)
                .ToArray());
        }

        public static string Replace(this string text, char oldChar, string newChar)
        {
            return text.Replace(new[] { oldChar }, newChar);
        }
        /// <summary>
        /// Each matching character is replaced by the whole newChar string; for example, "a;b" with
        /// ';' and "" gives "ab".
        /// </summary>
        public static string Replace(this string text, char[] oldChars, string newChar)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in text)
            {
                if (oldChars.Contains(c))
                {
                    sb.Append(newChar);
                    continue;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Returns true as soon as any needle occurs, and an empty needles array gives false.
        /// </summary>
        public static bool Contains(this string text, char[] needles)
        {
            foreach (char c in needles)
            {
                if (text.Contains(c))
                    return true;
            }
            return false;
        }
    }
}
