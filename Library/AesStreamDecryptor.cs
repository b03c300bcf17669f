/*
 * Reads an input that starts with two flag bytes, a length-prefixed header masked with a four-byte
 * XOR key, and then that key. The unmasked header supplies the AES IV and key. The rest of the
 * input is copied into a new MemoryStream, which is rewound to position zero. That copy is
 * decrypted when the first flag is set, and goes through p.eo instead of CopyStream when the
 * second flag is set.
 */
using System.IO;
using System.Security.Cryptography;

internal class AesStreamDecryptor
{
    public static MemoryStream Decrypt(Stream stream)
    {
        BinaryReader binaryReader2 = new BinaryReader(stream);
        Aes aes = Aes.Create();
        bool isEncrypted = binaryReader2.ReadBoolean();
        bool DeflateOutData = binaryReader2.ReadBoolean();
        // The header length is an unsigned 16-bit prefix, so it is at most 65535 bytes.
        int headerLength = (int)binaryReader2.ReadUInt16();
        byte[] array2 = new byte[headerLength];
        binaryReader2.Read(array2, 0, headerLength);
        byte[] array3 = new byte[4];
        binaryReader2.Read(array3, 0, 4);

        for (int i = 0; i < headerLength; i++)
        {
            // Byte i is XORed with key byte i mod 4, so byte 5 uses array3[1].
            array2[i] ^= array3[i % 4];
        }

        BinaryReader binaryReader = new BinaryReader(new MemoryStream(array2, false));
        binaryReader.ReadString();
        binaryReader.ReadBoolean();
        // The IV and the key each have a one-byte length prefix, and Aes rejects sizes it does not
        // support.
        int num = (int)binaryReader.ReadByte();
        byte[] iv = new byte[num];
        binaryReader.Read(iv, 0, num);
        aes.IV = iv;
        int num2 = (int)binaryReader.ReadByte();
        byte[] buffer = new byte[num2];
        binaryReader.Read(buffer, 0, num2);
        aes.Key = buffer;

        MemoryStream memoryStream = new MemoryStream();
        if (isEncrypted)
        {
            // Decryption begins right after the four mask bytes and reads to the end of the input.
            using (CryptoStream cryptoStream = new CryptoStream(stream, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                if (DeflateOutData)
                {
                    p.eo(cryptoStream, memoryStream);
                }
                else
                {
                    CopyStream(cryptoStream, memoryStream);
                }
            }
        }
        else
        {
            if (DeflateOutData)
            {
                p.eo(stream, memoryStream);
            }
            else
            {
                CopyStream(stream, memoryStream);
            }
        }

        memoryStream.Position = 0L;
        return memoryStream;
    }

    private static void CopyStream(Stream stream, Stream destination)
    {
        byte[] array = new byte[4096];
        int num;
        while ((num = stream.Read(array, 0, array.Length)) > 0)
        {
            destination.Write(array, 0, num);
        }
    }
}
