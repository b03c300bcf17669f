/*
 * Turns a packaged stream into a rewound in-memory copy of its payload. A plain prefix holds two
 * flags and a header length; the header is unmasked by XOR with the four bytes after it, then
 * parsed for a version string, a flag, the AES IV and the AES key. The rest of the input goes
 * through an AES decryptor when the first flag is set, or is read as it is otherwise. It is then
 * handed to DeflateCopier.InflateTo when the second flag is set, or copied unchanged.
 */
using System.IO;
using System.Security.Cryptography;

internal class StreamDecryptor
{
    public static MemoryStream DecryptStream(Stream readPlainStream)
    {
        var streamToReadFrom = default(MemoryStream);
        var binaryReader = new BinaryReader(readPlainStream);
        var aes = Aes.Create();
        // The prefix is read in a fixed order: bool, bool, UInt16 header length, the header bytes,
        // then four mask bytes; the payload starts right after them.
        var password_Is_User = binaryReader.ReadBoolean();
        var isZipped = binaryReader.ReadBoolean();
        var cryptedHeaderLength = binaryReader.ReadUInt16();
        var header = new byte[cryptedHeaderLength];
        binaryReader.Read(header, 0, cryptedHeaderLength);
        var headerPassword = new byte[4];
        binaryReader.Read(headerPassword, 0, 4);

        byte[] shiftMod = null;
        byte[] sequence = null;
        for (var index = 0; index < cryptedHeaderLength; index++)
        {
            // The mask repeats every four bytes, so header byte 5 is XORed with mask byte 1.
            header[index] = (byte)(header[index] ^ headerPassword[index % 4]);
        }

        var binaryReader2 = new BinaryReader(new MemoryStream(header, false));

        var cryptoHeaderVersion = binaryReader2.ReadString();

        var readIsZipped = binaryReader2.ReadBoolean();

        var cryptoInitVectorLength = binaryReader2.ReadByte();

        shiftMod = new byte[cryptoInitVectorLength];

        binaryReader2.Read(shiftMod, 0, shiftMod.Length);
        aes.IV = shiftMod;

        var cryptoKeyLength = binaryReader2.ReadByte();

        sequence = new byte[cryptoKeyLength];

        binaryReader2.Read(sequence, 0, sequence.Length);
        aes.Key = sequence;

        streamToReadFrom = new MemoryStream();

        if (password_Is_User)
        {
            // The decryptor reads on from the input's current position, and disposing it also
            // disposes readPlainStream, since no leaveOpen argument is passed.
            using (var cryptoStream = new CryptoStream(readPlainStream, aes.CreateDecryptor(), CryptoStreamMode.Read))
            {
                if (isZipped)
                {
                    DeflateCopier.InflateTo(cryptoStream, streamToReadFrom);
                }
                else
                {
                    WriteStreamToStream(cryptoStream, streamToReadFrom);
                }
            }
        }
        else
        {
            if (isZipped)
            {
                DeflateCopier.InflateTo(readPlainStream, streamToReadFrom);
            }
            else
            {
                WriteStreamToStream(readPlainStream, streamToReadFrom);
            }
        }

        streamToReadFrom.Position = 0L;
        return streamToReadFrom;
    }

    /// <summary>
    /// Copies in 4096-byte chunks until Read returns zero, writing only the bytes actually read
    /// each time.
    /// </summary>
    private static void WriteStreamToStream(Stream stream, Stream output)
    {
        var array = new byte[4096];
        int num;
        while (true)
        {
            var array2 = array;
            
            num = stream.Read(array2, 0, array2.Length);
            if (num <= 0)
            {
                break;
            }

            output.Write(array2, 0, num);
        }
    }
}
