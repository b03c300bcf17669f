/*
 * Salted MD5 helpers: the salt is prepended to the input, the UTF-8 bytes are hashed, and the
 * 16-byte digest is returned as Base64. The Check methods recompute the hash and compare it with
 * exact string equality.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Veldemex.Hash
{
    public static class Hasher
    {
        public static string GenerateHash(string input, string extra)
        {
            var md5Hasher = new MD5CryptoServiceProvider();
            byte[] hashBytes = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(extra + input));

            return Convert.ToBase64String(hashBytes);
        }

        public static bool CheckHash(string input, string hash, string extra)
        {
            return GenerateHash(input, extra).Equals(hash);
        }

        public static string GenerateHashShort(string input, string extra, int length)
        {
            string result = GenerateHash(input, extra);
            // A full Base64 MD5 digest has 24 characters, so a length above 24 throws.
            return result.Substring(0, length);
        }

        public static bool CheckHashShort(string input, string hash, string extra, int length)
        {
            return GenerateHashShort(input, extra, length).Equals(hash);
        }

        /// <summary>
        /// Keeps the last decimal digit of each character's code, so the result has one digit per
        /// input character; e.g. "AB" (65, 66) gives "56".
        /// </summary>
        public static string ConvertToNumberSimple(string value)
        {
            if (value.Length > 0)
            {
                string result = "";
                for (int i = 0; i < value.Length; i++)
                {
                    int intValue = Convert.ToChar(value[i]);
                    string strValue = intValue.ToString();
                    result += strValue.Substring(strValue.Length - 1);
                }

                return result;
            }

            return "";
        }
    }
}
