/*
 * Decompresses a stream made of Huffman-coded LZ77 blocks: CopyStream pulls decoded bytes through
 * an Inflater in 4096-byte chunks and writes them to the output stream. Inflater reads a block
 * header, then decodes that block's literals and back-references into the caller's buffer until
 * the block ends, and then reads the next header. Once the block flagged as last is done, Inflate
 * returns 0. InputBuffer supplies bits least-significant first and counts the bits consumed, while
 * OutputWindow keeps the most recent 32769 output bytes so back-references can be copied from it.
 */
using System;
using System.IO;

internal sealed class StreamInflater
{
	public static void CopyStream(Stream input, Stream output)
	{
		byte[] buffer = new byte[4096];
		Inflater inflater = new Inflater(input);
		int read;
		// With a nonzero count, Inflate returns 0 only once the stream is finished.
		while ((read = inflater.Inflate(buffer, 0, buffer.Length)) > 0)
		{
			output.Write(buffer, 0, read);
		}
	}

	public sealed class Inflater
	{
		public Inflater(Stream input)
		{
			this.input = new InputBuffer(input);
		}

		public int Inflate(byte[] buffer, int offset, int count)
		{
			// Once finished is set it stays set, so every later call returns 0 without reading
			// input.
			if (count == 0 || this.finished)
			{
				return 0;
			}
			int total = 0;
			while (total < count)
			{
				// ReadBlockHeader returns false only after the last-flagged block, which ends the
				// stream.
				while (this.blockType < 0 && !this.finished)
				{
					this.finished = !this.ReadBlockHeader();
				}
				if (this.finished)
				{
					break;
				}
				int read = this.InflateBlock(buffer, offset + total, count - total);
				if (read > 0)
				{
					total += read;
				}
				else
				{
					// An exhausted block yields 0, so clearing blockType makes the loop open the
					// next block. Example: with count 10 and 6 bytes left in a block, 6 are
					// copied, the next call returns 0, and the next block fills the remaining 4.
					this.blockType = -1;
				}
			}
			return total;
		}

		/// <summary>
		/// Reads the 1-bit last flag and the 3-bit type, then sets up the decoding state for that
		/// type.
		/// </summary>
		private bool ReadBlockHeader()
		{
			if (this.lastBlock)
			{
				return false;
			}
			this.blockStart = this.input.Position;
			this.lastBlock = this.input.ReadBits(1) > 0;
			this.blockType = this.input.ReadBits(3);
			if (this.blockType == 4)
			{
				// FillBuffer reads raw bytes past the bit buffer, so the partial byte is dropped
				// first. The 16-bit length then consumes exactly two bytes and leaves the bit
				// buffer empty.
				this.input.AlignToByte();
				this.storedRemaining = this.input.ReadBits(16) ^ 33111;
				this.table = null;
				this.blockEnded = true;
			}
			else if (this.blockType == 5)
			{
				this.storedRemaining = 0;
				this.table = DeflateTables.dg;
				this.blockEnded = false;
			}
			else if (this.blockType == 1)
			{
				CodeEntry[] literalCodes;
				CodeEntry[] distanceCodes;
				this.ReadDynamicCodes(this.input, out literalCodes, out distanceCodes);
				this.storedRemaining = 0;
				this.table = DeflateTables.dr(literalCodes, distanceCodes);
				this.blockEnded = false;
			}
			this.lastPosition = this.input.Position;
			return true;
		}

		private int InflateBlock(byte[] buffer, int offset, int count)
		{
			int start = offset;
			if (this.blockType == 4)
			{
				// At most count bytes are handed over per call. When storedRemaining reaches 0
				// this returns 0 and Inflate moves on.
				if (this.storedRemaining > 0)
				{
					int length = Math.Min(count, this.storedRemaining);
					this.input.FillBuffer(buffer, offset, length);
					this.window.WriteBytes(buffer, offset, length);
					this.storedRemaining -= length;
					count -= length;
					offset += length;
				}
			}
			else if (!this.blockEnded)
			{
				// Finishes a back-reference cut short when the caller's buffer filled on the
				// previous call.
				if (this.copyLength > 0)
				{
					this.CopyMatch(buffer, ref offset, ref count);
				}
				while (count > 0)
				{
					int symbol = DecodeSymbol(this.input, this.table.be);
					// After symbol 256 the next call returns 0, which makes Inflate read a new
					// header.
					this.blockEnded = symbol == 256;
					if (this.blockEnded)
					{
						break;
					}
					// Symbols below 256 are literal bytes, and symbols 257 to 285 start a
					// back-reference.
					if (symbol < 256)
					{
						buffer[offset++] = (byte)symbol;
						this.window.WriteByte((byte)symbol);
						count--;
					}
					else if (symbol <= 285)
					{
						int length = ReadLength(this.input, symbol);
						this.copyDistance = ReadDistance(this.input, this.table.bf);
						// CopyBack can only reach bytes still held in the window.
						if (this.copyDistance <= 0 || this.copyDistance > this.window.size)
						{
							throw new InvalidDataException("Invalid back-reference distance in compressed stream.");
						}
						this.copyLength = length;
						this.CopyMatch(buffer, ref offset, ref count);
					}
				}
			}
			this.lastPosition = this.input.Position;
			return offset - start;
		}

		/// <summary>
		/// Writes up to count bytes of the pending match to buffer and window, leaving the rest in
		/// copyLength.
		/// </summary>
		private void CopyMatch(byte[] buffer, ref int offset, ref int count)
		{
			int length = Math.Min(this.copyLength, count);
			// Only distance bytes lie behind the position, so a longer match repeats the chunk.
			// Example: with distance 2, length 5 and the window ending in "ab", this writes "ab",
			// "ab", then "a", giving "ababa".
			byte[] chunk = this.window.CopyBack(this.copyDistance, Math.Min(length, this.copyDistance));
			count -= length;
			this.copyLength -= length;
			while (length > chunk.Length)
			{
				Array.Copy(chunk, 0, buffer, offset, chunk.Length);
				offset += chunk.Length;
				length -= chunk.Length;
				this.window.WriteBytes(chunk, 0, chunk.Length);
			}
			Array.Copy(chunk, 0, buffer, offset, length);
			offset += length;
			this.window.WriteBytes(chunk, 0, length);
		}

		/// <summary>
		/// Returns true if all count bytes were produced, false if the stream ended first.
		/// </summary>
		public bool SkipBytes(int count)
		{
			byte[] buffer = new byte[1024];
			int read;
			while (count > 0 && (read = this.Inflate(buffer, 0, Math.Min(1024, count))) > 0)
			{
				count -= read;
			}
			return count <= 0;
		}

		public void DiscardAll()
		{
			byte[] buffer = new byte[1024];
			while (this.Inflate(buffer, 0, 1024) > 0)
			{
			}
		}

		/// <summary>
		/// Consumes one bit per step until the loop stops; a null node means the bits match no
		/// code.
		/// </summary>
		private static int DecodeSymbol(InputBuffer input, HuffmanNode node)
		{
			while (node != null && !node.ba)
			{
				node = (input.ReadBits(1) > 0) ? node.bd : node.bc;
			}
			if (node == null)
			{
				throw new InvalidDataException("Invalid code in compressed stream.");
			}
			return node.bb;
		}

		private static int ReadLength(InputBuffer input, int symbol)
		{
			int baseLength;
			int extraBits;
			DeflateTables.du(symbol, out baseLength, out extraBits);
			if (extraBits > 0)
			{
				return baseLength + input.ReadBits(extraBits);
			}
			return baseLength;
		}

		private static int ReadDistance(InputBuffer input, HuffmanNode tree)
		{
			int code = DecodeSymbol(input, tree);
			// The code is checked against both arrays before indexing, so corrupt input raises
			// InvalidDataException.
			if (code < 0 || code >= DeflateTables.dk.Length || code >= DeflateTables.dl.Length)
			{
				throw new InvalidDataException("Invalid distance code in compressed stream.");
			}
			int baseDistance = DeflateTables.dk[code];
			int extraBits = DeflateTables.dl[code];
			if (extraBits > 0)
			{
				return baseDistance + input.ReadBits(extraBits);
			}
			return baseDistance;
		}

		private void ReadDynamicCodes(InputBuffer input, out CodeEntry[] literalCodes, out CodeEntry[] distanceCodes)
		{
			// The counts are stored as offsets: 257 to 288 literal lengths, 1 to 32 distance
			// lengths, and 4 to 19 code-length lengths.
			int literalCount = input.ReadBits(5) + 257;
			int distanceCount = input.ReadBits(5) + 1;
			int codeLengthCount = input.ReadBits(4) + 4;
			int[] order = DeflateTables.dh;
			int[] codeLengthLengths = new int[19];
			// Slots not reached by codeLengthCount stay 0.
			for (int i = 0; i < codeLengthCount; i++)
			{
				codeLengthLengths[order[i]] = input.ReadBits(3);
			}
			HuffmanNode codeLengthTree = DeflateTables.ds(DeflateTables.dp(codeLengthLengths));
			// The lengths are read as one run, so a repeat may cross the boundary. Example: with
			// 260 and 5 the run has 265 entries, and indexes 260 to 264 become the distance
			// lengths.
			int[] lengths = ReadCodeLengths(input, codeLengthTree, literalCount + distanceCount);
			literalCodes = new CodeEntry[literalCount];
			for (int i = 0; i < literalCount; i++)
			{
				literalCodes[i].az = lengths[i];
			}
			DeflateTables.dq(literalCodes);
			distanceCodes = new CodeEntry[distanceCount];
			for (int i = 0; i < distanceCount; i++)
			{
				distanceCodes[i].az = lengths[i + literalCount];
			}
			DeflateTables.dq(distanceCodes);
		}

		private static int[] ReadCodeLengths(InputBuffer input, HuffmanNode tree, int count)
		{
			int[] lengths = new int[count];
			for (int i = 0; i < count; i++)
			{
				int symbol = DecodeSymbol(input, tree);
				// 16 repeats the previous length 3 to 6 times. 17 and 18 skip 3 to 10 and 11 to
				// 138 entries, which stay 0 from initialisation.
				if (symbol < 16)
				{
					lengths[i] = symbol;
				}
				else if (symbol == 16)
				{
					int repeat = input.ReadBits(2) + 3;
					if (i == 0 || i + repeat > count)
					{
						throw new InvalidDataException("Invalid code length repeat in compressed stream.");
					}
					for (int j = 0; j < repeat; j++)
					{
						lengths[i + j] = lengths[i - 1];
					}
					// The loop's i++ supplies the final step, so adding repeat - 1 lands just past
					// the run; the zero runs below work the same way.
					i += repeat - 1;
				}
				else if (symbol == 17)
				{
					int zeros = input.ReadBits(3) + 3;
					i += zeros - 1;
				}
				else if (symbol == 18)
				{
					int zeros = input.ReadBits(7) + 11;
					i += zeros - 1;
				}
			}
			return lengths;
		}

		private InputBuffer input;

		private HuffmanTable table;

		private bool lastBlock;

		private int storedRemaining;

		private long blockStart;

		private long lastPosition;

		private bool finished;

		private int copyLength;

		private bool blockEnded;

		private OutputWindow window = new OutputWindow(32769);

		private int blockType = -1;

		private int copyDistance = -1;
	}

	private sealed class InputBuffer
	{
		internal InputBuffer(Stream stream)
		{
			this.stream = stream;
		}

		internal int ReadBits(int count)
		{
			this.Position += count;
			int needed = count - (this.bitCount - this.bitsUsed);
			while (needed > 0)
			{
				// ReadByte returns -1 at end of stream, and its checked conversion to uint throws
				// OverflowException.
				this.bitBuffer |= checked((uint)this.stream.ReadByte()) << this.bitCount;
				this.bitCount += 8;
				needed -= 8;
			}
			// Example: buffer 0b10110110, bitsUsed 0 and count 3 give 0b110 = 6, and bitsUsed
			// becomes 3.
			int value = (int)(this.bitBuffer >> this.bitsUsed) & ((1 << count) - 1);
			this.bitsUsed += count;
			if (this.bitCount == this.bitsUsed)
			{
				this.bitCount = (this.bitsUsed = 0);
				this.bitBuffer = 0u;
				return value;
			}
			// Shifting out consumed whole bytes keeps only unread bits plus fewer than 8 used
			// ones.
			if (this.bitsUsed >= 8)
			{
				this.bitBuffer >>= this.bitsUsed;
				this.bitCount -= this.bitsUsed;
				this.bitsUsed = 0;
			}
			return value;
		}

		/// <summary>
		/// Counts the dropped bits in Position, so the next read starts on a byte boundary.
		/// </summary>
		internal void AlignToByte()
		{
			if (this.bitCount != this.bitsUsed)
			{
				this.Position += (long)(this.bitCount - this.bitsUsed);
			}
			this.bitCount = (this.bitsUsed = 0);
			this.bitBuffer = 0u;
		}

		/// <summary>
		/// This is correct only while the bit buffer is empty. Position advances by 8 bits per byte
		/// actually returned.
		/// </summary>
		internal void FillBuffer(byte[] buffer, int offset, int count)
		{
			int read = this.stream.Read(buffer, offset, count);
			this.Position += (long)(read << 3);
		}

		private uint bitBuffer;

		private int bitsUsed;

		private int bitCount;

		private Stream stream;

		internal long Position;
	}

	/// <summary>
	/// A circular buffer of the last size bytes written; position is the next slot to write.
	/// </summary>
	private sealed class OutputWindow
	{
		internal OutputWindow(int size)
		{
			this.size = size;
			this.buffer = new byte[size];
		}

		internal void WriteByte(byte value)
		{
			this.buffer[this.position++] = value;
			if (this.position >= this.size)
			{
				this.position = 0;
			}
			this.totalWritten += 1L;
		}

		internal void WriteBytes(byte[] data, int offset, int count)
		{
			this.totalWritten += (long)count;
			// Only the final size bytes of an oversized write are kept, filling the buffer from
			// slot 0.
			if (count >= this.size)
			{
				Array.Copy(data, offset + count - this.size, this.buffer, 0, this.size);
				this.position = 0;
				return;
			}
			if (this.position + count <= this.size)
			{
				Array.Copy(data, offset, this.buffer, this.position, count);
				this.position += count;
				if (this.position == this.size)
				{
					this.position = 0;
				}
				return;
			}
			// Example: size 10, position 8, count 5 puts 2 bytes in slots 8 and 9 and 3 in slots 0
			// to 2, leaving position at 3.
			int firstPart = this.size - this.position;
			int secondPart = this.position + count - this.size;
			Array.Copy(data, offset, this.buffer, this.position, firstPart);
			Array.Copy(data, offset + firstPart, this.buffer, 0, secondPart);
			this.position = secondPart;
		}

		internal byte[] CopyBack(int distance, int length)
		{
			byte[] result = new byte[length];
			if (this.position >= distance)
			{
				Array.Copy(this.buffer, this.position - distance, result, 0, length);
				return result;
			}
			// Example: size 10, position 3, distance 5, length 4 gives wrapped 2, so slots 8 and 9
			// are copied, then slots 0 and 1.
			int wrapped = distance - this.position;
			if (wrapped < length)
			{
				Array.Copy(this.buffer, this.size - wrapped, result, 0, wrapped);
				Array.Copy(this.buffer, 0, result, wrapped, length - wrapped);
				return result;
			}
			Array.Copy(this.buffer, this.size - wrapped, result, 0, length);
			return result;
		}

		private byte[] buffer;

		private int position;

		internal int size;

		internal long totalWritten;
	}
}
