using System;
using System.Linq;

namespace Brimeto.Rw.Core.IMU.Models.Config
{
	/// <summary>
	/// Stores IMU system information, like device number, serial numbers, versions, release date
	/// </summary>
	/// <remarks>
	/// Should be immutable, but currently not because DeSerializer replaces the object without using the constructors.
	/// It'd cause performance impact to make "empty" constructor private and add a specialized one just for the DeSerializer.
	/// </remarks>
	public class ImuSystemInformation
	{
		/// <summary>
		/// Constructor with constant EEPROM data.
		/// </summary>
		/// <param name="systemSerialNumber">System Serial Number (up to 31 ASCII characters, no unicode allowed)</param>
		/// <param name="imuVendor">IMU Manufacturer (up to 31 ASCII characters, no unicode allowed)</param>
		/// <param name="imuModel">IMU Model (up to 31 ASCII characters, no unicode allowed)</param>
		/// <param name="imuSerialNumber">IMU Serial Number (up to 31 ASCII characters, no unicode allowed)</param>
		/// <param name="boardVersion">Board Version</param>
		public static ImuSystemInformation EepromData(string systemSerialNumber, string imuVendor, string imuModel,
													  string imuSerialNumber, Version boardVersion)
		{
			// Each string is validated separately, so the first bad argument raises the exception
			// before any object is created.
			CheckStringValid(systemSerialNumber);
			CheckStringValid(imuVendor);
			CheckStringValid(imuModel);
			CheckStringValid(imuSerialNumber);
			if (boardVersion == null)
			{
				throw new ArgumentNullException(nameof(boardVersion));
			}

			// This factory sets only the EEPROM fields; board serial, build date and embedded and
			// firmware versions keep their defaults (null or default DateTimeOffset).
			return new ImuSystemInformation(systemSerialNumber, imuVendor, imuModel, imuSerialNumber, boardVersion);
		}

		private static void CheckStringValid(string s)
		{
			// Whitespace-only input is rejected too, but a valid string is stored with its
			// surrounding spaces intact.
			if (s == null || s.Trim().Length == 0)
			{
				throw new ArgumentException("S / N string shall be a non empty string");
			}
			// Characters above 127 are rejected, so only 7-bit ASCII passes, e.g. "AB-12" passes
			// and "é" fails.
			if (s.Any(c => c > 127))
			{
				throw new ArgumentException(@"S/N shall not contain unicode characters. Received: " + s);
			}
			// The limit allows a length of exactly 32, e.g. 32 characters pass and 33 fail.
			if (s.Length > 32)
			{
				throw new ArgumentException("S / N string shall not be more than 32 characters. Received: " + s);
			}
		}

		/// <summary>
		/// Constructor for deserialization
		/// </summary>
		[Obsolete("ctor for deserializer only")]
		public ImuSystemInformation()
		{
		}

		/// <summary>
		/// No validation runs here; the public constructor with all data chains to this one and so
		/// also accepts null or non-ASCII strings.
		/// </summary>
		private ImuSystemInformation(string systemSerialNumber, string imuVendor, string imuModel, string imuSerialNumber,
									 Version boardVersion)
		{
			SystemSerialNumber = systemSerialNumber;
			ImuVendor = imuVendor;
			ImuModel = imuModel;
			ImuSerialNumber = imuSerialNumber;
			BoardVersion = boardVersion;
		}


		/// <summary>Constructor with all data</summary>
		/// <param name="systemSerialNumber">System Serial Number (up to 31 ASCII characters, no unicode allowed)</param>
		/// <param name="imuVendor">IMU Manufacturer (up to 31 ASCII characters, no unicode allowed)</param>
		/// <param name="imuModel">IMU Model (up to 31 ASCII characters, no unicode allowed)</param>
		/// <param name="imuSerialNumber">IMU Serial Number (up to 31 ASCII characters, no unicode allowed)</param>
		/// <param name="boardSerialNumber">Board Serial Number</param>
		/// <param name="boardVersion">Board Version</param>
		/// <param name="linuxBuildDate">Operating System Build Date</param>
		/// <param name="embeddedVersion">Operating System Version</param>
		/// <param name="firmwareVersion">Firmware Version</param>
		public ImuSystemInformation(string systemSerialNumber, string imuVendor, string imuModel, string imuSerialNumber,
									string boardSerialNumber, Version boardVersion, DateTimeOffset linuxBuildDate, Version embeddedVersion,
									Version firmwareVersion) : this(systemSerialNumber, imuVendor, imuModel, imuSerialNumber, boardVersion)
		{
			BoardSerialNumber = boardSerialNumber;
			LinuxBuildDate = linuxBuildDate;
			EmbeddedVersion = embeddedVersion;
			FirmwareVersion = firmwareVersion;
		}

		/// <summary>
		/// System Serial Number
		/// </summary>
		public string SystemSerialNumber { get; set; }

		/// <summary>
		/// IMU Manufacturer Name
		/// </summary>
		public string ImuVendor { get; set; }

		/// <summary>
		/// IMU Model Name
		/// </summary>
		public string ImuModel { get; set; }

		/// <summary>
		/// IMU Serial Number
		/// </summary>
		public string ImuSerialNumber { get; set; }

		/// <summary>
		/// Board Serial Number
		/// </summary>
		public string BoardSerialNumber { get; set; }

		/// <summary>
		/// Board Version
		/// </summary>
		public Version BoardVersion { get; set; }

		/// <summary>
		/// Operating System Build Date
		/// </summary>
		public DateTimeOffset LinuxBuildDate { get; set; }

		/// <summary>
		/// Operating System Version
		/// </summary>
		public Version EmbeddedVersion { get; set; }

		/// <summary>
		/// Firmware Version
		/// </summary>
		public Version FirmwareVersion { get; set; }

		/// <summary>
		/// Flags whether object has sufficient info to be saved into EEPROM.
		/// </summary>
		public bool HasEepromData()
		{
			// Unlike the EepromData checks, this test does not trim, so whitespace-only strings
			// count as present.
			return !string.IsNullOrEmpty(SystemSerialNumber) &&
				!string.IsNullOrEmpty(ImuVendor) &&
				!string.IsNullOrEmpty(ImuModel) &&
				!string.IsNullOrEmpty(ImuSerialNumber) &&
				BoardVersion != null;
		}

		/// <summary>
		/// Textual representation
		/// </summary>
		public override string ToString()
		{
			// Null parts are rendered as empty text, e.g. ".(snIMU=, ...)".
			return $"{ImuVendor}.{ImuModel} (snIMU={ImuSerialNumber}, snSystem={SystemSerialNumber}, boardVersion={BoardVersion})";
		}
	}
}
