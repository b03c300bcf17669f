using System;

namespace AlneLor.Error {
    /// <summary>
    /// Defines the error object interface
    /// </summary>
    public interface IError {
        /// <summary>
        /// Get the type of the error message
        /// </summary>
        ErrorMsgType Type { get; }

        /// <summary>
        /// Get/set message
        /// </summary>
        string Message { get; set; }

        /// <summary>
        /// Get line index (only xml import)
        /// </summary>
        int LineIndex { get; }

        /// <summary>
        /// Integer of error
        /// </summary>
        int ErrorCode { get; }

        /// <summary>
        /// Get the exception
        /// </summary>
        Exception Exception { get; }
    }
}
