/*
 * Builds an exception for a rejected timestamp whose message is chosen by the value's sign: zero,
 * negative or, for any positive value, too big; the raw value is kept in Timestamp.
 */
using System;
using System.Globalization;

namespace Brimeto.Rw.IO.Exceptions
{
    public class InvalidTrolleyTimestampException : Exception
    {
        private long timestamp;

        public InvalidTrolleyTimestampException(long timestamp)
            : base(GetTimestampQuantity(timestamp))
        {
            Timestamp = timestamp;
        }

        /// <summary>
        /// The reason text is appended after the sign-based message.
        /// </summary>
        public InvalidTrolleyTimestampException(long timestamp, string reason)
            :
                base(GetTimestampQuantity(timestamp) + " (" + reason)
        {
            Timestamp = timestamp;
        }

        public long Timestamp
        {
            get { return timestamp; }
            private set { timestamp = value; }
        }

        /// <summary>
        /// Formats with invariant digits, so -5 gives "Recorded timestamp is negative ( -5 ) "
        /// whatever the current culture.
        /// </summary>
        private static string GetTimestampQuantity(long timestamp)
        {
            if (timestamp == 0)
            {
                return "Recorded timestamp is zero";
            }
            if (timestamp < 0)
            {
                return string.Format(NumberFormatInfo.InvariantInfo, "Recorded timestamp is negative ( {0} ) ", timestamp);
            }
            return string.Format(NumberFormatInfo.InvariantInfo, "Recorded timestamp is too big ( {0} )", timestamp);
        }
    }
}
