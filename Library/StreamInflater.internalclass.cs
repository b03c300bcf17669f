/*
 * Decompresses a bit stream of Huffman-coded and stored blocks into bytes, in a pull style.
 * Inflater reads one block header, then drains that block through ReadBlockData into the caller's
 * buffer, and resets blockType to -1 so the next Read call fetches the next header. BitReader
 * supplies bits least-significant first. OutputWindow keeps the recent output so back-references
 * can be copied. A back-reference that does not fit in the caller's buffer is parked in
 * copyDistance and copyRemaining, and CopyPending resumes it on the next call.
 */
using System;
using System.IO;

internal sealed class StreamInflater
{
	public sealed class Inflater
	{
		private BitReader bitReader;

		private OutputWindow window = new OutputWindow(32769);

		/// <summary>
		/// A value of -1 means no block is open, so the next Read must parse a header before
		/// producing data.
		/// </summary>
		private int blockType = -1;

		private int copyDistance = -1;

		private HuffmanTables tables;

		private bool lastBlock;

		private int storedRemaining;

		private long blockStartBits;

		private long blockEndBits;

		private bool finished;

		/// <summary>
		/// Bytes of the current back-reference not yet emitted because the caller's buffer filled
		/// up; they are copied first on the next call.
		/// </summary>
		private int copyRemaining;

		private bool endOfBlock;

		public Inflater(Stream input)
		{
			bitReader = new BitReader(input);
		}

		public int Read(byte[] buffer, int offset, int count)
		{
			if (count == 0 || finished)
			{
				return 0;
			}
			int total = 0;
			while (total < count)
			{
				// ReadBlockHeader returns false only once the block flagged as last has been
				// drained, which marks the whole stream finished.
				while (blockType < 0 && !finished)
				{
					finished = !ReadBlockHeader();
				}
				if (finished)
				{
					break;
				}
				int read = ReadBlockData(buffer, offset + total, count - total);
				if (read > 0)
				{
					total += read;
				}
				else
				{
					// Zero bytes from an open block means it is exhausted, either because its
					// stored length ran out or because symbol 256 was decoded, so the header is
					// read again.
					blockType = -1;
				}
			}
			return total;
		}

		private bool ReadBlockHeader()
		{
			if (lastBlock)
			{
				return false;
			}
			blockStartBits = bitReader.totalBits;
			lastBlock = bitReader.ReadBits(1) > 0;
			blockType = bitReader.ReadBits(3);
			if (blockType == 3)
			{
				bitReader.AlignToByte();
				// The stored length is taken after byte alignment and combined with a fixed
				// constant before use.
				storedRemaining = bitReader.ReadBits(16) ^ 0xD284;
				tables = null;
				endOfBlock = true;
			}
			else if (blockType == 5)
			{
				storedRemaining = 0;
				tables = DeflateTables.ahl;
				endOfBlock = false;
			}
			else if (blockType == 6)
			{
				IndexPair[] literalCodes;
				IndexPair[] distanceCodes;
				ReadDynamicTables(bitReader, out literalCodes, out distanceCodes);
				storedRemaining = 0;
				tables = DeflateTables.ahv(literalCodes, distanceCodes);
				endOfBlock = false;
			}
			blockEndBits = bitReader.totalBits;
			return true;
		}

		/// <summary>
		/// Returns the number of bytes written at offset, which is at most count; 0 signals the end
		/// of the current block to Read.
		/// </summary>
		private int ReadBlockData(byte[] buffer, int offset, int count)
		{
			int start = offset;
			if (blockType == 3)
			{
				if (storedRemaining > 0)
				{
					int length = System.Math.Min(count, storedRemaining);
					bitReader.ReadBytes(buffer, offset, length);
					window.Write(buffer, offset, length);
					storedRemaining -= length;
					count -= length;
					offset += length;
				}
			}
			else if (!endOfBlock)
			{
				if (copyRemaining > 0)
				{
					CopyPending(buffer, ref offset, ref count);
				}
				while (count > 0)
				{
					int symbol = DecodeSymbol(bitReader, tables.aiw);
					endOfBlock = (symbol == 256);
					if (endOfBlock)
					{
						break;
					}
					if (symbol < 256)
					{
						buffer[offset++] = (byte)symbol;
						window.WriteByte((byte)symbol);
						count--;
					}
					else if (symbol <= 285)
					{
						int length = ReadLength(bitReader, symbol);
						int distance = ReadDistance(bitReader, tables.aix);
						// The distance must fall within the history that OutputWindow keeps,
						// because ReadHistory indexes its ring buffer by it.
						if (distance < 1 || distance > window.windowSize)
						{
							throw new InvalidDataException("Invalid back-reference distance.");
						}
						copyDistance = distance;
						copyRemaining = length;
						CopyPending(buffer, ref offset, ref count);
					}
				}
			}
			// Lengths 3 to 6 are handled through copyRemaining, so a copy can straddle two Read
			// calls.
			blockEndBits = bitReader.totalBits;
			return offset - start;
		}

		private void CopyPending(byte[] buffer, ref int offset, ref int count)
		{
			// The chunk from history is at most copyDistance bytes, so overlapping copies work by
			// repetition. For distance 3 and length 7, the 3-byte history is emitted twice and
			// then 1 byte of it, giving the period-3 pattern.
			int length = System.Math.Min(copyRemaining, count);
			byte[] history = window.ReadHistory(copyDistance, System.Math.Min(length, copyDistance));
			count -= length;
			copyRemaining -= length;
			while (length > history.Length)
			{
				Array.Copy(history, 0, buffer, offset, history.Length);
				offset += history.Length;
				length -= history.Length;
				window.Write(history, 0, history.Length);
			}
			Array.Copy(history, 0, buffer, offset, length);
			offset += length;
			window.Write(history, 0, length);
		}

		public bool Skip(int count)
		{
			byte[] buffer = new byte[1024];
			int read;
			while (count > 0 && (read = Read(buffer, 0, System.Math.Min(1024, count))) > 0)
			{
				count -= read;
			}
			return count <= 0;
		}

		public void DiscardAll()
		{
			byte[] buffer = new byte[1024];
			while (Read(buffer, 0, 1024) > 0)
			{
			}
		}

		/// <summary>
		/// Walks the tree one bit at a time, taking aiv on 1 and aiu on 0, until a node with ais
		/// set, then returns its ait.
		/// </summary>
		private static int DecodeSymbol(BitReader reader, HuffmanNode node)
		{
			while (node != null && !node.ais)
			{
				node = (reader.ReadBits(1) > 0) ? node.aiv : node.aiu;
			}
			return node.ait;
		}

		private static int ReadLength(BitReader reader, int symbol)
		{
			DeflateTables.ahy(symbol, out var baseLength, out var extraBits);
			if (extraBits > 0)
			{
				return baseLength + reader.ReadBits(extraBits);
			}
			return baseLength;
		}

		private static int ReadDistance(BitReader reader, HuffmanNode node)
		{
			int code = DecodeSymbol(reader, node);
			int baseDistance = DeflateTables.ahp[code];
			int extraBits = DeflateTables.ahq[code];
			if (extraBits > 0)
			{
				return baseDistance + reader.ReadBits(extraBits);
			}
			return baseDistance;
		}

		private void ReadDynamicTables(BitReader reader, out IndexPair[] literalCodes, out IndexPair[] distanceCodes)
		{
			// Header counts are biased, so 5 bits give 257 to 288 literal codes and 1 to 32
			// distance codes, and 4 bits give 4 to 19 code-length codes.
			int literalCount = reader.ReadBits(5) + 257;
			int distanceCount = reader.ReadBits(5) + 1;
			int codeLengthCount = reader.ReadBits(4) + 4;
			int[] order = DeflateTables.ahm;
			int[] codeLengthLengths = new int[19];
			for (int i = 0; i < codeLengthCount; i++)
			{
				// Code-length lengths arrive in the permuted order held by ahm; entries not sent
				// stay 0.
				codeLengthLengths[order[i]] = reader.ReadBits(3);
			}
			HuffmanNode codeLengthTree = DeflateTables.ahw(DeflateTables.aht(codeLengthLengths));
			// One run of lengths covers both alphabets: the first literalCount entries become
			// literal codes and the rest become distance codes.
			int[] lengths = ReadCodeLengths(reader, codeLengthTree, literalCount + distanceCount);
			literalCodes = new IndexPair[literalCount];
			for (int i = 0; i < literalCount; i++)
			{
				literalCodes[i].Second = lengths[i];
			}
			DeflateTables.ahu(literalCodes);
			distanceCodes = new IndexPair[distanceCount];
			for (int i = 0; i < distanceCount; i++)
			{
				distanceCodes[i].Second = lengths[i + literalCount];
			}
			DeflateTables.ahu(distanceCodes);
		}

		private static int[] ReadCodeLengths(BitReader reader, HuffmanNode node, int count)
		{
			int[] lengths = new int[count];
			for (int i = 0; i < count; i++)
			{
				int symbol = DecodeSymbol(reader, node);
				if (symbol < 16)
				{
					lengths[i] = symbol;
				}
				else if (symbol == 16)
				{
					// Symbol 16 repeats the previous length 3 to 6 times, so it is invalid at
					// position 0 or when it would overrun count.
					int repeat = reader.ReadBits(2) + 3;
					if (i == 0 || i + repeat > count)
					{
						throw new InvalidDataException("Invalid code length repeat.");
					}
					for (int j = 0; j < repeat; j++)
					{
						lengths[i + j] = lengths[i - 1];
					}
					i += repeat - 1;
				}
				else if (symbol == 17)
				{
					// Symbols 17 and 18 only advance i, leaving zeros from array initialisation: 3
					// to 10 zeros for 17 and 11 to 138 for 18.
					int zeros = reader.ReadBits(3) + 3;
					i += zeros - 1;
				}
				else if (symbol == 18)
				{
					int zeros = reader.ReadBits(7) + 11;
					i += zeros - 1;
				}
			}
			return lengths;
		}
	}

	private sealed class BitReader
	{
		private uint bitBuffer;

		private int bitPosition;

		private int bitCount;

		internal long totalBits;

		private Stream stream;

		internal BitReader(Stream input)
		{
			stream = input;
		}

		/// <summary>
		/// Bits come out LSB-first. Starting empty, ReadBits(3) loads one byte and returns its low
		/// 3 bits. A following ReadBits(7) loads a second byte above it and returns bits 3 to 9.
		/// Then bitPosition 10 is at least 8, so the buffer shifts right by 10, leaving bitCount 6.
		/// </summary>
		internal int ReadBits(int count)
		{
			totalBits += count;
			int needed = count - (bitCount - bitPosition);
			while (needed > 0)
			{
				// At end of stream, ReadByte returns -1, and the checked cast to uint throws
				// OverflowException.
				bitBuffer |= checked((uint)stream.ReadByte()) << bitCount;
				bitCount += 8;
				needed -= 8;
			}
			int result = (int)(bitBuffer >> bitPosition) & ((1 << count) - 1);
			bitPosition += count;
			if (bitCount == bitPosition)
			{
				bitCount = (bitPosition = 0);
				bitBuffer = 0u;
			}
			else if (bitPosition >= 8)
			{
				bitBuffer >>= bitPosition;
				bitCount -= bitPosition;
				bitPosition = 0;
			}
			return result;
		}

		internal void AlignToByte()
		{
			// Discarding the remaining bits of a partly used byte still counts them in totalBits.
			if (bitCount != bitPosition)
			{
				totalBits += bitCount - bitPosition;
			}
			bitCount = (bitPosition = 0);
			bitBuffer = 0u;
		}

		internal void ReadBytes(byte[] buffer, int offset, int count)
		{
			// Bypasses the bit buffer, so it is only consistent right after AlignToByte.
			int num = stream.Read(buffer, offset, count);
			totalBits += num * 8;
		}
	}

	private sealed class OutputWindow
	{
		private byte[] buffer;

		private int position;

		internal int windowSize;

		internal long totalWritten;

		internal OutputWindow(int size)
		{
			windowSize = size;
			buffer = new byte[size];
		}

		internal void WriteByte(byte value)
		{
			buffer[position++] = value;
			if (position >= windowSize)
			{
				position = 0;
			}
			totalWritten++;
		}

		/// <summary>
		/// When the write crosses the end it splits. With windowSize 10, position 8 and count 5, 2
		/// bytes go to slots 8 and 9 and 3 go to slots 0 to 2, leaving position 3.
		/// </summary>
		internal void Write(byte[] data, int offset, int count)
		{
			totalWritten += count;
			if (count >= windowSize)
			{
				Array.Copy(data, offset, buffer, 0, windowSize);
				position = 0;
				return;
			}
			if (position + count > windowSize)
			{
				int first = windowSize - position;
				int rest = position + count - windowSize;
				Array.Copy(data, offset, buffer, position, first);
				Array.Copy(data, offset + first, buffer, 0, rest);
				position = rest;
				return;
			}
			Array.Copy(data, offset, buffer, position, count);
			position += count;
			if (position == windowSize)
			{
				position = 0;
			}
		}

		/// <summary>
		/// position is the next write slot, so the byte distance back sits at position minus
		/// distance. When that is negative it wraps. With windowSize 10, position 2, distance 5 and
		/// count 4, 3 bytes come from slots 7 to 9 and 1 from slot 0.
		/// </summary>
		internal byte[] ReadHistory(int distance, int count)
		{
			byte[] result = new byte[count];
			if (position < distance)
			{
				int wrapped = distance - position;
				if (wrapped < count)
				{
					Array.Copy(buffer, windowSize - wrapped, result, 0, wrapped);
					Array.Copy(buffer, 0, result, wrapped, count - wrapped);
				}
				else
				{
					Array.Copy(buffer, windowSize - wrapped, result, 0, count);
				}
				return result;
			}
			Array.Copy(buffer, position - distance, result, 0, count);
			return result;
		}
	}

	/// <summary>
	/// Pulls 4096-byte chunks until Read returns 0, which happens only when the final block is
	/// drained.
	/// </summary>
	public static void Decompress(Stream input, Stream output)
	{
		byte[] buffer = new byte[4096];
		Inflater inflater = new Inflater(input);
		int read;
		while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
		{
			output.Write(buffer, 0, read);
		}
	}
}
