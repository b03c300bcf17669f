/*
 * Exception for aborting a Jxl import, with an optional custom message and inner cause.
 */
using System;

namespace AlneLor.Exceptions.Import.Jxl
{
    public class TiltException : Exception
    {
        /// <summary>
        /// The default message says the run was interrupted on suspicion of a robot.
        /// </summary>
        public TiltException() : base("Прерывание из-за подозрения на робота")
        {
        }

        public TiltException(string message) : base(message)
        {

        }

        public TiltException(string message, Exception inner) : base(message, inner)
        {

        }
    }
}
