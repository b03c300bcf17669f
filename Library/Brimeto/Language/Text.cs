namespace Brimeto.Language
{
    /// <summary>
    /// Display formats of the track records (the resource table the callers name; written from the
    /// arguments they pass).
    /// </summary>
    internal static class Text
    {
        /// <summary>{0} parametric location, {1} height reference rail, {2} position reference rail.</summary>
        internal const string LocalReferenceRailInfoToStringFormat = "t={0}, height reference rail={1}, position reference rail={2}";

        /// <summary>{0} parametric location, {1} inclination in degrees, {2} gauge in mm.</summary>
        internal const string InclinationAndGaugeToStringFormat = "t={0}, inclination={1}°, gauge={2} mm";
    }
}
