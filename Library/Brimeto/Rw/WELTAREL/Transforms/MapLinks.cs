using System;
using System.Globalization;

namespace Brimeto.Rw.WELTAREL.Transforms
{
    public static class MapLinks
    {
        /// <summary>
        /// Latitude and longitude are in radians and are converted to degrees with six decimals,
        /// using invariant culture so the separator is always a dot.
        /// </summary>
        public static Uri OpenStreetMap(double lat, double lon, int zoom = 19)
        {
            return new Uri(string.Format(
                NumberFormatInfo.InvariantInfo,
                "https://www.openstreetmap.org/?mlat={0:F6}&mlon={1:F6}#map={2}/{0:F6}/{1:F6}",
                lat * 180 / Math.PI, lon * 180 / Math.PI, zoom), UriKind.Absolute);
        }

        public static Uri OpenStreetMap(GeodeticCoordinateLLH llh, int zoom = 19)
            => OpenStreetMap(llh.Latitude, llh.Longitude, zoom);

        /// <summary>
        /// Input is in radians; each axis is written in degrees, minutes and seconds.
        /// </summary>
        public static Uri GoogleMaps(double lat, double lon)
        {
            return new Uri(string.Format(
                NumberFormatInfo.InvariantInfo,
                "https://www.google.de/maps/place/{0}+{1}",
                ToDms(lat * 180 / Math.PI),
                ToDms(lon * 180 / Math.PI)), UriKind.Absolute);
        }

        public static Uri GoogleMaps(GeodeticCoordinateLLH llh)
            => GoogleMaps(llh.Latitude, llh.Longitude);

        /// <summary>
        /// Rounds to 0.1 second before splitting, so 12.99999° becomes 46800.0 s and reads
        /// 13°0'0.0" rather than 12°59'60.0". NaN and infinity pass through with the unit marks
        /// appended; negative values get a leading minus sign for southern or western positions.
        /// </summary>
        private static string ToDms(double degree) // degrees (°), minutes ('), seconds ("), with 0.1 seconds resolution
        {
            var numberFormatInfo = NumberFormatInfo.InvariantInfo;
            if (double.IsNaN(degree) || double.IsInfinity(degree))
                return degree.ToString(numberFormatInfo) + @"°'""";
            if (degree < 0)
                return "-" + ToDms(-degree);
            double rest = Math.Round(degree * 3600, 1);
            int deg = (int)Math.Floor(rest / 3600);
            rest -= deg * 3600;
            int min = (int)Math.Floor(rest / 60);
            rest -= min * 60;
            return string.Format(numberFormatInfo, "{0}°{1}'{2:F1}\"", deg, min, rest);
        }
    }
}
