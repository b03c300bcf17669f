/*
 * Abstract key-value store of project settings with a ProjectType, the BasicProjectSettings and
 * read-only creation details. Records exposes the entries as string pairs. SetSetting and
 * TryGetSetting also come in int and double overloads, and one of each takes a rounding value for
 * doubles.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Common
{
    public abstract class Settings
    {
        /// <summary>
        /// Keys of the settings every project holds.
        /// </summary>
        public const string CURRENT_VERSION = "currentversion";
        public const string ORIGINAL_VERSION = "originalversion";
        public const string DATETIME_CREATED = "datetimecreated";
        public const string DATETIME_MODIFIED = "datetimemodified";
        public const string NAME = "name";
        public const string DESCRIPTION = "description";
        public const string PROJECT_TYPE = "projecttype";
        public const string PROJECT_ID = "projectid";

        public abstract void Init(Settings settings);

        public abstract string Version { get; }

        public abstract ProjectType ProjectType { get; set; }

        public abstract string CreationVersion { get; }
        public abstract string CreationRevision { get; }
        public abstract string CreationDate { get; }
        public abstract string CreationGuid { get; }

        public abstract BasicProjectSettings BasicProjectSettings { get; set; }
        public abstract List<KeyValuePair<string, string>> Records { get; }

        /// <summary>
        /// Contains lets callers check a key before GetSetting; the TryGetSetting overloads instead
        /// report through their bool result whether a value was obtained and return it in the out
        /// parameter.
        /// </summary>
        public abstract bool Contains(string key);

        public abstract string GetSetting(string key);
        public abstract bool SetSetting(string key, string value);
        public abstract bool SetSetting(string key, int value);
        public abstract bool SetSetting(string key, double value);
        public abstract bool SetSetting(string key, double value, int roundValue);
        public abstract void DeleteSetting(string key);

        public abstract bool TryGetSetting(string key, out string value);
        public abstract bool TryGetSetting(string key, out int value);
        public abstract bool TryGetSetting(string key, out double value);
        public abstract bool TryGetSetting(string key, int roundVal, out double value);
    }
}
