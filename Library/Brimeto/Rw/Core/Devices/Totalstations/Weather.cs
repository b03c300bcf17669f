/*
 * Holds one immutable set of weather settings: an enabled flag, temperature, pressure, correction
 * mode and distance scale. Every value is fixed at construction, since the class exposes only
 * getters.
 */
namespace Brimeto.Rw.Core.Devices.Totalstations
{
    public class Weather
    {
        private readonly bool _isEnabled;
        /// <summary>
        /// These initializers only take effect through the private constructor, because the public
        /// constructor assigns every field.
        /// </summary>
        private readonly double _temperature = 20.0;
        private readonly double _pressure = 1013.25;
        private readonly AtmosphericCorrection _atmosphericCorrection = Devices.Totalstations.AtmosphericCorrection.None;
        private readonly double _distanceScale = 1.0;

        public bool IsEnabled { get { return _isEnabled; } }

        public double Temperature { get { return _temperature; } }

        public double Pressure { get { return _pressure; } }

        public AtmosphericCorrection AtmosphericCorrection { get { return _atmosphericCorrection; } }

        public double DistanceScale { get { return _distanceScale; } }

        /// <summary>
        /// Each access builds a new disabled instance carrying the defaults 20.0, 1013.25, None and
        /// 1.0.
        /// </summary>
        public static Weather Undefined { get { return new Weather(); } }

        private Weather()
        {
        }
        
        /// <summary>
        /// Forwards with a distance scale of 1.0, the same value Undefined carries.
        /// </summary>
        public Weather(bool IsEnabled, double Temperature, double Pressure, AtmosphericCorrection AtmosphericCorrection)
            : this(IsEnabled, Temperature, Pressure, AtmosphericCorrection, 1.0)
        {
        }

        public Weather(bool IsEnabled, double Temperature, double Pressure, AtmosphericCorrection AtmosphericCorrection, double DistanceScale)
        {
            _isEnabled = IsEnabled;
            _temperature = Temperature;
            _pressure = Pressure;
            _atmosphericCorrection = AtmosphericCorrection;
            _distanceScale = DistanceScale;
        }
    }
}
