using System;
using System.Globalization;
using System.IO;

namespace Brimeto.Rw.Core.IMU.Models.Diagnostics
{
    /// <summary>
    /// Power supply/battery information
    /// </summary>
    public class PowerSupply
    {
        // Fields

        private Int32 _capacity;
        private Double _chargeFull;
        private Double _chargeFullDesign;
        private Double _chargeNow;
        private Double _currentNow;
        private Double _energyFull;
        private Double _energyFullDesign;
        private Double _energyNow;
        private String _health;
        private String _manufacturer;
        private String _modelName;
        private Boolean _isPresent;
        private String _serialNumber;
        private String _status;
        private String _technology;
        private Double _temperature;
        private Int32 _timeToEmptyAvg;
        private Int32 _timeToFullAvg;
        private String _type;
        private Double _voltageMaxDesign;
        private Double _voltageMinDesign;
        private Double _voltageNow;

        /// <summary>
        /// Left-over battery/power supply charge, in percent as a whole number, [0..100]
        /// </summary>
        public Int32 Capacity { get => _capacity; set => _capacity = value; }
        
        /// <summary>
        /// Last full charge of the battery, in joules
        /// </summary>
        public Double ChargeFull { get => _chargeFull; set => _chargeFull = value; }
        
        /// <summary>
        /// Maximum (as designed) charge, in joules
        /// </summary>
        public Double ChargeFullDesign { get => _chargeFullDesign; set => _chargeFullDesign = value; }

        /// <summary>
        /// Current charge, in joiules
        /// </summary>
        public Double ChargeNow { get => _chargeNow; set => _chargeNow = value; }

        /// <summary>
        /// Instant current, in amperes
        /// </summary>
        public Double CurrentNow { get => _currentNow; set => _currentNow = value; }

        /// <summary>
        /// Last full energy (current), in watts
        /// </summary>
        public Double EnergyFull { get => _energyFull; set => _energyFull = value; }

        /// <summary>
        /// Maximum (as designed) energy power), in watts
        /// </summary>
        public Double EnergyFullDesign { get => _energyFullDesign; set => _energyFullDesign = value; }

        /// <summary>
        /// Instant charged energy (power), in watts
        /// </summary>
        public Double EnergyNow { get => _energyNow; set => _energyNow = value; }

        /// <summary>
        /// Semantic analysis of the supply/battery health with respect to expected behaviours
        /// </summary>
        public String Health { get => _health; set => _health = value; }

        /// <summary>
        /// Manufacturer name
        /// </summary>
        public String Manufacturer { get => _manufacturer; set => _manufacturer = value; }

        /// <summary>
        /// Model name
        /// </summary>
        public String ModelName { get => _modelName; set => _modelName = value; }

        /// <summary>
        /// Indicator that this power source is present and in use
        /// </summary>
        public Boolean IsPresent { get => _isPresent; set => _isPresent = value; }

        /// <summary>
        /// Serial number
        /// </summary>
        public String SerialNumber { get => _serialNumber; set => _serialNumber = value; }

        /// <summary>
        /// Semantic power supply operation indicator
        /// </summary>
        public String Status { get => _status; set => _status = value; }

        /// <summary>
        /// Electrode/actuator chemical technology
        /// </summary>
        public String Technology { get => _technology; set => _technology = value; }

        /// <summary>
        /// Ambient device temperature, in degrees Celsius (aka centigrade)
        /// </summary>
        public Double Temperature { get => _temperature; set => _temperature = value; }

        /// <summary>
        /// Measured average time until empty (discharge), in seconds; zero if device state/system state prohibits this measurement
        /// </summary>
        public Int32 TimeToEmptyAvg { get => _timeToEmptyAvg; set => _timeToEmptyAvg = value; }

        /// <summary>
        /// Measured average time until full (charge), in seconds; zero if device state/system state prohibits this measurement
        /// </summary>
        public Int32 TimeToFullAvg { get => _timeToFullAvg; set => _timeToFullAvg = value; }

        /// <summary>
        /// Semantic description of the nature of the power supply/battery
        /// </summary>
        public String Type { get => _type; set => _type = value; }

        /// <summary>
        /// Maximum discharge voltage, in volts
        /// </summary>
        public Double VoltageMaxDesign { get => _voltageMaxDesign; set => _voltageMaxDesign = value; }

        /// <summary>
        /// Minimum required voltage, in volts
        /// </summary>
        public Double VoltageMinDesign { get => _voltageMinDesign; set => _voltageMinDesign = value; }

        /// <summary>
        /// Current supply voltage, in volts
        /// </summary>
        public Double VoltageNow { get => _voltageNow; set => _voltageNow = value; }

        /// <summary>
        /// Factory
        /// </summary>
        public static PowerSupply FromLinuxDirectory(String path)
        {
            // The path must be non-empty, or the constructor's last-character check throws.
            return new PowerSupply(path);
        }

        /// <summary>
        /// Factory
        /// </summary>
        public static Int32 CapacityFromLinuxDirectory(String path, Int32 fallbackValue = 100)
        {
            // A missing or unparsable file yields the fallback, 100 by default, so callers read
            // "full" when no battery is found.
            return getIntSafe(Path.Combine(path, "capacity"), fallbackValue);
        }

        /// <summary>
        /// CTOR for initiation purposes
        /// </summary>
        public static PowerSupply FakeSupply(Int32 capacity) => new PowerSupply(capacity);

        /// <summary>
        /// CTOR for JSON deserialization only
        /// </summary>
        [Obsolete("CTOR for JSON deserialization only")]
        public PowerSupply() { }

        private PowerSupply(Int32 capacity)
        {
            // Fake values are random in [0, 1) and change on every call; only capacity is
            // meaningful.
            var r = new Random();

            Capacity = capacity;
            ChargeFull = r.NextDouble();
            ChargeFullDesign = r.NextDouble();
            ChargeNow = r.NextDouble();
            CurrentNow = r.NextDouble();
            EnergyFull = r.NextDouble();
            EnergyFullDesign = r.NextDouble();
            EnergyNow = r.NextDouble();
            Health = "Good";
            Manufacturer = "Faked Power Inc.";
            ModelName = "Perpetuator-11000";
            IsPresent = true;
            SerialNumber = "2019-06-26-01234567890";
            Status = "Charging";
            Technology = "Capacitor";
            Temperature = 999;
            TimeToEmptyAvg = r.Next(0, 999);
            TimeToFullAvg = r.Next(0, 999);
            Type = "Supercapacitor";
            VoltageMaxDesign = r.NextDouble();
            VoltageMinDesign = r.NextDouble();
            VoltageNow = r.NextDouble();
        }

        private PowerSupply(String path)
        {
            // Ensures a trailing separator so file names can be appended by plain concatenation.
            if (path[path.Length - 1] != Path.DirectorySeparatorChar)
            {
                path = path + Path.DirectorySeparatorChar;
            }

            // -1 marks a capacity that could not be read, distinct from a genuine 0 %.
            Capacity = getIntSafe(path + "capacity", -1);
            // Sysfs reports micro-units; dividing by 1,000,000 converts, for example 3700000
            // becomes 3.7.
            ChargeFull = getIntSafe(path + "charge_full", 0) / 1_000_000.0;
            ChargeFullDesign = getIntSafe(path + "charge_full_design", 0) / 1_000_000.0;
            ChargeNow = getIntSafe(path + "charge_now", 0) / 1_000_000.0;
            CurrentNow = getIntSafe(path + "current_now", 0) / 1_000_000.0;
            EnergyFull = getIntSafe(path + "energy_full", 0) / 1_000_000.0;
            EnergyFullDesign = getIntSafe(path + "energy_full_design", 0) / 1_000_000.0;
            EnergyNow = getIntSafe(path + "energy_now", 0) / 1_000_000.0;
            Health = getStringSafe(path + "health");
            Manufacturer = getStringSafe(path + "manufacturer");
            ModelName = getStringSafe(path + "model_name");
            // A missing present file gives an empty string, which counts as present; only an
            // explicit "0" marks the supply absent.
            IsPresent = getStringSafe(path + "present").Trim() != "0";
            SerialNumber = getStringSafe(path + "serial_number");
            Status = getStringSafe(path + "status");
            Technology = getStringSafe(path + "technology");
            // Sysfs temperature is in tenths of a degree, so 253 becomes 25.3. The fallback of -10
            // reads as -1.0.
            Temperature = getIntSafe(path + "temp", -10) / 10.0;
            // Read as raw integers with no unit scaling.
            TimeToEmptyAvg = getIntSafe(path + "time_to_empty_avg", 0);
            TimeToFullAvg = getIntSafe(path + "time_to_full_avg", 0);
            Type = getStringSafe(path + "type");
            VoltageMaxDesign = getIntSafe(path + "voltage_max_design", 0) / 1_000_000.0;
            VoltageMinDesign = getIntSafe(path + "voltage_min_design", 0) / 1_000_000.0;
            VoltageNow = getIntSafe(path + "voltage_now", 0) / 1_000_000.0;
        }

        /// <summary>
        /// Serialize
        /// </summary>
        public override String ToString()
        {
            // Absent supplies report nothing else, whatever capacity was read.
            if (!IsPresent)
            {
                return "No power supply present";
            }
            return String.Format(
                NumberFormatInfo.InvariantInfo,
                "Battery power available: {0} %",
                Capacity);
        }

        // Helpers

        private static String getStringSafe(String filename)
        {
            // Any missing, unreadable or failing file maps to an empty string, never null and
            // never an exception, so callers can call Trim directly.
            if (!File.Exists(filename))
            {
                return String.Empty;
            }
            try
            {
                String result;
                using (var fileStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (var streamReader = new StreamReader(fileStream))
                    {
                        result = streamReader.ReadToEnd();
                    }
                }
                // Sysfs values end with a newline, so trimming is needed before parsing or
                // comparing.
                return result.Trim();
            }
            catch (Exception)
            {
                return String.Empty;
            }
        }

        private static Int32 getIntSafe(String filename, Int32 fallback)
        {
            // Values beyond Int32 range or with non-numeric text fail parsing and fall back, as
            // does an empty read.
            return Int32.TryParse(getStringSafe(filename), out Int32 value) ? value : fallback;
        }
    }
}
