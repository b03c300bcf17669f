namespace Brimeto.Rw.Core.IMU.Models.Config
{
	/// <summary>
	/// Stores IMU hardware information from SD card
	/// </summary>
	public class ImuSdInformation
	{
		#region Attributes

		/// <summary>
		/// Fields carry raw strings as given; nothing here validates, trims or checks them for
		/// null.
		/// </summary>
		private string _manufacturerId; //Centrale-Nr
		private string _name;          //Sensor
		private string _date;          //Build Date
		private string _hardwareRevision; //Hard-Revision
		private string _firmwareRevision; //Firmware Revisison
		private string _serialNumber;     //CU-Ser-Nr

		#endregion

		#region Properties

		/// <summary>
		/// IMU Manufacturer ID
		/// (Needed by IMU Calibration tool)
		/// </summary>
		public string Manufacturerid { get { return _manufacturerId; } private set { _manufacturerId = value; } }
		/// <summary>
		/// IMU model name
		/// (Needed by IMU Calibration tool)
		/// </summary>
		public string ModelName { get { return _name; } private set { _name = value; } }
		/// <summary>
		/// Creation Date of SD Card
		/// (Needed by IMU Calibration tool)
		/// </summary>
		public string Date { get { return _date; } private set { _date = value; } }
		/// <summary>
		/// IMU Hardware Revision
		/// (Needed by IMU Calibration tool)
		/// </summary>
		public string HardwareRevision { get { return _hardwareRevision; } private set { _hardwareRevision = value; } }
		/// <summary>
		/// IMU firmware revision
		/// (Needed by IMU Calibration tool)
		/// </summary>
		public string FirmwareRevision { get { return _firmwareRevision; } private set { _firmwareRevision = value; } }
		/// <summary>
		/// IMU Serial Number
		/// </summary>
		public string SdSerialNumber { get { return _serialNumber; } private set { _serialNumber = value; } }

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor with parameters
		/// </summary>
		/// <param name="manufacturerId">IMU device manufacturer ID received from device SD / EEPROM</param>
		/// <param name="name">IMU device model name</param>
		/// <param name="date">SD card build date</param>
		/// <param name="hardwareRevision">IMU device hardware revision</param>
		/// <param name="firmwareRevision">IMU device firmware version</param>
		/// <param name="serialNumber">IMU device serial number received by EEPROM</param>
		public ImuSdInformation(string manufacturerId,
							 string name,
							 string date,
							 string hardwareRevision,
							 string firmwareRevision,
							 string serialNumber)
		{
			// All values come straight from the caller and are stored unchanged; only private
			// setters write them, so the object does not change after construction.
			Manufacturerid = manufacturerId;
			ModelName = name;
			Date = date;
			HardwareRevision = hardwareRevision;
			FirmwareRevision = firmwareRevision;
			SdSerialNumber = serialNumber;
		}

		#endregion
	}
}
