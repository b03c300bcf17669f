using System;
using System.Globalization;

namespace AlneLor.Conversions
{
    /// <summary>
    /// Timestamps in the database: as a 64-bit tick count (ToLongDB, ConvertTimeStamp) or as a
    /// quoted date text literal for SQL (ToDB) that Convert.ToDateTime reads back.
    /// </summary>
    public static class TimestampConverter
    {
        /// <summary>
        /// Name of the timestamp column.
        /// </summary>
        public const string ColumnName = "tms";

        /// <summary>
        /// The timestamp of a record that has none; its ticks are 0.
        /// </summary>
        public static readonly DateTime DefaultDateTime = DateTime.MinValue;

        public static long ToLongDB(DateTime timestamp)
        {
            return timestamp.Ticks;
        }

        public static DateTime ConvertTimeStamp(long ticks)
        {
            return new DateTime(ticks);
        }

        /// <summary>
        /// A job file's time text (ISO 8601); an empty or unreadable text gives DefaultDateTime.
        /// </summary>
        public static DateTime ConvertTimeStamp(string timestamp)
        {
            DateTime value;
            return DateTime.TryParse(timestamp, CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : DefaultDateTime;
        }

        public static string ToDB(this DateTime timestamp)
        {
            return "'" + timestamp.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
        }
    }
}
