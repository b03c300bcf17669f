/*
 * Holds one diagnostic error record: the constructor stamps it with the local time of
 * construction, keeps the code and message, and derives the fatal flag from the code's numeric
 * value, which ToString renders as a single line.
 */
using System;
using System.Globalization;

namespace Brimeto.Rw.Core.IMU.Models.Diagnostics
{
    /// <summary>
    /// Diagnostics error
    /// </summary>
    public class Error
    {
        // Fields

        private DateTimeOffset _timestamp;
        private ErrorCode _errorCode;
        private Boolean _isFatal;
        private String _message;

        /// <summary>
        /// Error time
        /// </summary>
        public DateTimeOffset Timestamp { get => _timestamp; set => _timestamp = value; }

        /// <summary>
        /// Semantic error code
        /// </summary>
        public ErrorCode ErrorCode { get => _errorCode; set => _errorCode = value; }

        /// <summary>
        /// Severity
        /// </summary>
        public Boolean IsFatal { get => _isFatal; set => _isFatal = value; }

        /// <summary>
        /// OS/DeviceIO-sourced error message
        /// </summary>
        public String Message { get => _message; set => _message = value; }

        /// <summary>
        /// Cnstr
        /// </summary>
        public Error(ErrorCode errorCode, String message)
        {
            // The time is taken when the record is built, so there is no way to pass in an earlier
            // moment.
            Timestamp = DateTimeOffset.Now;
            ErrorCode = errorCode;
            Message = message;
            // Codes whose underlying value is below 50 count as fatal: a value of 12 gives true,
            // while 50 or more gives false.
            IsFatal = (Int32)errorCode < 50;
        }

        /// <summary>
        /// Serialize
        /// </summary>
        public override String ToString()
        {
            // Non-fatal errors put an empty string in the severity slot, so the brackets are
            // followed by two spaces before the code.
            return String.Format(
                NumberFormatInfo.InvariantInfo,
                "[{0}] {1} ({2}): {3}",
                Timestamp,
                IsFatal ? "FATAL" : String.Empty,
                ErrorCode,
                Message);
        }
    }
}
