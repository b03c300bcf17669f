using Brimeto.Rw.Core.IMU.Models.Config;
using Brimeto.Rw.Core.Serialization;

namespace Brimeto.Rw.Core.IMU.BinaryHeaders
{
	/// <summary>
	/// Frequency filter settings represented as binary coded header
	/// </summary>
	public class ImuBinaryFrequencyFilterConfigurationHeader : ImuBinaryHeaderBase
	{
		///<summary>Global const to indicate header size</summary>
		public const int Size = sizeof(byte)	// filter type
			+ sizeof(double) // frequency
			+ sizeof(double); // Quality

		private readonly FrequencyFilterSettings _settings;

		/// <summary>
		/// constructor for received dataset
		/// </summary>
		public ImuBinaryFrequencyFilterConfigurationHeader(byte[] buf) : base(Size, ImuBinaryHeaderPartId.FrequencyFilterConfiguration, buf, false)
		{
			// Size is 1 + 8 + 8 = 17 bytes; type byte at 0, frequency at 1, quality at 9.
			var type = (FrequencyFilterSettings.FilterType) buf[0];
			var frequency = BigEndian.Double64(buf, 1);
			var quality = BigEndian.Double64(buf, 9);

			// Any byte value is cast to the enum without checking that it is defined.
			_settings = new FrequencyFilterSettings(type, frequency, quality);
		}

		/// <summary>
		/// Constructor for data to be sent
		/// </summary>
		/// <param name="settings">new settings to be send. If null, setting to None type.</param>
		public ImuBinaryFrequencyFilterConfigurationHeader(FrequencyFilterSettings settings) : base(Size, ImuBinaryHeaderPartId.FrequencyFilterConfiguration, new byte[Size], false)
		{
			// Non-null settings are written and kept as given; the object is not copied.
			if (settings != null)
			{
				Buffer[0] = (byte) settings.Type;
				BigEndian.WriteDouble64(Buffer, 1, settings.FilterFrequency);
				BigEndian.WriteDouble64(Buffer, 9, settings.Quality);
				_settings = settings;
				return;
			}
			// No settings to be set. Sending "autoconfigure" command
			var none = FrequencyFilterSettings.None;
			Buffer[0] = (byte) none.Type;
			BigEndian.WriteDouble64(Buffer, 1, none.FilterFrequency);
			BigEndian.WriteDouble64(Buffer, 9, none.Quality);
			_settings = none;
		}

		/// <summary>the config</summary>
		public FrequencyFilterSettings Settings => _settings;

		/// <summary>default (human readable) override</summary>
		public override string ToString()
		{
			// Settings is never null after either constructor, provided
			// FrequencyFilterSettings.None is not null.
			return Settings.ToString();
		}
	}
}
