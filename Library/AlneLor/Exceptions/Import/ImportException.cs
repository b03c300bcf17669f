using System;

namespace AlneLor.Exceptions.Import
{
    /// <summary>
    /// Signals an import refused for the given reason.
    /// </summary>
    public class ImportException : Exception
    {
        public ImportErrorType ErrorType { get; }

        public ImportException(ImportErrorType errorType) : this(errorType, errorType.ToString())
        {
        }

        public ImportException(ImportErrorType errorType, string message) : base(message)
        {
            ErrorType = errorType;
        }
    }
}
