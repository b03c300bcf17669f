/*
 * Reads and writes IMS project settings in a Settings store: a coordinate format kept as an
 * integer under one key, and a project coordinate kept as three numbers under separate keys.
 * Getters return a fallback (None or null) when settings is null or a key cannot be read. Setters
 * do nothing when settings is null.
 */
using AlneLor.Data.Basic;
using AlneLor.Data.Common.ProjectInfo;
using System;
using System.Data.Common;
using System.Data.SQLite;

namespace AlneLor.Data.Common.ProjectSettings
{
    /// <summary>
    /// Methods to help write IMS Information to database
    /// </summary>
    public static class ImsSettings
    {
        #region General Settings
        /// <summary>
        /// IMS Coordinate Format
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static ProjectImsCoordinateFormat GetCoordinateFormat(Settings settings)
        {
            // None is also the result when the key is missing or the read throws.
            ProjectImsCoordinateFormat format = ProjectImsCoordinateFormat.None;
            try
            {
                if (settings != null)
                {
                    // The out argument overwrites this value, which is used only when the read
                    // succeeds.
                    int _sysOfMeas = -1;
                    // This reads "ims.coordinateformat", the same key SetCoordinateFormat writes.
                    bool success1 = settings.TryGetSetting("ims.coordinateformat", out _sysOfMeas);

                    // Enum.ToObject does not check that the integer is a defined member, so an
                    // unknown stored number becomes an undefined format value rather than None.
                    if (success1)
                        format = (ProjectImsCoordinateFormat)Enum.ToObject(typeof(ProjectImsCoordinateFormat), _sysOfMeas);
                }
            }
            catch
            {
                format = ProjectImsCoordinateFormat.None;
            }

            return format;
        }

        /// <summary>
        /// IMS Coordinate Format
        /// </summary>
        public static void SetCoordinateFormat(Settings settings, ProjectImsCoordinateFormat format)
        {
            // The integer value is stored as text, for example 2 as "2", which GetCoordinateFormat
            // reads back as an int.
            if (settings != null)
                settings.SetSetting("ims.coordinateformat", Convert.ToInt32(format).ToString());
        }

        /// <summary>
        /// IMS project coordinate (null if not set)
        /// </summary>
        public static LatLonCoord GetProjectCoordinate(Settings settings)
        {
            LatLonCoord coordinate = null;
            if (settings != null)
            {
                double latitude = 0;
                double longitude = 0;
                double height = 0;

                // With short-circuit &&, a missing height still yields null even when latitude and
                // longitude are stored.
                if (settings.TryGetSetting("ims.lat", out latitude)
                    && settings.TryGetSetting("ims.lon", out longitude)
                    && settings.TryGetSetting("ims.height", out height))
                    coordinate = new LatLonCoord(latitude, longitude, height);
            }

            return coordinate;
        }

        /// <summary>
        /// IMS project coordinate (null deletes the stored coordinate)
        /// </summary>
        public static void SetProjectCoordinate(Settings settings, LatLonCoord coordinate)
        {
            if (settings != null)
            {
                if (coordinate != null)
                {
                    settings.SetSetting("ims.lat", coordinate.Latitude);
                    settings.SetSetting("ims.lon", coordinate.Longitude);
                    settings.SetSetting("ims.height", coordinate.Height);
                }
                else
                {
                    // Removing all three keys makes GetProjectCoordinate return null afterwards.
                    settings.DeleteSetting("ims.lat");
                    settings.DeleteSetting("ims.lon");
                    settings.DeleteSetting("ims.height");
                }
            }
        }
        #endregion

    }
}
