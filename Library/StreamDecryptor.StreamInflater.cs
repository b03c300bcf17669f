/*
 * Unpacks a framed stream into a MemoryStream rewound to zero. The frame holds encrypted and
 * compressed flags, a 16-bit header length, the header, and a 4-byte mask that XOR-unmasks the
 * header. The header supplies the AES IV and key. The rest of the stream is then decrypted,
 * inflated by StreamInflater.Decompress, both, or copied unchanged.
 */
using System.IO;
using System.Security.Cryptography;

internal class StreamDecryptor
{
	public static MemoryStream Decrypt(Stream input)
	{
		BinaryReader reader = new BinaryReader(input);
		Aes aes = Aes.Create();
		bool encrypted = reader.ReadBoolean();
		bool compressed = reader.ReadBoolean();
		int headerLength = reader.ReadUInt16();
		byte[] header = new byte[headerLength];
		reader.Read(header, 0, headerLength);
		byte[] xorKey = new byte[4];
		reader.Read(xorKey, 0, 4);
		// Byte i uses mask byte i % 4, so header byte 5 takes mask byte 1.
		for (int i = 0; i < headerLength; i++)
		{
			header[i] = (byte)(header[i] ^ xorKey[i % 4]);
		}
		BinaryReader headerReader = new BinaryReader(new MemoryStream(header, writable: false));
		headerReader.ReadString();
		headerReader.ReadBoolean();
		int ivLength = headerReader.ReadByte();
		byte[] iv = new byte[ivLength];
		headerReader.Read(iv, 0, ivLength);
		// IV and key are set even when the payload is unencrypted, so the header must hold lengths
		// Aes accepts or the setters throw.
		aes.IV = iv;
		int keyLength = headerReader.ReadByte();
		byte[] key = new byte[keyLength];
		headerReader.Read(key, 0, keyLength);
		aes.Key = key;
		MemoryStream output = new MemoryStream();
		if (encrypted)
		{
			// Decryption runs before inflation. Disposing the CryptoStream also closes input.
			using (CryptoStream cryptoStream = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
			{
				if (compressed)
				{
					StreamInflater.Decompress(cryptoStream, output);
				}
				else
				{
					CopyStream(cryptoStream, output);
				}
			}
		}
		else if (compressed)
		{
			StreamInflater.Decompress(input, output);
		}
		else
		{
			CopyStream(input, output);
		}
		output.Position = 0L;
		return output;
	}

	private static void CopyStream(Stream source, Stream destination)
	{
		byte[] array = new byte[4096];
		while (true)
		{
			int num = source.Read(array, 0, array.Length);
			if (num <= 0)
			{
				break;
			}
			destination.Write(array, 0, num);
		}
	}
}
