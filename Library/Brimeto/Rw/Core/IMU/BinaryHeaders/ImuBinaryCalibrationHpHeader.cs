using System;
using System.Linq;
using Brimeto.Rw.Core.IMU.Models.Config;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.IMU.BinaryHeaders
{
	/// <summary>
	/// IMU binary HP calibration header
	/// </summary>
	public class ImuBinaryCalibrationHpHeader : ImuBinaryHeaderBase
	{
		/// <summary>
		/// Stays null when the sending constructor receives null calibration; the buffer is then
		/// left all zero.
		/// </summary>
		private readonly CalibrationDataHp _calibration;

		/// <summary>Size of a calibration of one sensor</summary>
		public const int SizeOneSite = 232 // size of a Leveling
									 + sizeof(int); // size of status

		/// <summary>header size (for non interleaved streams i.e. in python)</summary>
		public const int Size = 2 * SizeOneSite + 8; // 2 * LevelingHeaderSide plus 8 byte timestamp

		/// <summary>Calibration data</summary>
		public CalibrationDataHp Calibration => _calibration;

		/// <summary>
		/// Constructor for sending
		/// </summary>
		/// <param name="calibration">calibration data to be send</param>
		public ImuBinaryCalibrationHpHeader(CalibrationDataHp calibration) : base(Size, ImuBinaryHeaderPartId.CalibrationHighPrecision,
			new byte[Size], true)
		{
			if (calibration == null)
			{
				return;
			}
			_calibration = calibration;

			WriteOneCalibration(calibration.Side1, 0);
			WriteOneCalibration(calibration.Side2, SizeOneSite);
			// The timestamp follows both sides: 2 * 236 = 472 bytes in, giving Size 480.
			BigEndian.WriteInt64(Buffer, 2 * SizeOneSite, calibration.TimeOfCreation.Ticks);
		}

		/// <summary>
		/// Constructor for receiving
		/// </summary>
		/// <param name="bytes">calibration data to be received. Should be of Size</param>
		public ImuBinaryCalibrationHpHeader(byte[] bytes) : base(Size, ImuBinaryHeaderPartId.CalibrationHighPrecision, bytes, true)
		{
			var side1 = FromOneCalibration(bytes, 0);
			var side2 = FromOneCalibration(bytes, SizeOneSite);

			// Ticks are read back without a DateTimeKind, so the kind of the sent DateTime is not
			// kept.
			var calcTime = new DateTime(BigEndian.Int64(bytes, 2 * SizeOneSite));
			_calibration = new CalibrationDataHp(side1, side2, calcTime);
		}

		#region helpers

		private void WriteOneCalibration(CalibrationDataOneSideHp calibration, int offset)
		{
			// A side without leveling keeps zeros, including its status field.
			if (calibration.Leveling == null)
			{
				return;
			}
			var buffer = new ImuBinaryLevelingHeader(calibration.Leveling);
			// Skips the first 4 bytes of the leveling bytes, the part id, and copies 232 data
			// bytes.
			Array.Copy(buffer.GetBytes(), 4, Buffer, offset, SizeOneSite - 1*sizeof(int));
			BigEndian.WriteInt32(Buffer, SizeOneSite - 1*sizeof(int) + offset, (int) calibration.Status);
		}

		private CalibrationDataOneSideHp FromOneCalibration(byte[] bytes, int offset)
		{
			// Takes the 232 leveling bytes of one side; the status int follows at offset + 232.
			var levelingBuffer = new ImuBinaryLevelingHeader(bytes.Skip(offset).Take(SizeOneSite - 1 * sizeof(int)).ToArray());
			var status = (CalibrationHpOneSideStatus) BigEndian.Int32(bytes, offset + SizeOneSite - 1 * sizeof(int));
			return new CalibrationDataOneSideHp(levelingBuffer.LevelingData, status);
		}

		#endregion
	}
}
