using System.Data.Common;
using System.Data.SQLite;

namespace AlneLor.Data.Common.ProjectSettings
{
    /// <summary>
    /// Methods to help write Trolley Wire data to the database
    /// </summary>
    public static class TrolleySettings
    {
        #region General Settings

        private static readonly string keyTrolleyGauge = "trolley.gauge";
        /// <summary>
        /// Get trolley wire gauge
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static double GetTrolleyGauge(Settings settings)
        {
            // Fallback gauge returned when settings is null, the key is missing or the read
            // throws.
            double trolleyGauge = 100000000;
            try
            {
                if (settings != null)
                {
                    double _trolleyGauge;
                    bool success = settings.TryGetSetting(keyTrolleyGauge, out _trolleyGauge);

                    if (success)
                        trolleyGauge = _trolleyGauge;
                }
            }
            catch { }
            return trolleyGauge;
        }

        /// <summary>
        /// Set trolley wire gauge
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static void SetTrolleyGauge(Settings settings, double trolleyGauge)
        {
            // A null settings object makes this a silent no-op.
            if (settings != null)
                settings.SetSetting(keyTrolleyGauge, trolleyGauge);
        }
        #endregion
    }
}
