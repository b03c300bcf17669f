/*
 * Immutable trolley sample of raw odometer, raw gauge and trolley timestamp.
 */
using System;
namespace Brimeto.Rw.IO.IMUData.Merge
{
	public readonly struct TrolleyGaugeOdometer : IComparable<TrolleyGaugeOdometer>
	{
		public readonly int OdometerRaw;
		public readonly int GaugeRaw;
		public readonly int TimeStampMs;

		public TrolleyGaugeOdometer(int odometerRaw, int gaugeRaw, int timeMs)
		{
			OdometerRaw = odometerRaw;
			GaugeRaw = gaugeRaw;
			TimeStampMs = timeMs;
		}

		/// <summary>
		/// The timestamp is not printed.
		/// </summary>
		public override string ToString()
		{
			return $"(distance {OdometerRaw}, gauge {GaugeRaw})";
		}

		public int CompareTo(TrolleyGaugeOdometer other)
		{
			// Ordering uses the odometer only, so samples at equal odometer compare equal.
			return OdometerRaw.CompareTo(other.OdometerRaw);
		}
	}
}
