using AlneLor.Data.Common.ProjectInfo;
using System.Data.Common;
using System.Data.SQLite;

namespace AlneLor.Data.Common.ProjectSettings
{
    /// <summary>
    /// Methods to help write ViaStudio project version to database
    /// </summary>
    public static class ExportInfoSettings
    {
        /// <summary>
        /// Setting key under which the parent file GUID is stored; reads and writes below must
        /// share this exact string.
        /// </summary>
        private static readonly string keyParentGuid = "app.via.exportinfo.origguid";

        #region General Settings

        /// <summary>
        /// Get GUID of parent file (if none, this returns an empty string)
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static string GetParentGuid(Settings settings)
        {
            // Stays empty when settings is null, the key is missing or the lookup throws, so
            // callers never receive null.
            string parentGuid = "";
            try
            {
                if (settings != null)
                {
                    string _parentGuid = "";
                    bool succ = settings.TryGetSetting(keyParentGuid, out _parentGuid);

                    if (succ)
                        parentGuid = _parentGuid;
                }
            }
            catch { }

            return parentGuid;
        }

        /// <summary>
        /// Set GUID of parent file
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="settings"></param>
        public static void SetParentGuid(Settings settings, string guid)
        {
            // A null settings object makes this a silent no-op.
            if (settings != null)
                settings.SetSetting(keyParentGuid, guid);
        }
        #endregion

    }
}
