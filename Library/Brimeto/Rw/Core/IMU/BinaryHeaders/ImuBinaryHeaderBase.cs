using System;

namespace Brimeto.Rw.Core.IMU.BinaryHeaders
{
	/// <summary>
	/// Base class for binary comm between embedded SW and CUI
	/// </summary>
	public class ImuBinaryHeaderBase
	{
		private readonly int _size;
		private ImuBinaryHeaderPartId _partId;
		private bool _writesSize;

		/// <summary>storage for the header data</summary>
		protected readonly byte[] Buffer;

		/// <summary>
		/// PartId is assigned before validation, so exceptions occur after it is set but never
		/// leave a half-built object usable.
		/// </summary>
		protected ImuBinaryHeaderBase(int size, ImuBinaryHeaderPartId partId, byte[] bytes, bool writesSize)
		{
			_size = size;
			PartId = partId;
			if (size <= 0)
			{
				throw new InvalidOperationException("Size shall be positive, not "+size);
			}
			if (bytes == null)
			{
				throw new ArgumentNullException();
			}
			// Input must match the header size exactly; shorter or longer arrays are rejected
			// rather than truncated or padded.
			if (bytes.Length != _size)
			{
				throw new ArgumentException("Byte array has unexpected length, received " + bytes.Length);
			}
			// A private copy is kept, so later changes to the caller's array do not affect the
			// header.
			Buffer = new byte[size];
			Array.Copy(bytes, 0, Buffer, 0, size);
			WritesSize = writesSize;
		}

		/// <summary>
		/// Data PartId type, like ILM100
		/// </summary>
		public ImuBinaryHeaderPartId PartId { get { return _partId; } private set { _partId = value; } }
		/// <summary>
		/// flag to indicate id the size should be written or not before part data
		/// </summary>
		public bool WritesSize { get { return _writesSize; } private set { _writesSize = value; } }

		/// <summary>serialize data to be sent to embedded SW</summary>
		/// <returns>byte arrary to be sent</returns>
		public byte[] GetBytes()
		{
			// Output is 4-byte part id, then optional 4-byte size, then data; e.g. Size 480 gives
			// 488 bytes with size, 484 without.
			return WritesSize ? OffsetAndSizeValue() : DataOnly();
		}

		/// <summary>
		/// Sends the size
		/// </summary>
		private byte[] OffsetAndSizeValue()
		{
			var ret = new byte[2 * sizeof(int) + _size];
			Serialization.BigEndian.WriteInt32(ret, 0, (int) PartId);
			Serialization.BigEndian.WriteInt32(ret, 4, _size);

			Array.Copy(Buffer, 0, ret, 8, _size);
			return ret;
		}

		private byte[] DataOnly()
		{
			var ret = new byte[sizeof (int) + _size];
			Serialization.BigEndian.WriteInt32(ret, 0, (int) PartId);
			Array.Copy(Buffer, 0, ret, 4, _size);
			return ret;
		}
	}
}
