/*
 * Decodes a base64 string and decrypts it with AES in CBC mode, using a key from the string table
 * and a fixed IV, then turns the plain bytes back into text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

internal class AesStringDecryptor
{
    /// <summary>
    /// decrypts a base64 encoded AES string
    /// </summary>
    /// <param name="encrypted">base64 encoded cipher text</param>
    /// <returns>decrypted text</returns>
    internal static string DecryptString(string encrypted)
    {
        string result = string.Empty;
        // Throws FormatException when the input is not valid base64.
        byte[] cipherBytes = Convert.FromBase64String(encrypted);

        using (Aes aes = Aes.Create())
        {
            aes.Mode = CipherMode.CBC;
            // Must match the padding used when encrypting.
            aes.Padding = PaddingMode.ISO10126;
            // The key is the entry's ASCII bytes, so its length must be 16, 24 or 32.
            aes.Key = Encoding.ASCII.GetBytes(StringTable.pao(112373));
            aes.IV = new byte[] { 0, 1, 2, 6, 4, 5, 6, 7, 8, 9, 10, 11, 4, 13, 14, 15 };

            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] plainBytes = decryptor.TransformFinalBlock(cipherBytes, 0, cipherBytes.Length);
                result = Encoding.Default.GetString(plainBytes);
            }
        }

        return result;
    }
}
