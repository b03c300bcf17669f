using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.IMU.BinaryHeaders
{
	/// <summary>
	/// Leveling data as binary coded header: odometer, first and last timestamp and data count as int32,
	/// then the 27 values (means, deltas, standard deviations) as doubles.
	/// </summary>
	public class ImuBinaryLevelingHeader : ImuBinaryHeaderBase
	{
		///<summary>Global const to indicate header size</summary>
		public const int Size = 4 * sizeof(int) + 27 * sizeof(double);

		private readonly LevelingData _levelingData;

		/// <summary>
		/// constructor for received dataset
		/// </summary>
		public ImuBinaryLevelingHeader(byte[] buf) : base(Size, ImuBinaryHeaderPartId.LevelingData, buf, false)
		{
			var values = new double[27];
			for (int i = 0; i < values.Length; i++)
			{
				values[i] = BigEndian.Double64(buf, 16 + i * sizeof(double));
			}
			_levelingData = new LevelingData(BigEndian.Int32(buf, 0), BigEndian.Int32(buf, 4), BigEndian.Int32(buf, 8), BigEndian.Int32(buf, 12), values);
		}

		/// <summary>
		/// Constructor for data to be sent
		/// </summary>
		public ImuBinaryLevelingHeader(LevelingData data) : base(Size, ImuBinaryHeaderPartId.LevelingData, new byte[Size], false)
		{
			_levelingData = data;
			BigEndian.WriteInt32(Buffer, 0, data.OdometerRaw);
			BigEndian.WriteInt32(Buffer, 4, data.FirstTimestampMs);
			BigEndian.WriteInt32(Buffer, 8, data.LastTimestampMs);
			BigEndian.WriteInt32(Buffer, 12, data.DataCount);
			double[] values =
			{
				data.AccelX, data.AccelY, data.AccelZ, data.Roll, data.Pitch, data.Yaw, data.GyroX, data.GyroY, data.GyroZ,
				data.DeltaAccelX, data.DeltaAccelY, data.DeltaAccelZ, data.DeltaRoll, data.DeltaPitch, data.DeltaYaw, data.DeltaGyroX, data.DeltaGyroY, data.DeltaGyroZ,
				data.StdAccelX, data.StdAccelY, data.StdAccelZ, data.StdRoll, data.StdPitch, data.StdYaw, data.StdGyroX, data.StdGyroY, data.StdGyroZ,
			};
			for (int i = 0; i < values.Length; i++)
			{
				BigEndian.WriteDouble64(Buffer, 16 + i * sizeof(double), values[i]);
			}
		}

		/// <summary>the leveling data</summary>
		public LevelingData LevelingData => _levelingData;
	}
}
