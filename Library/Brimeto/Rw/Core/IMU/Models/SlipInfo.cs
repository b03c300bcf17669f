/*
 * Holds an immutable snapshot of one slip-detection result: its status, timestamp, region index,
 * estimated slip, and the odometer and accelerometer velocities. ToString renders it as a readable
 * summary.
 */
using System.Globalization;
using Brimeto.Rw.Core.IMU.SlipDetection;

namespace Brimeto.Rw.Core.IMU.Models
{
	public sealed class SlipInfo
	{
		/// <summary>
		/// Shared instance with Unknown status and every number set to zero, usable wherever no
		/// result exists.
		/// </summary>
		public static readonly SlipInfo Unknown = new SlipInfo(SlipDetectionStatus.Unknown, 0, 0, 0.0, 0.0, 0.0);
		private readonly SlipDetectionStatus status;
		private readonly int timestampMs;
		private readonly int regionIndex;
		private readonly double estimatedSlip;
		private readonly double velocityOdometer;
		private readonly double velocityAccelerometer;
		public SlipInfo(SlipDetectionStatus status, int timestampMs, int regionIndex, double estimatedSlip, double velocityOdometer, double velocityAccelerometer)
		{
			this.status = status;
			this.timestampMs = timestampMs;
			this.regionIndex = regionIndex;
			this.estimatedSlip = estimatedSlip;
			this.velocityOdometer = velocityOdometer;
			this.velocityAccelerometer = velocityAccelerometer;
		}
		public SlipDetectionStatus Status => status;
		public int TimestampMs => timestampMs;
		public int RegionIndex => regionIndex;
		public double EstimatedSlip => estimatedSlip;
		public double VelocityOdometer => velocityOdometer;
		public double VelocityAccelerometer => velocityAccelerometer;
		/// <summary>
		/// Unknown and AllFine print fixed text with no numbers. Warning and SlipDetected multiply
		/// the slip by 1000 for the mm label and convert milliseconds to seconds: a slip of 0.0025
		/// at 61500 ms in region 3 gives Slip:2.50mm Time:61.500s Region:3.
		/// </summary>
		public override string ToString()
		{
			switch (status)
			{
			case SlipDetectionStatus.Unknown:
				return "No valid slip information";
			case SlipDetectionStatus.AllFine:
				return "Slip status: OK";
			case SlipDetectionStatus.Warning:
				return string.Format(NumberFormatInfo.InvariantInfo, "Slip status: Warning (Slip:{0:N2}mm Time:{1:N3}s Region:{2})", estimatedSlip * 1000.0, timestampMs / 1000.0, regionIndex);
			case SlipDetectionStatus.SlipDetected:
				return string.Format(NumberFormatInfo.InvariantInfo, "Slip status: !ALERT! (Slip:{0:N2}mm Time:{1:N3}s Region:{2})", estimatedSlip * 1000.0, timestampMs / 1000.0, regionIndex);
			// Any other status value prints its enum name, or its number if it has no name, with
			// the same scaled slip and time.
			default:
				return string.Format(NumberFormatInfo.InvariantInfo, "Slip status: {0} (Slip:{1:N2}m Time:{2:N3}s Region:{3})", new object[]
				{
					status,
					estimatedSlip * 1000.0,
					timestampMs / 1000.0,
					regionIndex
				});
			}
		}
	}
}
