using System;

namespace OBVALIA
{
    /// <summary>
    /// Reports a failure of the report creation to the user on the error output.
    /// </summary>
    internal static class ExceptionLogger
    {
        internal static void LogException(string message, Exception exception)
        {
            Console.Error.WriteLine(exception == null ? message : message + Environment.NewLine + exception);
        }
    }
}
