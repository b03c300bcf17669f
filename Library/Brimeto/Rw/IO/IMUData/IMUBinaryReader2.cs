using System;
using System.Collections.Generic;
using System.IO;
using Brimeto.Rw.Core;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.Devices.Trolleys.Sensors;
using Brimeto.Rw.Core.IMU.BinaryHeaders;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.IMU.Models.Config;
using Brimeto.Rw.Core.IMU.Models.Measurements;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.IO.IMUData
{
    /// <summary>
    /// Reads an IMU recording: header parts, each a big-endian part id followed by its data
    /// (calibration data with its size before it), up to the begin-of-data id 161; then the
    /// fixed-size raw messages up to the end of the stream. The headers are read on construction;
    /// ReadRaw continues from where the last read stopped. Disposing closes the stream.
    /// </summary>
    public sealed class IMUBinaryReader2 : IDisposable
    {
        private readonly Stream stream;
        private readonly byte[] headerBytes;
        private readonly List<IMUTriggerSignal> triggerSignals = new List<IMUTriggerSignal>();
        private ImuRawDataMessage? previous;
        private byte[] peeked;
        private int? imuFrequency;

        public IMUBinaryReader2(Stream stream)
        {
            this.stream = stream ?? throw new ArgumentNullException(nameof(stream));
            using (var headers = new MemoryStream())
            {
                int partId;
                while ((partId = ReadInt32()) != (int)ImuBinaryHeaderPartId.BeginDataLitef146)
                {
                    headers.Write(BigEndianBytes(partId), 0, sizeof(int));
                    switch ((ImuBinaryHeaderPartId)partId)
                    {
                        case ImuBinaryHeaderPartId.ConfigMsg:
                            headers.Write(ReadBytes(ImuBinaryConfigMsgHeader.Size), 0, ImuBinaryConfigMsgHeader.Size);
                            break;
                        case ImuBinaryHeaderPartId.LevelingData:
                            var leveling = ReadBytes(ImuBinaryLevelingHeader.Size);
                            LevelingData = new ImuBinaryLevelingHeader(leveling).LevelingData;
                            headers.Write(leveling, 0, leveling.Length);
                            break;
                        case ImuBinaryHeaderPartId.FrequencyFilterConfiguration:
                            var filter = ReadBytes(ImuBinaryFrequencyFilterConfigurationHeader.Size);
                            FrequencyFilterSettings = new ImuBinaryFrequencyFilterConfigurationHeader(filter).Settings;
                            headers.Write(filter, 0, filter.Length);
                            break;
                        case ImuBinaryHeaderPartId.CalibrationHighPrecision:
                            var size = ReadInt32();
                            if (size < 0) throw new InvalidDataException("Invalid IMU header part size: " + size);
                            headers.Write(BigEndianBytes(size), 0, sizeof(int));
                            headers.Write(ReadBytes(size), 0, size);
                            break;
                        default:
                            throw new InvalidDataException("Unsupported IMU header part: " + partId);
                    }
                }
                headerBytes = headers.ToArray();
            }
        }

        /// <summary>Null when the recording has no leveling part.</summary>
        public LevelingData LevelingData { get; private set; }

        /// <summary>Null when the recording has no filter configuration part.</summary>
        public FrequencyFilterSettings FrequencyFilterSettings { get; private set; }

        /// <summary>
        /// The odometer of the recording in raw ticks: 2984.16 ticks per meter, the factor IMUTrack
        /// turns odometers into raw values with.
        /// </summary>
        public OdometerSensor OdometerSensor { get; } = new OdometerSensor(2984.16, 1);

        /// <summary>
        /// Messages per second, from the accelerometer integral time of the next unread message
        /// (kept for ReadRaw); 0 when no message follows.
        /// </summary>
        public int ImuFrequency
        {
            get
            {
                if (!imuFrequency.HasValue)
                {
                    var buffer = new byte[ImuRawDataMessage.Size];
                    if (peeked == null && TryRead(buffer))
                        peeked = buffer;
                    imuFrequency = peeked == null ? 0 : (int)Math.Round(1 / new ImuRawDataMessage(peeked).AccelerometerIntegralTime);
                }
                return imuFrequency.Value;
            }
        }

        /// <summary>
        /// Writes the header parts as read, without the begin-of-data id.
        /// </summary>
        public void CopyHeadersTo(Stream destination)
        {
            destination.Write(headerBytes, 0, headerBytes.Length);
        }

        /// <summary>
        /// The messages from the current position on; an incomplete message at the end is left
        /// unread. A change of the last trigger time between two messages is kept as a trigger
        /// signal.
        /// </summary>
        public IEnumerable<ImuRawDataMessage> ReadRaw()
        {
            var buffer = new byte[ImuRawDataMessage.Size];
            while (TakePeeked(buffer) || TryRead(buffer))
            {
                var message = new ImuRawDataMessage((byte[])buffer.Clone());
                if (previous.HasValue && previous.Value.LastTriggerMs != message.LastTriggerMs)
                    triggerSignals.Add(IMUTriggerSignal.InterpolateFrom(previous.Value, message));
                previous = message;
                yield return message;
            }
        }

        /// <summary>
        /// The trigger signals of the messages read so far.
        /// </summary>
        public IMUTriggerSignal[] GetTriggerSignals()
        {
            return triggerSignals.ToArray();
        }

        public void Dispose()
        {
            stream.Dispose();
        }

        private bool TakePeeked(byte[] buffer)
        {
            if (peeked == null)
                return false;
            Array.Copy(peeked, buffer, buffer.Length);
            peeked = null;
            return true;
        }

        private bool TryRead(byte[] buffer)
        {
            var read = 0;
            int n;
            while (read < buffer.Length && (n = stream.Read(buffer, read, buffer.Length - read)) > 0)
                read += n;
            return read == buffer.Length;
        }

        private byte[] ReadBytes(int count)
        {
            var buffer = new byte[count];
            stream.ReadFully(buffer, 0, count);
            return buffer;
        }

        private int ReadInt32()
        {
            return BigEndian.Int32(ReadBytes(sizeof(int)), 0);
        }

        private static byte[] BigEndianBytes(int value)
        {
            var bytes = new byte[sizeof(int)];
            BigEndian.WriteInt32(bytes, 0, value);
            return bytes;
        }
    }
}
