/*
 * Holds atmospheric correction settings behind abstract properties and funnels its Init overloads
 * into one abstract Init that subclasses implement. The shorter overloads fill in defaults, each
 * calling the next longer one. GetPpmSdFactor turns the stored ppm into a multiplicative scale,
 * and Curvature is derived from the refraction type alone.
 */
using System;


namespace AlneLor.Data.Cylenix
{
    public abstract class Weather
    {
        #region Abstract members

        public abstract void Init(double pressure, double temperature, RefractionType refractType, double sdScale, double refractionCoefficient, double ppm, bool active, bool applyRefractionCorrection, bool applyEarthCurvatureCorrection, bool applyPPMToRawDistances);
        public abstract bool Active { get; set; }
        public abstract bool ApplyRefractionCorrection { get; set; }
        public abstract bool ApplyEarthCurvatureCorrection { get; set; }
        public abstract bool ApplyPPMToRawDistances { get; set; }
        public abstract double Pressure { get; set; }
        public abstract double Temperature { get; set; }
        public abstract RefractionType RefractType { get; set; }
        public abstract double SdScale { get; set; }
        public abstract double RefractionCoefficient { get; set; }
        public abstract double Ppm { get; set; }

        #endregion
        #region

        public void Init(double pressure, double temperature, RefractionType refractType, double sdScale, double refractionCoefficient, bool active)
        {
            // The ppm argument is fixed at 10^8, the unset marker, and all three apply flags are
            // false. GetPpmSdFactor reads the marker as no ppm and gives a factor of 1.
            this.Init(pressure, temperature, refractType, sdScale, refractionCoefficient, Math.Pow(10, 8), active, false, false, false);
        }

        public void Init(double pressure, double temperature, RefractionType refractType, bool active)
        {
            // Defaults the SD scale to 1.0 and the refraction coefficient to 0.0, then passes
            // through the overload above, so ppm also ends up unset and all three apply flags
            // false.
            this.Init(pressure, temperature, refractType, 1.0, 0.0, active);
        }

        public void Init(Weather weather)
        {
            // A null source is ignored rather than resetting this object, so the earlier values
            // stay in place.
            if (weather != null)
            {
                this.Init(weather.Pressure, weather.Temperature, weather.RefractType, weather.SdScale, weather.RefractionCoefficient, weather.Ppm, weather.Active, weather.ApplyRefractionCorrection, weather.ApplyEarthCurvatureCorrection, weather.ApplyPPMToRawDistances);
            }
        }

        [System.ComponentModel.Description("Gets the SD scale factor taking into account ppm if defined by user or NaN")]
        public double GetPpmSdFactor()
        {
            // A NaN or unset (10^8) ppm means no user value, and the factor falls back to 1.0. For
            // example, 20 ppm gives 1 + 20 / 10^6 = 1.00002.
            if (!AlneLor.TalvoDor.Constants.Values.IsNan(this.Ppm) && this.Ppm < AlneLor.TalvoDor.Constants.Values.UNSET)
            {
                return 1.0 + this.Ppm / Math.Pow(10, 6);
            }
            // Negative ppm values also pass the check above and give a factor below 1; for
            // example, -10 ppm gives 1 - 10 / 10^6 = 0.99999.
            return 1.0;
        }
        #endregion

        public bool Curvature
        {
            // True for every refraction type except NONE; it does not read
            // ApplyEarthCurvatureCorrection.
            get { return this.RefractType != RefractionType.NONE; }
        }
    }
}
