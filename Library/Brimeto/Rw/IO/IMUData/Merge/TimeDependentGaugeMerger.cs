/*
 * Rewrites an in-memory IMU recording with gauge values interpolated over time instead of
 * odometer. The source bytes are parsed twice: first to build the interpolation, where
 * TrolleyIMUTimeSynchronization maps each trolley timestamp onto the IMU clock using the sync
 * points, then to copy headers, write the trigger word and replace the gauge of each message. The
 * output has the same length as the input, and trigger signals are taken from the reader after all
 * messages have been read.
 */
using System;
using System.IO;

using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.Interpolation.Functions;
using Brimeto.Rw.Core.IMU.Models;
using IMU = Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.IO.IMUData.Merge
{
	public static class TimeDependentGaugeMerger
	{
		public static byte[] Merge(byte[] source, TrolleyGaugeOdometer[] values, TrolleyIMUSyncPoint[] syncPoints, out IMUTriggerSignal[] triggerSignals)
		{
			if (source == null || values == null || syncPoints == null)
				throw new ArgumentNullException();

			IInterpolation interpolation = BuildTimeSyncInterpolation(source, values, syncPoints);
			// A MemoryStream over a fixed array cannot grow, so writing past source.Length throws;
			// the position check below catches output that is shorter.
			var destination = new byte[source.Length];

			using (var sourceStream = new MemoryStream(source))
			using (var destinationStream = new MemoryStream(destination))
			using (var reader = new IMUBinaryReader2(sourceStream))
			{
				IMUBinaryReader2 sourceReader = reader;
				MemoryStream destinationWriter = destinationStream;

				// copy header
				sourceReader.CopyHeadersTo(destinationWriter);

				// copy trigger message
				byte[] data = new byte[sizeof(int)];
				BigEndian.WriteInt32(data, 0, 161);
				destinationWriter.Write(data, 0, 4);

				foreach (ImuRawDataMessage m in reader.ReadRaw())
				{
					ImuRawDataMessage m2 = m;
					int timestampMs = m2.TimestampMs;

					// calculate gauge value from time
					double[] vg = interpolation.Evaluate(timestampMs);
					// Gauge is looked up at the message's IMU timestamp and rounded with
					// Math.Round's default banker's rounding.
					m2.GaugeRaw = (int)Math.Round(vg[0]);

					// write to output
					m2.WriteTo(destinationWriter);
				}

				if (destinationWriter.Position != source.Length)
				{
					throw new InvalidProgramException($"copied a different amount of data {destinationWriter.Position} instead of {source.Length}");
				}

				// Read after the loop, once the reader has passed over every message.
				triggerSignals = reader.GetTriggerSignals();
				return destination;
			}
		}

		internal static IInterpolation BuildTimeSyncInterpolation(byte[] source, TrolleyGaugeOdometer[] values, TrolleyIMUSyncPoint[] syncPoints)
		{
			using (var stream = new MemoryStream(source))
			using (var sourceReader = new IMUBinaryReader2(stream))
			{
				int size = values.Length;
				// At least two gauge samples are required to form a line.
				if (size < 2)
					throw new ArgumentException(nameof(values));

				var syncer = new TrolleyIMUTimeSynchronization(values, sourceReader, syncPoints);

				double[] t = new double[size];
				double[] v = new double[size];
				for (int i = 0; i < size; i++)
				{
					// Each trolley timestamp is converted to IMU time so that the interpolation's
					// x axis matches the message timestamps used in Merge.
					t[i] = syncer.TrolleyToIMUTime(values[i].TimeStampMs);
					v[i] = values[i].GaugeRaw;
				}

				return new LinearInterpolation(t, v);
			}
		}
	}
}
