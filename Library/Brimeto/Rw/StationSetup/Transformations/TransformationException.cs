using System;

namespace Brimeto.Rw.StationSetup.Transformations
{
    /// <summary>
    /// Thrown when a transformation cannot be calculated; a failure of the solver is carried as
    /// the inner exception.
    /// </summary>
    public class TransformationException : Exception
    {
        public TransformationException()
        {
        }

        public TransformationException(Exception InnerException) : base(InnerException.Message, InnerException)
        {
        }
    }
}
