using System;

namespace TortaDex.StationSetup
{
    /// <summary>
    /// Stellt eine vom Benutzer definierte Ausnahme dar.
    /// </summary>
    public class StationSetup_Exception : Exception
    {
        /// <summary>
        /// Adds an error code to the exception; codes in the library are 1001 for inconsistent
        /// measurements and 1002 for duplicate points.
        /// </summary>
        int code;
        /// <summary>
        /// The Message property hides Exception.Message; the constructor with a message also passes
        /// it to the base, so code that sees only the base type reads the same text.
        /// </summary>
        string message;

        /// <summary>
        /// Gibt den Fehlercode dieses Fehlers an.
        /// </summary>
        public int ErrorCode
        {
            get { return code; }
            set { code = value; }
        }
        /// <summary>
        /// Gibt die zugehörige Nachricht dieses Fehlers an.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }
        /// <summary>
        /// Initialisiert die Klasse StationSetup_Exception.
        /// </summary>
        public StationSetup_Exception()
        {
            this.ErrorCode = 0;
            this.Message = string.Empty;
        }
        /// <summary>
        /// Initialisiert die Klasse mit den angegebenen Parametern.
        /// </summary>
        /// <param name="Message">Nachricht des Fehlers</param>
        /// <param name="ErrorCode">Fehlercode</param>
        public StationSetup_Exception(string Message, int ErrorCode)
            : base(Message)
        {
            // The base constructor is given the message, so Exception.Message carries the same
            // text.
            this.ErrorCode = ErrorCode;
            this.Message = Message;
        }
    }
}
