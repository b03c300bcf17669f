/*
 * Rewrites a binary IMU recording into a destination stream, replacing each message's gauge with a
 * value interpolated over odometer from trolley gauge samples. The constructor copies the headers
 * at once, so MergeDataIntoDestination is expected to follow and append a trigger word and then
 * every message. Trolley samples are shifted by the start odometer, sorted, grouped by equal
 * odometer with averaged gauge, and padded at both ends by the safety margin before a linear
 * interpolation is built. Each IMU odometer is made relative to the first message's odometer and
 * looked up; a value outside the padded range aborts the merge with an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.Serialization;
using IMU = Brimeto.Rw.Core.IMU.Models.Measurements;

namespace Brimeto.Rw.IO.IMUData.Merge
{
	public sealed class ImuBinaryGaugeMerge : IDisposable
	{
		/// <summary>
		/// Raw odometer distance subtracted from the first grouped point and added to the last, so
		/// IMU positions slightly beyond the trolley's sampled range still fall inside MinX to
		/// MaxX; it is also printed in the out-of-range message.
		/// </summary>
		public const double OdometerSafteyMargin = 149.20775;
		private readonly IMUBinaryReader2 sourceReader;
		private readonly Stream destinationStream;

		/// <summary>
		/// The destination already holds the copied headers when this returns; Dispose later
		/// disposes both the reader and the stream given here.
		/// </summary>
		public ImuBinaryGaugeMerge(IMUBinaryReader2 source, Stream destination)
		{
			if (source == null || destination == null)
				throw new ArgumentNullException();

			if (!destination.CanWrite)
				throw new ArgumentException(nameof(destination));

			sourceReader = source;
			destinationStream = destination;

			source.CopyHeadersTo(destination);
		}

		/// <summary>
		/// Trolley odometers are offset by startOdometerTrolley and IMU odometers by the first
		/// message's odometer, so both sides count from zero at their own start before being
		/// compared.
		/// </summary>
		public void MergeDataIntoDestination(int startOdometerTrolley, IEnumerable<TrolleyGaugeOdometer> values)
		{
			IInterpolation interpolation = BuildGaugeInterpolation(startOdometerTrolley, values);

			// the first message defines the odometer offset
			ImuRawDataMessage first = sourceReader.ReadRaw().First();
			int odometerOffset = first.OdometerRaw;

			// write trigger message
			byte[] data = new byte[sizeof(int)];
			// Four-byte big-endian word written between the headers and the messages, the same one
			// TimeDependentGaugeMerger writes.
			BigEndian.WriteInt32(data, 0, 161);
			destinationStream.Write(data, 0, 4);

			// The first message was taken out by First(), so it is written here explicitly; its
			// relative odometer is always 0.
			InterpolateAndWriteMessage(first, odometerOffset, interpolation);

			foreach (ImuRawDataMessage m in sourceReader.ReadRaw())
			{
				InterpolateAndWriteMessage(m, odometerOffset, interpolation);
			}
		}

		internal void InterpolateAndWriteMessage(ImuRawDataMessage m, int odometerOffset, IInterpolation interpolation)
		{
			// Example: offset 5000 and message odometer 5120 give 120, which must lie within the
			// padded interpolation range.
			int trolleyOdometerRaw = m.OdometerRaw - odometerOffset;
			if (trolleyOdometerRaw < interpolation.MinX || trolleyOdometerRaw > interpolation.MaxX)
				throw new ArgumentOutOfRangeException(
					string.Format(NumberFormatInfo.InvariantInfo,
						"odometer value {0} is out of range {1} - {2}, with cutoff {3}",
						trolleyOdometerRaw, interpolation.MinX, interpolation.MaxX, OdometerSafteyMargin));

			double expectedGauge = interpolation.Evaluate(trolleyOdometerRaw)[0];
			// The interpolation holds one value per point, so only index 0 is read; Math.Round
			// uses banker's rounding by default, so 12.5 becomes 12.
			m.GaugeRaw = (int)Math.Round(expectedGauge);
			m.WriteTo(destinationStream);
		}

		internal static IInterpolation BuildGaugeInterpolation(int startOdometerTrolley, IEnumerable<TrolleyGaugeOdometer> values)
		{
			// make odometer values relative to the start odometer
			values = OffsetOdometerValues(values, startOdometerTrolley);

			// average gauge at same odometer (happens on start/stop)
			// get first and last, extend caused range by 
			double[][] valuesAccumulated = GroupOdometerGauges(values).ToArray();
			int size = valuesAccumulated.Length;
			if (size == 0)
				throw new ArgumentException("no usable data found");

			// there needs to be there is more than one 
			// if there is one additional data will be added to make it work
			if (size == 1)
			{
				// add extra data as workaround to make interpolation work
				double[] x = valuesAccumulated[0];
				// Two copies of the single point are made; the margin step then moves them apart,
				// e.g. [10, 6] becomes [-139.20775, 6] and [159.20775, 6], giving a constant
				// gauge.
				valuesAccumulated = new double[][] { new[] { x[0], x[1] }, new[] { x[0], x[1] } };
				size = valuesAccumulated.Length;
			}

			double[] first = valuesAccumulated[0];
			double[] last = valuesAccumulated[size - 1];

			// Edits the grouped arrays in place; with the example above, 10 becomes -139.20775 and
			// 20 becomes 169.20775.
			first[0] -= OdometerSafteyMargin;
			last[0] += OdometerSafteyMargin;

			// convert to an format usable for interpolation
			double[] timestampMs = new double[size];
			double[,] gaugeValue = new double[size, 1];
			for (int i = 0; i < size; i++)
			{
				double[] r = valuesAccumulated[i];
				// Despite the array's name, the x values stored are relative odometer positions,
				// not times.
				timestampMs[i] = r[0];
				gaugeValue[i, 0] = r[1];
			}

			return new LinearInterpolation(timestampMs, gaugeValue);
		}

		/// <summary>
		/// Lazy: the offset is applied only as the sequence is enumerated, and the timestamp is
		/// carried over unchanged.
		/// </summary>
		internal static IEnumerable<TrolleyGaugeOdometer> OffsetOdometerValues(IEnumerable<TrolleyGaugeOdometer> values, int offset)
		{
			foreach (TrolleyGaugeOdometer value in values)
			{
				yield return new TrolleyGaugeOdometer(value.OdometerRaw - offset, value.GaugeRaw, value.TimeStampMs);
			}
		}

		internal static IEnumerable<double[]> GroupOdometerGauges(IEnumerable<TrolleyGaugeOdometer> values)
		{
			List<TrolleyGaugeOdometer> list = new List<TrolleyGaugeOdometer>();
			// Placeholder only; it is overwritten by the first value before any comparison.
			int odometer = int.MinValue;

			// Sorting by odometer makes equal odometers adjacent, so one pass groups them.
			foreach (TrolleyGaugeOdometer value in values.OrderBy(x => x.OdometerRaw))
			{
				if (list.Count == 0)
				{
					// add first
					list.Add(value);
					odometer = value.OdometerRaw;
					continue;
				}

				if (value.OdometerRaw == odometer)
				{
					// add multiple points at the same odometer 
					list.Add(value);
					continue;
				}

				// A new odometer closes the current group; the list is cleared and reused for the
				// next one.
				yield return ComputeGroupPoint(odometer, list);
				list.Clear();
				odometer = value.OdometerRaw;
				list.Add(value);
			}

			if (list.Count > 0)
				yield return ComputeGroupPoint(odometer, list);
		}

		internal static double[] ComputeGroupPoint(int x, List<TrolleyGaugeOdometer> y)
		{
			switch (y.Count)
			{
				case 0:
					// Not reached from GroupOdometerGauges, which only passes non-empty lists.
					throw new InvalidDataException("unexpected");

				case 1:
					TrolleyGaugeOdometer orig = y[0];
					return new double[] { x, orig.GaugeRaw };

				default:
					double gauge = y.Average(v => v.GaugeRaw);
					return new double[] { x, gauge };
			}
		}

		public void Dispose()
		{
			sourceReader.Dispose();
			destinationStream.Dispose();
		}
	}
}
