using System;
using System.Security.Cryptography;
using System.Text;

namespace Veldemex.Hash
{
	/// <summary>
	/// CRC-32 (IEEE 802.3, polynomial 0xEDB88320) as a HashAlgorithm; CalculateHash gives the CRC of
	/// the UTF-8 lines of a log entry joined by "\n" as eight hex digits.
	/// </summary>
	public class CRC32 : HashAlgorithm
	{
		private static readonly uint[] Table = MakeTable();
		private uint m_Crc;

		public CRC32()
		{
			HashSizeValue = 32;
			Initialize();
		}

		private static uint[] MakeTable()
		{
			uint[] table = new uint[256];
			for (uint i = 0; i < 256; i++)
			{
				uint c = i;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				table[i] = c;
			}
			return table;
		}

		public override void Initialize()
		{
			m_Crc = 0xFFFFFFFFu;
		}

		protected override void HashCore(byte[] array, int ibStart, int cbSize)
		{
			for (int i = ibStart; i < ibStart + cbSize; i++)
				m_Crc = Table[(m_Crc ^ array[i]) & 0xFF] ^ (m_Crc >> 8);
		}

		protected override byte[] HashFinal()
		{
			uint crc = ~m_Crc;
			return new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc };
		}

		public string CalculateHash(string[] lines)
		{
			byte[] hash = ComputeHash(Encoding.UTF8.GetBytes(string.Join("\n", lines)));
			return BitConverter.ToString(hash).Replace("-", "");
		}
	}
}
