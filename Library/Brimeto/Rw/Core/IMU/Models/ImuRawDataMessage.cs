/*
 * Wraps a fixed 114-byte big-endian IMU record and decodes each field from its byte offset every
 * time it is read, so every read reflects the current buffer contents. Scaled quantities such as
 * angles, position, height, rates and temperature pass through the Lci100N FromRaw converters. The
 * few writable properties encode back through ToRaw into the same buffer. The status helpers
 * combine the mechanization and configuration bytes, ToString turns them into a one-line summary,
 * and GetDataTransferObject copies the decoded values into an ImuDataMessage.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.IMU.Models
{
	public struct ImuRawDataMessage : IImuDataMessage
	{
		/// <summary>
		/// Total record length in bytes; the last field, DataCrc, starts at offset 112 and ends
		/// exactly here.
		/// </summary>
		public const int Size = 114;
		private readonly byte[] rawData;
		/// <summary>
		/// A null argument gives an all-zero buffer, and a short array is copied into a zero-padded
		/// buffer of Size bytes, so reads past the received data return zeros instead of throwing.
		/// An array of Size bytes or more is kept by reference, not copied, so setters change the
		/// caller's array and any bytes past Size are ignored.
		/// </summary>
		public ImuRawDataMessage(byte[] rawMessage)
		{
			if(rawMessage==null)
			{
				rawData = new byte[Size];
			}
			else if(rawMessage.Length<Size)
			{
				rawData = new byte[Size];
				Array.Copy(rawMessage, rawData, rawMessage.Length);
			}
			else
			{
				rawData = rawMessage;
			}
		}
		public int TimestampMs => BigEndian.Int32(rawData, 0);
		public int OdometerRaw => BigEndian.Int32(rawData, 4);
		public int GaugeRaw
		{
			get => BigEndian.Int32(rawData, 8);
			set => BigEndian.WriteInt32(rawData, 8, value);
		}
		public int LastTriggerMs => BigEndian.Int32(rawData, 12);
		/// <summary>
		/// The two bytes are read in reverse order: byte 17 becomes the first character and byte 16
		/// the second.
		/// </summary>
		public string ImuHeader => new string(new char[]
		{
			(char)rawData[17],
			(char)rawData[16]
		});
		public int MessageCounter => BigEndian.Int32(rawData, 18);
		/// <summary>
		/// Roll and Pitch are stored with the opposite sign: a raw value that converts to 0.1 rad
		/// reads as -0.1. Each setter negates the value before converting it, so a written value
		/// reads back unchanged.
		/// </summary>
		public double Roll
		{
			get => -Lci100N.FromRaw.GyroAngleRad(BigEndian.Int32(rawData, 22));
			set => BigEndian.WriteInt32(rawData, 22, -Lci100N.ToRaw.GyroAngleRad(value));
		}
		public double Pitch
		{
			get => -Lci100N.FromRaw.GyroAngleRad(BigEndian.Int32(rawData, 26));
			set => BigEndian.WriteInt32(rawData, 26, -Lci100N.ToRaw.GyroAngleRad(value));
		}
		/// <summary>
		/// The buffer holds π minus the yaw: a raw angle of 0 reads as π, and setting π writes the
		/// raw encoding of 0.
		/// </summary>
		public double Yaw
		{
			get => Math.PI - Lci100N.FromRaw.GyroAngleRad(BigEndian.Int32(rawData, 30));
			set => BigEndian.WriteInt32(rawData, 30, Lci100N.ToRaw.GyroAngleRad(Math.PI-value));
		}
		public double Latitude => Lci100N.FromRaw.Wgs84AngleRad(BigEndian.Int64(rawData, 34));
		public double Longitude => Lci100N.FromRaw.Wgs84AngleRad(BigEndian.Int64(rawData, 42));
		public double Height => Lci100N.FromRaw.HeightMeter(BigEndian.Int32(rawData, 50));
		public IMUConfigurationStatus ConfigStatus => (IMUConfigurationStatus)rawData[54];
		public IMUMechanizationStatus MechanicalStatus => (IMUMechanizationStatus)rawData[55];
		public float ImuTemperatureCelsius => Lci100N.FromRaw.ImuTemperatureCelcius(BigEndian.Int16(rawData, 56));
		public double GyroX => Lci100N.FromRaw.GyroIncrementRad(BigEndian.Int32(rawData, 58));
		public double GyroY => Lci100N.FromRaw.GyroIncrementRad(BigEndian.Int32(rawData, 62));
		public double GyroZ => Lci100N.FromRaw.GyroIncrementRad(BigEndian.Int32(rawData, 66));
		public ImuSensorStatus GyroStatus => (ImuSensorStatus)BigEndian.Int32(rawData, 70);
		public double AccelerationX => Lci100N.FromRaw.AccelerationMeterPerSecond(BigEndian.Int32(rawData, 74));
		public double AccelerationY => Lci100N.FromRaw.AccelerationMeterPerSecond(BigEndian.Int32(rawData, 78));
		public double AccelerationZ => Lci100N.FromRaw.AccelerationMeterPerSecond(BigEndian.Int32(rawData, 82));
		public ImuSensorStatus AccelerometerStatus => (ImuSensorStatus)BigEndian.Int32(rawData, 86);
		public double GyroIntegralTime => Lci100N.FromRaw.IntegralTimeSeconds(BigEndian.Int16(rawData, 90));
		public double AccelerometerIntegralTime => Lci100N.FromRaw.IntegralTimeSeconds(BigEndian.Int16(rawData, 92));
		public float AlignmentTimeRemainingSeconds => Lci100N.FromRaw.AlignmentTimeRemaining(BigEndian.Int32(rawData, 94));
		public double EarthRateN
		{
			get => Lci100N.FromRaw.EarthRateRadPerSecond(BigEndian.Int32(rawData, 98));
			set => BigEndian.WriteInt32(rawData, 98, Lci100N.ToRaw.EarthRateRadPerSecond(value));
		}
		public double EarthRateE
		{
			get => Lci100N.FromRaw.EarthRateRadPerSecond(BigEndian.Int32(rawData, 102));
			set => BigEndian.WriteInt32(rawData, 102, Lci100N.ToRaw.EarthRateRadPerSecond(value));
		}
		public double EarthRateD
		{
			get => Lci100N.FromRaw.EarthRateRadPerSecond(BigEndian.Int32(rawData, 106));
			set => BigEndian.WriteInt32(rawData, 106, Lci100N.ToRaw.EarthRateRadPerSecond(value));
		}
		/// <summary>
		/// Setters change only their own bytes; both CRC fields keep whatever values the buffer
		/// already holds.
		/// </summary>
		public ushort InputCrc => BigEndian.UInt16(rawData, 110);
		public ushort DataCrc => BigEndian.UInt16(rawData, 112);
		public bool HasError() => MechanicalStatus.HasFlag(IMUMechanizationStatus.MechanicalNoGo) || ConfigStatus.HasFlag(IMUConfigurationStatus.ConfigMsgError);
		/// <summary>
		/// Returns true when none of the MechanicalNoGo bits are set; ToString calls HasError
		/// before this.
		/// </summary>
		public bool IsInitializing() => (MechanicalStatus & IMUMechanizationStatus.MechanicalNoGo) == 0;
		public bool HasWarning() => MechanicalStatus.HasFlag(IMUMechanizationStatus.MechanicalWarning) || ConfigStatus.HasFlag(IMUConfigurationStatus.EarthRateNotPlausible);
		/// <summary>
		/// Masks the mechanization byte down to its MechanicalNoGo bits and compares the result
		/// with DataValid.
		/// </summary>
		public bool IsValid() => (MechanicalStatus & IMUMechanizationStatus.MechanicalNoGo) == IMUMechanizationStatus.DataValid;
		/// <summary>
		/// Each property is decoded once here, so the returned object keeps its values even if the
		/// buffer changes later.
		/// </summary>
		public ImuDataMessage GetDataTransferObject() => new ImuDataMessage
		{
			TimestampMs = TimestampMs,
			OdometerRaw = OdometerRaw,
			GaugeRaw = GaugeRaw,
			LastTriggerMs = LastTriggerMs,
			ImuHeader = ImuHeader,
			MessageCounter = MessageCounter,
			Roll = Roll,
			Pitch = Pitch,
			Yaw = Yaw,
			Latitude = Latitude,
			Longitude = Longitude,
			Height = Height,
			ConfigStatus = ConfigStatus,
			MechanicalStatus = MechanicalStatus,
			ImuTemperatureCelsius = ImuTemperatureCelsius,
			GyroX = GyroX,
			GyroY = GyroY,
			GyroZ = GyroZ,
			GyroStatus = GyroStatus,
			AccelerationX = AccelerationX,
			AccelerationY = AccelerationY,
			AccelerationZ = AccelerationZ,
			AccelerometerStatus = AccelerometerStatus,
			GyroIntegralTime = GyroIntegralTime,
			AccelerometerIntegralTime = AccelerometerIntegralTime,
			AlignmentTimeRemainingSeconds = AlignmentTimeRemainingSeconds,
			EarthRateN = EarthRateN,
			EarthRateE = EarthRateE,
			EarthRateD = EarthRateD,
			InputCrc = InputCrc,
			DataCrc = DataCrc
		};
		/// <summary>
		/// Only the first matching state is reported, in the order error, initializing, warning;
		/// when none applies, no prefix is written.
		/// </summary>
		public override string ToString()
		{
			NumberFormatInfo invariantInfo = NumberFormatInfo.InvariantInfo;
			StringBuilder stringBuilder = new StringBuilder(256);
			bool flag = HasError();
			if (flag)
			{
				stringBuilder.Append("IMU has error ");
			}
			else
			{
				bool flag2 = IsInitializing();
				if (flag2)
				{
					stringBuilder.Append("IMU initializing ");
				}
				else if (HasWarning())
				{
					stringBuilder.Append("IMU has warning ");
				}
			}
			// Uses invariant N2 formatting: 1234500 ms prints as Time:1,234.50s.
			stringBuilder.AppendFormat(invariantInfo, "Time:{0:N2}s ", TimestampMs / 1000.0);
			stringBuilder.Append(MechanicalStatus);
			stringBuilder.Append('|');
			stringBuilder.Append(ConfigStatus);
			// A positive remaining alignment time selects the initialization text; zero or a
			// negative value selects the no-config text.
			if (AlignmentTimeRemainingSeconds > 0f)
			{
				stringBuilder.AppendFormat(invariantInfo, " Initialization time remaining: {0:N2}s, temp:{1:N2}C", AlignmentTimeRemainingSeconds, ImuTemperatureCelsius);
			}
			else
			{
				stringBuilder.AppendFormat(invariantInfo, " No config message received, temp:{0:N2}C", ImuTemperatureCelsius);
			}
			return stringBuilder.ToString();
		}
		/// <summary>
		/// Writes exactly Size bytes, even when the constructor was given a longer array.
		/// </summary>
		public void WriteTo(Stream destination)
		{
			destination.Write(rawData, 0, Size);
		}
		/// <summary>
		/// Copies exactly Size bytes into a new array, so the clone shares no storage with this
		/// message.
		/// </summary>
		public ImuRawDataMessage Clone()
		{
			byte[] destinationArray = new byte[Size];
			Array.Copy(rawData, destinationArray, Size);
			return new ImuRawDataMessage(destinationArray);
		}
		/// <summary>
		/// Returns the live buffer, so writes to it change this message and every struct copy that
		/// shares the same array.
		/// </summary>
		public byte[] GetBytesRef()
		{
			return rawData;
		}
	}
}
