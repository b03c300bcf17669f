using System;

namespace AlneLor.Geo
{
    /// <summary>
    /// Signals a point measurement kind that no stored measurement class handles; the message names
    /// the kind.
    /// </summary>
    public class MeasurementTypeException : Exception
    {
        public MeasurementTypeException(string message) : base(message)
        {
        }
    }
}
