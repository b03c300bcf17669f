/*
 * Reads a masked header from the stream to get an AES IV and key, then reads the rest of that same
 * stream into memory, through AES decryption, Deflate decompression, both or neither, as two
 * header flags select.
 */
using System.IO;
using System.Security.Cryptography;

internal class StreamDecryptor
{
    public static MemoryStream DecryptStream(Stream stream)
    {
        BinaryReader input = new BinaryReader(stream);
        Aes aes = Aes.Create();
        // The first flag selects AES decryption and the second selects Deflate decompression.
        var flag = input.ReadBoolean();
        var flag2 = input.ReadBoolean();
        var count = input.ReadUInt16();
        var array = new byte[count];
        input.Read(array, 0, count);
        var array2 = new byte[4];
        input.Read(array2, 0, 4);

        // Each header byte is XORed with the mask byte at its index mod 4, so byte 5 uses mask
        // byte 1.
        for (var i = 0; i < count; i++)
        {
            array[i] ^= array2[i % 4];
        }

        BinaryReader binaryReader = new BinaryReader(new MemoryStream(array, false));
        // The leading string and boolean are read only to skip past them.
        binaryReader.ReadString();
        binaryReader.ReadBoolean();
        var count2 = (int)binaryReader.ReadByte();
        var array3 = new byte[count2];
        binaryReader.Read(array3, 0, count2);
        aes.IV = array3;
        var count3 = (int)binaryReader.ReadByte();
        var array4 = new byte[count3];
        binaryReader.Read(array4, 0, count3);

        aes.Key = array4;

        MemoryStream memoryStream = new MemoryStream();
        // This is true exactly when flag is set.
        if (!(flag ? false : true))
        {
            using (var cryptoStream = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                if ((flag2 ? false : true))
                {
                    CopyStream(cryptoStream, memoryStream);
                }
                else
                {
                    DeflateDecoder.Decompress(cryptoStream, memoryStream);
                }
            }
        }
        else if (!(flag2 ? false : true))
        {
            DeflateDecoder.Decompress(stream, memoryStream);
        }
        else
        {
            CopyStream(stream, memoryStream);
        }

        // Rewind so the caller reads from the start.
        memoryStream.Position = 0L;
        return memoryStream;
    }

    private static void CopyStream(Stream source, Stream destination)
    {
        var array = new byte[4096];
        while (true)
        {
            var num = source.Read(array, 0, array.Length);
            // A zero-length read marks the end of the source.
            if (num <= 0)
            {
                break;
            }

            destination.Write(array, 0, num);
        }
    }
}
