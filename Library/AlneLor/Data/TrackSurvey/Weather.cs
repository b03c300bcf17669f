namespace AlneLor.Data.TrackSurvey
{
    /// <summary>
    /// The weather of a total station setup in a track survey: pressure, temperature, refraction
    /// coefficient, ppm and which corrections are applied.
    /// </summary>
    public abstract class Weather
    {
        public abstract void Init(double pressure, double temperature, double refractionCoefficient, double ppm,
            bool applyRefractionCorrection, bool applyEarthCurvatureCorrection, bool applyRawSdPpmCorrection);
    }
}
